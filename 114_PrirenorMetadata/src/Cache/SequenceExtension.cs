using System;
using System.Linq;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Cache
{
    /// <summary>
    /// Reads sequences through the cache, loading them from the metadata manager on a miss, and saves
    /// them. Written from 017's callers (SequenceManager, LiveProcessEngineClient).
    /// </summary>
    public static class SequenceExtension
    {
        private const string SEQUENCE_PREFIX = "Sequence";

        /// <summary>The sequence with that name; null when there is none.</summary>
        public static Sequence GetSequenceByName(this IMetadataManager metadataManager, ICacheManager cacheManager, string name)
        {
            return cacheManager.Get(SEQUENCE_PREFIX, "N_" + name, () => metadataManager.GetByName<Sequence>(name, null, LoadType.FullLoad));
        }

        /// <summary>The sequence with that id; null when there is none.</summary>
        public static Sequence GetSequenceByGuid(this IMetadataManager metadataManager, ICacheManager cacheManager, Guid guidSequence)
        {
            return cacheManager.Get(SEQUENCE_PREFIX, guidSequence.ToString(), () => metadataManager.GetById<Sequence>(guidSequence, LoadType.FullLoad));
        }

        /// <summary>The sequence with that id in the older tables; null when there is none.</summary>
        public static Sequence GetSequenceByLegacyId(this IMetadataManager metadataManager, ICacheManager cacheManager, int idSequence)
        {
            return cacheManager.Get(SEQUENCE_PREFIX, "L_" + idSequence, () => metadataManager.GetAll<Sequence>(LoadType.FullLoad).FirstOrDefault(sequence => sequence.LegacyId == idSequence));
        }

        /// <summary>
        /// Saves the sequence and drops its cached copies. Callers run it inside their change set.
        /// </summary>
        public static void SaveWithOperationalSequence(this IMetadataManager metadataManager, ICacheManager cacheManager, Sequence sequence)
        {
            metadataManager.Save(sequence);
            cacheManager.Remove(SEQUENCE_PREFIX, sequence.Id.ToString());
            cacheManager.Remove(SEQUENCE_PREFIX, "N_" + sequence.CatalogName);
            if (sequence.LegacyId.HasValue)
            {
                cacheManager.Remove(SEQUENCE_PREFIX, "L_" + sequence.LegacyId.Value);
            }
        }
    }
}
