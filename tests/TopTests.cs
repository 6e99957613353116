/*
 * Checks that Start on the title shows the loading overlay, which blocks a second tap, and then
 * opens the field map with its stage buttons.
 */
using Nyancopter;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TopTests : Play
	{
		[Fact]
		public void StartGoesThroughLoadingToTheFieldMap()
		{
			Start();
			Do("wait 0.1", "tap ButtonStart");
			Assert.Contains("Loading(Clone)", Screen());
			Assert.Equal("nothing to tap: tap ButtonStart\n", Do("tap ButtonStart"));
			Do("wait 0.1");
			Assert.Equal("FieldMap", Application.loadedLevelName);
			Assert.Contains("StageButton1", Screen());
			NoExceptions();
		}
	}
}
