/*
 * The value of an argument, held in several forms: a raw Value, a VisibleValue, an EntityValue, a
 * display attribute value and business key values, together with its data type and entity.
 */
using Prirenor.Interfaces.BusinessKey.Model;
using System.Xml.Serialization;
using Prirenor.MD.BusinessEntities.Entities;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Element
    {
        public string Value { get; set; }
        public EDataType DataType { get; set; }
        public string VisibleValue { get; set; }
        public string EntityValue { get; set; }
        public Entity Entity { get; set; }
        public string dataText { get; set; }

        public string DisplayAttributeValue { get; set; }
        public BusinessKeyValues BusinessKeyValues { get; set; }
    }
}
