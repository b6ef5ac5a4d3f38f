using System;
using System.Collections;
using System.Reflection;
using System.Globalization;
using Prirenor.UtilCommon;
using Prirenor.Injection;
using Prirenor.DA;

namespace PrireNor.Defs
{
    /// <summary>
    /// Performs comparisons between an object's properties
    /// </summary>
    public class PropertyComparer : System.Collections.IComparer
    {
        Type m_tpTypeMetadata;
        PropertyInfo m_fiPropertyMetadata;
        CultureInfo m_ciCulture;

        /// <summary>
        /// Constructs a new comparer to compare the specified object's property
        /// </summary>
        /// <param name="tpType">Object type to compare</param>
        /// <param name="sPropertyName">Property name to compare</param>
        public PropertyComparer(Type tpType, string sPropertyName)
        {
            m_tpTypeMetadata = tpType;
            // GetProperty returns null for an unknown or non-public name; nothing here checks for
            // that.
            m_fiPropertyMetadata = tpType.GetProperty(sPropertyName);
            // Without a culture argument, strings compare with the invariant culture rather than
            // the thread culture.
            m_ciCulture = System.Globalization.CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Constructs a new comparer to compare the specified object's poperty
        /// </summary>
        /// <param name="tpType">Object type to compare</param>
        /// <param name="sPropertyName">Property name to compare</param>
        /// <param name="ciCulture">Culture to use to compare. The comparisons true only if Objects are string</param>
        public PropertyComparer(Type tpType, string sPropertyName, CultureInfo ciCulture)
        {
            m_tpTypeMetadata = tpType;
            m_fiPropertyMetadata = tpType.GetProperty(sPropertyName);
            // A null culture skips string-specific comparison, so strings fall back to their
            // IComparable ordering.
            m_ciCulture = ciCulture;
        }

        /// <summary>
        /// Compares the specified object's property
        /// </summary>
        /// <param name="oX">First object to compare</param>
        /// <param name="oY">Second object to compare</param>
        /// <returns>Less than zero, '0' or greater than zero depending if the first is greater than, 
        /// equal or less than the second</returns>
        public int Compare(Object oX, Object oY)
        {
            // The property is looked up once in the constructor; if the name was not found it is
            // null and every Compare throws NullReferenceException.
            return InternalCompare(m_fiPropertyMetadata.GetValue(oX, null),
                                        m_fiPropertyMetadata.GetValue(oY, null));
        }

        /// <summary>
        /// Compares two Objects of same type
        /// </summary>
        /// <param name="oX">First Object</param>
        /// <param name="oY">Second Object</param>
        /// <returns>Less than zero, '0' or greater than zero depending if the first is greater than, 
        /// equal or less than the second</returns>
        private int InternalCompare(object oX, object oY)
        {
            // Reference equality handles both-null and same-instance; after it, a null sorts
            // before any non-null value.
            if (oX == oY) return 0;
            if (oX == null) return -1;
            if (oY == null) return 1;

            // Strings are compared with the culture's rules only when both values are strings;
            // otherwise IComparable is used.
            if (m_ciCulture != null)
            {
                string stringX = oX as string;
                string stringY = oY as string;

                if (stringX != null && stringY != null) 
                    return m_ciCulture.CompareInfo.Compare(stringX, stringY);
            }

            IComparable icOneIComparable = oX as IComparable;

            if (icOneIComparable != null) 
                return icOneIComparable.CompareTo(oY);

            IComparable icTwoIComparable = oY as IComparable;

            // The result is negated because the comparison runs from oY's side, which keeps the
            // sign meaning "oX relative to oY".
            if (icTwoIComparable != null) 
                return -icTwoIComparable.CompareTo(oX);

            throw new ArgumentException(CResources.GetResourceString("CUtil_NoCompare", "Unable to compare objects."));
        }
    }

    #region DatabaseVersions

    public class CDatabaseVersions
    {
        /// <summary>
        /// Together these memoise the outcome of the first check across all IsDbVersionSupported
        /// overloads; only a supported result short-circuits later calls, so a failed check is
        /// repeated each time until it succeeds or Reset is called.
        /// </summary>
        static bool isVersionSupported = false;
        static bool isVersionChecked = false;

