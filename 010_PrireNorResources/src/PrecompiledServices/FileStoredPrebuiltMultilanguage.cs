/*
 * Stores the same three kinds of prebuilt multilanguage text as JSON files in a Multilanguage
 * folder under the application base directory, rather than in a database. The files are
 * MLResources-{code}.json, MLResources-Default.json and ClientResources-{code}.json. Every save
 * first makes sure the folder exists, then writes through WriteTextFileWithRetry. Every read goes
 * through ReadTextwithRetry. Both try up to ten times with 100 ms pauses and log each IOException
 * to the event log. Typed getters parse the text into a dictionary, while the raw members pass it
 * through unchanged.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.Resources.PrecompiledServices
{
    using System;
    using System.Collections.Generic;
	using System.Collections.ObjectModel;
    using System.IO;
    using System.Text;
	using Multilanguage;
	using Prirenor.Interfaces.Multilanguage;
	using Prirenor.Interfaces.Multilanguage.Model;
	using Prirenor.Injection;
	using ServiceLocator = Prirenor.Injection.ServiceLocator;
	using Prirenor.UtilCommon.Logger.EventLogCore;
	using System.Threading;

	[DefaultLifetimeScopeAttribute(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class FileStoredPrebuiltMultilanguage : BasePrebuiltMultilanguage, IPrecompiledMultilanguage, IRawPrecompiledMultilanguage
    {
        private static readonly string DefaultResourcesFileName = "MLResources-Default.json";

        private const string MultilanguagePath = "Multilanguage";

        /// <summary>
        /// Compared with IOException.HResult: a match is logged as an error and any other
        /// IOException as information.
        /// </summary>
        private const uint ERR_ACCESS_DENIED = 0x80070020;

        /// <summary>
        /// Upper bound on write attempts; with the 100 ms pause after each failure, a write gives
        /// up after about one second.
        /// </summary>
        private const int WRIING_MAX_TRIES = 10;

        private const int READING_MAX_TRIES = 10;

        /// <summary>
        /// Fixed at construction; all file names are combined with it.
        /// </summary>
        private readonly string BasePath;

        public FileStoredPrebuiltMultilanguage()
        {
            // Built from the AppDomain base directory, so the folder follows where the application
            // is deployed and not the process's current directory.
            this.BasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MultilanguagePath);
        }

        /// <summary>
        /// Writes one file per yielded entry, overwriting any previous file for that language.
        /// </summary>
        public void SaveResourceValueDictionaries(LanguageContext context, IResourceConverterHelper converter, IEnumerable<CatalogResource> allResources, IEnumerable<string> languagesToBuild)
        {
            ValidateAndBuildDirectory();
            foreach (var localizedResourceValueDictionary in BuildResourceValueDictionaries(context, converter.ConvertToValue, allResources, languagesToBuild, context.WorkspaceId))
            {
                WriteTextFileWithRetry(Path.Combine(BasePath, "MLResources-" + localizedResourceValueDictionary.Key + ".json"), localizedResourceValueDictionary.Value, Encoding.UTF8);
            }
        }

        public void SaveDefaultResourceValueDictionary(LanguageContext context, IResourceConverterHelper converter, List<CatalogResource> allResources)
        {
            ValidateAndBuildDirectory();
            foreach (var languageDictionary in BuildResourceValueDictionaries(context, converter.ConvertToDefaultValue, allResources, new string[] { context.DefaultLanguage }, context.WorkspaceId))
            {
                // Every yielded entry goes to the same default file, so if several are yielded
                // only the last one's text remains.
                WriteTextFileWithRetry(Path.Combine(BasePath, DefaultResourcesFileName), languageDictionary.Value, Encoding.UTF8);
            }
        }

        public void SaveClientResources(LanguageContext context, IResourceConverterHelper converter, IEnumerable<CatalogResource> allResources, IEnumerable<string> languagesToBuild, IEnumerable<string> categories)
        {
            ValidateAndBuildDirectory();
            foreach (var clientResources in BuildClientResourcesJsonByLanguage(context, converter.ConvertToClientValue, converter, allResources, languagesToBuild, categories, context.WorkspaceId))
            {
                WriteTextFileWithRetry(Path.Combine(BasePath, "ClientResources-" + clientResources.Key + ".json"), clientResources.Value, Encoding.UTF8);
            }
        }

        /// <summary>
        /// Returns null when the file is missing or cannot be read within the retry limit.
        /// </summary>
        public ReadOnlyDictionary<string, string> GetResourceValueDictionary(LanguageContext context, string languageCode)
        {
            var fileContent = GetRawResourceValueData(context, languageCode);
            if(fileContent != null)
            {
                return BuildResourceValueDictionary(new StringReader(fileContent));
            }
            return null;
        }

        /// <summary>
        /// Shared by the typed getter and the explicit raw member so both read the same file.
        /// </summary>
        private string GetRawResourceValueData(LanguageContext context, string languageCode)
        {
            var fileToOpen = Path.Combine(this.BasePath, "MLResources-" + languageCode + ".json");
            return ReadTextwithRetry(fileToOpen, Encoding.UTF8);
        }

        public ReadOnlyDictionary<string, string> GetDefaultResourceValueDictionary(LanguageContext context)
        {
            var fileContent = GetRawDefaultResourceValueData(context);
            if (fileContent != null)
            {
                return BuildResourceValueDictionary(new StringReader(fileContent));
            }
            return null;
        }

        private string GetRawDefaultResourceValueData(LanguageContext context)
        {
            var fileToOpen = Path.Combine(this.BasePath, DefaultResourcesFileName);
            return ReadTextwithRetry(fileToOpen, Encoding.UTF8);
        }

        /// <summary>
        /// Also backs the raw GetRawClientResources, since client resources are already stored as
        /// plain JSON.
        /// </summary>
        public string GetClientResources(LanguageContext context, string languageCode)
        {
            var fileToOpen = Path.Combine(this.BasePath, "ClientResources-" + languageCode + ".json");

            return ReadTextwithRetry(fileToOpen, Encoding.UTF8);
        }

        string IRawPrecompiledMultilanguage.GetRawResourceValueData(LanguageContext context, string languageCode)
        {
            return GetRawResourceValueData(context, languageCode);
        }

        string IRawPrecompiledMultilanguage.GetRawDefaultResourceValueDictionary(LanguageContext context)
        {
            return GetRawDefaultResourceValueData(context);
        }

        string IRawPrecompiledMultilanguage.GetRawClientResources(LanguageContext context, string languageCode)
        {
            return GetClientResources(context, languageCode);
        }

        void IRawPrecompiledMultilanguage.SaveRawResourceValueData(LanguageContext context, string languageCode, string resourcesAsJson)
        {
            ValidateAndBuildDirectory();
            // Same name pattern as SaveResourceValueDictionaries, so raw and typed saves replace
            // each other's file.
            var fileToOpen = "MLResources-" + languageCode + ".json";
            WriteTextFileWithRetry(Path.Combine(BasePath, fileToOpen), resourcesAsJson, Encoding.UTF8);
        }

        void IRawPrecompiledMultilanguage.SaveRawDefaultResourceValueDictionary(LanguageContext context, string resourcesAsJson)
        {
            ValidateAndBuildDirectory();
            WriteTextFileWithRetry(Path.Combine(BasePath, DefaultResourcesFileName), resourcesAsJson, Encoding.UTF8);
        }

        void IRawPrecompiledMultilanguage.SaveRawClientResources(LanguageContext context, string languageCode, string resourcesAsJson)
        {
            ValidateAndBuildDirectory();
            var fileToOpen = "ClientResources-" + languageCode + ".json";
            WriteTextFileWithRetry(Path.Combine(BasePath, fileToOpen), resourcesAsJson, Encoding.UTF8);
        }

        /// <summary>
        /// Called before each save because the folder is not created at construction.
        /// </summary>
        void ValidateAndBuildDirectory()
        {
            if (!Directory.Exists(this.BasePath))
            {
                Directory.CreateDirectory(this.BasePath);
            }
        }
        
        /// <summary>
        /// A successful write hits break and skips the sleep. Only IOException is caught, so other
        /// exceptions such as UnauthorizedAccessException propagate at once. If all attempts fail
        /// the method returns without throwing, and the caller gets no signal that nothing was
        /// written.
        /// </summary>
        private void WriteTextFileWithRetry(string path, string data, Encoding encoding)
        {
            for (var k = 0; k < WRIING_MAX_TRIES; k++)
            {
                try
                {
                    File.WriteAllText(path, data, encoding);
                    break;
                }
                catch (IOException ioException)
                {
                    // The logger is fetched only when a failure occurs.
                    var eventLog = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service;
                    if (ioException.HResult == unchecked((int)ERR_ACCESS_DENIED))
                    {
                        eventLog.WriteErrorInEventLog("PrireNor - Multilanguage", ioException.Message);
                    }
                    else
                    {
                        eventLog.WriteInformationInEventLog("PrireNor - Multilanguage", ioException.Message);
                    }
                }

                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// A missing file is not an error here, but it is retried like a failed read. An absent
        /// file therefore costs ten checks and about one second of sleeps (10 × 100 ms) before null
        /// comes back.
        /// </summary>
        private string ReadTextwithRetry(string fileToOpen, Encoding encoding)
        {
            for (var k = 0; k < READING_MAX_TRIES; k++)
            {
                try
                {
                    if (File.Exists(fileToOpen))
                    {
                        // Returns as soon as one read succeeds; any pause happens only after a
                        // missing file or an IOException.
                        return File.ReadAllText(fileToOpen, encoding);
                    }
                }
                catch (IOException ioException)
                {
                    var eventLog = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service;
                    if (ioException.HResult == unchecked((int)ERR_ACCESS_DENIED))
                    {
                        eventLog.WriteErrorInEventLog("PrireNor - Multilanguage", ioException.Message);
                    }
                    else
                    {
                        eventLog.WriteInformationInEventLog("PrireNor - Multilanguage", ioException.Message);
                    }
                }

                Thread.Sleep(100);
            }

            return null;
        }
    }
}
