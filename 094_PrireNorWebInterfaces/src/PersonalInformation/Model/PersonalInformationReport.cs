/*
 * Holds a personal-information file's bytes and name behind plain backing-field properties, with
 * no validation or copying.
 */
namespace PrireNor.Web.Interfaces.PersonalInformation.Model
{
    public class PersonalInformationReport
    {
        private byte[] _personalInformationFile;

        private string _FileName;

        #region Properties

        /// <summary>
        /// The array is stored and returned by reference, so changes made through either side are
        /// visible to the other.
        /// </summary>
        public byte[] PersonalInformationFile
        {
            get
            {
                return _personalInformationFile;
            }

            set
            {
                _personalInformationFile = value;
            }
        }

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

        #endregion Properties
    }
}
