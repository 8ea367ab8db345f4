/*
 * Encrypts and decrypts short secret strings, such as passwords, with a Rijndael engine keyed from
 * the player's encryption password. For non-empty input, EncryptMessage emits Base64 holding a
 * random 32-byte IV followed by the cipher text of a length-tagged message. DecryptMessage
 * inspects its input and routes it to DecryptFractions for long strings containing characters from
 * 0x80 to 0xFF, or to DecryptBase64 for Base64 text; anything else raises BadParameterException.
 * Both paths build their engine through CreateCryptEngine, so they depend on
 * MacroManager.Instance.Player.EncryptionPassword.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Logic;
using valdaNia.Utils;

namespace valdaNia.Engine.Helpers
{
    public static class Encryption
    {
        public static class Constants
        {
            public const string MsgBadMasterPassword = @"Wrong master password";
            public const string MsgInvalidEncryptedData = @"Cannot decrypt password. Wrong Encryption mode?";

            /// <summary>
            /// Rijndael block size in bits, so each block and the IV are 32 bytes, matching
            /// EncryptionVectorSize.
            /// </summary>
            public const int EncryptionBlockSize = 256;
            public const int EncryptionVectorSize = 32;
        }

        private static SymmetricAlgorithm CreateCryptEngine()
        {
            var password = MacroManager.Instance.Player.EncryptionPassword;

            var key = new byte[32];
            // The IV starts as 32 zero bytes. EncryptMessage and DecryptBase64 replace it before
            // use, and DecryptFractions switches to ECB, which uses no IV.
            var iv = new byte[32];

            var sha2 = new SHA256Managed();
            // SHA-256 of the UTF-8 password yields exactly the 32 bytes a 256-bit Rijndael key
            // needs.
            key = sha2.ComputeHash(Encoding.UTF8.GetBytes(password));

            var crypto = Rijndael.Create();
            crypto.BlockSize = Constants.EncryptionBlockSize;
            // Zero padding fills the last block with 0 bytes, which both decrypt paths strip by
            // trimming '\0' from the decoded text.
            crypto.Padding = PaddingMode.Zeros;
            crypto.Key = key;
            crypto.IV = iv;
            return crypto;
        }

        public static string EncryptMessage(string clearText)
        {
            if (string.IsNullOrEmpty(clearText))
            {
                return string.Empty;
            }

            var header = @"8c410cb96f533e482aded4a47c96a1f7";
            var separator = @"217913f66a9e6d0e142d7bce1903cdd6";
            // Replacing the separator leaves the header followed by the decimal length, so "abc"
            // becomes the header plus "3abc". DecryptBase64 reads this length back to check the
            // result.
            var str = (header + separator).Replace(separator, clearText.Length.ToString()) + clearText;

            var data = Encoding.UTF8.GetBytes(str);

            var crypto = CreateCryptEngine();
            // A fresh random IV on each call means encrypting the same text twice gives different
            // output.
            crypto.GenerateIV();

            var encryptor = new MemoryStream();
            var cryptoStream = new CryptoStream(encryptor, crypto.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(data, 0, data.Length);
            cryptoStream.Close();

            var result = encryptor.ToArray();

            // Bytes 0 to 31 hold the IV and the rest the cipher text; DecryptBase64 splits the
            // message at the same offset.
            var response = new byte[result.Length + Constants.EncryptionVectorSize];
            crypto.IV.CopyTo(response, 0);
            result.CopyTo(response, Constants.EncryptionVectorSize);

            return Convert.ToBase64String(response);
        }

        public static string DecryptMessage(string cipherMessage)
        {
            if (string.IsNullOrEmpty(cipherMessage))
            {
                return string.Empty;
            }

            var eightBitRegexp = new Regex(@"[\x80-\xFF]");
            if (eightBitRegexp.Match(cipherMessage).Success)
            {
                // Strings of 64 or more characters that contain such a character go to the
                // hex-fraction format. Shorter ones fall through to the Base64 check.
                if (cipherMessage.Length >= 64)
                {
                    return DecryptFractions(cipherMessage);
                }
            }

            var base64Regex = new Regex(@"^([A-Za-z0-9\+/])*={0,3}$");
            // Accepted text uses only the Base64 alphabet with optional trailing '=' and has a
            // length that is a multiple of 4.
            if (base64Regex.Match(cipherMessage).Success &&
                cipherMessage.Length % 4 == 0)
            {
                return DecryptBase64(cipherMessage);
            }
            else
            {
                throw new BadParameterException("Cannot decrypt password. Wrong Encryption mode?");
            }
        }

        private static string DecryptFractions(string cipherMessage)
        {
            var password = MacroManager.Instance.Player.EncryptionPassword;

            // Each 32-byte block is written as 64 hex characters.
            var size = Constants.EncryptionVectorSize * 2;

            cipherMessage = cipherMessage.ToLowerInvariant();

            var fractions = new ArrayList();
            if (cipherMessage.Length > size)
            {
                fractions.Add(cipherMessage.Substring(0, size));
                fractions.Add(cipherMessage.Substring(size, size));
                if (cipherMessage.Length > 2 * size)
                {
                    // Inserting at index 1 orders the pieces as characters 0 to 63, then the tail
                    // from 128 on, then characters 64 to 127. The second Substring needs at least
                    // 128 characters.
                    fractions.Insert(1, cipherMessage.Substring(2*size));
                }
            }
            else
            {
                fractions.Add(cipherMessage);
            }

            var hexPassword = null as string;
            foreach (var passwordChar in password.ToCharArray())
            {
                var char2Hex = String.Format("{0:X}", Convert.ToInt32(passwordChar));
                while (char2Hex.Length < 4)
                {
                    char2Hex = @"0" + char2Hex;
                }
                var charBytes = char2Hex.ToCharArray();

                // Each character becomes four hex digits with its byte pairs swapped, e.g. 'A'
                // (0x41) gives "0041" and then "4100", its little-endian UTF-16 bytes.
                var swp = new[] { charBytes[2], charBytes[3], charBytes[0], charBytes[1] };
                hexPassword += new string(swp);
            }

            if (hexPassword.Length < size)
            {
                // The hex key is fixed at 64 digits: passwords longer than 16 characters are cut
                // and shorter ones are zero-filled, giving a 32-byte key.
                hexPassword = hexPassword.PadRight(size, '0');
            }
            else
            {
                hexPassword = hexPassword.Remove(size);
            }

            var binPassword = new byte[Constants.EncryptionVectorSize];
            for (var i = 0; i < binPassword.Length; ++i)
            {
                binPassword[i] = Convert.ToByte(hexPassword.Substring(i * 2, 2), 16);
            }

            var length = 0;
            var clearText = null as string;
            foreach (string fraction in fractions)
            {
                if (!string.IsNullOrEmpty(fraction))
                {
                    var bytes = new byte[Constants.EncryptionVectorSize];
                    for (var i = 0; i < Constants.EncryptionVectorSize; ++i)
                    {
                        bytes[i] = Convert.ToByte(fraction.Substring(i * 2, 2), 16);
                    }

                    var crypto = CreateCryptEngine();
                    crypto.Key = binPassword;
                    // Each fraction is one 32-byte block, decrypted on its own in ECB with the
                    // password bytes replacing the SHA-256 key.
                    crypto.Mode = CipherMode.ECB;

                    var bStream = new MemoryStream();
                    var cryptoStream = new CryptoStream(bStream, crypto.CreateDecryptor(), CryptoStreamMode.Write);
                    cryptoStream.Write(bytes, 0, bytes.Length);
                    cryptoStream.Close();

                    var result = bStream.ToArray();

                    // IndexOf returns the first equal string, so a later fraction equal to the
                    // first is also treated as the first.
                    if (fractions.IndexOf(fraction) == 0)
                    {
                        // The first block begins with a 4-byte prefix whose first byte is the text
                        // length in UTF-16 bytes. Halving it gives characters, e.g. 10 gives 5.
                        length = Convert.ToInt32(result[0]) / 2;
                        var temp = new byte[result.Length - 4];
                        Array.ConstrainedCopy(result, 4, temp, 0, temp.Length);
                        Array.Resize(ref result, result.Length - 4);
                        Array.Copy(temp, result, temp.Length);
                    }

                    clearText += Encoding.Unicode.GetString(result);
                }
            }
            // Zero padding decodes to '\0' characters, which are removed before the length check.
            clearText = clearText.Trim(new[] {'\0'});
            if (clearText.Length != length)
            {
                throw new BadParameterException("Cannot decrypt password. Wrong Encryption mode?");
            }
            return clearText;
        }

        private static string DecryptBase64(string cipherMessage)
        {
            var response = Convert.FromBase64String(cipherMessage);
            // At least 64 bytes are required: a 32-byte IV plus one 32-byte block.
            if (response.Length < Constants.EncryptionVectorSize * 2)
            {
                throw new BadParameterException("Cannot decrypt password. Wrong Encryption mode?");
            }

            var iv = new byte[Constants.EncryptionVectorSize];
            Array.ConstrainedCopy(response, 0, iv, 0, Constants.EncryptionVectorSize);
            var cipherText = new byte[response.Length - Constants.EncryptionVectorSize];
            Array.ConstrainedCopy(response, Constants.EncryptionVectorSize, cipherText, 0, response.Length - Constants.EncryptionVectorSize);
            var crypto = CreateCryptEngine();
            // The default mode, CBC, is kept here, so the IV stored in the message takes effect.
            crypto.IV = iv;

            var decryptor = new MemoryStream();
            var cryptoStream = new CryptoStream(decryptor, crypto.CreateDecryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(cipherText, 0, cipherText.Length);
            cryptoStream.Close();

            var clearText = Encoding.UTF8.GetString(decryptor.ToArray());

            var badData = false;
            clearText = clearText.Trim(new[] {'\0'});
            // The text must start with 32 hex characters followed by the digits of the length. For
            // example, the header plus "3abc" gives length 3 and text "abc".
            var header = new Regex("^[a-fA-F0-9]{32}([0-9]*)");
            if (header.Match(clearText).Success)
            {
                var clearLength = Int32.Parse(header.Match(clearText).Result("$1"));
                clearText = Regex.Replace(clearText, @"^[a-fA-F0-9]{32}([0-9]*)", string.Empty);
                // A length mismatch or a missing header rejects the result with the same message
                // as the other decrypt failures.
                if (clearText.Length != clearLength)
                {
                    badData = true;
                }
            }
            else
            {
                badData = true;
            }

            if (badData)
            {
                throw new BadParameterException("Cannot decrypt password. Wrong Encryption mode?");
            }
            
            return clearText;
        }
    }

}
