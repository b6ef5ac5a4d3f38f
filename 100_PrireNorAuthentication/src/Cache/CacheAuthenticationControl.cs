/*
 * Keeps per-user authentication state and shared authentication settings in two process-wide
 * caches reached through CCacheManager: DataCache, whose Put can take a lifetime, and GlobalCache,
 * whose Add takes no lifetime and whose GetAllData lets the lookup methods scan every entry. Most
 * values come in Get/Store/Remove triples. The three methods of a triple share one region string
 * and one key builder, so a Store and its Get must agree on both. Users are keyed either as
 * uppercase DOMAIN\USER or through CacheKeyGuidUser. The instance holds no state of its own, so
 * its methods can be called in any order. A Get for a value that was never stored falls back to
 * null, zero, false, None or, for cookie expiration, a time already past.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs.Authentication;
using PrireNor.Defs;
using PrireNor.Cache;
using Prirenor.Injection.Attributes;
using LanguageExt;
using System.Data;
using static LanguageExt.Prelude;


namespace PrireNor.Authentication.Cache
{
	/// <summary>
	/// Registered as a singleton; sharing one instance does no harm because every value lives in
	/// the static caches, not in instance fields.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	public class CacheAuthenticationControl
		: ICacheAuthenticationControl
	{
		private const bool EnableCache = true;
		private const string PendingRequestsCacheKey = "PENDINGREQUESTS";
		private const string AuthenticationOptionsCacheKey = "ALL";
		private const string PrirenorOAuth2ClientConfigurationCacheKey = "oauth2Configuration";
		private const string FederationConfigFile = "FederationConfigFile";
		private const string FederationAttempts = "FederationAttempts";
		/// <summary>
		/// Prefix for GUID-based keys. CacheKeyGuidUser uppercases it together with the GUID, so
		/// "abc" becomes "_GUIDUSER_ABC", which keeps these keys apart from the backslash
		/// DOMAIN\USER keys in the same regions.
		/// </summary>
		private const string GuidUserKeySeparator = "_GuidUser_";



		/// <summary>
		/// Looks up the principal that StoreUserPrincipalByCookieEncryptedData put under the raw
		/// encrypted cookie text; null or empty input returns null without touching the cache.
		/// </summary>
		public string GetUserPrincipalByCookieEncryptedData(string encryptedData)
		{

			if (string.IsNullOrEmpty(encryptedData))
			{
				return null;
			}

			return CCacheManager.DataCache.Get<string>("UAUTHUserPrincipalEncryptDataCookie", encryptedData);

		}
		/// <summary>
		/// Only a null principal is rejected, so an empty string is still stored. The lifetime is
		/// twice the given minutes: 20 gives a 40-minute entry.
		/// </summary>
		public void StoreUserPrincipalByCookieEncryptedData(string encryptedData, string domainAdnUsername, int expirationTimeInMinutes)
		{

			if (domainAdnUsername == null)
			{
				return;
			}

			var ex2 = TimeSpan.FromMinutes(expirationTimeInMinutes * 2);
			CCacheManager.DataCache.Put("UAUTHUserPrincipalEncryptDataCookie", encryptedData, domainAdnUsername, ex2);

		}
		public void RemoveUserPrincipalByCookieEncryptedData(string encryptedData)
		{

			if (string.IsNullOrEmpty(encryptedData))
			{
				return;
			}

			CCacheManager.DataCache.Remove("UAUTHUserPrincipalEncryptDataCookie", encryptedData);

		}
		/// <summary>
		/// Shares the cookie region with StoreUserPrincipalByCookieEncryptedData but keys by
		/// CacheKeyGuidUser, so the same region can be read by cookie text or by GUID; the lifetime
		/// is doubled here too.
		/// </summary>
		public void StoreUserPrincipalByUserGuid(string userGuid, string domainAndUsername, int expirationTimeInMinutes)
		{
			if (string.IsNullOrEmpty(userGuid) || domainAndUsername == null)
			{
				return;
			}

			var ex2 = TimeSpan.FromMinutes(expirationTimeInMinutes * 2);
			CCacheManager.DataCache.Put("UAUTHUserPrincipalEncryptDataCookie", CacheKeyGuidUser(userGuid), domainAndUsername, ex2);
		}
		public void RemoveUserPrincipalByUserGuid(string userGuid)
		{
			if (string.IsNullOrEmpty(userGuid))
			{
				return;
			}

			CCacheManager.DataCache.Remove("UAUTHUserPrincipalEncryptDataCookie", CacheKeyGuidUser(userGuid));
		}
		/// <summary>
		/// Reads a nullable int so that a missing entry and a stored zero both come back as 0. Key
		/// example: "dom" and "usr" give "DOM\USR", so the case of the inputs does not matter.
		/// </summary>
		public int GetAmountCurrentSessionsByDomainAndUsername(string domain, string username)
		{

			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(username))
			{
				return 0;
			}

			var amountFromCache = CCacheManager.DataCache.Get<int?>("UAUTHAmountCurrentSession", domain.ToUpper() + "\\" + username.ToUpper());

			if (amountFromCache == null)
			{
				return 0;
			}

			return amountFromCache.Value;

		}
		/// <summary>
		/// Unlike StoreAmountCurrentSessionsByGuidUser, this passes no lifetime to Put.
		/// </summary>
		public void StoreAmountCurrentSessionsByDomainAndUsername(string domain, string username, int amountCurrentSessions)
		{
			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(username))
			{
				return;
			}
			CCacheManager.DataCache.Put("UAUTHAmountCurrentSession", domain.ToUpper() + "\\" + username.ToUpper(), amountCurrentSessions);
		}
		public void RemoveAmountCurrentSessionsByDomainAndUsername(string domain, string username)
		{
			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(username))
			{
				return;
			}
			CCacheManager.DataCache.Remove("UAUTHAmountCurrentSession", domain.ToUpper() + "\\" + username.ToUpper());
		}
		public ICredential GetCredentialByDomainAndUsername(string domain, string username)
		{

			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(username))
			{
				// Acts as if the value wasnt found
				return null;
			}

			// The stored object is read back with "as CCredential", so any stored credential that
			// is not a CCredential comes back as null, even though Store accepts any ICredential.
			object value = CCacheManager.GlobalCache.GetData("UAUTHUserCredential", domain.ToUpper() + "\\" + username.ToUpper());

			if (value == null)
			{
				// Value not found
				return null;
			}

			// Value found
			return value as CCredential;

		}
		public void StoreCredentialByDomainAndUsername(string domain, string username, ICredential credential)
		{

			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(username))
			{
				// Doesn't do anything
				return;
			}

			// Stored with normal priority. A null credential is not filtered out, unlike the
			// culture and options stores.
			CCacheManager.GlobalCache.Add("UAUTHUserCredential", domain.ToUpper() + "\\" + username.ToUpper(), credential, CacheItemPriority.Normal);

		}
		public void RemoveCredentialByDomainAndUsername(string domain, string username)
		{

			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(username))
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Remove("UAUTHUserCredential", domain.ToUpper() + "\\" + username.ToUpper());

		}
		public Dictionary<string, object> GetPrirenorConfigByDomainAndUsername(string domainAndUsername)
		{

			if (string.IsNullOrEmpty(domainAndUsername))
			{
				// Acts as if the value wasnt found
				return null;
			}

			object value = CCacheManager.GlobalCache.GetData("UAUTHPrirenorConfig", domainAndUsername.ToUpper());

			if (value == null)
			{
				// Value not found
				return null;
			}

			// Value found
			return value as Dictionary<string, object>;

		}
		public void StorePrirenorConfigByDomainAndUsername(string domainAndUsername, Dictionary<string, object> prirenorConfig)
		{
			if (string.IsNullOrEmpty(domainAndUsername))
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Add("UAUTHPrirenorConfig", domainAndUsername.ToUpper(), prirenorConfig);
		}
		public void RemovePrirenorConfigByDomainAndUsername(string domainAndUsername)
		{

			if (string.IsNullOrEmpty(domainAndUsername))
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Remove("UAUTHPrirenorConfig", domainAndUsername.ToUpper());
		}
		/// <summary>
		/// Read with "as CultureInfo", so any other object under this key reads as null.
		/// </summary>
		public System.Globalization.CultureInfo GetCurrentUICultureByDomainAndUsername(string domain, string username)
		{

			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(username))
			{
				// Acts as if the value wasnt found
				return null;
			}

			object value = CCacheManager.GlobalCache.GetData("UAUTHCurrentUICulture", domain.ToUpper() + "\\" + username.ToUpper());

			if (value == null)
			{
				// Value not found
				return null;
			}

			// Value found
			return value as System.Globalization.CultureInfo;
		}
		/// <summary>
		/// Only the culture is checked. Domain and username must be non-null because ToUpper is
		/// called on them, and an empty part still builds a key.
		/// </summary>
		public void StoreCurrentUICultureByDomainAndUsername(string domain, string username, System.Globalization.CultureInfo currentUICulture)
		{

			if (currentUICulture == null)
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Add("UAUTHCurrentUICulture", domain.ToUpper() + "\\" + username.ToUpper(), currentUICulture);

		}
		public void RemoveCurrentUICultureByDomainAndUsername(string domain, string username)
		{

			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(username))
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Remove("UAUTHCurrentUICulture", domain.ToUpper() + "\\" + username.ToUpper());

		}
		public System.Globalization.CultureInfo GetCurrencyCultureByDomainAndUsername(string domain, string username)
		{

			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(username))
			{
				// Acts as if the value wasnt found
				return null;
			}

			object value = CCacheManager.GlobalCache.GetData("UAUTHCurrencyCulture", domain.ToUpper() + "\\" + username.ToUpper());

			if (value == null)
			{
				// Value not found
				return null;
			}

			// Value found
			return value as System.Globalization.CultureInfo;
		}
		/// <summary>
		/// Same rules as StoreCurrentUICultureByDomainAndUsername: a null culture is skipped, and
		/// domain and username must be non-null.
		/// </summary>
		public void StoreCurrencyCultureByDomainAndUsername(string domain, string username, System.Globalization.CultureInfo currencyCulture)
		{

			if (currencyCulture == null)
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Add("UAUTHCurrencyCulture", domain.ToUpper() + "\\" + username.ToUpper(), currencyCulture);

		}
		public void RemoveCurrencyCultureByDomainAndUsername(string domain, string username)
		{

			if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(username))
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Remove("UAUTHCurrencyCulture", domain.ToUpper() + "\\" + username.ToUpper());

		}
		/// <summary>
		/// Pending requests are one shared DataTable under a fixed "USR" entry, not a table per
		/// user.
		/// </summary>
		public DataTable GetUserPendingRequests()
		{

			object value = CCacheManager.GlobalCache.GetData("USR", PendingRequestsCacheKey);

			if (value == null)
			{
				// Value not found
				return null;
			}

			// Value found
			return value as DataTable;
		}
		public void StoreUserPendingRequests(DataTable userPendingRequests)
		{

			if (userPendingRequests == null)
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Add("USR", PendingRequestsCacheKey, userPendingRequests);
		}
		public void RemoveUserPendingRequests()
		{
			CCacheManager.GlobalCache.Remove("USR", PendingRequestsCacheKey);
		}
		/// <summary>
		/// Passes userId through unchanged, with no null check and no uppercasing, so it must match
		/// the key form used by whoever added the "UAUTH" entry.
		/// </summary>
		public void RemoveCUserByUserId(string userId)
		{

			CCacheManager.GlobalCache.Remove("UAUTH", userId);
		}
		/// <summary>
		/// One shared options object under a fixed key; any stored object that is not
		/// AuthenticationOptions reads back as null.
		/// </summary>
		public AuthenticationOptions GetAuthenticationOptions()
		{

			object value = CCacheManager.GlobalCache.GetData("AUTHOPT", AuthenticationOptionsCacheKey);

			if (value == null)
			{
				// Value not found
				return null;
			}

			// Value found
			return value as AuthenticationOptions;
		}
		public void StoreAuthenticationOptions(AuthenticationOptions authenticationOptions)
		{

			if (authenticationOptions == null)
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Add("AUTHOPT", AuthenticationOptionsCacheKey, authenticationOptions);
		}
		public void RemoveAuthenticationOptions()
		{

			CCacheManager.GlobalCache.Remove("AUTHOPT", AuthenticationOptionsCacheKey);
		}
		/// <summary>
		/// The domain is appended to the region name, so each domain has its own region: domain "X"
		/// reads region "BIZCONFIGOAUTH2X". A null domain shares the region of an empty one.
		/// </summary>
		public OAuth2ClientConfiguration GetPrirenorOAuth2ClientConfiguration(string domain)
		{
			if (domain == null)
			{
				domain = "";
			}

			object value = CCacheManager.GlobalCache.GetData("BIZCONFIGOAUTH2" + domain, PrirenorOAuth2ClientConfigurationCacheKey);

			if (value == null)
			{
				// Value not found
				return null;
			}

			// Value found
			return value as OAuth2ClientConfiguration;
		}
		/// <summary>
		/// Null becomes "" here as in the getter, so a store and a read with a null domain meet in
		/// the same region; a null configuration is skipped.
		/// </summary>
		public void StorePrirenorOAuth2ClientConfiguration(string domain, OAuth2ClientConfiguration prirenorOAuth2ClientConfiguration)
		{
			if (domain == null)
			{
				domain = "";
			}

			if (prirenorOAuth2ClientConfiguration == null)
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Add("BIZCONFIGOAUTH2" + domain, PrirenorOAuth2ClientConfigurationCacheKey, prirenorOAuth2ClientConfiguration);
		}
		public void RemovePrirenorOAuth2ClientConfiguration(string domain)
		{
			if (domain == null)
			{
				domain = "";
			}
			CCacheManager.GlobalCache.Remove("BIZCONFIGOAUTH2" + domain, PrirenorOAuth2ClientConfigurationCacheKey);
		}


		/// <summary>
		/// A missing entry reads as false. A stored value goes through Convert.ToBoolean, so the
		/// bool written by the matching Store comes back unchanged.
		/// </summary>
		public bool ConfigurationFederationFileIsAlreadyUpdated()
		{

			object value = CCacheManager.GlobalCache.GetData("REQUIREUPDATEFEDERATIONFILE", FederationConfigFile);

			if (value == null)
			{
				// Value not found
				return false;
			}

			// Value found
			return Convert.ToBoolean(value);

		}
		public void StoreConfigurationFederationFileIsAlreadyUpdated(bool requireUpdate)
		{

			CCacheManager.GlobalCache.Add("REQUIREUPDATEFEDERATIONFILE", FederationConfigFile, requireUpdate);

		}
		public void RemoveConfigurationFederationFileIsAlreadyUpdated()
		{

			CCacheManager.GlobalCache.Remove("REQUIREUPDATEFEDERATIONFILE", FederationConfigFile);

		}


		/// <summary>
		/// One global counter, not one per user. A missing entry reads as 0, and a stored int goes
		/// through Convert.ToInt32.
		/// </summary>
		public int GetWSFederateAuthenticationAttempts()
		{

			object value = CCacheManager.GlobalCache.GetData("WSFEDERATIONAUTHENTICATIONATTEMPTS", FederationAttempts);

			if (value == null)
			{
				// Value not found
				return 0;
			}

			// Value found
			return Convert.ToInt32(value);
		}
		public void StoreWSFederateAuthenticationAttempts(int attempts)
		{

			CCacheManager.GlobalCache.Add("WSFEDERATIONAUTHENTICATIONATTEMPTS", FederationAttempts, attempts);
		}
		public void RemoveWSFederateAuthenticationAttempts()
		{

			CCacheManager.GlobalCache.Remove("WSFEDERATIONAUTHENTICATIONATTEMPTS", FederationAttempts);
		}


		/// <summary>
		/// Clears the "UAUTH", "AE", "EI" and "EIR" regions by passing "*" as the key; how "*" is
		/// matched is up to GlobalCache.Remove. "UAUTH" is the region that RemoveCUserByUserId
		/// clears one id at a time.
		/// </summary>
		public void RemoveQueryAuthorizations()
		{
			CCacheManager.GlobalCache.Remove("UAUTH", "*");
			CCacheManager.GlobalCache.Remove("AE", "*");
			CCacheManager.GlobalCache.Remove("EI", "*");
			CCacheManager.GlobalCache.Remove("EIR", "*");
		}

		/// <summary>
		/// Uppercases after joining, so GUID lookups ignore case: "aB-1" and "AB-1" both map to
		/// "_GUIDUSER_AB-1".
		/// </summary>
		private string CacheKeyGuidUser(string guidUser)
		{
			return (GuidUserKeySeparator + guidUser).ToUpper();
		}
		public int GetAmountCurrentSessionsByGuidUser(string guidUser)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				return 0;
			}

			var amountFromCache = CCacheManager.DataCache.Get<int?>("UAUTHAmountCurrentSession", CacheKeyGuidUser(guidUser));

			if (amountFromCache == null)
			{
				return 0;
			}

			return amountFromCache.Value;
		}
		/// <summary>
		/// The lifetime is used as given, not doubled as in the principal and cookie stores: 30
		/// gives a 30-minute entry.
		/// </summary>
		public void StoreAmountCurrentSessionsByGuidUser(string guidUser, int amountCurrentSessions, int expirationTimeInMinutes)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				return;
			}

			TimeSpan timeToExpire = TimeSpan.FromMinutes(expirationTimeInMinutes);
			CCacheManager.DataCache.Put("UAUTHAmountCurrentSession", CacheKeyGuidUser(guidUser), amountCurrentSessions, timeToExpire);

		}
		public void RemoveAmountCurrentSessionsByGuidUser(string guidUser)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				return;
			}

			CCacheManager.DataCache.Remove("UAUTHAmountCurrentSession", CacheKeyGuidUser(guidUser));

		}
		public ICredential GetCredentialByGuidUser(string guidUser)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				// Acts as if the value wasnt found
				return null;
			}

			object value = CCacheManager.GlobalCache.GetData("UAUTHUserCredential", CacheKeyGuidUser(guidUser));

			if (value == null)
			{
				// Value not found
				return null;
			}

			// Value found
			return value as CCredential;
		}
		public void StoreCredentialByGuidUser(string guidUser, ICredential credential)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Add("UAUTHUserCredential", CacheKeyGuidUser(guidUser), credential, CacheItemPriority.Normal);

		}
		public void RemoveCredentialByGuidUser(string guidUser)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Remove("UAUTHUserCredential", CacheKeyGuidUser(guidUser));

		}
		/// <summary>
		/// Returns None for empty input or a miss, so callers never see null here, while the
		/// dictionary variant returns null in the same cases.
		/// </summary>
		public Option<Map<string, object>> GetPrirenorConfigByGuidUser(string guidUser)
		{

			Option<Map<string, object>> noResult = Option<Map<string, object>>.None;

			if (string.IsNullOrEmpty(guidUser))
			{
				// Acts as if the value wasnt found
				return noResult;
			}

			object value = CCacheManager.GlobalCache.GetData("UAUTHPrirenorConfig", CacheKeyGuidUser(guidUser));

			if (value == null)
			{
				// Value not found
				return noResult;
			}

			// Value found
			return (Option<Map<string, object>>)value;

		}
		public void StorePrirenorConfigByGuidUser(string guidUser, Map<string, object> prirenorConfig)
		{
			if (string.IsNullOrEmpty(guidUser))
			{
				// Doesn't do anything
				return;
			}

			// The map is stored wrapped in Some so that GetPrirenorConfigByGuidUser can cast the
			// stored object straight back to an Option. Storing a bare Map here would make that
			// cast throw.
			CCacheManager.GlobalCache.Add("UAUTHPrirenorConfig", CacheKeyGuidUser(guidUser), Some(prirenorConfig));
		}
		public void RemovePrirenorConfigByGuidUser(string guidUser)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Remove("UAUTHPrirenorConfig", CacheKeyGuidUser(guidUser));
		}
		public System.Globalization.CultureInfo GetCurrentUICultureByGuidUser(string guidUser)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				// Acts as if the value wasnt found
				return null;
			}

			object value = CCacheManager.GlobalCache.GetData("UAUTHCurrentUICulture", CacheKeyGuidUser(guidUser));

			if (value == null)
			{
				// Value not found
				return null;
			}

			// Value found
			return value as System.Globalization.CultureInfo;
		}
		/// <summary>
		/// Unlike the domain-and-username culture stores, this checks both the GUID and the
		/// culture.
		/// </summary>
		public void StoreCurrentUICultureByGuidUser(string guidUser, System.Globalization.CultureInfo currentUICulture)
		{

			if (string.IsNullOrEmpty(guidUser) || currentUICulture == null)
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Add("UAUTHCurrentUICulture", CacheKeyGuidUser(guidUser), currentUICulture);

		}
		public void RemoveCurrentUICultureByGuidUser(string guidUser)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Remove("UAUTHCurrentUICulture", CacheKeyGuidUser(guidUser));

		}
		public System.Globalization.CultureInfo GetCurrencyCultureByGuidUser(string guidUser)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				// Acts as if the value wasnt found
				return null;
			}

			object value = CCacheManager.GlobalCache.GetData("UAUTHCurrencyCulture", CacheKeyGuidUser(guidUser));

			if (value == null)
			{
				// Value not found
				return null;
			}

			// Value found
			return value as System.Globalization.CultureInfo;
		}
		public void StoreCurrencyCultureByGuidUser(string guidUser, System.Globalization.CultureInfo currencyCulture)
		{

			if (string.IsNullOrEmpty(guidUser) || currencyCulture == null)
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Add("UAUTHCurrencyCulture", CacheKeyGuidUser(guidUser), currencyCulture);

		}
		public void RemoveCurrencyCultureByGuidUser(string guidUser)
		{

			if (string.IsNullOrEmpty(guidUser))
			{
				// Doesn't do anything
				return;
			}

			CCacheManager.GlobalCache.Remove("UAUTHCurrencyCulture", CacheKeyGuidUser(guidUser));

		}
		/// <summary>
		/// Scans every GlobalCache entry whose key contains "DOMAIN\USER" and returns them with
		/// each backslash doubled in the key, e.g. "DOM\USR" becomes "DOM\\USR". Neither argument
		/// is null-checked. Contains is case-sensitive, which matches the uppercased keys written
		/// above. A substring match also catches longer names such as "DOM\USR2".
		/// </summary>
		public Dictionary<string, object> GetUserCacheByDomainAndUsername(string domain, string username)
		{
			string match = domain.ToUpper() + "\\" + username.ToUpper();

			return CCacheManager.GlobalCache.GetAllData().Where(i => i.Key.ToString().Contains(match) == true).ToDictionary(i => i.Key.Replace(@"\", @"\\"), i => i.Value);

		}
		/// <summary>
		/// Same scan using the GUID key. A null GUID still builds "_GUIDUSER_" and so matches every
		/// GUID-keyed entry.
		/// </summary>
		public Dictionary<string, object> GetUserCacheByGuidUser(string guidUser)
		{
			string match = CacheKeyGuidUser(guidUser);

			return CCacheManager.GlobalCache.GetAllData().Where(i => i.Key.ToString().Contains(match) == true).ToDictionary(i => i.Key.Replace(@"\", @"\\"), i => i.Value);

		}
		/// <summary>
		/// Case-insensitive substring search over all GlobalCache keys, since both sides are
		/// uppercased before Contains; key must be non-null.
		/// </summary>
		public Dictionary<string, object> GetCacheKey(string key)
		{
			return CCacheManager.GlobalCache.GetAllData().Where(i => i.Key.ToString().ToUpper().Contains(key.ToUpper()) == true).ToDictionary(i => i.Key.Replace(@"\", @"\\"), i => i.Value);

		}

		/// <summary>
		/// Keyed by the GUID exactly as given, without CacheKeyGuidUser or any case change, so Get
		/// and Set must pass the same spelling.
		/// </summary>
		public string GetUBase64ForBasicAuthentication(string userGuid)
		{
			if (string.IsNullOrEmpty(userGuid))
			{
				return null;
			}

			return CCacheManager.DataCache.Get<string>("UAUTHBasicAuthenticationUsername", userGuid);
		}
		/// <summary>
		/// A null base64 value is not filtered out, and no lifetime is passed.
		/// </summary>
		public void SetUserBase64ForBasicAuthentication(string userGuid, string base64Auth)
		{
			if (string.IsNullOrEmpty(userGuid))
			{
				return;
			}
			CCacheManager.DataCache.Put("UAUTHBasicAuthenticationUsername", userGuid, base64Auth);
		}
		public void RemoveUserBase64ForBasicAuthentication(string userGuid)
		{
			if (string.IsNullOrEmpty(userGuid))
			{
				return;
			}
			CCacheManager.DataCache.Remove("UAUTHBasicAuthenticationUsername", userGuid);
		}

		/// <summary>
		/// Maps raw encrypted cookie text to its decrypted form; the key is used exactly as given.
		/// </summary>
		public string GetDecryptedDataByCookieEncryptedData(string encryptedData)
		{
			if (string.IsNullOrEmpty(encryptedData))
			{
				return null;
			}

			return CCacheManager.DataCache.Get<string>("UAUTHDecryptedDataCookie", encryptedData);
		}
		/// <summary>
		/// Only null decrypted data is skipped; the lifetime is double the given minutes.
		/// </summary>
		public void StoreDecryptedDataByCookieEncryptedData(string encryptedData, string decryptedData, int expirationTimeInMinutes)
		{
			if (decryptedData == null)
			{
				return;
			}

			var ex2 = TimeSpan.FromMinutes(expirationTimeInMinutes * 2);
			CCacheManager.DataCache.Put("UAUTHDecryptedDataCookie", encryptedData, decryptedData, ex2);
		}
		public void RemoveDecryptedDataByCookieEncryptedData(string encryptedData)
		{
			if (string.IsNullOrEmpty(encryptedData))
			{
				return;
			}
			CCacheManager.DataCache.Remove("UAUTHDecryptedDataCookie", encryptedData);
		}

		public string GetEncryptedDataByDomainAndUsername(string domainAndUsername)
		{

			if (string.IsNullOrEmpty(domainAndUsername))
			{
				return null;
			}

			return CCacheManager.DataCache.Get<string>("UAUTHEncryptedDataDomainAndUsername", domainAndUsername.ToLower());
		}
		/// <summary>
		/// domainAndUsername is not checked here and must be non-null because ToLower is called on
		/// it; the lifetime is doubled.
		/// </summary>
		public void StoreEncryptedDataByDomainAndUsername(string domainAndUsername, string encryptedData, int expirationTimeInMinutes)
		{
			if (encryptedData == null)
			{
				return;
			}

			var ex2 = TimeSpan.FromMinutes(expirationTimeInMinutes * 2);
			CCacheManager.DataCache.Put("UAUTHEncryptedDataDomainAndUsername", domainAndUsername.ToLower(), encryptedData, ex2);
		}
		public void RemoveEncryptedDataByDomainAndUsername(string domainAndUsername)
		{
			if (string.IsNullOrEmpty(domainAndUsername))
			{
				return;
			}
			CCacheManager.DataCache.Remove("UAUTHEncryptedDataDomainAndUsername", domainAndUsername.ToLower());
		}

		/// <summary>
		/// One application-wide URL under a fixed key.
		/// </summary>
		public string GetApplicationUrl()
		{
			return CCacheManager.DataCache.Get<string>("UAUTHGetApplicationUrl", "ApplicationUrlCacheBZ");
		}

		/// <summary>
		/// Null or empty URLs are ignored, which leaves any earlier value in place.
		/// </summary>
		public void StoreApplicationUrl(string applicationUrl)
		{
			if (!string.IsNullOrEmpty(applicationUrl))
				CCacheManager.DataCache.Put("UAUTHGetApplicationUrl", "ApplicationUrlCacheBZ", applicationUrl);
		}

		public void RemoveApplicationUrl()
		{
			CCacheManager.DataCache.Remove("UAUTHGetApplicationUrl", "ApplicationUrlCacheBZ");
		}

		/// <summary>
		/// Empty input, or any exception from the lookup, yields a time ten minutes in the past, so
		/// callers see the cookie as already expired.
		/// </summary>
		public DateTime GetAuthenticationCookieExpiration(string encryptedData)
		{
			var noResult = DateTime.UtcNow.AddMinutes(-10);
			try
			{
				if (!(string.IsNullOrEmpty(encryptedData)))
				{

					return CCacheManager.DataCache.Get<DateTime>("UAUTHAuthenticationCookieExpiration", encryptedData);
				}
			}
			catch (Exception ex)
			{ }
			return noResult;
		}
		/// <summary>
		/// The parameter holds the expiration moment itself. The entry outlives it by an hour: an
		/// expiration 30 minutes from now gives a 90-minute lifetime.
		/// </summary>
		public void StoreAuthenticationCookieExpiration(string encryptedData, DateTime expirationTimeInMinutes)
		{
			if (!string.IsNullOrEmpty(encryptedData))
			{
				var ex2 = expirationTimeInMinutes.AddMinutes(60) - DateTime.UtcNow;
				CCacheManager.DataCache.Put("UAUTHAuthenticationCookieExpiration", encryptedData, expirationTimeInMinutes, ex2);
			}
		}

		public void RemoveAuthenticationCookieExpiration(string encryptedData)
		{
			if (!string.IsNullOrEmpty(encryptedData))
			{
				CCacheManager.DataCache.Remove("UAUTHAuthenticationCookieExpiration", encryptedData);
			}
		}
	}

	

	

}
