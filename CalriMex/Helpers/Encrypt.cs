/*
 * Encrypts and decrypts strings with TripleDES: EncryptKey returns Base64 text and DecryptKey
 * accepts it back. Both methods derive the same cipher key by hashing a fixed passphrase with MD5,
 * and both use ECB mode with PKCS7 padding. Only text produced by EncryptKey decrypts correctly.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CalriMex.Helpers
{
    public static class Encrypt
	{
		// TripleDES an Encrypt method
		public static String EncryptKey(this string cadena)
		{
			string key = "YOUR_ENCRYPTION_KEY"; // Llave secreta
			byte[] arrayKey;
			byte[] arrayToEncrypt = Encoding.UTF8.GetBytes(cadena);

			MD5CryptoServiceProvider md5CryptoService = new MD5CryptoServiceProvider();

			// MD5 yields 16 bytes, which TripleDES accepts as a two-part key.
			arrayKey = md5CryptoService.ComputeHash(Encoding.UTF8.GetBytes(key));
			md5CryptoService.Clear();

			var tripleDESCryptoService = new TripleDESCryptoServiceProvider();

			tripleDESCryptoService.Key = arrayKey;
			tripleDESCryptoService.Mode = CipherMode.ECB;
			tripleDESCryptoService.Padding = PaddingMode.PKCS7;

			var cryptoTransform = tripleDESCryptoService.CreateEncryptor();
			byte[] resArray = cryptoTransform.TransformFinalBlock(arrayToEncrypt, 0, arrayToEncrypt.Length);
			tripleDESCryptoService.Clear();

			// Base64 keeps the cipher bytes printable. PKCS7 pads the UTF-8 input to a multiple of
			// 8 bytes, so a 5-byte input gives 8 cipher bytes and 12 Base64 characters.
			return Convert.ToBase64String(resArray, 0, resArray.Length);
		}

		// TripleDES a Decrypt method
		public static String DecryptKey(string clave)
		{
			string key = "YOUR_ENCRYPTION_KEY"; // Llave secreta
			byte[] keyArray;
			// Input that is not valid Base64 throws a FormatException here, before any decryption
			// takes place.
			byte[] arrayToDecrypt = Convert.FromBase64String(clave);

			MD5CryptoServiceProvider md5CryptoService = new MD5CryptoServiceProvider();

			keyArray = md5CryptoService.ComputeHash(Encoding.UTF8.GetBytes(key));
			md5CryptoService.Clear();

			var tripleDESCryptoService = new TripleDESCryptoServiceProvider();

			tripleDESCryptoService.Key = keyArray;
			tripleDESCryptoService.Mode = CipherMode.ECB;
			tripleDESCryptoService.Padding = PaddingMode.PKCS7;

			var cryptoTransform = tripleDESCryptoService.CreateDecryptor();

			byte[] resArray = cryptoTransform.TransformFinalBlock(arrayToDecrypt, 0, arrayToDecrypt.Length);
			tripleDESCryptoService.Clear();
			return Encoding.UTF8.GetString(resArray);
		}
	}
}
