/*
 * Represents one query-result cell: a name, a value with an optional custom value, its EDataType,
 * xpath, field name and an Index.
 */
using PrireNor.Defs;
using Prirenor.DA.Defs;
using System;

namespace PrireNor.Web.Interfaces.Forms.Model
{
    public class CellVo
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public object CustomValue { get; set; }

        public EDataType DataType { get; set; }

        public string Xpath { get; set; }

        public int Index { get; set; }

        public string FieldName { get; set; }
    }
}
