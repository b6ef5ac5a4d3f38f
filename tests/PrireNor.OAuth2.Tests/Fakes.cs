/*
 * Keeps OAuth2 applications and tokens in public lists, so tests can seed rows directly and
 * inspect what the code under test wrote. Finders return the first match in insertion order, or
 * null. Create appends and reports one row. Apart from the removals and the token update, the
 * other writes answer 0 and change nothing; the lookups by code, state, nonce or sync token always
 * give null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.OAuth2.DA;
using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.Tests
{
    // The registered clients, as the catalog would give them.
    internal class InMemoryApps : IOAuth2ServerAppDataAccess
    {
        public readonly List<OAuth2ServerApp> Apps = new List<OAuth2ServerApp>();

        public OAuth2ServerApp FindByClientId(string clientId) => Apps.FirstOrDefault(a => a.ClientId == clientId);
        public OAuth2ServerApp FindById(Guid id) => Apps.FirstOrDefault(a => a.Id == id);
        public OAuth2ServerApp FindByName(string name) => Apps.FirstOrDefault(a => a.Name == name);
        /// <summary>
        /// No filter is applied: every app comes back, in a new list, so callers cannot change Apps
        /// through it.
        /// </summary>
        public List<OAuth2ServerApp> FindAllNotNative() => Apps.ToList();
        public int Create(OAuth2ServerApp application) { Apps.Add(application); return 1; }
        /// <summary>
        /// Returns how many apps were removed, 0 when the id is unknown.
        /// </summary>
        public int Remove(Guid id) => Apps.RemoveAll(a => a.Id == id);
        public int Update(OAuth2ServerApp application) => 0;
        public int UpdateClientSecretKeys(Guid id, string clientId, string clientSecret) => 0;
    }

    // The token table, as the database would hold it.
    internal class InMemoryTokens : IOAuth2ServerTokenDataAccess
    {
        public readonly List<OAuth2ServerToken> Rows = new List<OAuth2ServerToken>();

        public int Create(OAuth2ServerToken oauth2Token) { Rows.Add(oauth2Token); return 1; }
        public OAuth2ServerToken FindByRefreshToken(string refreshToken) => Rows.FirstOrDefault(t => t.RefreshToken == refreshToken);
        public OAuth2ServerToken FindByAccessToken(string accessToken) => Rows.FirstOrDefault(t => t.AccessToken == accessToken);
        public OAuth2ServerToken FindById(Guid id) => Rows.FirstOrDefault(t => t.Id == id);
        /// <summary>
        /// Edits the stored row in place, so FindByAccessToken then finds the new token and no
        /// longer the old one; an unknown id gives 0 and changes nothing.
        /// </summary>
        public int UpdateAccesToken(Guid id, string accessToken, string refreshToken, DateTime accessTokenExpirationTimeUTC, string tokenType)
        {
            var row = FindById(id);
            if (row == null) return 0;
            row.AccessToken = accessToken;
            row.RefreshToken = refreshToken;
            row.AccessTokenExpirationTimeUTC = accessTokenExpirationTimeUTC;
            row.TokenType = tokenType;
            return 1;
        }

        public OAuth2ServerToken[] FindAll() => Rows.ToArray();
        public OAuth2ServerToken[] FindByIdApplication(Guid idApplication) => Rows.Where(t => t.IdApplication == idApplication).ToArray();
        public OAuth2ServerToken FindByAuthorizationCode(string authorizationCode) => null;
        public OAuth2ServerToken FindByInternalState(string internalState) => null;
        public OAuth2ServerToken FindByNonce(string nonce) => null;
        public OAuth2ServerToken FindByState(string state) => null;
        public OAuth2ServerToken FindBySyncToken(string syncToken) => null;
        public int Update(OAuth2ServerToken oauth2Token) => 0;
        public int Remove(Guid id) => 0;
        public int UpdateAuthorizationCode(Guid id, string authorizationCode, DateTime authCodeExpirationTimeUTC, string userDomain, string userName, string assertionId) => 0;
        public int ClearAuthorizationCode(Guid id) => 0;
        public int ClearAccessToken(Guid id) => 0;
        public int ClearSyncToken(Guid id) => 0;
        public int RemoveById(Guid id) => 0;
        public int RemoveByIdApplication(Guid idApplication) => 0;
    }
}
