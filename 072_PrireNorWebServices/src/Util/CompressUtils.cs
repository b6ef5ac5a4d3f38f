/*
 * Converts between text, Base64 and gzip data. Compress encodes a string as UTF-8, gzips it and
 * returns Base64 of a 4-byte original-length prefix followed by the gzip bytes. Decompress(string)
 * reverses exactly that layout, so the two must change together. Decompress(byte[]) takes plain
 * gzip bytes with no prefix. Null or empty text gives an empty string from both string methods.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PrireNor.Web.Services.Util
{
    internal static class CompressUtils
    {
        /// <summary>
        /// Method that convert byte array to string
        /// </summary>
         public static String BytesToStringConverted(byte[] bytes)
           {

               // The reader decodes as UTF-8 unless the bytes start with a byte order mark, which
               // then selects the encoding.
               using(MemoryStream stream = new MemoryStream(bytes))
               {
                   using(StreamReader reader = new StreamReader(stream))
                   {
                       return reader.ReadToEnd();
                   }
               }
           }

         /// <summary>
         /// Method that convert string to byte array
         /// </summary>
         public static byte[] ConvertBase64StringBytes(string text)
         {
             return Convert.FromBase64String(text);
         }
        
        public static byte[] Decompress(byte[] gzip)
        {
            // Create a GZIP stream with decompression mode.
            // ... Then create a buffer and write into while reading from the GZIP stream.

            using (GZipStream stream = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
            {
                const int Size = 4096;
                byte[] buffer = new byte[Size];
                using (MemoryStream memory = new MemoryStream())
                {
                    int count = 0;
                    do
                    {
                        // Read returns 0 only at the end of the decompressed data, which ends the
                        // loop. A smaller positive count is a partial chunk and is still written.
                        count = stream.Read(buffer, 0, Size);
                        if (count > 0)
                        {
                            memory.Write(buffer, 0, count);
                        }
                    }
                    while (count > 0);
                    return memory.ToArray();
                }
            }
        }

        public static string Compress(string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return "";
            }

            // string that will be compressed
            byte[] bInput = Encoding.UTF8.GetBytes(text);
            var mstreamCompress = new MemoryStream();
            // The MemoryStream is left open so it can still be read after the gzip stream is
            // disposed. Disposing writes the final gzip block, so reading has to come after this
            // using block.
            using (GZipStream str = new GZipStream(mstreamCompress, CompressionMode.Compress, /*leave open*/
                                                   true))
            {
                str.Write(bInput, 0, bInput.Length);
            }

            // the compressed string
            mstreamCompress.Position = 0;
            byte[] buffer = new Byte[mstreamCompress.Length];
            mstreamCompress.Read(buffer, 0, buffer.Length);
            var bCompress = new byte[buffer.Length + 4];
            Buffer.BlockCopy(buffer, 0, bCompress, 4, buffer.Length);
            // The prefix holds the UTF-8 byte count in machine byte order. For example, "abc"
            // gives 3, and the result is 4 prefix bytes followed by the gzip bytes.
            Buffer.BlockCopy(BitConverter.GetBytes(bInput.Length), 0, bCompress, 0, 4);
            return Convert.ToBase64String(bCompress);
        }

        public static string Decompress(string compressedText)
        {
            if (String.IsNullOrEmpty(compressedText))
            {
                return "";
            }

            byte[] gzBuffer = Convert.FromBase64String(compressedText);
            using (var ms = new MemoryStream())
            {
                // The first four bytes are the length prefix written by Compress and set the
                // output buffer size. The gzip data starts at offset 4.
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                var buffer = new byte[msgLength];

                ms.Position = 0;
                using (var zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    Prirenor.UtilCommon.UtilCommons.FillBuffer(zip, buffer);
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }
    }
}
