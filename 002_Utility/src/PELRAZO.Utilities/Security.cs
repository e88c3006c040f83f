using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace PELRAZO.Utilities
{
    /// <summary>
    /// Encrypts and decrypts with Rijndael using a 256-bit block. That is not AES, which fixes the
    /// block at 128 bits, so both sides must use Rijndael-256 in CBC mode with zero padding.
    /// </summary>
    public class Security
    {
        /// <summary>
        /// Private Key of RJ-256
        /// </summary>
        private string sKy = "<placeholder-key>";
        /// <summary>
        /// Private IV of RJ-256
        /// </summary>
        private string sIV = "<placeholder-iv>";

        /// <summary>
        /// Initial value of PELRAZO.Utilities.Security
        /// </summary>
        /// <param name="_sKY">Private key of this instance</param>
        /// <param name="_sIV">Private IV of this instance</param>
        public Security(string _sKY, string _sIV)
        {
            // This is the only constructor, so the field initializers are always overwritten here.
            this.sKy = _sKY;
            this.sIV = _sIV;
        }

        /// <summary>
        /// Decrypt cipher text to be a plain text
        /// </summary>
        /// <param name="prm_text_to_decrypt">Cipher text to decrypt</param>
        /// <returns>String containing the plain text</returns>
        public string DecryptRJ256(string prm_text_to_decrypt)
        {
            RijndaelManaged AES = new RijndaelManaged();
            AES.Padding = PaddingMode.Zeros;
            AES.Mode = CipherMode.CBC;
            AES.KeySize = 256;
            // The IV must match the 256-bit block, so sIV has to encode to exactly 32 bytes. The
            // key must encode to a valid Rijndael key length such as 32 bytes.
            AES.BlockSize = 256;

            // ASCII gives one byte per character, so a 32-character key gives a 256-bit key.
            // Characters outside ASCII become '?' and still count as one byte.
            byte[] key = Encoding.ASCII.GetBytes(sKy);
            byte[] vector = Encoding.ASCII.GetBytes(sIV);

            ICryptoTransform decryptor = AES.CreateDecryptor(key, vector);

            // Throws FormatException when the text is not valid Base64.
            byte[] encrypted = Convert.FromBase64String(prm_text_to_decrypt);
            // Zero padding never makes the cipher shorter than the plain text, so a buffer the
            // size of the cipher holds the whole result.
            byte[] decryptedFromJavascript = new byte[encrypted.Length];

            var msDecrypt = new System.IO.MemoryStream(encrypted);
            var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

            csDecrypt.Read(decryptedFromJavascript, 0, decryptedFromJavascript.Length);

            // Drops every zero byte, not only trailing ones. This removes the zero padding, but it
            // also removes any zero byte inside the plain text.
            return Encoding.UTF8.GetString(decryptedFromJavascript.Where(w => w.ToString() != "0").ToArray());
        }

        /// <summary>
        /// Encrypt plain text to be a cipher text
        /// </summary>
        /// <param name="prm_text_to_encrypt">Plain text to encrypt</param>
        /// <returns>String containing the cipher text</returns>
        public string EncryptRJ256(string prm_text_to_encrypt)
        {
            RijndaelManaged AES = new RijndaelManaged();
            AES.Padding = PaddingMode.Zeros;
            AES.Mode = CipherMode.CBC;
            AES.KeySize = 256;
            AES.BlockSize = 256;

            byte[] key = Encoding.ASCII.GetBytes(sKy);
            byte[] vector = Encoding.ASCII.GetBytes(sIV);

            ICryptoTransform encryptor = AES.CreateEncryptor(key, vector);


            var msEncrypt = new System.IO.MemoryStream();
            var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
            // The plain text is UTF-8 here and the decrypt side reads UTF-8, so non-ASCII text
            // round-trips.
            var toEncrypt = Encoding.UTF8.GetBytes(prm_text_to_encrypt);

            csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);

            // Writes the last partial block, padded with zeros. Without this call msEncrypt would
            // be missing the final block. For example, 12 input bytes become one 32-byte block,
            // which is 44 Base64 characters.
            csEncrypt.FlushFinalBlock();

            byte[] encrypted = msEncrypt.ToArray();

            return Convert.ToBase64String(encrypted);
        }
    }
}
