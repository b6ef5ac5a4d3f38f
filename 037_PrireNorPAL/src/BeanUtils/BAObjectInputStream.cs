/*
 * Reads back values in the order and layout produced by BAObjectOutputStream, either from a
 * MemoryStream with BitConverter byte layout or, when useJava is set, through a
 * java.io.ObjectInputStream created by reflection from the vjslib assembly. readObject reads an
 * int type tag and then calls the matching typed reader, so its tags must stay in step with
 * BAObjectOutputStream.writeObject. The only shared state is the stream position, so callers must
 * read fields in exactly the order they were written.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Prirenor.DA.Defs.OracleSpecific;

namespace PrireNor.PAL.BeanUtils {
    public class BAObjectInputStream {
        /// <summary>
        /// Set once by the constructor; every reader branches on it to choose the Java object
        /// stream or the MemoryStream.
        /// </summary>
        private bool useJava;
        private Object ois;
        private MemoryStream stream;
        private Type oisType;

        #region Constructors
        /// <summary>
        /// The Java path copies the bytes into an sbyte array because the Java stream takes signed
        /// bytes; BlockCopy keeps the bits, so 0xFF becomes -1. Any failure to load vjslib or build
        /// the streams is replaced by JSharpNotSupportedException, and the original exception is
        /// not kept.
        /// </summary>
        public BAObjectInputStream(byte[] data, bool useJava) {
            this.useJava = useJava;
            if (useJava) {
                var sbyteData = new sbyte[data.Length];
                System.Buffer.BlockCopy(data, 0, sbyteData, 0, data.Length);
                try {
                    var asm = Assembly.Load("vjslib");
                    var bis = asm.CreateInstance("java.io.ByteArrayInputStream", true, BindingFlags.CreateInstance, null, new Object[] { sbyteData }, null, null);
                    oisType = asm.GetType("java.io.ObjectInputStream");
                    ois = asm.CreateInstance("java.io.ObjectInputStream", true, BindingFlags.CreateInstance, null, new Object[] { bis }, null, null);
                    useJava = true;
                }
                catch (Exception) {
                    throw new JSharpNotSupportedException();
                }
            }
            else {
                // The stream starts at position 0, so the first read takes the first bytes of
                // data.
                stream = new MemoryStream(data);
            }
        }

        /// <summary>
        /// On the MemoryStream path, a tag with no case leaves result null and reads no payload,
        /// the same result as tag 6. Example on a little-endian machine: bytes 03 00 00 00, 02 00
        /// 00 00, 'h', 'i' give tag 3, then readString reads length 2 and returns "hi".
        /// </summary>
        public Object readObject()
        {
            if (useJava) return oisType.GetMethod("readObject").Invoke(ois, new Object[] { });

            var type = readInt();
            Object
            result = null;
            switch (type)
            {
                case 0:
                    result = readInt();
                    break;

                case 1:
                    result = readBoolean();
                    break;

                case 2:
                    result = readLong();
                    break;

                case 3:
                    result = readString();
                    break;

                case 4:
                    result = readBytes();
                    break;

                case 5:
                    var byteData = readBytes();
                    var sbyteDa = new sbyte[byteData.Length];
                    System.Buffer.BlockCopy(byteData, 0, sbyteDa, 0, byteData.Length);
                    result = sbyteDa;
                    break;

                case 6:
                    result = null;
                    break;

                case 7:
                    var l = readLong();
                    // Only the tick count is stored, so the DateTime comes back with Kind
                    // Unspecified.
                    result = new DateTime(l);
                    break;

                case 8:
                    result = readDouble();
                    break;

                case 9:
                    // The decimal is rebuilt from a double, so it keeps only double precision,
                    // matching how writeObject stored it.
                    result = Convert.ToDecimal(readDouble());
                    break;

                case 10:
                    result = readShort();
                    break;

                case 11:
                    result = readSingle();
                    break;

                case 12:
                    result = OracleNumberConverter.FromBytes(readBytes());
                    break;

                case 13:
                    result = readTinyInt();
                    break;

                case 14:
                    // The Guid constructor requires exactly 16 bytes.
                    result = new Guid(readBytes());
                    break;

                case 15:
                    // The stored int is reinterpreted bit for bit, so -1 reads back as 4294967295.
                    result = unchecked((uint)readInt());
                    break;
            }

            return result;
        }

        public int available()
        {
            if (useJava) return Convert.ToInt32(oisType.GetMethod("available").Invoke(ois, new Object[] { }));

            // Bytes left is Length minus Position, e.g. 10 bytes read from a 24-byte buffer leaves
            // 14.
            return (int)(stream.Length - stream.Position);
        }

        public int readInt()
        {
            if (useJava) return Convert.ToInt32(oisType.GetMethod("readInt").Invoke(ois, new Object[] { }));

            // The count returned by Read is not checked; if fewer than 4 bytes remain, the missing
            // bytes stay 0 in the result.
            var bytes = new byte[4];
            stream.Read(bytes, 0, 4);
            return BitConverter.ToInt32(bytes, 0);
        }

        public long readLong()
        {
            if (useJava) return Convert.ToInt64(oisType.GetMethod("readLong").Invoke(ois, new Object[] { }));

            var bytes = new byte[8];
            stream.Read(bytes, 0, 8);
            return BitConverter.ToInt64(bytes, 0);
        }

        public short readShort()
        {
            if (useJava) return Convert.ToInt16(oisType.GetMethod("readShort").Invoke(ois, new Object[] { }));

            var bytes = new byte[2];
            stream.Read(bytes, 0, 2);
            return BitConverter.ToInt16(bytes, 0);
        }

        public float readSingle()
        {
            if (useJava) return Convert.ToSingle(oisType.GetMethod("readFloat").Invoke(ois, new Object[] { }));

            var bytes = new byte[4];
            stream.Read(bytes, 0, 4);
            return BitConverter.ToSingle(bytes, 0);
        }

        public double readDouble()
        {
            if (useJava) return Convert.ToDouble(oisType.GetMethod("readDouble").Invoke(ois, new Object[] { }));

            var bytes = new byte[8];
            stream.Read(bytes, 0, 8);
            return BitConverter.ToDouble(bytes, 0);
        }

        public void close()
        {
            if (useJava)
            {
                oisType.GetMethod("close").Invoke(ois, new Object[] { });
            }
            else
            {
                stream.Close();
            }
        }

        public Boolean readBoolean()
        {
            if (useJava) return Convert.ToBoolean(oisType.GetMethod("readBoolean").Invoke(ois, new Object[] { }));

            var bytes = new byte[1];
            stream.Read(bytes, 0, 1);
            // BitConverter.ToBoolean treats any nonzero byte as true.
            return BitConverter.ToBoolean(bytes, 0);
        }

        /// <summary>
        /// Reads an int length and then that many bytes; a length of 0 returns null, so an empty
        /// array and a null written by writeBytes both come back as null.
        /// </summary>
        public byte[] readBytes()
        {
            var size = readInt();

            if (size == 0)
                return null;

            var bytes = new byte[size];
            stream.Read(bytes, 0, size);
            return bytes;
        }

        /// <summary>
        /// Unlike readBytes, a length of 0 gives an empty array rather than null.
        /// </summary>
        public byte[] readBytesEmpty()
        {
            var size = readInt();
            var bytes = new byte[size];
            stream.Read(bytes, 0, size);
            return bytes;
        }

        /// <summary>
        /// Built on readBytesEmpty, so a length of 0 returns the empty string, and a string written
        /// as null comes back as "".
        /// </summary>
        public String readString()
        {
            var bytes = readBytesEmpty();
            if (bytes != null) return Encoding.UTF8.GetString(bytes);
            return null;
        }

        /// <summary>
        /// Reads one raw byte with no length prefix, matching writeTinyInt.
        /// </summary>
        public Byte readTinyInt()
        {
            var oneB = new byte[1];
            stream.Read(oneB, 0, oneB.Length);
            return oneB[0];
        }
        #endregion
    }
}
