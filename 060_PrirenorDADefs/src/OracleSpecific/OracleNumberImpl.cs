using Oracle.DataAccess.Types;

namespace Prirenor.DA.Defs.OracleSpecific
{
    /// <summary>
    /// The OracleNumber the Oracle data provider puts in result columns (OracleNumberFill) when the
    /// value must keep the full precision of an Oracle NUMBER.
    /// </summary>
    public class OracleNumberImpl : OracleNumber
    {
        private readonly OracleDecimal m_oValue;

        public OracleNumberImpl(OracleDecimal oValue)
        {
            m_oValue = oValue;
        }

        public override byte[] Bytes
        {
            get { return m_oValue.BinData; }
        }

        public override object AsOracleParameter()
        {
            return m_oValue;
        }

        public override int CompareTo(object obj)
        {
            return m_oValue.CompareTo(((OracleNumberImpl)obj).m_oValue);
        }

        public override string ToString()
        {
            return m_oValue.ToString();
        }
    }
}
