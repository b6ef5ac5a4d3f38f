/*
 * Declares collaboration rules for ad hoc processes, most members taking the credential and the
 * process they apply to. Boolean queries answer ownership and report and update rights, while
 * ValidateAction returns nothing and takes the LiveProcessAction to check. The remaining members
 * get, create, save or drop a collaboration; one lookup is keyed only by process id, and the two
 * OrDefault overloads differ by whether a credential is passed.
 */
using PrireNor.Defs;
using Prirenor.Metadata.Process.AdHoc;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    public interface ILiveProcessCollaborationService
    {
        bool IsOwner(ICredential credential, AdhocProcess process);
        bool IsAllowedToGenerateReports(ICredential credential, AdhocProcess process);
        bool CanUpdateProcess(ICredential credential, AdhocProcess process);
        bool IsOwnerOrAdmon(ICredential credential, AdhocProcess process);
        void ValidateAction(ICredential credential, AdhocProcess process, LiveProcessAction action);
        AdhocCollaboration GetNewCollaboration(AdhocProcess process);
        AdhocCollaboration GetCollaboration(System.Guid processId);

        AdhocCollaboration GetCollaborationOrDefault(ICredential credential, AdhocProcess process);
        AdhocCollaboration GetCollaborationOrDefault(AdhocProcess process);
        void SaveCollaboration(ICredential credential, AdhocProcess process, AdhocCollaboration collaboration);
        void SaveColaboratorsReports(ICredential credential, AdhocProcess process, AdhocCollaborationGuid collaborationGuid);
        void DropProcessCollaborator(ICredential credential, AdhocProcess process);
    }
}
