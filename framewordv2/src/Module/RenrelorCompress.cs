/*
 * Turns any object into JSON, deflates its UTF-8 bytes and returns the result as Base64 text.
 * Decompress undoes the Base64 and deflate steps and returns the JSON string, not an object, so
 * the caller still has to deserialize it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using framewordv2.Module;

 namespace framewordv2.Module
{
    public static class RenrelorCompress
    {
        //Covert dữ liệu Json thành Base64 json compress nhẹ hơn xử lí nhanh hơn
        public static string Compress(object uncompressedString)
        {
            string str = JsonConvert.SerializeObject(uncompressedString);
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            using (var outputStream = new MemoryStream())
            {
                // The true leaveOpen flag keeps outputStream usable after this stream is disposed.
                // Disposing it flushes the last deflate block, so ToArray below must run after
                // this block ends, or the output is cut short.
                using (var compressionStream = new DeflateStream(outputStream, CompressionMode.Compress, true))
                {
                    stream.CopyTo(compressionStream);
                }
                return Convert.ToBase64String(outputStream.ToArray());
            }
        }
        public static string Decompress(string compressedstring)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(compressedstring)))
            using (var deFlateStream = new DeflateStream(stream, CompressionMode.Decompress))
            {
                using (var outStream = new MemoryStream())
                {
                    deFlateStream.CopyTo(outStream);
                    // The text is decoded as UTF-8 to match the encoding used in Compress.
                    return Encoding.UTF8.GetString(outStream.ToArray());
                }
            }
        }
    }
}
