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
        /// Keys are lower-cased names, so lookups ignore case.
        /// </summary>
        private Dictionary<string, ControlDefinition> definitions = new Dictionary<string, ControlDefinition>();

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

            foreach (RenderDefinition renderDefinition in listRenderDefinition)
            {
                // Definitions without a name are skipped, and for names that differ only in case
                // the first one wins.
                if (renderDefinition.Name != null && !definitions.ContainsKey(renderDefinition.Name.ToLower()))
                {
                    ControlDefinition cdef = new ControlDefinition(renderDefinition.Definition);
                    definitions.Add(renderDefinition.Name.ToLower(), cdef);
                }
            }

            // add control defitions to cache
            CCacheManager.GlobalCache.Add(
                                        "CONTROLDEF",
                                        "ControlDefs",
                                        definitions);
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

            lock (syncRoot)
            {
                // Check if cache has erased some items of Control definitions
                if (CCacheManager.GlobalCache.GetData(
                                            "CONTROLDEF",
                                            "ControlDefs") == null)
                {
                    definitions.Clear();
                    LoadControlDefinitions();
                }

                if (definitions.ContainsKey(defName))
                {
                    return definitions[defName];
                }
            }

            // An unknown name gives null rather than an error.
            return null;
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
