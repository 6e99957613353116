using UnityEngine;

namespace Nyancopter
{
	/// <summary>
	/// リリース状態.
	/// A development build counts as not released, so the snow field needs no share there.
	/// </summary>
	public static class ReleaseState
	{
		/// <summary>
		/// リリースビルドかどうか.
		/// </summary>
		/// <returns>リリースビルドならtrue、開発ビルドならfalse</returns>
		public static bool IsReleased()
		{
			return !Debug.isDebugBuild;
		}
	}
}
