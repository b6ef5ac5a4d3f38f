using System;
using Oracle.DataAccess.Types;

namespace Prirenor.DA.Defs.OracleSpecific
{
    /// <summary>
    /// Makes OracleNumber values from their text or from the Oracle byte form the history log
    /// stores (OracleNumber.Bytes).
    /// </summary>
    public static class OracleNumberConverter
    {
        public static OracleNumber FromString(string value)
        {
            return new OracleNumberImpl(new OracleDecimal(value));
        }

        /// <summary>
        /// Reads Oracle's NUMBER byte form: an exponent byte (base 100), then the base-100 digits,
        /// each plus 1 (negative: 101 minus the digit, closed by 102). Zero is 0x80.
        /// </summary>
        public static OracleNumber FromBytes(byte[] bytes)
        {
            if (bytes.Length == 1 && bytes[0] == 0x80)
            {
                return new OracleNumberImpl(new OracleDecimal(0m));
            }

            bool positive = bytes[0] > 128;
            int exponent = positive ? bytes[0] - 193 : 62 - bytes[0];
            int count = !positive && bytes[bytes.Length - 1] == 102 ? bytes.Length - 1 : bytes.Length;
            decimal value = 0m;
            for (int i = 1; i < count; i++)
            {
                int digit = positive ? bytes[i] - 1 : 101 - bytes[i];
                value += digit * Pow100(exponent - (i - 1));
            }
            return new OracleNumberImpl(new OracleDecimal(positive ? value : -value));
        }

        private static decimal Pow100(int power)
        {
            decimal result = 1m;
            for (int i = 0; i < Math.Abs(power); i++)
            {
                result = power > 0 ? result * 100m : result / 100m;
            }
            return result;
        }
    }
}
