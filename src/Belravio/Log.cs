using UnityEngine;

namespace Belravio
{
	/// <summary>
	/// Deubg.Log('*')関数のラッパー.
	/// 主に、リリースビルド時などに分岐処理を行う.
	/// </summary>
	public static class Log
	{
		/// <summary>
		/// The Debug.Log wrapper.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void D(object message) {
			// Logs only in development builds and the editor; in a release build the message is
			// dropped, but the argument is still evaluated by the caller.
			if( Debug.isDebugBuild ) {
				Debug.Log( message );
			}
		}

		/// <summary>
		/// The Debug.Log wrapper.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void D(string message) {
			// Separate string overload so a plain string binds here instead of the format
			// overload; output is gated the same way.
			if( Debug.isDebugBuild ) {
				Debug.Log( message );
			}
		}

		/// <summary>
		/// The Debug.Log wrapper.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments (Format parameter).</param>
		public static void D(string format, params object[] args) {
			// Formatting happens only inside the debug check, so release builds skip the
			// string.Format cost of the args.
			if( Debug.isDebugBuild ) {
				Debug.LogFormat( format, args );
			}
		}

		/// <summary>
		/// The Debug.LogWarning wrapper.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void W(object message) {
			// Warnings follow the same debug-build gate; nothing reaches the player log in
			// release.
			if( Debug.isDebugBuild ) {
				Debug.LogWarning( message );
			}
		}

		/// <summary>
		/// The Debug.LogWarning wrapper.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void W(string message) {
			if( Debug.isDebugBuild ) {
				Debug.LogWarning( message );
			}
		}

		/// <summary>
		/// The Debug.LogWarning wrapper.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments (Format parameter).</param>
		public static void W(string format, params object[] args) {
			// The args are boxed into the params array before the check, so hot paths still
			// allocate in release.
			if( Debug.isDebugBuild ) {
				Debug.LogWarningFormat( format, args );
			}
		}

		/// <summary>
		/// The Debug.LogError wrapper.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void E(object message) {
			// Errors are suppressed in release builds too, so failures there leave no log line
			// from this wrapper.
			if( Debug.isDebugBuild ) {
				Debug.LogError( message );
			}
		}

		/// <summary>
		/// The Debug.LogError wrapper.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void E(string message) {
			if( Debug.isDebugBuild ) {
				Debug.LogError( message );
			}
		}

		/// <summary>
		/// The Debug.LogError wrapper.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments (Format parameter).</param>
		public static void E(string format, params object[] args) {
			if( Debug.isDebugBuild ) {
				Debug.LogErrorFormat( format, args );
			}
		}
	}
}
