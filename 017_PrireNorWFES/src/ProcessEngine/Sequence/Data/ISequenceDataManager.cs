using System;

namespace Prirenor.WFES.ProcessEngine.Sequence.Data
{
    /// <summary>
    /// Define the operations for the sequence data manager
    /// </summary>
    public interface ISequenceDataManager
    {
        /// <summary>
        /// Returns the next value of the sequence, using the seed and increment passed in.
        /// </summary>
        int LoadNextSequenceValue(Guid guidSequence, int sequenceSeed, int sequenceIncrement);

        /// <summary>
        /// Resets the sequence with the given guid.
        /// </summary>
        void ResetSequenceValue(Guid guidSequence);
    }
}
