/*
 * Moves the camera with DOTween tweens. StartGame and FollowThePlayer glide it to the player's
 * current position plus a vertical offset, and BackToHome snaps it above the start position. Start
 * sets the zoom from _zoomInStart.
 */
using DG.Tweening;
using net.nortaren.infinitestairs.views.player;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace net.nortaren.infinitestairs.views.camera
{
    public class CameraController : View
    {
        [SerializeField] private PlayerController _playerController;
        [SerializeField] private Camera _mainCamera;
        [SerializeField] private int _zoomInStart = 9;
        [SerializeField] private float _yOffset = 1.5f;

        private float _velocityForZoomInWhenStart;
        private float _smoothTime = 0.5f;

        /// <summary>
        /// Places the camera _yOffset above the player and 10 units further toward negative z than
        /// the player.
        /// </summary>
        private Vector3 TargetPosition => _playerController.CurrentPosition + new Vector3(0f, _yOffset, -10f);

        private Vector3 StartPosition
        {
            get { return new Vector3(0f, _yOffset, -10f); }
        }

        protected override void Start()
        {
            _mainCamera.orthographicSize = _zoomInStart;
        }

        public void BackToHome()
        {
            var seq = DOTween.Sequence();
            // Zero duration makes this an instant jump to 4 units above the start position.
            seq.Append(transform.DOMove(StartPosition + new Vector3(0, 4f), 0f).SetEase(Ease.OutFlash));
        }

        public void StartGame()
        {
            FollowThePlayer();
        }

        public void FollowThePlayer()
        {
            var seq = DOTween.Sequence();
            // Targets the player's position at the time of the call, so it must be called again
            // after each move to keep following.
            seq.Append(transform.DOMove(TargetPosition, _smoothTime).SetEase(Ease.OutFlash));
        }
    }
}
