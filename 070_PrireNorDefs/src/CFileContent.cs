/*
 * Holds a file's raw bytes with its MIME type. The array is stored and returned by reference, so a
 * change made through either side affects the same bytes.
 */
using System;

namespace PrireNor.Defs
{
    public class CFileContent
    {
        private Byte[] content;

        private String mimeType;

        public Byte[] getContent()
        {
            return content;
        }

        public void setContent(Byte[] content)
        {
            this.content = content;
        }

        public String getMimeType()
        {
            return mimeType;
        }

        public void setMimeType(String mimeType)
        {
            this.mimeType = mimeType;
        }
    }
}
