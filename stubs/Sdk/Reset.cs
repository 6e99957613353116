// Stand-in, not an SDK: resets the state of the SDK stand-ins between tests.
using ChartboostSDK;
using Kayac.Lobi.SDK;
using TapjoyUnity;
using UnityEngine.Advertisements;

namespace UnityEngine
{
	/// <summary>
	/// The SDK stand-ins as a whole.
	/// </summary>
	public static class StandInSdk
	{
		/// <summary>
		/// Forgets the state of every SDK stand-in: ads initialized, Chartboost cache and listeners, Tapjoy listeners, the Lobi player and recording.
		/// </summary>
		public static void ResetAll()
		{
			Advertisement.Reset ();
			Chartboost.Reset ();
			Tapjoy.Reset ();
			LobiPlayer.Reset ();
			LobiRecBridge.Reset ();
		}
	}
}
