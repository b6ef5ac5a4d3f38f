/*
 * Converts content text to and from bytes. The Unicode setting uses UTF-16 little-endian, and any
 * other value uses UTF-8. Decode must be given the same setting that Encode used.
 */
using System;
using System.Text;

namespace Prirenor.Cloud.Catalog.Common.Util
{
    public static class ContentEncoder
    {
        public static byte[] Encode(String content, ContentEncoding contentEncoding)
        {
            return contentEncoding == ContentEncoding.Unicode ? Encoding.Unicode.GetBytes(content) : Encoding.UTF8.GetBytes(content);
        }

        public static string Decode(byte[] content, ContentEncoding contentEncoding)
        {
            return contentEncoding == ContentEncoding.Unicode ? Encoding.Unicode.GetString(content) : Encoding.UTF8.GetString(content);
        }

    }
}
