using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EnhancedScrollerDemos.NestedScrollers
{
    /// <summary>
    /// Extends ScrollRect to allow passing mouse events to a parent ScrollRect
    /// </summary>
    public partial class ScrollRectEx : ScrollRect
    {
        /// <summary>
        /// Determines whether the event should be routed to the parent ScrollRect
        /// </summary>
        private bool routeToParent;

        /// <summary>
        /// Handles the OnInitializePotentialDrag event
        /// </summary>
        /// <param name="eventData">The pointer event data</param>
        public override void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // route the event to the parent
            this.DoForParents<IInitializePotentialDragHandler>((IInitializePotentialDragHandler parent) =>
            {
                // Parents receive this before this list does, so either one can take over the drag
                // that follows.
                parent.OnInitializePotentialDrag(eventData);
            });

            base.OnInitializePotentialDrag(eventData);
        }

        /// <summary>
        /// Handles the OnDrag event
        /// </summary>
        /// <param name="eventData">The pointer event data</param>
        public override void OnDrag(PointerEventData eventData)
        {
            // Follows the choice made in OnBeginDrag for the rest of the gesture.
            if (routeToParent == true)
            {
                // if we are horizontal, pass the event to the parent
                this.DoForParents<IDragHandler>((IDragHandler parent) =>
                {
                    parent.OnDrag(eventData);
                });
            }
            else
            {
                base.OnDrag(eventData);
            }
        }

        /// <summary>
        /// Handles the OnBeginDrag event
        /// </summary>
        /// <param name="eventData">The pointer event data</param>
        public override void OnBeginDrag(PointerEventData eventData)
        {
            // The first movement decides the owner. For example, a delta of (5, 2) on a
            // vertical-only list goes to the parent. Equal |x| and |y| stay with this list.
            if (horizontal == false && Math.Abs(eventData.delta.x) > Math.Abs(eventData.delta.y))
            {
                routeToParent = true;
            }
            else if (vertical == false && Math.Abs(eventData.delta.x) < Math.Abs(eventData.delta.y))
            {
                routeToParent = true;
            }

            else
            {
                routeToParent = false;
            }

            if (routeToParent == true)
            {
                // if we are horizontal, pass the event to the parent
                this.DoForParents<IBeginDragHandler>((IBeginDragHandler parent) =>
                {
                    parent.OnBeginDrag(eventData);
                });
            }
            else
            {
                // we are vertical, handle the event
                base.OnBeginDrag(eventData);
            }
        }

        /// <summary>
        /// Handles the EndDrag event
        /// </summary>
        /// <param name="eventData">The pointer event data</param>
        public override void OnEndDrag(PointerEventData eventData)
        {
            if (routeToParent == true)
            {
                // if we are horizontal, pass the event to the parent
                this.DoForParents<IEndDragHandler>((IEndDragHandler parent) =>
                {
                    parent.OnEndDrag(eventData);
                });
            }
            else
            {
                base.OnEndDrag(eventData);
            }

            // Cleared so the next drag decides again.
            routeToParent = false;
        }

        /// <summary>
        /// Calls the action for each component of type T on every object above this one
        /// </summary>
        private void DoForParents<T>(Action<T> action)
        {
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                foreach (T component in parent.GetComponents<T>())
                {
                    action(component);
                }
            }
        }
    }
}
