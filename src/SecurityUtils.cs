using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The saves' encoding: AES-CBC of the UTF-8 text with a fixed key and IV, as Base64. The same text
/// always gives the same output, so an encrypted UDID can be looked up on the server.
/// </summary>
public static class SecurityUtils
{
	static readonly byte[] _Key = Encoding.ASCII.GetBytes("k7Qm2xVr9TzL4pWc8NbH3sYd6FgJ1aEu");
	static readonly byte[] _IV = Encoding.ASCII.GetBytes("R5tK8wZq2MvX7cLp");

	public static string Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		using (ICryptoTransform encryptor = aes.CreateEncryptor(_Key, _IV))
		{
			byte[] plain = Encoding.UTF8.GetBytes(text);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	/// <summary>
	/// Throws (FormatException, CryptographicException) on text that Encrypt did not make.
	/// </summary>
	public static string Decrypt(string text)
	{
		using (Aes aes = Aes.Create())
		using (ICryptoTransform decryptor = aes.CreateDecryptor(_Key, _IV))
		{
			byte[] cipher = Convert.FromBase64String(text.Trim());
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
		}
	}
}
