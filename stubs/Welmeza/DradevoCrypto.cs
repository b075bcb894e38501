// Stand-in for the publisher's platform SDK (not its code): DradevoCrypto.AESEncrypt, which the game
// uses to hide the account number in links to the publisher's pages (global namespace: the game
// names it without `using Welmeza`). Real AES-256-CBC: the key is the SHA-256 of the key text (the
// SDK's client secret unless one is given), a random IV goes in front of the cipher text, and the
// whole is Base64.
using System;
using System.Security.Cryptography;
using System.Text;
using Welmeza;

public static class DradevoCrypto
{
	public static string AESEncrypt(string plainText)
	{
		return AESEncrypt(plainText, DradevoInfoSettings.ClientSecretKey);
	}

	public static string AESEncrypt(string plainText, string key)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key ?? string.Empty));
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? string.Empty), aes.IV, PaddingMode.PKCS7);
			byte[] result = new byte[aes.IV.Length + cipher.Length];
			Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
			Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
			return Convert.ToBase64String(result);
		}
	}
}
