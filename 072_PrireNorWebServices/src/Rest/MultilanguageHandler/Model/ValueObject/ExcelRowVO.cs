/*
 * Plain row holders for spreadsheet export and import. ExcelEntityRowVO carries one attribute row
 * of an entity: integer and Guid identifiers, names, the current Value and an editable NewValue.
 * ExcelRowVO carries one resource row: key, value, uri and grouping id, plus NewValue.
 */
using System;

namespace PrireNor.Web.Services.Rest.MultilanguageHandler.Model.ValueObject
{
    /// <summary>
    /// The worksheet import looks up these property names by string, so renaming one changes which
    /// columns are written.
    /// </summary>
    public class ExcelEntityRowVO
    {
        public int IdEntity { get; set; }

        public int IdSurrogateKey { get; set; }

        public int IdAttrib { get; set; }

        public Guid GuidEntity { get; set; }

        public Guid GuidAttrib { get; set; }

        public Guid GuidEntityValue { get; set; }

        public Guid GuidResource { get; set; }

        public string Entity { get; set; }

        public string Attrib { get; set; }

        public object Value { get; set; }

        public object NewValue { get; set; }
    }

    public class ExcelRowVO
    {
        private string _uri;
        private string _key;
        private object _value;
        private string _id;

        public object NewValue { get; set; }
        public string Uri { get { return _uri; } set { _uri = value; } }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
