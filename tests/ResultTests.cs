/*
 * Plays or jumps into the goal and game over scenes and checks what a result saves and sends: best
 * times, stars, coins, opened stages, ranking scores, analytics events and ad calls. PlayForest1
 * reaches a result by really playing forest stage 1 with the given input. Goal loads the goal
 * scene and sets the field, stage and time on GameManager before the first wait, and the results
 * asserted follow from those values. AdRatio writes a copy of the ad config so the tests can pick
 * the video ad type.
 */
using System.Linq;
using Nyancopter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class ResultTests : Play
	{
		const string Native = "com.taldanor.nyancopter.lib.NativePlugin.";
		/// <summary>
		/// The call that shows the rectangle ad on a result screen; tests count it to see it shown
		/// again after a dialog closes.
		/// </summary>
		const string Rect = Native + "showRectangleAD(640, 600, 500)";

		static void PlayForest1(params string[] input)
		{
			Start("FieldMap");
			Do("wait 0.1", "tap StageButton1", "tap ButtonStart", "wait 0.5", "tap ButtonCloseHowtoplay");
			Do(input);
		}

		static void Goal(int stage, float time, FieldStage field = FieldStage.Forest)
		{
			Start("Goal");
			GameManager.Instance.PlayFieldStage = field;
			GameManager.Instance.PlayStageNumber = stage;
			GameManager.Instance.GoalTime = time;
			Do("wait 0.1");
		}

		static bool Event(string label) { return Called(Native + "sendAnalyticsEvent(\"GameClear\", \"Tap\", \"" + label + "\")"); }

		void AdRatio(int type)
		{
			// The file holds a single entry with ratio 100, so the given type is the one chosen;
			// type 1 and type 0 lead to different rewarded-video calls below.
			Server("adconfig.example/ad-ratio/video_ad_ratio_android.json", "[{\"name\":\"ad\",\"type\":" + type + ",\"ratio\":100}]");
		}

		/// <summary>
		/// A three-star clear of stage 1 in 0.97 s earns 30 coins, but 99990 + 30 is held at 99999.
		/// Three stars open stages up to 1 + 3 = 4. The ranking gets the time in hundredths, 97.
		/// </summary>
		[Fact]
		public void ClearingAStageSavesBestStarsCoinsOpensStagesAndSendsTheRanking()
		{
			PlayerPrefsManager.CountCoin = 99990;
			PlayForest1(ClearStage);
			Assert.Equal("Goal", Application.loadedLevelName);
			Assert.Equal(0.97f, PlayerPrefsManager.BestTimeForest[0], 2);
			Assert.Equal(3, PlayerPrefsManager.CountStarForest[0]);
			Assert.Equal(3, PlayerPrefsManager.SumStarForest);
			Assert.Equal(99999, PlayerPrefsManager.CountCoin);
			Assert.Equal(4, PlayerPrefsManager.MaxEnableStageForest);
			Assert.Equal("SpriteStarOn", Sprite("ImageStar3"));
			Assert.Equal("3/360", Text("TextSumStar"));
			Assert.True(Called("Lobi.SendRanking(star_count, 3)") && Called("Lobi.SendRanking(Forest_1, 97)"));
			Assert.True(Called(Native + "sendAnalytics(\"ゲームクリア\")") && Called(Rect) && Called("NendAdBanner.Hide"));
			NoExceptions();
		}

		/// <summary>
		/// Coins are ten per star of each clear: 8.0 s gives two stars and 20 coins, 15.5 s one
		/// star and 10 more, 5.0 s three stars and 30 more. Stars and best time only improve, so
		/// the 15.5 s run keeps 2 stars and 8.00. Three stars on stage 5 open up to stage 8, and
		/// 117 snow stars plus 3 forest stars reach 120 and release the volcano. A lower stage
		/// doesn't lower the open count, and snow stage 40 offers no next button.
		/// </summary>
		[Fact]
		public void StarsCoinsBestTimeAndUnlocksFollowTheGoalsAndOnlyImprove()
		{
			PlayerPrefsManager.SumStarSnow = 117;
			Goal(5, 8.0f);
			Assert.Equal(new[] { 2, 2, 20 }, new[] { PlayerPrefsManager.CountStarForest[4], PlayerPrefsManager.SumStarForest, PlayerPrefsManager.CountCoin });
			Assert.Equal("8.00", Text("TextBestTime"));
			Assert.Equal(new[] { "SpriteStarOn", "SpriteStarOff" }, new[] { Sprite("ImageStar2"), Sprite("ImageStar3") });
			Assert.False(PlayerPrefsManager.ReleasedStageVolcano);
			Assert.Null(GameObject.Find("ButtonPostMovie"));
			Goal(5, 15.5f);
			Assert.Equal(new[] { 2, 30 }, new[] { PlayerPrefsManager.CountStarForest[4], PlayerPrefsManager.CountCoin });
			Assert.Equal("8.00", Text("TextBestTime"));
			Assert.Equal(8.0f, PlayerPrefsManager.BestTimeForest[4]);
			Goal(5, 5.0f);
			Assert.Equal(new[] { 3, 3, 60, 8 }, new[] { PlayerPrefsManager.CountStarForest[4], PlayerPrefsManager.SumStarForest, PlayerPrefsManager.CountCoin, PlayerPrefsManager.MaxEnableStageForest });
			Assert.Equal("120/360", Text("TextSumStar"));
			Assert.True(PlayerPrefsManager.ReleasedStageVolcano);
			Goal(2, 5.0f);
			Assert.Equal(8, PlayerPrefsManager.MaxEnableStageForest);
			Goal(40, 1.0f, FieldStage.Snow);
			Assert.Equal(40, PlayerPrefsManager.MaxEnableStageSnow);
			Assert.Null(GameObject.Find("ButtonNext"));
			Do("key escape", "wait 0.1");
			Assert.Equal("FieldMap", Application.loadedLevelName);
			Assert.True(GameObject.Find("NendAdBanner").GetComponent<NendUnityPlugin.AD.NendAdBanner>().IsShown);
			NoExceptions();
		}

		/// <summary>
		/// Next opens the next stage's dialog and hides the rectangle ad; Back from that dialog
		/// shows the ad again, so it is counted twice. The movie post button is there because
		/// IsRecMovie is set.
		/// </summary>
		[Fact]
		public void GoalButtonsOpenTheNextStageMapTweetAndPostTheMovie()
		{
			Start("Goal");
			GameManager.Instance.PlayStageNumber = 5;
			GameManager.Instance.GoalTime = 6.0f;
			GameManager.Instance.IsRecMovie = true;
			Do("wait 0.1", "tap ButtonNext");
			Assert.Equal("6", Text("TextStage"));
			Assert.True(Event("次へ") && Called(Native + "hideRectangleAD()"));
			Do("tap ButtonBack", "wait 0.1", "tap ButtonTweet", "tap ButtonPostMovie");
			Assert.Equal(2, Count(Rect));
			Assert.True(Called("jp.co.belravio.sns.SNSPlugin.postTwitter(\"やった！") && Called("もりのステージ5をクリア！"));
			Assert.True(Called("LobiRec.PresentLobiPost(もりステージ5, , 600, Forest_5)"));
			Assert.True(Event("Twitter") && Event("動画共有"));
			Do("tap ButtonMap", "wait 0.1");
			Assert.Equal("FieldMap", Application.loadedLevelName);
			Assert.True(Event("マップへ") && Called(Native + "removeRectangleAD()") && Called("NendAdBanner.Show"));
			NoExceptions();
		}

		/// <summary>
		/// With the counter at 4 this clear is the fifth, so the counter goes back to 0 and the ad
		/// button shows. Watching the ad adds the clear's 30 coins again, once, and the button
		/// goes. Five more clears at 30 each take 60 to 210, and the tenth clear's button adds 30
		/// to make 240.
		/// </summary>
		[Fact]
		public void WatchingTheVideoAdOnTheFifthClearDoublesTheCoinsOnce()
		{
			AdRatio(1);
			PlayerPrefsManager.CountMovieAD = 4;
			PlayerPrefsManager.CountReviewDialog = -1;
			PlayForest1(ClearStage);
			Assert.Equal(0, PlayerPrefsManager.CountMovieAD);
			Assert.Equal(30, PlayerPrefsManager.CountCoin);
			Assert.Null(Do("tap ButtonMovieAD"));
			Assert.True(Called("Chartboost.showRewardedVideo(Default)") && Event("動画広告"));
			Assert.Equal(60, PlayerPrefsManager.CountCoin);
			Assert.Equal("<size=82>60</size>枚GET", Text("TextCoin"));
			Assert.Equal("nothing to tap: tap ButtonMovieAD\n", Do("tap ButtonMovieAD"));
			Assert.Equal(60, PlayerPrefsManager.CountCoin);
			for (int clear = 6; clear <= 10; clear++) PlayForest1(ClearStage);
			Assert.Equal(210, PlayerPrefsManager.CountCoin);
			Assert.Null(Do("tap ButtonMovieAD"));
			Assert.Equal(240, PlayerPrefsManager.CountCoin);
			NoExceptions();
		}

		/// <summary>
		/// Four clears count 1 to 4 without the button; the fifth resets the counter to 0 and shows
		/// it. Five two-star clears give 5 × 20 = 100 coins, and the ad adds that clear's 20 for
		/// 120.
		/// </summary>
		[Fact]
		public void TheAdButtonShowsOnlyOnEveryFifthClearAndUnityAdsDoubles()
		{
			AdRatio(0);
			for (int i = 1; i <= 4; i++)
			{
				Goal(1, 8.0f);
				Assert.Null(GameObject.Find("ButtonMovieAD"));
				Assert.Equal(i, PlayerPrefsManager.CountMovieAD);
			}
			Goal(1, 8.0f);
			Assert.Equal(0, PlayerPrefsManager.CountMovieAD);
			Do("tap ButtonMovieAD");
			Assert.True(Called("UnityAds.Show("));
			Assert.Equal(120, PlayerPrefsManager.CountCoin);
			NoExceptions();
		}

		/// <summary>
		/// Holding and then releasing ends in game over, which shows the saved records, with coins
		/// grouped as 1,234. Retry hides the rectangle ad and Back shows it again. The map button
		/// removes it and shows the banner.
		/// </summary>
		[Fact]
		public void GameOverShowsTheStageRecordsAndItsButtonsWork()
		{
			PlayerPrefsManager.CountStarForest = Enumerable.Repeat(2, 1).Concat(Enumerable.Repeat(0, 39)).ToArray();
			PlayerPrefsManager.BestTimeForest = Enumerable.Repeat(7.5f, 40).ToArray();
			PlayerPrefsManager.SumStarForest = 2;
			PlayerPrefsManager.CountCoin = 1234;
			PlayForest1("touch 900 960", "wait 0.4", "release", "wait 3");
			Assert.Equal("GameOver", Application.loadedLevelName);
			Assert.Equal(new[] { "1", "7.50", "1,234", "2/360" }, new[] { Text("TextStageNumber"), Text("TextBestTime"), Text("TextCoin"), Text("TextStar") });
			Assert.True(Called(Native + "sendAnalytics(\"ゲームオーバー\")") && Called(Rect) && Called("NendAdBanner.Hide"));
			Do("tap ButtonRetry");
			Assert.Equal("1", Text("TextStage"));
			Assert.True(Called(Native + "hideRectangleAD()"));
			Do("tap ButtonBack", "wait 0.1", "tap ButtonTweet", "tap ButtonMovie");
			Assert.Equal(2, Count(Rect));
			Assert.True(Called("SNSPlugin.postTwitter(\"ムズい。。") && Called("もりのステージ1をクリア失敗！"));
			Assert.True(Called("LobiRec.PresentLobiPlay(, Forest_1, False, )"));
			Do("tap ButtonMap", "wait 0.1");
			Assert.Equal("FieldMap", Application.loadedLevelName);
			Assert.True(Called(Native + "removeRectangleAD()") && Called("NendAdBanner.Show"));
			NoExceptions();
		}

		/// <summary>
		/// Stage 2 has no stars saved, so its stored 7.5 isn't shown and 0.00 appears instead.
		/// </summary>
		[Fact]
		public void GameOverShowsNoBestTimeForAnUnclearedStage()
		{
			PlayerPrefsManager.BestTimeForest = Enumerable.Repeat(7.5f, 40).ToArray();
			Start("GameOver");
			GameManager.Instance.PlayStageNumber = 2;
			Do("wait 0.1");
			Assert.Equal("0.00", Text("TextBestTime"));
			Do("key escape", "wait 0.1");
			Assert.Equal("FieldMap", Application.loadedLevelName);
			Assert.True(Called(Native + "removeRectangleAD()") && Called("NendAdBanner.Show"));
		}
	}
}
