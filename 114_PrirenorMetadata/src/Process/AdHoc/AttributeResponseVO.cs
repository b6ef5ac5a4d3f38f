using System.Collections.Generic;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The attributes of a live process as a table: the column headers and one row per attribute.
    /// </summary>
    public class AttributeResponseVO
    {
        public List<string> Headers { get; set; }

        public List<object> Rows { get; set; }

        public AttributeResponseVO(List<string> headers, List<object> rows)
        {
            Headers = headers;
            Rows = rows;
        }
    }
}
