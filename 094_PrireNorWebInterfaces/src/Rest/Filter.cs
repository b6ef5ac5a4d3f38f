/*
 * One filter condition made of a field, an operator, a value and an EDataType. Operator defaults
 * to "=", and the other members start unset.
 */
using Prirenor.DA.Defs;

namespace PrireNor.Web.Interfaces.Rest
{
    public class Filter
    {
        public string Field { get; set; }
        public string Operator { get; set; }
        public object Value { get; set; }
        public EDataType DataType { get; set; }

        public Filter()
        {
            Operator = "=";
        }
    }
}
