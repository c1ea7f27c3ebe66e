/*
 * Plays one-shot sound effects on a shared audio source, skipping them when sound is turned off in
 * the settings.
 */
using net.nortaren.infinitestairs.models.level;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace net.nortaren.infinitestairs.controller.sound
{
    public class SoundController : View
    {
        public enum SoundType
        {
            Click = 0,
            FailFall = 1,
            Restart = 2,
            WalkStep = 3,
            WrongStep = 4
        }

        public AudioSource audioSource;
        [HideInInspector] public AudioClip[] buttonClips;

        [Inject]
        public SettingsModel SettingsModel { get; set; }

        public void PlaySound(SoundType type = SoundType.Click)
        {
            if (SettingsModel.Sound == false) return;
            // The enum value is the array index, so buttonClips must hold clips in enum order,
            // Click at 0 through WrongStep at 4.
            audioSource.PlayOneShot(buttonClips[(int) type]);
        }
    }
}
