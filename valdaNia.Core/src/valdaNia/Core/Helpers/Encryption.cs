using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.Text.RegularExpressions;
using valdaNia.Core.Logic;
using System.Windows.Forms;
using valdaNia.Core.Exceptions;
using Microsoft.Win32;
using valdaNia.Properties;

namespace valdaNia.Core.Helpers
{
	public static class Encryption
	{
		private static Regex s_chiperTextPattern = new Regex(@"^[0-9a-zA-Z\+/=]{1,}$"); // used to validate base64 cipher text
		private static Regex s_encPasswordRegex = new Regex(@"^[0-9a-fA-F]+$"); // the legacy key stream: hex text, 64 characters per part
		private static Regex s_cryptDataRegex = new Regex(@"^(\d+):"); // the "{length}:" header EncryptString_* puts in front of the text

		private static readonly string s_lengthHeaderTemplate = "{length}:";
		private static readonly string s_lengthToken = "{length}";

		#region Internal members and types

		private static SymmetricAlgorithm GetAES_v1(string master)
		{
			string password = master ?? MacroManager.Instance.Player.EncryptionPassword;
			if (string.IsNullOrEmpty(password))
			{
				return null;
			}

			byte[] key = new byte[32];
			byte[] iv = new byte[32];

			using (SHA256Managed providerSha256 = new SHA256Managed())
			{
				key = providerSha256.ComputeHash(Encoding.UTF8.GetBytes(password));
			}

			Rijndael algorithm = Rijndael.Create();
			algorithm.BlockSize = 256;
			algorithm.Padding = PaddingMode.Zeros;
			algorithm.Key = key;
			algorithm.IV = iv;

			return algorithm;
		}

		private static SymmetricAlgorithm GetAES_v2(string master)
		{
			string password = master ?? MacroManager.Instance.Player.EncryptionPassword;
			if (string.IsNullOrEmpty(password))
			{
				return null;
			}

			byte[] key = new byte[32];
			byte[] iv = new byte[16];

			using (SHA256 hSHA = new SHA256Cng())
			{
				key = hSHA.ComputeHash(Encoding.UTF8.GetBytes(password));
			}

			Aes algorithm = Aes.Create();
			algorithm.BlockSize = 128;
			algorithm.Padding = PaddingMode.Zeros;
			algorithm.Key = key;
			algorithm.IV = iv;

			return algorithm;
		}

		private static SymmetricAlgorithm GetAES_v3(string passwd)
		{
			SymmetricAlgorithm algorithm = new RijndaelManaged();
			algorithm.BlockSize = 256;
			algorithm.Padding = PaddingMode.Zeros;

			// The key is derived from the fixed prefix, followed by the password if one is given
			string original = string.IsNullOrEmpty(passwd)
				? @"4564CEB5F65818A1827A4F6E3E0ED5AB49AA9601356B3A35AE465303969C6F84"
				: @"4564CEB5F65818A1827A4F6E3E0ED5AB49AA9601356B3A35AE465303969C6F84" + passwd;

			byte[] key = new byte[32];
			key = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(original));

			algorithm.Key = key;
			byte[] initVector = new byte[32];

			if (!string.IsNullOrEmpty(passwd))
			{
				initVector = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(passwd));
				algorithm.IV = initVector;
			}
			else
			{
				algorithm.GenerateIV();
			}

