using System;
using System.Collections.Generic;
using System.IO;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Services.Rendering;
using PrireNor.Cache;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.RuntimeGenerator
{
    public class ControlDefinitionsCache
    {
        /// <summary>
        /// Keys are lower-cased names, so lookups ignore case. A reload builds a new dictionary
        /// and swaps it in whole, so readers never see one that is being filled.
        /// </summary>
        private volatile Dictionary<string, ControlDefinition> definitions;

        private readonly object syncRoot = new object();

        private static ControlDefinitionsCache defaultinstance;
        public static ControlDefinitionsCache DefaultInstance
        {
            get
            {
                if (defaultinstance == null)
                {
                    defaultinstance = new ControlDefinitionsCache();
                }
                return defaultinstance;
            }
        }

        public ControlDefinitionsCache()
        {
            LoadControlDefinitions();
        }

        private string GetFileContent(string filePath)
        {
            // The reader is not closed if ReadToEnd throws.
            StreamReader reader = new StreamReader(filePath);
            string output = reader.ReadToEnd();
            reader.Close();
            return output;
        }

        private void LoadControlDefinitions()
        {
            var listRenderDefinition = ServiceLocator.GlobalLazyComponentForLegacyCode<IRenderingFacade>.Service.GetAllRenderDefinition();
            var defs = new Dictionary<string, ControlDefinition>();

            foreach (RenderDefinition renderDefinition in listRenderDefinition)
            {
                // Definitions without a name are skipped, and for names that differ only in case
                // the first one wins.
                if (renderDefinition.Name != null && !defs.ContainsKey(renderDefinition.Name.ToLower()))
                {
                    ControlDefinition cdef = new ControlDefinition(renderDefinition.Definition);
                    defs.Add(renderDefinition.Name.ToLower(), cdef);
                }
            }

            // add control defitions to cache
            CCacheManager.GlobalCache.Add(
                                        "CONTROLDEF",
                                        "ControlDefs",
                                        defs);
            definitions = defs;
        }

        /// <summary>
        /// Whether the cache has erased the control definitions, so they must be loaded again.
        /// </summary>
        private static bool DefinitionsEvicted()
        {
            return CCacheManager.GlobalCache.GetData(
                                        "CONTROLDEF",
                                        "ControlDefs") == null;
        }

        public ControlDefinition this[string controlDefinitionName]
        {
            get
            {
                return GetDefinition(controlDefinitionName);
            }
        }

        public ControlDefinition GetDefinition(string controlDefinition)
        {
            string defName = controlDefinition.ToLower();

            // Only the reload takes the lock; the check is repeated inside so that one thread
            // reloads.
            if (DefinitionsEvicted())
            {
                lock (syncRoot)
                {
                    if (DefinitionsEvicted())
                    {
                        LoadControlDefinitions();
                    }
                }
            }

            // An unknown name gives null rather than an error.
            ControlDefinition definition;
            return definitions.TryGetValue(defName, out definition) ? definition : null;
        }

        /// <summary>
        /// Resets definitions.
        /// </summary>

        public static void Reset()
        {
            // The next DefaultInstance access builds a new cache and reloads every definition.
            defaultinstance = null;
        }
    }
}
