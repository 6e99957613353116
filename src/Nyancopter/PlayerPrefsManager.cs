/*
 * Gives typed static access to saved player data through CryptPlayerPrefs. Each property or method
 * maps one fixed string key to a bool, int, string or array value and supplies the default
 * returned when nothing is stored. Nothing is cached here, so every get reads the store and every
 * set writes to it. Per-field stars and best times are arrays of GameParam.MaxStageCount entries.
 * Star sums, unlocked stage counts and unlock flags are separate scalars that callers must keep
 * consistent with those arrays.
 */
using UnityEngine;

namespace Nyancopter
{
	/// <summary>
	/// プレイヤー設定
	/// </summary>
	public static class PlayerPrefsManager
	{
		/// <summary>
		/// These key strings identify the saved values. Changing any of them leaves existing saved
		/// data under the old key, where it is no longer read.
		/// </summary>
		private const string KeySoundEnable = "KeySoundEnbale";
		private const string KeyCountReviewDialog = "KeyCountReviewDialog";
		private const string KeyCountCoin = "KeyCountCoin";
		private const string KeyCountStarForest = "KeyCountStarForest";
		private const string KeyCountStarSnow = "KeyCountStarSnow";
		private const string KeyCountStarVolcano = "KeyCountStarVolcano";
		private const string KeySumStarForest = "KeySumStarForest";
		private const string KeySumStarSnow = "KeySumStarSnow";
		private const string KeySumStarVolcano = "KeySumStarVolcano";
		private const string KeyBestTimeForest = "KeyBestTimeForest";
		private const string KeyBestTimeSnow = "KeyBestTimeSnow";
		private const string KeyBestTimeVolcano = "KeyBestTimeVolcano";
		private const string KeyMaxEnableStageForest = "KeyMaxEnableStageForest";
		private const string KeyMaxEnableStageSnow = "KeyMaxEnableStageSnow";
		private const string KeyMaxEnableStageVolcano = "KeyMaxEnableStageVolcano";
		private const string KeyReleasedStageSnow = "KeyReleasedStageSnow";
		private const string KeyReleasedStageVolcano = "KeyReleasedStageVolcano";
		/// <summary>
		/// Prefix for per-character counts; the id is appended, so id 3 is stored under
		/// "KeyCountPossessionChar_3".
		/// </summary>
		private const string KeyPrefixCountPossessionChar = "KeyCountPossessionChar_";
		private const string KeyLobiUID = "KeyLobiUID";
		private const string KeyRecState = "KeyRecState";
		private const string KeyCountMovieAD = "KeyCountMovieAD";

		/// <summary>
		/// サウンドのオン/オフ
		/// </summary>
		public static bool SoundEnable
		{
			// Sound counts as on when nothing has been saved.
			get { return CryptPlayerPrefs.GetBool(KeySoundEnable, true); }
			set { CryptPlayerPrefs.SetBool(KeySoundEnable, value); }
		}

		/// <summary>
		/// レビューレート回数
		/// </summary>
		public static int CountReviewDialog
		{
			get { return CryptPlayerPrefs.GetInt(KeyCountReviewDialog, 0); }
			set { CryptPlayerPrefs.SetInt(KeyCountReviewDialog, value); }
		}

		/// <summary>
		/// 所持ネコミズ数
		/// </summary>
		public static int CountCoin
		{
			get { return CryptPlayerPrefs.GetInt(KeyCountCoin, 0); }
			set { CryptPlayerPrefs.SetInt(KeyCountCoin, value); }
		}

		/// <summary>
		/// ステージのスター獲得数(森)
		/// </summary>
		public static int[] CountStarForest
		{
			// With nothing stored, this returns GameParam.MaxStageCount zeros. Only the setter
			// writes in this class, so changing one stage means assigning a whole array back.
			get { return CryptPlayerPrefs.GetIntArray(KeyCountStarForest, GameParam.MaxStageCount, 0); }
			set { CryptPlayerPrefs.SetIntArray(KeyCountStarForest, value); }
		}

		/// <summary>
		/// ステージのスター獲得数(雪)
		/// </summary>
		public static int[] CountStarSnow
		{
			get { return CryptPlayerPrefs.GetIntArray(KeyCountStarSnow, GameParam.MaxStageCount, 0); }
			set { CryptPlayerPrefs.SetIntArray(KeyCountStarSnow, value); }
		}

		/// <summary>
		/// ステージのスター獲得数(火山)
		/// </summary>
		public static int[] CountStarVolcano
		{
			get { return CryptPlayerPrefs.GetIntArray(KeyCountStarVolcano, GameParam.MaxStageCount, 0); }
			set { CryptPlayerPrefs.SetIntArray(KeyCountStarVolcano, value); }
		}

		/// <summary>
		/// スター獲得数の合計(森)
		/// </summary>
		public static int SumStarForest
		{
			// This sum is stored on its own and not computed from CountStarForest.
			// GameManager.SendRanking adds the three sums to make the star ranking score.
			get { return CryptPlayerPrefs.GetInt(KeySumStarForest, 0); }
			set { CryptPlayerPrefs.SetInt(KeySumStarForest, value); }
		}

		/// <summary>
		/// スター獲得数の合計(雪)
		/// </summary>
		public static int SumStarSnow
		{
			get { return CryptPlayerPrefs.GetInt(KeySumStarSnow, 0); }
			set { CryptPlayerPrefs.SetInt(KeySumStarSnow, value); }
		}

