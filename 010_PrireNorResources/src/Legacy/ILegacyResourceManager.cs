/*
 * Contract for the older localization path. It returns localized strings for metadata fields and
 * entity attributes, and localizes DataTables column by column using an id column. The entity
 * variants take a callback that receives a GUID and two strings and returns the text. The
 * non-entity table methods default bCopyDataTable to true, while the entity one requires it.
 */
using System;
using System.Collections;
using System.Data;
using PrireNor.Defs;
using LanguageExt;

namespace PrireNor.Resources.Legacy
{
    internal interface ILegacyResourceManager
    {
        string GetStringMetadata(eMetadataType mdType, string fieldname, long idField, string sDefaultValue);

        string GetStringEntity(
            int attribId,
            Option<object> instanceId,
            string sDefaultValue,
            Func<Guid, string, string, string> resourceFunc);

        DataTable LocalizeDataTable(DataTable dtNeutralTable, eMetadataType eMDType, ArrayList alLocalizedColumns, string sColumnIdName, bool bCopyDataTable = true);

        DataTable LocalizeDataTableColumn(DataTable dtNeutralTable, eMetadataType eMDType, string sMetaDataColumnName, string sColumnIdName, string sColumnName, bool bCopyDataTable = true);

        DataTable LocalizeEntityDataTable(
            DataTable dtNeutralTable,
            Hashtable htLocalizedColumns,
            string sColumnIdName,
            bool bCopyDataTable,
            Func<Guid, string, string, string> resourceFunc);
    }
}
