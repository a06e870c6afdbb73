/*
 * Computes an HMAC-SHA512 of inputData keyed by key, both UTF-8 encoded, as 128 lowercase hex
 * characters, matching SHA.SHA512_ComputeHash with its arguments swapped.
 */
using System;
using System.Text;
using System.Linq;
using System.Dynamic;
using System.Security.Cryptography.X509Certificates;

public class Utils
{
    public static string HmacSHA512(string key, string inputData)
    {
        StringBuilder Sb = new StringBuilder();
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        byte[] textBytes = Encoding.UTF8.GetBytes(inputData);

        using (System.Security.Cryptography.HMACSHA512 hash = new System.Security.Cryptography.HMACSHA512(keyBytes))
        {
            foreach (Byte b in hash.ComputeHash(textBytes))
                Sb.Append(b.ToString("x2"));
        }
        return Sb.ToString();
    }
}
