/*
 * Loads the sensors for a credential, returning them as a string.
 */
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    public interface ISensorManager
    {
        string Load(ICredential credential);
    }
}
