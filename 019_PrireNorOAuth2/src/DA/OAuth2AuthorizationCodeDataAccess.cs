/*
 * Stores and reads OAuth2 authorization-code records in one database table through plain SQL, with
 * every value passed as a named parameter. Each public method opens its own data provider, binds
 * its parameters, runs one statement and disposes the provider before returning. Reads go through
 * PopulateOAuthAuthCode, which maps a row onto an OAuthAuthorizationCode. Writes go through
 * NullIfStringIsEmpty so that empty text reaches the database as NULL. Any exception is written to
 * the OAuth2 trace and rethrown as a bare OAuth2ServerErrorException, so callers see only that one
 * exception type and never the underlying database error.
 */
using PrireNor.OAuth2.Model;
using System;
using System.Data;
using System.Linq;
using System.Text;
using PrireNor.OAuth2.Exceptions;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.PAL.Util;
using Prirenor.Trace;
using PrireNor.OAuth2.Traces;
using PrireNor.OAuth2.Cache;

namespace PrireNor.OAuth2.DA
{
    /// <summary>
    /// Manages CRUD Operations for OAuth2AuthorizationCode
    /// </summary>
    public class OAuth2AuthorizationCodeDataAccess : IOAuth2AuthorizationCodeDataAccess
    {
        /// <summary>
        /// Serves three purposes: it is concatenated into every SQL statement, it names the DataSet
        /// table passed to RunQuery, and Create passes it to BAKeyGenerator to get the next key.
        /// </summary>
        private readonly string TABLE_NAME = "BAOAUTHAUTHORIZATIONCODE";
        private readonly IOAuth2Tools _tools;
        private readonly ICacheOAuth2Control _cacheControl;
        private readonly IOAuth2Logger _oauth2Logger;

        /// <summary>
        /// Constructor
        /// </summary>
        public OAuth2AuthorizationCodeDataAccess(IOAuth2Tools tools, ICacheOAuth2Control cacheControl)
        {
            _tools = tools;
            _cacheControl = cacheControl;
            // Every catch block in the class writes to this logger before throwing, so the trace
            // is the only place the original exception message is kept.
            _oauth2Logger = new OAuth2Logger(PrireNorTraces.OAUTH2);
        }

