/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded-video objects behind load, show,
 * hide and has-ad calls, and forwards each SDK event to the matching game-facing delegate
 * property. Every ad type follows the same order: Init creates the banner, a Load call builds a
 * fresh AdRequest that carries either the current content rating or, when enabled, Vungle
 * mediation extras, and Show acts only once the SDK reports the ad loaded. All SDK events go into
 * shared handlers that route by comparing the sender with the three stored ad objects. A developer
 * panel registers buttons that call these same methods, swap unit ids and toggle logging
 * delegates.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.Vungle;

public class OGAd : BasePlugin, IOGAd
{
	#region Ad Parts
	/// <summary>
	/// Shared by all three ad types; each Load call overwrites it with a new request, so it only
	/// ever holds the most recent one.
	/// </summary>
	AdRequest request;
	/// <summary>
	/// Null until Init runs; Init then sets it to MA, so any SetAdsContentRating call made before
	/// Init is overwritten.
	/// </summary>
	string max_ad_content_ratingString;

	// Banner
	private BannerView bannerView;
	/// <summary>
	/// Chosen once when the component is constructed: only an iPhone player gets the iOS id, and
	/// every other platform, including Android and the editor, gets the Android id. The
	/// interstitial and video ids below follow the same rule.
	/// </summary>
	private string OGAdBannerUnitId = ( Application.platform == RuntimePlatform.IPhonePlayer ) ? OGKey.OGAdIOSBannerUnitId : OGKey.OGAdAndroidBannerUnitId;
	/// <summary>
	/// Override slot; while it is empty, the BannerAdUnitId getter falls back to the platform
	/// default and stores it here.
	/// </summary>
	private string bannerAdUnitId = string.Empty;

	// Interstitial
	InterstitialAd interstitial;
	private string OGAdInterstitialUnitId = ( Application.platform == RuntimePlatform.IPhonePlayer ) ? OGKey.OGAdIOSInterstitialUnitId : OGKey.OGAdAndroidInterstitialUnitId;
	private string interstitialAdUnitId = string.Empty;

	// Video
	RewardBasedVideoAd videoAd;
	private string OGAdVideoUnitId = ( Application.platform == RuntimePlatform.IPhonePlayer ) ? OGKey.OGAdIOSVideoUnitId : OGKey.OGAdAndroidVideoUnitId;
	private string videoAdUnitId = string.Empty;
	#endregion

	#region Public
	/// <summary>
	/// Returns early when either OGKey switch is off or when running in the editor. bannerView then
	/// stays null, every banner call does nothing, and the rating stays unset.
	/// </summary>
	public override void Init()
	{
		if (OGKey.EnableAllTech == false || OGKey.EnableOGAd == false)
			return;
		
		if (Application.isEditor)
			return;

		BannerInit();
		// Every Init call, including those from the panel's banner id buttons, resets the rating
		// to MA.
		max_ad_content_ratingString = "MA";
	}

	/// <summary>
	/// Takes effect at the next Load call, because each request is built from the current value;
	/// the panel sends G, PG, T or MA.
	/// </summary>
	public void SetAdsContentRating(string rating)
	{		
		max_ad_content_ratingString = rating;
	}
	#endregion

	#region Banner
	// Banner Unit Id
	public string BannerAdUnitId {
		// Lazy fallback: a null or empty override is replaced by the platform default. For
		// example, setting the property to an empty string makes the next read return
		// OGAdBannerUnitId again.
		get {
			if (string.IsNullOrEmpty(bannerAdUnitId))
				bannerAdUnitId = OGAdBannerUnitId;

			return this.bannerAdUnitId;
		}
		set {
			this.bannerAdUnitId = value;
		}
	}

