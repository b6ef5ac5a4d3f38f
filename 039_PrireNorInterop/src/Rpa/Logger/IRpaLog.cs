namespace PrireNor.Interop.Rpa.Logger
{
    /// <summary>
    /// Interface IRpaLog
    /// </summary>
    public interface IRpaLog
    {
        /// <summary>
        /// Writes the error.
        /// </summary>
        /// <param name="sErrMsg">The s error MSG.</param>
        void WriteError(string sErrMsg);

        /// <summary>
        /// Writes the information.
        /// </summary>
        /// <param name="sInfoMsg">The s information MSG.</param>
        void WriteInfo(string sInfoMsg);

        /// <summary>
        /// Writes the warning.
        /// </summary>
        /// <param name="sWarningInfo">The s warning information.</param>
        void WriteWarning(string sWarningInfo);
    }
}
