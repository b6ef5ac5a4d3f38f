/*
 * Base web service class that gives derived services business objects built from configuration.
 * The account name comes from the REMOTE_USER setting when that setting is non-empty, otherwise
 * from the request's principal, and it is cached once found. The connection string comes from the
 * DSNDB setting with a SQLOLEDB provider prefix removed. Both values feed the factory that creates
 * the user and item objects. The localization, cache and business-policy objects are created on
 * first access, and the first two can be replaced through setters.
 */
using System;
using Prirenor.Injection;
using PrireNor.BL;
using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.Defs;
using System.Web;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BAEnvironment;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services
{
    /// <summary>
    /// Base class for webservice
    /// </summary>
    public class CWebService : System.Web.Services.WebService
    {
        /// <summary>
        /// User Instance
        /// </summary>
        private PrireNor.BL.User.CUser m_oUser;

        /// <summary>
        /// Item Instance
        /// </summary>
        private PrireNor.BL.Item.CItem m_oItem;

        /// <summary>
        /// User Account
        /// </summary>
        private string m_sSAMAccountName = null;

        /// <summary>
        /// Cache BL
        /// </summary>
        protected IBLCache m_oBLCache = null;

        /// <summary>
        /// Business Policy BL
        /// </summary>
        protected IBLBusinessPolicy m_oBLBusinessPolicy = null;

        /// <summary>
        /// Localization BL
        /// </summary>
        protected IBLLocalization m_oBLLocalization = null;

        private readonly IBusinessEnvironmentService _businessEnvironmentService;

        /// <summary>
        /// Constructor
        /// </summary>
        public CWebService()
        {
            // Resolved once per instance in the constructor, because the cache object built later
            // in oBLCache is constructed with this service.
            _businessEnvironmentService = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.BAEnvironment.IBusinessEnvironmentService>.Service;
        }

        /// <summary>
        /// User get
        /// </summary>
        public virtual PrireNor.BL.User.CUser oUser
        {
            get
            {
                // Unlike the other properties, the user is never reused: every read creates a new
                // user through the factory and loads it by sSAMAccount, so each access repeats the
                // account and connection-string lookups.
                PrireNor.BL.CBLFactoryBase objFA = CBLFactoryBase.getItemFactory();
                m_oUser = objFA.CreateUser(EWFType.WebClient, sADONET);

                m_oUser.LoadUser(sSAMAccount);
                return m_oUser;
            }
        }

        /// <summary>
        /// Item get
        /// </summary>
        public CItem oItem
        {
            get
            {
                // The item is created once per instance and reused, so it keeps the connection
                // string that sADONET returned on first access.
                if (this.m_oItem == null)
                {
                    PrireNor.BL.CBLFactoryBase objFA = PrireNor.BL.CBLFactoryBase.getItemFactory();
                    m_oItem = objFA.CreateItem(EWFType.WebClient, sADONET);
                }

                return m_oItem;
            }
        }

        /// <summary>
        /// Localization BL get
        /// </summary>
        public virtual PrireNor.Defs.IBLLocalization oBLLocalization
        {
            get
            {
                if (this.m_oBLLocalization == null)
                {
                    m_oBLLocalization = new CBLLocalization();
                }

                return m_oBLLocalization;
            }
            set
            {
                this.m_oBLLocalization = value;
            }
        }

        /// <summary>
        /// Cache BL get
        /// </summary>
        public virtual PrireNor.Defs.IBLCache oBLCache
        {
            get
            {
                if (this.m_oBLCache == null)
                {
                    // Passes the environment service resolved in the constructor rather than
                    // looking it up again.
                    m_oBLCache = new CBLCache(_businessEnvironmentService);
                }

                return m_oBLCache;
            }
            set
            {
                this.m_oBLCache = value;
            }
        }

        /// <summary>
        /// Business Policy BL get
        /// </summary>
        public virtual PrireNor.Defs.IBLBusinessPolicy oBLBusinessPolicy
        {
            get
            {
                if (this.m_oBLBusinessPolicy == null)
                {
                    m_oBLBusinessPolicy = new CBLBusinessPolicy();
                }

                return m_oBLBusinessPolicy;
            }
        }

        /// <summary>
        /// User Account get
        /// </summary>
        public virtual string sSAMAccount
        {
            get
            {
                try
                {
                    if (m_sSAMAccountName == null)
                    {
                        // ReadAppSettings returns "" for a missing or empty key, so an absent
                        // REMOTE_USER and an empty one both fall back to the principal of the
                        // current request.
                        if (ReadAppSettings("REMOTE_USER") == "")
                        {
                            m_sSAMAccountName = AuthenticationTools.GetDomainAndUsernameFromPrincipal(this.Context.User);
                        }
                        else
                        {
                            m_sSAMAccountName = ReadAppSettings("REMOTE_USER");
                        }
                    }

                    // A value cached in the field is returned without another lookup until the
                    // setter replaces it.
                    return m_sSAMAccountName;
                }
                catch
                {
                    // Any exception while reading the setting or the principal yields an empty
                    // account name. The empty name is not stored, so the next read tries the
                    // lookup again.
                    return "";
                }
            }

            set
            {
                // Assigning null makes the next read perform the lookup again.
                m_sSAMAccountName = value;
            }
        }

        /// <summary>
        /// DSN Data Base Connection get
        /// </summary>
        public string sADONET
        {
            get
            {
                try
                {
                    string sValue = ReadAppSettings("DSNDB");
                    string sSearch = System.Convert.ToString("Provider=SQLOLEDB.1;");

                    // Example: "Provider=SQLOLEDB.1;Data Source=x" becomes "Data Source=x". The
                    // cut always removes the first 20 characters (the prefix length) wherever the
                    // match was found, so the strip relies on the prefix leading the value.
                    if (sValue.IndexOf(sSearch) > -1)
                    {
                        sValue = sValue.Substring(sSearch.Length, sValue.Length - sSearch.Length);
                    }

                    return sValue;
                }
                catch
                {
                    // Any failure, such as a null setting value, yields an empty connection
                    // string.
                    return "";
                }
            }
        }

        /// <summary>
        /// Read a configuration value from the settings file
        /// </summary>
        /// <param name="sKey">Key</param>
        /// <returns>Value</returns>
        public string ReadAppSettings(string sKey)
        {
            // With "" as the default, callers cannot tell a missing key from one set to an empty
            // value.
            return this.ReadAppSettings(sKey, "");
        }

        /// <summary>
        /// Read a configuration value from the settings file
        /// </summary>
        /// <param name="sKey">Key</param>
        /// <param name="sDefaultValue">sDefaultValue</param>
        /// <returns>Value</returns>
        public string ReadAppSettings(string sKey, string sDefaultValue)
        {
            // The raw value may be null for a missing key. IsNull then swaps in the default for
            // null, DBNull or any value whose text is empty.
            string sValue = CSettingsFactory.Settings[sKey];

            if (IsNull(sValue))
            {
                sValue = sDefaultValue;
            }

            return sValue;
        }

        /// <summary>
        /// Checks whether a value is null
        /// </summary>
        /// <param name="oValue">Value which will be validated</param>
        /// <returns>true is value is null or empty, otherwise, false</returns>
        public static bool IsNull(object oValue)
        {
            //Empty
            if (oValue == null)
            {
                return true;
            }

            //DBNULL
            if (oValue == System.DBNull.Value)
            {
                return true;
            }

            //String empty
            if (oValue.ToString() == "")
            {
                // The check uses ToString, so a non-string value whose text is empty also counts
                // as null.
                return true;
            }

            return false;
        }
    }
}
