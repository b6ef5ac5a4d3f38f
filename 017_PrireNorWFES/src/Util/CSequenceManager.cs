using PrireNor.WFES.DA;
using Prirenor.WFES.ProcessEngine.Sequence;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Util
{
    /// <summary>
    /// This class provides support to manage sequences.
    /// </summary>
    public class CSequenceManager
    {

        /// <summary>
        /// Holds no state; both members are static.
        /// </summary>
        public CSequenceManager()
        {

        }
        #region Methods

        /// <summary>
        /// Gets the next number sequence.
        /// </summary>
        /// <param name="sSequenceName">Name of the sequence.</param>
        public static int GetNextValue(string sSequenceName)
        {
            // Each call consumes a value from the named sequence, so calling just to peek skips a
            // number.
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<ISequenceManager>.Service.GetNextValue(sSequenceName);
        }

        /// <summary>
        /// Gets the next number sequence.
        /// </summary>
        /// <param name="idSequence">Id of the sequence.</param>
        public static int GetNextValue(int idSequence)
        {
            // Same as the name overload, but selects the sequence by id.
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<ISequenceManager>.Service.GetNextValue(idSequence);
        }

        #endregion
    }
}
