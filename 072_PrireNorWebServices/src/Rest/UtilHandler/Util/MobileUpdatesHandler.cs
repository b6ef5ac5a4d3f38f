/*
 * Reads a JSON file of mobile app updates from App/MobileUpdates under the application's virtual
 * path and returns the update entry for one device. The virtual path is captured once per instance
 * in the constructor, but the file is reread on every call. The result may come back empty: name,
 * version and url stay empty, while status is still OK, when sDevice is null or empty or when the
 * file, the devices object or the matching device is absent.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireNor.Web.Interfaces.Rest.Util;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.UtilHandler.Util
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class MobileUpdatesHandler : IMobileUpdatesHandler
    {
        #region Variables

        readonly String sApplicationPath;

        #endregion Variables

        #region Constructors

        public MobileUpdatesHandler()
        {
            sApplicationPath = HttpRuntime.AppDomainAppVirtualPath;
        }

        #endregion Constructors

        #region Interface Implementation

        public Dictionary<String, String> GetMobileUpdates(String sDevice)
        {
            Dictionary<String, String> result = new Dictionary<string, string>();
            String uSopVersion = String.Empty;
            String uSopName = String.Empty;
            String uSopUrl = String.Empty;

            // HttpContext.Current must be non-null here, so this works only on a thread that is
            // serving a request.
            string jsonPath = Path.Combine(HttpContext.Current.Server.MapPath($"{sApplicationPath}/App/MobileUpdates"), "prirenor.mobile.updates.json.txt");

            if (File.Exists(jsonPath))
            {
                // DeserializeObject yields a JObject only for a top-level JSON object. An array or
                // other token makes obj1 null and leads to the empty defaults.
                var obj1 = JsonConvert.DeserializeObject(File.ReadAllText(jsonPath)) as JObject;
                if (obj1 != null)
                {
                    var obj2 = obj1["devices"] as JObject;
                    if (obj2 != null && !String.IsNullOrEmpty(sDevice))
                    {
                        foreach (var item in obj2)
                        {
                            // The key match is ordinal and case-sensitive, so "Android" does not
                            // match "android".
                            if (item.Key.Equals(sDevice))
                            {
                                // The device's currentVersion picks an entry in its updates
                                // object. For example, currentVersion "2" reads version, name and
                                // url from updates["2"].
                                string currentVersion = item.Value["currentVersion"].ToString();

                                var obj3 = item.Value["updates"][currentVersion];

                                uSopVersion = obj3["version"].ToString();
                                uSopName = obj3["name"].ToString();
                                uSopUrl = obj3["url"].ToString();

                                break;
                            }
                        }
                    }
                }
            }

            // A new dictionary is filled on every call, so Add never meets a duplicate key.
            result.Add("name", uSopName);
            result.Add("version", uSopVersion);
            result.Add("url", uSopUrl);
            result.Add("status", "OK");

            return result;
        }

        #endregion Interface Implementation
    }
}
