/*
 * Plays music and sound effects by clip name through two AudioSources made in Setup: a looping one
 * for BGM and a non-looping one for effects. Setup also starts two coroutines that load fixed
 * lists of clips from Resources into name-keyed dictionaries. A name requested before its load
 * finishes, or one missing from the lists, is loaded synchronously on the spot and cached. Both
 * play methods return at once while PlayerPrefsManager.SoundEnable is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Nyancopter
{
	/// <summary>
	/// サウンドマネージャー
	/// </summary>
	public class SoundManager : Belravio.Singleton<SoundManager>
	{
		private AudioSource sourceBGM;
		private AudioSource sourceSE;
		private Dictionary<string, AudioClip> dicBGM;
		private Dictionary<string, AudioClip> dicSE;

		/// <summary>
		/// セットアップ
		/// </summary>
		protected override void Setup()
		{
			this.sourceBGM = this.gameObject.AddComponent<AudioSource>();
			this.sourceBGM.playOnAwake = false;
			this.sourceBGM.loop = true;
			this.sourceSE = this.gameObject.AddComponent<AudioSource>();
			this.sourceSE.playOnAwake = false;
			this.sourceSE.loop = false;

			this.dicBGM = new Dictionary<string, AudioClip>();
			this.dicSE = new Dictionary<string, AudioClip>();

			StartCoroutine(LoadAllBGM());
			StartCoroutine(LoadAllSE());
		}

		/// <summary>
		/// BGMを再生する
		/// </summary>
		/// <param name="name">ファイル名</param>
		public void PlayBGM(string name)
		{
			if (!PlayerPrefsManager.SoundEnable)
			{
				return;
			}

			if (!this.dicBGM.ContainsKey(name))
			{
				Belravio.Log.W("SoundManager: " + name + " not found!");
				AddDictionaryBGM(name);
			}

			AudioClip nextBGM = this.dicBGM[name];
			// Requesting the clip that is already set returns without a restart, so calling
			// PlayBGM on every scene keeps the music running uninterrupted.
			if (this.sourceBGM.clip == nextBGM)
			{
				return;
			}
			this.sourceBGM.Stop();
			this.sourceBGM.clip = nextBGM;
			this.sourceBGM.Play();
		}

		/// <summary>
		/// BGMを停止する
		/// </summary>
		public void StopBGM()
		{
			this.sourceBGM.Stop();
			// Clearing the clip means the next PlayBGM with the same name starts over, because the
			// equality check in PlayBGM no longer matches.
			this.sourceBGM.clip = null;
		}

		/// <summary>
		/// SEを再生する
		/// </summary>
		/// <param name="name">ファイル名</param>
		/// <param name="completePlay">再生終了のイベントリスナー</param>
		public void PlaySE(string name, System.Action completePlay = null)
		{
			if (!PlayerPrefsManager.SoundEnable)
			{
				return;
			}

			if (!this.dicSE.ContainsKey(name))
			{
				Belravio.Log.W("SoundManager: " + name + " not found!");
				AddDictionarySE(name);
			}

			AudioClip se = this.dicSE[name];
			// PlayOneShot lets several effects overlap on the single SE source without cutting one
			// another off.
			this.sourceSE.PlayOneShot(se);
			if (completePlay != null)
			{
				// The callback waits the clip's length in scaled game time through WaitForSeconds,
				// so a timeScale of 0 holds it back even while the sound plays.
				StartCoroutine(PlaySECoroutine(se.length, completePlay));
			}
		}

		#region Private Methods

		private static IEnumerator PlaySECoroutine(float length, System.Action completePlay)
		{
			yield return new WaitForSeconds(length);
			completePlay();
		}

		// 音源を一括ロードする
		// はじめに全てのファイル名でまとめて音源を読み込む（時間がかかる）
		private IEnumerator LoadAllBGM()
		{
			string[] BGM = {
				"bgm_field_forest",
				"bgm_field_snow",
				"bgm_field_volcano",
				"bgm_game_1",
				"bgm_game_2",
				"bgm_game_3",
				"bgm_game_4",
				"bgm_game_5",
				"bgm_others"
			};
			foreach (string bgm in BGM)
			{
				ResourceRequest request = Resources.LoadAsync("Sounds/BGM/" + bgm);
				// Polls once per frame until the asynchronous load ends.
				while (!request.isDone)
				{
					yield return null;
				}
				// The as-cast stores null if the asset is not an AudioClip. This write replaces
				// any entry the synchronous fallback already cached under the same name.
				this.dicBGM[bgm] = request.asset as AudioClip;
			}
		}

		private IEnumerator LoadAllSE()
		{
			string[] SE = {
				"se_game_failure",
				"se_game_noise",
				"se_get_all_mouse",
				"se_get_mouse",
				"se_result_failure",
				"se_result_success",
				"se_select_button",
				"se_select_gamestart"
			};
			foreach (string se in SE)
			{
				ResourceRequest request = Resources.LoadAsync("Sounds/SE/" + se);
				while (!request.isDone)
				{
					yield return null;
				}
				this.dicSE[se] = request.asset as AudioClip;
			}
		}


		// 未登録の音源名だった場合は即時ロードし登録
		private void AddDictionaryBGM(string bgm)
		{
			this.dicBGM[bgm] = Resources.Load("Sounds/BGM/" + bgm) as AudioClip;
		}

		// 未登録の音源名だった場合は即時ロードし登録
		private void AddDictionarySE(string se)
		{
			this.dicSE[se] = Resources.Load("Sounds/SE/" + se) as AudioClip;
		}

		#endregion Private Methods
	}
}
