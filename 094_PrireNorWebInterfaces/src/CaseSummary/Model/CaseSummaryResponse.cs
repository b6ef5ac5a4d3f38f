/*
 * Carries a case summary file's bytes together with its file name through two plain properties
 * backed by private fields.
 */
namespace PrireNor.Web.Interfaces.CaseSummary.Model
{
    /// <summary>
    /// Contains File and Name
    /// </summary>
    public class CaseSummaryResponse
    {
        private byte[] _caseSummaryFile;
        private string _FileName;

        /// <summary>
        /// Get/Set CaseSummaryFile
        /// </summary>
        public byte[] CaseSummaryFile
        {
            get
            {
                return _caseSummaryFile;
            }
            set
            {
                // The array is stored by reference, so later changes by the caller show through
                // this property.
                _caseSummaryFile = value;
            }
        }

        /// <summary>
        /// Get/Set FileName
        /// </summary>
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                _FileName = value;
            }
        }
    }
}
