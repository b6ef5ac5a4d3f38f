/*
 * Tag made of a table name and column tags, with Type property Table; both constructor arguments
 * are required and a null throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    /// <summary>
    /// Tag with columns
    /// </summary>
    public class TabledTag : NamedTag
    {

        private ITag[] _columns;

        public ITag[] Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        public TabledTag(string tagName, ITag[] columns)
        {
            if (columns == null)
                throw new System.ArgumentNullException("columns");

            if (tagName == null)
                throw new System.ArgumentNullException("tagName");

            _properties = new Dictionary<string, string>();
            _properties.Add("Type", "Table");

            _columns = columns;
            _tagName = tagName;
        }

        /// <summary>
        /// Each column contributes table.column using the column's own first text form entry. For
        /// example, table Orders with literal columns Id and Total gives Orders.Id and
        /// Orders.Total; no columns give an empty array.
        /// </summary>
        public override string[] ToTextForm()
        {
            int i = 0;
            string[] text = new string[_columns.Length];
            foreach (ITag t in _columns)
            {
                text[i] = string.Format("{0}.{1}", _tagName, t.ToTextForm()[0]);
                i++;
            }
            return text;
        }

        public override bool Equals(ITag other)
        {

            // Compares this name with the text before the first dot of the other tag's first
            // entry, so Orders.Id and a literal Orders both match. If the other tag has no text
            // form, it must be a TabledTag for the name fallback.
            string[] value = other.ToTextForm();

            if (value.Length > 0)
                return _tagName.Equals(value[0].Split('.')[0]);
            return _tagName.Equals(((TabledTag)other)._tagName);

        }
    }
}
