/*
 * Names the actions handed to ValidateAction for checking; members take implicit values from zero,
 * so reordering them renumbers them.
 */
namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    public enum LiveProcessAction
    {
        DisableProcess,
        UpdateProcess,
        UpdateAuthorization,
        UpdateCollaboration,
        DropCollaborator,
        CopyProcess,
        DeleteProcess,
        VersionProcess,
        ReturnToDraft,
        PromoteToPilot,
        PromoteToPublished,
        UpdateObjectsRelatedToTheDiagram
    }
}
