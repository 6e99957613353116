/*
 * Wraps Unity PlayerPrefs so that both the entry name and the stored value are AES-encrypted and
 * Base64-encoded. Each setter turns its value into bytes, encrypts them with the fixed CryptKey
 * and CryptIV through AesCryptography, and saves the Base64 text with PlayerPrefs.SetString. Each
 * getter reverses those steps. Bools are stored as the ints 1 and 0. Arrays carry their element
 * count as a leading element.
 */
namespace Nyancopter
{
	using UnityEngine;
	using System;

	public static class CryptPlayerPrefs
	{
		/// <summary>
		/// AesCryptography.GetByteToken pads or cuts these strings to 32 and 16 bytes respectively.
		/// </summary>
		private const string CryptKey = "CRYPT_KEY_PLACEHOLDER";
		private const string CryptIV = "CRYPT_IV_PLACEHOLDER";

		public static void SetString(string key, string value)
		{
			byte[] encrypted = AesCryptography.Encrypt(System.Text.Encoding.UTF8.GetBytes(value), CryptKey, CryptIV);
			string encrypted64 = Convert.ToBase64String(encrypted);
			// Every type is saved as a string entry, so a value reads back correctly only through
			// the typed getter that matches its setter.
			PlayerPrefs.SetString(GetEncryptBase64Key(key), encrypted64);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			// The default is handed to PlayerPrefs and then compared, so a missing entry returns
			// defaultValue without any Base64 decoding.
			string value = PlayerPrefs.GetString(GetEncryptBase64Key(key), defaultValue);

			//if value equals defaultValue, it may be first get.
			if (value == defaultValue)
			{
				return defaultValue;
			}

			//decryption
			byte[] encrypted = Convert.FromBase64String(value);
			byte[] decrypted = AesCryptography.Decrypt(encrypted, CryptKey, CryptIV);
			// Trailing NUL characters are stripped from the decoded text.
			return System.Text.Encoding.UTF8.GetString(decrypted).TrimEnd('\0');
		}

		public static void SetInt(string key, int value)
		{
			// BitConverter yields 4 bytes in machine byte order, which PKCS7 pads to a single
			// 16-byte block.
			byte[] encrypted = AesCryptography.Encrypt(BitConverter.GetBytes(value), CryptKey, CryptIV);
			string encrypted64 = Convert.ToBase64String(encrypted);
			PlayerPrefs.SetString(GetEncryptBase64Key(key), encrypted64);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			// Without a default argument, PlayerPrefs returns an empty string for a missing entry,
			// and that selects defaultValue below.
			string value = PlayerPrefs.GetString(GetEncryptBase64Key(key));

			if (value == string.Empty)
			{
				return defaultValue;
			}

			//decryption
			byte[] encrypted = Convert.FromBase64String(value);
			byte[] decrypted = AesCryptography.Decrypt(encrypted, CryptKey, CryptIV);
			// Only the first 4 decrypted bytes are read, in machine byte order.
			int decryptedValue = BitConverter.ToInt32(decrypted, 0);
			return decryptedValue;
		}
		
		public static void SetFloat(string key, float value)
		{
			byte[] encrypted = AesCryptography.Encrypt(BitConverter.GetBytes(value), CryptKey, CryptIV);
			string encrypted64 = Convert.ToBase64String(encrypted);
			PlayerPrefs.SetString(GetEncryptBase64Key(key), encrypted64);
		}
		
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string value = PlayerPrefs.GetString(GetEncryptBase64Key(key));
			
			if (value == string.Empty)
			{
				return defaultValue;
			}
			
			//decryption
			byte[] encrypted = Convert.FromBase64String(value);
			byte[] decrypted = AesCryptography.Decrypt(encrypted, CryptKey, CryptIV);
			float decryptedValue = BitConverter.ToSingle(decrypted, 0);
			return decryptedValue;
		}
		
		public static void SetBool(string key, bool value)
		{
			int iValue = value ? 1 : 0;
			SetInt(key, iValue);
		}
		
		public static bool GetBool(string key, bool defaultValue = false)
		{
			int iValue = GetInt(key, defaultValue ? 1 : 0);
			// Any stored int other than 1 reads back as false.
			return iValue == 1;
		}

		public static void SetIntArray(string key, int[] value)
		{
			// Element 0 holds the count and the values follow, so {7, 9} becomes {2, 7, 9}, which
			// is 12 bytes before encryption.
			int[] dst_value = new int[value.Length + 1];
			Array.Copy(value, 0, dst_value, 1, value.Length);
			dst_value[0] = value.Length;
			
			byte[] dst_byte = new byte[dst_value.Length * 4];
			// Copies the raw int memory, 4 bytes per element, in machine byte order.
			Buffer.BlockCopy(dst_value, 0, dst_byte, 0, dst_byte.Length);
			
			//encryption
			byte[] encrypted = AesCryptography.Encrypt(dst_byte, CryptKey, CryptIV);
			string encrypted64 = Convert.ToBase64String(encrypted);
			PlayerPrefs.SetString(GetEncryptBase64Key(key), encrypted64);
		}

