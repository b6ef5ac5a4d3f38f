/*
 * Changes the data type or encryption of some attributes of one entity while keeping their column
 * names. Each attribute's column is first renamed to a free temporary name, and a new column with
 * the current type is added under the original name. All rows are then loaded, and each old value
 * is decrypted if the old type was encrypted, converted if the data type changed, and encrypted if
 * the new type is. The rows are written back one at a time, and then the temporary columns are
 * dropped. _transformationInfo ties each attribute to its temporary column and is filled by the
 * first step, so the steps must run in the order InternalExecute uses. For parameter entities the
 * catalog value of each row is updated as well.
 */
using PrireNor.EntityManager.Cryptography;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;
using Prirenor.Injection;
using Prirenor.Interfaces.Entities;
using Prirenor.Metadata;
using Prirenor.Metadata.Entities.Values;
using Prirenor.Metadata.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
namespace PrireNor.EntityManager.DA
{
    internal class LocalConvertAttributeDataCommand : ILocalConvertAttributeDataCommand
    {
        private readonly IDatabaseServices _databaseServices;
        private readonly Prirenor.DA.CConfiguration _configuration;
        private readonly CEntityMD _entity;
        /// <summary>
        /// Keys are the attributes to convert; values stay null until AddNewColumnsToEntity stores
        /// each temporary column name.
        /// </summary>
        private readonly Dictionary<CAttributeMD, string> _transformationInfo = new Dictionary<CAttributeMD, string>();
        /// <summary>
        /// Rows loaded by GetsColumnDataFromDB; TransformData fills their new columns and
        /// UpdateColumnsDataInDB writes them, so both need it loaded first.
        /// </summary>
        private DataTable _dtInstances;

        private const string BaseTmpString = "TmpColumn";
        /// <summary>
        /// Never reset, so names rise across attributes: TmpColumn0, TmpColumn1, and so on,
        /// skipping any that already exist.
        /// </summary>
        private int _tmpColumnConsecutive;

        internal LocalConvertAttributeDataCommand(
            IDatabaseServices dbServices,
            Prirenor.DA.CConfiguration configuration,
            CEntityMD entity,
            IEnumerable<CAttributeMD> attributesToConvert)
        {
            _databaseServices = dbServices;
            _configuration = configuration;
            _entity = entity;

            foreach (var attribute in attributesToConvert)
            {
                // Dictionary.Add throws on a duplicate key, so the same attribute cannot be passed
                // twice.
                _transformationInfo.Add(attribute, null);
            }
        }

        public void Execute()
        {
            InternalExecute();
        }

        void InternalExecute()
        {
            var attributes = _entity.Attributes;

            using (var provider = GetDataProvider(_configuration))
            {
                // Order matters: columns are renamed and added, rows read, values transformed in
                // memory, written back, and only then the old data dropped.
                AddNewColumnsToEntity(provider);
                _dtInstances = GetsColumnDataFromDB(_configuration);
                TransformData();
                UpdateColumnsDataInDB();
                DropOldColumnsFromEntity(provider);
            }
        }

        void AddNewColumnsToEntity(Prirenor.DA.IDataProvider dataProvider)
        {
            // Keys are copied first because the loop assigns values into the same dictionary while
            // walking it.
            foreach (var oldColumnName in _transformationInfo.Keys.ToArray())
            {
                // The free name is picked before renaming; renaming frees the original name for
                // the new column added just after.
                var tempColumnName = CreateTemporalColumn(dataProvider);
                _transformationInfo[oldColumnName] = tempColumnName;
                _databaseServices.RenameColumn(dataProvider, oldColumnName.QuotedSource, tempColumnName, _entity.Source);
                CEntityDA.AddColumnToEntityTable(
                    oldColumnName.QuotedSource,
                    oldColumnName.GetDBDataType(),
                    oldColumnName.GetDBMaxLength(),
                    _entity.Source,
                    true);
            }
        }

        /// <summary>
        /// Reads through its own provider, separate from the one used for the schema changes.
        /// </summary>
        DataTable GetsColumnDataFromDB(Prirenor.DA.CConfiguration configuration)
        {
            const string tableName = "ENTITYINSTANCES";
            
            using (var provider = GetDataProvider(configuration))
            {
                // Entities with a composite surrogate key keep the surrogate key in a separate key
                // table, so that table must be joined.
                var query = _entity.SurrogateKeyType == EntityKeyType.Composite
                    ? BuildQueryForVirtualAndReplicatedEntities()
                    : BuildQueryForLocalEntities();
                using (var dataSet = new DataSet())
                {
                    // RunQuery fills the given DataSet; the single result is its first table.
                    provider.RunQuery(query, tableName, false, dataSet);
                    var dataTable = dataSet.Tables[0];
                    dataSet.Tables.Remove(dataTable); // For Data table not to be disposed with the dataSet.
                    return dataTable;
                }
            }
        }

