/*
 * Checks the title screen and the services reached from it: the sound toggle, sharing and its
 * result codes, campaign dates read from the server file, ranking sign-up, frame rate per scene,
 * the development stage server and the recording test scene. Tests act through commands and then
 * compare the recorded native and SDK calls and log lines, in order where the order matters.
 * Campaign writes its file into a copy of the server folder before Start.
 */
using System;
using System.Globalization;
using System.Linq;
using Kayac.Lobi.SDK;
using Nyancopter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The title screen, the campaign and the services behind every screen.</summary>
	public class TitleTests : Play
	{
		/// <summary>
		/// Start and end are days from now, formatted with the invariant culture so the text is the
		/// same on any machine. All forest stages are opened so that StageButton40 can be tapped.
		/// </summary>
		void Campaign(int startDays, int endDays)
		{
			Func<int, string> at = d => DateTime.Now.AddDays(d).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
			Server("campaign.example/campaign/campaign_android.json", "{\"start\":\"" + at(startDays) + "\",\"end\":\"" + at(endDays) + "\",\"text\":\"ギフト券が当たる\"}");
			PlayerPrefsManager.MaxEnableStageForest = 40;
		}

		/// <summary>
		/// Turning sound off stops the music, and across scene changes the effects source plays
		/// nothing, so its played count stays the same. Both taps send the same analytics event,
		/// which is therefore counted twice.
		/// </summary>
		[Fact]
		public void SoundButtonTurnsSoundOffAndOnAndKeepsTheSetting()
		{
			Start();
			Do("wait 0.1");
			var sources = GameObject.Find("SoundManager").GetComponents<AudioSource>();
			Assert.True(sources[0].isPlaying);
			Do("tap ButtonSound");
			Assert.False(PlayerPrefsManager.SoundEnable);
			Assert.Equal("SpriteSoundOff", Sprite("ButtonSound"));
			Assert.False(sources[0].isPlaying);
			var played = sources[1].playedOnce.Count;
			Do("tap ButtonStart", "wait 0.5", "tap ButtonHome", "wait 0.1");
			Assert.Equal("Top", Application.loadedLevelName);
			Assert.False(sources[0].isPlaying);
			Assert.Equal(played, sources[1].playedOnce.Count);
			Assert.Equal("SpriteSoundOff", Sprite("ButtonSound"));
			Do("tap ButtonSound");
			Assert.True(PlayerPrefsManager.SoundEnable);
			Assert.Equal("SpriteSoundOn", Sprite("ButtonSound"));
			Assert.True(sources[0].isPlaying);
			Assert.Equal("bgm_others", sources[0].clip.name);
			Assert.Equal(2, StandIn.Calls.Count(c => c.EndsWith("sendAnalyticsEvent(\"Top\", \"Tap\", \"音量\")")));
			NoExceptions();
		}

		[Fact]
		public void HowToPlayOpensAndCloses()
		{
			Start();
			Do("wait 0.1", "tap ButtonHowtoplay");
			Assert.Contains("DialogHowToPlay", Screen());
			Do("tap ButtonCloseHowtoplay");
			Assert.DoesNotContain("DialogHowToPlay", Screen());
			Assert.True(Called("NativePlugin.sendAnalytics(\"トップ\")"));
			Assert.True(Called("NativePlugin.sendAnalyticsEvent(\"Top\", \"Tap\", \"操作説明\")"));
			NoExceptions();
		}

		/// <summary>
		/// Share result 0 destroys the callback object and result 1 shows no alert. Results 2 and 3
		/// each show their own alert, in that order.
		/// </summary>
		[Fact]
		public void ShareTweetsTheAppAndAlertsWithoutAccountOrApp()
		{
			Start();
			Do("wait 0.1", "tap ButtonTweet");
			Assert.True(Called("jp.co.belravio.sns.SNSPlugin.postTwitter(\"激ムズ！にゃんコプターハマる！シッポを回して空を飛ぶ！ #にゃんコプター https://twitter.com/sample_event/status/697994651957997568/photo/1\", \"http://bit.ly/nyancopter\")"));
			Assert.True(Called("sendAnalyticsEvent(\"Top\", \"Tap\", \"Twitter\")") && Called("NativePlugin.disablePopupAd()"));
			Do("send BelravioSNSCallBack CompletePost 0");
			Assert.Null(GameObject.Find("BelravioSNSCallBack"));
			Do("tap ButtonTweet", "send BelravioSNSCallBack CompletePost 1");
			Assert.False(Called("showAlert"));
			Do("tap ButtonTweet", "send BelravioSNSCallBack CompletePost 2", "tap ButtonTweet", "send BelravioSNSCallBack CompletePost 3");
			Assert.Equal(new[] {
				"jp.co.belravio.alert.AlertPlugin.showAlert(null, \"端末のTwitterアカウントが設定されていません。設定アプリより設定してください。\", \"OK\", True)",
				"jp.co.belravio.alert.AlertPlugin.showAlert(null, \"対応するアプリがインストールされていません\", \"OK\", True)" },
				StandIn.Calls.Where(c => c.Contains("showAlert")));
			NoExceptions();
		}

		/// <summary>
		/// Each of the three buttons disables the popup ad once, so there are three calls. The back
		/// key on the title asks to quit.
		/// </summary>
		[Fact]
		public void VideosRankingAndAppsOpenAndBackKeyQuits()
		{
			Start();
			Do("wait 0.1", "tap ButtonMovie", "tap ButtonRanking", "tap ButtonApps");
			Assert.True(Called("LobiRec.PresentLobiPlay"));
			Assert.True(Called("Lobi.PresentRanking"));
			Assert.True(Called("Application.OpenURL(\"https://play.google.com/store/apps/developer?id=SampleStudio\")"));
			Assert.True(Called("\"Top\", \"Tap\", \"プレイ動画\")") && Called("\"Top\", \"Tap\", \"ランキング\")") && Called("\"Top\", \"Tap\", \"ねこアプリ\")"));
			Assert.Equal(3, StandIn.Calls.Count(c => c.EndsWith("NativePlugin.disablePopupAd()")));
			Assert.False(Host.QuitRequested);
			Do("key escape");
			Assert.True(Host.QuitRequested);
			NoExceptions();
		}

		/// <summary>
		/// The campaign runs from yesterday to tomorrow, and the stage 40 goal then hides
		/// ImageCharacter. The entry tweet carries the first five characters of the ranking UID.
		/// Skip(1) drops the title's createRectangleAD call, leaving show on the goal, hide while
		/// the campaign dialog is open, and show again after it closes.
		/// </summary>
		[Fact]
		public void RunningCampaignShowsOnTitleMapAndStage40AndItsClearTweetsTheEntry()
		{
			Campaign(-1, 1);
			Start();
			Do("wait 0.1");
			Assert.Equal("SpriteStartCampaign", Sprite("ButtonStart"));
			Do("tap ButtonStart", "wait 0.5", "tap ButtonCampaign");
			Assert.Equal("SpriteCampaignEnable", Sprite("StageButton40"));
			Assert.Contains("TextMessage \"ギフト券が当たる\"", Screen());
			Assert.Null(GameObject.Find("ButtonEntry"));
			Do(new[] { "tap ButtonClose", "tap StageButton40", "tap ButtonStart", "wait 0.5" }.Concat(ClearStage).ToArray());
			Assert.Equal("Goal", Application.loadedLevelName);
			Assert.Null(GameObject.Find("ImageCharacter"));
			Do("tap ButtonCampaign", "tap ButtonEntry", "tap ButtonClose");
			Assert.True(Called("postTwitter(\"激ムズ！にゃんコプター もりのステージ40をクリア！ギフト券GETキャンペーンに参加中！[" + PlayerPrefsManager.LobiUID.Substring(0, 5) + "_Android]"));
			Assert.Equal(new[] { "showRectangleAD(640, 600, 500)", "hideRectangleAD()", "showRectangleAD(640, 600, 500)" }, StandIn.Calls.Where(c => c.Contains("RectangleAD(")).Skip(1).Select(c => c.Split('.').Last()));
			NoExceptions();
		}

		/// <summary>
		/// A campaign that ended yesterday leaves the start button, the map and the stage 40 goal
		/// as they are with no campaign.
		/// </summary>
		[Fact]
		public void EndedCampaignShowsNowhere()
		{
			Campaign(-10, -1);
			Start();
			Do("wait 0.1");
			Assert.NotEqual("SpriteStartCampaign", Sprite("ButtonStart"));
			Do("tap ButtonStart", "wait 0.5");
			Assert.Null(GameObject.Find("ButtonCampaign"));
			Assert.Equal("SpriteBackgroundEnable", Sprite("StageButton40"));
			Start("Goal");
			GameManager.Instance.PlayStageNumber = 40;
			Do("wait 0.1");
			Assert.Null(GameObject.Find("ButtonCampaign"));
			Assert.NotNull(GameObject.Find("ImageCharacter"));
			NoExceptions();
		}

		/// <summary>
		/// The first start signs up and stores a 32-digit hex UID. While a UID is stored, the goal
		/// sends rankings without fetching. With an empty UID, it asks for its own ranking and gets
		/// the same UID back.
		/// </summary>
		[Fact]
		public void LobiSignUpSavesTheUidAndARankingAnswerWithoutUidFetchesIt()
		{
			Start();
			Do("wait 0.1");
			var uid = PlayerPrefsManager.LobiUID;
			Assert.True(Called("Lobi.SignupWithBaseName(ユーザー)") && Called("NativePlugin.createRectangleAD()"));
			Assert.Matches("^[0-9a-f]{32}$", uid);
			Start("Goal");
			GameManager.Instance.PlayStageNumber = 1;
			Do("wait 0.1");
			Assert.True(Called("Lobi.SendRanking(star_count,"));
			Assert.False(Called("Lobi.GetRanking"));
			PlayerPrefsManager.LobiUID = "";
			Start("Goal");
			Do("wait 0.1");
			Assert.True(Called("Lobi.GetRanking(star_count, All, Self, 1, 1)"));
			Assert.Equal(uid, PlayerPrefsManager.LobiUID);
			NoExceptions();
		}

		/// <summary>
		/// Top starts at 15 fps with vSync off. The map and the game run at 30, and the shop at 15,
		/// as its screen header shows.
		/// </summary>
		[Fact]
		public void FrameRateIs30InMapAndGameAnd15Elsewhere()
		{
			Start();
			Assert.Equal(new[] { 15, 0 }, new[] { Application.targetFrameRate, QualitySettings.vSyncCount });
			Do("wait 0.1", "tap ButtonStart", "wait 0.5");
			Assert.Equal(30, Application.targetFrameRate);
			Do("tap ButtonShop", "wait 0.1");
			Assert.Equal("Shop", Application.loadedLevelName);
			Assert.StartsWith("== Shop (15 fps)\n", Screen());
			Assert.True(Called("NativePlugin.sendAnalytics(\"ショップ\")"));
			Do("tap ButtonBack", "wait 0.1", "tap StageButton1", "tap ButtonStart", "wait 0.5");
			Assert.Equal("Game", Application.loadedLevelName);
			Assert.Equal(30, Application.targetFrameRate);
			NoExceptions();
		}

		/// <summary>
		/// A development build loads stage 1 from the development server, with a query string
		/// appended, and uses the controller's debug cat instead of a chosen one. The stage written
		/// here gives a player at x 1 and a mouse count of 0/1.
		/// </summary>
		[Fact]
		public void DevelopmentBuildPlaysTheDevServerStageWithTheDebugCat()
		{
			UnityEngine.Debug.isDebugBuild = true;
			Server("stages.example/test-stage/forest/1.json", "{\"data\":[[0,0,0,0,0,3,0],[0,0,0,0,0,0,0],[1,0,0,0,0,0,0]]}");
			Start("Game");
			Do("wait 0.1");
			var controller = GameController.FindGameController();
			Assert.True(Called("WWW(\"https://stages.example/test-stage/forest/1.json?"));
			Assert.Same(controller.DebugPlayerConfig, GameManager.Instance.PlayerConfig);
			Assert.Equal("Cat1(Clone)", controller.Player.name);
			Assert.Equal(1f, controller.Player.transform.position.x, 2);
			Assert.Equal("0/1", controller.TextMouseCount.GetComponent<Text>().text);
			NoExceptions();
		}

		/// <summary>
		/// The release callback returns no output and only writes its notice to the log.
		/// </summary>
		[Fact]
		public void DevelopmentBuildLogsThePhonesReleaseNotice()
		{
			UnityEngine.Debug.isDebugBuild = true;
			Start();
			Assert.Null(Do("send TopNativeCallback CompleteRelease 1"));
			Assert.Contains("[log] iOSリリース済み", StandIn.Logs);
			NoExceptions();
		}

		/// <summary>
		/// The calls must come in this order: sound volume and frames per capture are set before
		/// capturing starts.
		/// </summary>
		[Fact]
		public void RecTestStartsStopsAndPostsARecording()
		{
			Start("RecTest");
			Do("tap ButtonStart");
			Assert.True(LobiRecBridge.IsCapturing);
			Do("tap ButtonStop", "tap ButtonPresentLobiPost");
			Assert.False(LobiRecBridge.IsCapturing);
			Assert.Equal(new[] { "LobiRec.SetGameSoundVolume(1)", "LobiRec.SetCapturePerFrame(2)", "LobiRec.StartCapturing", "LobiRec.StopCapturing", "LobiRec.PresentLobiPost(sample title, sample description, 12312, play)" },
				StandIn.Calls.Where(c => c.StartsWith("LobiRec.")));
			NoExceptions();
		}
	}
}
