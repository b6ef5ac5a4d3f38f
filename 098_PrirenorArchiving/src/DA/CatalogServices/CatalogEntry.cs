/*
 * Wraps a catalog payload as a byte array. CatalogEntry holds the raw bytes and reports their
 * length and whether they are empty. StringCatalogEntry turns text into UTF-8 bytes when built
 * from a string, or decodes an existing entry's bytes into text.
 */
using Prirenor.UtilCommon;
using System.Text;

namespace Prirenor.Archiving.DA.CatalogServices
{
    public class CatalogEntry : ICatalogEntry
    {
        private byte[] _data;

        protected CatalogEntry()
        {
            
        }

        public CatalogEntry(byte[] data)
        {
            _data = data;
        }

        public virtual int Size
        {
            get
            {
                // A null payload reports size 0 instead of throwing.
                if (_data == null)
                {
                    return 0;
                }
                return _data.Length;
            }
        }

        public virtual byte[] Value
        {
            get
            {
                return _data;
            }

            protected set { _data = value; }
         }

        public virtual bool IsNull()
        {
            // A null payload and a zero-length payload both count as empty.
            return _data == null || _data.Length == 0;
        }
    }

    class StringCatalogEntry : CatalogEntry
    {
        private string _textData;

        public StringCatalogEntry(string data)
        {
            this._textData = data;
            // When the text is null, Value stays null, so Size is 0 and IsNull is true.
            this.SetValue();
        }
        
        public StringCatalogEntry(CatalogEntry entry)
        {
            if (!entry.IsNull())
            {
                // An empty source leaves _textData null; Value is not copied from the source
                // entry.
                _textData = Encoding.UTF8.GetString(entry.Value);
            }            
        }

        public string TextValue
        {
            get
            {
                if (_textData != null)
                {
                    return _textData;
                }
                if(Value == null)
                {
                    return null;
                }
                // The decoded text is cached in _textData, so later reads skip decoding.
                return _textData = Encoding.UTF8.GetString(Value);
            }
        }

        private void SetValue()
        {
            if (_textData != null)
            {
                Value = Encoding.UTF8.GetBytes(_textData);
            }
        }
    }
}