        string BuildQueryForLocalEntities()
        {
            var formattedColumnNames = new List<string>();

            // The surrogate key comes first so UpdateColumnsDataInDB can read it by name.
            formattedColumnNames.Add(_entity.Source + "." + _entity.SurrogateKey);

            foreach (var column in _transformationInfo)
            {
                formattedColumnNames.Add(_entity.Source + "." + column.Key.QuotedSource);
                // Both the new, still empty column and the temporary column holding the old data
                // are loaded. Example: source "S", key "id", attribute "A" with TmpColumn0 gives
                // "SELECT S.id, S.A, S.TmpColumn0 FROM S".
                formattedColumnNames.Add(_entity.Source + "." + column.Value);
            }

            return string.Format("SELECT {0} FROM {1}",
                string.Join(", ", formattedColumnNames),
                _entity.Source);
        }

        string BuildQueryForVirtualAndReplicatedEntities()
        {
            var formattedColumnNames = new List<string>();
            var formattedJoinOnColumns = new List<string>();

            // Here the surrogate key is read from the key table.
            formattedColumnNames.Add(_entity.EntityKeySource + "." + _entity.SurrogateKey);

            foreach (var column in _transformationInfo)
            {
                formattedColumnNames.Add(_entity.Source + "." + column.Key.QuotedSource);
                formattedColumnNames.Add(_entity.Source + "." + column.Value);
            }

            // Key attributes are selected for CreateKeyAttributeDataArray, and each adds one
            // equality to the join, such as "S.k1 = K.k1 AND S.k2 = K.k2".
            foreach (var column in _entity.KeyAttributes)
            {
                formattedColumnNames.Add(_entity.Source + "." + column.QuotedSource);

                formattedJoinOnColumns.Add(
                    string.Format("{0}.{2} = {1}.{2}", _entity.Source, _entity.EntityKeySource, column.QuotedSource));
            }

            return string.Format("SELECT {0} FROM {1} INNER JOIN {2} ON {3}",
                string.Join(", ", formattedColumnNames),
                _entity.Source,
                _entity.EntityKeySource,
                string.Join(" AND ", formattedJoinOnColumns));
        }

        /// <summary>
        /// Works on the loaded rows only; apart from the catalog update for parameter entities,
        /// nothing reaches the database here.
        /// </summary>
        public void TransformData()
        {
            foreach (DataRow row in _dtInstances.Rows)
            {
                foreach (var pair in _transformationInfo)
                {
                    var attrib = pair.Key;
                    var oldColumnName = pair.Value;
                    var newColumnName = pair.Key.QuotedSource;
                    var decrypt = attrib.OldAttributeType.IsEncrypted;
                    var encrypt = attrib.AttributeType.IsEncrypted;

                    var value = row[oldColumnName];
                    // Null old values become DBNull in the new column and skip conversion and the
                    // catalog update.
                    if (value == null || value is DBNull)
                    {
                        row[newColumnName] = DBNull.Value;
                        continue;
                    }

                    // Decrypts using the old data type, converts, then encrypts using the new
                    // type; this order is needed because conversion works on plain values.
                    value = decrypt ? CryptographyFacade.Instance.DecryptData(attrib.OldAttributeType.DataType, row[oldColumnName]) : row[oldColumnName];
                    value = ConvertDataValue(attrib, value);
                    row[newColumnName] = encrypt ? CryptographyFacade.Instance.EncryptData(attrib.Type, value) : value;

                    updateParameterEntityOnCatalog(row, attrib, newColumnName);
                }
            }
        }

        /// <summary>
        /// Only for Parameter entities: finds the row's GUID through the columns "guid"+Source and
        /// "id"+Source, so with source "Color" the row must hold "idColor". It then replaces this
        /// attribute's field in the loaded EntityValue with the new column's value and saves it,
        /// once per attribute and row.
        /// </summary>
        private void updateParameterEntityOnCatalog(DataRow row, CAttributeMD attrib, string newColumnName)
        {
            if (_entity.Type == EntityType.Parameter) //parametrizable entity
            {
                //get the entityvalue for that row
                Guid rowIdentifier = CEntityDA.GuidByIdParameterEntity("guid" + _entity.Source, _entity.Source, "id" + _entity.Source, row["id" + _entity.Source].ToString());
                
                //obtain the entity value
                EntityValue entityValue = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<EntityValue>(rowIdentifier); 
                
                //change the required attribute value
                entityValue.Fields.Remove(attrib.GuidAttrib);
                //add re new one adding the row info        
                entityValue.Fields.Add(attrib.GuidAttrib, row[newColumnName]); 

                //save all changes         
                ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.Save(entityValue);
            }
        }

