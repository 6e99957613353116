/*
 * Encrypts and decrypts byte arrays with Rijndael in CBC mode, using a 128-bit block, a 256-bit
 * key and PKCS7 padding. The string overloads first turn key and IV text into fixed-length byte
 * arrays with GetByteToken, then call the byte-array overloads. Encryption writes the input
 * through a CryptoStream into a memory buffer, and decryption reads plaintext out of a
 * CryptoStream laid over the ciphertext.
 */
namespace Nyancopter
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Security.Cryptography;
	using System.Text;

	public static class AesCryptography
	{
		/// <summary>
		/// In bits; a 128-bit block makes Rijndael behave as AES and fixes the IV at 16 bytes.
		/// </summary>
		private const int BlockSize = 128;	// key block size
		/// <summary>
		/// In bits, so the key is 32 bytes.
		/// </summary>
		private const int KeySize = 256;	// key size

		public static byte[] Encrypt(byte[] src, string key, string IV)
		{
			byte[] keyToken = GetByteToken(key, KeySize);
			byte[] IVToken = GetByteToken(IV, BlockSize);
			return Encrypt(src, keyToken, IVToken);
		}

		/// <summary>
		/// Encryption byte array
		/// </summary>
		public static byte[] Encrypt(byte[] src, byte[] key, byte[] IV)
		{
			using (var rmCrypto = new RijndaelManaged())
			{
				rmCrypto.Mode = CipherMode.CBC;
				rmCrypto.BlockSize = BlockSize;
				rmCrypto.KeySize = KeySize;
				rmCrypto.Padding = PaddingMode.PKCS7;
				
				var transform = rmCrypto.CreateEncryptor(key, IV);
				
				using (MemoryStream ms = new MemoryStream())
				{
					// Disposing the CryptoStream flushes the final padded block into ms, so
					// ToArray must run after this using block closes.
					using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
					{
						cs.Write(src, 0, src.Length);
					}
					
					// Output is the input rounded up to the next 16-byte multiple, so 4 bytes
					// become 16 and 16 bytes become 32.
					return ms.ToArray();
				}
			}
		}

		public static byte[] Decrypt(byte[] src, string key, string IV)
		{
			byte[] keyToken = GetByteToken(key, KeySize);
			byte[] IVToken = GetByteToken(IV, BlockSize);
			return Decrypt(src, keyToken, IVToken);
		}

		/// <summary>
		/// Decode byte array
		/// </summary>
		public static byte[] Decrypt(byte[] src, byte[] key, byte[] IV)
		{
			using (var rmCrypto = new RijndaelManaged())
			{
				rmCrypto.Mode = CipherMode.CBC;
				rmCrypto.BlockSize = BlockSize;
				rmCrypto.KeySize = KeySize;
				rmCrypto.Padding = PaddingMode.PKCS7;
				
				var transform = rmCrypto.CreateDecryptor(key, IV);
				
				// Plaintext is never longer than its ciphertext, so src.Length bytes is always
				// enough room.
				byte[] decrypt = new byte[src.Length];
				
				using (MemoryStream ms = new MemoryStream(src))
				{
					using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Read))
					{
						// Read may return fewer bytes than requested, so the loop keeps reading
						// until it gets 0, and the array is then trimmed to the bytes actually
						// produced.
						int length = 0, read;
						while ((read = cs.Read(decrypt, length, decrypt.Length - length)) > 0) length += read;
						Array.Resize(ref decrypt, length);
					}
				}
				
				return decrypt;
			}
		}
		
		/// <summary>
		/// Fits UTF-8 text to exactly bitSize/8 bytes; with 128 bits, "abc" becomes 61 62 63
		/// followed by 13 zero bytes, and longer text is cut at byte 16.
		/// </summary>
		public static byte[] GetByteToken(string token, int bitSize)
		{
			int buffer_size = bitSize / 8;

			byte[] bufferToken = System.Text.Encoding.UTF8.GetBytes(token);

			if (bufferToken.Length > buffer_size)
			{
				byte[] tokenByte = new byte[buffer_size];
				Array.Copy(bufferToken, tokenByte, buffer_size);
				return tokenByte;
			}
			else if(bufferToken.Length < buffer_size)
			{
				byte[] tokenByte = new byte[buffer_size];
				
				for(int i = 0; i < buffer_size; i++)
				{
					if(i < bufferToken.Length)
					{
						tokenByte[i] = bufferToken[i];
					}
					else
					{
						tokenByte[i] = 0;
					}
				}
				
				return tokenByte;
			}
			else
			{
				return bufferToken;
			}
		}
	}
}
