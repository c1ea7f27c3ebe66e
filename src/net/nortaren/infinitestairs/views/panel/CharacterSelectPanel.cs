/*
 * Slides the character picker in and out, and rebuilds its grid of cells each time it opens. The
 * canvas decides visibility: Start turns it off and Show turns it on before animating. The hide
 * paths turn it off only when their tween completes, so IsVisible stays true during the slide out.
 */
using System;
using DG.Tweening;
using net.nortaren.infinitestairs.config;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace net.nortaren.infinitestairs.views.panel
{
    public class CharacterSelectPanel : View
    {
        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private RectTransform _body;
        [SerializeField]
        private RectTransform _logo;
        [SerializeField]
        private CharacterListItem _listItemPrefab;
        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        public bool IsVisible { get { return _canvas.enabled; } }

        protected override void Start()
        {
            _canvas.enabled = false;
        }

        public void Show()
        {
            _canvas.enabled = true;

            _body.DOAnchorPosY(0, 0.4f).SetEase(Ease.OutBounce, 3.0f, 0.5f);
            _logo.DOAnchorPosY(1315, 0.4f).SetEase(Ease.OutCirc);

            ClearItems();

            int index = 0;
            // Each cell's Index follows the order of the configured character list, which is the
            // index the selection signal and GameModel use.
            foreach(CharacterData data in GameRoot.Instance.CharacterConfig.Characters)
            {
                CharacterListItem item = Instantiate(_listItemPrefab, _gridLayoutGroup.transform);
                item.CharacterData = data;
                item.Index = index;
                item.transform.localScale = Vector3.one;
                index++;
            }
        }

        private void ClearItems()
        {
            // Walking backward keeps the remaining child indices valid while removing.
            // DestroyImmediate makes the old cells disappear before the new ones join the grid.
            for (int i = _gridLayoutGroup.transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(_gridLayoutGroup.transform.GetChild(i).gameObject);
            }
        }

        public void Hide()
        {
            _logo.DOAnchorPosY(418, 0.4f).SetEase(Ease.OutBounce);
            _body.DOAnchorPosY(900, 0.4f).OnComplete(OnHide);
        }

        public void HideImmediately()
        {
            _logo.DOAnchorPosY(418, 0.0f);
            // A zero-length tween still completes, so OnHide disables the canvas just as it does
            // on the animated path.
            _body.DOAnchorPosY(900, 0.0f).OnComplete(OnHide);
        }

        private void OnHide()
        {
            _canvas.enabled = false;
        }
    }
}