		/// <summary>
		/// スター獲得数の合計(火山)
		/// </summary>
		public static int SumStarVolcano
		{
			get { return CryptPlayerPrefs.GetInt(KeySumStarVolcano, 0); }
			set { CryptPlayerPrefs.SetInt(KeySumStarVolcano, value); }
		}

		/// <summary>
		/// 最高タイム数(森)
		/// </summary>
		public static float[] BestTimeForest
		{
			// Stages with no saved time default to GameParam.MaxTimer, the same value GameManager
			// gives GoalTime in debug builds.
			get { return CryptPlayerPrefs.GetFloatArray(KeyBestTimeForest, GameParam.MaxStageCount, GameParam.MaxTimer); }
			set { CryptPlayerPrefs.SetFloatArray(KeyBestTimeForest, value); }
		}

		/// <summary>
		/// 最高タイム数(雪)
		/// </summary>
		public static float[] BestTimeSnow
		{
			get { return CryptPlayerPrefs.GetFloatArray(KeyBestTimeSnow, GameParam.MaxStageCount, GameParam.MaxTimer); }
			set { CryptPlayerPrefs.SetFloatArray(KeyBestTimeSnow, value); }
		}

		/// <summary>
		/// 最高タイム数(火山)
		/// </summary>
		public static float[] BestTimeVolcano
		{
			get { return CryptPlayerPrefs.GetFloatArray(KeyBestTimeVolcano, GameParam.MaxStageCount, GameParam.MaxTimer); }
			set { CryptPlayerPrefs.SetFloatArray(KeyBestTimeVolcano, value); }
		}

		/// <summary>
		/// 最大プレイ可能ステージ数(森)
		/// </summary>
		public static int MaxEnableStageForest
		{
			// Reads GameParam.DefaultMaxEnableStage until a value has been saved for this field.
			get { return CryptPlayerPrefs.GetInt(KeyMaxEnableStageForest, GameParam.DefaultMaxEnableStage); }
			set { CryptPlayerPrefs.SetInt(KeyMaxEnableStageForest, value); }
		}

		/// <summary>
		/// 最大プレイ可能ステージ数(雪)
		/// </summary>
		public static int MaxEnableStageSnow
		{
			get { return CryptPlayerPrefs.GetInt(KeyMaxEnableStageSnow, GameParam.DefaultMaxEnableStage); }
			set { CryptPlayerPrefs.SetInt(KeyMaxEnableStageSnow, value); }
		}

		/// <summary>
		/// 最大プレイ可能ステージ数(火山)
		/// </summary>
		public static int MaxEnableStageVolcano
		{
			get { return CryptPlayerPrefs.GetInt(KeyMaxEnableStageVolcano, GameParam.DefaultMaxEnableStage); }
			set { CryptPlayerPrefs.SetInt(KeyMaxEnableStageVolcano, value); }
		}

		/// <summary>
		/// 雪原ステージ解放フラグ
		/// </summary>
		public static bool ReleasedStageSnow
		{
			// The snow and volcano fields start locked, because this reads false while unset.
			get { return CryptPlayerPrefs.GetBool(KeyReleasedStageSnow, false); }
			set { CryptPlayerPrefs.SetBool(KeyReleasedStageSnow, value); }
		}

		/// <summary>
		/// 火山ステージ解放フラグ
		/// </summary>
		public static bool ReleasedStageVolcano
		{
			get { return CryptPlayerPrefs.GetBool(KeyReleasedStageVolcano, false); }
			set { CryptPlayerPrefs.SetBool(KeyReleasedStageVolcano, value); }
		}

		/// <summary>
		/// キャラクター所持数
		/// </summary>
		public static int GetCountPossessionChar(int id)
		{
			string key = string.Format("{0}{1}", KeyPrefixCountPossessionChar, id);
			// Ids never saved start at GameParam.CountInitCharactor. CharacterSelect treats a 0
			// from here as not owned and opens the shop, except for id 1, whose count it never
			// reads.
			return CryptPlayerPrefs.GetInt(key, GameParam.CountInitCharactor);
		}
		/// <summary>
		/// キャラクター所持数
		/// </summary>
		public static void SetCountPossessionChar(int id, int value)
		{
			string key = string.Format("{0}{1}", KeyPrefixCountPossessionChar, id);
			CryptPlayerPrefs.SetInt(key, value);
		}

		/// <summary>
		/// LobiのユーザーID
		/// </summary>
		public static string LobiUID
		{
			// Stays empty until a Lobi callback in GameManager saves a uid. DialogCampaign uses at
			// most the first five characters.
			get { return CryptPlayerPrefs.GetString(KeyLobiUID, string.Empty); }
			set { CryptPlayerPrefs.SetString(KeyLobiUID, value); }
		}

		/// <summary>
		/// ステージ開始時に撮影するかどうか
		/// </summary>
		public static bool RecState
		{
			// Recording at stage start counts as on when nothing has been saved.
			get { return CryptPlayerPrefs.GetBool(KeyRecState, true); }
			set { CryptPlayerPrefs.SetBool(KeyRecState, value); }
		}

		/// <summary>
		/// 動画広告を表示したカウント数
		/// </summary>
		public static int CountMovieAD
		{
			// Starts at 0; nothing in this class resets it.
			get { return CryptPlayerPrefs.GetInt(KeyCountMovieAD, 0); }
			set { CryptPlayerPrefs.SetInt(KeyCountMovieAD, value); }
		}
	}

}
