/*
 * Wraps three ad SDKs behind one singleton: AdMob and i-mobile interstitials, i-mobile banner and
 * rectangle views, i-mobile native ad data, and Adfurikun rewarded video. Awake lets only the
 * singleton instance continue, and that instance registers and starts every i-mobile spot and
 * begins loading an AdMob interstitial. The show methods create a view on the first call and keep
 * its id; later calls only toggle that view's visibility. For rewarded video, a caller passes its
 * GameObject to setMovieRewardCallback and then calls playMovieAd; MovieRewardCallback maps each
 * SDK status to RAD_MovieStatus and forwards it. Every SDK id comes from getAdConst.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdManager : SingletonMonoBehaviour<AdManager> {
	/// <summary>
	/// View ids returned by the first i-mobile show call. A value of 0 means no view exists yet,
	/// and showBanner and showRectangle use that to choose between creating a view and re-showing
	/// one.
	/// </summary>
	int iMobileViewBannerId;
	int iMobileViewRectangleId;

	/// <summary>
	/// Recreated by eventHandleAdMobClosed after every close, so a new ad starts loading for the
	/// next showInterstitial.
	/// </summary>
	GoogleMobileAds.Api.InterstitialAd adMobInterstitial;
	
	/// <summary>
	/// Receiver of the forwarded video statuses. MovieRewardCallback sends to it on every
	/// recognised status, so it must be set before a video plays.
	/// </summary>
	GameObject callbackObj;


    // アドメディアムの広告表示状態
    public enum RAD_MovieStatus
    {
        /// <summary>
        /// Each member matches an AdfurikunMovieRewardUtility.ADF_MovieStatus case in
        /// MovieRewardCallback, so receivers only need this enum.
        /// </summary>
        NotPrepared = 0,       // 未準備
        PrepareSuccess,        // 準備完了
        StartPlaying,          // 広告開始
        FinishedPlaying,       // 広告再生完了
        FailedPlaying,         // 広告再生失敗
        AdClose,               // 広告閉じた
    }

    // 環境ごとの定数
    private enum RAD_CONST {
        /// <summary>
        /// Keys accepted by getAdConst; the numbers serve only as switch labels.
        /// </summary>
        IMobilePublisherId = 0,
        IMobileMediaId = 1,
        IMobileSpotIdBanner = 2,
        IMobileSpotIdRectangle = 3,
        IMobileSpotIdInterstitial = 4,
        IMobileSpotIdNativeAd = 5,
        AdMobInterstitialUnitId = 6,
    };

	/// <summary>
	/// Backing field of LoadedNativeAd; nothing inside this class assigns it except that property's
	/// setter.
	/// </summary>
	bool nativeAdLoaded=false;
	
	/// <summary>
	/// Time.time of the last interstitial show, or of Start before any show. showInterstitial acts
	/// only once more than 20 seconds have passed since this mark.
	/// </summary>
	float interstitialDisplayed;

	public string nativeAdTitle {set;get;}
    public string nativeAdDescription {set;get;}
    public string nativeAdSponsored {set;get;}
    public Sprite nativeAdImage {set;get;}

    void Awake()
    {
        // A second AdManager component removes only itself and returns before initializing, so the
        // SDK spots are registered by the singleton instance alone.
        if(this != AdManager.Instance)
        {
            Destroy (this);
            return;
        }

        InitializeAds();
        initNativeAd();
    }
    
	void Start()
    {
		// Seeding the mark here means no interstitial can appear within 20 seconds of this Start.
		interstitialDisplayed = Time.time;
    }

	public void InitializeAds()
    {
		// admob
		requestNewAdMobInterstitial(true);

		// i-mobile 全画面
		IMobileSdkAdsUnityPlugin.registerFullScreen(getAdConst(RAD_CONST.IMobilePublisherId), getAdConst(RAD_CONST.IMobileMediaId), getAdConst(RAD_CONST.IMobileSpotIdInterstitial));
		// Each i-mobile spot is registered with the publisher and media ids and then started;
		// later show calls pass only the spot id.
		IMobileSdkAdsUnityPlugin.start(getAdConst(RAD_CONST.IMobileSpotIdInterstitial));

		// Banner
		IMobileSdkAdsUnityPlugin.registerInline(getAdConst(RAD_CONST.IMobilePublisherId), getAdConst(RAD_CONST.IMobileMediaId), getAdConst(RAD_CONST.IMobileSpotIdBanner));
		IMobileSdkAdsUnityPlugin.start(getAdConst(RAD_CONST.IMobileSpotIdBanner));
		
		// Rectangle
		IMobileSdkAdsUnityPlugin.registerInline(getAdConst(RAD_CONST.IMobilePublisherId), getAdConst(RAD_CONST.IMobileMediaId), getAdConst(RAD_CONST.IMobileSpotIdRectangle));
		IMobileSdkAdsUnityPlugin.start(getAdConst(RAD_CONST.IMobileSpotIdRectangle));
	}

	// インタスティシャル
	public void showInterstitial()
	{
        // Worked case: last show at 30 s. A call at 45 s does nothing; a call at 51 s shows an ad
        // and moves the mark to 51. The mark moves whichever network shows the ad.
        if (Time.time - interstitialDisplayed > 20f)
        {
            // admob
            if (adMobInterstitial.IsLoaded())
            {
                adMobInterstitial.Show();
            }
            else
            {
                // If the AdMob ad has not finished loading, the i-mobile full-screen spot is shown
                // instead.
                IMobileSdkAdsUnityPlugin.show(getAdConst(RAD_CONST.IMobileSpotIdInterstitial));
            }
			interstitialDisplayed = Time.time;
        }
    }

	private void requestNewAdMobInterstitial(bool init = false)
    {
        // The first call from InitializeAds has no earlier ad to release, so Destroy is skipped;
        // calls from the close handler release the closed ad before replacing it.
        if(!init)
        {
            adMobInterstitial.Destroy();
        }

        // AdMob
        adMobInterstitial = new GoogleMobileAds.Api.InterstitialAd(getAdConst(RAD_CONST.AdMobInterstitialUnitId));
		// The handler is attached to each new instance, so every close starts the next load.
		adMobInterstitial.OnAdClosed += eventHandleAdMobClosed;

		var request = new GoogleMobileAds.Api.AdRequest.Builder ()
            .Build ();
		adMobInterstitial.LoadAd(request);
    }

    /// <summary>
    /// Runs the non-initial path of requestNewAdMobInterstitial, which destroys the closed ad and
    /// loads a replacement.
    /// </summary>
    private void eventHandleAdMobClosed(object sender, System.EventArgs e)
    {
        requestNewAdMobInterstitial(false);
    }

    // バナー広告の表示
    public void showBanner()
    {
        // The first call creates a small, bottom-centred banner and stores its id; later calls
        // only make that same view visible again.
        if (iMobileViewBannerId == 0)
        {
            iMobileViewBannerId = IMobileSdkAdsUnityPlugin.show(getAdConst(RAD_CONST.IMobileSpotIdBanner), IMobileSdkAdsUnityPlugin.AdType.AdTypeSmall, IMobileSdkAdsUnityPlugin.AdAlignPosition.AdAlignPositionCenter, IMobileSdkAdsUnityPlugin.AdValignPosition.AdValignPositionBottom, true);
        }
        else
        {
            IMobileSdkAdsUnityPlugin.setVisibility(iMobileViewBannerId, true);
        }
    }

    public void closeBanner()
    {
		IMobileSdkAdsUnityPlugin.setVisibility(iMobileViewBannerId, false);
    }
    
    // レクタングル広告の表示
    public void showRectangle()
    {
		if (iMobileViewRectangleId == 0)
        {
            // Cached half sizes are doubled back to full pixels. Without a cache, the current size
            // is halved and then doubled, so an odd dimension loses one pixel (1081 becomes 1080).
            var width = LocalCacheManager.Load<int>(Const.DefaultScreenHalfWidthTag, Screen.width >> 1) << 1;
			var height = LocalCacheManager.Load<int>(Const.DefaultScreenHalfHeightTag, Screen.height >> 1) << 1;
            // 画面サイズ
			float screenSizeX = IMobileSdkAdsUnityPlugin.getImobileScreenWidth(width);
            float screenSizeY = IMobileSdkAdsUnityPlugin.getImobileScreenHeight(height);

            // 広告サイズ
			const float rectadViewSizeX = 300;
			const float rectadViewSizeY = 250;

            // 表示座標
			float screenRate = (float)Screen.height / height;
			// Worked case with no cache: height equals Screen.height, so screenRate is 1 and the
			// last factor is 1. With screenSizeX 320 and screenSizeY 568, downRate is 250, sizeX =
			// 160 - 150 = 10 and sizeY = 284 - 125 + 125 = 284. At half the cached height,
			// screenRate is 0.5 and the factor is 1 - 0.5 * 0.5 = 0.75.
			float downRate = rectadViewSizeY * (screenSizeY / 568f) * (1f - (1f - screenRate) * screenRate);
			int sizeX = (int)(screenSizeX / 2 - rectadViewSizeX / 2);
			int sizeY = (int)(screenSizeY / 2 - rectadViewSizeY / 2 + downRate / 2);

            // The position is computed only when the view is created; later calls re-show the
            // existing view at its first position.
            iMobileViewRectangleId = IMobileSdkAdsUnityPlugin.show(getAdConst(RAD_CONST.IMobileSpotIdRectangle), IMobileSdkAdsUnityPlugin.AdType.AdTypeRectangle, sizeX, sizeY);
		}
		else
        {
            IMobileSdkAdsUnityPlugin.setVisibility(iMobileViewRectangleId, true);
		}
	}

	public void closeRectangle()
    {
        IMobileSdkAdsUnityPlugin.setVisibility(iMobileViewRectangleId, false);
    }


	// ネイティブ広告

	public void initNativeAd(){
        // ネイティブ広告はゲームクリアのダイアログで表示

    }
    
    
	public void loadNativeAd(){
		if(!nativeAdLoaded){
            // ネイティブ広告はゲームクリアのダイアログで表示
		}
	}

	public void showNativeAd(){
		if(nativeAdLoaded){
            // ネイティブ広告はゲームクリアのダイアログで表示
		}
	}

	public void closeNativeAd(){
        // ネイティブ広告はゲームクリアのダイアログで表示
		
	}


	public bool LoadedNativeAd{
		set{nativeAdLoaded=value;}
		get{return nativeAdLoaded;}
	}

    // ネイティブ広告
    public void setNativeAdCallback(System.Action<IMobileNativeAdObject[]> callBack)
    {
        // The plugin fetches data for the native spot and hands the resulting ad objects to the
        // given callback.
        IMobileSdkAdsUnityPlugin.getNativeAdData(getAdConst(RAD_CONST.IMobileSpotIdNativeAd), callBack);
    }


    /// <summary>
    /// 動画広告
    /// </summary>
    public void setMovieRewardCallback(GameObject obj)
    {
        // Only the latest object is kept, so each screen that plays a video must register itself
        // first.
        callbackObj = obj;
    }

    public bool isReadyMovieAd()
    {
        // リワード広告の準備が整っているかを返します。
		return AdfurikunMovieRewardUtility.instance.isPreparedMovieReward();
    }

    public void playMovieAd()
    {
		// Music is paused and sound effects stopped before playback. MovieRewardCallback later
		// resumes BGM but does not restart the stopped effects.
		SoundManager.Instance.PauseBGM();
		SoundManager.Instance.StopSE();
		// Game time is frozen for the video. The AdClose or FailedPlaying callback sets it back to 1.
		Time.timeScale = 0f;

        StartCoroutine(_playMovieAd());
    }

	/// <summary>
	/// 動画広告を再生
	/// </summary>
	private System.Collections.IEnumerator _playMovieAd()
	{
		// yield return null waits one frame rather than scaled seconds, so it still completes
		// while timeScale is 0.
		yield return null;
        AdfurikunMovieRewardUtility rewardUtl = AdfurikunMovieRewardUtility.instance;

		rewardUtl.setMovieRewardSrcObject (gameObject);
	    rewardUtl.playMovieReward();
	}

    // 動画広告のコールバック
    void MovieRewardCallback(System.Collections.ArrayList arr)
    {
        // arr[0] holds the SDK status; arr[1] and arr[2] are only logged. An unrecognised status
        // returns early, so nothing is restored or forwarded.
        RAD_MovieStatus state;
        // リワード広告のステータスを返します。 
        switch ((AdfurikunMovieRewardUtility.ADF_MovieStatus)arr[0] )
        {
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.NotPrepared:
                state = RAD_MovieStatus.NotPrepared;
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.PrepareSuccess:
                state = RAD_MovieStatus.PrepareSuccess;
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.StartPlaying:
                state = RAD_MovieStatus.StartPlaying;
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FinishedPlaying:
                state = RAD_MovieStatus.FinishedPlaying;
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FailedPlaying:
                state = RAD_MovieStatus.FailedPlaying;
                Screen.orientation = ScreenOrientation.Landscape;
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.AdClose:
                state = RAD_MovieStatus.AdClose;
                break;
            default:
                return;
        }
		if (Debug.isDebugBuild)
		{
			Debug.Log(string.Format("move_state_name = {0}\n", state));

			Debug.Log(string.Format("appID = {0}\n" , arr [1]));
			Debug.Log(string.Format("adNetworkKey = {0}\n", arr [2]));
        }
        
        // Landscapeに戻す
		if (state == RAD_MovieStatus.AdClose || state == RAD_MovieStatus.FailedPlaying)
		{
			// Only the two terminal statuses undo what playMovieAd did. FinishedPlaying alone
			// leaves time frozen until AdClose follows.
			Screen.orientation = ScreenOrientation.Landscape;
			SoundManager.Instance.ReplayBGM();
			Time.timeScale = 1f;
		}

        // Forwarded by method name, so the receiver needs a method called MovieRewardCallback that
        // takes a RAD_MovieStatus.
        callbackObj.SendMessage("MovieRewardCallback", state);
    }

    private string getAdConst(RAD_CONST adConst)
    {
        // Each key yields its production value, or its DEV_ counterpart when Debug.isDebugBuild is
        // true. A key with no case falls through to an empty string.
        switch (adConst)
        {
            case RAD_CONST.IMobilePublisherId:
                return Debug.isDebugBuild ? Const.DEV_IMobilePublisherId : Const.IMobilePublisherId;

            case RAD_CONST.IMobileMediaId:
                return Debug.isDebugBuild ? Const.DEV_IMobileMediaId : Const.IMobileMediaId;

			case RAD_CONST.IMobileSpotIdBanner:
                return Debug.isDebugBuild ? Const.DEV_IMobileSpotIdBanner : Const.IMobileSpotIdBanner;

			case RAD_CONST.IMobileSpotIdInterstitial:
				return Debug.isDebugBuild ? Const.DEV_IMobileSpotIdInterstitial : Const.IMobileSpotIdInterstitial;

			case RAD_CONST.IMobileSpotIdNativeAd:
				return Debug.isDebugBuild ? Const.DEV_IMobileSpotIdNativeAd : Const.IMobileSpotIdNativeAd;

			case RAD_CONST.IMobileSpotIdRectangle:
				return Debug.isDebugBuild ? Const.DEV_IMobileSpotIdRectangle : Const.IMobileSpotIdRectangle;

            case RAD_CONST.AdMobInterstitialUnitId:
                return Debug.isDebugBuild ? Const.DEV_AdMobInterstitialUnitId : Const.AdMobInterstitialUnitId;
        }
        
        return string.Empty;
    }

}
