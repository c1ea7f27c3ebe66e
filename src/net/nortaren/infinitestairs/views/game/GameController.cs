/*
 * Drives the home screen, the gameplay overlay, the game-over flow, the settings toggles and
 * interstitial ads around the player controller. ToggleSound and ToggleMusic save through the
 * injected settings model. On game over, the panel offers a revive depending on the score, and a
 * completed rewarded video revives the player. _gameCount counts started games between ads, and
 * IsFirstTouch marks that the gameplay overlay has replaced the home screen.
 */
using System.Collections;
using System.Collections.Generic;
using Fabric.Answers;
using net.nortaren.colorbynumber.admob;
using net.nortaren.infinitestairs.gamesignal;
using net.nortaren.infinitestairs.models.level;
using net.nortaren.infinitestairs.view.button;
using net.nortaren.infinitestairs.views.panel;
using net.nortaren.infinitestairs.views.player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using strange.extensions.mediation.impl;

namespace net.nortaren.infinitestairs.views.game
{
    public class GameController : View
    {
        [SerializeField] private PlayerController _playerController;
        [SerializeField] private CanvasGroup _gamePlayCanvasGroup;
        [SerializeField] private CanvasGroup _homeCanvasGroup;
        [SerializeField] private GameOverPanel _gameOverPanel;
        [SerializeField] private CharacterSelectPanel _characterSelectPanel;
        [SerializeField] private TextMeshProUGUI _bestGameScoreLabel;
        [SerializeField] private GameObject _tapLabel;
        [SerializeField] private GameObject _startButton;
        [SerializeField] private GameObject _unlockBadge;
        [SerializeField] private ToggleButton _soundButton;
        [SerializeField] private ToggleButton _musicButton;
        [SerializeField] private Transform _playerShadow;
        [SerializeField] private Image _climbTip;
        [SerializeField] private Image _turnTip;
        [SerializeField] private RectTransform _settingsParent;

        [Header("Admob setup")]
        public int _showAdGameCount;
        public int _minimumInterstitialTime;
        public int _maximumInterstitialTime;

        /// <summary>
        /// Set true when gameplay starts or the overlay is shown, and false on game over;
        /// StartButtonClicked and ShowGameUi return early while it is true.
        /// </summary>
        [HideInInspector] public bool IsFirstTouch;

        /// <summary>
        /// Local copies of the settings, loaded in Start and flipped by the toggles before being
        /// written back.
        /// </summary>
        private bool _soundState;
        private bool _musicState;

        /// <summary>
        /// Set once an interstitial has been shown; it enables the longer-interval path in
        /// IsInterstitialAdAvailable.
        /// </summary>
        private bool _isInterstitialAdShown;
        private bool _isSettingsOpen;
        private int _gameCount;

        [Inject]
        public AdmobService AdmobService { get; set; }

        [Inject]
        public GameModel GameModel { get; set; }

        [Inject]
        public RewardBaseVideoCompletedSignal RewardBaseVideoCompletedSignal { get; set; }

        [Inject]
        public SettingsModel SettingsModel { get; set; }

        /// <summary>
        /// A revive needs the player's own revive flag and a score of at least 5; at a score of 4
        /// the game-over panel offers none.
        /// </summary>
        private bool GetCanRevive => _playerController.CanRevive && !(_playerController.GameScore < 5);

        protected override void Start()
        {
            base.Start();

            _soundState = SettingsModel.Sound;
            _musicState = SettingsModel.Music;

            _soundButton.SetActive(_soundState);
            _musicButton.SetActive(_musicState);

            _bestGameScoreLabel.text = GameModel.GetBestGameScore().ToString();

            GameMaster.Instance.MusicController.Play();

            // Any completed rewarded video revives the player, but only if GetCanRevive still
            // holds at that moment.
            RewardBaseVideoCompletedSignal.AddListener(RewardBaseVideoCompletedHandler);
            _unlockBadge.SetActive(GameModel.NewUnlockAvailable);
        }

        private void RewardBaseVideoCompletedHandler()
        {
            if (!GetCanRevive) return;
            ReviveGame();
        }

        public void ToggleSettings()
        {
            _isSettingsOpen = !_isSettingsOpen;
            // Slides the panel between anchored y 0 (open) and 500 (closed) over 0.2 seconds.
            _settingsParent
                .DOAnchorPosY(_isSettingsOpen ? 0f : 500f, .2f)
                .SetEase(Ease.OutCirc);
        }

        public void ToggleSound()
        {
            _soundState = !_soundState;
            _soundButton.SetActive(_soundState);

            SettingsModel.Sound = _soundState;
            SettingsModel.Save();

            Answers.LogCustom("sound_settings",
                new Dictionary<string, object> { { "Option", _soundState ? "true" : "false" } });
        }

