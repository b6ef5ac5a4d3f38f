using PrireNor.Defs;

namespace PrireNor.BL.Process
{
    /// <summary>
    /// Checks of a user's access to the information of a case.
    /// </summary>
    public interface IProcessUtil
    {
        bool HasAccesToInfoProccess(int idCase, ICredential credential);

        bool HasAccesToInfoProccessDiagrams(int idCase, ICredential credential);
    }
}
