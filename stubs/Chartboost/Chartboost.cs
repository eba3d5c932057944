// Stand-in for the Chartboost SDK for Unity (namespace ChartboostSDK), the ad network of
// AdPlatformID.Chartboost: a local network with no network calls. A rewarded video is cached at
// once when asked; showing it uses it up, and it "plays" until the next frame, when completion is
// reported. The banner call prints where the banner would show. The SDK's enums
// CBStatusBarBehavior, CBClickError and CBLevelType are in src/ChartboostSDK/AdConstants.cs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	/// <summary>
	/// A named place in the game where ads show.
	/// </summary>
	public sealed class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		private readonly string m_name;

		private CBLocation(string name)
		{
			m_name = name;
		}

		public override string ToString()
		{
			return m_name;
		}
	}

	/// <summary>
	/// The network's static calls; an instance is a video playing, which completes on its first
	/// Update.
	/// </summary>
	public class Chartboost : MonoBehaviour
	{
		private static HashSet<CBLocation> s_cachedRewardedVideos = new HashSet<CBLocation>();

		public static event Action<CBLocation> didCompleteRewardedVideo;

		private CBLocation m_location;

		public static void cacheRewardedVideo(CBLocation location)
		{
			s_cachedRewardedVideos.Add(location);
			Debug.Log("Chartboost: rewarded video cached at " + location);
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return s_cachedRewardedVideos.Contains(location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if(!s_cachedRewardedVideos.Remove(location))
			{
				Debug.Log("Chartboost: no rewarded video cached at " + location);
				return;
			}

			Debug.Log("Chartboost: rewarded video playing at " + location);
			new GameObject("Chartboost").AddComponent<Chartboost>().m_location = location;
		}

		public static void showBanner(CBLocation location)
		{
			Debug.Log("Chartboost: banner showing at " + location);
		}

		private void Update()
		{
			Destroy(gameObject);
			Debug.Log("Chartboost: rewarded video completed at " + m_location);
			if(didCompleteRewardedVideo != null) didCompleteRewardedVideo(m_location);
		}
	}
}
