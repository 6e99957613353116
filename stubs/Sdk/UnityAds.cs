// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): every ad is ready once initialized and is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	/// <summary>
	/// How a shown ad ended.
	/// </summary>
	public enum ShowResult
	{
		Failed,
		Finished
	}

	/// <summary>
	/// Options of Advertisement.Show.
	/// </summary>
	public class ShowOptions
	{
		/// <summary>Called when the ad ends.</summary>
		public Action<ShowResult> resultCallback { get; set; }
	}

	/// <summary>
	/// Unity Ads.
	/// </summary>
	public static class Advertisement
	{
		private static bool initialized;

		/// <summary>The phone supports Unity Ads.</summary>
		public static bool isSupported
		{
			get { return true; }
		}

		public static void Initialize(string gameId, bool testMode = false)
		{
			StandIn.Record("UnityAds.Initialize(" + gameId + ", " + testMode + ")");
			initialized = true;
		}

		/// <summary>True once initialized.</summary>
		public static bool IsReady()
		{
			return initialized;
		}

		/// <summary>
		/// Shows the ad: an initialized one is watched to the end (Finished), otherwise it fails.
		/// </summary>
		public static void Show(string placementId, ShowOptions options)
		{
			StandIn.Record("UnityAds.Show(" + placementId + ")");
			if (options != null && options.resultCallback != null) {
				options.resultCallback (initialized ? ShowResult.Finished : ShowResult.Failed);
			}
		}

		internal static void Reset()
		{
			initialized = false;
		}
	}
}
