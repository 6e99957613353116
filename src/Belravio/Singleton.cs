using UnityEngine;

namespace Belravio
{
	/// <summary>
	/// Monobehaviourのシングルトン.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		/// <summary> シーンを跨いで存在し続けるか. </summary>
		public bool Persistent = false;
		protected static T instance = null;

		/// <summary>
		/// インスタンスを取得する.
		/// </summary>
		/// <value>The instance.</value>
		public static T Instance {
			get {
				// インスタンスがない場合
				if (instance == null) {
					// Lazily looks up the first active object of type T in the loaded scenes; a
					// null result is not cached, so each later access searches again.
					instance = (T)FindObjectOfType (typeof(T));
					// シーン上に存在しない場合.
					if (instance == null) {
						Log.E ("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// 初期化処理.
		/// </summary>
		protected void Awake ()
		{
			// A second copy destroys itself, so Setup runs only on the surviving instance.
			if (this != Instance) {
				// インスタンスが既に存在する場合は、自身のゲームオブジェクトを削除.
				Destroy (gameObject);
				return;
			}

			// シーンを跨いで存在し続ける場合.
			if (Persistent) {
				DontDestroyOnLoad (gameObject);
			}

			// 派生クラスでオーバーライドして使用.
			Setup ();
		}

		/// <summary>
		/// 派生クラスでオーバーライドして使用する初期化処理.
		/// </summary>
		protected virtual void Setup ()
		{
		}
	}
}
