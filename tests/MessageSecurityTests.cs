/*
 * Checks that decrypting what was encrypted gives back the input, that the ciphertext hides the
 * plaintext and fills whole blocks, and that input never encrypted throws.
 */
using System;
using System.Security.Cryptography;
using WpfMessageController;
using Xunit;

namespace Tests
{
    public class MessageSecurityTests
    {
        const string Sample = "This is a sample application using Route UI Commands";

        [Theory]
        [InlineData(Sample)]
        [InlineData("Jane Doe, 12 Harvin Street")]
        public void unscramble_gives_back_the_scrambled_text(string text)
        {
            MessageSecurity security = new MessageSecurity();

            Assert.Equal(text, security.DecryptText(security.EncryptText(text)));
        }

        [Fact]
        public void scrambled_text_is_base64_of_whole_cipher_blocks()
        {
            string scrambled = new MessageSecurity().EncryptText(Sample);

            Assert.DoesNotContain("sample", scrambled);
            // The 52-character sample is padded up to four 16-byte blocks, which gives 64 bytes.
            Assert.Equal(64, Convert.FromBase64String(scrambled).Length);
        }

        [Fact]
        public void unscrambling_text_never_scrambled_throws()
        {
            MessageSecurity security = new MessageSecurity();

            Assert.ThrowsAny<FormatException>(() => security.DecryptText("plain words"));
            // Sixteen zero bytes are valid Base64 and one whole block, so this exception must come
            // from decryption and not from Base64 parsing.
            Assert.ThrowsAny<CryptographicException>(() => security.DecryptText(Convert.ToBase64String(new byte[16])));
        }
    }
}
