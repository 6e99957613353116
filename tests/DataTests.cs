/*
 * Checks the saved progress kept by PlayerPrefsManager and the stage and star/coin data the game
 * loads: values written read back unchanged, a new save holds its starting values, the data format
 * survives encryption and decryption, and each of the 40 stages of the three fields holds a
 * start/goal, mice and ordered star goals.
 */
using System.Linq;
using Nyancopter;
using Xunit;

namespace Tests
{
	/// <summary>The saved progress and the stage and star/coin data that every job rests on.</summary>
	public class DataTests : Play
	{
		[Fact]
		public void SavedValuesReadBack()
		{
			// Forty entries, one per stage; the times 0, 1.25, …, 48.75 all differ, so an entry
			// read back from the wrong slot fails the comparison.
			var stars = Enumerable.Range(0, 40).Select(i => i % 4).ToArray();
			var times = Enumerable.Range(0, 40).Select(i => i * 1.25f).ToArray();
			PlayerPrefsManager.CountCoin = 12345;
			PlayerPrefsManager.SoundEnable = false;
			PlayerPrefsManager.LobiUID = "uid-ゆーざー";
			PlayerPrefsManager.CountStarSnow = stars;
			PlayerPrefsManager.BestTimeVolcano = times;
			// Zero must read back as zero, not as the starting count of one that a new save gives
			// each cat.
			PlayerPrefsManager.SetCountPossessionChar(3, 0);

			Assert.Equal(12345, PlayerPrefsManager.CountCoin);
			Assert.False(PlayerPrefsManager.SoundEnable);
			Assert.Equal("uid-ゆーざー", PlayerPrefsManager.LobiUID);
			Assert.Equal(stars, PlayerPrefsManager.CountStarSnow);
			Assert.Equal(times, PlayerPrefsManager.BestTimeVolcano);
			Assert.Equal(0, PlayerPrefsManager.GetCountPossessionChar(3));
			// A field never written reads as forty zeros.
			Assert.Equal(new int[40], PlayerPrefsManager.CountStarForest);
		}

		[Fact]
		public void NewSaveStartsWithSoundThreeStagesNoTimesAndOneOfEachCat()
		{
			Assert.True(PlayerPrefsManager.SoundEnable);
			Assert.Equal(new[] { 3, 3, 3 }, new[] { PlayerPrefsManager.MaxEnableStageForest, PlayerPrefsManager.MaxEnableStageSnow, PlayerPrefsManager.MaxEnableStageVolcano });
			// 999.99 is the time a stage has before it is ever cleared.
			Assert.All(PlayerPrefsManager.BestTimeSnow, t => Assert.Equal(999.99f, t));
			Assert.Equal(40, PlayerPrefsManager.BestTimeSnow.Length);
			Assert.All(Enumerable.Range(1, 5), id => Assert.Equal(1, PlayerPrefsManager.GetCountPossessionChar(id)));
			Assert.Equal(0, PlayerPrefsManager.CountCoin);
			Assert.Equal("", PlayerPrefsManager.LobiUID);
		}

		[Fact]
		public void DataFormatEncryptsAndDecryptsBack()
		{
			var stage = "{\"data\":[[0,0,3,0,0,0,0],[2,2,1,0,2,2,2]]}";
			var starCoin = "{\"time3\":5.0,\"time2\":8.0,\"time1\":15.0,\"coin3\":30,\"coin2\":20,\"coin1\":10}";
			Assert.Equal(stage, StageData.DecryptData(StageData.CryptData(stage)));
			Assert.Equal(starCoin, StarCoinData.DecryptData(StarCoinData.CryptData(starCoin)));
			// The encrypted bytes must differ from the plain text, so a format that only copied
			// the text would fail.
			Assert.NotEqual(stage, System.Text.Encoding.UTF8.GetString(StageData.CryptData(stage)));
			var bytes = System.Text.Encoding.UTF8.GetBytes(stage);
			Assert.Equal(bytes, AesCryptography.Decrypt(AesCryptography.Encrypt(bytes, "key", "iv"), "key", "iv"));
		}

		[Fact]
		public void EveryShippedStageLoadsWithAStartGoalAndMiceAndItsGoals()
		{
			foreach (var field in new[] { FieldStage.Forest, FieldStage.Snow, FieldStage.Volcano })
			{
				for (int n = 1; n <= 40; n++)
				{
					var cells = StageData.createFromJSON(field, n).data.SelectMany(row => row).ToList();
					Assert.Equal(1, cells.Count(c => c == (int)StageDataType.StartGoal));
					Assert.Contains((int)StageDataType.Mouse, cells);
					var goals = StarCoinData.CreateFromStage(field, n);
					// Fewer seconds and more coins earn more stars: time3 < time2 < time1 and
					// coin3 > coin2 > coin1; the message names the failing field and stage.
					Assert.True(goals.time3 < goals.time2 && goals.time2 < goals.time1, field + " " + n);
					Assert.True(goals.coin3 > goals.coin2 && goals.coin2 > goals.coin1, field + " " + n);
				}
			}
		}
	}
}
