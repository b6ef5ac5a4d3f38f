using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using PrireNor.Defs;
using PrireNor.EntityManager.Cryptography;
using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Converts the chosen attributes of one entity between encrypted and plain form by renaming
    /// each column aside, recreating it with the new type, rewriting every row and dropping the
    /// renamed copies.
    /// </summary>
    internal class BatchConvertAttributeDataCommand: IBatchConvertAttributeDataCommand
    {
        private static string BaseTmpString = "TmpColumn";

        /// <summary>
        /// Maps each attribute to its temporary column name; values stay null until
        /// AddNewColumnsToEntity fills them, so the later steps need it to have run first.
        /// </summary>
        protected Dictionary<CAttributeMD, string> _transformationInfo = new Dictionary<CAttributeMD, string>();

        private IDatabaseServices _databaseServices;

        protected CEntityMD _entity;
        protected DataTable _columnInfo;

        protected DataTable _dtInstances;

        /// <summary>
        /// Not read anywhere here; every row is read and updated in one pass.
        /// </summary>
        protected int _batchSize = 1000;

        private int tmpColumnConsecutive = 0;

        private Prirenor.DA.CConfiguration _configuration;

        internal BatchConvertAttributeDataCommand(IDatabaseServices dbServices, Prirenor.DA.CConfiguration configuration, CEntityMD entity, IEnumerable<CAttributeMD> attributesToConvert)
        {
            _databaseServices = dbServices;
            _configuration = configuration;
            _entity = entity;

            foreach (var attributeToTransform in attributesToConvert)
            {
                // Add throws on a duplicate attribute, so each attribute can be converted only
                // once per command.
                _transformationInfo.Add(attributeToTransform, null);
            }
        }

        /// <summary>
        /// Perform a batch convertion operation
        /// </summary>
        public void Execute()
        {
            IDataProvider provider = UtilServer.CreateDataProvider(_configuration);

            // Commits or rolls back only a transaction it began itself; when already inside a
            // caller's transaction, that caller decides the outcome.
            bool startedTransaction = !(provider.InTransaction);
            if(startedTransaction) provider.BeginTransaction();

            try
            {
                // The order matters: the original column must be renamed aside before it is
                // recreated, read and rewritten, and the temporary copy can be dropped only after
                // the update.
                AddNewColumnsToEntity();

                GetsColumnDataFromDB();

                TransformData();

                UpdateColumnsDataInDB();

                DropOldColumnsFromEntity();

                if (startedTransaction) provider.Commit();
            }
            catch(Exception)
            {
                // The true flag is passed to Rollback before rethrowing, so the caller still sees
                // the original exception.
                if (startedTransaction) provider.Rollback(true);
                throw;
            }
        }

        /// <summary>
        /// Step 1: Addes the new columns required to make the changes
        /// </summary>
        private void AddNewColumnsToEntity()
        {
            IDataProvider provider = UtilServer.CreateDataProvider(_configuration);

            // get adequate name and build new columns
            foreach (var attributeAndTempName in _transformationInfo.Keys.ToArray())
            {
                string tmpTargetColumn = CreateTemporalColumn();
                _transformationInfo[attributeAndTempName] = tmpTargetColumn;

                // After the rename the old values live under the temporary name, and the real name
                // is free to be recreated with the type the attribute now needs.
                _databaseServices.RenameColumn(provider, attributeAndTempName.QuotedSource, tmpTargetColumn, _entity.Source);

                // Builds the new source columns using the new datatype
                CEntityDA.AddColumnToEntityTable(attributeAndTempName.QuotedSource, attributeAndTempName.GetDBDataType(), attributeAndTempName.GetDBMaxLength(), _entity.Source, true);
            }
        }

        /// <summary>
        /// Step 2: Gets data to transform
        /// </summary>
        private void GetsColumnDataFromDB()
        {
            GetKeyColumnList();

            // Reads every column with no filter, order or cache, so the table holds both the
            // temporary column with the old values and the empty recreated column.
            _dtInstances = ((PublicBusinessKey)Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).EntityDAFacade.GetEntityInstancesTableInt(
                _entity,
                "*",
                String.Empty,                   // No state filter
                "",
                String.Empty,                   // No order
                String.Empty,                   // No select distinct
                String.Empty,                   // No case insensitive filter
                false,                          // No secondary cache
                false,
                null,                           // No date range
                null,
                null,                           // No process filter
                0,                              // No process trace
                false);                         // no cache classes
        }

        /// <summary>
        /// Step 3: Transforms data to be stored
        /// </summary>
        public void TransformData()
        {
            // Each value is read from the temporary column and the converted result is written
            // into the recreated real column in the in-memory table only; nothing reaches the
            // database until step 4.
            foreach (DataRow row in _dtInstances.Rows)
            {
                foreach (var attributeTransInfo in _transformationInfo)
                {
                    CAttributeMD attribute = attributeTransInfo.Key;
                    string tmpTargetColumn = attributeTransInfo.Value;

                    string realColumnSource = attributeTransInfo.Key.QuotedSource;
                    Prirenor.DA.Defs.EDataType targetType = attribute.Type;
                    bool encrypt = attribute.AttributeType.IsEncrypted;

                    // Chooses the direction from the attribute's current metadata: encrypted
                    // attributes get their old plain values encrypted, all others get their old
                    // values decrypted.
                    object originalData = row[tmpTargetColumn];

                    if (encrypt)
                    {
                        row[realColumnSource] = CryptographyFacade.Instance.EncryptData(targetType, originalData);
                    }
                    else
                    {
                        row[realColumnSource] = CryptographyFacade.Instance.DecryptData(targetType, originalData);
                    }
                }
            }
        }

        /// <summary>
        /// Step 4: Updates the information int the columns
        /// </summary>
        private void UpdateColumnsDataInDB()
        {
            // Get all key attributes column sources
            string[] keyAttributesSources = Array.ConvertAll<CAttributeMD, string>(_entity.KeyAttributes, delegate(CAttributeMD keyAttribute)
            {
                return keyAttribute.QuotedSource;
            });
            

            // One UpdateEntity call per row, matched by surrogate key, writing only the converted
            // columns.
            foreach (DataRow oRow in _dtInstances.Rows)
            {
                // create the entity keys using key attributes
                object surrogateKeyValue = oRow[_entity.SurrogateKey];

                //Create list of sources and values to be placed on the entity
                var realAttributeData = new Dictionary<string, CAttribData>(_transformationInfo.Count);
                foreach (var attributeTransInfo in _transformationInfo)
                {
                    CAttributeMD attribute = attributeTransInfo.Key;
                    string tmpTargetColumn = attributeTransInfo.Value;

                    string realColumnSource = attributeTransInfo.Key.QuotedSource;
                    // The value passed is the converted one from the recreated column, not the
                    // original from the temporary column.
                    realAttributeData.Add(realColumnSource, CreateAttribData(attribute, oRow[realColumnSource]));
                }

                // Call the entity update
                CEntityDA.UpdateEntity(
                    _entity.Source,                     // XPath
                    _entity.SurrogateKey,               // key source
                    _entity.EntityKeySource,            // basic key source
                    keyAttributesSources,               // the business key elements source
                    surrogateKeyValue,                  // surrogate key value
                    _entity.SurrogateKeyType,           // surrogate key type
                    null,                               // required fields not updated
                    realAttributeData,                  // all edited fields
                    false,                              // no update of security fields
                    false,                              // not a new instance
                    DateTime.MinValue
                );
              }
        }

        /// <summary>
        /// Step 5: Drop all no longer required columns
        /// </summary>
        private void DropOldColumnsFromEntity()
        {
            IDataProvider provider = UtilServer.CreateDataProvider(_configuration);

            // drop the temporal columns
            foreach (var attributeAndTempName in _transformationInfo)
            {
                var attribute = attributeAndTempName.Key;
                var tmpTargetColumn = attributeAndTempName.Value;

                // Removes only the temporary columns; the recreated columns keep the converted
                // data.
                CEntityDA.DeleteColumnInEntityTable(provider, tmpTargetColumn, _entity.Source);
            }
        }


        /// <summary>
        /// Creates a new temporal columns
        /// </summary>
        /// <returns></returns>
        private string CreateTemporalColumn()
        {
            IDataProvider provider = UtilServer.CreateDataProvider(_configuration);

            string tmpTargetColumn = null;
            do
            {
                // Tries TmpColumn0, TmpColumn1 and so on until a name is found that is not yet
                // used on the table. The counter is shared across attributes, so two attributes
                // never get the same name even before the first rename happens.
                tmpTargetColumn = BaseTmpString + (tmpColumnConsecutive++);
            } while (_databaseServices.ExistColumn(provider, _entity.Source, tmpTargetColumn));
            return tmpTargetColumn;
        }

        /// <summary>
        /// Extract the list of columns from the _dtInstances
        /// </summary>
        /// <returns></returns>
        private List<string> GetKeyColumnList()
        {
            // Only builds and returns the quoted key sources; the single caller discards the
            // result.
            List<string> lstSources = new List<CAttributeMD>(_entity.KeyAttributes).ConvertAll(delegate(CAttributeMD attribute)
            {
                return attribute.QuotedSource;
            });

            return lstSources;
        }

        /// <summary>
        /// Create attribute data
        /// </summary>
        /// <param name="oAttrib">attribute</param>
        /// <param name="value">value</param>
        /// <returns></returns>
        private static CAttribData CreateAttribData(CAttributeMD oAttrib, object value)
        {
            // Encrypted non-null values are byte arrays, so their actual byte count is used as the
            // length. Null, DBNull and plain values use the attribute's declared MaxLength.
            if (value != null && value != DBNull.Value && oAttrib.AttributeType.IsEncrypted)
            {
                return new CAttribData(oAttrib.ContainingEntity.Source, oAttrib.IdEntity, oAttrib.Id, value, ((IInternalAttributeTypeMD)oAttrib.AttributeType).DBDataType, ((byte[])value).Length, oAttrib.Source, null);

            }
            return new CAttribData(oAttrib.ContainingEntity.Source, oAttrib.IdEntity, oAttrib.Id, value, ((IInternalAttributeTypeMD)oAttrib.AttributeType).DBDataType, oAttrib.MaxLength, oAttrib.Source, null);
        }
    }
}