        // Remove description: Is required to create a new version in database versions supported when upload a new version of prirenor
        //Array with all prirenor builds
        static CDatabaseVersion[] PrireNorVersions =
        {
            new CDatabaseVersion(EPrireNorDBBuild.R9_1, EPrireNorDBBuildSP.SP0, true),
            new CDatabaseVersion(EPrireNorDBBuild.R9_0, EPrireNorDBBuildSP.SP0, false),
            new CDatabaseVersion(EPrireNorDBBuild.R9_0, EPrireNorDBBuildSP.SP1, false),
            new CDatabaseVersion(EPrireNorDBBuild.R9_0, EPrireNorDBBuildSP.SP2, false),
            new CDatabaseVersion(EPrireNorDBBuild.R9_0, EPrireNorDBBuildSP.SP3, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8_6, EPrireNorDBBuildSP.SP0, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8_6, EPrireNorDBBuildSP.SP1, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8_5, EPrireNorDBBuildSP.SP0, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8_5, EPrireNorDBBuildSP.SP1, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP0, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP1, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP2, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP3, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP4, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP5, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP6, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP7, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP8, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP9, false),
            new CDatabaseVersion(EPrireNorDBBuild.R8, EPrireNorDBBuildSP.SP10, false),
            new CDatabaseVersion(EPrireNorDBBuild.R7, EPrireNorDBBuildSP.SP0, false),
            new CDatabaseVersion(EPrireNorDBBuild.R7, EPrireNorDBBuildSP.SP1, false),
            new CDatabaseVersion(EPrireNorDBBuild.R7, EPrireNorDBBuildSP.SP2, false),
            new CDatabaseVersion(EPrireNorDBBuild.R6, EPrireNorDBBuildSP.SP0, false),
            new CDatabaseVersion(EPrireNorDBBuild.R6, EPrireNorDBBuildSP.SP1, false),
            new CDatabaseVersion(EPrireNorDBBuild.R6, EPrireNorDBBuildSP.SP2, false),
            new CDatabaseVersion(EPrireNorDBBuild.R6, EPrireNorDBBuildSP.SP3, false),
            new CDatabaseVersion(EPrireNorDBBuild.R6, EPrireNorDBBuildSP.SP4, false),
            new CDatabaseVersion(EPrireNorDBBuild.R6, EPrireNorDBBuildSP.SP5, false),
            new CDatabaseVersion(EPrireNorDBBuild.R5, EPrireNorDBBuildSP.SP0, false),
            new CDatabaseVersion(EPrireNorDBBuild.R5, EPrireNorDBBuildSP.SP1, false),
            new CDatabaseVersion(EPrireNorDBBuild.R5, EPrireNorDBBuildSP.SP2, false),
            new CDatabaseVersion(EPrireNorDBBuild.R5, EPrireNorDBBuildSP.SP3, false),
            new CDatabaseVersion(EPrireNorDBBuild.R5, EPrireNorDBBuildSP.SP4, false),
        };
        private static string sCheckVersionMessage;

        /// <summary>
        /// Clears the cached result so the next IsDbVersionSupported call checks the database
        /// again.
        /// </summary>
        public static void Reset()
        {
            isVersionSupported = false;
            isVersionChecked = false;
        }

        /// <summary>
        /// This function says if the Prirenor is actually compatible with the Database DBBuild and Database ServicePack
        /// </summary>
        /// <param name="ePrireNorDBBuild">The actually prirenor DBBuild</param>
        /// <param name="ePrireNorDBBuildSP">The actually prirenor Service Pack</param>
        public static bool IsDbVersionSupported(
                                        EPrireNorDBBuild ePrireNorDBBuild,
                                        EPrireNorDBBuildSP ePrireNorDBBuildSP,
                                        out string sOutMessage)
        {
            //Cache the first result
            if (isVersionChecked && isVersionSupported)
            {
                sOutMessage = sCheckVersionMessage;
                return isVersionSupported;
            }

            bool bOut = IsDbVersionSupported(ePrireNorDBBuild, ePrireNorDBBuildSP);
            sOutMessage = string.Empty;

            if (!bOut)
            {
                string strSP = string.Empty;

                if (ePrireNorDBBuildSP != EPrireNorDBBuildSP.SP0)
                {
                    strSP = string.Format(" Service Pack {0}", (int)ePrireNorDBBuildSP);
                }

                sOutMessage = string.Format("Prirenor database version DbBuild {0}{1} is not supported. This Prirenor version ({2}) only supports {3}",
                                                              (int)ePrireNorDBBuild,
                                                              strSP,
                                                              Assembly.GetExecutingAssembly().GetName().Version,
                                                              ListAllDbVersionsSupported());

            }

            // Record the outcome even when unsupported; later calls still recheck because the
            // cache is honoured only when isVersionSupported is true.
            isVersionChecked = true;
            isVersionSupported = bOut;
            sCheckVersionMessage = sOutMessage;

            return bOut;
        }

