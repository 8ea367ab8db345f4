/*
 * Encrypts and decrypts short text with a password, and tells whether a string has the shape of
 * such a cipher. Encrypt tags the text with its character count as "count@:" and encrypts the
 * UTF-8 bytes with 256-bit-block Rijndael, using the SHA-256 of the password as key and a fresh
 * random IV. It returns Base64 of the 32-byte IV followed by the cipher bytes. Decrypt checks the
 * shape with IsEncrypted, splits the IV off and decrypts. It accepts the result only when the
 * count tag matches the remaining text; otherwise it throws an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.IO;

namespace TextEditor
{
    public static class Encryptor
    {
        private static class Constants
        {
            public const int EncryptionBlockSize = 256;
            public const int EncryptionVectorSize = 32;

            public const string MsgBadMasterPassword  = "Wrong master password";
            public const string MsgInvalidEncryptedData = "Cannot decrypt password";

            public const string Base64Regex = @"^[A-Za-z0-9\+\/\=]+$";
		}


		public enum EncryptionDirection
		{
            Encryption,
            Decryption
		}

        // because MD5CryptoServiceProvider is not FIPS compliant
        private static SymmetricAlgorithm GetEncryptionAlgorithm(string password)
        {
			// Generate SHA256 key and empty salt
			byte[] key=new byte[32];
			// The key is the 32-byte SHA-256 of the UTF-8 password, so the same password always
			// rebuilds the same 256-bit key for Decrypt.
			key=new SHA256Managed().ComputeHash( Encoding.UTF8.GetBytes(password));
			byte[] iv=new byte[32];
            
			SymmetricAlgorithm rm = Rijndael.Create();
			rm.BlockSize = Constants.EncryptionBlockSize;
			// Zero padding is left in the decrypted output, which is why Decrypt trims '\0' before
			// checking the count tag.
			rm.Padding  =PaddingMode.Zeros;
			rm.Key = key;
			rm.IV = iv;
			
			return rm;
        }

        public static string Decrypt(string cipherMessage, string password)
        {
            if (string.IsNullOrEmpty(cipherMessage) || string.IsNullOrEmpty(password))
                return null;

            if(IsEncrypted(cipherMessage))
            {
				byte[] all = Convert.FromBase64String(cipherMessage); 
				// Needs the 32-byte IV plus at least one 32-byte block, and whole blocks after the
				// IV: 96 bytes pass (64 cipher bytes, two blocks), 80 bytes fail (48 is not a
				// multiple of 32).
				if(all.Length < Constants.EncryptionBlockSize/8+Constants.EncryptionVectorSize || (all.Length-Constants.EncryptionVectorSize) % (Constants.EncryptionBlockSize/8) != 0)
					throw new ArgumentException(Constants.MsgInvalidEncryptedData);
				
				byte[] v=new byte[Constants.EncryptionVectorSize];
				Array.ConstrainedCopy(all,0,v,0,Constants.EncryptionVectorSize);
				byte[] message=new byte[all.Length-Constants.EncryptionVectorSize];
				Array.ConstrainedCopy(all,Constants.EncryptionVectorSize,message,0,all.Length-Constants.EncryptionVectorSize);
				var rm=GetEncryptionAlgorithm(password);
				rm.IV=v;
				
				MemoryStream outStream = new MemoryStream();
				CryptoStream cs = new CryptoStream(outStream, rm.CreateDecryptor(), CryptoStreamMode.Write);
				cs.Write(message,0,message.Length);
				cs.Close();

                string clearMessage = Encoding.UTF8.GetString(outStream.ToArray());

                // original MACRO string is prefixed with "length@:"
                clearMessage = clearMessage.Trim(new char[] { '\0' });
                bool hasLength = false;
                // Output without the tag, or with a count that differs from the stripped text's
                // length, is reported as a wrong master password; "3@:abc" strips to "abc", length
                // 3, and passes.
                Regex rgLength = new Regex(@"^(?<len>\d+)@:");
                if (rgLength.Match(clearMessage).Success)
				{
                    int clearMessageLen = int.Parse(rgLength.Match(clearMessage).Result("${len}"));
                    clearMessage = Regex.Replace(clearMessage, @"^(\d+)@:", "");
                    if (clearMessage.Length != clearMessageLen)
                        hasLength = true;
                }
                else
                    hasLength = true;

                if (hasLength)
                    throw new ArgumentException(Constants.MsgBadMasterPassword);

                return clearMessage;
            }
            return null;
        }

		
		public static string Encrypt (string clearText, string password) 
		{
            if (string.IsNullOrEmpty(clearText) || string.IsNullOrEmpty(password))
                return null;
			
			// Prefix with length; this is how the MACRO is set - not a safe length detection at all 
			string lengthTag="length@:";
			// The count is in UTF-16 characters, the same unit Decrypt compares against; "abc"
			// becomes "3@:abc".
			string taggedClearMessage=lengthTag.Replace("length",clearText.Length.ToString())+clearText;
		
			byte[] message=Encoding.UTF8.GetBytes(taggedClearMessage);
			
            var rm = GetEncryptionAlgorithm(password);
             	
			rm.GenerateIV();
		
            MemoryStream outStream = new MemoryStream();
            CryptoStream cs = new CryptoStream(outStream, rm.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(message, 0, message.Length);
            cs.Close();

			byte[] secmessage=outStream.ToArray();

			// Layout is IV then cipher bytes, the order Decrypt reads back; "3@:abc" is 6 bytes
			// padded to one 32-byte block, plus the IV gives 64 bytes, or 88 Base64 characters.
			byte[] all=new byte [secmessage.Length+Constants.EncryptionVectorSize];
			rm.IV.CopyTo(all,0);
			secmessage.CopyTo(all,Constants.EncryptionVectorSize);
			
			return Convert.ToBase64String(all);		
        }

        public static string CreateRandomPassword(int length)
        {
            // The alphabet of allowed password material.
            string alphabet = @"abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNOPQRSTUVWXYZ23456789!@§$%&?=*+";

            var rdm = new byte[length];
            var rng = new RNGCryptoServiceProvider();
            rng.GetBytes(rdm);

            char[] result = new char[length];
            int alphabetLength = alphabet.Length;
            for (int i = 0; i < length; i++)
            {
                result[i] = alphabet[rdm[i] % alphabetLength];
            }
            return new string(result);
        }

        public static bool IsEncrypted(string cipher)
        {
            if (string.IsNullOrEmpty(cipher))
                return false;

            Regex rg = new Regex(Constants.Base64Regex);
            // 88 is the Base64 length of the smallest value Encrypt produces (64 bytes), so the
            // test is by shape only and does not decode anything.
            return rg.Match(cipher).Success && cipher.Length % 4 == 0 && cipher.Length >=88 ;
        }
    }
}
