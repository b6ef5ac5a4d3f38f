/*
 * Keeps one process-wide cache of scope objects that callers query by scope id or case id. On a
 * cache miss, scopes are loaded through ScopeDA and put into the cache. When the singleton is
 * built, a background thread runs the cache's own run loop, unless the running executable is one
 * of two named programs. Data-access failures for case and child lookups are turned into
 * ScopeNotFoundException.
 */
using System;
using System.Threading;
using System.IO;
using PrireNor.PAL;
using System.Collections.Generic;

namespace PrireNor.ContextManager
{
    internal class HashScope
    {
        // Instancia del Singleton
        private static readonly HashScope instance = new HashScope();
        /// <summary>
        /// Created only when DoAllowScopeCleaning returns true.
        /// </summary>
        private ScopeManagerCache cache;

        private HashScope()
        {
            if (DoAllowScopeCleaning())
            {
                cache = new ScopeManagerCache();
                // A background thread, so it does not keep the process alive on exit.
                var thread = new Thread(cache.run) { IsBackground = true };
                thread.Start();                
            }
        }

        /// <summary>
        /// Compares the executable name from the first command-line argument, without its extension
        /// and ignoring case. For example, prirenorstudio.exe gives prirenorstudio, which matches,
        /// so cleaning is not started.
        /// </summary>
        private static bool DoAllowScopeCleaning()
        {
            var doStart = true;
            var commandLineArgs = System.Environment.GetCommandLineArgs();
            var programName = commandLineArgs.Length > 0 ? Path.GetFileNameWithoutExtension(commandLineArgs[0]) : string.Empty;
            if (string.Compare(programName, "PrireNorStudio", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                doStart = false;
            }
            else if (string.Compare(programName, "PrirenorMC", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                doStart = false;
            }

            return doStart;
        }

        public static HashScope getHashScope()
        {
            return instance;
        }

        /// <summary>
        /// Checks the cache by case id first. On a miss it loads the scope from the datastore and
        /// caches it under the scope's own Id, not the case id.
        /// </summary>
        public IScopeable getCaseScope(int idCase, ScopeType scopeType = ScopeType.TYPE_CASE)
        {
            var scope = (GenericScope)cache.getByIdCase(idCase);
            if (scope != null)
            {
                return scope as IScopeable;
            }
            try
            {
                scope = (GenericScope)ScopeDA.recoverCaseScope(idCase, scopeType);
                cache.put(scope.Id, scope);
            }
            catch (ScopeDAException e)
            {
                throw new ScopeNotFoundException("Scope idCase = " + idCase, e);
            }
            return scope as IScopeable;
        }

        public bool hasCaseScope(int idCase)
        {
            return cache.containsIdCase(idCase);
        }

        public bool containsScope(long idScope)
        {
            return cache.containsKey(idScope);
        }

        public IScopeable getScope(long id)
        {
            // The datastore is used when the cached entry is missing or is not an IScopeable.
            if (!(cache.get(id) is IScopeable scope))
            {
                scope = ScopeDA.recoverScope(id) as IScopeable;
                cache.put(id, scope);
            }
            return scope;
        }

        /// <summary>
        /// Checks the cache first and asks the datastore only on a miss.
        /// </summary>
        public bool existScope(long id)
        {
            var exist = containsScope(id);
            if (!exist)
            {
                exist = ScopeDA.existScope(id);
            }
            return exist;
        }

        public void putScope(GenericScope scope)
        {
            cache.put(scope.Id, scope);
        }

        public void removeScope(IScopeable scope)
        {
            cache.remove(scope.Id);
        }

        public void cleanAll()
        {
            cache.cleanUp();
        }

        /// <summary>
        /// Always loads the children from the datastore, and caches each one under its Id,
        /// replacing any cached entry.
        /// </summary>
        public List<IScopeable> GetChildsScopesByParentId(long idParentScope)
        {
            var listChildScopes = new List<IScopeable>();
            try
            {
                listChildScopes = ScopeDA.GetChildsScopesByParentId(idParentScope);
                foreach (var scope in listChildScopes)
                {
                    cache.put(scope.Id, scope);
                }
            }
            catch (ScopeDAException e)
            {
                throw new ScopeNotFoundException("Scope idParentScope = " + idParentScope, e);
            }
            return listChildScopes;
        }
    }
}
