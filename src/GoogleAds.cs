using UnityEngine;
using System.Collections;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class GoogleAds : MonoBehaviour {
	
	private static GoogleAds _instance;
	
	public static GoogleAds instance {
		get
		{return _instance; }
	}

    public string androidAdUnitId = string.Empty;
    public string iphoneAdUnitId = string.Empty;
	
	private BannerView banner;
	private InterstitialAd interstitial;
	private AdRequest adRequest;
	
	public System.EventHandler<System.EventArgs> adClosedHandler;

	void Awake(){
		_instance = this;
	}
	
	void Start () {
		initAds();
	}

    void OnDestroy() {
        destroyAll();
    }
	
	void initAds() {
		#if UNITY_ANDROID
        string adUnitId = androidAdUnitId;
		#elif UNITY_IPHONE
        string adUnitId = iphoneAdUnitId;
		#else
        string adUnitId = "unexpected_platform";
		#endif
		if (banner == null) {
			banner = new BannerView(adUnitId, AdSize.Banner, GoogleMobileAds.Api.AdPosition.Top);
			if (adClosedHandler != null) {			
				banner.AdClosed += adClosedHandler;	
			}	
		}
		if (interstitial == null) {	
			interstitial = new InterstitialAd(adUnitId);
			interstitial.AdFailedToLoad += (sender, args) => {
				StartCoroutine(loadInterstitialDelayed(20.0f)); 
			};
			StartCoroutine(loadInterstitialDelayed(30.0f));
		}
	}
	
	void loadBanner() {
		initAds();	
		banner.LoadAd(createAdRequest());
	}
	
	void loadInterstitial() {
		interstitial.LoadAd(createAdRequest());	
	}
	
	IEnumerator loadInterstitialDelayed(float seconds) {
		yield return new WaitForSeconds(seconds);
		loadInterstitial();
	}
	
	AdRequest createAdRequest() {
		if (adRequest == null) {
			adRequest = new AdRequest.Builder()   
				.AddTestDevice(AdRequest.TestDeviceSimulator)       // Simulator.
				.AddTestDevice("TEST_DEVICE_ID_1")  // My test device.
				.AddTestDevice("TEST_DEVICE_ID_2")  // My test device.
				.Build();
		}
		return adRequest;
	}
	
	public void setAdClosedHandler(System.EventHandler<System.EventArgs> handler) {
		if (banner != null) {			
			banner.AdClosed -= adClosedHandler;
			banner.AdClosed += handler;	
		}
		adClosedHandler = handler;	
	}
	
	public void showBanner() {
		loadBanner();		
		banner.Show();
	}
	
	public void hideBanner() {
		if (banner == null) {			
			return ;	
		}
		banner.Hide();
	}
	
	public void showFullScreenAds () {		
		if (interstitial.IsLoaded()) {
			interstitial.Show();
			StartCoroutine(loadInterstitialDelayed(300.0f));
		}
	}

    public void destroyAll() {
        if (banner != null) {
            banner.Destroy();
        }
        if (interstitial != null) {
            interstitial.Destroy();
        }
    }
	
	public void HandleAdLoaded(object sender, System.EventArgs args)
	{
		print ("HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	
	public void HandleAdOpened(object sender, System.EventArgs args)
	{
		print("HandleAdOpened event received");
	}
	
	void HandleAdClosing(object sender, System.EventArgs args)
	{
		print("HandleAdClosing event received");
	}
	
	public void HandleAdClosed(object sender, System.EventArgs args)
	{
		print("HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplication(object sender, System.EventArgs args)
	{
		print("HandleAdLeftApplication event received");
	}
}
