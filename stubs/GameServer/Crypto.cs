// Stand-in for the game's server: the value and answer encryption (Rijndael-128 CBC, zero padding, UTF-8 key/iv, Base64) and the CRC32 request key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public class Crypto
	{
		readonly byte[] key;
		readonly byte[] iv;

		public Crypto(string keyText, string ivText)
		{
			key = keyText == null ? null : Encoding.UTF8.GetBytes(keyText);
			iv = ivText == null ? null : Encoding.UTF8.GetBytes(ivText);
			if (key == null || (key.Length != 16 && key.Length != 24 && key.Length != 32))
				throw new ArgumentException("GAME_CRYPT_KEY must be set to a 16, 24 or 32 byte value");
			if (iv == null || iv.Length != 16)
				throw new ArgumentException("GAME_CRYPT_IV must be set to a 16 byte value");
		}

		Aes Create()
		{
			var aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.Zeros;
			aes.Key = key;
			aes.IV = iv;
			return aes;
		}

		public string Encrypt(string text)
		{
			using (var aes = Create())
			{
				byte[] data = Encoding.UTF8.GetBytes(text);
				return Convert.ToBase64String(aes.EncryptCbc(data, iv, PaddingMode.Zeros));
			}
		}

		public string Decrypt(string base64)
		{
			if (string.IsNullOrEmpty(base64))
				return string.Empty;
			using (var aes = Create())
			{
				byte[] data = Convert.FromBase64String(base64.Replace(' ', '+'));
				return Encoding.UTF8.GetString(aes.DecryptCbc(data, iv, PaddingMode.Zeros)).TrimEnd('\0');
			}
		}

		static uint[] table;

		public static uint Crc32(byte[] data)
		{
			if (table == null)
			{
				var t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				table = t;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data)
				crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		// The client's AppNet.MakeKey: every param but "key" (and "hkey"), names sorted with List<string>.Sort(),
		// joined as name=value with no separator, ASCII bytes, CRC32 as upper-case hex (big-endian bytes).
		public static string MakeKey(Dictionary<string, string> param)
		{
			var keys = new List<string>(param.Keys);
			keys.Remove("key");
			// login/auth adds its cheat report "hkey" after the key is made (AppNet.StartAuth)
			keys.Remove("hkey");
			keys.Sort();
			var sb = new StringBuilder();
			foreach (string k in keys)
				sb.Append(k).Append('=').Append(param[k]);
			return Crc32(Encoding.ASCII.GetBytes(sb.ToString())).ToString("X8");
		}
	}
}
