/*
 * Replaces display values in DataTables and single strings with localized text. Entity
 * localization turns an integer attribute id into a Guid through the Guid utility service and
 * loads that attribute from the metadata manager. It then finds the entity value under the
 * attribute's parent whose integer id matches the row, and hands that instance Guid, the
 * attribute's display name and the neutral text to a resource function the caller supplies.
 * Metadata localization goes through GetStringMetadata, which returns its default unchanged, so
 * the metadata table methods set each targeted cell to its own text. Rows marked Deleted are
 * skipped by every table method.
 */
using System;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Values;
using Prirenor.Metadata.Interfaces;
using LanguageExt;
using static LanguageExt.Prelude;
using Attrib = Prirenor.Metadata.Entities.Attrib;
using Entity = Prirenor.Metadata.Entities.Entity;

namespace PrireNor.Resources.Legacy
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    internal class LegacyResourceManager : ILegacyResourceManager
    {
        #region Private Fields

        private readonly IMetadataManager _metadataManager;
        private readonly Interfaces.IGuidUtilService _guidUtilService;

        #endregion

        #region Constructors

        public LegacyResourceManager(IMetadataManager metadataManager, Interfaces.IGuidUtilService guidUtilService)
        {
            _metadataManager = metadataManager;
            _guidUtilService = guidUtilService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns sDefaultValue for every input; mdType, fieldname and idField do not affect the
        /// result.
        /// </summary>
        public string GetStringMetadata(eMetadataType mdType, string fieldname, long idField, string sDefaultValue)
        {
            return sDefaultValue;
        }

        public string GetStringEntity(int attribId, Option<Object> instanceId, string sDefaultValue,
            Func<Guid, string, string, string> resourceFunc)
        {
            // Starts as the neutral text and is overwritten only in the innermost lambda, so any
            // failed step (no instance id, no attribute Guid, no attribute, no matching entity
            // value) leaves sDefaultValue as the result.
            var localizedValue = sDefaultValue;
            instanceId.IfSome(id =>
                _guidUtilService.GetAttributeGuidById(attribId)
                    .IfSome(attribGuid => {
                        // Optional turns a null lookup into None, so a missing attribute ends the
                        // chain rather than throwing.
                        var attrib = Optional(_metadataManager.GetById<Attrib>(attribGuid));

                        return attrib.IfSome(foundAttrib =>
                            FindInstanceGuidById(id, foundAttrib.ParentId).IfSome(instanceGuid => {
                                localizedValue = resourceFunc(instanceGuid, foundAttrib.DisplayName, sDefaultValue);
                            }));
                    }));
            return localizedValue;
        }

        public DataTable LocalizeDataTable(DataTable dtNeutralTable, eMetadataType eMDType,
            System.Collections.ArrayList alLocalizedColumns, string sColumnIdName, bool bCopyDataTable = true)
        {
            // With bCopyDataTable false the caller's table is changed in place and also returned.
            DataTable dt = (bCopyDataTable ? dtNeutralTable.Copy() : dtNeutralTable);

            foreach (string s in alLocalizedColumns)
            {
                // A column name missing from the table throws CResourceException, and columns
                // earlier in the list may already have been rewritten in dt by then.
                if (dt.Columns.Contains(s))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        if (row.RowState == DataRowState.Deleted) continue;
                        // The id cell must convert to Int32; because GetStringMetadata echoes its
                        // default, each cell is set to its own ToString() text.
                        row[s] = GetStringMetadata(eMDType, s, Convert.ToInt32(row[sColumnIdName]), row[s].ToString());
                    }
                }
                else
                    throw new CResourceException(
                        BaseApplicationException.ENumberError.LocalizedAttributeDoesntExist,
                        string.Format("Localized attribute '{0}' does not exist.", s));
            }
            return dt;
        }

        public DataTable LocalizeDataTableColumn(DataTable dtNeutralTable, eMetadataType eMDType,
            string sMetaDataColumnName, string sColumnIdName, string sColumnName, bool bCopyDataTable = true)
        {
            DataTable dt = (bCopyDataTable ? dtNeutralTable.Copy() : dtNeutralTable);

            // Unlike LocalizeDataTable, a missing sColumnName is not an error and the table comes
            // back unchanged; the metadata field name and the target column are separate
            // parameters here.
            if (dt.Columns.Contains(sColumnName))
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        row[sColumnName] = GetStringMetadata(eMDType, sMetaDataColumnName,
                            Convert.ToInt32(row[sColumnIdName]), row[sColumnName].ToString());
                    }
                }
            }
            return dt;
        }


        public DataTable LocalizeEntityDataTable(DataTable dtNeutralTable,
                                                    System.Collections.Hashtable htLocalizedColumns,
                                                    string sColumnIdName, bool bCopyDataTable,
                                                    Func<Guid, string, string, string> resourceFunc)
        {
            // copy data table - preserve the original untranslated
            dtNeutralTable = dtNeutralTable.Copy();

            //Translate
            foreach (object iColumnIdAttribGuid in htLocalizedColumns.Keys)
            {
                // Each hashtable key must convert to an Int32 attribute id, and its value is the
                // name of the column to localize.
                int attributeId = Convert.ToInt32(iColumnIdAttribGuid);
                string columnName = (string)htLocalizedColumns[iColumnIdAttribGuid];

                // Localize all values for selected columns                   
                foreach (DataRow row in dtNeutralTable.Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    //Check if the value is not empty or null and is not a date
                    if (row[columnName] != DBNull.Value &&
                        row[columnName] != null &&
                        row[columnName].GetType() != typeof(DateTime))
                    {
                        // The Int32 row id is wrapped as Some, so a lookup is always attempted;
                        // when it finds nothing the cell still receives its own ToString() text.
                        row[columnName] = GetStringEntity(attributeId, Convert.ToInt32(row[sColumnIdName]),
                                                            row[columnName].ToString(), resourceFunc);
                    }
                }
            }
            return dtNeutralTable;
        }


        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns None when instanceId's text does not parse as an Int32, such as "abc", or when
        /// no entity value under parentId has that IdEntityValue; if several match, the first one's
        /// Id is used.
        /// </summary>
        private Option<Guid> FindInstanceGuidById(Object instanceId, Guid? parentId)
        {
            int tmpIdField;
            if (Int32.TryParse(instanceId.ToString(), out tmpIdField))
            {
                var instance = _metadataManager.GetByParentId<EntityValue>(parentId).Where(x => x.IdEntityValue == tmpIdField).FirstOrDefault();
                return Optional(instance?.Id);
            }
            return None;
        }

        #endregion
    }
}
