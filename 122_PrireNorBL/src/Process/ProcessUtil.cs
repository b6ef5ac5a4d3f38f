using PrireNor.Defs;
using PrireNor.WFES;

namespace PrireNor.BL.Process
{
    /// <summary>
    /// Hands the case access checks on to 017's <see cref="ICaseAccessServices"/>.
    /// </summary>
    public class ProcessUtil : IProcessUtil
    {
        private readonly ICaseAccessServices _caseAccessServices;

        public ProcessUtil(ICaseAccessServices caseAccessServices)
        {
            _caseAccessServices = caseAccessServices;
        }

        public bool HasAccesToInfoProccess(int idCase, ICredential credential)
        {
            return _caseAccessServices.IsAccessGranted((int?)idCase, credential);
        }

        /// <summary>
        /// The diagrams of a case are shown to whoever may see the case.
        /// </summary>
        public bool HasAccesToInfoProccessDiagrams(int idCase, ICredential credential)
        {
            return HasAccesToInfoProccess(idCase, credential);
        }
    }
}
