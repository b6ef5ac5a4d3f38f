/*
 * Finds the render version for a workflow class and caches it in the global cache, keyed by class
 * id. On a miss it takes the version of the first active workflow of that class. With no active
 * workflow it returns HTML and caches nothing, so later calls query again.
 */
using System;
using PrireNor.Cache;
using PrireNor.Defs.Render;
using Prirenor.DataServices;

namespace PrireNor.Render.Old.Util {
    internal class RenderVersionUtil {
        public static RenderVersion GetRenderVersion(int idWfClass) {
            RenderVersion version = RenderVersion.HTML;
            object oVersion = CCacheManager.GlobalCache.GetData("UIRVS", Convert.ToString(idWfClass));
            if (oVersion == null) {
                foreach (Prirenor.BusinessEntities.Processes.Workflow workflow in Prirenor.DataServices.DataContext.Processes.GetWorkflowsByWorkflowClass(idWfClass)) {
                    if (workflow.Active) {
                        version = (RenderVersion) workflow.RenderVersion.Value;                        
                        CCacheManager.GlobalCache.Add("UIRVS", Convert.ToString(idWfClass), version);
                        break;
                    }
                }
            }
            else {
                version = (RenderVersion) oVersion;
            }
            return version;
        }
    }
}
