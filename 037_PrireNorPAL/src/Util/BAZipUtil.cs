/*
 * Compresses and decompresses byte arrays through the Compression library's named-buffer format.
 * The byte[] overload reinterprets its input as sbyte[] and delegates to the sbyte[] overload,
 * which stores the data as a single buffer named 'data'. unzipBytes returns the contents of the
 * first buffer it finds.
 */
using System;
using static PrireNor.Commons.Compression;
using PrireNor.PAL.BeanUtils;

namespace PrireNor.PAL.Util
{
    /// <summary>
    /// Zip managment
    /// </summary>
    public abstract class BAZipUtil
    {
        #region Methods

        /// <summary>
        /// Zips the bytes.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static byte[] zipBytes(byte[] data)
        {
            sbyte[] newData = new sbyte[data.Length];
            // Buffer.BlockCopy counts bytes and copies raw bits, so a byte of 200 becomes the
            // sbyte -56 and converts back unchanged.
            Buffer.BlockCopy(data, 0, newData, 0, data.Length);
            
            //Call the base zip method
            sbyte[] zippedData = zipBytes(newData);
            byte[] returnValue = new byte[zippedData.Length];
            Buffer.BlockCopy(zippedData, 0, returnValue, 0, zippedData.Length);
            
            return returnValue;
        }

        /// <summary>
        /// Zips the bytes.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static sbyte[] zipBytes(sbyte[] data)
        {
            byte[] newData = new byte[data.Length];
            Buffer.BlockCopy(data, 0, newData, 0, data.Length);

            // The compressor takes an array of named buffers; here it always holds exactly one.
            var array = new PrireNor.Commons.Compression.CNameBufferValue[1];

            var buffer = new PrireNor.Commons.Compression.CNameBufferValue
            {
                Name = "data",
                BufferValue = newData
            };
            array[0] = buffer;

            // The compressed result is a byte[] and is copied back to sbyte[] for callers of this
            // overload.
            var compressedBuffers = CompressBinaryBuffers(array);

            sbyte[] returnValue = new sbyte[compressedBuffers.Length];
            Buffer.BlockCopy(compressedBuffers, 0, returnValue, 0, compressedBuffers.Length);
            
            return returnValue;
        }

        /// <summary>
        /// Unzips the bytes.
        /// </summary>
        /// <param name="zipped">The zipped.</param>
        /// <returns></returns>
        public static sbyte[] unzipBytes(sbyte[] zipped)
        {
            byte[] newZipped = new byte[zipped.Length];
            Buffer.BlockCopy(zipped, 0, newZipped, 0, zipped.Length);
            
            //Call the base unzip method
            var buffers = DecompressBinaryBuffers(newZipped);

            // An archive with no buffers yields null rather than an empty array; any buffers after
            // the first are ignored.
            if (buffers.Length > 0)
            {
                var data = buffers[0].BufferValue;

                sbyte[] returnValue = new sbyte[data.Length];
                Buffer.BlockCopy(data, 0, returnValue, 0, data.Length);

                return returnValue;                
            }

            return null;
        }

        #endregion
    }
}
