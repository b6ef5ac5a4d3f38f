// Stand-in for Oracle.DataAccess.Types (INullable, OracleDecimal, OracleString) of Oracle's
// unmanaged data provider (Oracle.DataAccess, ODP.NET), which no registry serves. The values
// wrap the matching .NET values.
using System;

namespace Oracle.DataAccess.Types
{
    public interface INullable
    {
        bool IsNull { get; }
    }

    /// <summary>An Oracle NUMBER, held here as a decimal (the real type keeps 38 digits).</summary>
    [Serializable]
    public struct OracleDecimal : INullable, IComparable
    {
        private readonly decimal m_dValue;
        private readonly bool m_bNotNull;

        public static readonly OracleDecimal Null = new OracleDecimal();

        public OracleDecimal(decimal decX) { m_dValue = decX; m_bNotNull = true; }
        public OracleDecimal(int intX) : this((decimal)intX) { }
        public OracleDecimal(long longX) : this((decimal)longX) { }
        public OracleDecimal(double doubleX) : this((decimal)doubleX) { }
        public OracleDecimal(string numStr) : this(decimal.Parse(numStr, System.Globalization.CultureInfo.InvariantCulture)) { }

        public bool IsNull { get { return !m_bNotNull; } }

        public decimal Value
        {
            get
            {
                // A null value throws InvalidOperationException in this stub. ODP.NET's
                // OracleDecimal.Value throws its OracleNullValueException instead.
                if (IsNull) throw new InvalidOperationException("OracleDecimal is null.");
                return m_dValue;
            }
        }

        /// <summary>
        /// The value in Oracle's NUMBER byte form: an exponent byte (base 100), then the base-100
        /// digits, each plus 1 (negative: 101 minus the digit, closed by 102). Zero is 0x80.
        /// </summary>
        public byte[] BinData
        {
            get
            {
                decimal d = Value;
                if (d == 0) return new byte[] { 0x80 };
                string[] parts = Math.Abs(d).ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
                string sInt = parts[0].Length % 2 == 1 ? "0" + parts[0] : parts[0];
                string sFrac = parts.Length > 1 ? (parts[1].Length % 2 == 1 ? parts[1] + "0" : parts[1]) : string.Empty;
                var digits = new System.Collections.Generic.List<int>();
                for (int i = 0; i < sInt.Length + sFrac.Length; i += 2)
                    digits.Add(int.Parse((sInt + sFrac).Substring(i, 2)));
                int exponent = sInt.Length / 2 - 1;
                while (digits[0] == 0) { digits.RemoveAt(0); exponent--; }
                while (digits[digits.Count - 1] == 0) digits.RemoveAt(digits.Count - 1);
                var bytes = new System.Collections.Generic.List<byte>();
                bytes.Add((byte)(d > 0 ? 193 + exponent : 62 - exponent));
                foreach (int digit in digits) bytes.Add((byte)(d > 0 ? digit + 1 : 101 - digit));
                if (d < 0 && digits.Count < 20) bytes.Add(102);
                return bytes.ToArray();
            }
        }

        public int ToInt32() { return decimal.ToInt32(Value); }
        public long ToInt64() { return decimal.ToInt64(Value); }
        public double ToDouble() { return decimal.ToDouble(Value); }

        public int CompareTo(object obj)
        {
            // An argument that is not an OracleDecimal fails this cast with InvalidCastException.
            // ODP.NET throws ArgumentException for it.
            OracleDecimal other = (OracleDecimal)obj;
            if (IsNull) return other.IsNull ? 0 : -1;
            if (other.IsNull) return 1;
            return m_dValue.CompareTo(other.m_dValue);
        }

        public override string ToString()
        {
            return IsNull ? "null" : m_dValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static explicit operator decimal(OracleDecimal val) { return val.Value; }
        public static implicit operator OracleDecimal(decimal val) { return new OracleDecimal(val); }
    }

    [Serializable]
    public struct OracleString : INullable, IComparable
    {
        private readonly string m_sValue;

        public static readonly OracleString Null = new OracleString();

        public OracleString(string data) { m_sValue = data; }

        public bool IsNull { get { return m_sValue == null; } }

        public string Value
        {
            get
            {
                if (IsNull) throw new InvalidOperationException("OracleString is null.");
                return m_sValue;
            }
        }

        public int CompareTo(object obj)
        {
            return string.CompareOrdinal(m_sValue, ((OracleString)obj).m_sValue);
        }

        public override string ToString() { return IsNull ? "null" : m_sValue; }

        public static explicit operator string(OracleString val) { return val.Value; }
        public static implicit operator OracleString(string val) { return new OracleString(val); }
    }

    public struct OracleDate : INullable, IComparable
    {
        private readonly DateTime? m_dtValue;

        public static readonly OracleDate Null = new OracleDate();

        public OracleDate(DateTime dt) { m_dtValue = dt; }

        public bool IsNull { get { return !m_dtValue.HasValue; } }

        public DateTime Value
        {
            get
            {
                if (IsNull) throw new InvalidOperationException("OracleDate is null.");
                return m_dtValue.Value;
            }
        }

        public int CompareTo(object obj)
        {
            return Nullable.Compare(m_dtValue, ((OracleDate)obj).m_dtValue);
        }

        public override string ToString() { return IsNull ? "null" : m_dtValue.Value.ToString(System.Globalization.CultureInfo.CurrentCulture); }
    }
}
