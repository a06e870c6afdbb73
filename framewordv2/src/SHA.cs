/*
 * Produces hex-encoded digests of UTF-8 strings: a keyed HMAC-SHA512 in lowercase, and plain
 * SHA-256 and SHA-512 in uppercase through GetStringFromHash. Each byte becomes two hex digits, so
 * the outputs are 128, 64 and 128 characters long.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public static class SHA
{
    public static string SHA512_ComputeHash(string text, string secretKey)
    {
        StringBuilder Sb = new StringBuilder();
        byte[] keyBytes = Encoding.UTF8.GetBytes(secretKey);
        byte[] textBytes = Encoding.UTF8.GetBytes(text);

        using (HMACSHA512 hash = new HMACSHA512(keyBytes))
        {
            foreach (Byte b in hash.ComputeHash(textBytes))
                Sb.Append(b.ToString("x2"));
        }
        return Sb.ToString();
    }
    public static string GenerateSHA256String(string inputString)
    {
        SHA256 sha256 = SHA256Managed.Create();
        byte[] bytes = Encoding.UTF8.GetBytes(inputString);
        byte[] hash = sha256.ComputeHash(bytes);
        return GetStringFromHash(hash);
    }

    public static string GenerateSHA512String(string inputString)
    {
        SHA512 sha512 = SHA512Managed.Create();
        byte[] bytes = Encoding.UTF8.GetBytes(inputString);
        byte[] hash = sha512.ComputeHash(bytes);
        return GetStringFromHash(hash);
    }

    /// <summary>
    /// "X2" keeps leading zeros, so byte 0x0A becomes "0A" and every byte adds exactly two
    /// characters.
    /// </summary>
    private static string GetStringFromHash(byte[] hash)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            result.Append(hash[i].ToString("X2"));
        }
        return result.ToString();
    }
}
