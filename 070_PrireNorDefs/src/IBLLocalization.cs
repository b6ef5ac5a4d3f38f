using System;
using System.Collections;
using System.Data;
using Prirenor.Metadata;

namespace PrireNor.Defs
{
	/// <summary>
	/// Disposable; callers should release each instance when they are done with it.
	/// </summary>
	public interface IBLLocalization : IDisposable
	{
		#region Customized Localization Methods
		/// <summary>
		/// This method update or insert a new customized localization node for the current culture
		/// It expects a string with a valid xml document to merge
		/// </summary>
		/// <param name="sXmlDocument">string containing the xml to merge</param>
		void UpdateCustomizedLocalizationFile(string sXmlDocument);

		#endregion
        /// <summary>
        /// Translates a rule/field column from table to the given culture
        /// </summary>		
        /// <param name="dtNeutralTable">Neutral data table to localize</param>
        /// <param name="eMDType">Entity type</param>
        /// <param name="alLocalizedColumns">Localized columns (Display/Order attrib)</param>
        /// <param name="sColumnIdName">Id Column Name</param>
        /// <returns>A data table with the localized data</returns>
        DataTable LocalizeDataTable(DataTable dtNeutralTable, eMetadataType eMDType, ArrayList alLocalizedColumns, string sColumnIdName);

        /// <summary>
        /// Returns null when no metadata type applies to the entity.
        /// </summary>
        int? GetMetadataTypeFromEntity(int idEntity);
    }
}
