/*
 * Decides lazily whether a configured feature is enabled. The first time it is asked, it also
 * brings the database in line with the feature's version by running the feature's embedded SQL
 * script.
 */
using PrireNor.Util.FeatureManager.SqlScripts;
using Prirenor.Settings;

namespace PrireNor.Util.FeatureManager
{
    internal class Feature
    {
        public string Key { get; set; }
        public string Version { get; set; }
        
        /// <summary>
        /// Stays null until Enabled is first read; if validation throws, it remains null and the
        /// next read tries again.
        /// </summary>
        private bool? _enabled;

        public bool Enabled
        {
            get
            {
                if (!_enabled.HasValue)
                {
                    _enabled = validateFeature();
                }
                
                return _enabled.Value;
            }
        }

        /// <summary>
        /// Version "0" disables the feature without touching the database. Otherwise a key such as
        /// "Feature.Search" looks up resource "Feature_Search", and a feature with no such resource
        /// is enabled without any database work.
        /// </summary>
        private bool validateFeature()
        {
            //Version "0" means the feature is disabled
            if (Version.Equals("0"))
                return false;
            
            //Get the script name (feature key with dots replaced by underscores)
            var script = Key.Replace(".", "_");
            script = Scripts.ResourceManager.GetString($"{script}");
            
            // Don't have DB adjustments.
            if (script == null)
                return true;
            
            DatabaseUtil.CheckDBBuildVersion(Key, Version, script);
            
            return true;
        }
    }
}
