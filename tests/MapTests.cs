using System.Linq;
using Nyancopter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class MapTests : Play
	{
		[Fact]
		public void Explore()
		{
			Start("FieldMap");
			Do("wait 0.1");
			System.IO.File.WriteAllText("/tmp/mt/map.txt", Screen() + "\n" + string.Join("\n", StandIn.Calls) + "\n" + string.Join("\n", StandIn.Logs));
			Do("tap StageButton1", "wait 0.1");
			System.IO.File.WriteAllText("/tmp/mt/dialog.txt", Screen());
			Start("Shop"); Do("wait 0.1");
			System.IO.File.WriteAllText("/tmp/mt/shop.txt", Screen());
		}
	}
}
