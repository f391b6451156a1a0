// Stand-in for the Google Mobile Ads plugin (ad service): no ad service answers, so no ad ever loads; each call prints an "[ads] ..." line through UnityEngine.Player.Output.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds
{
	static class AdsLog
	{
		internal static void Print(string line) { UnityEngine.Player.Output?.Invoke("[ads] " + line); }
	}
}

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
		AdSize() { }
	}

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";

		AdRequest() { }

		/// <summary>Test devices are of no use here: no ad service is asked.</summary>
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		static readonly List<BannerView> live = new List<BannerView>();

		/// <summary>Raised only by SimulateAdClosed.</summary>
		public event EventHandler<EventArgs> AdClosed;

		public BannerView(string adUnitId, AdSize size, AdPosition position) { live.Add(this); }

		public void LoadAd(AdRequest request) { GoogleMobileAds.AdsLog.Print("banner requested"); }
		public void Show() { GoogleMobileAds.AdsLog.Print("banner shown"); }
		public void Hide() { GoogleMobileAds.AdsLog.Print("banner hidden"); }
		public void Destroy() { live.Remove(this); GoogleMobileAds.AdsLog.Print("banner destroyed"); }

		/// <summary>
		/// Stand-in API, not the plugin's: the user came back from the banner ad. Raises AdClosed on every
		/// banner created and not yet destroyed.
		/// </summary>
		public static void SimulateAdClosed()
		{
			foreach (BannerView b in live.ToArray())
				if (b.AdClosed != null) b.AdClosed(b, EventArgs.Empty);
		}
	}

	public class InterstitialAd
	{
		/// <summary>No ad service answers, so this is never raised and handlers are not kept.</summary>
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad { add { } remove { } }

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { GoogleMobileAds.AdsLog.Print("interstitial requested"); }
		/// <summary>Always false: no ad ever loads.</summary>
		public bool IsLoaded() { GoogleMobileAds.AdsLog.Print("interstitial not loaded"); return false; }
		public void Show() { GoogleMobileAds.AdsLog.Print("interstitial not loaded"); }
		public void Destroy() { GoogleMobileAds.AdsLog.Print("interstitial destroyed"); }
	}
}
