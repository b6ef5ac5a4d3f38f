/*
 * Lists eight smart folder handler actions. They cover user and per-case custom folders, removing
 * a case from a folder, and saving, reading, updating and deleting simple smart folders.
 */
namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Controller
{
    public enum SmartFoldersHandlerActions
    {
        getUserFolder,
        getUserFolderByCase,
        CreateUpdateFolder,
        DeleteCaseFromFolder,
        SaveSimpleSmartFolder,
        GetSimpleSmartFolder,
        UpdateSimpleSmartFolder,
        DeleteSimpleSmartFolder
    }
}