		public static int[] GetIntArray(string key, int defaultSize = 0, int defaultValue = 0)
		{

			string value = PlayerPrefs.GetString(GetEncryptBase64Key(key));
			
			if (value == string.Empty)
			{
				// A missing entry yields a new array of defaultSize elements, each set to
				// defaultValue.
				int[] defaultArray = new int[defaultSize];
				for(int i = 0; i < defaultArray.Length; i++)
				{
					defaultArray[i] = defaultValue;
				}
				
				return defaultArray;
			}
			
			//decryption
			byte[] encrypted = Convert.FromBase64String(value);
			byte[] decrypted = AesCryptography.Decrypt(encrypted, CryptKey, CryptIV);
			
			// Every 4-byte group is rebuilt as an int, including the leading count.
			int[] intArray = new int[decrypted.Length/4];
			
			int temp_length = 0;
			
			for(int i = 0; i < intArray.Length; i++)
			{
				byte[] temp_byte = new byte[4];
				
				for(int j = 0; j < 4; j++)
				{
					temp_byte[j] = decrypted[temp_length + j];
				}
				
				temp_length += 4;

				intArray[i] = BitConverter.ToInt32(temp_byte, 0);
			}
			
			// Element 0 is the stored count and the copy skips it, so {2, 7, 9} returns {7, 9}.
			int array_length = intArray[0];
			int[] result_array = new int[array_length];
			
			Array.Copy(intArray, 1, result_array, 0, result_array.Length);
			
			return result_array;
		}
		
		public static void SetFloatArray(string key, float[] value)
		{
			float[] dst_value = new float[value.Length + 1];
			Array.Copy(value, 0, dst_value, 1, value.Length);
			// The count is stored as a float, so length 3 is saved as 3.0f and cast back to int
			// when read.
			dst_value[0] = value.Length;
			
			byte[] dst_byte = new byte[dst_value.Length * 4];
			Buffer.BlockCopy(dst_value, 0, dst_byte, 0, dst_byte.Length);
			
			//encryption
			byte[] encrypted = AesCryptography.Encrypt(dst_byte, CryptKey, CryptIV);
			string encrypted64 = Convert.ToBase64String(encrypted);
			PlayerPrefs.SetString(GetEncryptBase64Key(key), encrypted64);
		}
		
		public static float[] GetFloatArray(string key, int defaultSize = 0, float defaultValue = 0)
		{
			
			string value = PlayerPrefs.GetString(GetEncryptBase64Key(key));
			
			if (value == string.Empty)
			{
				float[] defaultArray = new float[defaultSize];
				for(int i = 0; i < defaultArray.Length; i++)
				{
					defaultArray[i] = defaultValue;
				}
				
				return defaultArray;
			}
			
			//decryption
			byte[] encrypted = Convert.FromBase64String(value);
			byte[] decrypted = AesCryptography.Decrypt(encrypted, CryptKey, CryptIV);
			
			float[] floatArray = new float[decrypted.Length/4];
			
			int temp_length = 0;
			
			for(int i = 0; i < floatArray.Length; i++)
			{
				byte[] temp_byte = new byte[4];
				
				for(int j = 0; j < 4; j++)
				{
					temp_byte[j] = decrypted[temp_length + j];
				}
				
				temp_length += 4;
				floatArray[i] = BitConverter.ToSingle(temp_byte, 0);
			}
			
			int array_length = (int)floatArray[0];
			float[] result_array = new float[array_length];
			
			Array.Copy(floatArray, 1, result_array, 0, result_array.Length);
			
			return result_array;
		}
		
		public static void SetBoolArray(string key, bool[] value)
		{
			int[] temp_value = new int[value.Length];
			for(int i = 0; i < temp_value.Length; i++)
			{
				temp_value[i] = value[i] ? 1 : 0;
			}
			
			SetIntArray(key, temp_value);
		}
		
		public static bool[] GetBoolArray(string key, int defaultSize = 0, bool defaultValue = false)
		{
			// A default of true is passed on as 1, so a missing entry fills with true.
			int[] data = GetIntArray(key, defaultSize, defaultValue ? 1 : 0);
			
			bool[] boolArray = new bool[data.Length];
			
			for(int i = 0; i < boolArray.Length; i++)
			{
				boolArray[i] = data[i] == 1;
			}
			
			return boolArray;
		}
		
		
		/// <summary>
		/// Because the key and IV are fixed, the same name always encrypts to the same text and
		/// finds the same entry again; a 5-byte name becomes one 16-byte block, which is 24 Base64
		/// characters.
		/// </summary>
		private static string GetEncryptBase64Key(string key)
		{
			byte[] encrypted = AesCryptography.Encrypt(System.Text.Encoding.UTF8.GetBytes(key), CryptKey, CryptIV);
			string encrypted64 = Convert.ToBase64String(encrypted);
			return encrypted64;
		}
	}
}