        /// <summary>
        /// This function says if the Prirenor is actually compatible with the Database DBBuild and Database ServicePack
        /// </summary>
        /// <param name="configuration">Database configuration</param>
        /// <param name="iDataBaseDBBuild">The actually prirenor DBBuild</param>
        /// <param name="iDataBaseServicePack">The actually prirenor Service Pack</param>
        /// <param name="sOutMessage">Output message</param>
        /// <returns>If the database is supported or not</returns>
        public static bool IsDbVersionSupported(CConfiguration configuration,
                                                int iDataBaseDBBuild,
                                                int iDataBaseServicePack,
                                                out string sOutMessage)
        {
            //Cache the first result
            if (isVersionChecked && isVersionSupported)
            {
                sOutMessage = sCheckVersionMessage;
                return isVersionSupported;
            }

            bool bOut;

            // Values outside either enum cannot be looked up in the version table, so they are
            // rejected here with the same message format as the enum overload.
            if (Enum.IsDefined(typeof(EPrireNorDBBuild), iDataBaseDBBuild) &&
                Enum.IsDefined(typeof(EPrireNorDBBuildSP), iDataBaseServicePack))
            {
                //Get enum values
                EPrireNorDBBuild ePrireNorDBBuild = (EPrireNorDBBuild)Enum.ToObject(typeof(EPrireNorDBBuild), iDataBaseDBBuild);
                EPrireNorDBBuildSP ePrireNorDBBuildSP = (EPrireNorDBBuildSP)Enum.ToObject(typeof(EPrireNorDBBuildSP), iDataBaseServicePack);

                bOut = IsDbVersionSupported(ePrireNorDBBuild, ePrireNorDBBuildSP, out sOutMessage);
            }
            else
            {
                string strSP = string.Empty;

                // SP0 is omitted from the message, so build 5 with service pack 0 reads "DbBuild
                // 5" and with service pack 2 reads "DbBuild 5 Service Pack 2".
                if (iDataBaseServicePack != Convert.ToInt32(EPrireNorDBBuildSP.SP0))
                {
                    strSP = string.Format(" Service Pack {0}", iDataBaseServicePack);
                }

                bOut = false;
                sOutMessage = string.Format("Prirenor database version DbBuild {0}{1} is not supported. This Prirenor version ({2}) only supports {3}",
                                                        iDataBaseDBBuild,
                                                        strSP,
                                                        Assembly.GetExecutingAssembly().GetName().Version,
                                                        ListAllDbVersionsSupported());
            }

            isVersionChecked = true;
            isVersionSupported = bOut;
            sCheckVersionMessage = sOutMessage;

            return bOut;
        }

