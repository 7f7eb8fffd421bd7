using System.IO.Compression;
using System.Text;

namespace Server.System
{
    public class Crypto
    {
        /// <summary>
        /// GZip of the UTF-8 text, as Base64. A client reads it back with Base64 decode, then
        /// GZip decompress.
        /// </summary>
        public string Compress(string text)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionLevel.Optimal))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }
    }
}
