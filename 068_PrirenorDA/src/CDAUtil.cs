using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Text;
using System.Data;
using Prirenor.DA.Defs;
using System.Data.Common;
using Prirenor.DA.Exceptions;
using Prirenor.Diagnostics;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Thread;
using Prirenor.DA.MySQL;
using Prirenor.Diagnostics.Collector;
using Prirenor.Settings;
using System.Diagnostics;


namespace Prirenor.DA
{
    /// <summary>
    /// Class that has general methods-utilities to manipulate and use the provider
    /// </summary>
    public class CDAUtil
    {
        /// <summary>
        /// Line end between generated SQL statements.
        /// </summary>
        public const string CRLF = "\r\n";

        /// <summary>
        /// The provider is created on first access of DefaultDP, and that creation happens at most
        /// once for each lazy instance.
        /// </summary>
        private static LazyThreadSafe<IDataProvider> _defaultDataProvider = new LazyThreadSafe<IDataProvider>(LoadDefaultDataProvider);

        /// <summary>
        /// Resets the shared database instances
        /// </summary>
        public static void Reset()
        {
            // A new lazy instance replaces the old one. The previous provider is not disposed
            // here, and callers that already hold it keep using it.
            _defaultDataProvider = new LazyThreadSafe<IDataProvider>(LoadDefaultDataProvider);
        }

        /// <summary>
        /// Gets the default global data provider instance
        /// </summary>
        public static IDataProvider DefaultDP
        {
            get
            {
                return _defaultDataProvider.Value;
            }
        }

        /// <summary>
        /// Gets the default global configuration instance
        /// </summary>
        public static CConfiguration DefaultDBConf
        {
            get
            {
                return DefaultDP.DatabaseConfiguration;
            }
        }

        /// <summary>
        /// Gets the default global databse properties instance
        /// </summary>
        public static IDatabaseConstants DatabaseProperties
        {
            get
            {
                return DefaultDP.DatabaseProperties;
            }
        }

        private static IDataProvider LoadDefaultDataProvider()
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider();
        }

        /// <summary>
        /// Allows to check whether the result of an operation is empty or not
        /// </summary>
        /// <param name="o">Object to validate its value</param>
        /// <returns>TRUE: The object is empty, FALSE: The object is not empty</returns>
        public static bool IsEmptyDB(object o)
        {
            bool isEmpty;
            // A null or DBNull value counts as empty. Otherwise the value's string form decides
            // the result.
            if (UtilCommons.IsNull(o))
            {
                isEmpty = true;
            }
            else if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle && o.ToString() == " ")
            {
                //On Oracle when inserting one empty space it's saved as a NULL value.
                isEmpty = true;
            }
            else
            {
                isEmpty = o.ToString().Length == 0;
            }