        /// <summary>
        /// This function says if the Prirenor is actually compatible with the Database DBBuild and Database ServicePack
        /// </summary>
        /// <param name="dpDataProvider">Data provider object</param>
        /// <param name="sOutMessage">Sent back a description of the error produced during validation</param>
        /// <param name="forceQueryToDB">Forces to look in DB for the version</param>
        /// <returns>If a version of database is supported or not</returns>
        public static bool IsDbVersionSupported(IDataProvider dpDataProvider, out string sOutMessage, Boolean forceQueryToDB = false)
        {
            //Check agains supported versions
            bool bOut = false;
            int iDataBaseDBBuild = -1;
            int iDataBaseServicePack = -1;
            bool unicodeSupported = false;

            sOutMessage = string.Empty;

            //Cache the first result
            if (isVersionChecked && isVersionSupported)
            {
                sOutMessage = sCheckVersionMessage;
                return isVersionSupported;
            }

            try
            {
                IsDBVersionSupported(dpDataProvider.DatabaseConfiguration, ref iDataBaseDBBuild, ref iDataBaseServicePack, forceQueryToDB);
            }
            catch (Exception ex)
            {
                bOut = false;

                // A connection failure is told apart from other errors only by the inner
                // exception's message text.
                if (ex.InnerException != null && ex.InnerException.Message.Contains("Connection not found"))
                {
                    // Format argument {1} is the data source and {0} the catalog, so the text
                    // reads server.database.
                    sOutMessage = string.Format("The database connection to {1}.{0} has failed. Unable to found DbBuild version. {2}",
                                            CConfiguration.GetDSNProperty(dpDataProvider.ConnectionString, "Initial Catalog"),
                                            CConfiguration.GetDSNProperty(dpDataProvider.ConnectionString, "Data Source"),
                                            ex.Message);
                }
                else
                {
                    sOutMessage = string.Format("Unable to found DbBuild version in database {1}.{0}. {2}",
                                            CConfiguration.GetDSNProperty(dpDataProvider.ConnectionString, "Initial Catalog"),
                                            CConfiguration.GetDSNProperty(dpDataProvider.ConnectionString, "Data Source"),
                                            ex.Message);
                }
            }

            // Both values stay -1 when reading the version threw, so the catch block's message is
            // kept and bOut remains false.
            if (iDataBaseDBBuild != -1 && iDataBaseServicePack != -1)
            {
                // This call overwrites sOutMessage and also writes the shared cache fields before
                // this method writes them again below.
                bOut = IsDbVersionSupported(dpDataProvider.DatabaseConfiguration, iDataBaseDBBuild, iDataBaseServicePack, out sOutMessage);
            }

            if (bOut)
            {
                // Unicode support is queried only for builds at or above R9_1; older supported
                // builds leave it false. The flag is set only when the version is supported, so a
                // failed check leaves the previous value of CConfiguration.UnicodeSupportEnabled
                // in place.
                if (iDataBaseDBBuild >= Convert.ToInt32(EPrireNorDBBuild.R9_1))
                {
                    unicodeSupported = CDAUtil.GetDatabaseUnicodeSupport(dpDataProvider);
                }

                CConfiguration.UnicodeSupportEnabled = unicodeSupported;
            }

            isVersionChecked = true;
            isVersionSupported = bOut;
            sCheckVersionMessage = sOutMessage;

            return bOut;
        }

        /// <summary>
        /// Gets the version of database from the parameter table
        /// </summary>
        /// <param name="configuration">Database configuration</param>
        /// <param name="_iDataBaseBuild">Database build number</param>
        /// <param name="_iDataBaseServicePack">Database service pack number</param>
        /// <param name="forceSearchValueInDB">Forces to search value in database and not in cache</param>
        private static void IsDBVersionSupported(CConfiguration configuration, ref int _iDataBaseBuild, ref int _iDataBaseServicePack, Boolean forceSearchValueInDB = false)
        {
            /** get the service to use */
            Prirenor.Metadata.Configuration.IPrirenorInfoManager prirenorInfoManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Configuration.IPrirenorInfoManager>.Service;

            // Convert.ToInt32 throws on a non-numeric value; the caller catches that and reports
            // it as an unreadable DbBuild version.
            _iDataBaseBuild = Convert.ToInt32(prirenorInfoManager.GetValue(Prirenor.Metadata.Configuration.PrirenorInfoKeys.DBBuild, configuration, forceSearchValueInDB));

            string sVersion = prirenorInfoManager.GetValue(Prirenor.Metadata.Configuration.PrirenorInfoKeys.ServicePack, configuration, forceSearchValueInDB);

            // An empty service pack value is read as service pack 0, so a database with no service
            // pack entry matches the SP0 rows of the version table.
            if (sVersion.Length == 0)
                _iDataBaseServicePack = 0;
            else
                _iDataBaseServicePack = Convert.ToInt32(sVersion);
        }

        /// <summary>
        /// This function says if the Prirenor is actually compatible with the Database DBBuild and Database ServicePack
        /// </summary>
        /// <param name="sOutMessage">Sent back a description of the error produced during validation</param>
        public static bool IsDbVersionSupported(out string sOutMessage)
        {
            bool bOut = false;
            IDataProvider dpDataProvider = null;

            sOutMessage = string.Empty;

            //Cache the first result
            if (isVersionChecked && isVersionSupported)
            {
                sOutMessage = sCheckVersionMessage;
                return isVersionSupported;
            }

            //Get configuration from settingsmanager
            try
            {
                dpDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            }
            catch (Exception ex)
            {
                bOut = false;
                sOutMessage = string.Format("Unable to find database configuration PROVIDERTYPE: '{1}', DSNDB: '{0}'. {2}",
                                            CConfiguration.DefaultConfiguration.Database,
                                            CConfiguration.DefaultConfiguration.Server,
                                            ex.Message);
            }

            // The provider is disposed only on the path that created it; if creation threw, the
            // configuration error message is the one cached below.
            if (dpDataProvider != null)
            {
                // The forceQueryToDB default of false is used here, so the version may come from
                // the cache of the info manager.
                bOut = IsDbVersionSupported(dpDataProvider, out sOutMessage);
                dpDataProvider.Dispose();
            }

            isVersionChecked = true;
            isVersionSupported = bOut;
            sCheckVersionMessage = sOutMessage;

            return bOut;
        }

