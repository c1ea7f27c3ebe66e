/*
 * Runs the player's side of a run: it turns jump input into diagonal hops, checks each landing
 * against the stairs, and keeps the score and a shrinking time budget. Each hop moves
 * _currentPosition by FrontPosition, and Move compares the floor under the new spot with the next
 * stair from StairController. A hit adds score and time and drops an old stair. A miss, or the
 * timer in Update reaching zero, saves the score and starts DeadEffect, which ends by asking
 * GameController for the game-over panel. The timer runs only after the first hop sets _isPlaying,
 * and StartGame and RestartGame enable input 0.4 seconds later, once the starting stairs exist.
 */
using System.Collections;
using DG.Tweening;
using net.nortaren.infinitestairs.gamesignal;
using net.nortaren.infinitestairs.models.level;
using net.nortaren.infinitestairs.service;
using net.nortaren.infinitestairs.views.camera;
using net.nortaren.infinitestairs.views.game;
using net.nortaren.infinitestairs.views.stair;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Fabric.Answers;
using net.nortaren.infinitestairs.controller.sound;
using net.nortaren.infinitestairs.controller.music;

namespace net.nortaren.infinitestairs.views.player
{
    public class PlayerController : View
    {
        [SerializeField]
        private CameraController _cameraController;

        [SerializeField]
        private StairController _stairController;

        [SerializeField]
        private GameController _gameController;

        [SerializeField]
        private BackgroundController _backgroundController;

        [SerializeField]
        private Image _timeBar;

        [SerializeField]
        private TextMeshProUGUI _scoroLabel;

        [SerializeField]
        private TextMeshProUGUI _bestScoreLabel;

        //What is the maximum time for a step in second?
        [SerializeField]
        private float _maxStepTime;

        //What is the minimum time for a step in second?
        [SerializeField]
        private float _minStepTime;

        //With what value should we decreases the time?
        [SerializeField]
        private float _countDownValue;

        //How many steps should the player take for the time decrease?
        [SerializeField]
        private float _countDownScore;

        //What is the start time?
        [SerializeField]
        private float _startTime;

        //How much time added when the player makes a step in second?
        [SerializeField]
        private float _stepTime;

        /// <summary>
        /// UpdateDirection stores the facing direction in the sign of the x scale and uses this
        /// value as its size.
        /// </summary>
        [SerializeField]
        private float _scaleRatio;

        /// <summary>
        /// Sets the bucket size for the score sent with the game-result analytics events.
        /// </summary>
        [SerializeField]
        private int _scoreEventMargin;

        public GameObject _playerPrafab;
        public Animator _animator;

        //Private variables
        private float _totalTime;
        /// <summary>
        /// _leftTime counts down each frame, while _totalTime is both the cap it refills to and the
        /// divisor of the time bar.
        /// </summary>
        private float _leftTime;
        private int _gameScore;
        private int _bestScore;
        /// <summary>
        /// Holds -1 or 1; DirectionJump flips it, and it sets the x sign of every hop.
        /// </summary>
        private int _xDirection;
        private bool _isDead;
        private bool _isGameStarted;
        private bool _isPlaying;
        /// <summary>
        /// Allows one revive per run: ResetValues sets it and RevivePlayer clears it.
        /// </summary>
        private bool _canRevive;
        /// <summary>
        /// Marks a death by timeout rather than by a missed stair; RevivePlayer uses it to choose
        /// where to put the player back.
        /// </summary>
        private bool _isTimeDead;

        /// <summary>
        /// _lastPosition is where the player stood before the latest hop, so a revive or an
        /// interrupted tween can return there.
        /// </summary>
        private Vector3 _currentPosition;
        private Vector3 _lastPosition;
        private Sequence _sequence;
        /// <summary>
        /// True while a hop tween runs; only FrontJump waits for it.
        /// </summary>
        private bool _isAnimating;

        /// <summary>
        /// Starts at a value unlike the selected index, so the first UpdatePlayer call from Start
        /// is not skipped.
        /// </summary>
        private int _currentCharIndex = 999;

