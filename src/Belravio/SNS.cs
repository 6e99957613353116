using UnityEngine;
using System.Runtime.InteropServices;

namespace Belravio
{
	/// <summary>
	/// SNSへの投稿処理.
	/// </summary>
	public class SNS : MonoBehaviour
	{
		/// <summary> プラグインクラスファイルのクラス名. </summary>
		private const string JavaClassName = "jp.co.belravio.sns.SNSPlugin";

		/// <summary>
		/// ツイッター投稿.
		/// </summary>
		/// <param name="message">投稿文章. <= 104文字.</param>
		/// <param name="url">URL.</param>
		[DllImport("__Internal")]
		private static extern void _mgc_postTwitter (string message, string url);

		/// <summary>
		/// Facebook投稿.
		/// </summary>
		/// <param name="message">LinkのQuote.</param>
		/// <param name="url">URL.</param>
		[DllImport("__Internal")]
		private static extern void _mgc_postFacebook (string message, string url);

		/// <summary>
		/// 結果を受け取るコールバック関数.
		/// </summary>
		/// <value>The complete action.</value>
		private System.Action<SNSResult> CompleteAction { get; set; }

		/// <summary>
		/// ツイッター投稿.
		/// </summary>
		/// <param name="message">投稿文章. <= 104文字.</param>
		/// <param name="url">URL.</param>
		/// <param name="completeAction">Complete action.</param>
		public static void PostTwitter (string message, string url, System.Action<SNSResult> completeAction = null)
		{
			CreateCallbackObject (completeAction);

#if UNITY_EDITOR

#elif UNITY_IOS
			_mgc_postTwitter (message, url);
#elif UNITY_ANDROID
			using (var cls = new AndroidJavaClass(JavaClassName)) {
				cls.CallStatic ("postTwitter", message, url);
			}
#endif
		}

		/// <summary>
		/// Facebook投稿.
		/// </summary>
		/// <param name="message">LinkのQuote.</param>
		/// <param name="url">URL.</param>
		/// <param name="completeAction">Complete action.</param>
		public static void PostFacebook (string message, string url, System.Action<SNSResult> completeAction = null)
		{
			CreateCallbackObject (completeAction);

#if UNITY_EDITOR
			
#elif UNITY_IOS
			_mgc_postFacebook (message, url);
#elif UNITY_ANDROID
			using (var cls = new AndroidJavaClass(JavaClassName)) {
				cls.CallStatic ("postFacebook", url);
			}
#endif
		}

		/// <summary>
		/// 結果受け取り用オブジェクトを生成する.
		/// </summary>
		/// <param name="completeAction">Complete action.</param>
		private static void CreateCallbackObject (System.Action<SNSResult> completeAction)
		{
			var go = new GameObject ("BelravioSNSCallBack");
			var sns = go.AddComponent<SNS> ();
			sns.CompleteAction = completeAction;
		}

		/// <summary>
		/// 投稿終了後、ネイティブ側からのコールバック処理.
		/// </summary>
		/// <param name="result">Result.</param>
		private void CompletePost (string result)
		{
			if (CompleteAction != null) {
				if ("0".Equals (result)) {
					CompleteAction (SNSResult.Done);
				} else if ("1".Equals (result)) {
					CompleteAction (SNSResult.Cancelled);
				} else if ("2".Equals (result)) {
					CompleteAction (SNSResult.NotAccount);
				} else if ("3".Equals (result)) {
					CompleteAction (SNSResult.NoIntentApp);
				}
			}

			UnityEngine.Object.Destroy (gameObject);
		}
	}
}
