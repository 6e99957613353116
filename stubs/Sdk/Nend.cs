// Stand-in for the nend SDK (NendUnityPlugin.AD): a banner that only keeps whether it shows.
using UnityEngine;

namespace NendUnityPlugin.AD
{
	/// <summary>
	/// The nend banner.
	/// </summary>
	public class NendAdBanner : MonoBehaviour
	{
		/// <summary>Whether the banner shows.</summary>
		public bool IsShown { get; private set; } = true;

		public void Show()
		{
			StandIn.Record ("NendAdBanner.Show");
			IsShown = true;
		}

		public void Hide()
		{
			StandIn.Record ("NendAdBanner.Hide");
			IsShown = false;
		}
	}
}
