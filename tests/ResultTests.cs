using System.Linq;
using Nyancopter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
	public class ResultTests : Play
	{
		readonly ITestOutputHelper o;
		public ResultTests(ITestOutputHelper o) { this.o = o; }

		[Fact]
		public void Explore()
		{
			Start("FieldMap");
			Do("wait 0.1", "tap StageButton1", "tap ButtonStart", "wait 0.5", "tap ButtonCloseHowtoplay", "touch 900 960", "wait 0.4", "touch 100 960", "wait 0.05", "release", "wait 1.5");
			o.WriteLine(Screen());
			o.WriteLine(string.Join("\n", StandIn.Calls));
			o.WriteLine(string.Join("\n", StandIn.Logs));
			o.WriteLine("best " + PlayerPrefsManager.BestTimeForest[0] + " coin " + PlayerPrefsManager.CountCoin + " max " + PlayerPrefsManager.MaxEnableStageForest + " sum " + PlayerPrefsManager.SumStarForest + " goaltime " + GameManager.Instance.GoalTime);
		}

		[Fact]
		public void ExploreGoal()
		{
			Start("Goal");
			GameManager.Instance.PlayFieldStage = FieldStage.Forest;
			GameManager.Instance.PlayStageNumber = 5;
			GameManager.Instance.GoalTime = 6f;
			Do("wait 0.1");
			o.WriteLine(Screen());
			o.WriteLine(string.Join("\n", StandIn.Calls));
			o.WriteLine(string.Join("\n", StandIn.Logs));
		}
	}
}
