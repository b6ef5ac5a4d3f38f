/*
 * Stores a decimal as the 16 bytes BinaryWriter writes for it, and reads them back with
 * BinaryReader.
 */
using System;
using System.Linq;
using System.IO;

namespace PrireNor.Commons.CryptographyServices
{
    class CurrencyAttributeConverter : IAttributeConverter
    {
        public CurrencyAttributeConverter()
        {
        }

        public byte[] SerializeData(decimal value)
        {
            using (MemoryStream oMemoryStream = new MemoryStream())
            {
                using (BinaryWriter oBinaryWriter = new BinaryWriter(oMemoryStream))
                {
                    oBinaryWriter.Write(value);
                    return oMemoryStream.ToArray();
                }
            }
        }

        public decimal DeserializeData(ArraySegment<byte> serializedData)
        {
            // The stream covers only the segment's window, so reading starts at Offset without
            // copying the bytes.
            using (MemoryStream oMemoryStream = new MemoryStream(serializedData.Array, serializedData.Offset, serializedData.Count))
            {
                using (BinaryReader oBinaryReader = new BinaryReader(oMemoryStream))
                {
                    return oBinaryReader.ReadDecimal();
                }
            }
        }


        byte[] IAttributeConverter.SerializeData(object value)
        {
            // The cast unboxes, so the object must be a boxed decimal; a boxed double or int
            // throws InvalidCastException.
            return SerializeData((decimal)value);
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            return DeserializeData(serializedData);
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get { return ESerializedAttributeType.Currency; }
        }
    }
}
