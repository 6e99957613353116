using System.Linq;
using Nyancopter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class TitleTests : Play
	{
		[Fact]
		public void Explore()
		{
			Start();
			Do("wait 0.1");
			System.IO.File.WriteAllText("/tmp/tt/top.txt", Screen() + "\n" + string.Join("\n", StandIn.Calls) + "\n" + string.Join("\n", StandIn.Logs));
		}
	}
}
