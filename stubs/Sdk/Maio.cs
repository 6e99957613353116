// Stand-in for the maio SDK (iOS only): no ad can be shown.
using UnityEngine;

/// <summary>
/// maio.
/// </summary>
public static class Maio
{
	public static bool CanShow()
	{
		return false;
	}

	public static void Show()
	{
		StandIn.Record ("Maio.Show");
	}
}
