/*
 * Shows a single stair that grows in from zero scale. If landing on it would equal the best score,
 * it carries a best-score marker, and ResetVariables removes that marker before the object goes
 * back to the pool.
 */
using DG.Tweening;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace net.nortaren.infinitestairs.views.stair
{
    public class StairView : View
    {
        [SerializeField]
        private GameObject _bestPrefab;

        //Not injected
        public int Index;

        public int BestScore;

        private GameObject _bestView;

        public void Init()
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(new Vector3(1, 1), 0.4f).SetEase(Ease.OutQuad); 

            // Index counts from 0 while the score counts landings, so a best of 12 puts the marker
            // on Index 11; a best of 0 shows no marker.
            if(Index == BestScore - 1 && BestScore != 0)
            {
                _bestView = Instantiate(_bestPrefab, transform);
                _bestView.transform.localPosition = new Vector3(0, 0.5f);
            }
        }

        public void ResetVariables()
        {
            if(_bestView != null)
            {
                Destroy(_bestView);
                _bestView = null;
            }   
        }
    }
}
