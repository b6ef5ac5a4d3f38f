/*
 * Work portal business logic covering data dictionary and internal data lookups, saved queries,
 * and custom and smart folders of cases. Queries and folders are passed as object.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.Defs
{
    /// <summary>
    /// Interface to define all logic related to work portal
    /// </summary>
    public interface IBLWorkPortal : System.IDisposable
    {

		string GetUserFieldCode(int idUserField);		
		ArrayList GetWPDataDictionary();
		object GetWPDataDictionary(Guid idDataDictionary);
		Hashtable GetWPInternalData(string sInternal, int idApplication);
        /// <summary>
        /// Takes the same arguments as GetWPInternalData but returns int, Guid and string tuples
        /// instead of a Hashtable.
        /// </summary>
        List<Tuple<int, Guid, string>> GetInternalData(string sInternal, int idApplication);
        void SaveWPQuery(object oWPQuery);
		void SaveWPFolder(object oWPFolder);
		object GetWPQuery(int idWPQuery);
		void UseAsNewQuery(object oWPQuery);
		object GetWPFolderInfo(int idWPFolder);
		object UpdateQPQueryString(object oWPQuery);
		ArrayList GetWPQueries(int idUser);
		ArrayList GetWPFolders(int idUser);
		ArrayList GetWPFoldersByCase(int idCase);
		ArrayList GetWPFolderCases(int idWPFolder);
		/// <summary>
		/// Adding a case reports an EAddFolderStatus, while the delete methods return bool.
		/// </summary>
		EAddFolderStatus AddWPFolderCase(int idCustomFolder, int idCase);
		bool DeleteWPFolderCase(int idCustomFolder, int idCase);
		bool DeleteWPCustomFolder(int idCustomFolder);
		bool DeleteWPSmartFolder(int idSmartFolder, int idUser);
	}
}
