/*
 * Drives the field map and shop scenes through scripted taps, waits and callbacks, then checks
 * sprites, music clips, dialogs and saved preferences. Tests seed PlayerPrefsManager values before
 * Start loads a scene. Small helpers read the music source, search nested objects by name and
 * collect a stage's star sprites. Every test ends with NoExceptions, so a logged exception fails
 * it even when all assertions pass.
 */
using System.Linq;
using Nyancopter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class MapTests : Play
	{
		/// <summary>
		/// The first AudioSource on the sound manager is the one whose clip the tests read as the
		/// background music.
		/// </summary>
		static AudioSource[] Sound() { return GameObject.Find("SoundManager").GetComponents<AudioSource>(); }
		/// <summary>
		/// Depth-first search through every descendant in child order: a child is checked before
		/// its own children, the first match wins, and null comes back when nothing matches. Unlike
		/// a lookup of direct children, it reaches nested objects.
		/// </summary>
		static Transform In(Transform t, string name) { for (int i = 0; i < t.childCount; i++) { var c = t.GetChild(i); var f = c.name == name ? c : In(c, name); if (f != null) return f; } return null; }
		/// <summary>
		/// Reads the sprite names of ImageStar1 to ImageStar3 under the given parent, in that
		/// order, so a stage with two stars compares equal to TwoStars.
		/// </summary>
		static string[] Stars(string parent) { return new[] { 1, 2, 3 }.Select(i => In(GameObject.Find(parent).transform, "ImageStar" + i).GetComponent<Image>().sprite?.name).ToArray(); }
		/// <summary>
		/// Two stars lit and the third off, as shown for a stage whose saved count is 2.
		/// </summary>
		static readonly string[] TwoStars = { "SpriteStarOn", "SpriteStarOn", "SpriteStarOff" };

		/// <summary>
		/// Stars are saved per stage from index 0, so stars[1] = 2 belongs to stage 2. With five
		/// snow stages open, StageButton5 takes taps and StageButton6 does not. Volcano stays
		/// locked, but tapping it still plays its music and shows the lock sprite. Going to the
		/// shop and back must reopen the snow field, not the forest.
		/// </summary>
		[Fact]
		public void FieldsOpenWithMusicButtonsSavedStagesAndStarsAndReopenOnTheLastField()
		{
			PlayerPrefsManager.ReleasedStageSnow = true;
			PlayerPrefsManager.MaxEnableStageSnow = 5;
			var stars = new int[40]; stars[1] = 2;
			PlayerPrefsManager.CountStarSnow = stars;
			Start("FieldMap");
			Do("wait 0.1");
			Assert.True(Called("sendAnalytics(\"フィールドマップ\")"));
			Assert.Equal("bgm_field_forest", Sound()[0].clip.name);
			Assert.Equal(new[] { "SpriteButtonForestOn", "SpriteButtonSnowOff", "SpriteButtonVolcanoLockOff" }, new[] { Sprite("ButtonForest"), Sprite("ButtonSnow"), Sprite("ButtonVolcano") });
			Do("tap ButtonVolcano");
			Assert.Equal("bgm_field_volcano", Sound()[0].clip.name);
			Assert.Equal("SpriteButtonVolcanoLockOn", Sprite("ButtonVolcano"));
			Do("tap ButtonSnow");
			Assert.Equal("bgm_field_snow", Sound()[0].clip.name);
			Assert.Equal(new[] { "SpriteButtonForestOff", "SpriteButtonSnowOn", "SpriteButtonVolcanoLockOff" }, new[] { Sprite("ButtonForest"), Sprite("ButtonSnow"), Sprite("ButtonVolcano") });
			Assert.True(GameObject.Find("StageButton5").GetComponent<Button>().interactable);
			Assert.False(GameObject.Find("StageButton6").GetComponent<Button>().interactable);
			Assert.Equal(TwoStars, Stars("StageButton2"));
			Do("tap ButtonShop", "wait 0.5", "tap ButtonBack", "wait 0.5");
			Assert.Equal("FieldMap", Application.loadedLevelName);
			Assert.Equal("bgm_field_snow", Sound()[0].clip.name);
			Assert.Equal("SpriteButtonSnowOn", Sprite("ButtonSnow"));
			NoExceptions();
		}

		/// <summary>
		/// With snow not released, tapping it opens the release dialog, which blocks the stage
		/// buttons. A share result of 1, the cancelled case, leaves snow locked and the dialog
		/// open. Only a result of 0 releases snow, closes the dialog and lights the snow button.
		/// </summary>
		[Fact]
		public void DoneShareUnlocksSnowCancelledKeepsItLocked()
		{
			Start("FieldMap");
			Do("wait 0.1", "tap ButtonSnow");
			Assert.Contains("DialogReleaseSnow", Screen());
			Assert.Equal("SpriteButtonSnowLockOn", Sprite("ButtonSnow"));
			Assert.Equal("nothing to tap: tap StageButton1\n", Do("tap StageButton1"));
			Do("tap ButtonTwitter");
			Assert.True(Called("postTwitter"));
			Do("send BelravioSNSCallBack CompletePost 1", "wait 0.1");
			Assert.False(PlayerPrefsManager.ReleasedStageSnow);
			Assert.Contains("DialogReleaseSnow", Screen());
			Assert.Equal("SpriteButtonSnowLockOn", Sprite("ButtonSnow"));
			Do("tap ButtonFacebook");
			Assert.True(Called("postFacebook"));
			Do("send BelravioSNSCallBack CompletePost 0", "wait 0.1");
			Assert.True(PlayerPrefsManager.ReleasedStageSnow);
			Assert.DoesNotContain("DialogReleaseSnow", Screen());
			Assert.Equal("SpriteButtonSnowOn", Sprite("ButtonSnow"));
			NoExceptions();
		}

		/// <summary>
		/// In a development build the release dialog is skipped, so snow opens at once with no
		/// preferences set.
		/// </summary>
		[Fact]
		public void SnowIsOpenInADevelopmentBuild()
		{
			Debug.isDebugBuild = true;
			Start("FieldMap");
			Do("wait 0.1", "tap ButtonSnow");
			Assert.DoesNotContain("DialogReleaseSnow", Screen());
			Assert.Equal("SpriteButtonSnowOn", Sprite("ButtonSnow"));
			NoExceptions();
		}

		/// <summary>
		/// Forest stages 2 to 40 hold three stars each, 39 × 3 = 117, and snow adds 2, so the
		/// dialog reads 119 / 120 and blocks the stage buttons. Clearing forest stage 1 with the
		/// full three stars raises the total past 120, and after that the volcano opens without the
		/// dialog.
		/// </summary>
		[Fact]
		public void VolcanoDialogCountsStarsTo120AndGoesOnceReached()
		{
			PlayerPrefsManager.CountStarForest = Enumerable.Range(0, 40).Select(i => i == 0 ? 0 : 3).ToArray();
			PlayerPrefsManager.SumStarForest = 117;
			PlayerPrefsManager.CountStarSnow = Enumerable.Range(0, 40).Select(i => i == 0 ? 2 : 0).ToArray();
			PlayerPrefsManager.SumStarSnow = 2;
			PlayerPrefsManager.MaxEnableStageForest = 40;
			Start("FieldMap");
			Do("wait 0.1", "tap ButtonVolcano");
			Assert.Equal("119 / 120", Text("TextCountStar"));
			Assert.Equal("nothing to tap: tap StageButton1\n", Do("tap StageButton1"));
			Do("tap ButtonForest", "tap StageButton1", "tap ButtonStart", "wait 0.5", "tap ButtonCloseHowtoplay");
			Do(ClearStage);
			Assert.Equal("Goal", Application.loadedLevelName);
			Do("tap ButtonMap", "wait 0.5", "tap ButtonVolcano");
			Assert.DoesNotContain("DialogReleaseVolcano", Screen());
			Assert.Equal("SpriteButtonVolcanoOn", Sprite("ButtonVolcano"));
			NoExceptions();
		}

		/// <summary>
		/// Goes to the shop and back, which counts as one more arrival at the map.
		/// </summary>
		static void Visit() { Do("tap ButtonShop", "wait 0.5", "tap ButtonBack", "wait 0.5"); }

		/// <summary>
		/// The first arrival counts as one, so after four visits the fifth arrival shows the
		/// prompt. ButtonAfter resets the counter to 0: four more visits stay quiet and the fifth
		/// shows the prompt again.
		/// </summary>
		[Fact]
		public void ReviewPromptComesOnTheFifthVisitAndLaterCountsAgain()
		{
			Start("FieldMap");
			Do("wait 0.1");
			for (int i = 1; i < 5; i++) { Assert.DoesNotContain("DialogReview", Screen()); Visit(); }
			Assert.Contains("DialogReview", Screen());
			Do("tap ButtonAfter");
			Assert.Equal(0, PlayerPrefsManager.CountReviewDialog);
			for (int i = 1; i < 5; i++) { Visit(); Assert.DoesNotContain("DialogReview", Screen()); }
			Visit();
			Assert.Contains("DialogReview", Screen());
			NoExceptions();
		}

		/// <summary>
		/// Either button sets the counter to -1, and five more arrivals then show no prompt. Only
		/// ButtonReview makes the review call.
		/// </summary>
		[Theory]
		[InlineData("ButtonReview")]
		[InlineData("ButtonNeverShow")]
		public void ReviewAndNeverStopThePromptForGood(string button)
		{
			// Set to 4 so that this very arrival is the fifth and shows the prompt at once.
			PlayerPrefsManager.CountReviewDialog = 4;
			Start("FieldMap");
			Do("wait 0.1", "tap " + button);
			Assert.Equal(button == "ButtonReview", Called("reviewApp"));
			Assert.Equal(-1, PlayerPrefsManager.CountReviewDialog);
			for (int i = 0; i < 5; i++) { Do("wait 0.1"); Assert.DoesNotContain("DialogReview", Screen()); Visit(); }
			NoExceptions();
		}

		/// <summary>
		/// Both the home button and the back key return to Top, and each adds one interstitial
		/// request, so the count goes from 1 to 2. The map's shop button loads Shop.
		/// </summary>
		[Fact]
		public void HomeAndBackKeyGoToTopWithAnInterstitialShopOpensTheShop()
		{
			Start("FieldMap");
			Do("wait 0.1", "tap ButtonHome", "wait 0.5");
			Assert.Equal("Top", Application.loadedLevelName);
			Assert.Equal(1, Count("showInterstitial"));
			Do("tap ButtonStart", "wait 0.5", "key escape", "wait 0.5");
			Assert.Equal("Top", Application.loadedLevelName);
			Assert.Equal(2, Count("showInterstitial"));
			Do("tap ButtonStart", "wait 0.5", "tap ButtonShop", "wait 0.5");
			Assert.Equal("Shop", Application.loadedLevelName);
			NoExceptions();
		}

		/// <summary>
		/// Stage 2 reads index 1 of the star and best-time arrays, giving two stars and 6.50. The
		/// chosen cat 3 and recording off must carry into the game. The cat's count falls from its
		/// default of 1 to 0, and GameManager receives cat 3 and stage 2.
		/// </summary>
		[Fact]
		public void StageButtonOpensCharacterDialogAndStartUsesTheChosenCat()
		{
			var stars = new int[40]; stars[1] = 2;
			PlayerPrefsManager.CountStarForest = stars;
			var times = Enumerable.Repeat(999.99f, 40).ToArray(); times[1] = 6.5f;
			PlayerPrefsManager.BestTimeForest = times;
			Start("FieldMap");
			Do("wait 0.1", "tap StageButton2", "wait 0.1");
			Assert.Equal("2", Text("TextStage"));
			Assert.Equal(TwoStars, Stars("DialogCharacterSelect(Clone)"));
			Assert.Equal(new[] { "5.00秒以内にクリア", "8.00秒以内にクリア", "クリア" }, new[] { Text("TextStarCondition3"), Text("TextStarCondition2"), Text("TextStarCondition1") });
			Assert.Equal("6.50", Text("TextBestTime"));
			Do("tap ButtonSelect3", "tap ButtonMovie");
			Assert.Equal("SelectedImage3", Sprite("ImageSelected"));
			Assert.Equal("マッチョねこのせつめい", Text("TextSelectedDescription"));
			Assert.Equal("SpriteRecOff", Sprite("ButtonMovieImage"));
			Do("tap ButtonStart", "wait 0.5");
			Assert.Equal("Game", Application.loadedLevelName);
			Assert.False(PlayerPrefsManager.RecState);
			Assert.Equal(0, PlayerPrefsManager.GetCountPossessionChar(3));
			Assert.Equal(3, GameManager.Instance.PlayerConfig.Id);
			Assert.Equal(2, GameManager.Instance.PlayStageNumber);
			NoExceptions();
		}

		/// <summary>
		/// With none of cat 2 left, selecting it asks to go to the shop and keeps cat 1 chosen; OK
		/// then loads Shop. Back on the dialog closes it without leaving the map.
		/// </summary>
		[Fact]
		public void CatWithNoneLeftAsksForTheShopAndBackClosesTheDialog()
		{
			PlayerPrefsManager.SetCountPossessionChar(2, 0);
			Start("FieldMap");
			Do("wait 0.1", "tap StageButton1", "tap ButtonBack", "wait 0.1");
			Assert.DoesNotContain("DialogCharacterSelect", Screen());
			Do("tap StageButton1", "tap ButtonSelect2");
			Assert.Contains("DialogShop", Screen());
			Assert.Equal(1, GameManager.Instance.PlayerConfig.Id);
			Do("tap ButtonOK", "wait 0.5");
			Assert.Equal("Shop", Application.loadedLevelName);
			NoExceptions();
		}

		/// <summary>
		/// When recording is unsupported, the movie button shows a notice and stays off. Switching
		/// cats and starting with cat 1 leaves both counts at 1, and the game starts without
		/// recording.
		/// </summary>
		[Fact]
		public void UnsupportedRecordingShowsTheNoticeAndTheEggIsNeverUsedUp()
		{
			StandIn.LobiRecSupported = false;
			Start("FieldMap");
			Do("wait 0.1", "tap StageButton1", "tap ButtonMovie");
			Assert.Contains("DialogUnsupportMovie", Screen());
			Assert.Equal("SpriteRecOff", Sprite("ButtonMovieImage"));
			Do("tap ButtonOK", "tap ButtonSelect2", "tap ButtonSelect1", "tap ButtonStart", "wait 0.5");
			Assert.Equal("Game", Application.loadedLevelName);
			Assert.Equal(1, PlayerPrefsManager.GetCountPossessionChar(1));
			Assert.Equal(1, PlayerPrefsManager.GetCountPossessionChar(2));
			Assert.False(GameManager.Instance.IsRecMovie);
			NoExceptions();
		}

		/// <summary>
		/// Cat 3 costs 300 here: 500 coins become 200, and the owned count goes from 1 to 2, shown
		/// as x2. Back from the shop returns to the map.
		/// </summary>
		[Fact]
		public void BuyingACatTakesItsPriceAndAddsOneBackReturnsToTheMap()
		{
			PlayerPrefsManager.CountCoin = 500;
			Start("Shop");
			Do("wait 0.1", "tap ShopCharacter3");
			Assert.Contains("DialogPurchase", Screen());
			Do("tap ButtonPurchase");
			Assert.Equal(200, PlayerPrefsManager.CountCoin);
			Assert.Equal(2, PlayerPrefsManager.GetCountPossessionChar(3));
			Assert.Equal("200", Text("Coin"));
			Assert.Equal("x2", GameObject.Find("ShopCharacter3").transform.FindChild("Possession").GetComponent<Text>().text);
			Assert.Contains("DialogCompletePurchase", Screen());
			Do("tap ButtonClose", "tap ButtonBack", "wait 0.5");
			Assert.Equal("FieldMap", Application.loadedLevelName);
			NoExceptions();
		}

		/// <summary>
		/// 250 coins are short of cat 3's 300, so the shortage dialog appears. Owning 99 of cat 2
		/// brings the over-possession dialog instead of a purchase one, and no coins are spent. The
		/// back key returns to the map just as the back button does.
		/// </summary>
		[Fact]
		public void ShopRefusesShortCoinsAndNinetyNineOwnedBackKeyReturnsToTheMap()
		{
			PlayerPrefsManager.CountCoin = 250;
			PlayerPrefsManager.SetCountPossessionChar(2, 99);
			Start("Shop");
			Do("wait 0.1", "tap ShopCharacter3");
			Assert.Contains("DialogShortage", Screen());
			Do("tap ButtonClose", "tap ShopCharacter2");
			Assert.DoesNotContain("DialogShortage", Screen());
			Assert.Contains("DialogOverPossesion", Screen());
			Assert.DoesNotContain("DialogPurchase", Screen());
			Do("tap ButtonClose");
			Assert.DoesNotContain("DialogOverPossesion", Screen());
			Assert.Equal(250, PlayerPrefsManager.CountCoin);
			Do("key escape", "wait 0.5");
			Assert.Equal("FieldMap", Application.loadedLevelName);
			NoExceptions();
		}
	}
}
