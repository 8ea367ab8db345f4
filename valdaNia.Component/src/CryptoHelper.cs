using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

internal static class CryptoHelper
{
	private static SymmetricAlgorithm CreateMachineAlgorithm()
	{
		string machineGuid = MacroHost.GetInstance().GetAutomationHost().GetMachineId();
		byte[] hash = new byte[32];
		hash = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(machineGuid));
		byte[] siv = new byte[32];
		SymmetricAlgorithm algorithm = Rijndael.Create();
		algorithm.BlockSize = 256;
		algorithm.Padding = PaddingMode.Zeros;
		algorithm.Key = hash;
		algorithm.IV = siv;
		return algorithm;
	}

	private static RijndaelManaged CreatePasswordAlgorithm(string password)
	{
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		rijndaelManaged.BlockSize = 256;
		rijndaelManaged.Padding = PaddingMode.Zeros;
		string input = ((!string.IsNullOrEmpty(password)) ? (StringTable.GetString(-1313121945) + password) : StringTable.GetString(-1313121945));
		byte[] array2 = new byte[32];
		array2 = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(input));
		rijndaelManaged.Key = array2;
		byte[] iv = new byte[32];
		if (!string.IsNullOrEmpty(password))
		{
			iv = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(password));
			rijndaelManaged.IV = iv;
		}
		else
		{
			rijndaelManaged.GenerateIV();
		}
		return rijndaelManaged;
	}

	private static string DecryptHex(string input)
	{
		string machineGuid = MacroHost.GetInstance().GetAutomationHost().GetMachineId();
		int num = 64;
		input = input.ToLowerInvariant();
		ArrayList arrayList = new ArrayList();
		if (input.Length > num)
		{
			arrayList.Add(input.Substring(0, num));
			arrayList.Add(input.Substring(num, num));
			if (input.Length > 2 * num)
			{
				arrayList.Insert(1, input.Substring(2 * num));
			}
		}
		else
		{
			arrayList.Add(input);
		}
		char[] array = machineGuid.ToCharArray();
		string text = null;
		char[] array2 = array;
		foreach (char c in array2)
		{
			string text2 = string.Format(StringTable.GetString(-1313121932), Convert.ToInt32(c));
			while (text2.Length < 4)
			{
				text2 = StringTable.GetString(-1313121976) + text2;
			}
			char[] array3 = text2.ToCharArray();
			char[] array4 = new char[4];
			array4[0] = array3[2];
			array4[1] = array3[3];
			array4[2] = array3[0];
			array4[3] = array3[1];
			char[] array5 = array4;
			text += new string(array5);
		}
		if (text.Length < 64)
		{
			text = text.PadRight(64, '0');
		}
		else
		{
			text = text.Remove(num);
		}
		byte[] array6 = new byte[32];
		for (int i = 0; i < array6.Length; i++)
		{
			array6[i] = Convert.ToByte(text.Substring(2 * i, 2), 16);
		}
		int num2 = 0;
		string text3 = null;
		foreach (string item in arrayList)
		{
			if (string.IsNullOrEmpty(item))
			{
				continue;
			}
			byte[] array7 = new byte[32];
			for (int num3 = 0; num3 < 32; num3++)
			{
				array7[num3] = Convert.ToByte(item.Substring(2 * num3, 2), 16);
			}
			SymmetricAlgorithm symmetricAlgorithm = CreateMachineAlgorithm();
			symmetricAlgorithm.Key = array6;
			symmetricAlgorithm.Mode = CipherMode.ECB;
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, symmetricAlgorithm.CreateDecryptor(), CryptoStreamMode.Write);
			cryptoStream.Write(array7, 0, array7.Length);
			cryptoStream.Close();
			byte[] array8 = memoryStream.ToArray();
			if (arrayList.IndexOf(item) == 0)
			{
				num2 = Convert.ToInt32(array8[0]) / 2;
				byte[] array9 = new byte[28];
				Array.ConstrainedCopy(array8, 4, array9, 0, array9.Length);
				Array.Resize(ref array8, 28);
				Array.Copy(array9, array8, array9.Length);
			}
			text3 += Encoding.Unicode.GetString(array8);
		}
		text3 = text3.Trim('\0');
		if (text3.Length != num2)
		{
			throw new ScriptException(StringTable.GetString(-1313121984));
		}
		return text3;
	}

	private static string DecryptBase64(string input)
	{
		byte[] array = Convert.FromBase64String(input);
		if (array.Length < 64 || array.Length % 32 != 0)
		{
			throw new ScriptException(StringTable.GetString(-1313122012));
		}
		byte[] array2 = new byte[32];
		Array.ConstrainedCopy(array, 0, array2, 0, 32);
		byte[] array3 = new byte[array.Length - 32];
		Array.ConstrainedCopy(array, 32, array3, 0, array.Length - 32);
		SymmetricAlgorithm symmetricAlgorithm = CreateMachineAlgorithm();
		symmetricAlgorithm.IV = array2;
		MemoryStream memoryStream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(memoryStream, symmetricAlgorithm.CreateDecryptor(), CryptoStreamMode.Write);
		cryptoStream.Write(array3, 0, array3.Length);
		cryptoStream.Close();
		string text = Encoding.UTF8.GetString(memoryStream.ToArray()).Trim('\0');
		bool flag = false;
		Regex regex = new Regex(StringTable.GetString(-1313122066));
		if (regex.Match(text).Success)
		{
			int num = int.Parse(regex.Match(text).Result(StringTable.GetString(-1313122053)));
			text = Regex.Replace(text, StringTable.GetString(-1313122100), string.Empty);
			if (text.Length != num)
			{
				flag = true;
			}
		}
		else
		{
			flag = true;
		}
		if (flag)
		{
			throw new ScriptException(StringTable.GetString(-1313121984));
		}
		return text;
	}

	public static string Encrypt(string plainText)
	{
		if (string.IsNullOrEmpty(plainText))
		{
			return string.Empty;
		}
		string text = StringTable.GetString(-1313122081);
		string input = text.Replace(StringTable.GetString(-1313122130), plainText.Length.ToString()) + plainText;
		byte[] bytes = Encoding.UTF8.GetBytes(input);
		SymmetricAlgorithm symmetricAlgorithm = CreateMachineAlgorithm();
		symmetricAlgorithm.GenerateIV();
		MemoryStream memoryStream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(memoryStream, symmetricAlgorithm.CreateEncryptor(), CryptoStreamMode.Write);
		cryptoStream.Write(bytes, 0, bytes.Length);
		cryptoStream.Close();
		byte[] array = memoryStream.ToArray();
		byte[] array2 = new byte[array.Length + 32];
		symmetricAlgorithm.IV.CopyTo(array2, 0);
		array.CopyTo(array2, 32);
		return Convert.ToBase64String(array2);
	}

	public static string Decrypt(string encryptedText)
	{
		if (string.IsNullOrEmpty(encryptedText))
		{
			return string.Empty;
		}
		Regex regex = new Regex(StringTable.GetString(-1313122141));
		if (regex.Match(encryptedText).Success && encryptedText.Length >= 64)
		{
			return DecryptHex(encryptedText);
		}
		if (new Regex(StringTable.GetString(-1313122166)).Match(encryptedText).Success && encryptedText.Length % 4 == 0)
		{
			return DecryptBase64(encryptedText);
		}
		throw new ScriptException(StringTable.GetString(-1313122012));
	}

	public static void EncryptFile(string sourceFile, string destFile, bool isActive, string password)
	{
		bool usePassword = !string.IsNullOrEmpty(password);
		StreamReader streamReader = new StreamReader(sourceFile);
		byte[] array;
		try
		{
			array = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(streamReader.ReadToEnd()));
		}
		finally
		{
			((IDisposable)streamReader)?.Dispose();
		}
		FileStream fileStream = new FileStream(destFile, FileMode.Create);
		try
		{
			FileStream fileStream2 = new FileStream(sourceFile, FileMode.Open);
			try
			{
				SymmetricAlgorithm symmetricAlgorithm = CreatePasswordAlgorithm(password);
				CryptoStream cryptoStream = new CryptoStream(fileStream, symmetricAlgorithm.CreateEncryptor(), CryptoStreamMode.Write);
				fileStream.WriteByte(Convert.ToByte(usePassword));
				fileStream.WriteByte(Convert.ToByte(isActive));
				if (!usePassword)
				{
					fileStream.Write(symmetricAlgorithm.IV, 0, 32);
				}
				byte[] array2 = new byte[fileStream2.Length];
				fileStream2.Read(array2, 0, array2.Length);
				fileStream.Write(array, 0, array.Length);
				cryptoStream.Write(array2, 0, array2.Length);
				fileStream2.Close();
				fileStream.Flush();
				cryptoStream.Close();
				fileStream.Close();
			}
			finally
			{
				((IDisposable)fileStream2)?.Dispose();
			}
		}
		finally
		{
			((IDisposable)fileStream)?.Dispose();
		}
	}

	public static string DecryptStream(Stream srcStream, out bool isActive, string password)
	{
		bool flag = Convert.ToBoolean(srcStream.ReadByte());
		isActive = Convert.ToBoolean(srcStream.ReadByte());
		if (flag && string.IsNullOrEmpty(password))
		{
			throw new CryptographicException();
		}
		SymmetricAlgorithm symmetricAlgorithm = CreatePasswordAlgorithm((!flag) ? null : password);
		byte[] array;
		if (!flag)
		{
			array = new byte[32];
			srcStream.Read(array, 0, 32);
			symmetricAlgorithm.IV = array;
		}
		byte[] array2 = new byte[16];
		srcStream.Read(array2, 0, array2.Length);
		CryptoStream cryptoStream = new CryptoStream(srcStream, symmetricAlgorithm.CreateDecryptor(), CryptoStreamMode.Read);
		StreamReader streamReader = new StreamReader(cryptoStream);
		string text = streamReader.ReadToEnd();
		cryptoStream.Close();
		srcStream.Close();
		text = text.TrimEnd('\0');
		byte[] array3 = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
		if (!ByteArrayHelper.ArraysEqual(array2, array3))
		{
			throw new CryptographicException();
		}
		return text;
	}

	public static string GenerateRandomString(int size)
	{
		string text = StringTable.GetString(-1313122159);
		byte[] array = new byte[size];
		new RNGCryptoServiceProvider().GetBytes(array);
		char[] array2 = new char[size];
		int num = text.Length;
		for (int i = 0; i < size; i++)
		{
			array2[i] = text[array[i] % num];
		}
		return new string(array2);
	}

	public static string ProtectString(string plainText)
	{
		if (!string.IsNullOrWhiteSpace(plainText))
		{
			byte[] bytes = Encoding.UTF8.GetBytes(plainText);
			byte[] inArray = ProtectedData.Protect(bytes, Encoding.UTF8.GetBytes(StringTable.GetString(-1313121945)), DataProtectionScope.CurrentUser);
			return Convert.ToBase64String(inArray);
		}
		return string.Empty;
	}

	public static string UnprotectString(string protectedData)
	{
		if (!string.IsNullOrWhiteSpace(protectedData))
		{
			byte[] array = ProtectedData.Unprotect(Convert.FromBase64String(protectedData), Encoding.UTF8.GetBytes(StringTable.GetString(-1313121945)), DataProtectionScope.CurrentUser);
			return Encoding.UTF8.GetString(array);
		}
		return string.Empty;
	}
}