	/// <summary>
	/// Destroys any existing banner first, so re-running Init doesn't leave the old native view
	/// alive and its late events no longer match bannerView in the handlers.
	/// </summary>
	private void BannerInit()
	{
		if(bannerView != null)
		{
			bannerView.Destroy();
			bannerView = null;
		}
		if( string.IsNullOrEmpty(BannerAdUnitId) == true)
			return;
			
		// Size and screen position are fixed here, so a new position needs another BannerInit.
		bannerView = new BannerView(BannerAdUnitId, AdSize.Banner, OGKey.OGAdBannerPosition);		
		bannerView.OnAdLoaded += _OnAdLoaded;
		bannerView.OnAdFailedToLoad += _OnAdFailedToLoad;
		bannerView.OnAdOpening += _OnAdOpening;
		bannerView.OnAdClosed += _OnAdClosed;
		bannerView.OnAdLeavingApplication += _OnAdLeavingApplication;

		// The banner starts hidden; ShowBanner is the call that makes it visible.
		bannerView.Hide();
	}

	public void LoadBanner()
	{
		// Does nothing before Init has created the banner. A new request is built on every call,
		// so a rating changed since the last load is applied.
		if(bannerView != null)
		{
			request = new AdRequest.Builder()
						.AddExtra("max_ad_content_rating", max_ad_content_ratingString)
					    .Build();
			bannerView.LoadAd(request);
		}
	}
	public void ShowBanner()
	{
		if(bannerView != null)
		{
			bannerView.Show();
		}
	}
	public void HideBanner()
	{
		if(bannerView != null)
		{
			bannerView.Hide();
		}
	}
	
	/// <summary>
	/// Game-facing callbacks invoked from _OnAdLoaded and its sibling handlers; when a property is
	/// null, the event is ignored.
	/// </summary>
	public OGAdDelegate OnBannerLoaded { get; set; }
	public OGAdDelegateFail OnBannerFailedToLoad { get; set; }
	public OGAdDelegate OnBannerOpening { get; set; }
	public OGAdDelegate OnBannerClosed { get; set; }
	public OGAdDelegate OnBannerLeavingApplication { get; set; }
	#endregion

	#region Interstitial
	// Interstitial Unit Id
	public string InterstitialAdUnitId {
		get {
			if (string.IsNullOrEmpty(interstitialAdUnitId))
				interstitialAdUnitId =  OGAdInterstitialUnitId;

			return this.interstitialAdUnitId;
		}
		set {
			this.interstitialAdUnitId = value;
		}
	}

	/// <summary>
	/// Every call discards the current interstitial, loaded or not, and starts a new load, so
	/// calling it right before showing throws away a ready ad. Typical order: LoadInterstitial,
	/// wait for OnInterstitialLoaded or HasInterstitial, then ShowInterstitial.
	/// </summary>
	public void LoadInterstitial()
	{
		if(interstitial != null)
		{
			// Because the old object is destroyed and nulled first, its late events fail the
			// sender check in the handlers.
			interstitial.Destroy();
			interstitial = null;
		}
		if( string.IsNullOrEmpty( InterstitialAdUnitId) == true)
			return;
			
		interstitial = new InterstitialAd(InterstitialAdUnitId);
		interstitial.OnAdLoaded += _OnAdLoaded;
		interstitial.OnAdFailedToLoad += _OnAdFailedToLoad;
		interstitial.OnAdOpening += _OnAdOpening;
		interstitial.OnAdClosed += _OnAdClosed;
		interstitial.OnAdLeavingApplication += _OnAdLeavingApplication;

		// 중재사 : 전면 광고 형식
		//ㄴ 구글과 호환되는 AdMob용 중재 vungle 포스트 메시에이션
		//ㄴ SetExtra
		if(OGKey.OGAdEnableVungleMediation == true)
		{
			// With mediation on, the request is built from the Vungle placement extras rather than
			// from the rating extra.
			var extras = new VungleInterstitialMediationExtras();
			extras.SetAllPlacements(OGKey.OGAdAndroidVungleInterstitialID);
			request = new AdRequest.Builder()
						.AddMediationExtras(extras)
						.Build();	
		}
		else
		{
			request = new AdRequest.Builder()
							.AddExtra("max_ad_content_rating", max_ad_content_ratingString)
							.Build();
		}

		interstitial.LoadAd(request);
	}

