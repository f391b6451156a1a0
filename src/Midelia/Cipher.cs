/*
 * Wraps Triple DES in CBC mode for byte arrays and Base64 strings, and adds an uppercase hex MD5
 * helper. Both ciphers share the same key and IV. Encryption uses PKCS7 padding, while decryption
 * falls back to the zero-padding cipher when the first attempt throws.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Text;

namespace Midelia
{
	public class Cipher
	{
		private TripleDES cipher;
		private TripleDES secondaryCipher;

		public Cipher (string key, string iv)
		{
			cipher = TripleDES.Create();
			// Triple DES needs a 16- or 24-byte key and an 8-byte IV, and ASCII gives one byte per
			// character, so the strings need 16 or 24 and 8 characters, or the setter throws.
			cipher.Key = Encoding.ASCII.GetBytes(key);
			cipher.IV = Encoding.ASCII.GetBytes(iv);
			cipher.Mode = CipherMode.CBC;
			cipher.Padding = PaddingMode.PKCS7;

			secondaryCipher = TripleDES.Create();
			secondaryCipher.Key = cipher.Key;
			secondaryCipher.IV = cipher.IV;
			secondaryCipher.Mode = CipherMode.CBC;
			secondaryCipher.Padding = PaddingMode.Zeros;
		}

		public string encodeString(string source) {
			byte[] bytesSource = encode(Encoding.UTF8.GetBytes(source));

			return Convert.ToBase64String(bytesSource);
		}

		// byte
		public byte[] encode(byte[] src) {
			return encode(src, 0, src.Length);
		}

		public byte[] encode(byte[] src, int offset, int lenth) {
		
			ICryptoTransform transform = cipher.CreateEncryptor();
			
			return transform.TransformFinalBlock(src, offset, lenth);
		}

		// string
		public string decodeString(string source) {
			byte[] bytesSource = decode(Convert.FromBase64String(source));	
			
			return Encoding.UTF8.GetString(bytesSource);
		}

		public byte[] decode(byte[] src) {

			return decode(src, 0, src.Length);			
		}
		
		public byte[] decode(byte[] src, int offset, int lenth) {
			ICryptoTransform transform = cipher.CreateDecryptor();

			try {
				return transform.TransformFinalBlock(src, offset, lenth);
			}
			catch {
				Debug.Log("trying old cipher");
				transform = secondaryCipher.CreateDecryptor();
				// If this second attempt also throws, the exception reaches the caller.
				return transform.TransformFinalBlock(src, offset, lenth);
			}
		}

		public static string md5(string str) {

			MD5 md5 = MD5.Create();
			byte[] bytes = Encoding.UTF8.GetBytes(str);
			
			byte[] hashBytes = md5.ComputeHash(bytes);
			StringBuilder sb = new StringBuilder();
			
			for (int i = 0; i < hashBytes.Length; ++i) {
				// X2 writes each of the 16 hash bytes as two uppercase hex digits, giving 32
				// characters.
				sb.Append(hashBytes[i].ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
