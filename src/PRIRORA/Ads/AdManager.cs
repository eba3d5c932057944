using UnityEngine;
using ChartboostSDK;

namespace PRIRORA.Ads
{
	/// <summary>
	/// Drives the ad network: the banner at the top of the cafe and the rewarded video offered from
	/// the menu. A completed video swaps the AdPopUpScene to its prize view.
	/// </summary>
	public class AdManager : Manager
	{
		// Set when a video starts and kept until ResetVideoAdStatus, so one offer plays at most one
		// video.
		private bool m_hasPlayedVideo = false;

		private bool m_hasInitialized = false;

		// singleton
		private static AdManager s_instance = null;
		public static AdManager Instance { get { return s_instance; } }

		// Initialize
		protected override void _Initialize(params object[] param)
		{
			s_instance = this;

			Chartboost.didCompleteRewardedVideo += _OnCompleteRewardedVideo;

			// Nothing is waited for, so the game starts offline too.
			m_hasInitialized = true;
		}

		protected override bool _HasInitialized()
		{
			return m_hasInitialized;
		}

		protected override void _Dispose()
		{
			Chartboost.didCompleteRewardedVideo -= _OnCompleteRewardedVideo;
			s_instance = null;
		}

		public void ShowBannerTop()
		{
			Chartboost.showBanner(CBLocation.Default);
		}

		public bool IsRewardedVideoAvailable()
		{
			return Chartboost.hasRewardedVideo(CBLocation.Default);
		}

		/// <summary>
		/// Starts caching a video when none is ready.
		/// </summary>
		public void FetchRewardedVideo()
		{
			if(!IsRewardedVideoAvailable())
				Chartboost.cacheRewardedVideo(CBLocation.Default);
		}

		public void PlayRewardedVideo()
		{
			if(m_hasPlayedVideo)
				return;

			m_hasPlayedVideo = true;
			Chartboost.showRewardedVideo(CBLocation.Default);
		}

		public void ResetVideoAdStatus()
		{
			m_hasPlayedVideo = false;
		}

		private void _OnCompleteRewardedVideo(CBLocation location)
		{
			if(AdPopUpScene.Instance != null)
				AdPopUpScene.Instance.OnFocusScene();
		}
	}
}