	// Interstitial 유무
	public bool HasInterstitial()
	{
		// False both when no load has been started and while a load is still in flight.
		return interstitial != null && interstitial.IsLoaded();
	}
	// Interstitial 있으면 보여주기
	public void ShowInterstitial()
	{
		// Starts no load: if no ad is ready, the call does nothing, so LoadInterstitial must come
		// first.
		if(interstitial == null)
			return;

		if (interstitial.IsLoaded ())
		{			
			interstitial.Show ();
		} 
	}

	public OGAdDelegate OnInterstitialLoaded { get; set; }
	public OGAdDelegateFail OnInterstitialFailedToLoad { get; set; }
	public OGAdDelegate OnInterstitialOpening { get; set; }
	public OGAdDelegate OnInterstitialClosed { get; set; }
	public OGAdDelegate OnInterstitialLeavingApplication { get; set; }
	#endregion

	#region Video
	// Video Unit Id
	public string VideoAdUnitId {
		get {
			if (string.IsNullOrEmpty(videoAdUnitId))
				videoAdUnitId =  OGAdVideoUnitId;

			return this.videoAdUnitId;
		}
		set {
			this.videoAdUnitId = value;
		}
	}

	/// <summary>
	/// Unlike the interstitial, the video object is never destroyed. RewardBasedVideoAd.Instance is
	/// one shared object, so its handlers are attached once and every later call just reloads it
	/// with a fresh request.
	/// </summary>
	public void LoadVideo()
	{
		// 중재사 : 보상형 동영상 형식
		//ㄴ 구글과 호환되는 AdMob용 중재 vungle 포스트 메시에이션
		//ㄴ SetExtra
		if(OGKey.OGAdEnableVungleMediation == true)
		{
			var extras = new VungleRewardedVideoMediationExtras();
			extras.SetAllPlacements(OGKey.OGAdAndroidVungleVideoID);
			request = new AdRequest.Builder()
						.AddMediationExtras(extras)
						.Build();	
		}
		else
		{
			request = new AdRequest.Builder()
							.AddExtra("max_ad_content_rating", max_ad_content_ratingString)
							.Build();
		}

		if(videoAd == null)
		{
			// Without the null guard, each load would add another set of handlers and every event
			// would reach the game several times.
			videoAd = RewardBasedVideoAd.Instance;
			videoAd.OnAdLoaded += _OnAdLoaded;
			videoAd.OnAdFailedToLoad += _OnAdFailedToLoad;
			videoAd.OnAdOpening += _OnAdOpening;
			videoAd.OnAdClosed += _OnAdClosed;
			videoAd.OnAdLeavingApplication += _OnAdLeavingApplication;
			videoAd.OnAdRewarded += _OnAdRewarded;
		}
		// The unit id is passed on each load, so a changed VideoAdUnitId applies from the next
		// call.
		videoAd.LoadAd(request, VideoAdUnitId);
	}

	public bool HasVideo()
	{
		if(videoAd == null)
			Debug.Log ("Video = null");
		return videoAd != null && videoAd.IsLoaded();
	}

	public void ShowVideo()
	{
		if(videoAd == null)
			return;
				
		if (videoAd.IsLoaded() == true)
			videoAd.Show();
		else
			return;
	}
	
	public OGAdDelegate OnVideoLoaded { get; set; }
	public OGAdDelegateFail OnVideoFailedToLoad { get; set; }
	public OGAdDelegate OnVideoOpening { get; set; }
	public OGAdDelegate OnVideoClosed { get; set; }
	public OGAdDelegate OnVideoLeavingApplication { get; set; }
	/// <summary>
	/// Receives the reward type and amount reported by the SDK, one frame-end after the SDK event.
	/// </summary>
	public OGAdDelegateReward OnVideoRewarded { get; set; }
	#endregion

	#region Delegate(Event)	
	/// <summary>
	/// Shared by all three ad objects and routed by reference equality on sender, so an event fires
	/// only the delegate of the ad whose object raised it, and events from a destroyed object are
	/// dropped.
	/// </summary>
	void _OnAdLoaded(object sender, System.EventArgs args)
	{
		if(sender == bannerView && OnBannerLoaded != null)
			OnBannerLoaded();

		if(sender == interstitial && OnInterstitialLoaded != null)
			OnInterstitialLoaded();

		if(sender == videoAd && OnVideoLoaded != null)
			OnVideoLoaded();
	}
	void _OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		if(sender == bannerView && OnBannerFailedToLoad != null)
			OnBannerFailedToLoad(args.Message);

