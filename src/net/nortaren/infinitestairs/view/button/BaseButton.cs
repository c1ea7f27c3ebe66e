/*
 * Plays the configured sound whenever the attached Button is clicked. Start subscribes
 * OnButtonClick and OnDestroy unsubscribes it. Subclasses that override OnButtonClick must call
 * the base method to keep the sound, which needs GameMaster.Instance to exist already.
 */
using net.nortaren.infinitestairs.controller.sound;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;


namespace net.nortaren.infinitestairs.view.button
{
    [RequireComponent(typeof(Button))]
    public class BaseButton : View
    {
        [SerializeField] private SoundController.SoundType _soundType;

        protected Button Button;

        protected override void Start()
        {
            Button = GetComponent<Button>();

            if (Button != null)
            {
                Button.onClick.AddListener(OnButtonClick);
            }

            base.Start();
        }

        public virtual void OnButtonClick()
        {
            GameMaster.Instance.SoundController.PlaySound(_soundType);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (Button != null)
            {
                Button.onClick.RemoveListener(OnButtonClick);
            }
        }
    }
}
