namespace Vision.DA
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;
    using Vision.Defs;
    using Vision.Settings;
    using PrireNor.Commons;
    using Prirenor.UtilCommon;

    public class CDAUtil
    {
        #region Variables Globales
        /// <summary>
        /// The provider is created on first access to DefaultDP rather than when the type is
        /// loaded.
        /// </summary>
        private static LazyThreadSafe<IDataProvider> _defaultDataProvider = new LazyThreadSafe<IDataProvider>(LoadDefaultDataProvider);
        private static bool? m_bIsServerApplicationForced = null;
        private static bool? _isServerApplication = null;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the default data provider
        /// </summary>
        /// <value>The default data provider.</value>
		public static IDataProvider DefaultDP
		{
			get
			{
				return _defaultDataProvider.Value;
			}
		}

        /// <summary>
        /// Gets the default database configuration
        /// </summary>
        /// <value>The default database configuration.</value>
        public static CConfiguration DefaultDBConf
        {
            get
            {
                return DefaultDP.DatabaseConfiguration;
            }
        }

        /// <summary>
        /// Gets database properties
        /// </summary>
        /// <value>The database properties.</value>
        public static IDatabaseConstants DatabaseProperties
        {
            get
            {
                return DefaultDP.DatabaseProperties;
            }
        }

        /// <summary>
        /// Gets/Sets a value indicating whether this instance is server application forced.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is server application forced; otherwise, <c>false</c>.
        /// </value>
        public static bool? IsServerApplicationForced
        {
            get
            {
                return m_bIsServerApplicationForced;
            }
            set
            {
                m_bIsServerApplicationForced = value;
            }
        }

        #endregion

        /// <summary>
        /// Resets the default data provider
        /// </summary>
        public static void Reset()
        {
            // The provider is replaced as a whole with a new lazy holder, so the next access to
            // DefaultDP reloads it from the factory. Callers that already hold the old provider
            // keep using it.
            _defaultDataProvider = new LazyThreadSafe<IDataProvider>(LoadDefaultDataProvider);
        }

        /// <summary>
        /// Loads the default data provider
        /// </summary>
        /// <returns></returns>
        private static IDataProvider LoadDefaultDataProvider()
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider();
        }

        public static bool IsEmptyDB(object o)
        {
            // Null checking goes through UtilCommons.IsNull, so any value it considers null counts
            // as empty before ToString is ever called.
            if (UtilCommons.IsNull(o)) {
                return true;
            }

            //Se valida que el parametro pudiera ser un " "
            if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle
                    && o.ToString() == " ")
            {
                return true;
            }

            return o.ToString().Length == 0;
        }

        /// <summary>
        /// Gets the quoted value for the specific provider
        /// </summary>
        /// <param name="oValue">o value.</param>
        /// <returns></returns>
        public static string GetQuotedValue(object oValue)
        {
            return DefaultDP.GetQuotedValue(oValue);
        }

        /// <summary>
        /// Gets the insert value for the specific provider
        /// </summary>
        /// <param name="oValue">o value.</param>
        /// <returns></returns>
        public static string GetInsertValue(object oValue)
        {
            return DefaultDP.GetInsertValue(oValue);
        }

        #region Retornar el Tipo de datos

        /// <summary>
        /// Types the has length.
        /// </summary>
        /// <param name="eType">Type of the e.</param>
        /// <returns></returns>
        public static bool TypeHasLength(EDataType eType)
        {
            return (
                (eType == EDataType.VarChar) ||
                (eType == EDataType.Image) ||
                (eType == EDataType.Char) ||
                (eType == EDataType.VarBinary) ||
                (eType == EDataType.VarChar) ||
                (eType == EDataType.NVarChar) ||
                (eType == EDataType.NVarChar)
                );
        }

        /// <summary>
        /// Gets the type of the DB.
        /// </summary>
        /// <param name="eType">Type of the e.</param>
        /// <returns></returns>
        public static string GetDBType(EDataType eType)
        {
            return DefaultDP.GetDBType(eType);
        }

        /// <summary>
        /// Gets the type of the provider.
        /// </summary>
        /// <param name="sDbType">Type of the s db.</param>
        /// <param name="iCharMaxLength">Length of the i char max.</param>
        /// <param name="iNumPrecision">The Num precision.</param>
        /// <param name="iNumScale">The i num scale.</param>
        /// <returns></returns>
        public static EDataType GetProviderType(
            string sDbType,
            object iCharMaxLength,
            object iNumPrecision,
            object iNumScale
            )
        {
            return DefaultDP.GetProviderType(sDbType, iCharMaxLength, iNumPrecision, iNumScale);
        }
		#endregion

        #region Utilidades Varias para la conversion de datos

        /// <summary>
        /// Objects to enum.
        /// </summary>
        /// <param name="oEnumtype">The o enumtype.</param>
        /// <param name="oValue">The o value.</param>
        /// <returns></returns>
        public static object ObjectToEnum(Type oEnumtype, Object oValue) {
            if (oValue == null || oValue == DBNull.Value) {
                return null;
            }

            // The value is first converted to the enum's underlying type because Enum.IsDefined
            // needs a value of that exact type; a database value such as a decimal 2 becomes an
            // int 2 for an int-based enum. Values that cannot be converted throw instead of
            // returning null.
            object nValue = Convert.ChangeType(oValue, Enum.GetUnderlyingType(oEnumtype));

            // Values with no named member return null rather than an enum holding an undefined
            // number; for flags enums this also applies to combinations of members.
            if (!Enum.IsDefined(oEnumtype, nValue)) {
                return null;
            }

            return Enum.ToObject(oEnumtype, nValue);
        }

        /// <summary>
        /// Objects to enum.
        /// </summary>
        /// <param name="oEnumtype">The o enumtype.</param>
        /// <param name="oValue">The o value.</param>
        /// <param name="oDefaultValue">The o default value.</param>
        /// <returns></returns>
        public static object ObjectToEnum(Type oEnumtype, object oValue, object oDefaultValue) {
            if (oValue == null || oValue == DBNull.Value) {
                return oDefaultValue;
            }

            // This is the same conversion as the overload without a default: a value that cannot
            // be converted throws rather than returning oDefaultValue.
            object nValue = Convert.ChangeType(oValue, Enum.GetUnderlyingType(oEnumtype));

            if (!Enum.IsDefined(oEnumtype, nValue)) {
                return oDefaultValue;
            }

            return Enum.ToObject(oEnumtype, nValue);
        }

        /// <summary>
        /// Nulls to int.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        public static int NullToInt(object o)
        {
            // -1 marks a missing value, so callers cannot tell a null apart from a stored -1.
            if (o == DBNull.Value || o == null) {
                return -1;
            }
            return Convert.ToInt32(o);
        }
        #endregion

        #region Conexion
        public static string GetDefaultConnString(EProviderType eProvType) {
            // This uses an empty provider for the given type, so the default connection string
            // does not depend on the configured default provider.
            IDataProvider dp = CDataServiceFactory.getDatabaseFactory().createEmptyDataProvider(eProvType);
            return dp.DatabaseProperties.DefaultConnString;
        }

        #region GetConnString
        /// <summary>
        /// Gets the conn string.
        /// </summary>
        /// <param name="eProvType">Type of the E prov.</param>
        /// <param name="sServer">The s server.</param>
        /// <param name="edbAuthType">Type of the edb auth.</param>
        /// <param name="sUser">The s user.</param>
        /// <param name="sPassword">The s password.</param>
        /// <param name="sDatabase">The s database.</param>
        /// <returns></returns>
        public static string GetConnString(EProviderType eProvType, string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase) {
            return GetConnString(eProvType, sServer, edbAuthType, sUser, sPassword, sDatabase, false);
        }

        /// <summary>
        /// Gets the conn string.
        /// </summary>
        /// <param name="eProvType">Type of the E prov.</param>
        /// <param name="sServer">The s server.</param>
        /// <param name="edbAuthType">Type of the edb auth.</param>
        /// <param name="sUser">The s user.</param>
        /// <param name="sPassword">The s password.</param>
        /// <param name="sDatabase">The s database.</param>
        /// <param name="bEnableSysDBA">if set to <c>true</c> [B enable sys DBA].</param>
        /// <returns></returns>
        public static string GetConnString(EProviderType eProvType, string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase, bool bEnableSysDBA) {
            IDataProvider dp = CDataServiceFactory.getDatabaseFactory().createEmptyDataProvider(eProvType);
            return dp.GetConnString(sServer, edbAuthType, sUser, sPassword, sDatabase, bEnableSysDBA);
        }
        #endregion
        #endregion

        #region utilidades Blob
        /// <summary>
        /// Saves the BLOB query scalar to file.
        /// </summary>
        /// <param name="oCmd">The o command.</param>
        /// <param name="sPath">The s path.</param>
        /// <param name="iBufferSize">Size of the i buffer.</param>
        public static void SaveBlobQueryScalarToFile(IDbCommand oCmd, string sPath, int iBufferSize) {

            // SequentialAccess streams the column instead of loading it whole, so columns must be
            // read in order and each byte range only once; the loop below reads column 0 forward
            // by offset, which keeps to that rule.
            using (IDataReader reader = oCmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow | CommandBehavior.SequentialAccess)) {

                if (reader.Read()) {
                    // The column count is checked only after Read succeeds, so a query with no
                    // rows reports "No row returned" even when it selects several columns.
                    if (reader.FieldCount > 1) {
                        throw new ProviderException(string.Format("Error in SaveBlobQueryScalarToFile: More than one column returned ({0})",
                                oCmd.CommandText));
                    }

                    // The old file is deleted first because FileMode.OpenOrCreate does not
                    // truncate; without this, a shorter value would leave the tail of the previous
                    // file after the new bytes.
                    if (File.Exists(sPath)) {
                        File.Delete(sPath);
                    }

                    using (FileStream fs = new FileStream(sPath, FileMode.OpenOrCreate)) {
                        using (BinaryWriter bw = new BinaryWriter((Stream)fs, Encoding.Default)) {
                            // A NULL column still creates the file, empty, so the caller always
                            // finds a file at sPath when a single row came back.
                            if (!reader.IsDBNull(0)) {
                                // iBufferSize must be positive; it sets only the size of each
                                // chunk, not a limit on the column. For example, 300 000 bytes
                                // with a buffer of 65 536 take five reads, the last one of 37 856
                                // bytes.
                                byte[] b = new byte[iBufferSize];
                                long lBytesread;
                                long lOffset = 0;

                                // GetBytes returns 0 once the offset reaches the end of the
                                // column, which ends the loop; each chunk is written using its
                                // real count, so a short final read writes no stale bytes from the
                                // buffer. The offset is a position in the column, not in the
                                // buffer.
                                while ((lBytesread = reader.GetBytes(0, lOffset, b, 0, iBufferSize)) > 0) {
                                    bw.Write(b, 0, (int)lBytesread);
                                    lOffset = lOffset + lBytesread;
                                }
                            }
                        }
                    }

                    // The extra row is checked only after the file has been written, so when the
                    // query returns several rows this throws but leaves the first row's data on
                    // disk.
                    if (reader.Read()) {
                        throw new ProviderException(string.Format("Error in SaveBlobQueryScalarToFile: More than one row returned ({0})",
                                oCmd.CommandText));
                    }
                } else {
                    throw new ProviderException(string.Format("Error in SaveBlobQueryScalarToFile: No row returned ({0})",
                                    oCmd.CommandText));
                }
            }
        }
        #endregion

        #region utilidades WebApplication
        /// <summary>
        /// En la aplicación web esta operación debería de implementarse de manera distinta.
        /// </summary>
        public static void EnsureNotInAppWeb() {
            // The same check as GetIsServerApplication is used here, so a forced setting counts.
            if (CDAUtil.GetIsServerApplication()) {
                throw new ProviderException("PreserveConnection not Allowed - This operation is not intended to be used in Web Application");
            }
        }

        #region Metodos De Sockets en Web

        /// <summary>
        /// Gets a value indicating whether this instance is a server application.
        /// </summary>
        /// <returns></returns>
        public static bool GetIsServerApplication() {
            // A value set through IsServerApplicationForced takes precedence over detection.
            if (m_bIsServerApplicationForced.HasValue) {
                return m_bIsServerApplicationForced.Value;
            }
            // The result is cached for the life of the process after the first call, since the
            // process name cannot change.
            if (_isServerApplication != null) {
                return _isServerApplication.Value;
            }
            List<string> lServerApplications = new List<string>(new string[]{
                "w3wp",
                "aspnet_wp",
                "WebDev.WebServer"
            });
            
            string _sProcessName = Process.GetCurrentProcess().ProcessName;

            // The ending is removed and the name compared without regard to case, so names with or
            // without ".exe" or a ".vshost" suffix match the same list entry.
            if (_sProcessName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)) {
                _sProcessName = _sProcessName.Substring(0, _sProcessName.Length - ".exe".Length);
            }

            if (_sProcessName.EndsWith(".vshost", StringComparison.OrdinalIgnoreCase)) {
                _sProcessName = _sProcessName.Substring(0, _sProcessName.Length - ".vshost".Length);
            }

            // Only an exact match against the list counts; a process whose name merely contains
            // one of these names is not treated as a server application.
            _isServerApplication = lServerApplications.Exists(sItem => StringComparer.OrdinalIgnoreCase.Equals(sItem, _sProcessName));
            return _isServerApplication.Value;
        }

        /// <summary>
        /// Crea un dataprovider vacío para el tipo de proveedor indicado (al crear una conexion no necesitas setar las settings)
        /// </summary>
        /// <param name="eProviderType">Type of the E provider.</param>
        /// <returns></returns>
        public static IDataProvider GetDummyProvider(EProviderType eProviderType) {
            return CDataServiceFactory.getDatabaseFactory().createEmptyDataProvider(eProviderType);
        }
        #endregion

        #endregion

        #region Creacion de dataProviders
        public static IDataProvider CreateDataProvider() {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider();
        }

        public static IDataProvider CreateDataProvider(CConfiguration databaseConfiguration) {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(databaseConfiguration);
        }
        #endregion

        #region utilidades SQLDirector - Oracle

        /// <summary>
        /// Enables the oracle number.
        /// </summary>
        /// <returns></returns>
        public static bool EnableOracleNumber() {
            return (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle) && MustEnableOracleNumberDriver();
        }

        /// <summary>
        /// Musts the enable oracle number driver.
        /// </summary>
        /// <returns></returns>
        internal static bool MustEnableOracleNumberDriver() {
            bool bEnableOracleNumber = false;
            // A missing or unparsable setting leaves the flag false, so the Oracle number driver
            // is enabled only when the setting parses as true.
            bool.TryParse(CSettingsFactory.Settings["EnableOracleNumber"], out bEnableOracleNumber);

            return bEnableOracleNumber;
        }
        #endregion

        #region utilidades Unicode

        /// <summary>
        /// Gets the database unicode support.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <returns></returns>
		public static bool GetDatabaseUnicodeSupport(IDataProvider dataProvider) {
			// The value is converted with Convert.ToInt32, so only the value 1 means Unicode is
			// supported. A missing row gives null, which converts to 0 and reads as not supported.
			return System.Convert.ToInt32(dataProvider.RunQueryScalar("SELECT BAValue FROM BIZAGIINFO WHERE BAInfo='UnicodeSupport'")) == 1;
		}

		#endregion

		#region Where in utilities
        /// <summary>
		/// Auxiliar method for generating a string of in parameters given a specific pattern for parameter names and a set of values
		/// </summary>
        /// <param name="dataProvider">The Dataprovider to call AddParameter</param>
        /// <param name="pattern">Pattern used for recognizing the field in the query</param>
        /// <param name="parameterType">Type of the parameter to set in the call to AddParameter method</param>
        /// <param name="length">Associated length of the parameter to set in the call to AddParameter method</param>
        /// <param name="values">The values to include in parameters</param>
        /// <returns>A string composed by the Pattern (with incremental id to it) for each value in values parameter, comma separated</returns>
		public static string BuildInParameters<T>(IDataProvider dataProvider, string pattern, EDataType parameterType, int length, IEnumerable<T> values)
		{
			// Checking pre-conditions
			if (dataProvider == null) { throw new ArgumentNullException("dataProvider"); }
			if (pattern == null) { throw new ArgumentNullException("pattern"); }
			if (values == null) { throw new ArgumentNullException("values"); }
			// The '@' prefix is required because the returned names are placed directly into the
			// SQL text, as well as being registered on the provider.
			if (!pattern.StartsWith("@", StringComparison.CurrentCultureIgnoreCase)) { throw new ArgumentException("Pattern must start with '@'"); }

			List<string> parameterNames = new List<string>();
			// Names are numbered from zero in the order the values are enumerated, so pattern
			// "@id" with three values adds @id0, @id1 and @id2 and returns "@id0,@id1,@id2". An
			// empty sequence adds nothing and returns an empty string, which would leave "IN ()"
			// if used as is.
			foreach(T value in values) 
			{
				// Creating parameter name
				string parameterName = string.Format("{0}{1}", pattern, parameterNames.Count);
				parameterNames.Add(parameterName);

				// Adding the parameter
				dataProvider.AddParameter(parameterName, parameterType, length, (object)value);
			}

			return string.Join(",", parameterNames.ToArray());
		}
		#endregion
    }
}
