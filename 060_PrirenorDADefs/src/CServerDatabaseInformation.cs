/*
 * Holds a database server's version, level and edition as set at construction, and turns version
 * and edition values into names. A CServerDatabaseInformation object cannot be changed after
 * construction, and its display-name properties call the static switch methods of
 * EServerVersionNames and EServerEditionNames. Those switch methods throw ArgumentException for
 * any value they do not list. The name parsers fall back to None, and GetDBServerVersionName falls
 * back to the name of None.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace Prirenor.DA.Defs
{
    /// <summary>
    /// Only the constructor writes the fields, and the properties that read them are get-only.
    /// </summary>
    public class CServerDatabaseInformation
    {
        /// <summary>
        /// This field has no initializer, but the constructor always sets it together with the
        /// other two fields.
        /// </summary>
        private EServerLevel m_oServerLevel;

        private EServerVersion m_oServerVersion = EServerVersion.None;

        private EServerEdition m_oServerEdition = EServerEdition.None;

        /// <summary>
        /// Values are stored as given with no check. An undefined value is kept and only shows up
        /// when a display-name property is read.
        /// </summary>
        public CServerDatabaseInformation(Prirenor.DA.Defs.EServerVersion serverVersion, Prirenor.DA.Defs.EServerLevel serverLevel, Prirenor.DA.Defs.EServerEdition serverEdition)
        {
            this.m_oServerVersion = serverVersion;
            this.m_oServerLevel = serverLevel;
            this.m_oServerEdition = serverEdition;
        }

        public Prirenor.DA.Defs.EServerVersion ServerVersion
        {
            get
            {
                return this.m_oServerVersion;
            }
        }

        /// <summary>
        /// Computed on every read. It throws ArgumentException if the stored version is not one of
        /// the cases listed in GetDBServerVersionDisplayName.
        /// </summary>
        public String ServerVersionDisplayName
        {
            get
            {
                return EServerVersionNames.GetDBServerVersionDisplayName(this.m_oServerVersion);
            }
        }

        public Prirenor.DA.Defs.EServerLevel ServerLevel
        {
            get
            {
                return this.m_oServerLevel;
            }
        }

        public EServerEdition ServerEdition
        {
            get
            {
                return this.m_oServerEdition;
            }
        }

        /// <summary>
        /// Works like ServerVersionDisplayName but for the edition, so an unlisted edition value
        /// throws when read.
        /// </summary>
        public String ServerEditionDisplayName
        {
            get
            {
                return EServerEditionNames.GetDBServerEditionDisplayName(this.m_oServerEdition);
            }
        }

    }

    public class EServerEditionNames
    {

        /// <summary>
        /// Returned by the parser below for any name that does not parse.
        /// </summary>
        static EServerEdition m_oDefaultServerEdition = EServerEdition.None;

        /// <summary>
        /// Parses an edition name despite the method's name. A null, empty or unknown name returns
        /// None rather than throwing, and a numeric string parses through Enum.Parse without a
        /// membership check.
        /// </summary>
        public static EServerEdition GetDBServerVersionByName(String sServerEditionName)
        {
            EServerEdition EServerEdition;
            try
            {
                EServerEdition = (EServerEdition)Enum.Parse(typeof(EServerEdition), sServerEditionName);
                return EServerEdition;
            }
            catch
            {
                return m_oDefaultServerEdition;
            }
        }

        public static String GetDBServerEditionDisplayName(EServerEdition eServerEditionType)
        {
            // Maps each listed edition to the text shown to users. These strings are not the enum
            // member names, so they cannot be passed back into the parser.
            switch (eServerEditionType)
            {
                case EServerEdition.None:
                    return "Undefined";
                case EServerEdition.Desktop:
                    return "Desktop Edition";
                case EServerEdition.Personal:
                    return "Personal Edition";
                case EServerEdition.Express:
                    return "Prirenor Edition";
                case EServerEdition.ExpressWithAdvancedServices:
                    return "Prirenor With AdvancedServices Edition";
                case EServerEdition.Web:
                    return "Web Edition";
                case EServerEdition.Workgroup:
                    return "Workgroup Edition";
                case EServerEdition.Standard:
                    return "Standard Edition";
                case EServerEdition.StandardOne:
                    return "Standard Edition One";
                case EServerEdition.Developer:
                    return "Developer Edition";
                case EServerEdition.Enterprise:
                    return "Prirenor Edition";
                case EServerEdition.EnterpriseEvaluation:
                    return "Prirenor Evaluation Edition";
                case EServerEdition.WindowsEmbeddedSQL:
                    return "Windows Embedded SQL";
                case EServerEdition.EnterpriseEditionCoreBasedLicensing:
                    return "Prirenor Edition: Core-based Licensing";
                case EServerEdition.BusinessIntelligence:
                    return "Business Intelligence";
                // Any edition outside the listed cases, such as (EServerEdition)999, throws an
                // ArgumentException with no message.
                default:
                    throw new System.ArgumentException();
            }

        }
    }

    public class EServerVersionNames
    {

        /// <summary>
        /// Fallback for both the name parser and GetDBServerVersionName.
        /// </summary>
        static EServerVersion m_oDefaultServerVersion = EServerVersion.None;

        public static EServerVersion GetDBServerVersionByName(String sServerVersionName)
        {
            EServerVersion EServerVersion;
            try
            {
                EServerVersion = (EServerVersion)Enum.Parse(typeof(EServerVersion), sServerVersionName);
                return EServerVersion;
            }
            catch
            {
                return m_oDefaultServerVersion;
            }
        }

        /// <summary>
        /// Builds the user-facing text for a version and, unlike GetDBServerVersionName, has no
        /// fallback. For example, SqlServer_2008 gives "Sql Server 2008".
        /// </summary>
        public static String GetDBServerVersionDisplayName(EServerVersion eServerVersionType)
        {
            switch (eServerVersionType)
            {
                case EServerVersion.None:
                    return "Undefined";
                case EServerVersion.SqlServer_6:
                    return "Sql Server 6";
                case EServerVersion.SqlServer_7:
                    return "Sql Server 7";
                case EServerVersion.SqlServer_2000:
                    return "Sql Server 2000";
                case EServerVersion.SqlServer_2005:
                    return "Sql Server 2005";
                case EServerVersion.SqlServer_2008:
                    return "Sql Server 2008";
                case EServerVersion.SqlServer_2012:
                    return "Sql Server 2012";
                case EServerVersion.SqlServer_2014:
                    return "Sql Server 2014";
                case EServerVersion.SqlServer_2016:
                    return "Sql Server 2016";
                case EServerVersion.SqlServer_2017:
                    return "Sql Server 2017";
                case EServerVersion.SqlServer_2019:
                    return "Sql Server 2019";

                case EServerVersion.Oracle_7:
                    return "Oracle 7";
                case EServerVersion.Oracle_8i:
                    return "Oracle 8i";
                case EServerVersion.Oracle_9i:
                    return "Oracle 9i";
                case EServerVersion.Oracle_10g:
                    return "Oracle 10g";
                case EServerVersion.Oracle_11g:
                    return "Oracle 11g";
                case EServerVersion.Oracle_12c:
                    return "Oracle 12c";
                case EServerVersion.Oracle_18c:
                    return "Oracle 18c";
                case EServerVersion.Oracle_19c:
                    return "Oracle 19c";
                    

                // An unlisted value throws here, where GetDBServerVersionName would return the
                // name of None instead.
                default:
                    throw new System.ArgumentException();
            }

        }

        /// <summary>
        /// Returns the enum member name, which GetDBServerVersionByName can parse back. For
        /// example, (EServerVersion)999 gives "None".
        /// </summary>
        public static String GetDBServerVersionName(EServerVersion oServerVersionType)
        {

            if (Enum.IsDefined(typeof(EServerVersion), oServerVersionType))
            {
                return Enum.GetName(typeof(EServerVersion), oServerVersionType);
            }
            else
            {
                return Enum.GetName(typeof(EServerVersion), m_oDefaultServerVersion);
            }
        }
    }
}
