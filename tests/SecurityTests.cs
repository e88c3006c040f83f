/*
 * Checks Security's Rijndael-256 encryption with a fixed 32-character key and IV: round trips of
 * plain, accented and Thai text, and one known ciphertext.
 */
using Xunit;

namespace ICON.Tests
{
    public class SecurityTests
    {
        readonly PELRAZO.Utilities.Security security = new PELRAZO.Utilities.Security("0123456789abcdef0123456789abcdef", "fedcba9876543210fedcba9876543210");

        [Fact]
        public void EncryptRJ256ThenDecryptGivesThePlainTextBack()
        {
            string cipher = security.EncryptRJ256("hello, world");
            Assert.NotEqual("hello, world", cipher);
            // Decryption removes the zero padding, so the text returns without trailing zero
            // bytes.
            Assert.Equal("hello, world", security.DecryptRJ256(cipher));
            Assert.Equal("café สวัสดี", security.DecryptRJ256(security.EncryptRJ256("café สวัสดี")));
        }

        [Fact]
        public void EncryptRJ256IsRijndael256CbcWithZeroPadding()
        {
            // The same key, IV and text through another Rijndael-256 implementation (npm rijndael-js, CBC, zero padded).
            Assert.Equal("5rvRkpAI65IXfnQPV3Fso4UeHfby8zcCZ7ql1jHw1z4=", security.EncryptRJ256("hello, world"));
        }
    }
}
