// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api; an ad service, not rebuilt): a banner
// loads and shows when its ad unit id is set. BannerView.showing is the banner on screen, for the host.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdSize { SmartBanner }
	public enum AdPosition { Bottom }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class BannerView
	{
		public static BannerView showing;
		readonly string adUnitId;
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			if (string.IsNullOrEmpty(adUnitId))
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
				return;
			}
			showing = this;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Hide()
		{
			if (showing == this) showing = null;
		}
	}
}