        public void ToggleMusic()
        {
            _musicState = !_musicState;
            _musicButton.SetActive(_musicState);

            SettingsModel.Music = _musicState;
            SettingsModel.Save();

            // Called after saving so the music controller reads the new Music value and starts or
            // stops playback.
            GameMaster.Instance.MusicController.OnSettingsUpdateHandler();

            Answers.LogCustom("music_settings",
                new Dictionary<string, object> { { "Option", _musicState ? "true" : "false" } });
        }

        /// <summary>
        /// Fades the home screen out, waits 0.2 seconds, then fades the gameplay group in and
        /// starts the player only when that fade completes.
        /// </summary>
        public IEnumerator StartGame()
        {
            _homeCanvasGroup.DOFade(0f, .3f);
            _homeCanvasGroup.interactable = false;
            yield return new WaitForSeconds(.2f);

            _gamePlayCanvasGroup
                .DOFade(1f, .3f)
                .OnComplete(() => { _playerController.StartGame(); });

            IsFirstTouch = true;
        }

        public void ShowGameOverPanel()
        {
            _gameOverPanel.CanRevive = GetCanRevive;

            _gameOverPanel.gameObject.SetActive(true);
            // Cleared so the next start or first touch can show the gameplay UI again.
            IsFirstTouch = false;
        }

        private bool IsInterstitialAdAvailable()
        {
            // && binds tighter than ||. An ad is available when enough games have passed and the
            // minimum-interval check passes, or when an ad was shown before and the
            // maximum-interval check passes.
            return _gameCount >= _showAdGameCount && GameUtils.IsActionAvailable("show_interstitial_ad",
                       _minimumInterstitialTime, true)
                   || GameUtils.IsActionAvailable("show_interstitial_ad",
                       _maximumInterstitialTime, true) && _isInterstitialAdShown;
        }

        public void ReviveGame()
        {
            // A revive resets the ad counter, so games played before the revive no longer count
            // toward the next interstitial.
            _gameCount = 0;
            _gameOverPanel.CanRevive = false;
            _gameOverPanel.gameObject.SetActive(false);
            _playerController.RevivePlayer();

            Answers.LogCustom("revive", null);
        }

        public void RestartButtonClicked()
        {
            // The counter resets only if an interstitial was actually shown; it is then
            // incremented below, so this restart counts as game 1.
            if (IsInterstitialAdAvailable() && AdmobService.ShowInterstitial())
            {
                _gameCount = 0;
                _isInterstitialAdShown = true;
            }

            _bestGameScoreLabel.text = GameModel.GetBestGameScore().ToString();
            _homeCanvasGroup.alpha = 1;
            _homeCanvasGroup.interactable = true;

            _gamePlayCanvasGroup.alpha = 0;

            _tapLabel.SetActive(false);

            _startButton.SetActive(false);

            _playerShadow.DOScale(Vector3.one, 0);

            _climbTip.DOFade(1, .3f);

            _turnTip.DOFade(1, .3f);

            _gameOverPanel.gameObject.SetActive(false);

            _playerController.RestartGame();
            // For example, with _showAdGameCount 3 the counter is 3 after three started games, so
            // the next restart may show an ad once the interval check passes.
            _gameCount++;

            Answers.LogCustom("game_started", null);
        }

        public void HideShadow()
        {
            _playerShadow.DOScale(Vector3.zero, 0);
            _climbTip.DOFade(0, 0.3f);
            _turnTip.DOFade(0, 0.3f);

            if (_characterSelectPanel.IsVisible) _characterSelectPanel.HideImmediately();
        }

        public void ShowGameUi()
        {
            // Only the first call after a game over switches the screens; later touches return
            // here.
            if (IsFirstTouch) return;
            IsFirstTouch = true;

            _homeCanvasGroup.alpha = 0f;
            _homeCanvasGroup.interactable = false;

            _gamePlayCanvasGroup.alpha = 1f;
        }

        public void ShowCharacterSelectPanel()
        {
            if (_characterSelectPanel.IsVisible) return;
            _characterSelectPanel.Show();
            _unlockBadge.SetActive(false);
        }


        #region Handlers

        public void StartButtonClicked()
        {
            // Ignored once the gameplay overlay is active, so a running game cannot be started a
            // second time.
            if (IsFirstTouch) return;
            StartCoroutine(StartGame());
            _tapLabel.SetActive(false);
            _startButton.SetActive(false);
            _gameCount++;

            Answers.LogCustom("game_started", null);
        }

        #endregion
    }
}
