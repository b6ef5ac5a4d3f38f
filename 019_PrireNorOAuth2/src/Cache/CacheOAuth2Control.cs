using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using PrireNor.Cache;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Cache;

namespace PrireNor.OAuth2.Cache
{
    /// <summary>
    /// OAuth2 cache control implementation.
    /// </summary>
    public class CacheOAuth2Control : ICacheOAuth2Control
    {
        // Cache this objects
        private const bool EnableCache = true;

        // Manage Catalog objects
        // Applications
        private const string CATALOG_OAUTH2_NATIVE_APPLICATIONS = "CATALOG_OAUTH2_NATIVE_APPLICATIONS";

        // Variables for the applications bindings
        private ConcurrentDictionary<string, Guid> _applicationsBinding;

        /// <summary>
        /// Gets the applications binding list.
        /// </summary>
        private ConcurrentDictionary<string, Guid> OAuth2Applications
        {
            // The map from client id or name to application id is built lazily on first use. Both
            // ids and names are stored in this one map, so a name equal to a client id shares its
            // entry.
            get
            {
                if (_applicationsBinding == null)
                {
                    _applicationsBinding = new ConcurrentDictionary<string, Guid>();
                }
                return _applicationsBinding;
            }
        }

        #region OAuth2ServerApp

        /// <summary>
        /// Gets the <see cref="OAuth2ServerApp"/> with id parameter from the global cache.
        /// </summary>
        /// <param name="id">Id of the <see cref="OAuth2ServerApp"/> to find.</param>
        /// <returns>Gets the <see cref="OAuth2ServerApp"/> with the specified Id; if object doesn't exist return null.</returns>
        public OAuth2ServerApp GetOAuth2ServerApplicationById(Guid id)
        {
            // Guid.Empty is never used as a key, so asking for it always returns null without a
            // cache lookup.
            if (id != Guid.Empty)
            {
                object objectFromCache = CCacheManager.GlobalCache.GetData("OAuth2ServerApplication", id.ToString());
                if (objectFromCache != null)
                {
                    // If the entry holds some other type, "as" returns null instead of throwing.
                    return objectFromCache as OAuth2ServerApp;
                }
            }

            return null;
        }

        /// <summary>
        /// Stores the <see cref="OAuth2ServerApp"/> given in the global cache with the given Id
        /// </summary>
        /// <param name="id">Id of the <see cref="OAuth2ServerApp"/> to store.</param>
        /// <param name="oauth2ServerApp"><see cref="OAuth2ServerApp"/> to store.</param>
        public void StoreOAuth2ServerApplicationById(Guid id, OAuth2ServerApp oauth2ServerApp)
        {
            // A store with Guid.Empty is ignored, matching the lookup rule above.
            if (id != Guid.Empty)
            {
                CCacheManager.GlobalCache.Add("OAuth2ServerApplication", id.ToString(), oauth2ServerApp);
            }
        }

        /// <summary>
        /// Removes the <see cref="OAuth2ServerApp"/> identified by id.
        /// </summary>
        /// <param name="id">Id of the <see cref="OAuth2ServerApp"/> to remove.</param>
        public void RemoveOAuth2ServerApplicationById(Guid id)
        {
            // Drops every client-id and name alias that points at this id first, then the cached
            // application, so no alias is left pointing at a removed entry.
            if (id != Guid.Empty)
            {
                // Remove the values that has the current id
                // Remove the dictionary must be done manually
                foreach (var key in OAuth2Applications.Where(x => id.Equals(x.Value)).ToDictionary(k => k.Key, v => v.Value).Keys)
                {
                    Guid removedNativeAppId;
                    if (!OAuth2Applications.TryRemove(key, out removedNativeAppId))
                    {
                        OAuth2Applications.TryRemove(key, out removedNativeAppId);
                    }
                }

                CCacheManager.GlobalCache.Remove("OAuth2ServerApplication", id.ToString());
            }
        }

        /// <summary>
        /// Gets the <see cref="OAuth2ServerApp"/> with clientId parameter from the global cache.
        /// </summary>
        /// <param name="clientId">ClientId of the <see cref="OAuth2ServerApp"/> to find.</param>
        /// <returns>Gets the <see cref="OAuth2ServerApp"/> with the specified client id; if object doesn't exist return null.</returns>
        public OAuth2ServerApp GetOAuth2ServerApplicationByClientId(string clientId)
        {
            Guid id;
            // Looks up the alias map only; an application stored by id alone cannot be found by
            // client id.
            if (OAuth2Applications.TryGetValue(clientId, out id))
            {
                return GetOAuth2ServerApplicationById(id);
            }

            return null;
        }

