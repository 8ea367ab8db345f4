using System.IO;
using System.Security.Cryptography;
using System.Text;
using valdaNia.Core.Entities;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using Xunit;

namespace valdaNia.Tests.Core
{
    public class EncryptionTests
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PasswordEncryptedWithMasterDecryptsBack(bool useAes)
        {
            const string secret = "p@ss word with spaces";
            string cipher = Encryption.EncryptPassword(secret, useAes, "master key");

            Assert.NotEqual(secret, cipher);
            Assert.True(Encryption.IsEncrypted(cipher));
            Assert.Equal(secret, Encryption.DecryptPassword(cipher, "master key"));
        }

        [Fact]
        public void PasswordWithWrongMasterIsRefused()
        {
            string cipher = Encryption.EncryptPassword("secret", true, "master key");

            Assert.Throws<BadParameterException>(() => Encryption.DecryptPassword(cipher, "other key"));
        }

        [Fact]
        public void LegacyKeyStreamPasswordDecryptsWithTheMaster()
        {
            // One 64-hex-digit part: AES-256 (ECB) of [2 x length, 0, 0, 0, UTF-16 text], keyed by the master's UTF-16 bytes.
            var key = new byte[32];
            Encoding.Unicode.GetBytes("master").CopyTo(key, 0);
            var block = new byte[32];
            block[0] = 2 * 6;
            Encoding.Unicode.GetBytes("secret").CopyTo(block, 4);
            var aes = new RijndaelManaged { BlockSize = 256, Key = key, Mode = CipherMode.ECB, Padding = PaddingMode.None };
            string cipher = System.BitConverter.ToString(aes.CreateEncryptor().TransformFinalBlock(block, 0, 32)).Replace("-", "");

            Assert.Equal("secret", Encryption.DecryptPassword(cipher, "master"));
        }

        [Fact]
        public void EncryptedMacroFileKeepsTextAndHideFlag()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                string plain = Path.Combine(dir, "a.iim");
                string secured = Path.Combine(dir, "a.enc");
                const string macro = "URL GOTO=http://localhost/\nTAG POS=1 TYPE=A ATTR=TXT:Next";
                File.WriteAllText(plain, macro, new UTF8Encoding(false));

                Encryption.EncryptToFile(plain, secured, true);
                var encrypted = new Macro(secured);
                encrypted.Reload();
                var open = new Macro(plain);
                open.Reload();
                Assert.Equal(2, encrypted.Commands.Count);
                Assert.True(encrypted.HideEncrypted);
                Assert.False(open.HideEncrypted);

                Encryption.EncryptToFile(plain, secured, true, "pw");
                using (var stream = File.OpenRead(secured))
                {
                    Assert.Equal(macro, Encryption.DecryptFile(stream, out bool hide, "pw"));
                    Assert.True(hide);
                }
                using (var stream = File.OpenRead(secured))
                {
                    Assert.Throws<CryptographicException>(() => Encryption.DecryptFile(stream, out bool _, "wrong"));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
