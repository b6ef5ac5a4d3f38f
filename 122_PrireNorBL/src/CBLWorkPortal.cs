/*
 * Passes work portal queries, folders, data dictionary and internal data requests to one
 * CWorkPortalQueryManager, which each facade instance creates and keeps for all its calls. Only
 * GetUserFieldCode goes to a new CUserSettingsDA instead. Parameters typed as object are cast to
 * the transfer object types, so any other type throws InvalidCastException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.WorkPortal;
using PrireNor.WorkPortal.DA;
using PrireNor.WorkPortal.ValueObject;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the work portal queries and folders: hands each call on to 078's
    /// <see cref="CWorkPortalQueryManager"/>.
    /// </summary>
    public class CBLWorkPortal : IBLWorkPortal
    {
        /// <summary>
        /// Created with the facade and shared by every call on this instance. Dispose does not
        /// release it.
        /// </summary>
        private readonly CWorkPortalQueryManager _queryManager = new CWorkPortalQueryManager();

        public string GetUserFieldCode(int idUserField)
        {
            // A new CUserSettingsDA is made for every call.
            return new CUserSettingsDA().GetUserFieldCode(idUserField);
        }

        public ArrayList GetWPDataDictionary()
        {
            return _queryManager.GetWPDataDictionary();
        }

        public object GetWPDataDictionary(Guid idDataDictionary)
        {
            // The Guid overload returns a single dictionary as object, while the parameterless one
            // returns the whole list.
            return _queryManager.GetWPDataDictionary(idDataDictionary);
        }

        public Hashtable GetWPInternalData(string sInternal, int idApplication)
        {
            // Internal data comes back as a Hashtable here, and from GetInternalData below as a
            // list of int, Guid and string triples.
            return _queryManager.GetInternalData(sInternal, idApplication);
        }

        public List<Tuple<int, Guid, string>> GetInternalData(string sInternal, int idApplication)
        {
            return _queryManager.GetGuidInternalData(sInternal, idApplication);
        }

        public void SaveWPQuery(object oWPQuery)
        {
            // The cast runs before the manager is reached, so a wrong object type fails here.
            _queryManager.SaveWPQuery((WPQueryTO)oWPQuery);
        }

        public void SaveWPFolder(object oWPFolder)
        {
            _queryManager.SaveWPFolder((WPFolderTO)oWPFolder);
        }

        public object GetWPQuery(int idWPQuery)
        {
            return _queryManager.GetWPQuery(idWPQuery);
        }

        public void UseAsNewQuery(object oWPQuery)
        {
            _queryManager.UseAsNewQuery((WPQueryTO)oWPQuery);
        }

        public object GetWPFolderInfo(int idWPFolder)
        {
            return _queryManager.GetWPFolderInfo(idWPFolder);
        }

        public object UpdateQPQueryString(object oWPQuery)
        {
            WPQueryTO query = (WPQueryTO)oWPQuery;
            // The manager works on the query object itself, and that same instance is returned to
            // the caller.
            _queryManager.UpdateQPQueryString(query);
            return query;
        }

        public ArrayList GetWPQueries(int idUser)
        {
            return _queryManager.GetWPQueries(idUser);
        }

        public ArrayList GetWPFolders(int idUser)
        {
            return _queryManager.GetWPFolders(idUser);
        }

        public ArrayList GetWPFoldersByCase(int idCase)
        {
            return _queryManager.GetWPFoldersByCase(idCase);
        }

        public ArrayList GetWPFolderCases(int idWPFolder)
        {
            return _queryManager.GetWPFolderCases(idWPFolder);
        }

        public EAddFolderStatus AddWPFolderCase(int idCustomFolder, int idCase)
        {
            return _queryManager.AddWPFolderCase(idCustomFolder, idCase);
        }

        public bool DeleteWPFolderCase(int idCustomFolder, int idCase)
        {
            return _queryManager.DeleteWPFolderCase(idCustomFolder, idCase);
        }

        public bool DeleteWPCustomFolder(int idCustomFolder)
        {
            return _queryManager.DeleteWPCustomFolder(idCustomFolder);
        }

        public bool DeleteWPSmartFolder(int idSmartFolder, int idUser)
        {
            // A smart folder is deleted by its id; 078 takes no user for it.
            return _queryManager.DeleteWPSmartFolder(idSmartFolder);
        }

        public void Dispose()
        {
        }
    }
}
