using Xunit;

namespace ICON.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void EncryptRJ256ThenDecryptGivesThePlainTextBack()
        {
            var security = new PELRAZO.Utilities.Security("0123456789abcdef0123456789abcdef", "fedcba9876543210fedcba9876543210");
            string cipher = security.EncryptRJ256("hello, world");
            Assert.NotEqual("hello, world", cipher);
            Assert.Equal("hello, world", security.DecryptRJ256(cipher));
        }
    }
}
