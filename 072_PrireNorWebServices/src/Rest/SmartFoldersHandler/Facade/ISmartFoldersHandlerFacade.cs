/*
 * Manages user smart folders, custom folders and simple smart folders. The simple-folder writes
 * and DeleteCaseFromFolder take no credential. Save and update of a simple folder receive raw JSON
 * text.
 */
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.ValueObject;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Facade
{
    public interface ISmartFoldersHandlerFacade
    {
        List<SmartFolderVO> GetUserSmartFolders(ICredential credential);

        SmartFoldersRemoveResult RemoveSmartFolder(ICredential credential, int idSmartFolder, int idUser);

        List<SmartFolderVO> GetUserFolders(ICredential credential, int idFolder);

        List<SmartFolderVO> GetFoldersByCase(ICredential credential, int idCase, int idFolder);

        /// <summary>
        /// One member serves both save and update. It takes the folder id, the parent folder id and
        /// the name, and reports the result as a bool.
        /// </summary>
        bool SaveUpdateCustomFolder(ICredential credential, int idFolder, int idParentFolder, string Name);

        bool DeleteCaseFromFolder(int idFolder, int idCase);

        List<Prirenor.BusinessEntities.SmartFolders.SmartFolderDefinition> GetSimpleSmartFolder(ICredential credential);

        /// <summary>
        /// The folder arrives as a JSON string that the implementation must parse. The interface
        /// returns only a bool.
        /// </summary>
        bool SaveSimpleFolder(string json);

        bool UpdateSimpleFolder(string json);

        bool DeleteSimpleFolder(int idSimpleSmartFolder);
    }
}