        [Inject]
        public TaskService TaskService { get; set; }

        [Inject]
        public GameModel GameModel { get; set; }

        [Inject]
        public CharSelectedSignal CharSelectedSignal { get; set; }
  
        /// <summary>
        /// Points one stair up and two units sideways in the current direction, the same spacing
        /// StairController uses between stairs.
        /// </summary>
        private Vector3 FrontPosition
        {
           get{ return new Vector3(2 * _xDirection, 1);}
        }

        /// <summary>
        /// Marks the spot four units below the player, where a stair must be for a landing to
        /// count.
        /// </summary>
        private Vector3 CurrentFloorPosition
        {
            get { return _currentPosition + new Vector3(0, -4); }
        }

        public Vector3 CurrentPosition
        {
            get { return _currentPosition; }
        }

        public int GameScore
        {
            get { return _gameScore; }
        }

        public bool CanRevive
        {
            get { return _canRevive; }
        }


        /// <summary>
        /// ResetValues must run first, because UpdatePlayer places the new character at
        /// _currentPosition, and UpdateDirection needs the prefab that UpdatePlayer creates.
        /// </summary>
        protected override void Start()
        {
            ResetValues();
            UpdatePlayer(GameModel.GetSelectedChar());
            UpdateDirection();

            _bestScore = GameModel.GetBestGameScore();
            _bestScoreLabel.text = _bestScore.ToString();

            CharSelectedSignal.AddListener(UpdatePlayer);
        }

        private void UpdatePlayer(int index)
        {
            // Character changes are ignored mid-run and when the index is already shown; otherwise
            // the old instance is replaced and the choice is saved.
            if (_isPlaying == true || _currentCharIndex == index)
                return; 

            if(_playerPrafab != null)
                Destroy(_playerPrafab);

            GameModel.SaveSelectedChar(index);

            _currentCharIndex = index;

            _playerPrafab = Instantiate(GameRoot.Instance.CharacterConfig.Characters[index].CharacterPrefab, transform);
            _animator = _playerPrafab.GetComponentInChildren<Animator>();
            _playerPrafab.transform.localPosition = _currentPosition;
        }

        public void RevivePlayer()
        {
            _isGameStarted = true;
            _isDead = false;
            _canRevive = false;

            // A revive refills the time bar to its full cap, not to the start value.
            _leftTime = _totalTime;

            // After a missed stair, the player turns back and returns to the last stair. After a
            // timeout, the player is placed one hop ahead of _lastPosition in the current
            // direction.
            if (_isTimeDead == false)
            {
                _xDirection *= -1;

                _isTimeDead = false;

                UpdateDirection();
                _currentPosition = _lastPosition;
            }
            else
            {
                _currentPosition = _lastPosition + FrontPosition;
            }
            
            _playerPrafab.transform.localPosition = _currentPosition;

            _animator.SetBool("IsWalk", false);
            _animator.SetBool("IsDead", false);

            _timeBar.fillAmount = _leftTime / _totalTime;
            _cameraController.StartGame();
        }

        private void Update()
        {
            // The clock runs only after the first hop of a run, and only while the player is
            // alive.
            if (_isDead == true || _isGameStarted == false || _isPlaying == false)
                return;

           _leftTime -= Time.deltaTime;

           _timeBar.fillAmount = _leftTime / _totalTime;

           if (_leftTime <= 0.0f)
           {
               GameModel.SaveLastGameScore(_gameScore);

               _isDead = true;
               _isTimeDead = true;
               _isGameStarted = false;
               _isPlaying = false;

               StartCoroutine(DeadEffect());

                GameMaster.Instance.MusicController.UpdateSpeedType(MusicController.SpeedType.Default);

                // Scores are reported in buckets. With a margin of 25, a score of 37 becomes 25.
                // Scores from 10 up to the margin are reported as 10, and lower ones as 0.
                int lastScore = _gameScore - (_gameScore % _scoreEventMargin);

                if (_gameScore >= 10 && _gameScore < _scoreEventMargin)
                {
                    lastScore = 10;
                } 

                Answers.LogCustom("game_result_timer", new System.Collections.Generic.Dictionary<string, object>() { { "score", lastScore.ToString() } });
            }
        }

