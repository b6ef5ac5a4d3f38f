using System;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.WFES.ProcessEngine.Sequence.Data;

namespace Prirenor.WFES.ProcessEngine.Sequence
{
    /// <summary>
    /// Registered as a singleton, so all callers share one instance and one set of injected
    /// managers.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SequenceManager : ISequenceManager
    {
        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;
        private readonly ISequenceDataManager _sequenceDataManager;

        /// <summary>
        /// Constructor: Inject the cache, sequence data and metadata managers
        /// </summary>
        public SequenceManager(ICacheManager cacheManager, ISequenceDataManager sequenceDataManager, IMetadataManager metadataManager)
        {
            _sequenceDataManager = sequenceDataManager;
            _cacheManager = cacheManager;
            _metadataManager = metadataManager;
        }

        /// <summary>
        /// Gets the sequence criteria from metadata using the provided sequence name and applies it
        /// to calculate the new sequence value
        /// </summary>
        /// <param name="sequenceName"></param>
        /// <returns></returns>
        public int GetNextValue(string sequenceName)
        {
            // Gets sequence properties by name
            var sequence = _metadataManager.GetSequenceByName(_cacheManager, sequenceName);

            // The first call for a sequence returns its seed; each later call returns the stored
            // value plus the increment. With seed 100 and increment 5, the values run 100, 105,
            // 110.
            return _sequenceDataManager.LoadNextSequenceValue(sequence.Id.Value, sequence.Seed, sequence.Increment);
        }

        /// <summary>
        /// Same as the name overload, but the sequence is found by its legacy integer id.
        /// </summary>
        public int GetNextValue(int idSequence)
        {
            // Gets sequence properties by legacy id
            var sequence = _metadataManager.GetSequenceByLegacyId(_cacheManager, idSequence);

            return _sequenceDataManager.LoadNextSequenceValue(sequence.Id.Value, sequence.Seed, sequence.Increment);
        }

        /// <summary>
        /// Same as the name overload, but the sequence is found by its guid.
        /// </summary>
        public int GetNextValue(Guid guidSequence)
        {
            // Gets sequence properties by guid
            var sequence = _metadataManager.GetSequenceByGuid(_cacheManager, guidSequence);

            return _sequenceDataManager.LoadNextSequenceValue(sequence.Id.Value, sequence.Seed, sequence.Increment);
        }

        /// <summary>
        /// Resets the sequence value by name
        /// </summary>
        /// <param name="sequenceName"></param>
        public void ResetSequenceValue(string sequenceName)
        {
            // Get the guid from the sequence
            var sequence = _metadataManager.GetSequenceByName(_cacheManager, sequenceName);

            // Reset the value
            _sequenceDataManager.ResetSequenceValue(sequence.Id.Value);
        }
    }
}