        /// <summary>
        /// Issues one UpdateEntity call per row, with only its non-null converted values; a row
        /// whose values are all null is skipped and keeps the new column null.
        /// </summary>
        void UpdateColumnsDataInDB()
        {
            var keyAttributeQuotedSources = GetKeyColumnList(_entity);

            foreach (DataRow row in _dtInstances.Rows)
            {
                // Read before the loop because every update for this row is addressed by its
                // surrogate key.
                var surrogateKeyValue = row[_entity.SurrogateKey];

                var dataToUpdate = new Dictionary<string, CAttribData>(_transformationInfo.Count);

                foreach (var pair in _transformationInfo)
                {
                    var attrib = pair.Key;
                    var oldColumnName = pair.Value;
                    var newColumnName = pair.Key.QuotedSource;

                    if (row[newColumnName] == null || row[newColumnName] == DBNull.Value)
                    {
                        continue;
                    }

                    dataToUpdate.Add(newColumnName, CreateAttribData(attrib, row[newColumnName]));
                }

                if (dataToUpdate.Count > 0)
                {
                    CEntityDA.UpdateEntity(_entity.Source, _entity.SurrogateKey, _entity.EntityKeySource,
                        keyAttributeQuotedSources, surrogateKeyValue, _entity.SurrogateKeyType,
                        CreateKeyAttributeDataArray(_entity, row), dataToUpdate, false, false, DateTime.MinValue);
                }
            }
        }

        /// <summary>
        /// Removes the temporary columns, which hold the pre-conversion data, so it must run after
        /// every row is written back.
        /// </summary>
        void DropOldColumnsFromEntity(Prirenor.DA.IDataProvider dataProvider)
        {
            foreach (var pair in _transformationInfo)
            {
                var tempColumName = pair.Value;

                CEntityDA.DeleteColumnInEntityTable(dataProvider, tempColumName, _entity.Source);
            }
        }

        /// <summary>
        /// Tries names in turn until ExistColumn reports the name free on the entity table.
        /// </summary>
        string CreateTemporalColumn(Prirenor.DA.IDataProvider dataProvider)
        {
            string result;
            do
            {
                result = BaseTmpString + _tmpColumnConsecutive++;
            } while (_databaseServices.ExistColumn(dataProvider, _entity.Source, result));
            return result;
        }

        static string[] GetKeyColumnList(CEntityMD entity)
        {
            // Keeps the order of KeyAttributes, matching CreateKeyAttributeDataArray.
            return Array.ConvertAll(entity.KeyAttributes, keyAttribute => keyAttribute.QuotedSource);
        }

        /// <summary>
        /// Converts only when the data type changes, by way of text: the value's ToString goes to
        /// Convert.ChangeType with the CLR type from CEMUtil.getType. Text the target type cannot
        /// parse makes Convert.ChangeType throw and stops the run at that row.
        /// </summary>
        static object ConvertDataValue(CAttributeMD attrib, object value)
        {
            if (attrib.OldAttributeType.DataType != attrib.AttributeType.DataType)
            {
                value = Convert.ChangeType(value.ToString(), CEMUtil.getType(attrib.AttributeType.DataType));
            }
            return value;
        }

        static CAttribData CreateAttribData(CAttributeMD oAttrib, object value)
        {
            // An encrypted non-null value must be a byte array; its length gives the size instead
            // of MaxLength.
            if (value != null &&
                value != DBNull.Value &&
                oAttrib.AttributeType.IsEncrypted)
            {
                return new CAttribData(oAttrib.ContainingEntity.Source, oAttrib.IdEntity, oAttrib.Id, value,
                    ((IInternalAttributeTypeMD)oAttrib.AttributeType).DBDataType, ((byte[])value).Length, oAttrib.Source, null);
            }
            return new CAttribData(oAttrib.ContainingEntity.Source, oAttrib.IdEntity, oAttrib.Id, value,
                ((IInternalAttributeTypeMD)oAttrib.AttributeType).DBDataType, oAttrib.MaxLength, oAttrib.Source, null);
        }

        /// <summary>
        /// Builds the key values of one row in KeyAttributes order, for UpdateEntity to locate it.
        /// </summary>
        static CAttribData[] CreateKeyAttributeDataArray(CEntityMD entity, DataRow row)
        {
            return entity.KeyAttributes
                .Select(keyAttribute => CreateAttribData(keyAttribute, row[keyAttribute.QuotedSource]))
                .ToArray();
        }

        static Prirenor.DA.IDataProvider GetDataProvider(Prirenor.DA.CConfiguration configuration)
        {
            return Prirenor.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration);
        }
    }
}
