/*
 * Declares the cache contract for authentication state, built almost entirely from Get, Store and
 * Remove triplets, each over one kind of value. Entries are keyed by the encrypted cookie value,
 * by a combined domain-and-username string, by separate domain and username arguments, or by a
 * user GUID string. A handful take no key and so hold one value for the whole cache. Only some
 * Store calls take an expiration in minutes, so lifetime handling differs from entry to entry.
 */
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using LanguageExt;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace PrireNor.Authentication.Cache
{
    public interface ICacheAuthenticationControl
    {
        /// <summary>
        /// Maps an encrypted cookie value to a principal string; with the GUID store below, the
        /// same principal can be cached and removed under either key.
        /// </summary>
        string GetUserPrincipalByCookieEncryptedData(string encryptedData);
        void StoreUserPrincipalByCookieEncryptedData(string encryptedData, string domainAndUsername, int expirationTimeInMinutes);
        void StoreUserPrincipalByUserGuid(string userGuid, string domainAndUsername, int expirationTimeInMinutes);
        void RemoveUserPrincipalByCookieEncryptedData(string encryptedData);
        void RemoveUserPrincipalByUserGuid(string userGuid);
        /// <summary>
        /// The session count by domain and username is stored without a lifetime, unlike the
        /// GUID-keyed count further down, which takes minutes.
        /// </summary>
        int GetAmountCurrentSessionsByDomainAndUsername(string domain, string username);
        void StoreAmountCurrentSessionsByDomainAndUsername(string domain, string username, int amountCurrentSessions);
        void RemoveAmountCurrentSessionsByDomainAndUsername(string domain, string username);
        ICredential GetCredentialByDomainAndUsername(string domain, string username);
        void StoreCredentialByDomainAndUsername(string domain, string username, ICredential credential);
        void RemoveCredentialByDomainAndUsername(string domain, string username);
        /// <summary>
        /// This family takes one combined domainAndUsername string rather than separate domain and
        /// username arguments, so store and get must be given that combined string built the same
        /// way.
        /// </summary>
        Dictionary<string, object> GetPrirenorConfigByDomainAndUsername(string domainAndUsername);
        void StorePrirenorConfigByDomainAndUsername(string domainAndUsername, Dictionary<string, object> prirenorConfig);
        void RemovePrirenorConfigByDomainAndUsername(string domainAndUsername);
        CultureInfo GetCurrentUICultureByDomainAndUsername(string domain, string username);
        void StoreCurrentUICultureByDomainAndUsername(string domain, string username, CultureInfo currentUICulture);
        void RemoveCurrentUICultureByDomainAndUsername(string domain, string username);
        CultureInfo GetCurrencyCultureByDomainAndUsername(string domain, string username);
        void StoreCurrencyCultureByDomainAndUsername(string domain, string username, CultureInfo currencyCulture);
        void RemoveCurrencyCultureByDomainAndUsername(string domain, string username);
        /// <summary>
        /// These are the GUID-keyed counterparts of the families above, taking the user GUID as a
        /// string.
        /// </summary>
        int GetAmountCurrentSessionsByGuidUser(string guidUser);
        void StoreAmountCurrentSessionsByGuidUser(string guidUser, int amountCurrentSessions, int expirationTimeInMinutes);
        void RemoveAmountCurrentSessionsByGuidUser(string guidUser);
        ICredential GetCredentialByGuidUser(string guidUser);
        void StoreCredentialByGuidUser(string guidUser, ICredential credential);
        void RemoveCredentialByGuidUser(string guidUser);
        /// <summary>
        /// Returns an Option, so a miss shows up as None, whereas the Dictionary-returning lookup
        /// by domain and username carries no such signal in its type.
        /// </summary>
        Option<Map<string, object>> GetPrirenorConfigByGuidUser(string guidUser);
        void StorePrirenorConfigByGuidUser(string guidUser, Map<string, object> prirenorConfig);
        void RemovePrirenorConfigByGuidUser(string guidUser);
        CultureInfo GetCurrentUICultureByGuidUser(string guidUser);
        void StoreCurrentUICultureByGuidUser(string guidUser, CultureInfo currentUICulture);
        void RemoveCurrentUICultureByGuidUser(string guidUser);
        CultureInfo GetCurrencyCultureByGuidUser(string guidUser);
        void StoreCurrencyCultureByGuidUser(string guidUser, CultureInfo currencyCulture);
        void RemoveCurrencyCultureByGuidUser(string guidUser);
        /// <summary>
        /// There is no key parameter, so one set of pending requests is held for all callers.
        /// </summary>
        DataTable GetUserPendingRequests();
        void StoreUserPendingRequests(DataTable userPendingRequests);
        void RemoveUserPendingRequests();
        void RemoveCUserByUserId(string userId);
        /// <summary>
        /// Keyless like the pending requests, so the cache holds one options object.
        /// </summary>
        AuthenticationOptions GetAuthenticationOptions();
        void StoreAuthenticationOptions(AuthenticationOptions authenticationOptions);
        void RemoveAuthenticationOptions();
        /// <summary>
        /// Keyed by domain only, so every user of a domain shares one client configuration.
        /// </summary>
        OAuth2ClientConfiguration GetPrirenorOAuth2ClientConfiguration(string domain);
        void StorePrirenorOAuth2ClientConfiguration(string domain, OAuth2ClientConfiguration prirenorOAuth2ClientConfiguration);
        void RemovePrirenorOAuth2ClientConfiguration(string domain);
        /// <summary>
        /// The getter returns the stored flag, which
        /// StoreConfigurationFederationFileIsAlreadyUpdated receives under the name requireUpdate.
        /// </summary>
        bool ConfigurationFederationFileIsAlreadyUpdated();
        void StoreConfigurationFederationFileIsAlreadyUpdated(bool requireUpdate);
        void RemoveConfigurationFederationFileIsAlreadyUpdated();
        /// <summary>
        /// A single keyless attempt count, stored without a lifetime.
        /// </summary>
        int GetWSFederateAuthenticationAttempts();
        void StoreWSFederateAuthenticationAttempts(int attempts);
        void RemoveWSFederateAuthenticationAttempts();
        void RemoveQueryAuthorizations();
        /// <summary>
        /// Bulk reads return cached entries as a dictionary; GetCacheKey takes a raw key string
        /// rather than a user.
        /// </summary>
        Dictionary<string, object> GetUserCacheByDomainAndUsername(string domain, string username);
        Dictionary<string, object> GetUserCacheByGuidUser(string userId);
        Dictionary<string, object> GetCacheKey(string key);
        string GetUBase64ForBasicAuthentication(string userGuid);
        /// <summary>
        /// Keyed by the user GUID; the stored value is a string.
        /// </summary>
        void SetUserBase64ForBasicAuthentication(string userGuid, string isAuthenticate);
        void RemoveUserBase64ForBasicAuthentication(string userGuid);
        /// <summary>
        /// Maps encrypted cookie data to its decrypted form with a lifetime in minutes; the family
        /// below runs the other way, storing encrypted data by domain-and-username string.
        /// </summary>
        string GetDecryptedDataByCookieEncryptedData(string encryptedData);
        void StoreDecryptedDataByCookieEncryptedData(string encryptedData, string decryptedData, int expirationTimeInMinutes);
        void RemoveDecryptedDataByCookieEncryptedData(string encryptedData);
        string GetEncryptedDataByDomainAndUsername(string domainAndUsername);
        void StoreEncryptedDataByDomainAndUsername(string domainAndUsername, string encryptedData, int expirationTimeInMinutes);
        void RemoveEncryptedDataByDomainAndUsername(string domainAndUsername);
        /// <summary>
        /// A keyless application URL, one value per cache.
        /// </summary>
        string GetApplicationUrl();
        void StoreApplicationUrl(string applicationUrl);
        void RemoveApplicationUrl();
        /// <summary>
        /// Keyed by encrypted cookie data; the value stored is a DateTime point in time, although
        /// the parameter is named expirationTimeInMinutes.
        /// </summary>
        DateTime GetAuthenticationCookieExpiration(string encryptedData);
        void StoreAuthenticationCookieExpiration(string encryptedData, DateTime expirationTimeInMinutes);
        void RemoveAuthenticationCookieExpiration(string encryptedData);
    }
}
