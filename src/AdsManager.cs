/*
 * Shows Unity Ads and grants in-game currency after a rewarded ad plays to the end. Start
 * initializes the ads service only when the platform supports ads. ShowRewardedAd stores the asset
 * type to grant before showing the ad, and HandleShowResult reads that stored type when the result
 * callback arrives, so only one pending reward type is held at a time.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : SingletonMono<AdsManager> {
    #region Variables
    public string zoneId;

    private AssetType rewardType;
    #endregion

    #region MonoBehaviour functions
    private void Start() {
        if (Advertisement.isSupported) {
            Advertisement.Initialize(Global.UNITYADS_ID);
        }
    }

    private void Update() {

    }
    #endregion
    
    public void ShowAd() {
        if (Advertisement.IsReady()) {
            Advertisement.Show();
        }
    }

    public void ShowRewardedAd(AssetType rewardType) {
        // An empty zone id from the inspector becomes null, so the IsReady and Show calls get no
        // zone id instead of an empty one.
        if (string.IsNullOrEmpty(zoneId)) {
            zoneId = null;
        }

        if (Advertisement.IsReady(zoneId)) {
            // The reward type is stored only when an ad is ready; otherwise nothing is shown and
            // the previous stored type stays.
            this.rewardType = rewardType;
            ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(zoneId, options);
        }
    }

    private void HandleShowResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                // A finished ad gives 30 when the reward is Jewel and 300 for any other asset
                // type.
                if (rewardType == AssetType.Jewel) DataManager.Instance.IncreaseAsset(rewardType, 30);
                else DataManager.Instance.IncreaseAsset(rewardType, 300);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

}
