/*
 * Keeps a map from names to folder paths, creating each folder on disk when it is registered.
 * Lookups through the indexer return the stored path; for an unknown key the result depends on
 * WhenKeyNotFound, which either throws or falls back to DefaultFolder. As a singleton, one map is
 * shared by every consumer that resolves the interface.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prirenor.AutoTesting.Resources;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.Scenario
{
    /// <summary>
    /// Provides paths by a given identifier:
    /// Example: identifier => "Features" returns the path to the features project
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope=LifetimeScopeType.Singleton)]
    public class PathProvider : IPathProvider
    {
        #region Properties
        private readonly IDictionary<string, string> _dic;
        public KeyNotFoundBehavior WhenKeyNotFound { get; set; }
        public string DefaultFolder { get; set; }
        #endregion


        #region Constructors
        public PathProvider()
        {
            _dic = new Dictionary<string, string>();
            // Unknown keys throw unless a caller switches this to UseDefaultFolder.
            WhenKeyNotFound = KeyNotFoundBehavior.Fail;
            // The current directory is read once, at construction; later changes to it do not
            // affect DefaultFolder.
            DefaultFolder = Environment.CurrentDirectory;
        }
        #endregion

        public void RegisterPath(string key, string path)
        {
            if (key == null)
            {
                throw new ArgumentException(Strings.path_provider_key_cannot_be_null, "key");
            }
            if (path == null)
            {
                throw new ArgumentException(Strings.path_provider_folder_cannot_be_null, "path");
            }

            // The folder is created before the key is stored, so any path held in the map has
            // existed on disk. Registering an existing key again replaces its path.
            CheckDirectory(path);
            _dic[key] = path;
        }

        public bool ContainsKey(string key)
        {
            return _dic.ContainsKey(key);
        }

        public string this[string key]
        {
            get
            {
                // ContainsKey is checked first so that a missing key goes through the configured
                // behavior instead of the dictionary's own exception.
                return !_dic.ContainsKey(key)
                           ? HandleKeyNotFound(key)
                           : _dic[key];
            }
        }
        #region handlers
        private string HandleKeyNotFound(string key)
        {
            switch (WhenKeyNotFound)
            {
                case KeyNotFoundBehavior.UseDefaultFolder:
                    // The default folder is returned as is; unlike registered paths, it is not
                    // checked or created here.
                    return DefaultFolder;
                default:
                    throw new ArgumentException(string.Format(Strings.path_provider_key_not_found,key), "key");
            }
        }
        #endregion

        #region Auxiliaries

        private static void CheckDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                // CreateDirectory also builds missing parent folders, so a nested path can be
                // registered in one call.
                Directory.CreateDirectory(path);
            }
        }
        #endregion

        public enum KeyNotFoundBehavior
        {
            Fail = 0,
            UseDefaultFolder = 1
        }
    }
}
