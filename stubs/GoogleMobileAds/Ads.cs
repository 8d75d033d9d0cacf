// Stand-in for Google Mobile Ads (the ad service, not rebuilt): a banner that LoadAd shows blank and
// Destroy hides; BannerView.shown tells the host whether one is up.
using System;

namespace GoogleMobileAds.Api {
	public enum AdPosition { Top, Bottom }

	public class AdSize {
		public static readonly AdSize Banner = new AdSize();
	}

	public static class MobileAds {
		public static void Initialize(string appId) {
		}
	}

	public class AdRequest {
		public class Builder {
			public Builder AddTestDevice(string deviceId) {
				return this;
			}

			public AdRequest Build() {
				return new AdRequest();
			}
		}
	}

	public class BannerView {
		public static bool shown;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
		}

		public void LoadAd(AdRequest request) {
			shown = true;
		}

		public void Destroy() {
			shown = false;
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs {
	}

	public class CustomNativeEventArgs : EventArgs {
	}
}
