/*
 * Shows a Google Mobile Ads bottom banner and rewarded videos from a Unity object that persists
 * across scene loads. Start keeps the object alive and waits ten seconds of real time. It then
 * creates the banner, starts a connectivity poll and loads a rewarded video. The poll fetches a
 * web page every ten seconds and reloads the banner only when the state goes from offline to
 * online. Rewarded-video events set the static watching flags, and a granted reward credits coins,
 * uses up one of today's videos and saves the encrypted data.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Collections;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(Type type) { }
}

public class AdsManager : MonoBehaviour
{
    private BannerView bannerView;
    public RewardBasedVideoAd rewardBasedVideo;
    private bool isConnected;
    private bool rewardedHandlersAdded;
    public static bool isVideoStarted;

    public static AdRequest bannerRequest;
    public static AdRequest rewardedVideoRequest;
    public static bool isWatchingVideo = false;

    /// <summary>
    /// Set in Start to the running instance, so other code can reach it statically.
    /// </summary>
    public static AdsManager current;

    public AdsManager()
    {
    }

    void Start() 
    {
        current = this;
        // DontDestroyOnLoad only works on root objects, so the object is detached from its parent
        // first.
        this.transform.SetParent(null);
        DontDestroyOnLoad(this.gameObject);
        StartCoroutine(waitForInitialization());
    }

    void Update()
    {

    }

    private IEnumerator waitForInitialization()
    {
        yield return new WaitForSecondsRealtime(10); //Give time to initialize AdsManager
        requestBanner();
        StartCoroutine(checkAndRefresh());
        instantiateRewardedVideoAd();
    }

    private IEnumerator checkAndRefresh()
    {
        yield return new WaitForSecondsRealtime(10); //Check every 10 seconds
        using WWW www = new WWW("http://google.com");
        yield return www;
        if(www.error != null) //No internet
        {
            // isConnected starts false, so the first successful check counts as a reconnect and
            // loads the banner.
            if(isConnected)
            {
                isConnected = false;
            }
        }
        else
        {
            if(!isConnected)
            {
                isConnected = true;
                newRequest();
            }
        }

        yield return null;

        // Each pass starts the next one as a new coroutine, so the poll keeps running while the
        // object exists.
        StartCoroutine(checkAndRefresh());

    }

    private void newRequest()
    {
        // The banner request is built once and reused on later reconnects, and building it also
        // starts a rewarded-video load.
        if(bannerRequest == null)
        {
            bannerRequest = new AdRequest.Builder().Build();
            instantiateRewardedVideoAd();
        }
       
        // Relies on requestBanner having created bannerView before the first call.
        bannerView.LoadAd(bannerRequest);
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {

    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        isWatchingVideo = true;
        // Starts loading the next video as soon as one opens, so another can be ready after this
        // one closes.
        instantiateRewardedVideoAd();
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        isVideoStarted = true;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        isWatchingVideo = false;
        isVideoStarted = false;
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        MenuBehaviour.Coins += 25000;
        PackOpenerBehaviour.packCounter = 0;
        // Uses up one of today's videos, then refreshes the store view if one is open, then writes
        // the data.
        Initializer.savedData.videoToShowToday--;
        if(PacksStoreBehaviour.current != null)
        {
            PacksStoreBehaviour.current.refreshVideoStuff();
        }
        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {

    }

    private void instantiateRewardedVideoAd()
    {
        rewardBasedVideo = null;
            rewardBasedVideo = RewardBasedVideoAd.Instance;

            // RewardBasedVideoAd.Instance is one shared object, so this flag stops the handlers
            // from being added again each time this method runs.
            if(!rewardedHandlersAdded)
            {
                rewardedHandlersAdded = true;
                rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
                rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
                rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
                rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
                rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
                rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
                rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
            }

            requestRewardedVideo();
    }

    private void requestBanner()
    {
        string unitId = "ca-app-pub-0000000000000000/BANNER_UNIT_ID";
        bannerView = new BannerView(unitId, AdSize.SmartBanner, AdPosition.Bottom);

        newRequest();
    }

    public void requestRewardedVideo()
    {
        string unitId = "ca-app-pub-0000000000000000/REWARDED_UNIT_ID";
        rewardedVideoRequest = null;
        rewardedVideoRequest = new AdRequest.Builder()
            .Build();
        rewardBasedVideo.LoadAd(rewardedVideoRequest, unitId);
    }
}
