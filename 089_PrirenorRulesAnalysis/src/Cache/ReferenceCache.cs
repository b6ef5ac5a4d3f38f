/*
 * Memoizes reference lookups made through a ReferenceSolver. Each Solve or Verify method builds a
 * string key from the lookup kind and its arguments, then goes through GetResponse. GetResponse
 * calls the solver directly when the strategy is None; otherwise it returns the stored response or
 * stores the first one it gets. Component library validation uses the same pattern with its own
 * dictionary. One XPathReferenceCache is handed to the XPath solver on every uncached XPath call,
 * and ResetXpathCache empties its task scope list. No entry is ever removed, and this class treats
 * every strategy except None the same way.
 */
using Prirenor.RulesAnalysis.Solvers;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using Prirenor.RulesAnalysis.Validator;
using System;
using System.Collections.Generic;

namespace Prirenor.RulesAnalysis.Cache
{
    public class ReferenceCache
    {
        /// <summary>
        /// Only None is checked here: any other value turns caching on for the lifetime of this
        /// instance.
        /// </summary>
        ReferenceCacheStrategy cacheStrategy;

        ReferenceSolver rs;
        /// <summary>
        /// Keys start with the lookup kind, for example "entity[" or "task[", so different solvers
        /// never collide in this dictionary.
        /// </summary>
        Dictionary<string, SolverResponse> cache;
        Dictionary<string, ValidatorResponse> validatorCache;
        XPathReferenceCache xPathCache;

        internal ReferenceCache(ReferenceSolver rs, ReferenceCacheStrategy cacheStrategy)
        {
            this.rs = rs;
            this.cacheStrategy = cacheStrategy;

            this.cache = new Dictionary<string, SolverResponse>();
            this.validatorCache = new Dictionary<string, ValidatorResponse>();

            this.xPathCache = new XPathReferenceCache();
        }
        internal void ResetXpathCache()
        {
            // Assigns a new empty list rather than clearing the old one, so any code still holding
            // the previous list keeps its contents.
            xPathCache.AssociatedTaskScopeGuids = new List<Guid>();
        }
        internal bool SolveAddiviteXPath()
        {
            return rs.SolveAdditiveXpath;
        }
        SolverResponse GetResponse(string key, Func<SolverResponse> GetSolverResponse)
        {
            if (cacheStrategy == ReferenceCacheStrategy.None)
            {
                return GetSolverResponse();
            }
            else
            {
                // If the solver throws, nothing is stored and the next call tries again. A null
                // response is stored and returned like any other.
                if (cache.ContainsKey(key))
                {
                    return cache[key];
                }
                else
                {
                    SolverResponse result = GetSolverResponse();
                    cache[key] = result;
                    return result;
                }
            }
        }

