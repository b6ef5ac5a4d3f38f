using Oracle.DataAccess.Types;

namespace Vision.Defs.OracleSpecific
{
    /// <summary>
    /// The OracleNumber that Vision.DA's OracleNumberFill puts in result columns when an Oracle
    /// NUMBER must keep its full precision. It holds the provider's OracleDecimal.
    /// </summary>
    public class OracleNumberImpl : OracleNumber
    {
        private readonly OracleDecimal m_oValue;

        public OracleNumberImpl(OracleDecimal oValue)
        {
            m_oValue = oValue;
        }

        public override object AsOracleParameter()
        {
            return m_oValue;
        }

        public override string ToString()
        {
            return m_oValue.ToString();
        }
    }
}
