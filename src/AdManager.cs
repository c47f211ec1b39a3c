/*
 * Wraps Chartboost rewarded video and interstitial ads for the HomeScreen location, and skips them
 * for players whose saved premium_version flag is true. Awake reads that flag once and creates the
 * observer list, so observers can only be added after Awake has run. While the component is
 * enabled it listens to Chartboost's rewarded-video events and forwards each completion and close
 * to every registered ChartBoostListener.
 */
using System.Collections.Generic;
using ChartboostSDK;
using UnityEngine;
using CBLocation = ChartboostSDK.CBLocation;

public class AdManager : MonoBehaviour
{
	private List<ChartBoostListener> listener;
	private bool has_premium;
	/// <summary>
	/// has_premium stays false when the key is missing or saved as false, and it is not read again
	/// later.
	/// </summary>
	private void Awake()
	{
		if(ES2.Exists("premium_version")){
			if (ES2.Load<bool>("premium_version")) {
				has_premium = true;
			}
		}
		listener = new List<ChartBoostListener> ();
	}

	public void add_Reward_observer(ChartBoostListener caller){
		listener.Add (caller);
	}

    void OnEnable()
    {
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
    }


    void OnDisable()
    {
        // Unsubscribing here stops Chartboost's static events from calling this component after it
        // is disabled or destroyed.
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
    }

    public void chache_rewardVideo()
    {
		if (has_premium) {
			return;
		}
        Chartboost.cacheRewardedVideo(CBLocation.HomeScreen);
    }

    public bool show_reward_video()
    {
		// Premium players get true without any video being shown or any listener callback being
		// raised. Everyone else gets true only when a cached video was found and shown.
		if (has_premium) {
			Debug.Log ("has premium");
			return true;
		}
        if(Chartboost.hasRewardedVideo(CBLocation.HomeScreen))
        {			
			Debug.Log ("has rewardvideo");
            Chartboost.showRewardedVideo(CBLocation.HomeScreen);
			return true;
        }
		Debug.Log ("has NO rewardvideo");
		return false;
    }
    public void chache_intersitial()
    {
		if (has_premium) {
			return;
		}
        Chartboost.cacheInterstitial(CBLocation.HomeScreen);
    }

	public void load_interstitial(){
		if (has_premium) {
			Debug.Log ("has premium");
			return;
		}
		Debug.Log ("Loading interstitail");
		if(Chartboost.hasInterstitial(CBLocation.HomeScreen)) {
			Debug.Log ("has interstitial");
			Chartboost.showInterstitial(CBLocation.HomeScreen);
		}
	}

    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
		foreach (ChartBoostListener l in listener) {
			l.reward_video_finished ();
		}
    }
    void didDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("didDisplayRewardedVideo");
    }

    void didCloseRewardedVideo(CBLocation location)
    {
		foreach (ChartBoostListener l in listener) {
			l.reward_video_closed ();
		}
    }
}
