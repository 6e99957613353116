using UnityEngine;
using System.Runtime.InteropServices;

namespace Belravio
{
	/// <summary>
	/// ネイティブのアラート表示.
	/// </summary>
	public static class Alert
	{
		/// <summary> プラグインクラスファイルのクラス名. </summary>
		private const string JavaClassName = "jp.co.belravio.alert.AlertPlugin";

		/// <summary>
		/// アラート表示.
		/// </summary>
		[DllImport("__Internal")]
		private static extern void _mgc_showAlert (string title, string message, string button, bool cancelable);

		/// <summary>
		/// アラート表示.
		/// </summary>
		/// <param name="title">タイトル. nullならタイトルなし.</param>
		/// <param name="message">メッセージ.</param>
		/// <param name="button">ボタンの文字.</param>
		/// <param name="cancelable">ボタン以外でも閉じられるか.</param>
		public static void Show (string title, string message, string button, bool cancelable)
		{
#if UNITY_EDITOR
			Debug.Log (message);
#elif UNITY_IOS
			_mgc_showAlert (title, message, button, cancelable);
#elif UNITY_ANDROID
			using (var cls = new AndroidJavaClass(JavaClassName)) {
				cls.CallStatic ("showAlert", title, message, button, cancelable);
			}
#endif
		}
	}
}
