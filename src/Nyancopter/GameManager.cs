/*
 * Keeps game-wide play state for other screens: the chosen character, current field and stage,
 * goal time and recording flag. It also wraps scene loading behind a loading prefab. Setup
 * registers Tapjoy connect handlers, sets the frame rate, signs up with Lobi and creates a native
 * rectangle ad, and OnLevelWasLoaded reapplies the frame rate for each new scene. Lobi answers
 * come back as string callbacks to methods of this object, named by string, and any UID they carry
 * is saved to PlayerPrefsManager.LobiUID, which DialogCampaign later reads.
 */
using UnityEngine;
using System.Collections;
using Kayac.Lobi.SDK;

namespace Nyancopter
{
	/// <summary>
	/// ゲームマネージャー
	/// </summary>
	public class GameManager : Belravio.Singleton<GameManager>
	{
		public GameObject LoadingPrefab;

		/// <summary>
		/// キャラクターコンフィグ
		/// </summary>
		public CharacterConfig PlayerConfig { get; set; }

		/// <summary>
		/// プレイ中のフィールド
		/// </summary>
		public FieldStage PlayFieldStage { get; set; }

		/// <summary>
		/// プレイ中のステージ
		/// </summary>
		public int PlayStageNumber { get; set; }

		/// <summary>
		/// ゴールにたどり着くまでの時間
		/// </summary>
		public float GoalTime { get; set; }

		/// <summary>
		/// ステージ開始時に動画撮影を行うかどうか
		/// </summary>
		public bool IsRecMovie { get; set; }

		/// <summary>
		/// セットアップ
		/// </summary>
		protected override void Setup()
		{
			TapjoyUnity.Tapjoy.OnConnectSuccess += TapjoyHandleOnConnectSuccess;
			TapjoyUnity.Tapjoy.OnConnectFailure += TapjoyHandleOnConnectFailure;

			SetFPS();

			// プレイステージ情報デバッグ用の固定値
			if (Debug.isDebugBuild)
			{
				// Debug builds start with Forest stage 1 and the maximum timer, so these fields
				// hold usable values before any stage has been chosen.
				this.PlayFieldStage = FieldStage.Forest;
				this.PlayStageNumber = 1;
				this.GoalTime = GameParam.MaxTimer;
			}

			Screen.fullScreen = false;

			// Lobi サインアップ
			LobiCoreAPIBridge.SignupWithBaseName(this.gameObject.name, "LobiSignupCallback", "ユーザー");

			// AdMob ネイティブ広告
			NativePlugin.CreateRectangleAD();
		}

		/// <summary>
		/// ロードされた時のイベント
		/// </summary>
		/// <param name="level">インデックス</param>
		private void OnLevelWasLoaded(int level)
		{
			SetFPS();
		}

		/// <summary>
		/// にゃんこジャンプランキング送信
		/// </summary>
		public void SendRanking()
		{
			// サインインしていない場合は無効
			if (LobiCoreBridge.IsSignedIn())
			{
				// ランキング送信-スター数の合計
				int sum = PlayerPrefsManager.SumStarForest + PlayerPrefsManager.SumStarSnow + PlayerPrefsManager.SumStarVolcano;
				// The bridge answers by calling the method named "LobiSendRankingCallback" on the
				// GameObject named this.name, so renaming that method breaks the reply.
				LobiRankingAPIBridge.SendRanking(this.name, "LobiSendRankingCallback", "star_count", sum);

				// ランキング送信-ステージクリア時間
				int time = (int)(GoalTime * 100.0f); // LobiのAPIの送信できる値が整数のみなので単位を「秒」から「1/100秒」に変換
				// The ranking id joins the field and stage, so Snow stage 3 sends to "Snow_3".
				string rankingName = string.Format("{0}_{1}", PlayFieldStage, PlayStageNumber);
				// The score is GoalTime in hundredths of a second, truncated toward zero; a goal
				// time of 25.5 seconds is sent as 2550.
				LobiRankingAPIBridge.SendRanking(this.name, "LobiSendRankingCallback", rankingName, time);
			}
		}

		/// <summary>
		/// シーンを非同期で読み込む
		/// </summary>
		/// <param name="scene">シーン名</param>
		public void LoadSceneAsync(string scene)
		{
			// The loading prefab is instantiated and no reference is kept; the coroutine then
			// starts the level load.
			Instantiate(this.LoadingPrefab);
			StartCoroutine(LoadScene(scene));
		}

