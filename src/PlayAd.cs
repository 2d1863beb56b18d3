using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Wraps Unity Ads playback with a static busy flag. showAd plays a placement only when an ad is
/// ready and none is running, and each result callback clears the flag. Only the "rewardedVideo"
/// placement grants a reward.
/// </summary>
public class PlayAd {

    public static bool IsReady {
        get => Advertisement.IsReady();
    }

    public static bool isLoadingAdvertisement = false;

    public static void showAd(string placementId)
    {
        // The flag blocks overlapping Show calls until a callback resets it.
        if (Advertisement.IsReady() && !isLoadingAdvertisement) {
            isLoadingAdvertisement = true;
            if (placementId != "rewardedVideo") {
                Advertisement.Show(placementId, new ShowOptions() { resultCallback = handleNormalResults });
            } else {
                Advertisement.Show(placementId, new ShowOptions() { resultCallback = handleRewardedResults });
            }
        }
    }

    static Action<ShowResult> sq;
    static Action<ShowResult> sr;
    public static void handleNormalResults(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                isLoadingAdvertisement = false;
                break;
            case ShowResult.Skipped:
                isLoadingAdvertisement = false;
                break;
            case ShowResult.Failed:
                isLoadingAdvertisement = false;
                break;
        }
    }

    public static void handleRewardedResults(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                // A finished rewarded video adds 25000 coins, resets the pack counter and uses up
                // one of today's videos. It then refreshes the open store, if any, and saves the
                // data encrypted.
                MenuBehaviour.Coins = MenuBehaviour.Coins + 25000;
                PackOpenerBehaviour.packCounter = 0;
                Initializer.savedData.videoToShowToday--;
                if (PacksStoreBehaviour.current != null) PacksStoreBehaviour.current.refreshVideoStuff();
                SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
                isLoadingAdvertisement = false;
                break;
            // Skipped or failed videos grant nothing.
            case ShowResult.Skipped:
                isLoadingAdvertisement = false;
                break;
            case ShowResult.Failed:
                isLoadingAdvertisement = false;
                break;
        }
    }
}