        public void StartGame()
        {
            // The starting stairs are built and input is enabled after 0.4 seconds, while the
            // camera and music start at once.
            TaskService.Add(this,0.4f, delegate ()
            {
                _stairController.CreateStartPath();
                 _isGameStarted = true;
            });
            _cameraController.StartGame();

            GameMaster.Instance.MusicController.UpdateSpeedType(MusicController.SpeedType.Start);
            GameMaster.Instance.SoundController.PlaySound(SoundController.SoundType.Restart);
        }

        public void RestartGame()
        {
            ResetValues();

            UpdateDirection();

            // Returns the old stairs to the pool here, before the delayed CreateStartPath replaces
            // the list.
            _stairController.ResetVariables();
            _playerPrafab.transform.localPosition = _currentPosition;
            _cameraController.StartGame();
            _backgroundController.ResetPosition();
            _animator.SetBool("IsDead", true);

            GameMaster.Instance.MusicController.UpdateSpeedType(MusicController.SpeedType.Start);
            GameMaster.Instance.SoundController.PlaySound(SoundController.SoundType.Restart);

            TaskService.Add(this, 0.4f, delegate ()
            {
                _stairController.CreateStartPath();
                _isGameStarted = true;
                _isDead = false;
            });
        }

        private void ResetValues()
        {
            _gameScore = 0;
            // Each run starts with the bar at _startTime out of _maxStepTime.
            _totalTime = _maxStepTime;
            _leftTime = _startTime;
            _xDirection = -1;
            _canRevive = true;
            _isTimeDead = false;

            _currentPosition = new Vector3(0, 4);
            _timeBar.fillAmount = _leftTime / _totalTime;
            _scoroLabel.text = _gameScore.ToString();
        }

        private void UpdateDirection()
        {
            // The x scale uses the negated direction: with _scaleRatio 1, direction -1 gives scale
            // 1 and direction 1 mirrors it to -1.
            _playerPrafab.transform.localScale = new Vector3 (-(_xDirection) * _scaleRatio, _scaleRatio);
        }

        /// <summary>
        /// Turns, then hops; unlike FrontJump, it does not wait for a running hop to finish.
        /// </summary>
        public void DirectionJump()
        {
            if (_isDead || _isGameStarted == false)
                return;  

            _isPlaying = true;
            _xDirection *= -1;

            _lastPosition = _currentPosition;
            _currentPosition += FrontPosition;

            UpdateDirection();
            Move(_currentPosition);
        }

        public void FrontJump()
        {
            if (_isDead || _isAnimating|| _isGameStarted == false)
                return;

            _isPlaying = true;
            _lastPosition = _currentPosition;
            _currentPosition += FrontPosition;

            Move(_currentPosition);
        }

