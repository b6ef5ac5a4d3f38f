/*
 * Groups the settings for one content manager connection: its parameters, its CMIS service
 * addresses, its security type and its content manager type.
 */
using Prirenor.Metadata.ECM;
using PrireNor.ContentManager;

namespace PrireNor.ContentManager
{
    /// <summary>
    /// Plain holder with no validation. Until they are set, the references are null and the enums
    /// hold their zero value.
    /// </summary>
    public class CECMConfiguration
    {
        private ECMConfigurationParameters _Parameters;
        private CMISServicesAddress _ServicesAddress;
        private SecurityType _SecurityType;
        private ContentManagerType _contentManagerType;

        public ECMConfigurationParameters Parameters
        {
            get { return _Parameters; }
            set { _Parameters = value; }
        }

        /// <summary>
        /// Keeps the given CMISServicesAddress instance; that type has only getters, so its
        /// addresses can change only by replacing the whole object.
        /// </summary>
        public CMISServicesAddress ServicesAddress
        {
            get { return _ServicesAddress; }
            set { _ServicesAddress = value; }
        }

        public SecurityType SecurityType
        {
            get { return _SecurityType; }
            set { _SecurityType = value; }
        }

        public ContentManagerType ContentManagerType
        {
            get { return _contentManagerType; }
            set { _contentManagerType = value; }
        }
    }
}