        #region Solvers
        internal SolverResponse SolveAttrib(double entId, string entName, double attribId, string attribName)
        {
            // Example: entId 5, entName "Order", attribId 0 and attribName "Total" give the key
            // "attrib[ei:5;en:Order;ai:0;an:Total]".
            string key = $"attrib[ei:{entId};en:{entName};ai:{attribId};an:{attribName}]";

            return GetResponse(key, () => rs.AttribSolver.Solve(entId, entName, attribId, attribName));
        }
        internal SolverResponse SolveAttrib(Guid entGuid, string attribName)
        {
            string key = $"attrib[eg:{entGuid};an:{attribName}]";

            return GetResponse(key, () => rs.AttribSolver.Solve(entGuid, attribName));
        }
        internal SolverResponse SolveEntity(double entId)
        {
            string key = $"entity[ei:{entId}]";

            return GetResponse(key, () => rs.EntitySolver.Solve(entId));
        }
        internal SolverResponse SolveEntity(string entName)
        {
            // Concatenating a null name yields "entity[en:]", so a null name and an empty name
            // share one cached response.
            string key = "entity[en:" + entName + "]";

            return GetResponse(key, () => rs.EntitySolver.Solve(entName));
        }
        internal SolverResponse SolveProcess(double processId)
        {
            string key = $"process[pi:{processId}]";

            return GetResponse(key, () => rs.ProcessSolver.Solve(processId));
        }
        internal SolverResponse SolveProcess(string processName)
        {
            string key = "process[pn:" + processName + "]";

            return GetResponse(key, () => rs.ProcessSolver.Solve(processName));
        }
        internal SolverResponse SolveTask(long taskId)
        {
            string key = $"task[ti:{taskId}]";

            return GetResponse(key, () => rs.TaskSolver.Solve(taskId));
        }
        internal SolverResponse SolveTask(Guid? workflow, string taskName)
        {
            // A null workflow prints as nothing, giving keys such as "task[w:;tn:Review]".
            string key = $"task[w:{workflow};tn:{taskName}]";

            return GetResponse(key, () => rs.TaskSolver.Solve(workflow, taskName));
        }
        internal SolverResponse SolveSequence(string seqName)
        {
            string key = "sequence[sn:" + seqName + "]";

            return GetResponse(key, () => rs.SequenceSolver.Solve(seqName));
        }
        internal SolverResponse SolveDefinition(Guid id)
        {
            // Definitions are resolved by the vocabulary solver but use their own "definition["
            // key prefix.
            string key = $"definition[di:{id}]";

            return GetResponse(key, () => rs.VocabularySolver.Solve(id));
        }
        internal SolverResponse SolveVocabulary(RuleContext context, string vocabulary)
        {
            // The key depends on the string form of the RuleContext, so two contexts that print
            // the same text share one cached response.
            string key = $"vocabulary[c:{context};v:{vocabulary}]";

            return GetResponse(key, () => rs.VocabularySolver.Solve(context, vocabulary));
        }
        internal SolverResponse SolveXPath(RuleContext context, string xpath, bool worksWithParentEntity)
        {
            // worksWithParentEntity is part of the key, so each flag value has its own cached
            // response.
            string key = $"xpath[c:{context};x:{xpath};wp:{worksWithParentEntity}]";

            // The shared xPathCache object is passed to the solver only when no response is cached
            // for this key.
            return GetResponse(key, () => rs.XPathSolver.Solve(context, xpath, worksWithParentEntity, xPathCache));
        }
        internal SolverResponse SolveLibraryRule(string familyName, string libraryRuleName)
        {
            string key = "library[fn:" + familyName + ";rn:" + libraryRuleName + "]";

            return GetResponse(key, () => rs.LibraryRuleSolver.Solve(familyName, libraryRuleName));
        }
        internal SolverResponse VerifyLibraryRule(Guid idLibraryRule, string libraryRuleName)
        {
            // The Guid and int overloads use the same key layout, so they are kept apart only by
            // how their id prints.
            string key = $"library[il:{idLibraryRule};rn:{libraryRuleName}]";

            return GetResponse(key, () => rs.LibraryRuleSolver.Verify(idLibraryRule, libraryRuleName));
        }
        internal SolverResponse VerifyLibraryRule(int idLibraryRule, string libraryRuleName)
        {
            string key = $"library[il:{idLibraryRule};rn:{libraryRuleName}]";

            return GetResponse(key, () => rs.LibraryRuleSolver.Verify(idLibraryRule, libraryRuleName));
        }
        internal ValidatorResponse ValidateComponentLibrary(string libraryName, string libraryMethodName, int parameterCount)
        {
            // Without a validator, the method returns null and caches nothing.
            if (rs.ComponentLibraryValidator == null)
            {
                return null;
            }

            // This key starts with "library[" like the library rule keys, but it is stored in
            // validatorCache, so the two cannot collide.
            string key = $"library[ln:{libraryName};lm:{libraryMethodName};pc:{parameterCount}]";
            if (cacheStrategy == ReferenceCacheStrategy.None)
            {
                return GetValidatorResponse(libraryName, libraryMethodName, parameterCount);
            }
            else
            {
                if (validatorCache.ContainsKey(key))
                {
                    return validatorCache[key];
                }
                else
                {
                    ValidatorResponse result = GetValidatorResponse(libraryName, libraryMethodName, parameterCount);
                    validatorCache[key] = result;
                    return result;
                }
            }
        }
        ValidatorResponse GetValidatorResponse(string libraryName, string libraryMethodName, int parameterCount)
        {
            // A null method name selects the class-level overload, which takes only the library
            // name and parameter count.
            return libraryMethodName == null ? rs.ComponentLibraryValidator.Validate(libraryName, parameterCount) : rs.ComponentLibraryValidator.Validate(libraryName, libraryMethodName, parameterCount);
        }
        #endregion
    }
}
