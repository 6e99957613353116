/*
 * Loads a stage layout from an encrypted text resource. The bytes are decrypted with this class's
 * key and IV, read as UTF-8 JSON, and mapped into a grid of integers. CryptData is the matching
 * encryption.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Belravio;

namespace Nyancopter
{
	public class StageData
	{
		private const string CryptKey = "STAGE_DATA_AES_KEY_PLACEHOLDER__";
		private const string CryptIV = "STAGE_IV_PLCHLDR";
				
		public List<List<int>> data;

		public static StageData createFromJSON(FieldStage fieldStage, int stageNumber)
		{
			var path = string.Format ("Stage/{0}/{1}",
				                 fieldStage.ToString (),
				                 stageNumber.ToString ());
			Log.D ("Stage file: {0}", path);
			// Resources.Load returns null for a missing path, so asset.bytes on the next line
			// would then throw.
			var asset = Resources.Load (path) as TextAsset;
			var jsonString = DecryptData (asset.bytes);
			var data = JsonMapper.ToObject<StageData> (jsonString);
			// Reverses only the outer list, so the file's last row becomes index 0; cells within
			// each row keep their order.
			data.data.Reverse ();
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
			return System.Text.Encoding.UTF8.GetString (dec).TrimEnd('\0');
		}
	}
}
