/*
 * Stores a DateTime as text in one fixed format. The string goes to StringAttributeConverter to
 * become bytes, and reading parses it back with the same format.
 */
using System;
using System.Globalization;
using PrireNor.Commons.CryptographyServices.Converters;

namespace PrireNor.Commons.CryptographyServices
{
    class DateTimeAttributeConverter : IAttributeConverter
    {
        /// <summary>
        /// Seven fractional digits keep full tick precision. K adds the UTC or offset marker, or
        /// nothing for an unspecified kind. Invariant culture keeps the digits and separators the
        /// same whatever the machine's settings.
        /// </summary>
        const string DATETIME_ISO8601_FORMAT = "yyyy-MM-ddTHH:mm:ss.fffffffK";

        StringAttributeConverter _converter = new StringAttributeConverter();

        public DateTimeAttributeConverter()
        {
        }

        public byte[] SerializeData(DateTime value)
        {
            string sValue = value.ToString(DATETIME_ISO8601_FORMAT, CultureInfo.InvariantCulture);
            return _converter.SerializeData(sValue);
        }

        public DateTime DeserializeData(ArraySegment<byte> serializedData)
        {
            return DateTime.ParseExact(_converter.DeserializeData(serializedData),
                                       DATETIME_ISO8601_FORMAT,
                                       CultureInfo.InvariantCulture);
        }


        byte[] IAttributeConverter.SerializeData(object value)
        {
            return SerializeData((DateTime)value);
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            return DeserializeData(serializedData);
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get { return ESerializedAttributeType.DateTime; }
        }
    }
}
