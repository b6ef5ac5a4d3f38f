using System;

namespace Prirenor.WFES.ProcessEngine.Sequence
{
    /// <summary>
    /// Define the operations for the sequence manager
    /// </summary>
    public interface ISequenceManager
    {
        /// <summary>
        /// Get the next value of a sequence using the sequence name identifier
        /// </summary>
        /// <param name="sequenceName">The sequence name associated to the sequence</param>
        /// <returns>The sequence value</returns>
        int GetNextValue(string sequenceName);

        /// <summary>
        /// Get the next value of a sequence using the sequence id identifier
        /// </summary>
        /// <param name="idSequence">The sequence id associated to the sequence</param>
        /// <returns>The sequence value</returns>
        int GetNextValue(int idSequence);

        /// <summary>
        /// Get the next value of a sequence using the sequence guid identifier
        /// </summary>
        /// <param name="guidSequence">The sequence guid associated to the sequence</param>
        /// <returns>The sequence value</returns>
        int GetNextValue(Guid guidSequence);

        /// <summary>
        /// Initialices the sequence to its original seed value
        /// </summary>
        /// <param name="sequenceName">The name identifier of a sequence</param>
        void ResetSequenceValue(string sequenceName);
    }
}
