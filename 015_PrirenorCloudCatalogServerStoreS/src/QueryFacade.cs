/*
 * Chooses, per instance, which of two SQL query sets is handed out: each string property returns
 * the same-named member of Queries when the flag given to the constructor is false, and of
 * Queries_112 when it is true. Only the constructor writes the flag, so every property of one
 * instance reads from the same set for that object's whole life. The class only returns SQL text;
 * nothing here opens a connection, runs a command or caches a string.
 */
using Prirenor.Cloud.Catalog.Server.Store.Sql.Resources;

namespace Prirenor.Cloud.Catalog.Server.Store.Sql
{
    /// <summary>
    /// Callers pick a query set once, by constructing this class, instead of testing the flag at
    /// every query. A property added here compiles only when both Queries and Queries_112 define a
    /// member of that exact name.
    /// </summary>
    internal class QueryFacade
    {
        /// <summary>
        /// False selects Queries and true selects Queries_112; no member other than the constructor
        /// assigns it.
        /// </summary>
        private bool _use112Structure;

        /// <summary>
        /// There is no default, so each caller must state the set. For example, new
        /// QueryFacade(true).GetTags returns Queries_112.GetTags, while new
        /// QueryFacade(false).GetTags returns Queries.GetTags.
        /// </summary>
        internal QueryFacade(bool use112Structure)
        {
            _use112Structure = use112Structure;
        }

