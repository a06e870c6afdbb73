/*
 * Hashes a string with MD5 and returns the 16-byte digest as 32 uppercase hex characters; null,
 * empty or whitespace-only input returns an empty string instead.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class MD5
{
    public static string CreateMD5(string input)
    {
        if (string.IsNullOrEmpty(input)) return "";
        // Whitespace-only input counts as empty, but other input is hashed untrimmed.
        if (input.Trim() == "") return "";

        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        {
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
