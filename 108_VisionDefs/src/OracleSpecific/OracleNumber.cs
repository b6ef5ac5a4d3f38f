namespace Vision.Defs.OracleSpecific
{
    /// <summary>
    /// An Oracle NUMBER value that does not fit a .NET decimal. The class itself does not use
    /// Oracle.DataAccess (see IOracleNumberFactory); the Oracle data provider fills result columns
    /// with an implementation that does, and binds the value through AsOracleParameter.
    /// </summary>
    public abstract class OracleNumber
    {
        /// <summary>
        /// The value to set on an Oracle parameter.
        /// </summary>
        public abstract object AsOracleParameter();
    }
}
