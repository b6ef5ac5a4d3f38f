/*
 * Exposes ISequenceManager through GlobalLazyComponentForLegacyCode, with nothing added.
 */
using Prirenor.WFES.ProcessEngine.Sequence;
using Prirenor.Injection.ServiceLocator;

namespace  Prirenor.WFES.ProcessEngine.Sequence
{
    public class SequenceManagerServiceLocator
        : GlobalLazyComponentForLegacyCode<ISequenceManager>
    {
    }
}