            return isEmpty;
        }

        /// <summary>
        /// Shortcut for DefaultDP.GetQuotedValue(oValue)
        /// </summary>
        /// <param name="oValue">Value to quote</param>
        /// <returns>Value quoted</returns>
        public static string GetQuotedValue(object oValue)
        {
            return DefaultDP.GetQuotedValue(oValue);
        }

        /// <summary>
        /// Shortcut for DefaultDP.GetInsertValue(oValue)
        /// </summary>
        /// <param name="oValue">Value to quote</param>
        /// <returns>Value quoted</returns>
        public static string GetInsertValue(object oValue)
        {
            return DefaultDP.GetInsertValue(oValue);
        }

        /// <summary>
        /// Determines whether the specified type has length.
        /// </summary>
        /// <param name="eType">Type of the e.</param>
        /// <returns></returns>
        public static bool TypeHasLength(EDataType eType)
        {
            return eType == EDataType.VarChar
                || eType == EDataType.Binary
                || eType == EDataType.Image
                || eType == EDataType.VarBinary
                || eType == EDataType.Text
                || eType == EDataType.NChar
                || eType == EDataType.NVarChar;
        }

        /// <summary>
        /// Gets the database type from a base datatype. Since providers can use this method ONLY for their native base datatype.
        /// Like SQLServer provider can't use this to convert an Oracle type
        /// </summary>
        /// <param name="eType">Datatype to convert</param>
        /// <returns>Database datatype</returns>
        public static string GetDBType(EDataType eType)
        {
            return DefaultDP.GetDBType(eType);
        }

        /// <summary>
        /// Gets the provider datatype from a database one. Since providers can use this method ONLY for their native base datatype.
        /// Like SQLServer provider can't use this to convert an Oracle type
        /// </summary>
        /// <param name="sDbType">Datatype in database notation.</param>
        /// <param name="iCharMaxLength">Maximum length for char or nchar datatype</param>
        /// <param name="iNumPrecision">Maximum size length for number datatype</param>
        /// <param name="iNumScale">Maximum scale for number datatype</param>
        /// <returns>Datatype converted</returns>
        public static EDataType GetProviderType(string sDbType, object iCharMaxLength, object iNumPrecision, object iNumScale)
        {
            return DefaultDP.GetProviderType(sDbType, iCharMaxLength, iNumPrecision, iNumScale);
        }

        /// <summary>
        /// Converts an object into an integer number, the value is converted without validation so this has to be done when using this method
        /// </summary>
        /// <param name="o">Object to convert</param>
        /// <returns>Integer number converted</returns>
        public static int NullToInt(object o)
        {
            // Null and DBNull map to -1. This means a stored -1 cannot be told apart from a
            // missing value. Any other value that cannot be converted throws.
            if (o == DBNull.Value || o == null)
            {
                return -1;
            }

            return Convert.ToInt32(o);
        }

        /// <summary>
        /// Converts an object to an enum
        /// </summary>
        /// <param name="oEnumtype">Enum type</param>
        /// <param name="oValue">Object to convert</param>
        /// <returns>Enum value converted</returns>
        public static object ObjectToEnum(Type oEnumtype, object oValue)
        {
            if (oValue == null || oValue == DBNull.Value)
            {
                return null;
            }

            // The value is first converted to the enum's underlying type, because IsDefined needs
            // that exact type. For example, a decimal 2 from the database becomes an int 2. A
            // value that cannot be converted throws and does not return null.
            Object attempt = Convert.ChangeType(oValue, Enum.GetUnderlyingType(oEnumtype));
            // Numbers that are not named members of the enum return null rather than an undefined
            // enum value.
            if (!Enum.IsDefined(oEnumtype, attempt))
            {
                return null;
            }

            return Enum.ToObject(oEnumtype, attempt);
        }

        /// <summary>
        /// Converts an object to an enum
        /// </summary>
        /// <param name="oEnumtype">Enum type</param>
        /// <param name="oValue">Object to convert</param>
        /// <param name="oDefaultValue">Default value</param>
        /// <returns>Enum value converted</returns>
        public static object ObjectToEnum(Type oEnumtype, object oValue, object oDefaultValue)
        {
            if (oValue == null || oValue == DBNull.Value)
            {
                return oDefaultValue;
            }

            // This works the same way as the overload above, but returns oDefaultValue instead of
            // null for missing or undefined values.
            Object attempt = Convert.ChangeType(oValue, Enum.GetUnderlyingType(oEnumtype));
            if (!Enum.IsDefined(oEnumtype, attempt))
            {
                return oDefaultValue;
            }

            return Enum.ToObject(oEnumtype, attempt);
        }

        /// <summary>
        /// Gets the default connection string for the given <see cref="EProviderType"/>
        /// </summary>
        /// <param name="eProvType">Provider type</param>
        /// <returns>The default connection string</returns>
        [Obsolete("This method is for internal use only, please use: CDataServiceFactory.getDatabaseFactory().createEmptyDataProvider(eProvType).DatabaseProperties.DefaultConnString")]
        public static string GetDefaultConnString(EProviderType eProvType)
        {
            return CDataServiceFactory.getDatabaseFactory().createEmptyDataProvider(eProvType).DatabaseProperties.DefaultConnString;
        }

        /// <summary>
        /// Gets the connecting string with the provided data
        /// </summary>
        /// <param name="eProvType">Database to work on.</param>
        /// <param name="sServer">Server to connect.</param>
        /// <param name="edbAuthType">Authentication type</param>
        /// <param name="sUser">User to authenticate</param>
        /// <param name="sPassword">Password to authenticate</param>
        /// <param name="sDatabase">Database/instance to connect.</param>
        /// <returns>Connecting string</returns>
        public static string GetConnString(EProviderType eProvType, string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase)
        {
            return GetConnString(eProvType, sServer, edbAuthType, sUser, sPassword, sDatabase, false);
        }

        /// <summary>
        /// Gets the connecting string with the provided data
        /// </summary>
        /// <param name="eProvType">Database to work on.</param>
        /// <param name="sServer">Server to connect.</param>
        /// <param name="edbAuthType">Authentication type</param>
        /// <param name="sUser">User to authenticate</param>
        /// <param name="sPassword">Password to authenticate</param>
        /// <param name="sDatabase">Database/instance to connect.</param>
        /// <param name="bEnableSysDBA">When it is enabled it sets the connecting string to work with SysDba or SysOper privileges. Only works for some engines.</param>
        /// <returns>Connecting string</returns>
        public static string GetConnString(EProviderType eProvType, string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase, bool bEnableSysDBA)
        {
            // The empty provider is used only to format the connection string for the chosen
            // engine, and it opens no connection.
            return CDataServiceFactory.getDatabaseFactory().createEmptyDataProvider(eProvType).GetConnString(sServer, edbAuthType, sUser, sPassword, sDatabase, bEnableSysDBA);
        }

        /// <summary>
        /// Save a Blob or Clob scalar query directly to file
        /// </summary>
        /// <param name="oCmd">Command containing the query to execute</param>
        /// <param name="sPath">Path of the file in disk</param>
        /// <param name="iBufferSize">Total size of the chunks to return while getting the blob</param>
        /// <exception cref="ProviderException">When the query returns no row, more than one row or more than one column.</exception>
        public static void SaveBlobQueryScalarToFile(IDbCommand oCmd, string sPath, int iBufferSize)
        {
            /*
            Abstract: Executes the query returning only a first column from the first row and saves it to file on disk
            Returns: Nothing. Save query to file in  disk.
            Notes: - The query must return only one column. This is check against the query, if more than one 
                   column is returned you will get a ProviderException.
                   The query is executed directly through a DataReader. You don't have to bother on closing any connections.
            */

            using (IDataReader oDR = oCmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow | CommandBehavior.SequentialAccess))
            {
                // An empty result throws from the else branch, and the target file is left
                // untouched.
                if (oDR.Read())
                {
                    /*
                    Reading the binary data with a DataReader directly from the result doesn't load the entire binary content to memory;
                    the Reader GetBytes method is used to stream it to disk.
                    */

                    if (oDR.FieldCount > 1)
                    {
                        throw new ProviderException(String.Format("Error in SaveBlobQueryScalarToFile: More than one column returned ({0})", oCmd.CommandText));
                    }

                    // The existing file is deleted first. OpenOrCreate does not truncate, so
                    // without the delete, a shorter result would leave old bytes at the end of the
                    // file.
                    if (File.Exists(sPath))
                    {
                        //Check if the file already exists. If so, delete it.
                        File.Delete(sPath);
                    }

                    //Create a file to hold the output.
                    using (FileStream oFS = new FileStream(sPath, FileMode.OpenOrCreate))
                    {
                        // The BinaryWriter writes only raw byte arrays here, so its encoding has
                        // no effect on the output.
                        using (BinaryWriter oFWCRes = new BinaryWriter(oFS, Encoding.Default))
                        {
                            // A NULL value still leaves an empty file on disk, because the file
                            // has already been created at this point.
                            if (!oDR.IsDBNull(0))
                            {
                                // iBufferSize must be greater than zero. With zero, GetBytes
                                // copies nothing and returns 0, so the loop never runs and the
                                // file is left empty.
                                byte[] ocBuffer = new byte[iBufferSize];
                                long lRetVal;
                                long lStartIndex = 0;

                                // GetBytes returns the number of bytes copied, at most
                                // iBufferSize, and 0 once the end of the field is reached, so the
                                // loop ends at the end of the data. Each pass moves the field
                                // offset forward by what was read. For example, a 10000 byte value
                                // with a 4096 buffer is read as 4096, 4096, 1808 and then 0.
                                while ((lRetVal = oDR.GetBytes(0, lStartIndex, ocBuffer, 0, iBufferSize)) > 0)
                                {
                                    oFWCRes.Write(ocBuffer, 0, (int)lRetVal);
                                    lStartIndex += lRetVal;
                                }
                            }
                        }
                    }

                    // The second row is checked only after the file has been written. A query that
                    // returns several rows therefore leaves the first row's content on disk before
                    // the exception is thrown.
                    if (oDR.Read())
                    {
                        throw new ProviderException(String.Format("Error in SaveBlobQueryScalarToFile: More than one row returned ({0})", oCmd.CommandText));
                    }
                }
                else
                {
                    throw new ProviderException(String.Format("Error in SaveBlobQueryScalarToFile: No row returned ({0})", oCmd.CommandText));
                }
            }
        }

        /// <summary>
        /// Ensures it's not running in a web application
        /// </summary>
        public static void EnsureNotInAppWeb()
        {
            // The forced setting, when present, or else the detected hosting process decides this check.
            if (GetIsServerApplication())
            {
                throw new ProviderException("PreserveConnection not Allowed - This operation is not intended to be used in Web Application");
            }
        }

        /// <summary>
        /// Disables automatic guess to determine if it's running in a Server 
        /// </summary>
        public static bool? IsServerApplicationForced
        {
            get { return m_bIsServerApplicationForced; }
            set { m_bIsServerApplicationForced = value; }
        }

        /// <summary>
        /// Checks if the application is a Internet application (ASP.Net) Based
        /// </summary>
        public static bool GetIsServerApplication()
        {
            // A value set through IsServerApplicationForced takes precedence over detection.
            if (m_bIsServerApplicationForced.HasValue)
            {
                return m_bIsServerApplicationForced.Value;
            }

            // The detected result is computed once and cached for the life of the process.
            if (_isServerApplication.HasValue)
            {
                return _isServerApplication.Value;
            }

            // The process name is compared against the known web hosting process names, ignoring
            // case.
            List<string> listServerProcess = new List<string>(new string[] { "w3wp", "aspnet_wp", "WebDev.WebServer" });

            string _sProcessName = Process.GetCurrentProcess().ProcessName;
            // The ".exe" suffix is removed first, and then ".vshost". For example,
            // "w3wp.vshost.exe" becomes "w3wp.vshost" and then "w3wp", which matches.
            if (_sProcessName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                _sProcessName = _sProcessName.Substring(0, _sProcessName.Length - ".exe".Length);
            }

            //Removes VS Host part 
            if (_sProcessName.EndsWith(".vshost", StringComparison.OrdinalIgnoreCase))
            {
                _sProcessName = _sProcessName.Substring(0, _sProcessName.Length - ".vshost".Length);
            }

            // The cache is written without a lock. Concurrent first calls compute the same value,
            // so the race has no effect on the result.
            _isServerApplication = listServerProcess.Exists(sItem => StringComparer.OrdinalIgnoreCase.Equals(sItem, _sProcessName));
            return _isServerApplication.Value;
        }

        /// <summary>
        /// Gets a database provider for a provider type
        /// This instance will have no database connection configured
        /// </summary>
        /// <param name="eProviderType"></param>
        /// <returns></returns>
        public static IDataProvider GetDummyProvider(EProviderType eProviderType)
        {
            return CDataServiceFactory.getDatabaseFactory().createEmptyDataProvider(eProviderType);
        }
        
        /// <summary>
        /// Shortcut for CDataServiceFactory.getDatabaseFactory().createDataProvider()
        /// </summary>
        /// <returns>The data provider instance to work with</returns>
        public static IDataProvider CreateDataProvider()
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider();
        }

        /// <summary>
        /// Shortcut for CDataServiceFactory.getDatabaseFactory().createDataProvider(databaseConfiguration)
        /// </summary>
        /// <param name="databaseConfiguration">Database configuration to handle</param>
        /// <returns>The data provider instance to work with</returns>
        public static IDataProvider CreateDataProvider(CConfiguration databaseConfiguration)
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(databaseConfiguration);
        }

        private static bool? m_bIsServerApplicationForced = null;

        public static bool EnableOracleNumber()
        {
            // The Oracle check comes first, so the setting is read only for Oracle configurations.
            return CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle && MustEnableOracleNumberDriver();
        }

        internal static bool MustEnableOracleNumberDriver()
        {
            // Any failure while reading the setting counts as disabled, so a missing or broken
            // setting store never blocks startup.
            try
            {
                return CSettingsFactory.GetBoolean("EnableOracleNumber", false);
            }
            catch
            {
                return false;
            }
        }

        private static bool? _isServerApplication = null;

        /// <summary>
        /// Checks if the provider has been configured to support unicode data (Nchar, NVarchar, NLob columns)
        /// </summary>
        public static bool GetDatabaseUnicodeSupport(IDataProvider dataProvider)
        {
            // A missing row or NULL value converts to 0 and reports no Unicode support. A
            // non-numeric value throws.
            var result = dataProvider.RunQueryScalar("SELECT BAValue FROM BIZAGIINFO WHERE BAInfo='UnicodeSupport'");
            var value = result == DBNull.Value ? 0 : Convert.ToInt32(result);
            return value == 1;
        }


        /// <summary>
        /// Creates the parameter list (xxx,xxx) for an IN clause from a sequence of values
        /// </summary>
        /// <typeparam name="T">Type of the values</typeparam>
        /// <param name="dataProvider">Data provider to use to add parameters</param>
        /// <param name="pattern">Parameter pattern prefix<example>@xxx</example></param>
        /// <param name="parameterType">Data type of the parameters</param>
        /// <param name="length">Length of the parameters</param>
        /// <param name="values">Sequence of values</param>
        /// <returns>Comma separated parameter names</returns>
        public static string BuildInParameters<T>(IDataProvider dataProvider, string pattern, EDataType parameterType, int length, IEnumerable<T> values)
        {
            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }
            if (pattern == null)
            {
                throw new ArgumentNullException("pattern");
            }
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            // Only the "@" prefix is checked. The names produced are the pattern followed by a
            // zero-based index, for example "@id0,@id1,@id2".
            if (!pattern.StartsWith("@", StringComparison.CurrentCultureIgnoreCase))
            {
                throw new ArgumentException("Pattern must start with '@'");
            }

            var parameters = new List<String>();

            // An empty sequence adds no parameters and returns an empty string, which leaves an IN
            // clause with nothing inside the parentheses.
            foreach (var item in values)
            {
                // The index comes from the list count, so parameter names stay unique within a
                // single call. Calling again with the same pattern on the same provider repeats
                // the names.
                var parameterName = string.Format("{0}{1}", pattern, parameters.Count);
                parameters.Add(parameterName);
                dataProvider.AddParameter(parameterName, parameterType, length, item);
            }

            // Build a string in form 'p0,p1,p2,.. pn'
            return string.Join(",", parameters.ToArray());
        }

        /// <summary>
        /// Get the environment type for the current system
        /// </summary>
        /// <returns>The environment type</returns>
        public static EEnvironmentType GetEnvironmentType()
        {
            EEnvironmentType environmentType = EEnvironmentType.Unknown;
            // This uses a separate provider that is disposed after the query, not the shared
            // DefaultDP.
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                string query = String.Format("SELECT BaValue FROM BIZAGIINFO WHERE BaInfo = 'Environment'");
                var result = dataProvider.RunQueryScalar(query);
                // IsDefined is given the raw scalar. A string must exactly match a member name,
                // and a number must have the enum's underlying type, or else IsDefined throws. The
                // parse then ignores case. A missing or unknown value leaves the environment as
                // Unknown.
                if (result != null && result != DBNull.Value && Enum.IsDefined(typeof(EEnvironmentType), result)) environmentType = (EEnvironmentType)Enum.Parse(typeof(EEnvironmentType), result.ToString(), true);
            }

            return environmentType;
        }
    }
}
