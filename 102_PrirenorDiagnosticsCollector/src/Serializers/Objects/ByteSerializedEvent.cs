/*
 * Wraps a raw byte array and converts it to the type the caller asks for.
 */
namespace Prirenor.Diagnostics.Collector.Serializers.Objects
{
	internal class ByteSerializedEvent : SerializedEvent
    {
        private byte[] bytes;

        public ByteSerializedEvent(byte[] bytes)
        {
            this.bytes = bytes;
        }
        
        internal override T GetValue<T>()
        {
            try
            {
                // Byte arrays are not IConvertible, so ChangeType succeeds only when T is byte[];
                // any other T throws InvalidCastException and gets default(T).
                return (T)System.Convert.ChangeType(bytes, typeof(T));
            }
            catch (System.InvalidCastException)
            {
                return default(T);
            }
        }
    }
}