        /// <summary>
        /// Find all instances
        /// </summary>
        public OAuthAuthorizationCode[] FindAll()
        {
            try
            {
                // A new provider is created for each call and disposed by the using block, so
                // parameters added here never carry over into another method's query.
                using (IDataProvider dataProvider = GetDataProvider())
                {
                    string q = "SELECT idOAuthAuthorizationCode, assertionId, authorizationCode, responseType, clientId, redirectUri, scope, state, expirationTime, creationTime FROM " + TABLE_NAME;
                    using (DataSet dataSetResult = dataProvider.RunQuery(q, TABLE_NAME))
                    {
                        // The array is sized from the row count, so an empty table gives a
                        // zero-length array rather than null.
                        OAuthAuthorizationCode[] oauthAuthCodeArr = new OAuthAuthorizationCode[dataSetResult.Tables[0].Rows.Count];
                        for (int i = 0; i < dataSetResult.Tables[0].Rows.Count; i++)
                        {
                            DataRow row = dataSetResult.Tables[0].Rows[i];
                            oauthAuthCodeArr[i] = PopulateOAuthAuthCode(row);
                        }
                        return oauthAuthCodeArr;
                    }
                }
            }
            catch (Exception e)
            {
                _oauth2Logger.TraceError("->OAuth2AuthorizationCodeDataAccess->FindAll->Error: " + e.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Find by Id
        /// </summary>
        public OAuthAuthorizationCode FindById(long id)
        {
            try
            {
                using (IDataProvider dataProvider = GetDataProvider())
                {
                    string q = "SELECT idOAuthAuthorizationCode, assertionId, authorizationCode, responseType, clientId, redirectUri, scope, state, expirationTime, creationTime FROM " + TABLE_NAME + " WHERE idOAuthAuthorizationCode = @id";
                    // Parameters are registered on the provider before RunQuery runs the
                    // statement. The same applies in every method below.
                    dataProvider.AddParameter("@id", EDataType.Numeric, 0, id);
                    using (DataSet dataSetResult = dataProvider.RunQuery(q, TABLE_NAME))
                    {
                        // Only the first row is mapped. If more than one row matched, the one
                        // returned depends on the order the database happens to return them in.
                        if (dataSetResult.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = dataSetResult.Tables[0].Rows[0];
                            return PopulateOAuthAuthCode(row);
                        }
                    }
                }
                // Reached both when no row matched and after the provider is disposed, so callers
                // must check for null.
                return null;
            }
            catch (Exception e)
            {
                _oauth2Logger.TraceError($"->OAuth2AuthorizationCodeDataAccess->FindById {id}->Error: {e.Message}");
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Find by Authorization code
        /// </summary>
        public OAuthAuthorizationCode FindByAuthorizationCode(string authorizationCode)
        {
            try
            {
                // Null or empty input returns null without opening a provider or querying the
                // database.
                if (string.IsNullOrEmpty(authorizationCode))
                {
                    return null;
                }
                using (IDataProvider dataProvider = GetDataProvider())
                {
                    string q = "SELECT idOAuthAuthorizationCode, assertionId, authorizationCode, responseType, clientId, redirectUri, scope, state, expirationTime, creationTime FROM " + TABLE_NAME + " WHERE authorizationCode = @authorizationCode";
                    // Bound as text with a size of 512. RemoveByAuthorizationCode and Create bind
                    // the same column with a size of 250.
                    dataProvider.AddParameter("@authorizationCode", EDataType.Text, 512, authorizationCode);
                    using (DataSet dataSetResult = dataProvider.RunQuery(q, TABLE_NAME))
                    {
                        if (dataSetResult.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = dataSetResult.Tables[0].Rows[0];
                            return PopulateOAuthAuthCode(row);
                        }
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                _oauth2Logger.TraceError("->OAuth2AuthorizationCodeDataAccess->FindByAuthorizationCode->Error: " + e.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Find by State
        /// </summary>
        public OAuthAuthorizationCode FindByState(string state)
        {
            try
            {
                // As with the authorization-code lookup, a null or empty state short-circuits to
                // null with no query.
                if (string.IsNullOrEmpty(state))
                {
                    return null;
                }
                using (IDataProvider dataProvider = GetDataProvider())
                {
                    string q = "SELECT idOAuthAuthorizationCode, assertionId, authorizationCode, responseType, clientId, redirectUri, scope, state, expirationTime, creationTime FROM " + TABLE_NAME + " WHERE state = @state";
                    dataProvider.AddParameter("@state", EDataType.Text, 512, state);
                    using (DataSet dataSetResult = dataProvider.RunQuery(q, TABLE_NAME))
                    {
                        if (dataSetResult.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = dataSetResult.Tables[0].Rows[0];
                            // Returns the first matching row only, the same as the other
                            // single-row finders.
                            return PopulateOAuthAuthCode(row);
                        }
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                // Unlike the other finders, the trace includes the looked-up state value itself.
                _oauth2Logger.TraceError("->OAuth2AuthorizationCodeDataAccess->FindByState " + state + "->Error: " + e.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Remove by ID
        /// </summary>
        public int RemoveById(long id)
        {
            try
            {
                using (IDataProvider dataProvider = GetDataProvider())
                {
                    // Only the table name is concatenated into the statement. The id is bound
                    // through @paramA.
                    StringBuilder q = new StringBuilder(@"DELETE FROM " + TABLE_NAME + @"
                                    WHERE 
                                    idOAuthAuthorizationCode = @paramA");

                    dataProvider.AddParameter("@paramA", EDataType.Numeric, 0, id);

                    // Returns the count that the provider's ExecuteQuery reports for the DELETE.
                    return dataProvider.ExecuteQuery(q.ToString());
                }
            }
            catch (Exception e)
            {
                _oauth2Logger.TraceError($"->OAuth2AuthorizationCodeDataAccess->RemoveById {id}->Error: {e.Message}");
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Remove by Authorization code
        /// </summary>
        public int RemoveByAuthorizationCode(string authorizationCode)
        {
            try
            {
                // Null or empty input returns 0 without touching the database, the same result as
                // a delete that matched nothing.
                if (string.IsNullOrEmpty(authorizationCode))
                {
                    return 0;
                }

                using (IDataProvider dataProvider = GetDataProvider())
                {
                    StringBuilder q = new StringBuilder(@"DELETE FROM " + TABLE_NAME + @"
                                    WHERE 
                                    authorizationCode = @paramA ");

                    // The parameter is bound with size 250, the same size Create uses for this
                    // column.
                    dataProvider.AddParameter("@paramA", EDataType.Text, 250, authorizationCode);

                    return dataProvider.ExecuteQuery(q.ToString());
                }
            }
            catch (Exception e)
            {
                _oauth2Logger.TraceError("->OAuth2AuthorizationCodeDataAccess->RemoveByAuthorizationCode->Error: " + e.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Create
        /// </summary>
        public int Create(OAuthAuthorizationCode oauthAuthCode)
        {
            try
            {
                // A null entity yields 0 and no insert, so a 0 result does not by itself tell the
                // caller why nothing was written.
                if (oauthAuthCode == null)
                {
                    return 0;
                }

                using (IDataProvider dataProvider = GetDataProvider())
                {
                    StringBuilder sqlBuilder = new StringBuilder();
                    sqlBuilder.Append("INSERT INTO " + TABLE_NAME);
                    sqlBuilder.Append("(idOAuthAuthorizationCode, assertionId, ");
                    sqlBuilder.Append("authorizationCode, ");
                    sqlBuilder.Append("responseType, ");
                    sqlBuilder.Append("clientId, ");
                    sqlBuilder.Append("redirectUri, ");
                    sqlBuilder.Append("scope, ");
                    sqlBuilder.Append("state, ");
                    sqlBuilder.Append("expirationTime, ");
                    sqlBuilder.Append("creationTime) ");
                    sqlBuilder.Append("VALUES ");
                    sqlBuilder.Append("(@paramA, @paramB, @paramC, @paramD, @paramE, @paramF, @paramG, @paramH, @paramI, @paramJ)");

                    // The new key is written onto the caller's object before the INSERT runs, so
                    // the object keeps that Id even if ExecuteQuery then throws.
                    oauthAuthCode.Id = BAKeyGenerator.getKey(TABLE_NAME);
                    dataProvider.AddParameter("@paramA", EDataType.Numeric, 0, oauthAuthCode.Id.Value);

                    // Empty strings are stored as NULL. On the way back, PopulateOAuthAuthCode
                    // reads those NULLs as empty strings, so an empty value makes the round trip
                    // unchanged.
                    dataProvider.AddParameter("@paramB", EDataType.Text, 250, NullIfStringIsEmpty(oauthAuthCode.AssertionId));
                    dataProvider.AddParameter("@paramC", EDataType.Text, 250, NullIfStringIsEmpty(oauthAuthCode.AuthorizationCode));
                    dataProvider.AddParameter("@paramD", EDataType.Text, 50, NullIfStringIsEmpty(oauthAuthCode.ResponseType));
                    dataProvider.AddParameter("@paramE", EDataType.Text, 512, NullIfStringIsEmpty(oauthAuthCode.ClientId));
                    dataProvider.AddParameter("@paramF", EDataType.Text, 512, NullIfStringIsEmpty(oauthAuthCode.RedirectUri));
                    dataProvider.AddParameter("@paramG", EDataType.Text, 512, NullIfStringIsEmpty(oauthAuthCode.Scope));
                    dataProvider.AddParameter("@paramH", EDataType.Text, 512, NullIfStringIsEmpty(oauthAuthCode.State));
                    // Times are stored as tick counts in a numeric column. An unset ExpirationTime
                    // (DateTime.MinValue) is stored as 0, not NULL.
                    dataProvider.AddParameter("@paramI", EDataType.Numeric, 0, oauthAuthCode.ExpirationTime.Ticks);
                    // The creation time is always the current UTC time. Any CreationTime already
                    // set on the object is ignored.
                    dataProvider.AddParameter("@paramJ", EDataType.Numeric, 0, DateTime.UtcNow.Ticks);

                    return dataProvider.ExecuteQuery(sqlBuilder.ToString());
                }
            }
            catch (Exception e)
            {
                // oauthAuthCode cannot be null here, because the null case returned before any
                // code that could throw.
                _oauth2Logger.TraceError("->OAuth2AuthorizationCodeDataAccess->Create " + oauthAuthCode.ClientId + "->Error: " + e.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        public int Update(OAuthAuthorizationCode oauthAuthCode)
        {
            try
            {
                if (oauthAuthCode == null)
                {
                    return 0;
                }

                using (IDataProvider dataProvider = GetDataProvider())
                {

                    StringBuilder sqlBuilder = new StringBuilder();
                    // Controls comma placement: only the first clause appended has no leading
                    // comma. For example, with only ExpirationTime and Scope set, the statement
                    // becomes "UPDATE BAOAUTHAUTHORIZATIONCODE SET expirationTime = @paramB ,
                    // scope = @paramJ WHERE idOAuthAuthorizationCode = @paramO".
                    bool firstParameter = true;
                    sqlBuilder.Append("UPDATE " + TABLE_NAME + " SET ");

                    // Only fields with values are written. An empty or null property leaves the
                    // stored column unchanged, so this method cannot clear a column.
                    if (!string.IsNullOrEmpty(oauthAuthCode.AssertionId))
                    {
                        sqlBuilder.Append("assertionId = @paramA ");
                        dataProvider.AddParameter("@paramA", EDataType.Text, 250, oauthAuthCode.AssertionId);
                        firstParameter = false;
                    }

                    // DateTime.MinValue means "not supplied", so a default-initialised expiration
                    // never overwrites the stored one.
                    if (oauthAuthCode.ExpirationTime != DateTime.MinValue)
                    {
                        if (!firstParameter)
                        {
                            sqlBuilder.Append(", ");
                        }
                        sqlBuilder.Append("expirationTime = @paramB ");
                        // Uses the same tick encoding as Create, so PopulateOAuthAuthCode can read
                        // it back.
                        dataProvider.AddParameter("@paramB", EDataType.Numeric, 0, oauthAuthCode.ExpirationTime.Ticks);
                        firstParameter = false;
                    }

                    if (!string.IsNullOrEmpty(oauthAuthCode.AuthorizationCode))
                    {
                        if (!firstParameter)
                        {
                            sqlBuilder.Append(", ");
                        }
                        sqlBuilder.Append("authorizationCode = @paramC ");
                        dataProvider.AddParameter("@paramC", EDataType.Text, 250, oauthAuthCode.AuthorizationCode);
                        firstParameter = false;
                    }

                    if (!string.IsNullOrEmpty(oauthAuthCode.ResponseType))
                    {
                        if (!firstParameter)
                        {
                            sqlBuilder.Append(", ");
                        }
                        sqlBuilder.Append("responseType = @paramE ");
                        // The parameter letters are not consecutive. Each name only needs to match
                        // the placeholder appended just above it.
                        dataProvider.AddParameter("@paramE", EDataType.Text, 50, oauthAuthCode.ResponseType);
                        firstParameter = false;
                    }

                    if (!string.IsNullOrEmpty(oauthAuthCode.ClientId))
                    {
                        if (!firstParameter)
                        {
                            sqlBuilder.Append(", ");
                        }
                        sqlBuilder.Append("clientId = @paramG ");
                        dataProvider.AddParameter("@paramG", EDataType.Text, 512, oauthAuthCode.ClientId);
                        firstParameter = false;
                    }

                    if (!string.IsNullOrEmpty(oauthAuthCode.RedirectUri))
                    {
                        if (!firstParameter)
                        {
                            sqlBuilder.Append(", ");
                        }
                        sqlBuilder.Append("redirectUri = @paramH ");
                        dataProvider.AddParameter("@paramH", EDataType.Text, 512, oauthAuthCode.RedirectUri);
                        firstParameter = false;
                    }
                    if (!string.IsNullOrEmpty(oauthAuthCode.Scope))
                    {
                        if (!firstParameter)
                        {
                            sqlBuilder.Append(", ");
                        }
                        sqlBuilder.Append("scope = @paramJ ");
                        dataProvider.AddParameter("@paramJ", EDataType.Text, 512, oauthAuthCode.Scope);
                        firstParameter = false;
                    }

                    if (!string.IsNullOrEmpty(oauthAuthCode.State))
                    {
                        if (!firstParameter)
                        {
                            sqlBuilder.Append(", ");
                        }
                        sqlBuilder.Append("state = @paramL ");
                        dataProvider.AddParameter("@paramL", EDataType.Text, 512, oauthAuthCode.State);
                        firstParameter = false;
                    }

                    // Every SET clause ends with a space, so WHERE is separated from the last
                    // assignment.
                    sqlBuilder.Append("WHERE ");
                    sqlBuilder.Append("idOAuthAuthorizationCode = @paramO");

                    // If Id has no value, reading Value throws InvalidOperationException. The
                    // catch below turns that into OAuth2ServerErrorException.
                    dataProvider.AddParameter("@paramO", EDataType.Numeric, 0, oauthAuthCode.Id.Value);

                    return dataProvider.ExecuteQuery(sqlBuilder.ToString());
                }
            }
            catch (Exception e)
            {
                // The trace records the Id, which may be empty if that was the cause of the
                // failure.
                _oauth2Logger.TraceError("->OAuth2AuthorizationCodeDataAccess->Update " + oauthAuthCode.Id + "->Error: " + e.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Gets the data provider.
        /// </summary>
        private IDataProvider GetDataProvider()
        {
            // The factory and the default configuration are fetched fresh on every call. Every
            // public method depends on this for its connection.
            CDatabaseFactory databaseFactory = CDatabaseFactory.getDatabaseFactory();
            return databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Populates an OAuthAuthorizationCode entity from a DataRow
        /// </summary>
        private OAuthAuthorizationCode PopulateOAuthAuthCode(DataRow row)
        {
            OAuthAuthorizationCode oauthAuthCode = new OAuthAuthorizationCode();
            // When the column is DBNull, Convert.ToString returns an empty string, so these
            // properties are never null after mapping.
            oauthAuthCode.AuthorizationCode = Convert.ToString(row["authorizationCode"]);
            oauthAuthCode.ResponseType = Convert.ToString(row["responseType"]);
            oauthAuthCode.ClientId = Convert.ToString(row["clientId"]);
            // The key column is assumed to be non-null. A NULL here would make Convert.ToInt64
            // throw, and the calling finder would report a server error.
            oauthAuthCode.Id = Convert.ToInt64(row["idOAuthAuthorizationCode"]);
            oauthAuthCode.RedirectUri = Convert.ToString(row["redirectUri"]);
            oauthAuthCode.Scope = Convert.ToString(row["scope"]);
            oauthAuthCode.State = Convert.ToString(row["state"]);

            // Explicitly defaults to an empty string, then is overwritten only when the column
            // holds a value.
            oauthAuthCode.AssertionId = "";
            if (!DBNull.Value.Equals(row["assertionId"])) oauthAuthCode.AssertionId = Convert.ToString(row["assertionId"]);

            // A NULL expiration is read as the current UTC time, so such a row looks as if it
            // expires at the moment it is read.
            oauthAuthCode.ExpirationTime = DateTime.UtcNow;
            // The stored ticks are rebuilt with the DateTime(long) constructor. The result has
            // DateTimeKind.Unspecified even though creationTime was written from UtcNow.
            if (!DBNull.Value.Equals(row["expirationTime"])) oauthAuthCode.ExpirationTime = new DateTime(Convert.ToInt64(row["expirationTime"]));

            oauthAuthCode.CreationTime = DateTime.UtcNow;
            // A NULL creation time falls back to the time of reading, the same as expiration.
            if (!DBNull.Value.Equals(row["creationTime"])) oauthAuthCode.CreationTime = new DateTime(Convert.ToInt64(row["creationTime"]));

            return oauthAuthCode;
        }

        /// <summary>
        /// Returns DBNull if string is empty for insert to database purpose
        /// </summary>
        private object NullIfStringIsEmpty(string value)
        {
            // Null and empty are treated alike. Both become DBNull.Value, and any other string is
            // returned unchanged as an object for AddParameter.
            if (string.IsNullOrEmpty(value))
            {
                return DBNull.Value;
            }

            return value;
        }

        /// <summary>
        /// Returns DBNull if date is min value for insert to database purpose
        /// </summary>
        private object NullIfDateIsMinValue(DateTime value)
        {
            // DateTime.MinValue maps to DBNull.Value. Any other date is returned boxed as a
            // DateTime, not as ticks.
            if (value == DateTime.MinValue)
            {
                return DBNull.Value;
            }

            return value;
        }
    }
}
