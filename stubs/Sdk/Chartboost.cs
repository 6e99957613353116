// Stand-in for the Chartboost SDK (ChartboostSDK): a cached rewarded video is watched to the end when shown, and the next one is cached at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	/// <summary>
	/// Where in the game an ad is shown.
	/// </summary>
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation ("Default");

		private readonly string name;

		private CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>
	/// Chartboost.
	/// </summary>
	public static class Chartboost
	{
		private static readonly HashSet<CBLocation> cached = new HashSet<CBLocation> ();

		/// <summary>Raised when a rewarded video was watched to the end.</summary>
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void cacheRewardedVideo(CBLocation location)
		{
			StandIn.Record ("Chartboost.cacheRewardedVideo(" + location + ")");
			cached.Add (location);
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return cached.Contains (location);
		}

		/// <summary>
		/// Shows the cached video, which is watched to the end; the next one is cached at once (auto-caching).
		/// </summary>
		public static void showRewardedVideo(CBLocation location)
		{
			StandIn.Record ("Chartboost.showRewardedVideo(" + location + ")");
			if (!cached.Contains (location)) {
				return;
			}
			if (didCompleteRewardedVideo != null) {
				didCompleteRewardedVideo (location, 1);
			}
		}

		internal static void Reset()
		{
			cached.Clear ();
			didCompleteRewardedVideo = null;
		}
	}
}
