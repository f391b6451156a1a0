using UnityEngine;
using System.Collections;

using App;

public class AdsBannerManager : Manager<AdsBannerManager> {

	// Which should reflow after admob loaded
	public Object2D[] requireReflow;
	
	#region --- Private ---
	private Object2D baseLayout;
	
	private void Awake () {
		baseLayout = GetComponent<Object2D>();
	}
	
	private long pauseTime;
	/// <summary>
	/// Static, so it survives the reload done on ad close and remembers the ad was already shown.
	/// </summary>
	private static bool showFullScreenNow = true;
	
	// Use this for initialization
	private void Start () {
		// Fullscreen close event
		GoogleAds.instance.setAdClosedHandler(new System.EventHandler<System.EventArgs>(HandleAdClosed));
		
		if (showFullScreenNow) {
			isReady = true;
			StartCoroutine(showBannerAds());	
		} else {
			StartCoroutine(hide());
		}
	}

	// After a long enough pause, full screen ads are shown again
	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			// DateTime ticks are 100 ns, so 180000000 ticks is 18 seconds.
			pauseTime = System.DateTime.Now.Ticks;
		} else if (pauseTime != 0) {
			if (System.DateTime.Now.Ticks - pauseTime > 180000000L) {
				showFullScreenNow = true;
			}
		}
	}

	// Hide ads first when close ads then show 
	public IEnumerator hide() {
		showFullScreenNow = false;
		
		// Collapses the banner area before the other layouts reflow against it.
		baseLayout.height = 0f;
		baseLayout.reflow(2);
		
		// Wait to run pass
		int j = 0;
		// Five fixed steps let the queued base-layout passes finish before the dependants read its
		// size.
		while (j < 5) {
			yield return new WaitForFixedUpdate();
			j ++;
		}
		
		int i = 0;
		int length = requireReflow.Length;
		for (;i < length; i++) {
			requireReflow[i].reflow(2);
		}

		j = 0;
		while (j < 5) {
			yield return new WaitForFixedUpdate();
			j ++;
		}
		
		// Set only after both waits, so readers see a settled layout.
		isReady = true;
	}

	// Show ads use delay
	public IEnumerator showBannerAds() {
		// Wait to inited
		yield return new WaitForSeconds(0.5f); // 用洗牌动画掩饰等下的广告显示
		
		GoogleAds.instance.showBanner();
	}

	public IEnumerator showFullScreenAds() {
		yield return new WaitForSeconds(1.2f);
		
		GoogleAds.instance.showFullScreenAds();
	}

	// On ads close callback
	public void HandleAdClosed(object sender, System.EventArgs args) {
		showFullScreenNow = false;
		
		// Reload runs with the flag already false, so Start takes the hide path.
		GameController.instance.reloadLevel(false);
	}
	#endregion
	
	public bool isReady;
}
