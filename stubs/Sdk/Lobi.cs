// Stand-in for the Lobi SDK (Kayac.Lobi.SDK): sign-up, rankings and recording, answered on the next frame as JSON.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kayac.Lobi.SDK
{
	/// <summary>
	/// The player of the stand-in Lobi: uid, sign-in and ranking scores.
	/// </summary>
	internal static class LobiPlayer
	{
		public static string Uid;
		public static bool SignedIn;
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long> ();

		/// <summary>
		/// Sends the JSON answer to the game object's method on the next frame.
		/// </summary>
		public static void Answer(string gameObjectName, string callbackMethodName, string json)
		{
			StandIn.Later (() => {
				var go = GameObject.Find (gameObjectName);
				if (go != null) {
					go.SendMessage (callbackMethodName, json);
				}
			});
		}

		public static void Reset()
		{
			Uid = null;
			SignedIn = false;
			Scores.Clear ();
		}
	}

	/// <summary>
	/// Lobi accounts.
	/// </summary>
	public static class LobiCoreAPIBridge
	{
		/// <summary>
		/// Gives the player a new uid and answers {"status_code":"0","result":{"uid":…}}.
		/// </summary>
		public static void SignupWithBaseName(string gameObjectName, string callbackMethodName, string baseName)
		{
			StandIn.Record ("Lobi.SignupWithBaseName(" + baseName + ")");
			var uid = Guid.NewGuid ().ToString ("N");
			LobiPlayer.Uid = uid;
			LobiPlayer.Scores.Clear ();
			StandIn.Later (() => LobiPlayer.SignedIn = true);
			LobiPlayer.Answer (gameObjectName, callbackMethodName, "{\"status_code\":\"0\",\"result\":{\"uid\":\"" + uid + "\"}}");
		}
	}

	/// <summary>
	/// Lobi sign-in state.
	/// </summary>
	public static class LobiCoreBridge
	{
		/// <summary>True once the sign-up has been answered.</summary>
		public static bool IsSignedIn()
		{
			return LobiPlayer.SignedIn;
		}
	}

	/// <summary>
	/// Lobi rankings.
	/// </summary>
	public static class LobiRankingAPIBridge
	{
		public enum RankingRange
		{
			All
		}

		public enum RankingCursorOrigin
		{
			Self
		}

		/// <summary>
		/// Keeps the score of the ranking for the player and answers {"status_code":"0"}.
		/// </summary>
		public static void SendRanking(string gameObjectName, string callbackMethodName, string rankingId, long score)
		{
			StandIn.Record ("Lobi.SendRanking(" + rankingId + ", " + score + ")");
			LobiPlayer.Scores [rankingId] = score;
			LobiPlayer.Answer (gameObjectName, callbackMethodName, "{\"status_code\":\"0\"}");
		}

		/// <summary>
		/// Answers {"status_code":"0","result":{"self_order":{"uid":…,"score":…}}} with the player's score (no self_order without a uid).
		/// </summary>
		public static void GetRanking(string gameObjectName, string callbackMethodName, string rankingId, RankingRange range, RankingCursorOrigin origin, int cursor, int limit)
		{
			StandIn.Record ("Lobi.GetRanking(" + rankingId + ", " + range + ", " + origin + ", " + cursor + ", " + limit + ")");
			long score;
			LobiPlayer.Scores.TryGetValue (rankingId, out score);
			var result = LobiPlayer.Uid == null ? "{}" : "{\"self_order\":{\"uid\":\"" + LobiPlayer.Uid + "\",\"score\":" + score + "}}";
			LobiPlayer.Answer (gameObjectName, callbackMethodName, "{\"status_code\":\"0\",\"result\":" + result + "}");
		}
	}

	/// <summary>
	/// Lobi's ranking screen.
	/// </summary>
	public static class LobiRankingBridge
	{
		public static void PresentRanking()
		{
			StandIn.Record ("Lobi.PresentRanking");
		}
	}

	/// <summary>
	/// Lobi Rec: recording the play and showing the recordings.
	/// </summary>
	public static class LobiRecBridge
	{
		/// <summary>Whether it records.</summary>
		public static bool IsCapturing { get; private set; }

		public static bool IsSupported()
		{
			return StandIn.LobiRecSupported;
		}

		public static bool IsFaceCaptureSupported()
		{
			return false;
		}

		public static void SetGameSoundVolume(float volume)
		{
			StandIn.Record ("LobiRec.SetGameSoundVolume(" + volume + ")");
		}

		public static void SetCapturePerFrame(int capturePerFrame)
		{
			StandIn.Record ("LobiRec.SetCapturePerFrame(" + capturePerFrame + ")");
		}

		public static void StartCapturing()
		{
			StandIn.Record ("LobiRec.StartCapturing");
			IsCapturing = true;
		}

		public static void StopCapturing()
		{
			StandIn.Record ("LobiRec.StopCapturing");
			IsCapturing = false;
		}

		public static void PresentLobiPost(string title, string postDescription, long postScore, string postCategory)
		{
			StandIn.Record ("LobiRec.PresentLobiPost(" + title + ", " + postDescription + ", " + postScore + ", " + postCategory + ")");
		}

		public static void PresentLobiPlay()
		{
			StandIn.Record ("LobiRec.PresentLobiPlay");
		}

		public static void PresentLobiPlay(string userExid, string category, bool letsShowLive, string meta)
		{
			StandIn.Record ("LobiRec.PresentLobiPlay(" + userExid + ", " + category + ", " + letsShowLive + ", " + meta + ")");
		}

		internal static void Reset()
		{
			IsCapturing = false;
		}
	}
}
