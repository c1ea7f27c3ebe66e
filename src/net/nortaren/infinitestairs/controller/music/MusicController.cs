/*
 * Plays the background track through one audio source, following the music setting and changing
 * pitch with game speed. Play runs a coroutine that fades the source out, swaps in the music clip
 * and starts it only if music is enabled, then restores full volume. OnSettingsUpdateHandler
 * starts or stops playback when the setting changes.
 */
using System.Collections;
using net.nortaren.infinitestairs.models;
using net.nortaren.infinitestairs.models.level;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace net.nortaren.infinitestairs.controller.music
{
    public class MusicController : View
    {
        public enum SpeedType
        {
            Default = 0,
            Start = 1,
            Fast = 2,
            Fastest = 3,
        }

        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private AudioClip _musicClip;

        /// <summary>
        /// Starts as Default, so a first UpdateSpeedType(Default) call returns early and leaves the
        /// pitch as set on the source.
        /// </summary>
        private SpeedType _currentSpeedType;

        [Inject]
        public SettingsModel SettingsModel { get; set; }

        public void OnSettingsUpdateHandler()
        {
            if (_audioSource == null) return;
            if (SettingsModel.Music)
            {
                if (!_audioSource.isPlaying) _audioSource.Play();
            }
            else
            {
                _audioSource.Stop();
            }
        }

        public void Play()
        {
            // Only starts the fade when the source is silent, so a call while music is playing
            // changes nothing.
            if (!_audioSource.isPlaying)
            {
                StartCoroutine(PlayNewMusic());
            }
        }

        public void UpdateSpeedType(SpeedType newType)
        {
            if (newType == _currentSpeedType) return;
            _currentSpeedType = newType;

            switch (_currentSpeedType)
            {
                case SpeedType.Default:
                    _audioSource.pitch = 0.9f;
                    break;

                case SpeedType.Start:
                    _audioSource.pitch = 1f;
                    break;

                case SpeedType.Fast:
                    _audioSource.pitch = 1.1f;
                    break;

                case SpeedType.Fastest:
                    _audioSource.pitch = 1.2f;
                    break;
            }
        }

        private IEnumerator PlayNewMusic()
        {
            // Lowers volume by 0.2 every 0.1 seconds until it is below 0.1; from 1 this takes
            // about five steps, roughly half a second.
            while (_audioSource.volume >= .1f)
            {
                _audioSource.volume -= .2f;
                yield return new WaitForSeconds(.1f);
            }

            _audioSource.Stop();
            _audioSource.clip = _musicClip;

            if (SettingsModel.Music && !_audioSource.isPlaying)
            {
                _audioSource.Play();
            }

            // Restored after the clip swap so the next fade starts from full volume.
            _audioSource.volume = 1;
        }

        public void Stop()
        {
            _audioSource.Stop();
        }
    }
}
