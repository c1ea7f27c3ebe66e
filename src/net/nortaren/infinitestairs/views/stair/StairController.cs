/*
 * Lays out the stairs of a run from pooled objects, following level paths in which each entry is
 * the sideways direction of the next stair. CreateStartPath starts a fresh list with the start
 * path, and RemoveFirst pools the oldest stair as the player climbs. CheckFlow tops the list up
 * from the configured level flow. ResetVariables pools every stair and rewinds position, flow and
 * numbering, and it must come before the next CreateStartPath.
 */
using System.Collections.Generic;
using net.nortaren.infinitestairs.config;
using net.nortaren.infinitestairs.models.level;
using strange.extensions.mediation.impl;
using SG;
using UnityEngine;

namespace net.nortaren.infinitestairs.views.stair
{
    public class StairController : View
    {
        [SerializeField]
        private int _minimumStairCount = 35;

        /// <summary>
        /// _createdCount numbers every stair of a run from 0, while _currentFlow picks the next
        /// level in the flow.
        /// </summary>
        private int _createdCount;
        private int _currentFlow;
        private int _bestScore;

        private Vector3 _lastPosition = new Vector3(0, 0);

        private List<StairView> _stairs;

        [Inject]
        public LevelModel LevelModel { get; set; }

        [Inject]
        public GameModel GameModel { get; set; }

        private Vector3 GetNextPosition(int direction)
        {
           return _lastPosition + new Vector3(2 * direction, 1);
        }

        public void CreateStartPath()
        {
            _bestScore = GameModel.GetBestGameScore();

            _stairs = new List<StairView>();
            AddPaths(LevelModel.GetLevelPath(LevelEnum.Start));

            CheckFlow();
        }

        public Vector3 GetStairPosition(int index)
        {
            // A stair that Unity reports as null yields (-1, -1) instead of a position.
            return _stairs[index] == null ? new Vector3(-1, -1) : _stairs[index].transform.position;
        }

        private void CheckFlow()
        {
           // Adds at most one path per call, and only while the list is below the minimum.
           if (_stairs.Count >= _minimumStairCount)
                return;
           
            // The flow repeats: with three levels, flow 4 uses entry 1.
            int index = _currentFlow % GameRoot.Instance.LevelConfig.LevelFlow.Count;

            List <int> path = LevelModel.GetLevelPath(GameRoot.Instance.LevelConfig.LevelFlow[index]);


            if (path == null)
                path = LevelModel.GetLevelPath(LevelEnum.Easy);

            AddPaths(path);

             _currentFlow++;
        }

        public void RemoveFirst()
        {
            StairView currentView = _stairs[0];
            _stairs.RemoveAt(0);

            currentView.ResetVariables();
            ResourceManager.Instance.ReturnObjectToPool(currentView.gameObject);
            CheckFlow();
        }

        private void AddPaths(List<int> path)
        {
            for (int i = 0; i < path.Count; i++)
            {
                _lastPosition = GetNextPosition(path[i]);

                GameObject view = ResourceManager.Instance.GetObjectFromPool("StairPrefab");
                StairView stairView = view.GetComponent<StairView>();
                stairView.transform.SetParent(transform);
                stairView.transform.localPosition = _lastPosition;
                stairView.Index = _createdCount;
                // Each stair gets the best score read at CreateStartPath, so StairView can mark
                // the stair that ties it.
                stairView.BestScore = _bestScore;
                stairView.Init();

                _stairs.Add(stairView);
                _createdCount++;
            }
        }

        public void ResetVariables()
        {
            foreach(StairView stair in _stairs)
            {
                stair.ResetVariables();
                ResourceManager.Instance.ReturnObjectToPool(stair.gameObject);
            }

            _lastPosition = new Vector3(0, 0);

            _currentFlow = 0;
            _createdCount = 0;
        }
    }
}
