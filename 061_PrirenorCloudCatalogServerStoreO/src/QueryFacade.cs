/*
 * Picks each catalog SQL text from one of two resource classes, Queries_112 or Queries, according
 * to a flag fixed when the facade is built. Callers read a property named after the query and get
 * the text for whichever set the flag selects. No query text is held or built here, and nothing is
 * executed. Every name used below must exist in both resource classes, so adding a query means an
 * entry in each plus a property here.
 */
using Prirenor.Cloud.Catalog.Server.Store.Oracle.Resources;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle
{
    internal class QueryFacade
    {
        /// <summary>
        /// Set only in the constructor, so one instance always answers from the same resource
        /// class; a caller needing the other set has to build a second facade.
        /// </summary>
        private bool _use112Structure;

        /// <summary>
        /// true selects the Queries_112 texts and false selects the Queries texts, for every
        /// property of this instance.
        /// </summary>
        internal QueryFacade(bool use112Structure)
        {
            _use112Structure = use112Structure;
        }

        /// <summary>
        /// Each property reads the chosen resource member on every access; nothing is cached here,
        /// so the result is whatever that resource member returns at the time of the call.
        /// </summary>
        internal string CanBeDeleted { get { return _use112Structure ? Queries_112.CanBeDeleted : Queries.CanBeDeleted; } }

        internal string GetCatalogConflicts { get { return _use112Structure ? Queries_112.GetCatalogConflicts : Queries.GetCatalogConflicts; } }

        internal string GetChangesetForRoot { get { return _use112Structure ? Queries_112.GetChangesetForRoot : Queries.GetChangesetForRoot; } }

        internal string GetDependencyTree { get { return _use112Structure ? Queries_112.GetDependencyTree : Queries.GetDependencyTree; } }

        internal string GetDependencyTreeHeader { get { return _use112Structure ? Queries_112.GetDependencyTreeHeader : Queries.GetDependencyTreeHeader; } }

        internal string GetDirectChildrenByType { get { return _use112Structure ? Queries_112.GetDirectChildrenByType : Queries.GetDirectChildrenByType; } }

        internal string GetExternalObjectReferences { get { return _use112Structure ? Queries_112.GetExternalObjectReferences : Queries.GetExternalObjectReferences; } }

        internal string GetObjectReferences { get { return _use112Structure ? Queries_112.GetObjectReferences : Queries.GetObjectReferences; } }

        internal string GetExternalReferences { get { return _use112Structure ? Queries_112.GetExternalReferences : Queries.GetExternalReferences; } }

        internal string GetIndexes { get { return _use112Structure ? Queries_112.GetIndexes : Queries.GetIndexes; } }

        internal string GetMetadataState { get { return _use112Structure ? Queries_112.GetMetadataState : Queries.GetMetadataState; } }

        internal string GetObjectContent { get { return _use112Structure ? Queries_112.GetObjectContent : Queries.GetObjectContent; } }

        internal string GetObjectContentExpanded { get { return _use112Structure ? Queries_112.GetObjectContentExpanded : Queries.GetObjectContentExpanded; } }

        internal string GetObjectsByTypes { get { return _use112Structure ? Queries_112.GetObjectsByTypes : Queries.GetObjectsByTypes; } }

        internal string GetCatalogTree { get { return _use112Structure ? Queries_112.GetCatalogTree : Queries.GetCatalogTree; } }

        /// <summary>
        /// The Split variants are separate resource entries from their plain counterparts and are
        /// switched in exactly the same way, so the two never mix sets within one facade.
        /// </summary>
        internal string GetSplitCatalogTree { get { return _use112Structure ? Queries_112.GetSplitCatalogTree : Queries.GetSplitCatalogTree; } }

        internal string GetParentsList { get { return _use112Structure ? Queries_112.GetParentsList : Queries.GetParentsList; } }

        internal string GetReferencesWithObjName { get { return _use112Structure ? Queries_112.GetReferencesWithObjName : Queries.GetReferencesWithObjName; } }

        internal string GetTagValueTree { get { return _use112Structure ? Queries_112.GetTagValueTree : Queries.GetTagValueTree; } }

        internal string GetSplitTagValueTree { get { return _use112Structure ? Queries_112.GetSplitTagValueTree : Queries.GetSplitTagValueTree; } }

        internal string GetTags { get { return _use112Structure ? Queries_112.GetTags : Queries.GetTags; } }

        internal string GetTransactionLog { get { return _use112Structure ? Queries_112.GetTransactionLog : Queries.GetTransactionLog; } }

        internal string InsertTransationLog { get { return _use112Structure ? Queries_112.InsertTransationLog : Queries.InsertTransationLog; } }

        internal string SynchronizeIndexes { get { return _use112Structure ? Queries_112.SynchronizeIndexes : Queries.SynchronizeIndexes; } }

        /// <summary>
        /// Kept apart from SynchronizeIndexes in both resource classes; callers choose between the
        /// two, and the facade only decides which resource class supplies the text.
        /// </summary>
        internal string SynchronizeIndexesProduction { get { return _use112Structure ? Queries_112.SynchronizeIndexesProduction : Queries.SynchronizeIndexesProduction; } }

        internal string UpdateTransactionLog { get { return _use112Structure ? Queries_112.UpdateTransactionLog : Queries.UpdateTransactionLog; } }

        internal string ValidateReferences { get { return _use112Structure ? Queries_112.ValidateReferences : Queries.ValidateReferences; } }

        internal string GetIndexedTree { get { return _use112Structure ? Queries_112.GetIndexedTree : Queries.GetIndexedTree; } }

        internal string GetSplitIndexedTree { get { return _use112Structure ? Queries_112.GetSplitIndexedTree : Queries.GetSplitIndexedTree; } }

        internal string UpdateContentResolved { get { return _use112Structure ? Queries_112.UpdateContentResolved : Queries.UpdateContentResolved; } }

        internal string DeleteOverrides { get { return _use112Structure ? Queries_112.DeleteOverrides : Queries.DeleteOverrides; } }

        internal string GetObjectsByIds { get { return _use112Structure ? Queries_112.GetObjectsByIds : Queries.GetObjectsByIds; } }

        internal string SaveHistory { get { return _use112Structure ? Queries_112.SaveHistory : Queries.SaveHistory; } }

        /// <summary>
        /// Returned as text only; when to run it, and in what order relative to SaveHistory, is up
        /// to the caller.
        /// </summary>
        internal string CreateHistoryTable { get { return _use112Structure ? Queries_112.CreateHistoryTable : Queries.CreateHistoryTable; } }
    }
}
