/*
 * Encrypts and decrypts strings under a password, keyed by the SHA-256 hash of the password and
 * using AES or Rijndael with a 256-bit block, both with zero padding. Before encryption the text
 * gets a "<length>@:" prefix, and the output is Base64 of a random IV followed by the ciphertext.
 * Decrypt checks the string's shape with IsEncrypted and picks the algorithm from the decoded byte
 * count. After decryption the prefix must match the text length, or the password counts as wrong.
 * CreateRandomPassword draws characters from a fixed set using cryptographic random bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace valdaNiaEditor {

    public static class Encryptor {
        public enum EncryptionDirection {
            Encryption,
            Decryption
        }

        /// <summary>
        /// Block sizes are in bits and vector sizes in bytes: a 128-bit block needs the 16-byte AES
        /// IV, and a 256-bit block the 32-byte Rijndael IV. These byte counts also split a decoded
        /// package into IV and ciphertext.
        /// </summary>
        private static class Constants {
            public const int EncryptionRijndael256BlockSize = 256;
            public const int EncryptionAesBlockSize = 128;
            public const int EncryptionRijndael256VectorSize = 32;
            public const int EncryptionAesVectorSize = 16;
            public const int EncryptionKeySize = 256;
            public const string MsgBadMasterPassword = "Wrong master password";
            public const string MsgInvalidEncryptedData = "Cannot decrypt password";
            public const string Base64Regex = @"^[A-Za-z0-9\+\/]+\=*$";
        }

        /// <summary>
        /// The key is the 32-byte SHA-256 digest of the UTF-8 password, so a password always maps
        /// to the same key. Both callers replace the zero IV set here, with GenerateIV when
        /// encrypting or with the stored IV when decrypting.
        /// </summary>
        private static SymmetricAlgorithm GetRijndael256EncryptionAlgorithm(string password) {
            var key = new byte[256];
            key = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(password));
            var vector = new byte[32];
            var encryptionAlgorithm = Rijndael.Create();
            encryptionAlgorithm.BlockSize = Constants.EncryptionRijndael256BlockSize;
            encryptionAlgorithm.Padding = PaddingMode.Zeros;
            encryptionAlgorithm.Key = key;
            encryptionAlgorithm.IV = vector;
            return encryptionAlgorithm;
        }

        /// <summary>
        /// Same key as the Rijndael variant, but the 128-bit block needs a 16-byte IV.
        /// </summary>
        private static SymmetricAlgorithm GetAesEncryptionAlgorithm(string password) {
            var key = new byte[256];
            key = new SHA256Cng().ComputeHash(Encoding.UTF8.GetBytes(password));
            var vector = new byte[16];
            var encryptionAlgorithm = Aes.Create();
            encryptionAlgorithm.BlockSize = Constants.EncryptionAesBlockSize;
            encryptionAlgorithm.Padding = PaddingMode.Zeros;
            encryptionAlgorithm.Key = key;
            encryptionAlgorithm.IV = vector;
            return encryptionAlgorithm;
        }

        private static string DecryptAes(byte[] cipherBytes, string password) {
            var iv = new byte[Constants.EncryptionAesVectorSize];
            // The first 16 bytes are the IV that EncryptAes wrote, and the rest is ciphertext;
            // Decrypt only calls this with at least 32 bytes.
            Array.ConstrainedCopy(cipherBytes, 0, iv, 0, Constants.EncryptionAesVectorSize);

            var originalContentBuffer = new byte[cipherBytes.Length - Constants.EncryptionAesVectorSize];
            Array.ConstrainedCopy(cipherBytes, Constants.EncryptionAesVectorSize, originalContentBuffer, 0,
                cipherBytes.Length - Constants.EncryptionAesVectorSize);

            var encryptionAlgorithm = GetAesEncryptionAlgorithm(password);
            encryptionAlgorithm.IV = iv;
            var memoryStream = new MemoryStream();
            // With zero padding the decryptor strips nothing, so the output keeps trailing zero
            // bytes up to the block boundary.
            var cryptoStream = new CryptoStream(memoryStream, encryptionAlgorithm.CreateDecryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(originalContentBuffer, 0, originalContentBuffer.Length);
            cryptoStream.Close();
            var decryptedText = Encoding.UTF8.GetString(memoryStream.ToArray());
            // new char[1] holds a single '\0', so this trims the zeros left by padding.
            decryptedText = decryptedText.Trim(new char[1]);
            var integrityCheckFailure = false;
            var reg = new Regex(@"^(?<len>\d+)@:");
            // For "5@:hello" the prefix is removed, and "hello" passes because its length is 5. A
            // wrong password usually gives text with no prefix or a different count, and the
            // method then returns null. A digit run too large for int makes int.Parse throw
            // OverflowException.
            if (reg.Match(decryptedText).Success) {
                var expectedContentLength = int.Parse(reg.Match(decryptedText).Result("${len}"));
                decryptedText = Regex.Replace(decryptedText, @"^(\d+)@:", "");
                if (decryptedText.Length != expectedContentLength) {
                    integrityCheckFailure = true;
                }
            } else {
                integrityCheckFailure = true;
            }

            if (integrityCheckFailure) {
                return null;
            }

            return decryptedText;
        }

        /// <summary>
        /// Same steps as DecryptAes, with a 32-byte IV and a 256-bit block.
        /// </summary>
        private static string DecryptRijndael256(byte[] cipherBytes, string password) {
            var iv = new byte[Constants.EncryptionRijndael256VectorSize];
            Array.ConstrainedCopy(cipherBytes, 0, iv, 0, Constants.EncryptionRijndael256VectorSize);

            var originalContentBuffer = new byte[cipherBytes.Length - Constants.EncryptionRijndael256VectorSize];
            Array.ConstrainedCopy(cipherBytes, Constants.EncryptionRijndael256VectorSize, originalContentBuffer, 0,
                cipherBytes.Length - Constants.EncryptionRijndael256VectorSize);

            var encryptionAlgorithm = GetRijndael256EncryptionAlgorithm(password);
            encryptionAlgorithm.IV = iv;
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, encryptionAlgorithm.CreateDecryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(originalContentBuffer, 0, originalContentBuffer.Length);
            cryptoStream.Close();
            var decryptedText = Encoding.UTF8.GetString(memoryStream.ToArray());
            decryptedText = decryptedText.Trim(new char[1]);
            var integrityCheckFailure = false;
            var reg = new Regex(@"^(?<len>\d+)@:");
            if (reg.Match(decryptedText).Success) {
                var expectedContentLength = int.Parse(reg.Match(decryptedText).Result("${len}"));
                decryptedText = Regex.Replace(decryptedText, @"^(\d+)@:", "");
                if (decryptedText.Length != expectedContentLength) {
                    integrityCheckFailure = true;
                }
            } else {
                integrityCheckFailure = true;
            }

            if (integrityCheckFailure) {
                return null;
            }

            return decryptedText;
        }

        private static string EncryptAes(string clearText, string password) {
            var integrityCheck = "length@:";
            // The length counts UTF-16 characters, the same measure the decrypt methods compare.
            // For "abc" the content is "3@:abc", six UTF-8 bytes zero-padded to one 16-byte block.
            var content = integrityCheck.Replace("length", clearText.Length.ToString()) + clearText;
            var originalContentBuffer = Encoding.UTF8.GetBytes(content);

            var encryptionAlgorithm = GetAesEncryptionAlgorithm(password);
            encryptionAlgorithm.GenerateIV();
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, encryptionAlgorithm.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(originalContentBuffer, 0, originalContentBuffer.Length);
            cryptoStream.Close();
            var encryptedContentBuffer = memoryStream.ToArray();
            // The package is the IV followed by the ciphertext. For "abc" that is 16 + 16 = 32
            // bytes, or 44 Base64 characters, the shortest string IsEncrypted accepts.
            var packageBuffer = new byte[encryptedContentBuffer.Length + Constants.EncryptionAesVectorSize];
            encryptionAlgorithm.IV.CopyTo(packageBuffer, 0);
            encryptedContentBuffer.CopyTo(packageBuffer, Constants.EncryptionAesVectorSize);
            var packagedCipher = Convert.ToBase64String(packageBuffer);
            return packagedCipher;
        }

        /// <summary>
        /// "3@:abc" pads to one 32-byte block, so the package is 64 bytes and 88 Base64 characters.
        /// </summary>
        private static string EncryptRijndael256(string clearText, string password) {
            var integrityCheck = "length@:";
            var content = integrityCheck.Replace("length", clearText.Length.ToString()) + clearText;
            var originalContentBuffer = Encoding.UTF8.GetBytes(content);

            var encryptionAlgorithm = GetRijndael256EncryptionAlgorithm(password);
            encryptionAlgorithm.GenerateIV();
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, encryptionAlgorithm.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(originalContentBuffer, 0, originalContentBuffer.Length);
            cryptoStream.Close();
            var encryptedContentBuffer = memoryStream.ToArray();
            var packageBuffer = new byte[encryptedContentBuffer.Length + Constants.EncryptionRijndael256VectorSize];
            encryptionAlgorithm.IV.CopyTo(packageBuffer, 0);
            encryptedContentBuffer.CopyTo(packageBuffer, Constants.EncryptionRijndael256VectorSize);
            var packagedCipher = Convert.ToBase64String(packageBuffer);
            return packagedCipher;
        }

        /// <summary>
        /// Null or empty input, or a string that does not look like a package, returns null.
        /// ArgumentException is raised when the byte count is not a multiple of 16 or when neither
        /// algorithm passes the length check.
        /// </summary>
        public static string Decrypt(string cipherMessage, string password) {
            if (string.IsNullOrEmpty(cipherMessage) || string.IsNullOrEmpty(password))
                return null;

            if (IsEncrypted(cipherMessage)) {
                string decryptedMessage = null;
                var packageBytes = Convert.FromBase64String(cipherMessage);
                if (packageBytes.Length % 16 != 0)
                    throw new ArgumentException(Constants.MsgBadMasterPassword);

                var lengthAsRijndael = packageBytes.Length / Constants.EncryptionRijndael256VectorSize;
                var lengthAsAes = packageBytes.Length / Constants.EncryptionAesVectorSize;

                // A Rijndael package is a multiple of 32 bytes and holds an IV plus at least one
                // block, so it is 64 bytes or more. A 32-byte package can only be AES. A 64-byte
                // one could be either, so Rijndael is tried first, and AES runs if that returns
                // null.
                var isRijndael = packageBytes.Length % Constants.EncryptionRijndael256VectorSize == 0;

                if (isRijndael && lengthAsRijndael >= 2) {
                    decryptedMessage = DecryptRijndael256(packageBytes, password);
                }

                if (decryptedMessage == null && lengthAsAes >= 2) {
                    decryptedMessage = DecryptAes(packageBytes, password);
                }

                if (decryptedMessage != null) {
                    return decryptedMessage;
                } else {
                    throw new ArgumentException(Constants.MsgBadMasterPassword);
                }
            } else {
                return null;
            }
        }

        /// <summary>
        /// AES is the default, and false selects the 256-bit-block Rijndael form. GenerateIV makes
        /// each call's output differ for the same text and password.
        /// </summary>
        public static string Encrypt(string clearText, string password, bool useAes = true) {
            if (string.IsNullOrEmpty(clearText) || string.IsNullOrEmpty(password))
                return null;

            if (useAes) {
                return EncryptAes(clearText, password);
            }
            return EncryptRijndael256(clearText, password);
        }

        /// <summary>
        /// Each random byte is taken modulo the 68 allowed characters. For example, byte 200 gives
        /// 200 % 68 = 64, which is '?'. A length of zero returns an empty string.
        /// </summary>
        public static string CreateRandomPassword(int length) {
            const string allowedCharacters = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNOPQRSTUVWXYZ23456789!@§$%&?=*+";
            var bytes = new byte[length];
            var rnd = new RNGCryptoServiceProvider();
            rnd.GetBytes(bytes);
            var characters = new char[length];

            var allowedCharacterslength = allowedCharacters.Length;

            for (var i = 0; i < length; i++) {
                characters[i] = allowedCharacters[bytes[i] % allowedCharacterslength];
            }

            return new string(characters);
        }

        /// <summary>
        /// Requires Base64 characters with '=' only at the end, a length divisible by 4, and at
        /// least 44 characters, the size of the smallest AES package.
        /// </summary>
        public static bool IsEncrypted(string cipher) {
            if (string.IsNullOrEmpty(cipher))
                return false;
            var reg = new Regex(Constants.Base64Regex);
            return reg.Match(cipher).Success && (cipher.Length % 4 == 0) && (cipher.Length >= 44);
        }
    }

}
