/*
 * Converts a string to Base64 text of its Rijndael-encrypted UTF-8 bytes and back, with one static
 * key and IV used in both directions. Public string methods wrap private byte methods, which hand
 * a transform to Trans. Each layer logs exceptions and returns null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class FixKeyEncryptor
{
	/// <summary>
	/// 32 bytes gives a 256-bit key; Encrypt and Decrypt share it and IV, so round trips match.
	/// </summary>
	private static byte[] Key = new byte[32];
	private static byte[] IV = new byte[16];

	public static string Encrypt(string unencrypted)
	{
		string result = null;
		try
		{
			result = Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(unencrypted)));
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
		return result;
	}

	private static byte[] Encrypt(byte[] buffer)
	{
		try
		{
			using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
			{
				return Trans(buffer, rijndaelManaged.CreateEncryptor(Key, IV));
			}
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
		return null;
	}

	public static string Decrypt(string encrypted)
	{
		string result = null;
		try
		{
			byte[] bytes = Decrypt(Convert.FromBase64String(encrypted));
			// A null from the byte-level Decrypt makes GetString throw, so result stays null.
			result = Encoding.UTF8.GetString(bytes);
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
		return result;
	}

	private static byte[] Decrypt(byte[] buffer)
	{
		try
		{
			using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
			{
				return Trans(buffer, rijndaelManaged.CreateDecryptor(Key, IV));
			}
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
		return null;
	}

	private static byte[] Trans(byte[] buffer, ICryptoTransform transform)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
			{
				// Leaving this using block flushes the final padded block into memoryStream, so
				// ToArray must come afterwards.
				cryptoStream.Write(buffer, 0, buffer.Length);
			}
			return memoryStream.ToArray();
		}
	}
}
