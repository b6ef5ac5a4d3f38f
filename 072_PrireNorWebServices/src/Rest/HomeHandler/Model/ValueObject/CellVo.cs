/*
 * One column or cell: the assembler keeps a display name or a JSON cell in CustomValue and sorts
 * headers by Index.
 */
using Prirenor.DA.Defs;

namespace PrireNor.Web.Services.Rest.HomeHandler.Model.ValueObject
{
    public class CellVo
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public object CustomValue { get; set; }
        public EDataType DataType { get; set; }
        public int Index { get; set; }
    }
}
