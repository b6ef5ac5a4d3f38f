/*
 * Exposes web-service operations that clear server-side caches and reload what depends on them,
 * plus a separate service that replaces the UI localization resource file. CleanUpCache hands the
 * prefix and key to oBLCache, disposes it and sets the field to null. It then chooses an extra
 * reload by prefix: configuration and localization for "*", localization only for two fixed
 * prefix/key pairs, or a rebuilt rule assembly for LBL. CWSLocalization writes the posted XML to
 * disk and releases the shared resource catalog. It then passes the same XML to oBLLocalization.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Xml;
using System.Web.Hosting;

using PrireNor.BL;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Resources;
using PrireNor.Configuration;
using PrireNor.Render.JQuery.RuntimeGenerator;
using PrireNor.Render.JQuery.Model;
using PrireNor.Defs.AppDomains.Interfaces;

using Prirenor.Trace;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services {
    /// <summary>
    /// Also implements ISecureCacheSOA, which lets BasicServerCache host this class as a WCF
    /// service.
    /// </summary>
    public class CWSCache : CWebService, ISecureCacheSOA{
        public CWSCache() {            
        }
        
        /// <summary>
        /// Both fields start as empty strings rather than null, so an entry whose request omits
        /// them reaches CleanUpCache with empty values.
        /// </summary>
        public class CacheEntry {
            public string prefix;
            public string key;
            public CacheEntry() {
                prefix = "";
                key = "";
            }
        }

        [WebMethod]
        public void CleanUpCacheEntries(CacheEntry[] entries) {
            // Entries are cleaned one at a time in array order, so every "*" or LBL entry triggers
            // its own reload. A null array makes Array.ForEach throw ArgumentNullException before
            // any cleanup runs.
            Array.ForEach(entries, (CacheEntry entry) => {
                CleanUpCache(entry.prefix, entry.key);
            });
        }

            /// <summary>
            /// Limpia el cache segun las necesidades
            /// </summary>
            /// <param name="sPrefix" >Prefijo que debe llevar el valor en el cache</param>
            /// <param name="sKey" >Valor que se esta almacenando en el cache</param>
        [WebMethod]
        public void CleanUpCache(string sPrefix, string sKey) {
            // The business cache layer removes the entries first, before any of the dependent
            // reloads below.
            oBLCache.CleanUpCache(sPrefix, sKey);
            oBLCache.Dispose();
            oBLCache = null;

            //Clean all cache entries
            if (sPrefix == "*") {
                // Besides the removal above, "*" reloads web configuration and releases
                // localization resources.
                cleanParameters();
                ReleaseLocalizationResources();
            }
            else if ((sPrefix == "ResourceManager" && sKey == "ResourceManager") ||
                     (sPrefix == "MULTILANGUAGE" && sKey == "ReleaseResources")) {
                // This comparison is case-sensitive, unlike the LBL check below, so
                // "resourcemanager" falls through.
                ReleaseLocalizationResources();
            }
            else if (sPrefix.Equals("LBL", StringComparison.OrdinalIgnoreCase)) {
                // LBL matches in any letter case and with any key; for example, prefix "lbl" with
                // key "X" rebuilds the rule assembly.
                this.loadRuleAssembly();
            }
        }

            /// <summary>
            /// Limpiar solo los Rules del cache 
            /// </summary>
        [WebMethod]
        public bool cleanUpRuleCache() {
            bool res;
            // The business layer's success flag is returned unchanged.
            res = oBLCache.cleanUpRuleCache();
            oBLCache.Dispose();
            oBLCache = null;
            return res;
        }

            /// <summary>
            /// Libera los recursos de multi-idioma en los applicatio Domain.
            /// </summary>
        [WebMethod]
        public void ReleaseLocalizationResources() {
            // The release applies to the globally registered catalog, so it is not limited to this
            // request.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.ReleaseResources();
        }
        
        [WebMethod]
        public void CleanRenderCache() 
        {
            // The form render cache is cleared first, then the control definitions cache.
            BAFormFacade.DeleteRenderCache();
            ControlDefinitionsCache.Reset();
        }

            /// <summary>
            /// Refreses used configuration when configuration file is modified.
            /// </summary>
        [WebMethod]
        public void cleanParameters(){
            IBLConfiguration oBLConfiguration = null;
            try{
                oBLConfiguration = new CBLConfiguration();
                // Settings are reloaded through this request's Server utility. Any failure is
                // swallowed, so the caller gets no error.
                oBLConfiguration.LoadSettingsForAppWeb(Server);
            }
            catch {
                //Do nothing
            }
            finally{
                // The field stays null when the constructor threw, so disposal is skipped in that
                // case.
                if(oBLConfiguration != null){
                    oBLConfiguration.Dispose();
                }
            } 
        }

		/// <summary>
		///  Delete the traces directory from PrireNor app
		/// </summary>
        [WebMethod]
        public void CleanTracing()
        {
            try
            {
                // Errors while deleting traces are ignored.
                TraceManager.CleanTraces();
            }
            catch
            {
                //Do nothing
            }
        }

        [WebMethod]
        public void UpdatePortal(){
            PrireNor.BL.CBLWorkPortal oBLWorkportal = null;
            try{
                oBLWorkportal = new PrireNor.BL.CBLWorkPortal();
                PrireNor.BL.CBLLocalization oBLLocalization = new PrireNor.BL.CBLLocalization();
                // Any exception here, including one from either constructor, is swallowed.
                ReleaseLocalizationResources();
            }
            catch{
                //Do nothing
            }
            finally{
                if(oBLWorkportal != null){
                    oBLWorkportal.Dispose();
                    oBLWorkportal = null;
                }
            }
        }

        private void loadRuleAssembly() {
            // The assembly is built synchronously on the request thread, and errors propagate to
            // CleanUpCache's caller.
            IBLRule bLRule = new CBLRule();
            bLRule.createRuleAssembly();            
        }
    }

    /// <summary>
    /// Permite actualizar el archivo de recursos multilenguaje desde la aplicación web
    /// </summary>
    public class CWSLocalization : CWebService
    {
        /// <summary>
        /// When saving, this name is resolved one directory above the service's own path.
        /// </summary>
        private static string sUIResourceFileName = "PrireNor.UI.resources.xml";

        [WebMethod]
        public void UpdateLocalizationDocument(string sXmlResources)
        {
            try
            {
                XmlDocument oXmlZippedNamaespaces = new XmlDocument();
                // A null resolver keeps the parser from fetching external DTDs or entities
                // referenced by the posted XML.
                oXmlZippedNamaespaces.XmlResolver = null;
                oXmlZippedNamaespaces.LoadXml(sXmlResources);
                // The document is parsed before it is saved, so malformed XML throws at LoadXml
                // and leaves the existing file and catalog as they were.
                oXmlZippedNamaespaces.Save(Server.MapPath("../" + sUIResourceFileName));

                // The release runs only after the file was written successfully.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.ReleaseResources();
                oBLLocalization.UpdateCustomizedLocalizationFile(sXmlResources);
            }
            catch (Exception gral)
            {
                // Rethrows with the original stack trace, so the SOAP caller sees the original
                // error.
                throw;
            }
        }
    }
}