        /// <summary>
        /// This function says if the Prirenor is actually compatible with the Database DBBuild and Database ServicePack
        /// </summary>
        /// <param name="ePrireNorDBBuild">The actually prirenor DBBuild</param>
        /// <param name="ePrireNorDBBuildSP">The actually prirenor Service Pack</param>
        private static bool IsDbVersionSupported(EPrireNorDBBuild ePrireNorDBBuild, EPrireNorDBBuildSP ePrireNorDBBuildSP)
        {
            // The table is scanned for the first entry matching both build and service pack; a
            // pair that is absent counts as unsupported, the same as a row marked false.
            CDatabaseVersion RequestedPrireNorVersion = null;
            //Look for it
            foreach (CDatabaseVersion PrireNorVersion in PrireNorVersions)
            {
                if (PrireNorVersion.m_ePrireNorDBBuild == ePrireNorDBBuild &&
                    PrireNorVersion.m_ePrireNorDBBuildSP == ePrireNorDBBuildSP)
                {
                    RequestedPrireNorVersion = PrireNorVersion;
                    break;
                }
            }
            return (RequestedPrireNorVersion != null && RequestedPrireNorVersion.m_bIsSupported);
        }

        /// <summary>
        /// Lists all the supported database versions
        /// </summary>
        private static string ListAllDbVersionsSupported()
        {
            // Only rows marked supported are listed, in table order, joined by ", "; with R9_1 SP0
            // as the only supported row this gives "DbBuild" followed by that build's integer
            // value, with no SP suffix.
            string sOut = string.Empty;

            foreach (CDatabaseVersion PrireNorVersion in PrireNorVersions)
            {
                if (PrireNorVersion.m_bIsSupported)
                {
                    string sSeparator = string.Empty;
                    string sSP = string.Empty;

                    if (sOut.Length > 0)
                    {
                        sSeparator = ", ";
                    }

                    if (PrireNorVersion.m_ePrireNorDBBuildSP != EPrireNorDBBuildSP.SP0)
                    {
                        sSP = string.Format(" SP{0}", (int)PrireNorVersion.m_ePrireNorDBBuildSP);
                    }

                    sOut += string.Format("{0}DbBuild{1}{2}", sSeparator, (int)PrireNorVersion.m_ePrireNorDBBuild, sSP);
                }
            }

            return sOut;
        }

        /// <summary>
        /// One row of the version table: a build, a service pack and whether this release accepts
        /// that pair.
        /// </summary>
        class CDatabaseVersion
        {
            public EPrireNorDBBuild m_ePrireNorDBBuild;
            public EPrireNorDBBuildSP m_ePrireNorDBBuildSP;
            public bool m_bIsSupported;

            public CDatabaseVersion(EPrireNorDBBuild ePrireNorDBBuild, EPrireNorDBBuildSP ePrireNorDBBuildSP, bool bIsSupported)
            {
                m_ePrireNorDBBuild = ePrireNorDBBuild;
                m_ePrireNorDBBuildSP = ePrireNorDBBuildSP;
                m_bIsSupported = bIsSupported;
            }
        }
    }

    /// <summary>
    /// Every constructor sets Prefix to Defs so errors of this type carry the same prefix,
    /// including after deserialization.
    /// </summary>
    [Serializable]
    public class CDatabaseVersionException : BaseApplicationException
    {
        public CDatabaseVersionException()
            : base()
        {
            Prefix = EPrefix.Defs;
        }

        public CDatabaseVersionException(ENumberError idError, string sMessage)
            : base(idError, sMessage)
        {
            Prefix = EPrefix.Defs;
        }

        public CDatabaseVersionException(ENumberError idError, string sMessage, Exception inner)
            : base(idError, sMessage, inner)
        {
            Prefix = EPrefix.Defs;
        }

        protected CDatabaseVersionException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Prefix is set again after base deserialization so a deserialized instance matches
            // one built directly.
            Prefix = EPrefix.Defs;
        }
    }

    #endregion
}
