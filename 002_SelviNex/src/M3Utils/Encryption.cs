/*
 * Two hashing helpers. One computes an HMAC-SHA1 of a UTF-8 string under a UTF-8 key and returns
 * it as Base64 or as raw bytes mapped through Encoding.Default. The other returns an MD5 digest as
 * lowercase hex.
 */
using System.Security.Cryptography;
using System.Text;

namespace SelviNex.M3Utils
{
    public static class Encryption
    {
        public static string ComputeHMACSHA1(string hashKey, string value, bool returnBase64)
        {
            string result;
            byte[] input = Encoding.UTF8.GetBytes(value);
            HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(hashKey));
            byte[] hash = hmac.ComputeHash(input);
            if (returnBase64)
            {
                result = System.Convert.ToBase64String(hash);
            }
            else
            {
                // Maps the 20 hash bytes through the machine's default code page, so the text
                // depends on that code page.
                result = Encoding.Default.GetString(hash);
            }
            return result;
        }

        public static string EncryptMD5(string unencrypted)
        {
            // ASCII turns every non-ASCII character into '?' before hashing.
            byte[] bytes = Encoding.ASCII.GetBytes(unencrypted);
            // The 16 digest bytes become 32 lowercase hex characters; for example "AB-CD" becomes
            // "abcd".
            return System.BitConverter.ToString(MD5.Create().ComputeHash(bytes)).Replace("-", "").ToLower();

        }
    }
}
