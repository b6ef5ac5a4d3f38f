namespace Prirenor.DA.Defs.OracleSpecific
{
    /// <summary>
    /// An Oracle NUMBER value that does not fit a .NET decimal. This class does not reference
    /// Oracle.DataAccess, so code that only passes the value along needs no Oracle client; the
    /// Oracle data provider fills result columns with an implementation that does, and binds the
    /// value through AsOracleParameter. Comparable, so a query range filter can take it as a bound.
    /// </summary>
    public abstract class OracleNumber : System.IComparable
    {
        /// <summary>
        /// Size in bytes of an Oracle NUMBER: 21 data bytes plus the sign byte.
        /// </summary>
        public const int DataLength = 22;

        /// <summary>
        /// The value in its Oracle byte form, as the history log writes it.
        /// </summary>
        public abstract byte[] Bytes { get; }

        /// <summary>
        /// The value to set on an Oracle parameter.
        /// </summary>
        public abstract object AsOracleParameter();

        public abstract int CompareTo(object obj);
    }
}