			return algorithm;
		}

		private static SymmetricAlgorithm GetAES_v4(string passwd)
		{

			// The key is derived from the fixed prefix, followed by the password if one is given
			string original = string.IsNullOrEmpty(passwd)
				? @"77AB21FABD05EC676F1E9E656FF15F3E2070BC4FA43333BE80BFC6014218E9DC"
				: @"77AB21FABD05EC676F1E9E656FF15F3E2070BC4FA43333BE80BFC6014218E9DC" + passwd;

			byte[] key = new byte[256];
			key = new SHA256Cng().ComputeHash(Encoding.UTF8.GetBytes(original));

			byte[] initVector = new byte[16]; // IV length has to match BlockSize

			Aes algorithm = Aes.Create();
			algorithm.BlockSize = 128;
			algorithm.Padding = PaddingMode.Zeros;
			algorithm.Key = key;

			if (!string.IsNullOrEmpty(passwd))
			{
				int num = Encoding.UTF8.GetByteCount(passwd);
				Array.Copy(Encoding.UTF8.GetBytes(passwd), initVector, Math.Min(num, 16));

				algorithm.IV = initVector;
			}
			else
			{
				algorithm.GenerateIV();
			}

			return algorithm;
		}


		/// <summary>
		/// Decodes a password stored in the legacy key stream format
		/// </summary>
		private static string CreateKeyStream(string passwd, string master)
		{
			char[] chars;
			string strKeyStream = null;
			master = master ?? MacroManager.Instance.Player.EncryptionPassword;
			int hashPartLength = 64;

			// Split the cipher into parts of 64 hex characters
			passwd = passwd.ToLowerInvariant();
			ArrayList hashes = new ArrayList();
			if (passwd.Length > hashPartLength)
			{
				hashes.Add(passwd.Substring(0, hashPartLength));
				hashes.Add(passwd.Substring(hashPartLength, hashPartLength));
				if (passwd.Length > (2 * hashPartLength))
				{
					hashes.Insert(1, passwd.Substring(2 * hashPartLength));
				}
			}
			else
			{
				hashes.Add(passwd);
			}

			// Make a hex representation of the encryption password with the bytes of each char swapped

			int i;
			char[] encpasswd = master.ToCharArray();
			foreach (char c in encpasswd)
			{
				string hex = string.Format("{0:x4}", Convert.ToInt32(c));   // format decimal as hex

				while (hex.Length < 4) hex = "0" + hex;	// pad with leading zero's

				chars = hex.ToCharArray();

				char[] chars2 = new char[]	{	// reverse
						chars[2],
						chars[3],
						chars[0],
						chars[1]
					};

				strKeyStream = strKeyStream + new string(chars2);
			}

			// Pad or cut the representation to 64 hex characters

			if (strKeyStream.Length < 64)
			{
				strKeyStream = strKeyStream.PadRight(64, '0');
			}
			else
			{
				strKeyStream = strKeyStream.Remove(hashPartLength);
			}

			// Make key bytearray

			byte[] key = new byte[32];
			for (i = 0; i < key.Length; i++)
			{
				key[i] = Convert.ToByte(strKeyStream.Substring(2 * i, 2), 16);
			}

			int length = 0;
			string strPlain = null;

			// For each part
			foreach (string hashPart in hashes)
			{
				if (!string.IsNullOrEmpty(hashPart))
				{
					// Turn this part in to a bytearray
					byte[] bdata = new byte[32];

					for (int j = 0; j < 32; j++)
					{
						bdata[j] = Convert.ToByte(hashPart.Substring(2 * j, 2), 16);
					}

					// Setup a AES crypt able to decrypt the part using the encryptionpassword as key

					SymmetricAlgorithm aes = GetAES_v1(master);

					aes.Key = key;
					aes.Mode = CipherMode.ECB;

					MemoryStream encryptedStream = new MemoryStream();
					CryptoStream encoding = new CryptoStream(encryptedStream, aes.CreateDecryptor(), CryptoStreamMode.Write);
					encoding.Write(bdata, 0, bdata.Length);
					encoding.Close();
					byte[] encryptedByte = encryptedStream.ToArray();

					if (hashes.IndexOf(hashPart) == 0)
					{
						length = Convert.ToInt32(encryptedByte[0]) / 2;

						byte[] temp = new byte[28];
						Array.ConstrainedCopy(encryptedByte, 4, temp, 0, temp.Length);
						Array.Resize(ref encryptedByte, 28);
						Array.Copy(temp, encryptedByte, temp.Length);
					}

					strPlain += Encoding.Unicode.GetString(encryptedByte);
				}
			}

			// Trim the combined result
			strPlain = strPlain.Trim('\0');
			if (strPlain.Length != length)
			{
				throw new BadParameterException(Resources.UNKNOWN_FORMAT);
			}

			return strPlain;
		}

		private static string DecryptString_vs2(byte[] cipher, string master)
		{
			// message is a concatenation of 32 bytes IV and message
			byte[] initVector = new byte[32];
			Array.ConstrainedCopy(cipher, 0, initVector, 0, 32);
			byte[] encryptedCipher = new byte[cipher.Length - 32];
			Array.ConstrainedCopy(cipher, 32, encryptedCipher, 0, cipher.Length - 32);

			SymmetricAlgorithm algorithm = GetAES_v1(master);
			if (algorithm == null)
			{
				return null;
			}

			algorithm.IV = initVector;

			MemoryStream decryptedStream = new MemoryStream();
			CryptoStream decoding = new CryptoStream(decryptedStream, algorithm.CreateDecryptor(), CryptoStreamMode.Write);
			decoding.Write(encryptedCipher, 0, encryptedCipher.Length);
			decoding.Close();
			string plainText = Encoding.UTF8.GetString(decryptedStream.ToArray());

			// trim trailing zero bytes
			plainText = plainText.Trim('\0');

			// check the length header
			bool bBadDecrypt = false;
			Match match = s_cryptDataRegex.Match(plainText);
			if (match.Success)
			{
				// expected length
				int lengthExpected = int.Parse(match.Result("$1"));
				plainText = s_cryptDataRegex.Replace(plainText, string.Empty, 1);

				if (plainText.Length != lengthExpected)
					bBadDecrypt = true;
			}
			else
			{
				bBadDecrypt = true;
			}

			if (bBadDecrypt)
				return null;

			return plainText;
		}



		private static string DecryptString_v3(byte[] cipher, string master)
		{
			// message is a concatenation of 16 bytes IV and message
			byte[] initVector = new byte[16]; // IV length has to match BlockSize
			Array.ConstrainedCopy(cipher, 0, initVector, 0, 16);
			byte[] encryptedCipher = new byte[cipher.Length - 16];
			Array.ConstrainedCopy(cipher, 16, encryptedCipher, 0, cipher.Length - 16);

			SymmetricAlgorithm algorithm = GetAES_v2(master);
			if (algorithm == null)
			{
				return null;
			}

			algorithm.IV = initVector;

			MemoryStream decryptedStream = new MemoryStream();
			CryptoStream decoding = new CryptoStream(decryptedStream, algorithm.CreateDecryptor(), CryptoStreamMode.Write);
			decoding.Write(encryptedCipher, 0, encryptedCipher.Length);
			decoding.Close();
			string plainText = Encoding.UTF8.GetString(decryptedStream.ToArray());

			// trim trailing zero bytes
			plainText = plainText.Trim('\0');

			// check the length header
			bool bBadDecrypt = false;
			Match match = s_cryptDataRegex.Match(plainText);
			if (match.Success)
			{
				// expected length
				int lengthExpected = int.Parse(match.Result("$1"));
				plainText = s_cryptDataRegex.Replace(plainText, string.Empty, 1);

				if (plainText.Length != lengthExpected)
					bBadDecrypt = true;
			}
			else
			{
				bBadDecrypt = true;
			}

			if (bBadDecrypt)
				return null;

			return plainText;
		}

		private static string EncryptString_vs2(string plainText, string master)
		{
			// prefix the message with its length
			string data = s_lengthHeaderTemplate.Replace(s_lengthToken, plainText.Length.ToString()) + plainText;

			byte[] inputBytes = Encoding.UTF8.GetBytes(data);
			SymmetricAlgorithm algorithm = GetAES_v1(master);
			if (algorithm == null)
			{
				return string.Empty;
			}
			algorithm.GenerateIV();

			// transform from bytes to the cipher
			MemoryStream encryptedStream = new MemoryStream();
			CryptoStream encoding = new CryptoStream(encryptedStream, algorithm.CreateEncryptor(), CryptoStreamMode.Write);
			encoding.Write(inputBytes, 0, inputBytes.Length);
			encoding.Close();
			byte[] encryptedBytes = encryptedStream.ToArray();

			// concatenate IV + encrypted
			byte[] result = new byte[encryptedBytes.Length + 32]; // IV length for a block size of 256 bits
			algorithm.IV.CopyTo(result, 0);
			encryptedBytes.CopyTo(result, 32);

			return Convert.ToBase64String(result);
		}

		private static string EncryptString_v3(string plainText, string master)
		{
			// prefix the message with its length
			string data = s_lengthHeaderTemplate.Replace(s_lengthToken, plainText.Length.ToString()) + plainText;

			// Make a byte-representation of message to encrypt
			byte[] inputBytes = Encoding.UTF8.GetBytes(data);

			// Use crypto provider to make key and set other things
			SymmetricAlgorithm algorithm = GetAES_v2(master);
			if (algorithm == null)
			{
				return string.Empty;
			}
			algorithm.GenerateIV();

			// Encrypt message
			MemoryStream encryptedStream = new MemoryStream();
			CryptoStream encoding = new CryptoStream(encryptedStream, algorithm.CreateEncryptor(), CryptoStreamMode.Write);
			encoding.Write(inputBytes, 0, inputBytes.Length);
			encoding.Close();
			byte[] encryptedBytes = encryptedStream.ToArray();

			// concatenate IV + encrypted
			byte[] result = new byte[encryptedBytes.Length + 16]; // IV length for a block size of 128 bits
			algorithm.IV.CopyTo(result, 0);
			encryptedBytes.CopyTo(result, 16);

			return Convert.ToBase64String(result);
		}

		private static void EncryptFile_v3(string macroFilePath, string securedFilePath, bool bHideMacro, string password)
		{
			byte[] MacroHash;
			using (StreamReader rd = new StreamReader(macroFilePath))
			{
				MacroHash = new SHA256Cng().ComputeHash(Encoding.UTF8.GetBytes(rd.ReadToEnd()));
			}

			using (FileStream outMacro = new FileStream(securedFilePath, FileMode.Create))
			using (FileStream inMacro = new FileStream(macroFilePath, FileMode.Open))
			{
				SymmetricAlgorithm algorithm = GetAES_v4(password);
				CryptoStream encOut2 = new CryptoStream(outMacro, algorithm.CreateEncryptor(), CryptoStreamMode.Write);

				byte flag = Convert.ToByte(!string.IsNullOrEmpty(password));
				flag |= (byte)(Convert.ToByte(bHideMacro) << 1);
				outMacro.WriteByte(Convert.ToByte(flag | 0x80));
				if (string.IsNullOrEmpty(password))
				{
					outMacro.Write(algorithm.IV, 0, 16);
				}

				byte[] input = new byte[inMacro.Length];
				inMacro.Read(input, 0, input.Length);

				outMacro.Write(MacroHash, 0, MacroHash.Length);
				encOut2.Write(input, 0, input.Length);

				inMacro.Close();
				outMacro.Flush();
				encOut2.Close();
				outMacro.Close();
			}
		}

		private static void EncryptFile_vs2(string macroFilePath, string securedFilePath, bool bHideMacro, string password)
		{
			byte[] MacroMD5;
			using (StreamReader rd = new StreamReader(macroFilePath))
			{
				MacroMD5 = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(rd.ReadToEnd()));
			}

			using (FileStream outMacro = new FileStream(securedFilePath, FileMode.Create))
			using (FileStream inMacro = new FileStream(macroFilePath, FileMode.Open))
			{
				SymmetricAlgorithm algorithm = GetAES_v3(password);
				CryptoStream encOut2 = new CryptoStream(outMacro, algorithm.CreateEncryptor(), CryptoStreamMode.Write);

				outMacro.WriteByte(Convert.ToByte(!string.IsNullOrEmpty(password)));
				outMacro.WriteByte(Convert.ToByte(bHideMacro));

				// only save a random IV if the macro is not secured with a password. otherwise the IV is derived
				// from the password itself.
				if (string.IsNullOrEmpty(password))
				{
					outMacro.Write(algorithm.IV, 0, 32);
				}

				byte[] input = new byte[inMacro.Length];
				inMacro.Read(input, 0, input.Length);

				outMacro.Write(MacroMD5, 0, MacroMD5.Length);
				encOut2.Write(input, 0, input.Length);

				inMacro.Close();
				outMacro.Flush();
				encOut2.Close();
				outMacro.Close();
			}
		}


		private static string DecryptStream_vs2(Stream encIn, out bool hideMacro, string password)
		{
			bool passProtected;

			byte flags = (byte)encIn.ReadByte();
			passProtected = Convert.ToBoolean(flags & 0x01);
			hideMacro = Convert.ToBoolean(flags & 0x02);

			if (passProtected)
			{
				if (string.IsNullOrEmpty(password))
				{
					throw new CryptographicException();
				}
			}

			SymmetricAlgorithm algorithm = GetAES_v4(passProtected ? password : null);

			// the IV is stored in the file only if the macro is not secured with a password
			if (!passProtected)
			{
				byte[] IV = new byte[16];
				encIn.Read(IV, 0, 16);
				algorithm.IV = IV;
			}

			byte[] storedHash = new byte[32]; // SHA-256 hash of the macro
			encIn.Read(storedHash, 0, storedHash.Length);

			// from stream to cypher
			CryptoStream decoding = new CryptoStream(encIn, algorithm.CreateDecryptor(), CryptoStreamMode.Read);

			string strPlain = new StreamReader(decoding).ReadToEnd();
			decoding.Close();
			encIn.Close();

			strPlain = strPlain.TrimEnd('\0');

			byte[] hashCalc = new SHA256Cng().ComputeHash(Encoding.UTF8.GetBytes(strPlain));
			if (!storedHash.SequenceEqual(hashCalc))
			{
				throw new CryptographicException();
			}

			return strPlain;
		}


		private static string DecryptStream_v3(Stream encIn, out bool hideMacro, string password)
		{
			bool passProtected;

			passProtected = Convert.ToBoolean(encIn.ReadByte());
			hideMacro = Convert.ToBoolean(encIn.ReadByte());

			if (passProtected)
			{
				if (string.IsNullOrEmpty(password))
				{
					throw new CryptographicException();
				}
			}

			SymmetricAlgorithm algorithm = GetAES_v3(passProtected ? password : null);

			// the IV is stored in the file only if the macro is not secured with a password
			if (!passProtected)
			{
				byte[] IV = new byte[32];
				encIn.Read(IV, 0, 32);
				algorithm.IV = IV;
			}

			byte[] storedHash = new byte[16]; // MD5 hash of the macro
			encIn.Read(storedHash, 0, storedHash.Length);

			// from stream to cypher
			CryptoStream decoding = new CryptoStream(encIn, algorithm.CreateDecryptor(), CryptoStreamMode.Read);

			string strPlain = new StreamReader(decoding).ReadToEnd();
			decoding.Close();
			encIn.Close();

			strPlain = strPlain.TrimEnd('\0');

			byte[] MD5Calc = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strPlain));
			if (!storedHash.SequenceEqual(MD5Calc))
			{
				throw new CryptographicException();
			}

			return strPlain;
		}

		#endregion

		/// <summary>
		/// Determines if the data represents a base64-encoded crypto-text
		/// </summary>
		public static bool IsEncrypted(string cipher)
		{
			if (string.IsNullOrEmpty(cipher))
			{
				return false;
			}

			if (s_chiperTextPattern.Match(cipher).Success)
			{
				// base64 length is a multiple of 4, the cipher must be at least 44 characters long
				if (cipher.Length % 4 == 0)
				{
					return (cipher.Length >= 44);
				}
			}

			return false;
		}

		/// <summary>
		/// Encrypts password in native format
		/// </summary>
		public static string EncryptPassword(string clearText, bool useAes = true, string master = null)
		{
			if (string.IsNullOrEmpty(clearText))
			{
				return string.Empty;
			}

			if (useAes)
			{
				return Encryption.EncryptString_v3(clearText, master);
			}
			else
			{
				return Encryption.EncryptString_vs2(clearText, master);
			}
		}

		/// <summary>
		/// Decrypts password in native format
		/// </summary>
		public static string DecryptPassword(string cipherMessage, string master = null)
		{
			if (string.IsNullOrEmpty(cipherMessage))
			{
				return string.Empty;
			}

			if (s_encPasswordRegex.Match(cipherMessage).Success && cipherMessage.Length >= 64)
			{
				return CreateKeyStream(cipherMessage, master);
			}
			else if (Encryption.IsEncrypted(cipherMessage))
			{
				string strPlain = null;
				byte[] encMessage = Convert.FromBase64String(cipherMessage);
				if (encMessage.Length % 16 != 0)
					throw new BadParameterException(Resources.UNKNOWN_FORMAT);

				int nAESblocks1 = encMessage.Length / 32;
				int nAESblocks3 = encMessage.Length / 16;
				if (encMessage.Length % 32 == 0 && nAESblocks1 >= 2)
					strPlain = Encryption.DecryptString_vs2(encMessage, master); // first try version 2

				if (strPlain == null && nAESblocks3 >= 2)
					strPlain = Encryption.DecryptString_v3(encMessage, master); // then try version 3

				if (strPlain != null)
					return strPlain;
			}

			throw new BadParameterException(Resources.UNKNOWN_FORMAT);
		}

		/// <summary>
		/// Encrypts a file
		/// </summary>
		public static void EncryptToFile(string inputFile, string outputFile, bool hide, string password = null)
		{
			EncryptFile_v3(inputFile, outputFile, hide, password);
		}

		/// <summary>
		/// Decrypts a file stream
		/// </summary>
		public static string DecryptFile(Stream cipher, out bool hide, string password = null)
		{
			int flags = cipher.ReadByte();
			cipher.Seek(0, SeekOrigin.Begin);
			if (Convert.ToBoolean(flags & 0x80)) // version 2
				return DecryptStream_vs2(cipher, out hide, password);
			else
				return DecryptStream_v3(cipher, out hide, password);
		}

		/// <summary>
		/// Create randomized string to secure macro from anybody snooping without knowing password or key.
		/// </summary>
		public static string CreateRandomPassword(int length)
		{
			string chars = "0123456789-_ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
			byte[] data = new byte[length];
			new RNGCryptoServiceProvider().GetBytes(data);
			char[] result = new char[length];
			int charsLength = chars.Length;
			for (int i = 0; i < length; i++)
			{
				result[i] = chars[data[i] % charsLength];
			}
			return new string(result);
		}

		public static string Protect(string clear)
		{
			if (!string.IsNullOrWhiteSpace(clear))
			{
				try
				{
					byte[] passwordByteArray = ProtectedData.Protect(Encoding.UTF8.GetBytes(clear), null, DataProtectionScope.CurrentUser);
					return Convert.ToBase64String(passwordByteArray);
				}
				catch (Exception) { ; }
			}
			return string.Empty;
		}

		public static string Unprotect(string encrypted)
		{
			if (!string.IsNullOrWhiteSpace(encrypted))
			{
				// Decrypt a password from the given node to unprotected.
				byte[] arrpw = ProtectedData.Unprotect(Convert.FromBase64String(encrypted), null, DataProtectionScope.CurrentUser);
				return Encoding.UTF8.GetString(arrpw);
			}
			return string.Empty;
		}

	}
}