        private void Move(Vector3 newPosition)
        {
            // Makes sure Kill has a sequence to act on. Any hop still tweening is then stopped,
            // and the player snaps to its start point before the new hop begins.
            if(_sequence == null)
                _sequence = DOTween.Sequence();

            _sequence.Kill();
            _sequence = DOTween.Sequence();

            _playerPrafab.transform.localPosition = _lastPosition;
            _animator.SetBool("IsWalk", false);
            _isAnimating = true;

            // Up to score 5, the target stair sits at the list index equal to the score. After
            // that, each hit removes the oldest stair, so at score 6 and beyond the target stays
            // at index 5.
            Vector3 stairPosition = _stairController.GetStairPosition((_gameScore <= 5) ? _gameScore : 5);

            // A landing counts only when the stair position exactly equals the floor under the new
            // position.
            if (stairPosition == CurrentFloorPosition)
            {
               _gameScore++;

               _backgroundController.UpdatePosition();
               AddTime();

                if (_gameScore > 5)
                {
                    _stairController.RemoveFirst();
                }

               if (_gameScore > _bestScore)
               {
                   _bestScore = _gameScore;
                   _bestScoreLabel.text = _bestScore.ToString();
               }

                // The music speeds up once at 50 steps and again at 100.
                if (_gameScore == 50)
                {
                    GameMaster.Instance.MusicController.UpdateSpeedType(MusicController.SpeedType.Fast);
                }

                if (_gameScore == 100)
                {
                    GameMaster.Instance.MusicController.UpdateSpeedType(MusicController.SpeedType.Fastest);
                }

                if (_gameController.IsFirstTouch == false)
               {
                    _gameController.ShowGameUi();
               }

               if (_gameScore == 1)
               {
                   _gameController.HideShadow();
               }

                GameMaster.Instance.SoundController.PlaySound(SoundController.SoundType.WalkStep);
            }          
            else
            {
                // On a miss, the player still tweens to the missed spot, and DeadEffect then plays
                // the fall from there.
                GameModel.SaveLastGameScore(_gameScore);

                _isDead = true;
                _isGameStarted = false;
                _isPlaying = false;

                _gameController.HideShadow();

                StartCoroutine(DeadEffect());

                GameMaster.Instance.MusicController.UpdateSpeedType(MusicController.SpeedType.Default);

                GameMaster.Instance.SoundController.PlaySound(SoundController.SoundType.WrongStep);
                int lastScore = _gameScore - (_gameScore % _scoreEventMargin);

                if ( _gameScore >= 10 && _gameScore < _scoreEventMargin)
                {
                    lastScore = 10;
                }

                Answers.LogCustom("game_result_wrong_way", new System.Collections.Generic.Dictionary<string,object>() { {"score", lastScore.ToString() } });
            }

            // The walk flag set here is cleared, along with IsDead, when the 0.1 second hop tween
            // finishes.
            _animator.SetBool("IsWalk", true);
            _cameraController.FollowThePlayer();

            _sequence.Append(_playerPrafab.transform
                            .DOLocalMove(newPosition, 0.1f)
                            .SetEase(Ease.OutExpo).OnComplete(delegate ()
                            {
                                _animator.SetBool("IsWalk", false);
                                _animator.SetBool("IsDead", false);
                                _isAnimating = false;
                            }));
           
        }

        private void AddTime()
        {
            // Every _countDownScore steps, the cap shrinks by _countDownValue, kept within the min
            // and max. For example, with a cap of 2, a value of 0.1 and a step count of 10, step
            // 10 leaves a cap of 1.9.
            if(_gameScore % _countDownScore == 0)
            {
                _totalTime = Mathf.Clamp(_totalTime - _countDownValue, _minStepTime, _maxStepTime);
            }

            // Each hit adds _stepTime, but never beyond the current cap.
            _leftTime = Mathf.Min(_leftTime + _stepTime, _totalTime);

            _scoroLabel.text = _gameScore.ToString();
        }

        private IEnumerator DeadEffect()
        {
            // The fall animation depends on the facing direction.
            string deadKey = (_xDirection == -1) ? "IsFall" : "IsFall2";
            _animator.SetBool(deadKey, true);

            yield return new WaitForSeconds(0.3f);
            GameMaster.Instance.SoundController.PlaySound(SoundController.SoundType.FailFall);

            yield return new WaitForSeconds(0.6f);
            // After the animation and the sound, the character drops 25 units over 0.6 seconds,
            // and only then does GameController show the game-over panel.
            Vector3 deadPosition = _currentPosition + new Vector3(0, -25);

            Sequence mySequence = DOTween.Sequence();

            mySequence.Append(_playerPrafab.transform
                            .DOLocalMove(deadPosition, 0.6f)
                            .SetEase(Ease.InBack).OnComplete(delegate ()
                            {
                                _animator.SetBool(deadKey, false);
                                _gameController.ShowGameOverPanel();
                            })); 
        }
    }
}
