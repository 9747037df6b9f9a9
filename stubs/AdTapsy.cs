// Stand-in for the AdTapsy ad SDK (an ad service, not rebuilt): no ads are fetched. The host says
// whether a rewarded video is ready and what it rewards.
using System;

public static class AdTapsy
{
	public static event Action<int> OnAdFailedToShow, OnAdShown, OnAdSkipped, OnAdClicked, OnRewardEarned;
	public static bool rewardedVideoReady;
	public static int rewardAmount;

	public static void StartSessionAndroid(string appKey) { }

	public static void ShowInterstitial() => OnAdShown?.Invoke(0);

	public static bool IsRewardedVideoReadyToShow() => rewardedVideoReady;

	public static void ShowRewardedVideo()
	{
		OnAdShown?.Invoke(1);
		OnRewardEarned?.Invoke(rewardAmount);
	}
}
