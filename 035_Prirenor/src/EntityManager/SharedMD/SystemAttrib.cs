using PrireNor.EntityManager.SharedMD.converters;

namespace PrireNor.EntityManager.SharedMD
{
    /// <summary>
    /// A system attribute value of an entity instance (baCreatedTime, baGuid) with the converter
    /// that turns it into its database parameter.
    /// </summary>
    public class SystemAttrib
    {
        public SystemAttrib(ValueConverter converter, object value)
        {
            Converter = converter;
            Value = value;
        }

        public ValueConverter Converter { get; }

        public object Value { get; }
    }
}