		private IEnumerator LoadScene(string scene)
		{
			AsyncOperation async = Application.LoadLevelAsync(scene);
			// Yielding the AsyncOperation resumes only after loading finishes; nothing follows, so
			// the coroutine simply ends there.
			yield return async;
		}

		/// <summary>
		/// 更新レートを設定
		/// </summary>
		/// <remarks>
		/// ゲームは30FPS、ゲーム以外は可能な限り低くく設定
		/// </remarks>
		private void SetFPS()
		{
			Belravio.Log.D("シーン名: " + Application.loadedLevelName);
			// vsync must be off because Unity ignores targetFrameRate while vSyncCount is nonzero.
			QualitySettings.vSyncCount = 0;
			// Only the scenes named Game and FieldMap get FPSHigh; every other scene gets FPSLow.
			if ("Game" == Application.loadedLevelName || "FieldMap" == Application.loadedLevelName)
			{
				Application.targetFrameRate = GameParam.FPSHigh;
			}
			else
			{
				Application.targetFrameRate = GameParam.FPSLow;
			}
		}

		#region Lobi コールバック

		/// <summary>
		/// サインアップコールバック
		/// </summary>
		/// <param name="message">JSON</param>
		private void LobiSignupCallback(string message)
		{
			Belravio.Log.D("LobiSignupCallback: " + message);
			var json = LitJson.JsonMapper.ToObject(message);
			// status_code arrives as a string, and only "0" counts as success. The uid is saved
			// only when result carries it.
			string status = (string)json["status_code"];
			if (status == "0")
			{
				var result = json["result"];
				if (JSONUtil.JsonDataContainsKey(result, "uid"))
				{
					// The assignment inside the log call both saves the UID and prints it.
					Belravio.Log.D("Lobi uid: " + (PlayerPrefsManager.LobiUID = (string)result["uid"]));
				}
			}
		}

		/// <summary>
		/// ランキング送信コールバック
		/// </summary>
		/// <param name="message">JSON</param>
		private void LobiSendRankingCallback(string message)
		{
			Belravio.Log.D("LobiSendRankingCallback: " + message);

			// Lobi UIDが存在しない場合のみ処理
			if (string.IsNullOrEmpty(PlayerPrefsManager.LobiUID))
			{
				Belravio.Log.D("Lobi uid not exist");
				var json = LitJson.JsonMapper.ToObject(message);
				string status = (string)json["status_code"];
				if (status == "0")
				{
					// ユーザーIDを自分の順位を取得して取得する
					LobiRankingAPIBridge.GetRanking(this.name, "LobiGetRankingCallback", "star_count", LobiRankingAPIBridge.RankingRange.All, LobiRankingAPIBridge.RankingCursorOrigin.Self, 1, 1);
				}
			}
		}

		/// <summary>
		/// ランキング取得コールバック
		/// </summary>
		/// <param name="message">JSON</param>
		private void LobiGetRankingCallback(string message)
		{
			Belravio.Log.D("LobiGetRankingCallback: " + message);
			var json = LitJson.JsonMapper.ToObject(message);
			string status = (string)json["status_code"];
			if (status == "0")
			{
				var result = json["result"];
				// The UID is read from result.self_order.uid; if any level of that path is
				// missing, the stored UID stays unchanged.
				if (JSONUtil.JsonDataContainsKey(result, "self_order"))
				{
					var selfOrder = result["self_order"];
					if (JSONUtil.JsonDataContainsKey(selfOrder, "uid"))
					{
						Belravio.Log.D("Lobi uid: " + (PlayerPrefsManager.LobiUID = (string)selfOrder["uid"]));
					}
				}
			}
		}

		#endregion Lobi コールバック


		#region Tapjoy コールバック

		private void TapjoyHandleOnConnectSuccess()
		{
			Belravio.Log.D("Tapjoy Success");
		}

		/// <summary>
		/// Tapjoyサーバーへの接続に失敗した場合に呼び出されます。
		/// </summary>
		private void TapjoyHandleOnConnectFailure()
		{
			Belravio.Log.D("Tapjoy Failure");
		}

		#endregion Tapjoy コールバック
	}
}
