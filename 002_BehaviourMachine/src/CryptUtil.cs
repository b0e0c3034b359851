/*
 * Encrypts and decrypts strings with Rijndael and signs them with HMAC-SHA256, both under a
 * 32-byte key derived from the device UUID. The key is computed once and cached in a static field
 * shared by all instances. Dispose and the finalizer clear that cache, so the next use recomputes
 * it. The caller must set iv before encrypting or decrypting.
 */
using UnityEngine;

using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public class CryptUtil : IDisposable
{
	const int KEYLENGTH = 32;

	public byte[] iv = null;

	static byte[] _keyCached = null;

	byte[] key {
		get {
			if (_keyCached != null && _keyCached.Length > 0) {
				return _keyCached;
			}

			byte[] uuidKey = new byte[KEYLENGTH];

			using (MD5 md5 = MD5.Create ()) {
				byte[] hashSeed = Encoding.UTF8.GetBytes (UuIdManager.instance.uuid);
				hashSeed = md5.ComputeHash (hashSeed);

				// The MD5 of the UUID text gives 16 bytes, and one pass appends the MD5 of those
				// bytes to reach 32. The loop therefore runs once, and the copy below takes
				// exactly KEYLENGTH bytes.
				while (hashSeed.Length < KEYLENGTH) {
					byte[] nextHash = md5.ComputeHash (hashSeed);

					byte[] tmp = new byte[hashSeed.Length + nextHash.Length];

					Array.Copy (hashSeed, tmp, hashSeed.Length);
					Array.Copy (nextHash, 0, tmp, hashSeed.Length, nextHash.Length);

					hashSeed = tmp;
				}

				if (hashSeed.Length < KEYLENGTH) {
					Array.Copy (hashSeed, uuidKey, hashSeed.Length);
				} else {
					Array.Copy (hashSeed, uuidKey, uuidKey.Length);
				}
			}

			_keyCached = uuidKey;

			return uuidKey;
		}
	}

	~CryptUtil ()
	{
		_keyCached = null;

		if (iv != null)
			iv = null;
	}

	public void Dispose ()
	{
		_keyCached = null;

		if (iv != null)
			iv = null;
	}

	public string decrypt (string raw)
	{
		byte[] rawBytes = System.Convert.FromBase64String (raw);

		return decrypt (rawBytes);
	}

	public string decrypt (byte[] raw)
	{
		byte[] encText = raw;

		string decoded = null;

		using (RijndaelManaged rm = new RijndaelManaged ()) {	
			// RijndaelManaged defaults to a 128-bit block in CBC mode with PKCS7 padding. iv must
			// therefore be 16 bytes, and the 32-byte key selects 256-bit keys.
			rm.Key = key;
			rm.IV = iv;

			ICryptoTransform rmTransform = rm.CreateDecryptor (rm.Key, rm.IV);

			using (MemoryStream msDecrypt = new MemoryStream (encText)) {
				using (CryptoStream csDecrypt = new CryptoStream (msDecrypt, rmTransform, CryptoStreamMode.Read)) {
					using (StreamReader srDecrypt = new StreamReader (csDecrypt)) {
						decoded = srDecrypt.ReadToEnd ();
					}
				}
			}
		}

		return decoded;
	}

	public string encrypt (string raw)
	{
		string encrypted = null;

		using (RijndaelManaged rm = new RijndaelManaged ()) {
			rm.Key = key; 
			rm.IV = iv;

			ICryptoTransform rmTransform = rm.CreateEncryptor (rm.Key, rm.IV);

			using (MemoryStream msEncrytpt = new MemoryStream ()) {
				using (CryptoStream csEncrypt = new CryptoStream (msEncrytpt, rmTransform, CryptoStreamMode.Write)) {

					// Disposing the writer closes the crypto stream, which writes the final padded
					// block. The buffer is read only after this block ends, and
					// MemoryStream.ToArray still works once the stream is closed.
					using (StreamWriter swEncrypt = new StreamWriter (csEncrypt)) {
						swEncrypt.Write (raw);
					}

					encrypted = System.Convert.ToBase64String (msEncrytpt.ToArray ());
				}
			}
		}
		return encrypted;
	}

	public string generateHmacSha256Sign (string raw)
	{
		byte[] rawBytes = Encoding.UTF8.GetBytes (raw);

		string result = null;

		using (HMACSHA256 hmacSha256 = new HMACSHA256 (key)) {
			result = System.Convert.ToBase64String (hmacSha256.ComputeHash (rawBytes));
		}

		return result;
	}

	public bool validateSignatures (string target, string original)
	{
		string signature = generateHmacSha256Sign (target);

		return validateStrings (signature, original);
	}

	public bool validateStrings (string target, string original)
	{
		// Ordinal comparison matches the two Base64 strings character by character, with no
		// culture rules.
		StringComparer sc = StringComparer.Ordinal;

		return sc.Compare (target, original) == 0;
	}

	public override string ToString ()
	{
		StringBuilder sb = new StringBuilder ("<Class CryptUtil>:\n");

		sb.Append (string.Format ("key = {0}\n", System.Convert.ToBase64String (key)));
		sb.Append (string.Format ("iv = {0}", System.Convert.ToBase64String (iv)));

		return sb.ToString ();
	}
}