        /// <summary>
        /// Every property below has this shape: the getter tests the flag on each read and returns
        /// the member of the chosen class, with the Queries branch as the false case. Nothing is
        /// stored, so each read goes back to the resource class.
        /// </summary>
        internal string CanBeDeleted 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.CanBeDeleted;
                }
                else
                {
                    return Queries_112.CanBeDeleted;
                }
            } 
        }
        internal string GetCatalogConflicts 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetCatalogConflicts;
                }
                else
                {
                    return Queries_112.GetCatalogConflicts;
                }
            } 
        }
        internal string GetChangesetForRoot 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetChangesetForRoot;
                }
                else
                {
                    return Queries_112.GetChangesetForRoot;
                }
            } 
        }
        /// <summary>
        /// The dependency tree query and its header query come from one resource class on a given
        /// instance, so the two can't be mixed across sets.
        /// </summary>
        internal string GetDependencyTree 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetDependencyTree;
                }
                else
                {
                    return Queries_112.GetDependencyTree;
                }
            } 
        }
        internal string GetDependencyTreeHeader 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetDependencyTreeHeader;
                }
                else
                {
                    return Queries_112.GetDependencyTreeHeader;
                }
            } 
        }
        internal string GetDirectChildrenByType 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetDirectChildrenByType;
                }
                else
                {
                    return Queries_112.GetDirectChildrenByType;
                }
            } 
        }
        internal string GetExternalObjectReferences 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetExternalObjectReferences;
                }
                else
                {
                    return Queries_112.GetExternalObjectReferences;
                }
            } 
        }
        /// <summary>
        /// Object references and external object references, like every pair here, are selected by
        /// the same flag and can't come from different sets on one instance.
        /// </summary>
        internal string GetObjectReferences 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetObjectReferences;
                }
                else
                {
                    return Queries_112.GetObjectReferences;
                }
            } 
        }
        internal string GetExternalReferences 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetExternalReferences;
                }
                else
                {
                    return Queries_112.GetExternalReferences;
                }
            } 
        }
        internal string GetIndexes 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetIndexes;
                }
                else
                {
                    return Queries_112.GetIndexes;
                }
            } 
        }
        internal string GetMetadataState 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetMetadataState;
                }
                else
                {
                    return Queries_112.GetMetadataState;
                }
            } 
        }
        /// <summary>
        /// The plain and expanded object content queries come from the same class for a given flag
        /// value.
        /// </summary>
        internal string GetObjectContent 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetObjectContent;
                }
                else
                {
                    return Queries_112.GetObjectContent;
                }
            } 
        }
        internal string GetObjectContentExpanded 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetObjectContentExpanded;
                }
                else
                {
                    return Queries_112.GetObjectContentExpanded;
                }
            } 
        }
        internal string GetObjectsByTypes 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetObjectsByTypes;
                }
                else
                {
                    return Queries_112.GetObjectsByTypes;
                }
            } 
        }
        /// <summary>
        /// The object tree, simple object tree and split object tree variants all follow the one
        /// flag; the caller chooses which variant to read.
        /// </summary>
        internal string GetObjectTree 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetObjectTree;
                }
                else
                {
                    return Queries_112.GetObjectTree;
                }
            } 
        }
        internal string GetSimpleObjectTree 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetSimpleObjectTree;
                }
                else
                {
                    return Queries_112.GetSimpleObjectTree;
                }
            } 
        }
        internal string GetParentsList 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetParentsList;
                }
                else
                {
                    return Queries_112.GetParentsList;
                }
            } 
        }
        internal string GetReferencesWithObjName 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetReferencesWithObjName;
                }
                else
                {
                    return Queries_112.GetReferencesWithObjName;
                }
            } 
        }
        internal string GetSplitObjectTree 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetSplitObjectTree;
                }
                else
                {
                    return Queries_112.GetSplitObjectTree;
                }
            } 
        }
        internal string GetTags 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetTags;
                }
                else
                {
                    return Queries_112.GetTags;
                }
            } 
        }
        /// <summary>
        /// The read, insert and update queries for the transaction log always come from the same
        /// resource class on one instance.
        /// </summary>
        internal string GetTransactionLog 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.GetTransactionLog;
                }
                else
                {
                    return Queries_112.GetTransactionLog;
                }
            } 
        }
        /// <summary>
        /// Both resource classes are looked up with this exact member name, so a rename in either
        /// of them must be mirrored here.
        /// </summary>
        internal string InsertTransationLog 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.InsertTransationLog;
                }
                else
                {
                    return Queries_112.InsertTransationLog;
                }
            } 
        }
        /// <summary>
        /// Both index synchronization variants follow the same flag; which of the two to use is
        /// left to the caller, because nothing here reads any other setting.
        /// </summary>
        internal string SynchronizeIndexes 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.SynchronizeIndexes;
                }
                else
                {
                    return Queries_112.SynchronizeIndexes;
                }
            } 
        }
        internal string SynchronizeIndexesProduction 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.SynchronizeIndexesProduction;
                }
                else
                {
                    return Queries_112.SynchronizeIndexesProduction;
                }
            } 
        }
        internal string UpdateTransactionLog 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.UpdateTransactionLog;
                }
                else
                {
                    return Queries_112.UpdateTransactionLog;
                }
            } 
        }
        internal string ValidateReferences 
        { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.ValidateReferences;
                }
                else
                {
                    return Queries_112.ValidateReferences;
                }
            } 
        }
        /// <summary>
        /// The brace sits on the declaration line, but the getter behaves exactly like the other
        /// properties.
        /// </summary>
        internal string UpdateContentResolved { 
            get 
            {
                if (!_use112Structure)
                {
                    return Queries.UpdateContentResolved;
                }
                else
                {
                    return Queries_112.UpdateContentResolved;
                }
            }
        }
        internal string DeleteOverrides
        {
            get
            {
                if (!_use112Structure)
                {
                    return Queries.DeleteOverrides;
                }
                else
                {
                    return Queries_112.DeleteOverrides;
                }
            }
        }
        internal string GetObjectsByIds
        {
            get
            {
                if (!_use112Structure)
                {
                    return Queries.GetObjectsByIds;
                }
                else
                {
                    return Queries_112.GetObjectsByIds;
                }
            }
        }

        /// <summary>
        /// The text that saves history and the text that creates the history table always come from
        /// the same resource class on one instance.
        /// </summary>
        internal string SaveHistory
        {
            get
            {
                if (!_use112Structure)
                {
                    return Queries.SaveHistory;
                }
                else
                {
                    return Queries_112.SaveHistory;
                }
            }
        }

        internal string CreateHistoryTable
        {
            get
            {
                if (!_use112Structure)
                {
                    return Queries.CreateHistoryTable;
                }
                else
                {
                    return Queries_112.CreateHistoryTable;
                }
            }
        }
    }
}
