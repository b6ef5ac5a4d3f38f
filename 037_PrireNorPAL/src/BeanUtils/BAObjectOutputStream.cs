/*
 * Builds a byte array in memory in the layout BAObjectInputStream reads: fixed-width primitives in
 * BitConverter byte order, byte arrays and UTF-8 strings preceded by an int length, and tagged
 * values from writeObject. The order of the write calls is the layout, and toByteArray returns
 * everything written so far.
 */
using System;
using System.IO;
using System.Text;
using Prirenor.DA.Defs.OracleSpecific;

namespace PrireNor.PAL.BeanUtils {
    public class BAObjectOutputStream {
        #region Private Members
        /// <summary>
        /// Grows as values are written.
        /// </summary>
        private readonly MemoryStream oos;
        #endregion

        #region Constructors
        public BAObjectOutputStream() {
            oos = new MemoryStream();
        }
        #endregion

        #region Public Methods
        public void flush() {
            oos.Flush();
        }

        public void close() {
            oos.Close();
        }

        /// <summary>
        /// MemoryStream.ToArray copies the contents and still works after close.
        /// </summary>
        public byte[] toByteArray() {
            return oos.ToArray();
        }

        public void writeBoolean(bool booleanValue) {
            var bytes = BitConverter.GetBytes(booleanValue);
            oos.Write(bytes, 0, bytes.Length);
        }

        public void writeInt(int value) {
            var bytes = BitConverter.GetBytes(value);
            oos.Write(bytes, 0, bytes.Length);
        }

        public void writeDouble(double value)
        {
            var bytes = BitConverter.GetBytes(value);
            oos.Write(bytes, 0, bytes.Length);
        }

        public void writeLong(long value) {
            var bytes = BitConverter.GetBytes(value);
            oos.Write(bytes, 0, bytes.Length);
        }

        public void writeShort(short value) {
            var bytes = BitConverter.GetBytes(value);
            oos.Write(bytes, 0, bytes.Length);
        }

        public void writeSingle(float value) {
            var bytes = BitConverter.GetBytes(value);
            oos.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// UTF-8 bytes go through writeBytes, so null and "" both produce only a 0 length.
        /// </summary>
        public void writeString(string s) {
            if (s != null)
            {
                var bytes = Encoding.UTF8.GetBytes(s);
                writeBytes(bytes);
            }
            else
            {
                writeBytes(null);
            }
        }

        /// <summary>
        /// Each value is written as an int type tag followed by its payload; null and DBNull become
        /// tag 6 with no payload. The is checks match boxed values, so writeObject(5) writes tag 0
        /// and then 5, eight bytes in all. A type with no branch throws ApplicationException naming
        /// its full type name.
        /// </summary>
        public void writeObject(object o) {
            if (o == null || o is DBNull) {
                writeInt(6);
                return;
            }

            // Must run before the type checks so that a JScript concatenated string is written
            // with tag 3 instead of reaching the exception.
            o = CastUnsupportedJavaScriptTypesToNet(o);

            if (o is int?) {
                writeInt(0);
                writeInt((int)o);
            }
            else if (o is bool?) {
                writeInt(1);
                writeBoolean((bool)o);
            }
            else if (o is long?) {
                writeInt(2);
                writeLong((long)o);
            }
            else if (o is String) {
                writeInt(3);
                writeString((String)o);
            }
            else if (o is byte[]) {
                writeInt(4);
                writeBytes((byte[])o);
            }
            else if (o is sbyte[]) {
                writeInt(5);
                var bytes = new byte[((sbyte[])o).Length];
                // BlockCopy keeps the bit pattern, so -1 is stored as 0xFF.
                System.Buffer.BlockCopy((sbyte[])o, 0, bytes, 0, ((sbyte[])o).Length);
                writeBytes(bytes);
            }
            else if (o is DateTime?) {
                writeInt(7);
                // Only Ticks is written, so the DateTime Kind is lost.
                writeLong(((DateTime)o).Ticks);
            }
            else if (o is double?) {
                writeInt(8);
                writeDouble((double)o);
            }
            else if (o is decimal?) {
                writeInt(9);
                // The decimal is narrowed to double, which loses digits beyond double precision.
                writeDouble(Convert.ToDouble(o));
            }
            else if (o is short?) {
                writeInt(10);
                writeShort(Convert.ToInt16(o));
            }
            else if (o is float?) {
                writeInt(11);
                writeSingle(Convert.ToSingle(o));
            }
            else if (o is OracleNumber)
            {
                writeInt(12);
                writeBytes(((OracleNumber)o).Bytes);
            }
            else if (o is byte?) {
                writeInt(13);
                writeTinyInt((byte)o);
            }
            else if (o is Guid?) {
                writeInt(14);
                writeBytes(((Guid)o).ToByteArray());
            }
            else if (o is uint?)
            {
                writeInt(15);
                // Convert.ToInt32 on a uint above int.MaxValue throws OverflowException, so this
                // branch accepts only values up to int.MaxValue.
                writeInt(Convert.ToInt32(o));
            } 
            else {
                throw new ApplicationException(string.Format("Unknown type. class BAObjectOutputStream, method: writeObject, parameter: {0}", o.GetType().FullName));
            }
        }

        /// <summary>
        /// A null array writes a 0 length and no data, the same bytes as an empty array.
        /// </summary>
        public void writeBytes(byte[] bytes) {
            if (bytes != null) {
                writeInt(bytes.Length);
                oos.Write(bytes, 0, bytes.Length);
            }
            else
            {
                writeInt(0);
            }
        }

        public void writeTinyInt(byte value) {
            // Writes one byte with no length prefix.
            oos.WriteByte(value);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Matches on the full type name, so this assembly needs no reference to the JScript
        /// library.
        /// </summary>
        private object CastUnsupportedJavaScriptTypesToNet(object val) {
            if (val != null && (val.GetType().FullName.Equals("Microsoft.JScript.ConcatString", StringComparison.Ordinal)))
            {
                val = val.ToString();
            }

            return val;
        }
        #endregion
    }
}
