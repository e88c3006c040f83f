using System.Security.Cryptography;
using System.Text;

namespace PELRAZO.Utilities
{
    public static class String
    {
        /// <summary>
        /// Blank Tab of string
        /// </summary>
        public static string Tab()
        {
            return "\t";
        }

        public static string Tab(int value)
        {
            // Joining value + 1 null entries puts value tabs between them. For example, Tab(3)
            // joins four empties into three tabs. A value of 0 gives an empty string, and a value
            // below -1 throws OverflowException.
            string[] tabList = new string[value + 1];
            return string.Join("\t", tabList);
        }

        public static string CalculateMD5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            MD5 md5 = MD5.Create();
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);
            md5.Dispose();

            // step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "X2" gives two uppercase hex digits per byte, so the 16-byte hash becomes 32
                // characters.
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
