/*
 * Plain name and value pair for an XML attribute; both properties are freely readable and writable
 * and stay null until set.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class XmlAttributeVO
    {
        private string _name;
        private string _value;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string AttributeValue
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
