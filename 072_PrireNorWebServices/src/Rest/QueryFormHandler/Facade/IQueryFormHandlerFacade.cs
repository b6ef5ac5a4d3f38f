/*
 * Declares stored query form operations: listing for a credential or a user GUID, moving queries
 * from one owner to another, deleting, and saving.
 */
using System;
using System.Collections.Generic;

using Prirenor.BusinessEntities.Forms;
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.QueryFormHandler.Facade
{
    public interface IQueryFormHandlerFacade
    {
        List<StoredQueryForm> GetAndSortAllStoredQueryForms(ICredential credential);

        List<StoredQueryForm> GetQueriesByUser(Guid idUser);

        object TransferStoredQueriesFromOwner(Guid guidUserSource, Guid guidUserTarget, ICredential credential);

        bool DeleteStoredQueryForm(ICredential credential, int idStoredQueryForm);

        /// <summary>
        /// Saving takes the definition, users and groups as strings and returns an int.
        /// </summary>
        int SaveStoredQueryForm(ICredential credential, int id, Guid guid, string definition, string users, string groups);
    }
}
