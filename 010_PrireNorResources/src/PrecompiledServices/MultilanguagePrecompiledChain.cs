/*
 * Combines several prebuilt-multilanguage stores into one ordered chain with the global cache
 * first. Reads walk the chain until a store returns data, then copy that data on a background task
 * into the store just before the one that answered, so later reads can stop sooner. Writes build
 * the JSON once and hand it to every store, the first synchronously and the rest on background
 * tasks. When any store lacks the raw string interface, reads and writes use the typed methods
 * instead, which neither copy data back nor share one built JSON.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Settings;
using PrireNor.Resources.Multilanguage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PrireNor.Resources.PrecompiledServices
{
    /// <summary>
    /// As a singleton, the chain is built once from the setting read in the constructor; later
    /// changes to that setting do not alter it.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class MultilanguagePrecompiledChain : BasePrebuiltMultilanguage, IPrecompiledMultilanguage
    {
        /// <summary>
        /// List of services to use for provide access.
        /// The precompiled type is added first, then are additional services like file and db.
        /// </summary>
        private readonly List<IPrecompiledMultilanguage> ServicesChain;

        /// <summary>
        /// and down services that is string service provier
        /// </summary>
        private readonly List<IRawPrecompiledMultilanguage> ServicesChainAsRaw;

        /// <summary>
        /// The setting is a comma-separated list of PrecompiledMultilanguageType names;
        /// "DBRecord,Files" gives GlobalCache, DBRecord, Files, while blank entries and names
        /// Enum.TryParse cannot match are dropped.
        /// </summary>
        public MultilanguagePrecompiledChain(IPrecompiledMultilanguageFactory factory)
        {
            var services = new List<IPrecompiledMultilanguage>();
            // A missing setting falls back to null, which takes the default branch below.
            var strTypes = CSettingsFactory.GetValue<string>("MULTILANGUAGE_PREBUILD_CONFIGURATION", null);
            if (!string.IsNullOrWhiteSpace(strTypes))
            {
                // Add type Precompiled
                services.Add(factory.GetInstance(PrecompiledMultilanguageType.GlobalCache));
                // Add serve orders
                foreach (var stype in strTypes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (Enum.TryParse(stype, out PrecompiledMultilanguageType type))
                    {
                        services.Add(factory.GetInstance(type));
                    }
                }
            }
            else
            {
                // default serve arder

                // Add type Precompiled
                services.Add(factory.GetInstance(PrecompiledMultilanguageType.GlobalCache));

                // Add the other
                services.Add(factory.GetInstance(PrecompiledMultilanguageType.DBRecord));
                // Default order: global cache, then database records, then files.
                services.Add(factory.GetInstance(PrecompiledMultilanguageType.Files));
            }

            ServicesChain = services;

            // A store without the raw interface becomes null here, and one null leaves
            // ServicesChainAsRaw null, switching every method to the typed path.
            var raws = services.Select(s => s as IRawPrecompiledMultilanguage).ToList();
            if (!raws.Any(s => s == null))
            {
                ServicesChainAsRaw = raws;
            }
        }

        /// <summary>
        /// Client resources are read through the typed getter even when the whole chain is raw,
        /// since they come back as a string already.
        /// </summary>
        public string GetClientResources(LanguageContext context, string languageCode)
        {
            // Holds only the store just before the current one; it is null for the first store and
            // after a store lacking the raw interface.
            IRawPrecompiledMultilanguage upToParent = null;

            foreach (var hander in ServicesChain)
            {
                var resources = hander.GetClientResources(context, languageCode);
                if (resources != null)
                {
                    if (upToParent != null)
                    {
                        // With GlobalCache, DBRecord, Files and a hit only in Files, DBRecord gets
                        // the data in the background; GlobalCache gets it only when a later read
                        // hits DBRecord. The caller neither waits for this task nor sees its
                        // outcome.
                        Task.Factory.StartNew(() =>
                        {
                            upToParent.SaveRawClientResources(context, languageCode, resources);
                        });
                    }

                    return resources;
                }

                upToParent = hander as IRawPrecompiledMultilanguage;
            }

            return null;
        }

        public ReadOnlyDictionary<string, string> GetDefaultResourceValueDictionary(LanguageContext context)
        {
            if (ServicesChainAsRaw != null)
            {
                IRawPrecompiledMultilanguage upToParent = null;

                foreach (var hander in ServicesChainAsRaw)
                {
                    var resourcesAsString = hander.GetRawDefaultResourceValueDictionary(context);
                    if (resourcesAsString != null)
                    {
                        if (upToParent != null)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                upToParent.SaveRawDefaultResourceValueDictionary(context, resourcesAsString);
                            });
                        }

                        // The earlier store receives the raw text; only the caller gets the parsed
                        // map.
                        return BuildResourceValueDictionary(new StringReader(resourcesAsString));
                    }

                    upToParent = hander;
                }

                return null;
            }

            // Typed path: the first non-null map wins, and nothing is copied back to earlier
            // stores.
            foreach (var hander in ServicesChain)
            {
                var resources = hander.GetDefaultResourceValueDictionary(context);
                if (resources != null)
                {
                    return resources;
                }
            }

            return null;
        }

        public ReadOnlyDictionary<string, string> GetResourceValueDictionary(LanguageContext context, string languageCode)
        {
            if (ServicesChainAsRaw != null)
            {
                IRawPrecompiledMultilanguage upToParent = null;

                foreach (var hander in ServicesChainAsRaw)
                {
                    var resourcesAsString = hander.GetRawResourceValueData(context, languageCode);
                    if (resourcesAsString != null)
                    {
                        if (upToParent != null)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                upToParent.SaveRawResourceValueData(context, languageCode, resourcesAsString);
                            });
                        }

                        return BuildResourceValueDictionary(new StringReader(resourcesAsString));
                    }

                    upToParent = hander;
                }

                return null;
            }

            foreach (var hander in ServicesChain)
            {
                var resources = hander.GetResourceValueDictionary(context, languageCode);
                if (resources != null)
                {
                    return resources;
                }
            }

            return null;
        }

        public void SaveClientResources(LanguageContext context, IResourceConverterHelper converter, IEnumerable<CatalogResource> allResources, IEnumerable<string> languagesToBuild, IEnumerable<string> categories)
        {
            if (ServicesChainAsRaw != null)
            {
                // Built once, so every store receives the same string per language instead of
                // building its own.
                var serializedResources = BuildClientResourcesJsonByLanguage(
                    context,
                    converter.ConvertToClientValue,
                    converter,
                    allResources,
                    languagesToBuild,
                    categories,
                    context.WorkspaceId);

                // The last, the flow in asyc
                QueueTaskFrom(ServicesChainAsRaw, 2, s =>
                {
                    foreach (var kv in serializedResources)
                    {
                        s.SaveRawClientResources(context, kv.Key, kv.Value);
                    }
                });

                // Returning here keeps the typed loop below from writing a second time.
                return;
            }

            // Typed path: each store builds and saves its own JSON synchronously in chain order,
            // so an exception from one stops the stores after it.
            foreach (var hander in ServicesChain)
            {
                hander.SaveClientResources(
                    context,
                    converter,
                    allResources,
                    languagesToBuild,
                    categories);
            }
        }

        public void SaveDefaultResourceValueDictionary(LanguageContext context, IResourceConverterHelper converter, List<CatalogResource> allResources)
        {
            if (ServicesChainAsRaw != null)
            {
                var serializedResources = BuildResourceValueDictionaries(
                    context,
                    converter.ConvertToDefaultValue,
                    allResources,
                    new[] { context.DefaultLanguage },
                    context.WorkspaceId);

                // The last, the flow in asyc
                QueueTaskFrom(ServicesChainAsRaw, 2, s =>
                {
                    // The dictionary holds only the default language, so one save runs per store
                    // and its key is not needed.
                    foreach (var kv in serializedResources)
                    {
                        s.SaveRawDefaultResourceValueDictionary(context, kv.Value);
                    }
                });

                return;
            }

            foreach (var hander in ServicesChain)
            {
                hander.SaveDefaultResourceValueDictionary(
                    context,
                    converter,
                    allResources);
            }
        }

        public void SaveResourceValueDictionaries(
            LanguageContext context,
            IResourceConverterHelper converter,
            IEnumerable<CatalogResource> allResources,
            IEnumerable<string> languagesToBuild)
        {
            if (ServicesChainAsRaw != null)
            {
                var serializedResources = BuildResourceValueDictionaries(
                    context,
                    converter.ConvertToValue,
                    allResources,
                    languagesToBuild,
                    context.WorkspaceId);

                // The last, the flow in asyc
                QueueTaskFrom(ServicesChainAsRaw, 2, s =>
                {
                    foreach (var kv in serializedResources)
                    {
                        s.SaveRawResourceValueData(context, kv.Key, kv.Value);
                    }
                });

                return;
            }

            foreach (var hander in ServicesChain)
            {
                hander.SaveResourceValueDictionaries(
                    context,
                    converter,
                    allResources,
                    languagesToBuild);
            }
        }

        // Add flow chain
        private void QueueTaskFrom<T>(List<T> list, int start, Action<T> task)
        {
            // Positions are counted from 1 and compared before the increment, so stores below
            // start run inline; with start 2 and three stores, the first saves synchronously and
            // the second and third each get their own task, and the method returns without waiting
            // for them.
            var index = 1;
            foreach (var service in list)
            {
                if (index++ < start)
                {
                    task(service);
                    continue;
                }

                // The foreach variable is fresh on each pass, so each task captures its own store.
                Task.Factory.StartNew(() =>
                {
                    task(service);
                });
            }
        }
    }
}
