using System;
using System.Linq;
using Prirenor.Interfaces.Cache;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.ProcessEngine.CaseNumbering
{
    /// <summary>
    /// Reads and writes the case numbering (the child CaseNumber object of an application or of a live
    /// process) through the metadata manager, kept in the PE_CASENUMBER cache by parent id. Written from
    /// 017's callers (CaseNumberManager, LiveProcessEngineClient).
    /// </summary>
    public static class CaseNumberExtension
    {
        /// <summary>
        /// The case numbering of the application (or process) with the given id, or null when it has none.
        /// </summary>
        public static CaseNumber GetCaseNumber(this IMetadataManager metadataManager, ICacheManager cacheManager, Guid parentId)
        {
            return cacheManager.Get(CachePrefix.PE_CASE_NUMBER, parentId.ToString(),
                () => metadataManager.GetByParentId<CaseNumber>(parentId).FirstOrDefault());
        }

        /// <summary>
        /// The customized case numbering of a live process (its own prefix and suffix).
        /// </summary>
        public static CaseNumber GetAdhocCaseNumber(this IMetadataManager metadataManager, ICacheManager cacheManager, Guid processId)
        {
            return metadataManager.GetCaseNumber(cacheManager, processId);
        }

        /// <summary>
        /// The default numbering of a live process: no sequence and no rule, so the case id is the number.
        /// </summary>
        public static CaseNumber GetDefaultCaseNumber(this IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            return new CaseNumber();
        }

        /// <summary>
        /// Stores the prefix and suffix of the customized case numbering of a live process, in its existing
        /// case numbering or in a new one. Callers run it inside their change set.
        /// </summary>
        public static void SaveWithOperationalAdhocCaseNumber(this IMetadataManager metadataManager, ICacheManager cacheManager, Guid processId,
            string prefix, string suffix)
        {
            CaseNumber caseNumber = metadataManager.GetByParentId<CaseNumber>(processId).FirstOrDefault();
            if (caseNumber == null)
            {
                caseNumber = new CaseNumber { Id = Guid.NewGuid(), ParentId = processId };
                caseNumber.CatalogName = $"{caseNumber.Type}_{caseNumber.Id}";
            }

            caseNumber.Prefix = prefix;
            caseNumber.Suffix = suffix;
            metadataManager.Save(caseNumber);
            cacheManager.Remove(CachePrefix.PE_CASE_NUMBER, processId.ToString());
        }
    }
}
