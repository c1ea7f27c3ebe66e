/*
 * Shows the end-of-run panel with the last and best score. When a revive is offered, it runs a
 * countdown bar and then falls back to the plain game-over view. CanRevive has to be set before
 * the panel is enabled, because OnEnable reads it to pick the view and restarts the countdown from
 * _reviveTime.
 */
using net.nortaren.colorbynumber.admob;
using net.nortaren.infinitestairs.models.level;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace net.nortaren.infinitestairs.views.panel
{
    public class GameOverPanel : View
    {
        [SerializeField]
        private TextMeshProUGUI _bestScoreValue;
        [SerializeField]
        private TextMeshProUGUI _lastScoreValue;
        [SerializeField]
        private GameObject _recordObject;
        [SerializeField]
        private GameObject _gameOverObject;
        [SerializeField]
        private GameObject _reviveObject;

        [SerializeField]
        private float _reviveTime;
        [SerializeField]
        private Image _reviveBar;

        [Inject]
        public AdmobService AdmobService { get; set; }

        [Inject]
        public GameModel GameModel { get; set; }

        private float _leftTime;

        [HideInInspector]
        public bool CanRevive;

        private void Update()
        {
           if (CanRevive == false)
                return;

            _leftTime -= Time.deltaTime;
            // The fill is the remaining share of the time: with _reviveTime 5 and 2 seconds gone,
            // the bar is 0.6 full.
            _reviveBar.fillAmount = _leftTime / _reviveTime;

            if (_leftTime <= 0.0f)
            {
                CanRevive = false;
                _reviveObject.SetActive(false);
                _gameOverObject.SetActive(true);
            }    
        }

        /// <summary>
        /// Stops the countdown, hides the offer and asks AdmobService for a rewarded video; the
        /// game-over view is not shown here.
        /// </summary>
        public void RevievClicked()
        {
            CanRevive = false;
            _reviveObject.SetActive(false);
            AdmobService.ShowRewardBasedVideo();
        }

        private void OnEnable()
        {
           _leftTime = _reviveTime;
            
            int bestScore = GameModel.GetBestGameScore();
            int lastScore = GameModel.GetLastGameScore();

            _bestScoreValue.text = bestScore.ToString();
            _lastScoreValue.text = lastScore.ToString();

            // Ties count, so matching the best score also shows the record badge.
            _recordObject.SetActive(lastScore >= bestScore);

            _reviveObject.SetActive(CanRevive);
            _gameOverObject.SetActive(!CanRevive);
        }
    }
}
