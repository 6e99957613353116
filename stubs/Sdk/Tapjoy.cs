// Stand-in for the Tapjoy SDK (TapjoyUnity): it never connects, so its events are never raised.
#pragma warning disable 0414 // the events are never raised
using System;

namespace TapjoyUnity
{
	/// <summary>
	/// Tapjoy.
	/// </summary>
	public static class Tapjoy
	{
		/// <summary>Raised when the connection to Tapjoy succeeds.</summary>
		public static event Action OnConnectSuccess;

		/// <summary>Raised when the connection to Tapjoy fails.</summary>
		public static event Action OnConnectFailure;

		internal static void Reset()
		{
			OnConnectSuccess = null;
			OnConnectFailure = null;
		}
	}
}
