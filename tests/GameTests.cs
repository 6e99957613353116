/*
 * Drives the Game scene through scripted taps, touches, waits and app pauses from the field map,
 * then checks the controller's state, the cat's position, the texts on screen, the scene loaded
 * and the calls recorded for the phone and Lobi. Several tests run more than one stage; between
 * runs Host.Reset and Scenes.Register start everything over, so positions and records of one run
 * never reach the next.
 */
using System.Collections.Generic;
using System.Linq;
using Kayac.Lobi.SDK;
using Nyancopter;
using ScenePlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>A stage in the Game scene: play, crash, pause, how-to, recording, obstacles and camera.</summary>
	public class GameTests : Play
	{
		/// <summary>
		/// Looked up on each use, as every scene load brings a new controller.
		/// </summary>
		static GameController Game { get { return GameController.FindGameController(); } }
		static Vector3 Cat { get { return Game.Player.transform.position; } }

		/// <summary>
		/// Starts on the field map, picks stage n and starts it; the 0.5 s wait lets the Game scene
		/// load before the extra steps in more run.
		/// </summary>
		static void ToStage(int n, params string[] more)
		{
			Start("FieldMap");
			Do("wait 0.1", "tap StageButton" + n, "tap ButtonStart", "wait 0.5");
			Do(more);
		}

		[Fact]
		public void TouchStartsTheStageAndLandingWithEveryMouseEndsOnTheGoal()
		{
			ToStage(1, "tap ButtonCloseHowtoplay", "wait 0.5");
			Assert.Equal("BackgroundForest", Sprite("ImageBackground"));
			Assert.True(Called("sendAnalytics(\"ゲーム\")"));
			Assert.Equal(GameState.Ready, Game.State);
			Assert.Equal("0/2", Text("TextMouseCount"));
			// On the 1080-pixel-wide screen x = 900 is right of the middle (540) and x = 100 left
			// of it.
			Do("touch 900 960", "wait 0.4");
			Assert.Equal(GameState.Play, Game.State);
			// The timer starts with the first touch, so after 0.4 s it reads 0.40.
			Assert.Equal("0.40", Text("TextGameTimer"));
			Assert.Equal("2/2", Text("TextMouseCount"));
			Assert.True(Game.GoalArrow.activeInHierarchy && Game.GoalArrow.name == "GoalArrow(Clone)");
			Do("touch 100 960", "wait 0.05", "release", "wait 1.5");
			Assert.Equal("Goal", Application.loadedLevelName);
			Assert.Equal(0.97f, GameManager.Instance.GoalTime, 2);
			Assert.Contains("TextGoalTime \"0.97\"", Screen());
			NoExceptions();
		}

		[Fact]
		public void CatFliesToTheSideTouchedAndASecondFingerOppositeBoosts()
		{
			// Three fresh runs: right finger, left finger, then both fingers, with the right one
			// first; each returns how far the cat moved sideways in 0.3 s.
			var flown = new[] { "touch 900 960", "touch 100 960", "touch 900 960 100 960" }.Select(touch =>
			{
				Host.Reset();
				Scenes.Register();
				ToStage(1, "tap ButtonCloseHowtoplay");
				var from = Cat;
				Do(touch, "wait 0.3");
				Assert.True(Cat.y - from.y > 1);
				return Cat.x - from.x;
			}).ToArray();
			Assert.True(flown[0] > 1);
			// Left mirrors right: same distance, opposite sign, to two decimals.
			Assert.Equal(-flown[0], flown[1], 2);
			// Two fingers fly 1.5 times as far as the right finger alone, to one decimal.
			Assert.Equal(1.5f * flown[0], flown[2], 1);
			NoExceptions();
			Host.Reset();
			Scenes.Register();
			ToStage(1, "tap ButtonCloseHowtoplay", "touch 900 960 100 960", "wait 0.3");
			var at = Cat;
			Do("touch 900 960", "wait 0.1");
			// Lifting the boosting finger leaves the cat climbing at the speed it has reached.
			Assert.Equal(Cat.x - at.x, Cat.y - at.y, 2);
			// Within 0.1 s it still covers more than a third of what the single finger flew in 0.3
			// s.
			Assert.True(Cat.x - at.x > flown[0] / 3);
		}

		[Fact]
		public void CrashIntoABlockDropsTheCatIntoTheHoleAndGameOver()
		{
			// Flying right for 0.2 s and then dropping lands the cat on a block of stage 1.
			ToStage(1, "tap ButtonCloseHowtoplay", "touch 900 960", "wait 0.2", "release", "wait 0.3");
			Assert.Equal(GameState.GameOver, Game.State);
			Assert.Contains("animation=GameOverRight", Screen());
			Assert.True(Cat.x < 6 && Cat.y < 2.5f);
			// The one-shot effects are looked for on the second AudioSource of SoundManager.
			Assert.Contains("se_game_failure", GameObject.Find("SoundManager").GetComponents<AudioSource>()[1].playedOnce);
			var x = Cat.x;
			Do("wait 0.2");
			// Once the game is over the cat no longer moves sideways, only falls.
			Assert.Equal(x, Cat.x);
			Assert.True(Cat.y < 1.5f);
			Do("wait 1");
			Assert.Equal("GameOver", Application.loadedLevelName);
			NoExceptions();
		}

		[Fact]
		public void RobotSurvivesItsFirstHitInvincibleForTwoSeconds()
		{
			Start("FieldMap");
			// ButtonSelect5 picks the fifth cat, which plays as PlayerRobot.
			Do("wait 0.1", "tap StageButton1", "tap ButtonSelect5", "tap ButtonStart", "wait 0.5", "tap ButtonCloseHowtoplay");
			Assert.IsType<PlayerRobot>(Game.Player.GetComponent<Nyancopter.Player>());
			Do("touch 900 960", "wait 0.4", "release", "wait 0.5");
			Assert.Contains("state=Invincible animation=Damage", Screen());
			Do("wait 0.5", "touch 100 960", "wait 1.2");
			// Checked on either side of the end of the two seconds: still Invincible here, back to
			// Play 0.25 s later, and the next hit ends the game.
			Assert.Equal(GameState.Invincible, Game.State);
			Do("wait 0.25");
			Assert.Equal(GameState.Play, Game.State);
			Do("wait 0.3");
			Assert.Equal(GameState.GameOver, Game.State);
			Do("wait 1");
			Assert.Equal("GameOver", Application.loadedLevelName);
			NoExceptions();
			Host.Reset();
			Scenes.Register();
			Start("FieldMap");
			Do("wait 0.1", "tap StageButton1", "tap ButtonSelect5", "tap ButtonStart", "wait 0.5", "tap ButtonCloseHowtoplay");
			// Same hit, then two more flights that collect both mice and land.
			Do("touch 900 960", "wait 0.4", "release", "wait 0.45", "touch 100 960", "wait 0.4", "touch 900 960", "wait 0.4", "touch 100 960", "wait 0.1", "release", "wait 1.05");
			// Landed with both mice before the two seconds were up: the goal stays.
			Assert.Contains("state=Goal animation=LandingLeft", Screen());
			Assert.Equal("2.75", Text("TextGameTimer"));
			Do("wait 0.3");
			Assert.Equal("Goal", Application.loadedLevelName);
			NoExceptions();
		}

		[Fact]
		public void PauseStopsTheStageAndResumesOrGoesToTheMap()
		{
			ToStage(1, "tap ButtonCloseHowtoplay", "touch 900 960", "wait 0.2", "tap ButtonPause");
			Assert.Equal(GameState.Pause, Game.State);
			// Pausing sets timeScale to 0, so the one-second wait that follows moves nothing.
			Assert.Equal(0f, Time.timeScale);
			Assert.NotNull(GameObject.Find("DialogPause"));
			var at = Cat;
			Do("wait 1");
			Assert.Equal(at, Cat);
			Do("tap ButtonResume", "wait 0.1");
			Assert.Equal(GameState.Play, Game.State);
			Assert.Null(GameObject.Find("DialogPause"));
			Assert.True(Cat.x > at.x);
			// 0.2 s before the pause plus 0.1 s after Resume is 0.3 s, below 0.5, so the paused
			// second is not counted.
			Assert.True(float.Parse(Text("TextGameTimer"), System.Globalization.CultureInfo.InvariantCulture) < 0.5f);
			Do("tap ButtonPause", "tap ButtonMap", "wait 0.5");
			Assert.Equal("FieldMap", Application.loadedLevelName);
			// Leaving for the map gives time its normal scale back.
			Assert.Equal(1f, Time.timeScale);
			NoExceptions();
		}

		[Fact]
		public void BackgroundingPausesOnlyARunningStage()
		{
			// Sending the app to the background before the first touch leaves the stage in Ready
			// and time running.
			ToStage(1, "tap ButtonCloseHowtoplay", "pause");
			Assert.Equal(GameState.Ready, Game.State);
			Assert.Equal(1f, Time.timeScale);
			// Once the stage runs, pause, resume and pause again leaves it paused with the dialog
			// open.
			Do("touch 900 960", "wait 0.2", "pause", "resume", "pause");
			Assert.Equal(GameState.Pause, Game.State);
			Assert.Equal(0f, Time.timeScale);
			Assert.NotNull(GameObject.Find("DialogPause"));
			Do("tap ButtonResume");
			Assert.Equal(GameState.Play, Game.State);
			NoExceptions();
			Host.Reset();
			Scenes.Register();
			// Here the app is paused with the how-to dialog still open; until ButtonCloseHowtoplay
			// is tapped, touches neither move the cat nor count mice.
			ToStage(1, "pause", "resume", "tap ButtonResume");
			var start = Cat;
			Do("touch 900 960", "wait 0.5", "release");
			Assert.Equal(start, Cat);
			Assert.Equal("0/2", Text("TextMouseCount"));
			Do("tap ButtonCloseHowtoplay", "touch 900 960", "wait 0.4");
			Assert.Equal(GameState.Play, Game.State);
			Assert.Equal("2/2", Text("TextMouseCount"));
			NoExceptions();
		}

		[Fact]
		public void ForestStagesOneToThreeShowHowToPlayWithTimeStopped()
		{
			ToStage(1);
			Assert.NotNull(GameObject.Find("DialogHowToPlay"));
			Assert.Equal(GameState.HowToPlay, Game.State);
			Assert.Equal(0f, Time.timeScale);
			// The rocket stays put while time is stopped.
			var rocket = GameObject.Find("Rocket(Clone)").transform.position;
			Do("wait 1");
			Assert.Equal(rocket, GameObject.Find("Rocket(Clone)").transform.position);
			Do("tap ButtonCloseHowtoplay");
			Assert.Null(GameObject.Find("DialogHowToPlay"));
			Assert.Equal(1f, Time.timeScale);
			Do("touch 900 960", "wait 0.1");
			Assert.Equal(GameState.Play, Game.State);
			NoExceptions();
		}

		[Fact]
		public void ForestStageFourAndSnowStagesStartWithoutHowToPlay()
		{
			// Unlocks stage 4 of the forest and the snow field, so both can be chosen from the
			// map.
			PlayerPrefsManager.MaxEnableStageForest = 4;
			PlayerPrefsManager.ReleasedStageSnow = true;
			ToStage(4);
			Assert.Equal(GameState.Ready, Game.State);
			Assert.Null(GameObject.Find("DialogHowToPlay"));
			Do("tap ButtonPause", "tap ButtonMap", "wait 0.5", "tap ButtonSnow", "tap StageButton1", "tap ButtonStart", "wait 0.5");
			Assert.Equal(FieldStage.Snow, GameManager.Instance.PlayFieldStage);
			Assert.Equal("BackgroundSnow", Sprite("ImageBackground"));
			Assert.Equal(GameState.Ready, Game.State);
			Assert.Null(GameObject.Find("DialogHowToPlay"));
			Assert.Equal(1f, Time.timeScale);
			NoExceptions();
		}

		[Fact]
		public void RecordingCapturesTheStageWithLobi()
		{
			ToStage(1);
			// A new save has recording on, so the stage starts capturing at once.
			Assert.True(PlayerPrefsManager.RecState);
			Assert.True(Called("LobiRec.StartCapturing"));
			Assert.True(LobiRecBridge.IsCapturing);
			Do("tap ButtonCloseHowtoplay");
			Do(ClearStage);
			Assert.Equal("Goal", Application.loadedLevelName);
			Assert.True(Called("LobiRec.StopCapturing"));
			Assert.False(LobiRecBridge.IsCapturing);
			NoExceptions();
		}

		[Fact]
		public void RecordingOffOrUnsupportedPhoneCapturesNothing()
		{
			Start("FieldMap");
			// ButtonMovie turns recording off before the stage starts.
			Do("wait 0.1", "tap StageButton1", "tap ButtonMovie", "tap ButtonStart", "wait 0.5");
			Assert.False(PlayerPrefsManager.RecState);
			Assert.False(LobiRecBridge.IsCapturing);
			Do("tap ButtonCloseHowtoplay", "tap ButtonPause", "tap ButtonMap", "wait 0.5");
			// A phone that can't record gets no StartCapturing call, even with recording on.
			StandIn.LobiRecSupported = false;
			PlayerPrefsManager.RecState = true;
			Do("tap StageButton1", "tap ButtonStart", "wait 0.5");
			Assert.Equal("Game", Application.loadedLevelName);
			Assert.False(Called("StartCapturing"));
			NoExceptions();
		}

		[Fact]
		public void AirplaneComesRoundAndTheCameraFollowsTheCatWithinItsLimits()
		{
			PlayerPrefsManager.MaxEnableStageForest = 4;
			ToStage(4);
			var plane = GameObject.Find("Airplane(Clone)").transform;
			var camera = GameObject.Find("GameCamera").transform;
			var bottom = camera.position.y;
			Do("touch 900 960", "wait 0.4", "touch 100 960");
			var planeX = new List<float>();
			var cameraY = new List<float>();
			// At most 20 steps of 0.05 s; stops early once the stage leaves Play.
			for (int i = 0; i < 20 && Game.State == GameState.Play; i++)
			{
				Do("wait 0.05");
				planeX.Add(plane.position.x);
				cameraY.Add(camera.position.y);
				// The camera follows the cat's height, never below its starting height nor above
				// 8, within 0.25.
				Assert.InRange(camera.position.y - System.Math.Min(System.Math.Max(Cat.y, bottom), 8f), -0.25f, 0.25f);
			}
			Assert.True(Cat.y > 9);
			Assert.Equal(8f, cameraY.Max(), 1);
			Assert.Contains(cameraY, y => y > bottom + 1 && y < 7.5f);
			// A step of more than 5 to the right is the plane coming round to the other side; the
			// negative steps show it otherwise flies left.
			Assert.Contains(planeX.Zip(planeX.Skip(1), (a, b) => b - a), d => d > 5);
			Assert.Contains(planeX.Zip(planeX.Skip(1), (a, b) => b - a), d => d < 0);
			NoExceptions();
		}

		[Fact]
		public void RocketRisesAndComesRoundFromBelow()
		{
			ToStage(1, "tap ButtonCloseHowtoplay");
			var rocket = GameObject.Find("Rocket(Clone)").transform;
			var ys = new List<float>();
			for (int i = 0; i < 25; i++)
			{
				Do("wait 0.1");
				ys.Add(rocket.position.y);
			}
			var steps = ys.Zip(ys.Skip(1), (a, b) => b - a).ToList();
			// The rocket rises 0.5 each 0.1 s and drops by more than 10 just once, when it comes
			// round from below, so it ends lower than it began.
			Assert.Equal(1, steps.Count(d => d < -10));
			Assert.All(steps.Where(d => d > -10), d => Assert.Equal(0.5f, d, 2));
			Assert.True(ys.Last() < ys.First());
			NoExceptions();
		}
	}
}
