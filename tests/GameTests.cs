using System.Linq;
using Nyancopter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
	public class GameTests : Play
	{
		readonly ITestOutputHelper o;
		public GameTests(ITestOutputHelper o) { this.o = o; }

		[Fact]
		public void Explore()
		{
			Start("FieldMap");
			o.WriteLine(Do("wait 0.1", "tap StageButton1", "tap ButtonStart", "wait 0.5"));
			o.WriteLine(Application.loadedLevelName);o.WriteLine(Screen());
			Do("tap ButtonCloseHowtoplay");
			o.WriteLine(Screen());
			Do("touch 900 960", "wait 0.4");
			o.WriteLine(Screen());
			foreach (var g in Host.Objects) o.WriteLine(g.name + " " + g.transform.position + " " + g.activeInHierarchy);
			Do("touch 100 960", "wait 0.05", "release", "wait 1.5");
			o.WriteLine(Screen());
			o.WriteLine(string.Join("\n", StandIn.Calls));
			o.WriteLine(string.Join("\n", StandIn.Logs));
		}
	}
}
