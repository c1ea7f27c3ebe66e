// Stand-in for the AdMob ad service: no ad is shown; each call is written through Debug.Log, and a
// rewarded video counts as watched to the end.
using net.nortaren.infinitestairs.gamesignal;
using UnityEngine;

namespace net.nortaren.colorbynumber.admob
{
    public class AdmobService
    {
        [Inject]
        public RewardBaseVideoCompletedSignal RewardBaseVideoCompletedSignal { get; set; }

        public bool ShowInterstitial()
        {
            Debug.Log("Ad: interstitial shown");
            return true;
        }

        public void ShowRewardBasedVideo()
        {
            Debug.Log("Ad: rewarded video watched");
            RewardBaseVideoCompletedSignal.Dispatch();
        }
    }
}