		if(sender == interstitial && OnInterstitialFailedToLoad != null)
			OnInterstitialFailedToLoad(args.Message);

		if(sender == videoAd && OnVideoFailedToLoad != null)
			OnVideoFailedToLoad(args.Message);
	}
	void _OnAdOpening(object sender, System.EventArgs args)
	{
		if(sender == bannerView && OnBannerOpening != null)
			OnBannerOpening();

		if(sender == interstitial && OnInterstitialOpening != null)
			OnInterstitialOpening();

		if(sender == videoAd && OnVideoOpening != null)
			OnVideoOpening();
	}
	void _OnAdClosed(object sender, System.EventArgs args)
	{
		if(sender == bannerView && OnBannerClosed != null)
			OnBannerClosed();

		if(sender == interstitial && OnInterstitialClosed != null)
			OnInterstitialClosed();

		if(sender == videoAd && OnVideoClosed != null)
			OnVideoClosed();
	}
	void _OnAdLeavingApplication(object sender, System.EventArgs args)
	{
		if(sender == bannerView && OnBannerLeavingApplication != null)
			OnBannerLeavingApplication();

		if(sender == interstitial  && OnInterstitialLeavingApplication != null)
			OnInterstitialLeavingApplication();

		if(sender == videoAd  && OnVideoLeavingApplication != null)
			OnVideoLeavingApplication();
	}
	/// <summary>
	/// Only the video ad subscribes to this event. The coroutine is started by its name as a
	/// string, so renaming WaitAFrameOnVideoRewarded without updating the string stops rewards from
	/// reaching the game, with no compile error.
	/// </summary>
	void _OnAdRewarded(object sender, Reward args)
	{
		if(sender == videoAd  && OnVideoRewarded != null)
			StartCoroutine("WaitAFrameOnVideoRewarded", args);
	}

	IEnumerator WaitAFrameOnVideoRewarded(Reward args)
	{
		// Defers the game's reward handler to the end of the current frame instead of running it
		// inside the SDK callback.
		yield return new WaitForEndOfFrame();
		OnVideoRewarded(args.Type, args.Amount);
	}
	#endregion
	
	#region Backdoor
	/// <summary>
	/// Registers the panel under the same OGKey switches as Init. The buttons call the public
	/// methods directly and follow their rules, for example Show does nothing until a Load has
	/// finished.
	/// </summary>
	public override void _RegisterBackdoor()
	{
		if (OGKey.EnableAllTech == false || OGKey.EnableOGAd == false)
			return;
		
		TechMgr.Backdoor.AddTitle("[ OGAd ]");
		TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate ()
			{
				// Turning logging on removes the handlers before adding them, so repeated presses
				// never attach the logging handlers twice.
				m_logEnabled = !m_logEnabled;
				TechMgr.Backdoor.SetStatus("AdMgr Log Enabled = " + m_logEnabled);

				if (m_logEnabled)
				{
					_RemoveCallback();
					_AddCallback();
				}
				else
					_RemoveCallback();
			});

		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton("Set Rating G", delegate ()
		                           {
									// Applies to the next load only; Init, which the banner id
									// buttons call, resets it to MA.
									SetAdsContentRating("G");
								});  
		TechMgr.Backdoor.AddButton("Set Rating PG", delegate ()
		                           {
									SetAdsContentRating("PG");
								});  
		TechMgr.Backdoor.AddButton("Set Rating T", delegate ()
		                           {
									SetAdsContentRating("T");
								});  
		TechMgr.Backdoor.AddButton("Set Rating MA", delegate ()
		                           {
									SetAdsContentRating("MA");
								});  

		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton("Load Banner", delegate ()
			{
				LoadBanner();
			});

		TechMgr.Backdoor.AddButton("Show Banner", delegate ()
			{
				ShowBanner();
			});

		TechMgr.Backdoor.AddButton("Hide Banner", delegate ()
			{
				HideBanner();
			});


		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton("Has Interstitial", delegate ()
			{
				bool hasInterstitialValue = HasInterstitial();
				TechMgr.Backdoor.SetStatus("HasInterstitial " + hasInterstitialValue);
				Debug.Log("[OGAd] Has Interstitial:" + hasInterstitialValue);
			});

		TechMgr.Backdoor.AddButton("Load Interstitial", delegate ()
			{
				LoadInterstitial();
			});

		TechMgr.Backdoor.AddButton("Show Interstitial", delegate ()
			{
				ShowInterstitial();
			});

		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton("Has Video", delegate ()
			{
				bool hasVideoValue = HasVideo();
				TechMgr.Backdoor.SetStatus("Has Video " + hasVideoValue);
				Debug.Log("[OGAd] Has Video:" + hasVideoValue);
			});

		TechMgr.Backdoor.AddButton("Load Video", delegate ()
			{
				LoadVideo();
			});

		TechMgr.Backdoor.AddButton("Show Video", delegate ()
			{
				ShowVideo();
			});

		//----------------------------------------------------------------------------

		// 테스트 기기(ㅌ)
		// ㄴ Banner  : OGKey ID / 구글 테스트 ID / 페이스북 테스트 ID
		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton("Banner Use OGkey ID", delegate ()
			{
				// Writes the backing field directly, then Init rebuilds the banner with the new id
				// through the getter. Load Banner must still be pressed, because Init only creates
				// the view, and in the editor Init returns early and no banner is made.
				bannerAdUnitId = OGAdBannerUnitId;
				Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}", BannerAdUnitId, OGKey.OGAdBannerPosition );
				Init();

				TechMgr.Backdoor.SetStatus("Banner Use OGkey ID");
			});

		TechMgr.Backdoor.AddButton("Banner Use Test(Google) ID", delegate ()
			{
				// Chooses the id with OGPlatform.IsIOS rather than the Application.platform check
				// used by the defaults.
				if(OGPlatform.IsIOS == true)
					bannerAdUnitId = "ca-app-pub-3940256099942544/2934735716";
				else
					bannerAdUnitId = "ca-app-pub-3940256099942544/6300978111"; //안드로이드
				
				Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}", BannerAdUnitId, OGKey.OGAdBannerPosition );
				Init();

				TechMgr.Backdoor.SetStatus("Banner Use Test ID");
			});

		TechMgr.Backdoor.AddButton("Banner Use Test(Facebook) ID", delegate ()
			{
				if(OGPlatform.IsIOS == true)
					bannerAdUnitId = "YOUR_ADMOB_FACEBOOK_TEST_BANNER_IOS_ID";
				else
					bannerAdUnitId = "YOUR_ADMOB_FACEBOOK_TEST_BANNER_ANDROID_ID"; //안드로이드
				
				Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}", BannerAdUnitId, OGKey.OGAdBannerPosition );
				Init();
				
				TechMgr.Backdoor.SetStatus("Banner Use Test ID");
			});

		//----------------------------------------------------------------------------
		// 테스트 기기(ㅌ)
		// ㄴ Interstitial : OGKey ID / 구글 테스트 ID / 페이스북 테스트 ID
		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton("Interstitial Use OGkey ID", delegate ()
			{
				// The interstitial and video id buttons only change the id. The next
				// LoadInterstitial or LoadVideo uses it, and an ad that is already loaded keeps
				// its old id.
				interstitialAdUnitId = OGAdInterstitialUnitId;
				Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId );
				
				TechMgr.Backdoor.SetStatus("Interstitial Use OGkey ID");
			});


		TechMgr.Backdoor.AddButton("Interstitial Use Test(Google) ID", delegate ()
			{			
				if (OGPlatform.IsIOS)
					interstitialAdUnitId = "ca-app-pub-3940256099942544/4411468910";
				else
					interstitialAdUnitId = "ca-app-pub-3940256099942544/1033173712"; //안드로이드
				
				Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId );
				
				TechMgr.Backdoor.SetStatus("Interstitial Use Test ID");
			});


		TechMgr.Backdoor.AddButton("Interstitial Use Test(Facebook) ID", delegate ()
			{			
				if (OGPlatform.IsIOS)
					interstitialAdUnitId = "YOUR_ADMOB_FACEBOOK_TEST_INTERSTITIAL_IOS_ID";
				else
					interstitialAdUnitId = "YOUR_ADMOB_FACEBOOK_TEST_INTERSTITIAL_ANDROID_ID"; //안드로이드
				
				Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}", InterstitialAdUnitId );
				
				TechMgr.Backdoor.SetStatus("Interstitial Use Test ID");
			});

		//----------------------------------------------------------------------------
		// 테스트 기기(ㅌ)
		// ㄴ Video : OGKey ID / 구글 테스트 ID
		TechMgr.Backdoor.AddSpacing();
		TechMgr.Backdoor.AddButton("Vidoe Use OGkey ID", delegate ()
			{
				videoAdUnitId = OGAdVideoUnitId;
				Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId );
				
				TechMgr.Backdoor.SetStatus("Video Use OGkey ID");
			});

		TechMgr.Backdoor.AddButton("Video Use Test(Google) ID", delegate ()
			{						
				if (OGPlatform.IsIOS)
					videoAdUnitId = "ca-app-pub-3940256099942544/1712485313";
				else
					videoAdUnitId = "YOUR_ADMOB_TEST_VIDEO_ANDROID_ID"; //안드로이드
				
				Debug.LogFormat("[OGAd] Video AdUnitId:{0}", VideoAdUnitId );
				
				TechMgr.Backdoor.SetStatus("Video Use Test ID");
			});
	}

	/// <summary>
	/// Removing a handler that isn't attached leaves the delegate unchanged, so this can run in any
	/// state.
	/// </summary>
	void _RemoveCallback()
	{
		OnBannerLoaded            		-= _OnBannerLoadedBackdoor;
		OnBannerFailedToLoad           	-= _OnBannerFailedToLoadBackdoor;
		OnBannerOpening                	-= _OnBannerOpeningBackdoor;
		OnBannerClosed					-= _OnBannerClosedBackdoor;
		OnBannerLeavingApplication     	-= _OnBannerLeavingApplicationBackdoor;
		
		OnInterstitialLoaded            -= _OnInterstitialLoadedBackdoor;
		OnInterstitialFailedToLoad      -= _OnInterstitialFailedToLoadBackdoor;
		OnInterstitialOpening           -= _OnInterstitialOpeningBackdoor;
		OnInterstitialClosed            -= _OnInterstitialClosedBackdoor;
		OnInterstitialLeavingApplication  -= _OnInterstitialLeavingApplicationBackdoor;

		OnVideoLoaded					-= _OnVideoLoadedBackdoor;
		OnVideoFailedToLoad				-= _OnVideoFailedToLoadBackdoor;
		OnVideoOpening					-= _OnVideoOpeningBackdoor;
		OnVideoClosed					-= _OnVideoClosedBackdoor;
		OnVideoLeavingApplication		-= _OnVideoLeavingApplicationBackdoor;
		OnVideoRewarded					-= _OnVideoRewardedBackdoor;
	}

	/// <summary>
	/// Appends the logging handlers to the game's delegates instead of replacing them, so the
	/// game's own callbacks still run.
	/// </summary>
	void _AddCallback()
	{
		OnBannerLoaded            		+= _OnBannerLoadedBackdoor;
		OnBannerFailedToLoad           	+= _OnBannerFailedToLoadBackdoor;
		OnBannerOpening                	+= _OnBannerOpeningBackdoor;
		OnBannerClosed					+= _OnBannerClosedBackdoor;
		OnBannerLeavingApplication     	+= _OnBannerLeavingApplicationBackdoor;
		
		OnInterstitialLoaded            += _OnInterstitialLoadedBackdoor;
		OnInterstitialFailedToLoad      += _OnInterstitialFailedToLoadBackdoor;
		OnInterstitialOpening           += _OnInterstitialOpeningBackdoor;
		OnInterstitialClosed            += _OnInterstitialClosedBackdoor;
		OnInterstitialLeavingApplication  += _OnInterstitialLeavingApplicationBackdoor;

		OnVideoLoaded					+= _OnVideoLoadedBackdoor;
		OnVideoFailedToLoad				+= _OnVideoFailedToLoadBackdoor;
		OnVideoOpening					+= _OnVideoOpeningBackdoor;
		OnVideoClosed					+= _OnVideoClosedBackdoor;
		OnVideoLeavingApplication		+= _OnVideoLeavingApplicationBackdoor;
		OnVideoRewarded					+= _OnVideoRewardedBackdoor;
	}

	void _OnBannerLoadedBackdoor()
	{
		// Logs the unit id the getter returns now, which differs from the id of the loaded ad if
		// an id button was pressed after the load.
		Debug.Log("[OGAd] OnBannerLoadedBackdoor (" + BannerAdUnitId + ")");
	}
	
	void _OnBannerFailedToLoadBackdoor(string failStr)
	{
		Debug.Log("[OGAd] OnBannerFailedToLoadBackdoor:" + failStr + " (" + BannerAdUnitId + ")");
	}
	
	void _OnBannerOpeningBackdoor()
	{
		Debug.Log("[OGAd] OnBannerOpeningBackdoor (" + BannerAdUnitId + ")");
	}
	
	void _OnBannerClosedBackdoor()
	{
		Debug.Log("[OGAd] OnBannerClosedBackdoor (" + BannerAdUnitId + ")");		
	}
	
	void _OnBannerLeavingApplicationBackdoor()
	{
		Debug.Log("[OGAd] OnBannerLeavingApplicationBackdoor (" + BannerAdUnitId + ")");
	}


	void _OnInterstitialLoadedBackdoor()
	{
		Debug.Log("[OGAd] _OnInterstitialLoadedBackdoor (" + InterstitialAdUnitId + ")");
	}
	
	void _OnInterstitialFailedToLoadBackdoor(string failStr)
	{
		Debug.Log("[OGAd] _OnInterstitialFailedToLoadBackdoor:" + failStr + " (" + InterstitialAdUnitId + ")");
	}
	
	void _OnInterstitialOpeningBackdoor()
	{
		Debug.Log("[OGAd] _OnInterstitialOpeningBackdoor (" + InterstitialAdUnitId + ")");
	}
	
	void _OnInterstitialClosedBackdoor()
	{
		Debug.Log("[OGAd] _OnInterstitialClosedBackdoor (" + InterstitialAdUnitId + ")");		
	}
	
	void _OnInterstitialLeavingApplicationBackdoor()
	{
		Debug.Log("[OGAd] _OnInterstitialLeavingApplicationBackdoor (" + InterstitialAdUnitId + ")");
	}

	void _OnVideoLoadedBackdoor()
	{
		Debug.Log("[OGAd] _OnVideoLoadedBackdoor (" + VideoAdUnitId + ")");
	}
	
	void _OnVideoFailedToLoadBackdoor(string failStr)
	{
		Debug.Log("[OGAd] _OnVideoFailedToLoadBackdoor:" + failStr + " (" + VideoAdUnitId + ")");
	}
	
	void _OnVideoOpeningBackdoor()
	{
		Debug.Log("[OGAd] _OnVideoOpeningBackdoor (" + VideoAdUnitId + ")");
	}
	
	void _OnVideoClosedBackdoor()
	{
		Debug.Log("[OGAd] _OnVideoClosedBackdoor (" + VideoAdUnitId + ")");		
	}
	
	void _OnVideoLeavingApplicationBackdoor()
	{
		Debug.Log("[OGAd] _OnVideoLeavingApplicationBackdoor (" + VideoAdUnitId + ")");
	}

	void _OnVideoRewardedBackdoor(string type, double amount)
	{
		Debug.Log("[OGAd] _OnVideoRewardedBackdoor: "+ amount + " " + type + " (" + VideoAdUnitId + ")");
	}

	#endregion
}