        /// <summary>
        /// Stores the <see cref="OAuth2ServerApp"/> given in the global cache with the given client id.
        /// </summary>
        /// <param name="clientId">ClientId of the <see cref="OAuth2ServerApp"/> to store.</param>
        /// <param name="oauth2ServerApp"><see cref="OAuth2ServerApp"/> to store.</param>
        public void StoreOAuth2ServerApplicationByClientId(string clientId, OAuth2ServerApp oauth2ServerApp)
        {
            // Both the alias and the application are stored only when the client id has text and
            // the application has an Id. Otherwise nothing is cached.
            if (!string.IsNullOrEmpty(clientId))
            {
                if (oauth2ServerApp.Id.HasValue)
                {
                    // An existing alias for this client id is moved to the new application id.
                    OAuth2Applications.AddOrUpdate(clientId, oauth2ServerApp.Id.Value, (key, oldValue) => oauth2ServerApp.Id.Value);
                    StoreOAuth2ServerApplicationById(oauth2ServerApp.Id.Value, oauth2ServerApp);
                }
            }
        }

        /// <summary>
        /// Removes the <see cref="OAuth2ServerApp"/> identified by clientId.
        /// </summary>
        /// <param name="clientId">ClientId of the <see cref="OAuth2ServerApp"/> to remove.</param>
        public void RemoveOAuth2ServerApplicationByClientId(string clientId)
        {
            if (!string.IsNullOrEmpty(clientId))
            {
                Guid id;
                // An unknown client id does nothing. A known one removes all aliases sharing its
                // application id, including its name alias.
                if (OAuth2Applications.TryGetValue(clientId, out id))
                {
                    // Remove the values that has the current id
                    // Remove the dictionary must be done manually
                    foreach (var key in OAuth2Applications.Where(x => id.Equals(x.Value)).ToDictionary(k => k.Key, v => v.Value).Keys)
                    {
                        Guid removedNativeAppId;
                        if (!OAuth2Applications.TryRemove(key, out removedNativeAppId))
                        {
                            OAuth2Applications.TryRemove(key, out removedNativeAppId);
                        }
                    }

                    // Removing by id scans the aliases again; by then they are already gone, and
                    // it then removes the application itself.
                    RemoveOAuth2ServerApplicationById(id);
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="OAuth2ServerApp"/> with name parameter from the global cache.
        /// </summary>
        /// <param name="name">Name of the <see cref="OAuth2ServerApp"/> to find.</param>
        /// <returns>Gets the <see cref="OAuth2ServerApp"/> with the specified name; if object doesn't exist return null.</returns>
        public OAuth2ServerApp GetOAuth2ServerApplicationByName(string name)
        {
            Guid id;
            // Names share the same alias map as client ids, so this is the same lookup under a
            // different meaning.
            if (OAuth2Applications.TryGetValue(name, out id))
            {
                return GetOAuth2ServerApplicationById(id);
            }

            return null;
        }

        /// <summary>
        /// Stores the <see cref="OAuth2ServerApp"/> given in the global cache with the given name.
        /// </summary>
        /// <param name="name">Name of the <see cref="OAuth2ServerApp"/> to store.</param>
        /// <param name="oauth2ServerApp"><see cref="OAuth2ServerApp"/> to store.</param>
        public void StoreOAuth2ServerApplicationByName(string name, OAuth2ServerApp oauth2ServerApp)
        {
            if (!string.IsNullOrEmpty(name))
            {
                // An application without an Id is not cached by name, because the alias has to
                // point at an id.
                if (oauth2ServerApp.Id.HasValue)
                {
                    OAuth2Applications.AddOrUpdate(name, oauth2ServerApp.Id.Value, (key, oldValue) => oauth2ServerApp.Id.Value);
                    StoreOAuth2ServerApplicationById(oauth2ServerApp.Id.Value, oauth2ServerApp);
                }
            }
        }

        /// <summary>
        /// Removes the <see cref="OAuth2ServerApp"/> identified by name.
        /// </summary>
        /// <param name="name">Name of the <see cref="OAuth2ServerApp"/> to remove.</param>
        public void RemoveOAuth2ServerApplicationByName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                Guid id;
                // Removing by name also removes the client-id alias and the cached application,
                // because all of them share the same id.
                if (OAuth2Applications.TryGetValue(name, out id))
                {
                    // Remove the values that has the current id
                    // Remove the dictionary must be done manually
                    foreach (var key in OAuth2Applications.Where(x => id.Equals(x.Value)).ToDictionary(k => k.Key, v => v.Value).Keys)
                    {
                        Guid removedNativeAppId;
                        if (!OAuth2Applications.TryRemove(key, out removedNativeAppId))
                        {
                            OAuth2Applications.TryRemove(key, out removedNativeAppId);
                        }
                    }

                    RemoveOAuth2ServerApplicationById(id);
                }
            }
        }

        #endregion

        #region OAuth2ServerToken

        /// <summary>
        /// Gets the <see cref="OAuth2ServerToken"/> with Guid parameter from the global cache.
        /// </summary>
        /// <param name="id">Id of the <see cref="OAuth2ServerToken"/> to find.</param>
        /// <returns>Gets the <see cref="OAuth2ServerToken"/> with the specified Id; if object doesn't exist return null.</returns>
        public OAuth2ServerToken GetOAuth2ServerTokenById(Guid id)
        {
            // Tokens are kept in the "OAuth2ServerToken" region, keyed either by the id text or by
            // the access token string.
            if (id != Guid.Empty)
            {
                object objectFromCache = CCacheManager.GlobalCache.GetData("OAuth2ServerToken", id.ToString());
                if (objectFromCache != null)
                {
                    return objectFromCache as OAuth2ServerToken;
                }
            }

            return null;
        }

        /// <summary>
        /// Stores the given <see cref="OAuth2ServerToken"/> token in the global cache with the given Guid.
        /// </summary>
        /// <param name="id">Id of the <see cref="OAuth2ServerToken"/> to store.</param>
        /// <param name="oauth2ServerToken"><see cref="OAuth2ServerToken"/> token to store.</param>
        public void StoreOAuth2ServerTokenById(Guid id, OAuth2ServerToken oauth2ServerToken)
        {
            if (id != Guid.Empty)
            {
                CCacheManager.GlobalCache.Add("OAuth2ServerToken", id.ToString(), oauth2ServerToken);
            }
        }

        /// <summary>
        /// Removes the <see cref="OAuth2ServerToken"/> identified by id.
        /// </summary>
        /// <param name="id">Id of the <see cref="OAuth2ServerToken"/> to remove.</param>
        public void RemoveOAuth2ServerTokenById(Guid id)
        {
            if (id != Guid.Empty)
            {
                CCacheManager.GlobalCache.Remove("OAuth2ServerToken", id.ToString());
            }
        }

        /// <summary>
        /// Gets the <see cref="OAuth2ServerToken"/> with accessToken parameter from the global cache.
        /// </summary>
        /// <param name="accessToken">The <see cref="OAuth2ServerToken"/> access token to find.</param>
        /// <returns>Gets the <see cref="OAuth2ServerToken"/> with the specified access token; if object doesn't exist return null.</returns>
        public OAuth2ServerToken GetOAuth2ServerTokenByAccessToken(string accessToken)
        {
            // This uses the same region as the by-id lookups, so an access token string equal to
            // an id's text reads the same entry.
            if (!string.IsNullOrEmpty(accessToken))
            {
                object objectFromCache = CCacheManager.GlobalCache.GetData("OAuth2ServerToken", accessToken);
                if (objectFromCache != null)
                {
                    return objectFromCache as OAuth2ServerToken;
                }
            }

            return null;
        }

        /// <summary>
        /// Stores the given <see cref="OAuth2ServerToken"/> token in the global cache with the given access token.
        /// </summary>
        /// <param name="accessToken">Access token of the <see cref="OAuth2ServerToken"/> to store.</param>
        /// <param name="oauth2ServerToken"><see cref="OAuth2ServerToken"/> token to store.</param>
        public void StoreOAuth2ServerTokenByAccessToken(string accessToken, OAuth2ServerToken oauth2ServerToken)
        {
            if (!string.IsNullOrEmpty(accessToken))
            {
                CCacheManager.GlobalCache.Add("OAuth2ServerToken", accessToken, oauth2ServerToken);
            }
        }

        /// <summary>
        /// Removes the <see cref="OAuth2ServerToken"/> identified by access token.
        /// </summary>
        /// <param name="accessToken">Access token of the <see cref="OAuth2ServerToken"/> to remove.</param>
        public void RemoveOAuth2ServerTokenByAccessToken(string accessToken)
        {
            if (!string.IsNullOrEmpty(accessToken))
            {
                CCacheManager.GlobalCache.Remove("OAuth2ServerToken", accessToken);
            }
        }

        #endregion

        #region NativeApplications

        /// <summary>
        /// Gets the all <see cref="OAuth2ServerApp"/> native applications from cache.
        /// </summary>
        /// <returns>Dictionary of the cached native applications; null if they are not cached.</returns>
        public Dictionary<Guid, OAuth2ServerApp> GetOAuth2NativeApplications()
        {
            // The whole native application catalog is stored as one dictionary under a fixed key
            // in the application region. A missing catalog returns null, not an empty dictionary.
            object objectFromCache = CCacheManager.GlobalCache.GetData("OAuth2ServerApplication", CATALOG_OAUTH2_NATIVE_APPLICATIONS);

            if (objectFromCache != null)
            {
                return objectFromCache as Dictionary<Guid, OAuth2ServerApp>;
            }

            return null;
        }

        /// <summary>
        /// Stores all <see cref="OAuth2ServerApp"/> native applications in cache.
        /// </summary>
        ///  <param name="applications">Dictionary of all apps to store in cache.</param>
        public void StoreOAuth2NativeApplications(Dictionary<Guid, OAuth2ServerApp> applications)
        {
            // A null catalog is ignored, so this call never clears the catalog; use
            // RemoveOAuth2NativeApplications for that.
            if (applications != null)
            {
                CCacheManager.GlobalCache.Add("OAuth2ServerApplication", CATALOG_OAUTH2_NATIVE_APPLICATIONS, applications);
            }
        }

        /// <summary>
        /// Removes all <see cref="OAuth2ServerApp"/> native applications from cache.
        /// </summary>
        public void RemoveOAuth2NativeApplications()
        {
            CCacheManager.GlobalCache.Remove("OAuth2ServerApplication", CATALOG_OAUTH2_NATIVE_APPLICATIONS);
        }
        
        #endregion

        #region WebToken

        /// <summary>
        /// Gets the access token associated with the encrypted authentication info data in cookies
        /// </summary>
        public string GetAccessTokenByCookieEncryptedData(string encryptedData)
        {
            // These links use DataCache, not GlobalCache. An empty or null cookie value returns
            // null without a lookup.
            if (!string.IsNullOrEmpty(encryptedData))
            {
                return CCacheManager.DataCache.Get<string>("UAUTHAccessDataEncryptDataCookie", encryptedData);
            }

            return null;
        }

        /// <summary>
        /// Stores the access token associated with the encrypted cookie string
        /// </summary>
        public void StoreAccessTokenlByCookieEncryptedData(string encryptedData, string accessToken)
        {
            // Only the access token is checked for null or empty here; the cookie value used as
            // the key is not.
            if (!string.IsNullOrEmpty(accessToken))
            {
                CCacheManager.DataCache.Put<string>("UAUTHAccessDataEncryptDataCookie", encryptedData, accessToken);
            }
        }

        /// <summary>
        /// Remove the access token associated with the encrypted cookie string
        /// </summary>
        public void RemoveAccessTokenByCookieEncryptedData(string encryptedData)
        {
            if (!string.IsNullOrEmpty(encryptedData))
            {
                CCacheManager.DataCache.Remove("UAUTHAccessDataEncryptDataCookie", encryptedData);
            }
        }

        /// <summary>
        /// Gets the hashed data associated with the access token
        /// </summary>
        public string GetHashedDataByAccessToken(string accessToken)
        {
            if (!string.IsNullOrEmpty(accessToken))
            {
                return CCacheManager.DataCache.Get<string>("OAuth2EncryptedDataAccessToken", accessToken);
            }

            return null;
        }

        /// <summary>
        /// Stores the hashed data associated with the access token
        /// </summary>
        public void StoreHashedDataByAccessToken(string accessToken, string hashedData, int expirationTimeInMinutes)
        {
            // The only check is that hashedData is not null; an empty string is still stored.
            if(hashedData != null)
            {
                // The time is twice the token lifetime from now; for example, 30 minutes gives now
                // plus 60 minutes.
                TimeSpan utcTimeSpan = TimeSpan.FromMinutes(expirationTimeInMinutes * 2);
                CCacheManager.DataCache.Put("OAuth2EncryptedDataAccessToken", accessToken, hashedData, utcTimeSpan);
            }
        }

        /// <summary>
        /// Removes the hashed data associated with the access token
        /// </summary>
        public void RemoveHashedDataByAccessToken(string accessToken)
        {
            if (!string.IsNullOrEmpty(accessToken))
            {
                CCacheManager.DataCache.Remove("OAuth2EncryptedDataAccessToken", accessToken);
            }
        }

        public DateTime? GetAccessTokenExpirationTime(string accessToken)
        {
            if (!string.IsNullOrEmpty(accessToken))
            {
                return CCacheManager.DataCache.Get<DateTime?>("OAuth2AccessTokenExpirationTime", accessToken);
            }

            return null;
        }

        public void StoreAccessTokenExpirationTime(string accessToken, DateTime? expirationTime)
        {
            // Stores nothing when there is no access token or no expiration time, so a later
            // lookup returns null.
            if(!string.IsNullOrEmpty(accessToken) && expirationTime.HasValue)
            {
                CCacheManager.DataCache.Put("OAuth2AccessTokenExpirationTime", accessToken, expirationTime);
            }
        }

        public void RemoveAccessTokenExpirationTime(string accessToken)
        {          
            // This remove runs without an empty-token check, unlike the other removes here.
            CCacheManager.DataCache.Remove("OAuth2AccessTokenExpirationTime", accessToken);
            
        }
        #endregion
    }
}
