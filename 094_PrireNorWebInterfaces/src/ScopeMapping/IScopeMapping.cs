using PrireNor.PAL;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.ScopeMapping
{
    /// <summary>
    /// This is the main interface of this component
    /// </summary>
    public interface IScopeMapping
    {
        /// <summary>
        /// Map a list of XPaths. The source can be a initial scope, a transient scope, 
        /// or the entity itself
        /// </summary>
        /// <param name="source">Solution Scope instance for the source scope or entity</param>
        /// <param name="target">Solution Scope instance for the target scope</param>
        /// <param name="xpaths">List of XPaths for mapping</param>    
        void MapXPaths(IScopeable source, IScopeable target, List<string> xpaths, string xpathContext = null);

        /// <summary>
        /// Map a all xpaths for an entity. The source can be a initial scope, a transient scope, 
        /// or the entity itself
        /// </summary>
        /// <param name="source">Solution Scope instance for the source scope or entity</param>
        /// <param name="target">Solution Scope instance for the target scope</param>
        void MapXPaths(IScopeable source, IScopeable target, int idEntity);

        /// <summary>
        /// Map a list of XPaths for an entity. The source can be a initial scope, a transient scope, 
        /// or the entity itself
        /// </summary>
        /// <param name="source">Solution Scope instance for the source scope or entity</param>
        /// <param name="target">Solution Scope instance for the target scope</param>
        /// <param name="idEntity">Entity Id</param>
        /// <param name="xpaths">List of XPaths for mapping</param>    
        void MapXPaths(IScopeable source, IScopeable target, int idEntity, List<string> xpaths);

        /// <summary>
        /// Map a single entity into a list of target attributes
        /// </summary>
        /// <param name="baseEntitysource"></param>
        /// <param name="target"></param>
        void MapXPaths(IBaseEntity baseEntitysource, IScopeable target, int idEntity);
    }
}
