/*
 * Loads one stage's time thresholds and coin amounts from an encrypted text resource. It uses its
 * own key and IV, but the same decrypt-then-JSON steps as the stage layout loader.
 */
using System;
using UnityEngine;
using LitJson;
using Belravio;

namespace Nyancopter
{
	public class StarCoinData
	{
		private const string CryptKey = "STARCOIN_AES_KEY_PLACEHOLDER____";
		private const string CryptIV = "STARCOIN_IV_PLCH";

		/// <summary>
		/// LitJson fills these public fields by matching them to JSON keys of the same name.
		/// </summary>
		public double time3;
		public double time2;
		public double time1;
		public int coin3;
		public int coin2;
		public int coin1;

		public static StarCoinData CreateFromStage(FieldStage fieldStage, int stageNumber)
        {
			// Example: stage number 5 gives "StarCoin/<enum name>/5", a Resources path given
			// without a file extension.
			var path = string.Format ("StarCoin/{0}/{1}",
				fieldStage.ToString (),
				stageNumber.ToString ());
			Log.D ("Star Condition file: {0}", path);
			var asset = Resources.Load (path) as TextAsset;
			var jsonString = DecryptData (asset.bytes);
			var data = JsonMapper.ToObject<StarCoinData> (jsonString);
			Resources.UnloadAsset (asset);
			return data;
        }

		/// <summary>
		/// 暗号化.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="data">Data.</param>
		public static byte[] CryptData(string data)
		{
			return AesCryptography.Encrypt (System.Text.Encoding.UTF8.GetBytes (data), CryptKey, CryptIV);
		}

		/// <summary>
		/// 複合化.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="data">Data.</param>
		public static string DecryptData(byte[] data)
		{
			var dec = AesCryptography.Decrypt (data, CryptKey, CryptIV);			
			// Trailing NUL characters are cut off, so the JSON parser gets only the text.
			return System.Text.Encoding.UTF8.GetString (dec).TrimEnd('\0');
		}
	}
}
