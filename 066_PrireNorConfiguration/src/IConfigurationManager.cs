/*
 * Declares the configuration lookups for environment, business and notification parameters, the
 * project name and the feature map. It also declares the response header rules that
 * CHeaderManagerService applies.
 */
using System.Collections.Generic;
using Prirenor.Metadata.Configuration.Business;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Settings;

namespace PrireNor.Configuration
{
    public enum NotificationType
    {
        AbortNotification,
        ProcessAlarm,
        TaskAlarm,
        TaskNotification,
        NotifyOnPlanAssignment
    }

    public interface IConfigurationManager
    {
        Environment GetEnvironmentParams();
        BusinessConfiguration GetBusinessParams();
        Notification GetNotification(NotificationType notificationType);
        string GetUserPreferenceFormId();
        string GetProjectName();
        bool SetProjectName(string name);
        IReadOnlyDictionary<string, string> GetRequiredHeaders (CAppSettings settings);
        /// <summary>
        /// CHeaderManagerService adds no CORS header when this returns "*".
        /// </summary>
        string GetCORSHeaders(string origin, string server);
        bool IncludeXFrameHeader(string referrer, CAppSettings settings);
        /// <summary>
        /// Delivers the cache header map through an out parameter, which lets CHeaderManagerService
        /// assign it to a readonly field in its constructor.
        /// </summary>
        void IncludeCacheControlHeaders(out Dictionary<string, string> cacheHeaders);
        IReadOnlyList<string> GetBlockedHeaders();
        IReadOnlyDictionary<string, object> GetPrirenorFeatures();
        void CleanResponseHeadersDictionary(string command, string prefix, string key);
    }


}
