/*
 * Reads and writes rows of the BAOAUTH2SERVERTOKEN table as OAuth2ServerToken objects, with a
 * cache in front of lookups by id and by access token. Each public method opens its own provider
 * through GetDataProvider, binds its values as named parameters, runs one SQL statement and maps
 * result rows back through PopulateOAuth2Token, which reads the columns that GetFields selects.
 * Only FindById and FindByAccessToken read and fill the cache; every update and delete first
 * evicts the token's cached entries through ClearAllOAuth2TokensInCache, so later cached reads go
 * back to the table. Client state values are stored as one space-separated key=value string, built
 * by GetClientStates or inline in Update and split again when a row is read. Failures inside the
 * public methods are traced with the method name and message and replaced by an
 * OAuth2ServerErrorException.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;
using System.Data;
using System.Text;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Cache;
using PrireNor.OAuth2.Exceptions;
using PrireNor.OAuth2.Traces;

namespace PrireNor.OAuth2.DA
{
    /// <summary>
    /// DataAccess implementation
    /// </summary>
    public class OAuth2ServerTokenDataAccess : IOAuth2ServerTokenDataAccess
    {
        /// <summary>
        /// Converts scopes in both directions: Create and Update turn the token's scope collection
        /// into the stored column text, and PopulateOAuth2Token turns that text back into the
        /// token's Scope.
        /// </summary>
        private readonly IOAuth2Tools _tools;
        /// <summary>
        /// Cache keyed both by token id and by access token string. FindById and FindByAccessToken
        /// fill it, and ClearAllOAuth2TokensInCache removes from it before any statement that
        /// changes or deletes a row.
        /// </summary>
        private readonly ICacheOAuth2Control _cacheControl;
        /// <summary>
        /// Built in the constructor rather than injected, so every instance traces to the same
        /// OAUTH2 channel no matter which tools and cache it was given.
        /// </summary>
        private readonly IOAuth2Logger _oauth2Logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuth2ServerTokenDataAccess"/> class.
        /// </summary>
        public OAuth2ServerTokenDataAccess(IOAuth2Tools tools, ICacheOAuth2Control cacheControl)
        {
            _tools = tools;
            _cacheControl = cacheControl;
            // The two injected collaborators are stored without null checks; a null one surfaces
            // only later, as a NullReferenceException inside a method's try block, which that
            // method then turns into OAuth2ServerErrorException.
            _oauth2Logger = new OAuth2Logger(Prirenor.Trace.PrireNorTraces.OAUTH2);
        }

        /// <summary>
        /// Returns the OAuth2 Tokens registered in the database
        /// </summary>
        public OAuth2ServerToken[] FindAll()
        {
            try
            {
                // A fresh provider is created for this call and disposed by the using block when
                // the query finishes or throws.
                using (var provider = GetDataProvider())
                {
                    // There is no WHERE clause, so every stored token is read; the selected
                    // columns come from GetFields, which must match the names PopulateOAuth2Token
                    // reads.
                    string query = "SELECT " + GetFields() + "  " +
                                   "FROM BAOAUTH2SERVERTOKEN";
                    using (var data = provider.RunQuery(query, "BAOAUTH2SERVERTOKEN"))
                    {
                        // The array is sized from the row count of the first table in the result,
                        // so an empty table gives an empty array, never null.
                        OAuth2ServerToken[] tokens = new OAuth2ServerToken[data.Tables[0].Rows.Count];

                        for (int i = 0; i < data.Tables[0].Rows.Count; i++)
                        {
                            DataRow row = data.Tables[0].Rows[i];
                            tokens[i] = PopulateOAuth2Token(row);
                        }

                        return tokens;
                    }
                }
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->FindAll->Error: " + ex.Message);
                // The original exception is not passed on; its message survives only in the trace
                // above, and callers see a plain server error. The same pattern closes every
                // public method here.
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Returns an OAuth2 Access Token
        /// </summary>
        public OAuth2ServerToken FindById(Guid id)
        {
            try
            {
                // The cache is checked first, so a token found there is returned without touching
                // the database, even if the row has since been changed by something that did not
                // evict the cache.
                OAuth2ServerToken cachedToken = _cacheControl.GetOAuth2ServerTokenById(id);
                if (cachedToken != null)
                {
                    return cachedToken;
                }

                using (var provider = GetDataProvider())
                {
                    string query = "SELECT " + GetFields() + "  " +
                                   "FROM BAOAUTH2SERVERTOKEN " +
                                   "WHERE id = @id";

                    // The id is bound as a named Guid parameter on this provider before the query
                    // runs; the size argument of 0 is what this call passes for Guid parameters.
                    provider.AddParameter("@id", EDataType.Guid, 0, id);

                    using (var data = provider.RunQuery(query, "BAOAUTH2SERVERTOKEN"))
                    {
                        if (data.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = data.Tables[0].Rows[0];
                            cachedToken = PopulateOAuth2Token(row);

                            // Only the by-id key is filled here; the by-access-token key is filled
                            // only by FindByAccessToken. A missing row stores nothing, so a later
                            // call queries again.
                            _cacheControl.StoreOAuth2ServerTokenById(id, cachedToken);
                            return cachedToken;
                        }
                    }
                }

                // Reached only when the cache missed and no row matched, so cachedToken is still
                // null here and the caller gets null for an unknown id.
                return cachedToken;
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->FindById " + id.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Returns the Tokens that belongs to the specified application id
        /// </summary>
        public OAuth2ServerToken[] FindByIdApplication(Guid idApplication)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    // Unlike the single-token finders, this returns every row for the application
                    // and neither reads nor fills the cache.
                    string query = "SELECT " + GetFields() + " " +
                                   "FROM BAOAUTH2SERVERTOKEN " +
                                   "WHERE idApplication = @idApplication";

                    // Results are shaped exactly as in FindAll; an application with no tokens
                    // yields an empty array, which RemoveByIdApplication relies on to skip cache
                    // eviction.
                    provider.AddParameter("@idApplication", EDataType.Guid, 0, idApplication);

                    using (var data = provider.RunQuery(query, "BAOAUTH2SERVERTOKEN"))
                    {
                        OAuth2ServerToken[] tokens = new OAuth2ServerToken[data.Tables[0].Rows.Count];

                        for (int i = 0; i < data.Tables[0].Rows.Count; i++)
                        {
                            DataRow row = data.Tables[0].Rows[i];
                            tokens[i] = PopulateOAuth2Token(row);
                        }

                        return tokens;
                    }
                }
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->FindByIdApplication " + idApplication.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Returns the Tokens by its access token
        /// </summary>
        public OAuth2ServerToken FindByAccessToken(string accessToken)
        {
            try
            {
                // A null or empty access token short-circuits to null without touching cache or
                // database, so no query ever runs with an empty key.
                if (string.IsNullOrEmpty(accessToken))
                {
                    return null;
                }

                OAuth2ServerToken cachedToken = null;
                if (accessToken != null)
                {
                    // The access token string itself is the cache key. On a hit, the cached object
                    // is returned by the final return statement without any query.
                    cachedToken = _cacheControl.GetOAuth2ServerTokenByAccessToken(accessToken);
                    if (cachedToken == null)
                    {
                        using (var provider = GetDataProvider())
                        {
                            string query = "SELECT " + GetFields() + " " +
                                           "FROM BAOAUTH2SERVERTOKEN " +
                                           "WHERE accessToken = @accessToken";

                            // The access token is bound as Text with size 4001, unlike the VarChar
                            // 512 used by the other string lookups.
                            provider.AddParameter("@accessToken", EDataType.Text, 4001, accessToken);

                            using (var data = provider.RunQuery(query, "BAOAUTH2SERVERTOKEN"))
                            {
                                if (data.Tables[0].Rows.Count > 0)
                                {
                                    DataRow row = data.Tables[0].Rows[0];
                                    cachedToken = PopulateOAuth2Token(row);

                                    // A database hit is stored under both keys, so a following
                                    // FindById for the same token is answered from the cache.
                                    _cacheControl.StoreOAuth2ServerTokenByAccessToken(accessToken, cachedToken);
                                    // Id.Value assumes the row's id was parsed;
                                    // PopulateOAuth2Token always sets Id from the id column, so it
                                    // is present for any row that reached this line.
                                    _cacheControl.StoreOAuth2ServerTokenById(cachedToken.Id.Value, cachedToken);

                                    return cachedToken;
                                }
                            }
                        }
                    }
                }

                // Returns the cached token on a hit, or null when the cache missed and no row
                // carries this access token.
                return cachedToken;
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->FindByAccessToken->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Returns the Tokens by its refresh token
        /// </summary>
        public OAuth2ServerToken FindByRefreshToken(string refreshToken)
        {
            try
            {
                // This finder and the ones below it go straight to the database each time; none of
                // them reads or fills the cache.
                if (string.IsNullOrEmpty(refreshToken))
                {
                    return null;
                }

                using (var provider = GetDataProvider())
                {
                    string query = "SELECT " + GetFields() + "  " +
                                   "FROM BAOAUTH2SERVERTOKEN " +
                                   "WHERE refreshToken = @refreshToken";

                    // Exact match on the refreshToken column; when several rows match, only the
                    // first row returned is used.
                    provider.AddParameter("@refreshToken", EDataType.VarChar, 512, refreshToken);

                    using (var data = provider.RunQuery(query, "BAOAUTH2SERVERTOKEN"))
                    {
                        if (data.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = data.Tables[0].Rows[0];
                            // Returning from inside both using blocks still disposes the result
                            // set and the provider.
                            return PopulateOAuth2Token(row);
                        }
                    }
                }

                // Null means no row has this refresh token; a database failure instead ends in the
                // catch block below.
                return null;
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->FindByRefreshToken->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Returns the Tokens by its authorization token
        /// </summary>
        public OAuth2ServerToken FindByAuthorizationCode(string authorizationCode)
        {
            try
            {
                // An empty code returns null, so an empty string can never select rows whose code
                // column is empty.
                if (string.IsNullOrEmpty(authorizationCode))
                {
                    return null;
                }

                using (var provider = GetDataProvider())
                {
                    string query = "SELECT " + GetFields() + "  " +
                                   "FROM BAOAUTH2SERVERTOKEN " +
                                   "WHERE authorizationCode = @authorizationCode";

                    // Exact match on authorizationCode. After UpdateAccesToken or
                    // ClearAuthorizationCode nulls that column, the same code no longer finds the
                    // row.
                    provider.AddParameter("@authorizationCode", EDataType.VarChar, 512, authorizationCode);

                    using (var data = provider.RunQuery(query, "BAOAUTH2SERVERTOKEN"))
                    {
                        if (data.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = data.Tables[0].Rows[0];
                            return PopulateOAuth2Token(row);
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->FindByAuthorizationCode->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Returns the Tokens by internal state
        /// </summary>
        public OAuth2ServerToken FindByInternalState(string internalState)
        {
            try
            {
                // Guarded like the other string finders: empty input returns null and no provider
                // is created.
                if (string.IsNullOrEmpty(internalState))
                {
                    return null;
                }

                using (var provider = GetDataProvider())
                {
                    string query = "SELECT " + GetFields() + "  " +
                                   "FROM BAOAUTH2SERVERTOKEN " +
                                   "WHERE internalState = @internalState";

                    // Exact match on internalState; UpdateAccesToken sets this column to NULL, so
                    // the lookup only works before an access token is issued through that method.
                    provider.AddParameter("@internalState", EDataType.VarChar, 512, internalState);

                    using (var data = provider.RunQuery(query, "BAOAUTH2SERVERTOKEN"))
                    {
                        if (data.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = data.Tables[0].Rows[0];
                            return PopulateOAuth2Token(row);
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->FindByInternalState " + internalState + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Returns the Tokens by state
        /// </summary>
        public OAuth2ServerToken FindByState(string state)
        {
            try
            {
                if (string.IsNullOrEmpty(state))
                {
                    return null;
                }

                using (var provider = GetDataProvider())
                {
                    // Searches inside the combined clientState text with LIKE, since the state is
                    // stored as one key=value pair among others rather than in a column of its
                    // own.
                    string query = "SELECT " + GetFields() + " " +
                                   "FROM BAOAUTH2SERVERTOKEN " +
                                   "WHERE clientState like @state";

                    IParameter parameter;
                    // The parameter class is picked from the configured provider type: an Oracle
                    // parameter for Oracle, the SQL parameter class for anything else.
                    if(CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
                    {
                        // For state "abc" the bound pattern is "%state=abc%", which matches a
                        // stored value such as "state=abc nonce=xyz" anywhere in the text.
                        parameter = new COracleParameter("@state", EDataType.VarChar, 512, "%state=" + state + "%");
                    }
                    else
                    {
                        parameter = new CSqlParameter("@state", EDataType.VarChar, 512, "%state=" + state + "%");
                    }

                    provider.AddParameter(parameter);

                    using (var data = provider.RunQuery(query, "BAOAUTH2SERVERTOKEN"))
                    {
                        if (data.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = data.Tables[0].Rows[0];
                            return PopulateOAuth2Token(row);
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->FindByState " + state + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Returns the Tokens by Nonce
        /// </summary>
        public OAuth2ServerToken FindByNonce(string nonce)
        {
            try
            {
                if (string.IsNullOrEmpty(nonce))
                {
                    return null;
                }

                using (var provider = GetDataProvider())
                {
                    string query = "SELECT " + GetFields() + "  " +
                                   "FROM BAOAUTH2SERVERTOKEN " +
                                   "WHERE clientState like @nonce";

                    // Same LIKE approach as FindByState, with the pattern "%nonce=" plus the nonce
                    // plus "%"; here the SQL parameter class is used whatever the provider type.
                    IParameter parameter = new CSqlParameter("@nonce", EDataType.VarChar, 512, "%nonce=" + nonce + "%");
                    provider.AddParameter(parameter);

                    using (var data = provider.RunQuery(query, "BAOAUTH2SERVERTOKEN"))
                    {
                        if (data.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = data.Tables[0].Rows[0];
                            return PopulateOAuth2Token(row);
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->FindByNonce " + nonce + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Returns the Tokens by its synchronization token
        /// </summary>
        public OAuth2ServerToken FindBySyncToken(string syncToken)
        {
            try
            {
                if (string.IsNullOrEmpty(syncToken))
                {
                    return null;
                }

                using (var provider = GetDataProvider())
                {
                    // Exact match on synchronizationToken, with the same first-row-wins rule as
                    // the other single-token finders.
                    string query = "SELECT " + GetFields() + "  " +
                                   "FROM BAOAUTH2SERVERTOKEN " +
                                   "WHERE synchronizationToken = @synchronizationToken";

                    provider.AddParameter("@synchronizationToken", EDataType.VarChar, 512, syncToken);

                    using (var data = provider.RunQuery(query, "BAOAUTH2SERVERTOKEN"))
                    {
                        if (data.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = data.Tables[0].Rows[0];
                            return PopulateOAuth2Token(row);
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->FindBySyncToken->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Updates the access token generated
        /// </summary>
        public int UpdateAccesToken(Guid id, string accessToken, string refreshToken, DateTime accessTokenExpirationTimeUTC, string tokenType)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    StringBuilder statement = new StringBuilder();
                    // Writes the newly issued access token and in the same statement sets the
                    // authorization code, its expiry, client state and internal state to NULL.
                    statement.Append("UPDATE BAOAUTH2SERVERTOKEN SET ");
                    statement.Append("accessToken = @paramA, ");
                    statement.Append("refreshToken = @paramB, ");
                    statement.Append("accessTokenExpirationTimeUTC = @paramC, ");
                    statement.Append("tokenType = @paramD, ");
                    statement.Append("authorizationCode = @paramE, ");
                    statement.Append("authCodeExpirationTimeUTC = @paramF, ");
                    statement.Append("clientState = @paramG, ");
                    statement.Append("internalState = @paramH ");
                    statement.Append("WHERE ");
                    statement.Append("id = @paramI");

                    // The access and refresh tokens are bound as given, with no empty-to-NULL
                    // conversion, unlike Create.
                    provider.AddParameter("@paramA", EDataType.VarChar, 256, accessToken);
                    provider.AddParameter("@paramB", EDataType.VarChar, 256, refreshToken);
                    provider.AddParameter("@paramC", EDataType.DateTime, 256, accessTokenExpirationTimeUTC);
                    provider.AddParameter("@paramD", EDataType.VarChar, 50, tokenType);
                    // DBNull values clear these four columns, so after this call
                    // FindByAuthorizationCode, FindByState, FindByNonce and FindByInternalState no
                    // longer find this row.
                    provider.AddParameter("@paramE", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramF", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramG", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramH", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramI", EDataType.Guid, 36, id);

                    // Eviction happens before the statement runs, so the next cached read loads
                    // the row from the table. If the update then fails, the only effect on the
                    // cache is that one extra read goes to the database.
                    ClearAllOAuth2TokensInCache(id);
                    // Returns whatever count the provider's ExecuteQuery reports for this UPDATE;
                    // it is passed through unchanged.
                    return provider.ExecuteQuery(statement.ToString());
                }
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->UpdateAccesToken " + id.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Updates the authorization code generated
        /// </summary>
        public int UpdateAuthorizationCode(Guid id, string authorizationCode, DateTime authCodeExpirationTimeUTC, string userDomain, string userName, string assertionId)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    StringBuilder statement = new StringBuilder();
                    statement.Append("UPDATE BAOAUTH2SERVERTOKEN SET ");
                    statement.Append("authorizationCode = @paramB, ");
                    statement.Append("authCodeExpirationTimeUTC = @paramC, ");
                    statement.Append("userDomain = @paramD, ");
                    statement.Append("userName = @paramE, ");
                    statement.Append("assertionId = @paramF ");
                    statement.Append("WHERE ");
                    statement.Append("id = @paramG");

                    // Stores a new authorization code with its expiry and the signed-in user;
                    // access and refresh token columns are left as they are.
                    provider.AddParameter("@paramB", EDataType.VarChar, 256, authorizationCode);
                    provider.AddParameter("@paramC", EDataType.DateTime, 256, authCodeExpirationTimeUTC);
                    provider.AddParameter("@paramD", EDataType.VarChar, 256, userDomain);
                    provider.AddParameter("@paramE", EDataType.VarChar, 256, userName);
                    // Only assertionId goes through NullIfStringIsEmpty, so an empty assertion id
                    // is stored as NULL while empty domain or user names are written as given.
                    provider.AddParameter("@paramF", EDataType.VarChar, 256, NullIfStringIsEmpty(assertionId));
                    provider.AddParameter("@paramG", EDataType.Guid, 36, id);

                    // The cache is evicted before the update so a cached copy with the old code is
                    // not served afterwards.
                    ClearAllOAuth2TokensInCache(id);
                    return provider.ExecuteQuery(statement.ToString());
                }
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->UpdateAuthorizationCode " + id.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Removes an OAuth2 Token
        /// </summary>
        public int Remove(Guid id)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    StringBuilder statement = new StringBuilder();
                    // Deletes the single row with this id. The statement and eviction are the same
                    // as in RemoveById.
                    statement.Append("DELETE FROM BAOAUTH2SERVERTOKEN ");
                    statement.Append("WHERE ");
                    statement.Append("id = @paramA ");

                    provider.AddParameter("@paramA", EDataType.Guid, 36, id);

                    // Eviction only removes entries reachable through the by-id cache key; see
                    // ClearAllOAuth2TokensInCache.
                    ClearAllOAuth2TokensInCache(id);
                    return provider.ExecuteQuery(statement.ToString());
                }
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->Remove " + id.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Same DELETE by id and same cache eviction as Remove; only the method name in the trace
        /// message differs.
        /// </summary>
        public int RemoveById(Guid id)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    StringBuilder statement = new StringBuilder();
                    statement.Append("DELETE FROM BAOAUTH2SERVERTOKEN ");
                    statement.Append("WHERE ");
                    statement.Append("id = @paramA ");

                    provider.AddParameter("@paramA", EDataType.Guid, 36, id);

                    ClearAllOAuth2TokensInCache(id);
                    return provider.ExecuteQuery(statement.ToString());
                }
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->RemoveById " + id.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Removes an OAuth2 Token
        /// </summary>
        public int RemoveByIdApplication(Guid idApplication)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    // Deletes every token row of one application in one statement; the cached
                    // copies of those tokens are found and evicted first.
                    StringBuilder statement = new StringBuilder();
                    statement.Append("DELETE FROM BAOAUTH2SERVERTOKEN ");
                    statement.Append("WHERE ");
                    statement.Append("idApplication = @paramA ");

                    provider.AddParameter("@paramA", EDataType.Guid, 36, idApplication);

                    //Cache
                    OAuth2ServerToken[] oauth2Tokens = this.FindByIdApplication(idApplication);
                    // FindByIdApplication returns an empty array, not null, when the application
                    // has no rows, so the loop just does nothing; if it fails it throws, the catch
                    // below traces it, and the DELETE never runs.
                    if (oauth2Tokens != null)
                    {
                        foreach (OAuth2ServerToken oauth2Token in oauth2Tokens)
                        {
                            // Each token found is evicted by its id, which also drops its
                            // access-token key when the token was cached by id.
                            ClearAllOAuth2TokensInCache(oauth2Token.Id.Value);
                        }
                    }

                    // The DELETE runs only after all evictions; its count is returned as the
                    // provider reports it.
                    return provider.ExecuteQuery(statement.ToString());
                }
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->RemoveByIdApplication " + idApplication.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Creates an OAuth2 token in the database
        /// </summary>
        public int Create(OAuth2ServerToken oauth2Token)
        {
            try
            {
                // A null token is not an error here: nothing is written and 0 is returned.
                if (oauth2Token == null)
                {
                    return 0;
                }

                using (var provider = GetDataProvider())
                {
                    StringBuilder statement = new StringBuilder();
                    statement.Append("INSERT INTO BAOAUTH2SERVERTOKEN ");
                    // The column list and the VALUES list are matched by position, @paramA to
                    // @paramU for 21 columns; adding a column means adding it to both lists, to
                    // the parameters below and to GetFields.
                    statement.Append("(id, ");
                    statement.Append("idApplication, ");
                    statement.Append("userDomain, ");
                    statement.Append("userName, ");
                    statement.Append("accessToken, ");
                    statement.Append("authorizationCode, ");
                    statement.Append("refreshToken, ");
                    statement.Append("tokenType, ");
                    statement.Append("clientState, ");
                    statement.Append("internalState, ");
                    statement.Append("accessTokenExpirationTimeUTC, ");
                    statement.Append("authCodeExpirationTimeUTC, ");
                    statement.Append("scope, ");
                    statement.Append("assertionId, ");
                    statement.Append("synchronizationToken, ");
                    statement.Append("syncTokenExpirationTimeUTC, ");
                    statement.Append("creationTimeUTC,");
                    statement.Append("accessTokenOriginal, refreshTokenOriginal, idToken, content ");
                    statement.Append(")");
                    statement.Append("VALUES ");
                    statement.Append("(@paramA, @paramB, @paramC, @paramD, @paramE, @paramF, @paramG, @paramH, @paramI, @paramJ, @paramK, @paramL, @paramM, @paramN, @paramO, @paramP, @paramQ ");
                    statement.Append(", @paramR, @paramS, @paramT, @paramU");
                    statement.Append(")");

                    // Id must already be set by the caller; this method does not generate it, and
                    // Id.Value throws if it is missing, which the catch turns into a server error.
                    provider.AddParameter("@paramA", EDataType.Guid, 36, oauth2Token.Id.Value);
                    provider.AddParameter("@paramB", EDataType.Guid, 36, oauth2Token.IdApplication);
                    provider.AddParameter("@paramC", EDataType.VarChar, 256, NullIfStringIsEmpty(oauth2Token.UserDomain));
                    provider.AddParameter("@paramD", EDataType.VarChar, 256, NullIfStringIsEmpty(oauth2Token.UserName));
                    provider.AddParameter("@paramE", EDataType.VarChar, 256, NullIfStringIsEmpty(oauth2Token.AccessToken));
                    provider.AddParameter("@paramF", EDataType.VarChar, 256, NullIfStringIsEmpty(oauth2Token.AuthorizationCode));
                    provider.AddParameter("@paramG", EDataType.VarChar, 256, NullIfStringIsEmpty(oauth2Token.RefreshToken));
                    provider.AddParameter("@paramH", EDataType.VarChar, 256, NullIfStringIsEmpty(oauth2Token.TokenType));
                    // ClientStates is flattened by GetClientStates; an empty or null dictionary
                    // gives "", which is stored as NULL.
                    provider.AddParameter("@paramI", EDataType.VarChar, 256, NullIfStringIsEmpty(GetClientStates(oauth2Token.ClientStates)));
                    provider.AddParameter("@paramJ", EDataType.VarChar, 256, NullIfStringIsEmpty(oauth2Token.InternalState));
                    // DateTime.MinValue marks an unset time and is stored as NULL instead of a
                    // real date.
                    provider.AddParameter("@paramK", EDataType.DateTime, 256, NullIfDateIsMinValue(oauth2Token.AccessTokenExpirationTimeUTC));
                    provider.AddParameter("@paramL", EDataType.DateTime, 256, NullIfDateIsMinValue(oauth2Token.AuthCodeExpirationTimeUTC));
                    // Scopes are stored as the text produced by the tools' ParseScopes; if that
                    // text is empty the column is NULL.
                    provider.AddParameter("@paramM", EDataType.VarChar, 256, NullIfStringIsEmpty(_tools.ParseScopes(oauth2Token.Scope)));
                    provider.AddParameter("@paramN", EDataType.VarChar, 256, NullIfStringIsEmpty(oauth2Token.AssertionId));
                    provider.AddParameter("@paramO", EDataType.VarChar, 256, NullIfStringIsEmpty(oauth2Token.SynchronizationToken));
                    provider.AddParameter("@paramP", EDataType.DateTime, 256, NullIfDateIsMinValue(oauth2Token.SyncTokenExpirationTimeUTC));
                    // The creation time is taken from the clock at insert time in UTC; any
                    // CreationTimeUTC already on the token is not used.
                    provider.AddParameter("@paramQ", EDataType.DateTime, 256, DateTime.UtcNow);
                    // The original token values, id token and content get the larger size of 4000,
                    // while the other strings here use 256.
                    provider.AddParameter("@paramR", EDataType.VarChar, 4000, NullIfStringIsEmpty(oauth2Token.AccessTokenOriginal));
                    provider.AddParameter("@paramS", EDataType.VarChar, 4000, NullIfStringIsEmpty(oauth2Token.RefreshTokenOriginal));
                    provider.AddParameter("@paramT", EDataType.VarChar, 4000, NullIfStringIsEmpty(oauth2Token.IdToken));
                    provider.AddParameter("@paramU", EDataType.VarChar, 4000, NullIfStringIsEmpty(oauth2Token.Content));

                    // No cache work happens on insert, since no cached entry can exist yet for a
                    // row that did not exist.
                    return provider.ExecuteQuery(statement.ToString());
                }
            }
            catch (Exception ex)
            {
                // The trace uses oauth2Token.Id.ToString(), which does not throw when Id is unset,
                // so the logging itself stays safe here.
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->Create " + oauth2Token.Id.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Updates an OAuth2 token in the system
        /// </summary>
        public int Update(OAuth2ServerToken oauth2Token)
        {
            try
            {
                if (oauth2Token == null)
                {
                    return 0;
                }

                using (var provider = GetDataProvider())
                {
                    StringBuilder statement = new StringBuilder();
                    // True while no assignment has been written yet; each field that is added sets
                    // it false, so the fields after it are prefixed with ", ".
                    bool flag = true;
                    statement.Append("UPDATE BAOAUTH2SERVERTOKEN SET ");

                    // Only non-empty strings and non-MinValue dates are written; a field left
                    // empty on the token keeps its stored value. The Clear methods are the ones
                    // that write NULL.
                    if (!string.IsNullOrEmpty(oauth2Token.AccessToken))
                    {
                        statement.Append("accessToken = @paramA ");
                        provider.AddParameter("@paramA", EDataType.VarChar, 256, oauth2Token.AccessToken);
                        flag = false;
                    }

                    // For a token with only AccessToken and TokenType set, the statement becomes
                    // "UPDATE ... SET accessToken = @paramA , tokenType = @paramL WHERE id =
                    // @paramS".
                    if (oauth2Token.AccessTokenExpirationTimeUTC != DateTime.MinValue)
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("accessTokenExpirationTimeUTC = @paramB ");
                        provider.AddParameter("@paramB", EDataType.DateTime, 256, oauth2Token.AccessTokenExpirationTimeUTC);
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.AssertionId))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("assertionId = @paramC ");
                        provider.AddParameter("@paramC", EDataType.VarChar, 256, oauth2Token.AssertionId);
                        flag = false;
                    }

                    if (oauth2Token.AuthCodeExpirationTimeUTC != DateTime.MinValue)
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("authCodeExpirationTimeUTC = @paramD ");
                        provider.AddParameter("@paramD", EDataType.DateTime, 256, oauth2Token.AuthCodeExpirationTimeUTC);
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.AuthorizationCode))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("authorizationCode = @paramE ");
                        provider.AddParameter("@paramE", EDataType.VarChar, 256, oauth2Token.AuthorizationCode);
                        flag = false;
                    }

                    // Client states are written only when the dictionary has entries; the text is
                    // built the same way as in GetClientStates, and PopulateOAuth2Token reads that
                    // format back.
                    if (oauth2Token.ClientStates != null && oauth2Token.ClientStates.Count > 0)
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        // Keys are written in the fixed order state, nonce, error page, each as
                        // key=value with the value trimmed.
                        StringBuilder states = new StringBuilder();
                        string tempState;
                        // If the state key is absent but a nonce is present, the text starts with
                        // a space; when read back, the empty piece from splitting is simply
                        // ignored.
                        if (oauth2Token.ClientStates.TryGetValue(OAuth2Constants.STATE, out tempState))
                        {
                            states.Append(OAuth2Constants.STATE);
                            states.Append("=");
                            states.Append(tempState.Trim());
                        }

                        string tempNonce;
                        if (oauth2Token.ClientStates.TryGetValue(OAuth2Constants.NONCE, out tempNonce))
                        {
                            // The single space is the separator PopulateOAuth2Token splits on, so
                            // values round-trip only when they contain no inner spaces.
                            states.Append(" ");  
                            states.Append(OAuth2Constants.NONCE);
                            states.Append("=");
                            states.Append(tempNonce.Trim());
                        }

                        string tempErrorPage;
                        if (oauth2Token.ClientStates.TryGetValue(OAuth2Constants.ERROR_PAGE, out tempErrorPage))
                        {
                            states.Append(" ");  
                            states.Append(OAuth2Constants.ERROR_PAGE);
                            states.Append("=");
                            states.Append(tempErrorPage.Trim());
                        }

                        // The dictionary is checked for entries, not for the three known keys, so
                        // a dictionary holding only other keys still writes an empty clientState.
                        statement.Append("clientState = @paramF ");
                        provider.AddParameter("@paramF", EDataType.VarChar, 256, states.ToString());
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.InternalState))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("internalState = @paramG ");
                        provider.AddParameter("@paramG", EDataType.VarChar, 256, oauth2Token.InternalState);
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.RefreshToken))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("refreshToken = @paramH ");
                        provider.AddParameter("@paramH", EDataType.VarChar, 256, oauth2Token.RefreshToken);
                        flag = false;
                    }

                    // Scope is written only when the collection has items and is converted by the
                    // same ParseScopes used in Create.
                    if (oauth2Token.Scope != null && oauth2Token.Scope.Count > 0)
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("scope = @paramI ");
                        // This scope parameter is sized 250, while Create binds the same column
                        // with 256.
                        provider.AddParameter("@paramI", EDataType.VarChar, 250, _tools.ParseScopes(oauth2Token.Scope));
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.SynchronizationToken))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("synchronizationToken = @paramJ ");
                        provider.AddParameter("@paramJ", EDataType.VarChar, 256, oauth2Token.SynchronizationToken);
                        flag = false;
                    }

                    if (oauth2Token.SyncTokenExpirationTimeUTC != DateTime.MinValue)
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("syncTokenExpirationTimeUTC = @paramK ");
                        provider.AddParameter("@paramK", EDataType.DateTime, 256, oauth2Token.SyncTokenExpirationTimeUTC);
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.TokenType))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("tokenType = @paramL ");
                        provider.AddParameter("@paramL", EDataType.VarChar, 50, oauth2Token.TokenType);
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.UserDomain))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("userDomain = @paramM ");
                        provider.AddParameter("@paramM", EDataType.VarChar, 256, oauth2Token.UserDomain);
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.UserName))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("userName = @paramN ");
                        provider.AddParameter("@paramN", EDataType.VarChar, 256, oauth2Token.UserName);
                        flag = false; 
                    }

                    #region Originals

                    // The original access and refresh tokens and the id token are bound as Text,
                    // while Create binds them as VarChar; content stays VarChar in both.
                    if (!string.IsNullOrEmpty(oauth2Token.AccessTokenOriginal))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("accessTokenOriginal = @paramO ");
                        provider.AddParameter("@paramO", EDataType.Text, 4000, oauth2Token.AccessTokenOriginal);
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.RefreshTokenOriginal))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("refreshTokenOriginal = @paramP ");
                        provider.AddParameter("@paramP", EDataType.Text, 4000, oauth2Token.RefreshTokenOriginal);
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.IdToken))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("idToken = @paramQ ");
                        provider.AddParameter("@paramQ", EDataType.Text, 4000, oauth2Token.IdToken);
                        flag = false;
                    }

                    if (!string.IsNullOrEmpty(oauth2Token.Content))
                    {
                        if (!flag)
                        {
                            statement.Append(", ");
                        }

                        statement.Append("content = @paramR ");
                        provider.AddParameter("@paramR", EDataType.VarChar, 4000, oauth2Token.Content);
                        flag = false;
                    }

                    #endregion
                    
                    // The WHERE clause is appended after the last optional assignment; every
                    // assignment ends in a space, so the keywords stay separated.
                    statement.Append("WHERE ");
                    statement.Append("id = @paramS");

                    provider.AddParameter("@paramS", EDataType.Guid, 36, oauth2Token.Id.Value);

                    // Id.Value is needed both for the WHERE parameter and for eviction, so the
                    // token must carry its id.
                    ClearAllOAuth2TokensInCache(oauth2Token.Id.Value);
                    // Returns the provider's count for the built UPDATE statement.
                    return provider.ExecuteQuery(statement.ToString());
                }
            }
            catch (Exception ex)
            {
                // Id.ToString() on an unset id gives an empty string, so this trace line does not
                // throw itself.
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->Update " + oauth2Token.Id.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Set to null an Authorizarion Token
        /// </summary>
        public int ClearAuthorizationCode(Guid id)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    StringBuilder statement = new StringBuilder();
                    statement.Append("UPDATE BAOAUTH2SERVERTOKEN SET ");
                    // Nulls the authorization code together with the client state and code expiry,
                    // so the code can no longer be redeemed or found by state or nonce.
                    statement.Append("authorizationCode = @paramA, ");
                    statement.Append("clientState = @paramB, ");
                    statement.Append("authCodeExpirationTimeUTC = @paramC ");
                    statement.Append("WHERE ");
                    statement.Append("id = @paramD");

                    // DBNull.Value writes SQL NULL; the expiry parameter is declared VarChar even
                    // though the column holds a date, and only a NULL value is bound.
                    provider.AddParameter("@paramA", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramB", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramC", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramD", EDataType.Guid, 36, id);

                    // The cached copy still holds the old code, so it is evicted before the row
                    // changes.
                    ClearAllOAuth2TokensInCache(id);
                    return provider.ExecuteQuery(statement.ToString());
                }
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->ClearAuthorizationCode " + id.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Set to null an Access Token
        /// </summary>
        public int ClearAccessToken(Guid id)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    StringBuilder statement = new StringBuilder();
                    statement.Append("UPDATE BAOAUTH2SERVERTOKEN SET ");
                    // Drops the access token, refresh token, token type and expiry, leaving the
                    // authorization and sync columns untouched.
                    statement.Append("accessToken = @paramA, ");
                    statement.Append("refreshToken = @paramB, ");
                    statement.Append("tokenType = @paramC, ");
                    statement.Append("accessTokenExpirationTimeUTC = @paramD ");
                    statement.Append("WHERE ");
                    statement.Append("id = @paramE");

                    // Clearing these means FindByAccessToken and FindByRefreshToken can no longer
                    // find the row by its old values.
                    provider.AddParameter("@paramA", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramB", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramC", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramD", EDataType.DateTime, 256, DBNull.Value);
                    provider.AddParameter("@paramE", EDataType.Guid, 36, id);

                    // Eviction matters most here: FindByAccessToken would otherwise keep returning
                    // the cleared token from its access-token key.
                    ClearAllOAuth2TokensInCache(id);
                    return provider.ExecuteQuery(statement.ToString());
                }
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->ClearAccessToken " + id.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Set to null a synchronization Token
        /// </summary>
        public int ClearSyncToken(Guid id)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    StringBuilder statement = new StringBuilder();
                    statement.Append("UPDATE BAOAUTH2SERVERTOKEN SET ");
                    // Sets the synchronization token and its expiry to NULL, so FindBySyncToken
                    // stops finding this row.
                    statement.Append("synchronizationToken = @paramA, ");
                    statement.Append("syncTokenExpirationTimeUTC = @paramB ");
                    statement.Append("WHERE ");
                    statement.Append("id = @paramC");

                    provider.AddParameter("@paramA", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramB", EDataType.VarChar, 256, DBNull.Value);
                    provider.AddParameter("@paramC", EDataType.Guid, 36, id);

                    ClearAllOAuth2TokensInCache(id);
                    return provider.ExecuteQuery(statement.ToString());
                }
            }
            catch (Exception ex)
            {
                _oauth2Logger.TraceError("->OAuth2ServerTokenDataAccess->ClearSyncToken " + id.ToString() + "->Error: " + ex.Message);
                throw new OAuth2ServerErrorException();
            }
        }

        /// <summary>
        /// Returns a database provider
        /// </summary>
        private IDataProvider GetDataProvider()
        {
            // Every call builds a new provider from the default configuration; callers own it and
            // dispose it through their using blocks.
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Transforms a data row into an OAuth2 Token
        /// </summary>
        private OAuth2ServerToken PopulateOAuth2Token(DataRow row)
        {
            OAuth2ServerToken ret = new OAuth2ServerToken();

            // Maps one result row to a token by column name, so the row must contain every column
            // listed in GetFields.
            ret.Scope = _tools.ParseScopes(Convert.ToString(row["scope"]));
            // Guid.Parse throws on a NULL or malformed id; the calling finder's catch turns that
            // into a server error.
            ret.IdApplication = Guid.Parse(Convert.ToString(row["idApplication"]));
            // Convert.ToString maps a DBNull column to an empty string, so nullable text columns
            // come back as "" rather than null.
            ret.UserName = Convert.ToString(row["userName"]);
            ret.UserDomain = Convert.ToString(row["userDomain"]);
            ret.Id = Guid.Parse(Convert.ToString(row["id"]));
            ret.AuthorizationCode = Convert.ToString(row["authorizationCode"]);
            ret.AccessToken = Convert.ToString(row["accessToken"]);
            ret.RefreshToken = Convert.ToString(row["refreshToken"]);
            ret.TokenType = Convert.ToString(row["tokenType"]);
            ret.InternalState = Convert.ToString(row["internalState"]);
            ret.AssertionId = Convert.ToString(row["assertionId"]);
            ret.SynchronizationToken = Convert.ToString(row["synchronizationToken"]);

            // The stored text is split on single spaces into key=value pieces, for example
            // "state=abc nonce=xyz" gives STATE "abc" and NONCE "xyz".
            string clientState = Convert.ToString(row["clientState"]);
            if (!string.IsNullOrEmpty(clientState))
            {
                // Pieces that match no known prefix, including the empty piece from a leading
                // space, are skipped.
                string[] states = clientState.Split(' ');
                Dictionary<string, string> clientStates = new Dictionary<string, string>(); 
                foreach (string state in states)
                {
                    // Prefixes are compared with StartsWith, which is culture-sensitive by
                    // default, and a piece matches the first prefix it begins with.
                    if (state.StartsWith(OAuth2Constants.STATE + "="))
                    {
                        // The value is the rest of the piece after the key and "="; for
                        // "state=abc" that is the text after the first six characters.
                        clientStates.Add(OAuth2Constants.STATE, state.Substring(OAuth2Constants.STATE.Length + 1));
                    }
                    else if (state.StartsWith(OAuth2Constants.NONCE + "="))
                    {
                        clientStates.Add(OAuth2Constants.NONCE, state.Substring(OAuth2Constants.NONCE.Length + 1));
                    }
                    else if (state.StartsWith(OAuth2Constants.ERROR_PAGE + "="))
                    {
                        // Dictionary.Add throws if the same key appears twice in the stored text;
                        // that exception reaches the calling finder's catch.
                        clientStates.Add(OAuth2Constants.ERROR_PAGE, state.Substring(OAuth2Constants.ERROR_PAGE.Length + 1));
                    }
                }
                // ClientStates is set only when the column has text; otherwise it keeps whatever
                // default the token class gives it.
                ret.ClientStates = clientStates;
            }

            // A NULL expiry column yields the local time of loading, not DateTime.MinValue; Update
            // skips only MinValue, so such a token passed back to Update writes that time.
            ret.AccessTokenExpirationTimeUTC = DateTime.Now;
            if (!DBNull.Value.Equals(row["accessTokenExpirationTimeUTC"]))
            {
                ret.AccessTokenExpirationTimeUTC = Convert.ToDateTime(row["accessTokenExpirationTimeUTC"]);
            }

            ret.AuthCodeExpirationTimeUTC = DateTime.Now;
            if (!DBNull.Value.Equals(row["authCodeExpirationTimeUTC"]))
            {
                ret.AuthCodeExpirationTimeUTC = Convert.ToDateTime(row["authCodeExpirationTimeUTC"]);
            }

            ret.CreationTimeUTC = DateTime.Now;
            if (!DBNull.Value.Equals(row["creationTimeUTC"]))
            {
                ret.CreationTimeUTC = Convert.ToDateTime(row["creationTimeUTC"]);
            }

            ret.SyncTokenExpirationTimeUTC = DateTime.Now;
            if (!DBNull.Value.Equals(row["syncTokenExpirationTimeUTC"]))
            {
                ret.SyncTokenExpirationTimeUTC = Convert.ToDateTime(row["syncTokenExpirationTimeUTC"]);
            }


            // The long columns are read last and, like the other text columns, come back as ""
            // when NULL.
            ret.AccessTokenOriginal = Convert.ToString(row["accessTokenOriginal"]);
            ret.RefreshTokenOriginal = Convert.ToString(row["refreshTokenOriginal"]);
            ret.IdToken = Convert.ToString(row["idToken"]);
            ret.Content = Convert.ToString(row["content"]);

            return ret;
        }

        /// <summary>
        /// Clear all the tokens from cache related to the Id
        /// </summary>
        private void ClearAllOAuth2TokensInCache(Guid id)
        {
            // Eviction goes through the by-id entry: only when a copy is cached under this id can
            // its access token be known and that key removed too.
            OAuth2ServerToken cachedToken = _cacheControl.GetOAuth2ServerTokenById(id);
            if (cachedToken != null)
            {
                // Removing by the cached token's own id keeps the by-id key consistent even if the
                // copy was stored under the same id passed in.
                _cacheControl.RemoveOAuth2ServerTokenById(cachedToken.Id.Value);
                // Uses the access token as it was cached, so the entry keyed by the old value is
                // the one removed.
                _cacheControl.RemoveOAuth2ServerTokenByAccessToken(cachedToken.AccessToken);
            }
        }

        /// <summary>
        /// Returns the client states track to store into database
        /// </summary>
        private string GetClientStates(Dictionary<string, string> clientStates)
        {
            // Builds the stored clientState text in the fixed order state, nonce, error page, each
            // value trimmed and the pairs separated by single spaces.
            StringBuilder result = new StringBuilder();

            if (clientStates != null)
            {
                string value;
                // With state "abc" and nonce "xyz" the result is "state=abc nonce=xyz"-style text
                // keyed by the constants; with no state, the nonce pair starts with a space.
                if (clientStates.TryGetValue(OAuth2Constants.STATE, out value))
                {
                    result.Append(OAuth2Constants.STATE);
                    result.Append("=");
                    result.Append(value.Trim());
                }

                if (clientStates.TryGetValue(OAuth2Constants.NONCE, out value))
                {
                    result.Append(" ");
                    result.Append(OAuth2Constants.NONCE);
                    result.Append("=");
                    result.Append(value.Trim());
                }

                if (clientStates.TryGetValue(OAuth2Constants.ERROR_PAGE, out value))
                {
                    result.Append(" ");
                    result.Append(OAuth2Constants.ERROR_PAGE);
                    result.Append("=");
                    result.Append(value.Trim());
                }
            }

            // A null dictionary or one without the known keys gives an empty string, which Create
            // then stores as NULL.
            return result.ToString();
        }

        /// <summary>
        /// Returns DBNull if the string is empty
        /// </summary>
        private object NullIfStringIsEmpty(string value)
        {
            // Both null and "" become DBNull.Value, so the database never stores an empty string
            // through these parameters.
            if (string.IsNullOrEmpty(value))
            {
                return DBNull.Value;
            }

            return value;
        }

        /// <summary>
        /// Returns DBNull if the date is DateTime.MinValue
        /// </summary>
        private object NullIfDateIsMinValue(DateTime value)
        {
            // DateTime.MinValue is the marker for an unset date in tokens; any other value,
            // including a local time, is passed through unchanged.
            if (value == DateTime.MinValue)
            {
                return DBNull.Value;
            }

            return value;
        }

        //Helper
        private string GetFields()
        {
            // The shared column list for every SELECT here; its trailing space keeps the following
            // FROM separated, and PopulateOAuth2Token reads each of these names from the resulting
            // rows.
            return "id, " +
                "idApplication, " +
                "userDomain, " +
                "userName, " +
                "accessToken, " +
                "authorizationCode, " +
                "refreshToken, " +
                "tokenType, " +
                "clientState, " +
                "internalState, " +
                "accessTokenExpirationTimeUTC, " +
                "authCodeExpirationTimeUTC, " +
                "scope, " +
                "assertionId, " +
                "synchronizationToken, " +
                "syncTokenExpirationTimeUTC, " +
                "creationTimeUTC, " +
                "accessTokenOriginal, refreshTokenOriginal, idToken, content ";
        }
    }
}
