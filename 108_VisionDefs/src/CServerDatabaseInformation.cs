/*
 * Holds the version, level and edition of a database server, and turns version and edition into
 * display labels through two static switch tables; the level has no label. Each display-name
 * property calls its table on every read. A value with no case therefore throws ArgumentException
 * from the getter, not from the constructor.
 */
using System;

namespace Vision.Defs
{
    /// <summary>
    /// Version, level and edition of the database server, as the data providers read them when they
    /// check whether the server is supported. The values are set once in the constructor.
    /// </summary>
    public class CServerDatabaseInformation
    {
        /// <summary>
        /// Never reassigned after construction, though it is not readonly.
        /// </summary>
        private EServerVersion m_oServerVersion;

        private EServerLevel m_oServerLevel;

        private EServerEdition m_oServerEdition;

        /// <summary>
        /// Stores the values without checking them, so an out-of-range enum value is accepted here
        /// and fails only when a display name is read.
        /// </summary>
        public CServerDatabaseInformation(EServerVersion serverVersion, EServerLevel serverLevel, EServerEdition serverEdition)
        {
            this.m_oServerVersion = serverVersion;
            this.m_oServerLevel = serverLevel;
            this.m_oServerEdition = serverEdition;
        }

        public EServerVersion ServerVersion
        {
            get { return this.m_oServerVersion; }
        }

        public String ServerVersionDisplayName
        {
            // Computed on each read; for SqlServer_2008 it returns "Sql Server 2008".
            get { return EServerVersionNames.GetDBServerVersionDisplayName(this.m_oServerVersion); }
        }

        public EServerLevel ServerLevel
        {
            get { return this.m_oServerLevel; }
        }

        public EServerEdition ServerEdition
        {
            get { return this.m_oServerEdition; }
        }

        public String ServerEditionDisplayName
        {
            // Computed on each read; for Express it returns "Express Edition".
            get { return EServerEditionNames.GetDBServerEditionDisplayName(this.m_oServerEdition); }
        }
    }

    /// <summary>
    /// User-facing labels of the server editions.
    /// </summary>
    public class EServerEditionNames
    {
        /// <summary>
        /// An edition with no label (a value cast from an integer) throws ArgumentException.
        /// </summary>
        public static String GetDBServerEditionDisplayName(EServerEdition eServerEditionType)
        {
            // Labels do not follow the member names: StandardOne gives "Standard Edition One" and
            // SqlServerManagementStudio gives "Management Studio". A new member therefore needs
            // its own case.
            switch (eServerEditionType)
            {
                case EServerEdition.None:
                    return "Undefined";
                case EServerEdition.Desktop:
                    return "Desktop Edition";
                case EServerEdition.Personal:
                    return "Personal Edition";
                case EServerEdition.Express:
                    return "Express Edition";
                case EServerEdition.ExpressWithAdvancedServices:
                    return "Express With Advanced Services Edition";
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
                    return "Enterprise Edition";
                case EServerEdition.EnterpriseEvaluation:
                    return "Enterprise Evaluation Edition";
                case EServerEdition.WindowsEmbeddedSQL:
                    return "Windows Embedded SQL";
                case EServerEdition.EnterpriseEditionCoreBasedLicensing:
                    return "Enterprise Edition: Core-based Licensing";
                case EServerEdition.BusinessIntelligence:
                    return "Business Intelligence";
                case EServerEdition.SqlServerManagementStudio:
                    return "Management Studio";
                case EServerEdition.SqlServerStandardEvaluationVersion:
                    return "Standard Evaluation Edition";
                // Reached by any value without a case, including members added to the enum without
                // a matching case here.
                default:
                    // The exception carries no message or parameter name.
                    throw new System.ArgumentException();
            }
        }
    }

    /// <summary>
    /// User-facing labels of the server versions.
    /// </summary>
    public class EServerVersionNames
    {
        /// <summary>
        /// A version with no label (a value cast from an integer) throws ArgumentException.
        /// </summary>
        public static String GetDBServerVersionDisplayName(EServerVersion eServerVersionType)
        {
            // Labels follow the member names, with the underscore read as a space and SqlServer
            // split in two; for example, SqlServer_2012 gives "Sql Server 2012".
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
                // As with editions, a value without a case throws here, so
                // ServerVersionDisplayName throws too.
                default:
                    throw new System.ArgumentException();
            }
        }
    }
}
