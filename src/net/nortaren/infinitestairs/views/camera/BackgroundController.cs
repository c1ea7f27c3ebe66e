/*
 * Scales a background sprite to the screen width and scrolls it down as the player's score rises.
 * Awake works out how far the scaled sprite overhangs the screen. UpdatePosition and ResetPosition
 * tween toward a position based on the score, or back to the start position.
 */
using DG.Tweening;
using net.nortaren.infinitestairs.views.player;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace net.nortaren.infinitestairs.views.camera
{
    public class BackgroundController : View
    {
        [SerializeField] private PlayerController _playerController;

        private float _bgSize;
        private float _stepSize;

        protected override void Awake()
        {
            ResizeSpriteToScreen();
        }

        private void ResizeSpriteToScreen()
        {
            var sr = GetComponent<SpriteRenderer>();
            if (sr == null) return;

            transform.localScale = new Vector3(1, 1, 1);

            var width = sr.sprite.bounds.size.x;
            var height = sr.sprite.bounds.size.y;

            var worldScreenHeight = Camera.main.orthographicSize * 2f;
            var worldScreenWidth = (worldScreenHeight / Screen.height) * Screen.width;

            var scale = worldScreenWidth / width;

            // This is half the height beyond the screen. With orthographic size 5, a 1080x1920
            // screen and a 5x20 sprite, the height is 10, the width 5.625, the scale 1.125 and
            // _bgSize (22.5 - 10) / 2 = 6.25.
            _bgSize = (height * scale - worldScreenHeight) / 2f;
            _stepSize = _bgSize / 160;

            transform.localScale = new Vector3(scale, scale);
            transform.localPosition = new Vector3(0f, _bgSize, 10f);
        }

        /// <summary>
        /// Moves down by _stepSize per score point from +_bgSize, clamped, so the background
        /// reaches -_bgSize at a score of 320 and stays there.
        /// </summary>
        private Vector3 NewPosition =>
            new Vector3(0, Mathf.Clamp(_bgSize - _playerController.GameScore * _stepSize, -_bgSize, _bgSize), 10f);

        public void UpdatePosition()
        {
            transform
                .DOLocalMove(NewPosition, 0.3f)
                .SetEase(Ease.OutFlash);
        }

        public void ResetPosition()
        {
            transform
                .DOLocalMove(new Vector3(0, _bgSize, 10f), 0.3f)
                .SetEase(Ease.OutFlash);
        }
    }
}
