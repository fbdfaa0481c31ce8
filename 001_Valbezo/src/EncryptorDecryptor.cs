using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Reads the texts that the studio's servers send encrypted: the Base64 of the AES-CBC encryption
/// of a UTF-8 text, its 16-byte IV first. The key is the SHA-256 of the key text, by default the
/// build config variable valbezo.encryption.key.
/// </summary>
public class EncryptorDecryptor
{
	private static EncryptorDecryptor _instance = null;
	public static EncryptorDecryptor Instance
	{
		get
		{
			if (_instance == null)
				_instance = new EncryptorDecryptor();
			return _instance;
		}
	}

	/// <summary>
	/// Null when the text cannot be read.
	/// </summary>
	public string DecryptAndBase64(string text, string key = null)
	{
		try
		{
			byte[] data = Convert.FromBase64String(text);
			using (Aes aes = Aes.Create())
			{
				aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key ?? BuildConfigVariables.Instance.GetVariable("valbezo.encryption.key")));
				return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
			}
		}
		catch (Exception e)
		{
			ValbezoDebug.LogWarning("[EncryptorDecryptor] Could not decrypt: " + e.Message);
			return null;
		}
	}
}
