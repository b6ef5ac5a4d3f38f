/*
 * Imports spreadsheet rows into an entity in two passes over the same EntityData.
 * TransformationAndValidate converts cell text in place: dates become server-time DateTime values,
 * user names become user ids, and related-entity text becomes surrogate keys. Only when that
 * conversion yields no errors does it check types, lengths and the mandatory Disabled flag,
 * returning messages instead of throwing. SaveData then drops unchanged rows and creates or
 * updates each remaining row through the entity-update service. It reports progress to the
 * per-entity log and to the stored operation record, and on any failure it cancels the operation,
 * logs the cause and throws CResourceException.
 */
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.BL;
using PrireNor.Configuration;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entity;
using PrireNor.EntityManager.Entity.BusinessKey;
using PrireNor.EntityManager.EntityUpdateExcel;
using PrireNor.Organization;
using PrireNor.Resources;
using PrireNor.Web.Interfaces.Entities.Model.Excel;
using PrireNor.Web.Interfaces.Operations;
using PrireNor.Web.Interfaces.Operations.Model;
using PrireNor.Web.Services.Rest.EntityUpdateExcel;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Model;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Util;
using PrireNor.Web.Services.Rest.EntityUpdateExcelHandler.Log;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Services;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Facade
{
    /// <summary>
    /// Registered as the default implementation of its interface with a transient lifetime scope,
    /// so no resolved instance is shared between resolutions; the class keeps no mutable state of
    /// its own anyway.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class EntityUpdateSetDataHandlerFacede : IEntityUpdateSetDataHandlerFacede
    {
        /// <summary>
        /// Injected collaborators: the entity-update service writes rows, the log and operation
        /// facades report progress, the user manager resolves domain accounts, and the
        /// transformation service splits business-key cells.
        /// </summary>
        readonly IEntityUpdateExcel _updateEntity;
        private readonly IAuthenticationService _authenticationService;
        private readonly ILogUpdateEntity _logUpdateEntity;
        private readonly IOperationFacade _operationFacade;
        private readonly IUserManager _userManager;
        private readonly ITransformationData _transformationData;

        public EntityUpdateSetDataHandlerFacede(
            IAuthenticationService authenticationService,
            ILogUpdateEntity logUpdateEntity,
            IOperationFacade operationFacade,
            IEntityUpdateExcel updateEntity,
            IUserManager userManager,
            ITransformationData transformationData)
        {
            _authenticationService = authenticationService;
            _logUpdateEntity = logUpdateEntity;
            _operationFacade = operationFacade;
            _updateEntity = updateEntity;
            _userManager = userManager;
            _transformationData = transformationData;
        }

        /// <summary>
        /// Expects rows already converted by TransformationAndValidate, since CreateEntity and
        /// UpdateEntity only turn values into strings and parse the surrogate key and Disabled
        /// flag.
        /// </summary>
        public void SaveData(EntityData data, Guid guidEntity, int idOperation)
        {
            int totalRows = data.EntitiesDataRows.Count;
            // Removes rows with status None from the caller's list in place, so the count and loop
            // below cover only rows to create or update.
            FilterDataForUpdate(data);
            var totalRowDataForUpdate = data.EntitiesDataRows.Count;
            // The current user name taken here is stamped on every log line written during the
            // import.
            var credential = _authenticationService.GetCurrentCredential(HttpContext.Current);

            _logUpdateEntity.AddLogMessage(guidEntity, string.Format("{0}", idOperation),
                $"Data update started. The entity '{data.NameEntity}' has {data.EntitiesDataRows.Count} pending records to upload", credential.UserName, "InProgress");
            // The operation record of type UpdateEntitiesFromExcel for this entity receives the
            // progress percentage and the cancellation status.
            var operation = _operationFacade.LoadByTypeAndEntity(OperationType.UpdateEntitiesFromExcel, guidEntity.ToString());

            try
            {
                // The index is 1-based so the progress fraction reaches exactly 1 on the last row;
                // with no rows left the loop body never runs, so the division cannot be reached
                // with a zero count.
                int index = 1;
                foreach (EntityDataRow entity in data.EntitiesDataRows)
                {
                    var typeOperation = entity.Status == EntityDataStatus.Create ? "Create" : "Update";
                    // For example, row 25 of 40 gives 0.625, logged as "62.50%" with invariant
                    // culture.
                    double percent = (double)index / totalRowDataForUpdate;
                    if (entity.Status == EntityDataStatus.Create)
                    {
                        CreateEntity(entity, data);
                        typeOperation = "Create";
                    }
                    else
                    {
                        UpdateEntity(entity, data);
                        typeOperation = "Update";
                    }
                    _logUpdateEntity.AddLogMessage(guidEntity, string.Format("{0}", idOperation),
                                $"Processing {index}/{totalRowDataForUpdate}\tRow:{entity.RowName}\tProgress: {percent.ToString("P2", CultureInfo.InvariantCulture)}", credential.UserName, typeOperation);
                    // The operation record is written only on every tenth row to limit writes; row
                    // 10 of 40 stores progress (int)(0.25*100) = 25.
                    if (index % 10 == 0)
                    {
                        _operationFacade.UpdateOperationStatus(operation, OperationStatus.InProgress, (int)(percent * 100), string.Format("Entity-{0} Updating {1} records of {2}", guidEntity, index + 1, totalRowDataForUpdate));
                    }
                    index++;
                }

            }
            catch (IntegrityConstraintException ex)
            {
                // Marks the operation cancelled with progress 0 and writes two ERROR log lines;
                // only the exception message is logged, and the new CResourceException is not
                // given the original as inner exception.
                _operationFacade.UpdateOperationStatus(operation, OperationStatus.Cancelled, 0, string.Format("Entity-{0} - Error see the log file", guidEntity));
                _logUpdateEntity.AddLogMessage(guidEntity, string.Format("{0}", idOperation),
                    $"Problems Updating {guidEntity} - TotalRows {data.EntitiesDataRows.Count}", credential.UserName, "ERROR");
                _logUpdateEntity.AddLogMessage(guidEntity, string.Format("{0}", idOperation),
                    "Business key not found: " + ex.Message, credential.UserName, "ERROR");
                throw new CResourceException(BaseApplicationException.ENumberError.UnknownError, "IntegrityConstraintException");
            }
            catch (Exception ex)
            {
                _operationFacade.UpdateOperationStatus(operation, OperationStatus.Cancelled, 0, string.Format("Entity-{0} - Error see the log file", guidEntity));
                _logUpdateEntity.AddLogMessage(guidEntity, string.Format("{0}", idOperation),
                    $"Problems Updating {guidEntity} - TotalRows {data.EntitiesDataRows.Count}", credential.UserName, "ERROR");
                _logUpdateEntity.AddLogMessage(guidEntity, string.Format("{0}", idOperation),
                    "InnerException: " + ex.Message, credential.UserName, "ERROR");
                throw new CResourceException(BaseApplicationException.ENumberError.UnknownError, "No Entities available");
            }
        }

        /// <summary>
        /// Returns an empty list on success. A single error is returned when the file's entity guid
        /// differs from the requested one. If conversion reports errors, type validation is skipped
        /// because it must see converted values.
        /// </summary>
        public List<MessageValidation> TransformationAndValidate(EntityData data, Guid guidEntity)
        {
            var messages = new List<MessageValidation>();
            if (data.GuidEntity != guidEntity)
            {
                messages.Add(new MessageValidation() { Type = "Error", Message = "File does no correspond to the current entity" });
                return messages;
            }
            messages = TranfromationData(data);
            if (messages.Count <= 0)
            {
                messages = ValidateDataTypes(data, guidEntity);
                return messages;
            }
            return messages;
        }

        /// <summary>
        /// Checks each row against the entity's attribute definitions after conversion. Rows are
        /// numbered from 2 in the messages, so the first data row is reported as row 2.
        /// </summary>
        private List<MessageValidation> ValidateDataTypes(EntityData data, Guid guidEntity)
        {
            var messages = new List<MessageValidation>();
            var oEntity = CEntityManager.GetEntity(guidEntity);
            int rowIndex = 2;
            foreach (var row in data.EntitiesDataRows)
            {
                foreach (CAttribute atribute in oEntity.Attributes.Values)
                {
                    // Relationship-control attributes are skipped by treating their value as null,
                    // because conversion has already replaced their cell text with keys.
                    object valueRow = atribute.DisplayType != Prirenor.BusinessEntities.Forms.RenderType.RelationshipControlTable
                        && atribute.DisplayType != Prirenor.BusinessEntities.Forms.RenderType.RelationShipControl ? row.Values[atribute.GuidAttrib] : null;

                    if (valueRow != null)
                    {
                        if (!IsValidateType(atribute.Type, valueRow))
                        {
                            messages.Add(new MessageValidation() { Type = "Error", Message = $"[{atribute.DisplayName},{rowIndex}]\tType mismatch, '{atribute.Type}' expected" });
                        }

                        // Only character types have a length limit, and a MaxLength of 0 or less
                        // means no limit. For example, MaxLength 10 with an 11-character value
                        // adds an error. A cell can get both a type and a length error.
                        if (MustValidateLength(atribute.Type))
                        {
                            int valueLength = valueRow.ToString().Length;
                            if (atribute.MaxLength > 0 && atribute.MaxLength < valueLength)
                            {
                                messages.Add(new MessageValidation()
                                {
                                    Type = "Error",
                                    Message = $"[{atribute.DisplayName},{rowIndex}]\tConstraint violation, max length is '{atribute.MaxLength}' value length is '{valueLength}'"
                                });
                            }
                        }
                    }
                }

                // Every row must carry a Disabled value that passes the Boolean check, whether or
                // not the entity metadata lists it as an attribute.
                var valueDslb = row.Values[GuidCollection.DslbGuid];

                if (valueDslb == null)
                {
                    messages.Add(new MessageValidation() { Type = "Error", Message = $"[Disabled,{rowIndex}]\tThe value Disabled is mandatory" });
                }
                else if (!IsValidateType(Prirenor.DA.Defs.EDataType.Boolean, valueDslb))
                {
                    messages.Add(new MessageValidation() { Type = "Error", Message = $"[Disabled,{rowIndex}]\tType mismatch, 'Boolean' expected" });
                }

                rowIndex++;
            }
            return messages;
        }

        /// <summary>
        /// Rewrites row values in place and collects format and lookup errors as messages instead
        /// of throwing them. Only lookup failures that surface as EvaluateException are turned into
        /// an exception that names the cell.
        /// </summary>
        private List<MessageValidation> TranfromationData(EntityData data)
        {
            var messages = new List<MessageValidation>();
            int rowIndex = 2;
            // Declared outside the try so the catch handler can report the column and value being
            // processed when the exception occurred.
            String columnName = String.Empty;
            object value = null;
            try
            {
                foreach (var row in data.EntitiesDataRows)
                {
                    // Virtual columns listed in GuidCollection are never converted.
                    foreach (var column in data.EntitiesMetadata.Where(x => !GuidCollection.VirtualColumns.Contains(x.GuidAttribute)))
                    {
                        columnName = column.DisplayName;
                        value = row.Values[column.GuidAttribute];
                        // Both a missing value and the literal text "<null>" end up as null, so
                        // later steps treat them alike.
                        if (value == null)
                        {
                            row.Values[column.GuidAttribute] = null;
                            continue;
                        }
                        if (value.ToString() == "<null>")
                        {
                            row.Values[column.GuidAttribute] = null;
                            continue;
                        }
                        // Date columns are matched by the metadata type name "DateTime". With a
                        // format, ParseExact uses invariant culture; without one, DateTime.Parse
                        // uses the current culture. Either result is then shifted from the user's
                        // time zone to server time.
                        if (column.Type == "DateTime")
                        {
                            if (column.Format != null && column.Format != string.Empty)
                            {
                                try
                                {
                                    var credential = _authenticationService.GetCurrentCredential(HttpContext.Current);
                                    var dt = DateTime.ParseExact(row.Values[column.GuidAttribute].ToString(), column.Format, CultureInfo.InvariantCulture);
                                    dt = LocalizeDateClientDateToServerDate(dt, credential);
                                    row.Values[column.GuidAttribute] = dt;
                                }
                                catch (FormatException)
                                {
                                    // On a parse failure the original text stays in the row and an
                                    // error is added. In the branch without a format the message
                                    // quotes an empty format.
                                    messages.Add(new MessageValidation()
                                    {
                                        Type = "Error",
                                        Message = $"'{row.Values[column.GuidAttribute]}', is not in the correct format. The correct format is '{column.Format}'"
                                    });
                                }
                            }
                            else
                            {
                                try
                                {
                                    var credential = _authenticationService.GetCurrentCredential(HttpContext.Current);
                                    var dt = DateTime.Parse(row.Values[column.GuidAttribute].ToString());
                                    dt = LocalizeDateClientDateToServerDate(dt, credential);
                                    row.Values[column.GuidAttribute] = dt;
                                }
                                catch (FormatException)
                                {
                                    messages.Add(new MessageValidation()
                                    {
                                        Type = "Error",
                                        Message = $"'{row.Values[column.GuidAttribute]}', is not in the correct format. The correct format is '{column.Format}'"
                                    });
                                }
                            }
                        }
                        else
                        {
                            // Non-date columns with no related entity keep their raw cell value;
                            // related columns go through one of three lookups: users, system
                            // entities by display text, or other entities by business key.
                            if (column.GuidRelatedEntity != Guid.Empty)
                            {
                                if (column.GuidRelatedEntity == GuidCollection.GuidWfuser)
                                {
                                    // A cell that fails the pattern check is reported without a
                                    // user lookup; one that passes is replaced by the user id, and
                                    // -1 means the user was not found.
                                    if (VerificateFormatUserName(value.ToString()))
                                    {
                                        int idUser = GetIdUserFromUserAndDomain(value.ToString());
                                        if (idUser != -1)
                                        {
                                            row.Values[column.GuidAttribute] = idUser;
                                        }
                                        else
                                        {
                                            messages.Add(new MessageValidation() { Type = "Error", Message = $"[{columnName},{rowIndex}]\tUser '{value}' not found" });
                                        }
                                    }
                                    else
                                    {
                                        messages.Add(new MessageValidation() { Type = "Error", Message = $"[{columnName},{rowIndex}]\tUser '{value}' does not match the format 'domain\\user'" });
                                    }
                                }
                                else if (GuidCollection.entitySystem.Contains(column.GuidRelatedEntity))
                                {
                                    var valueResolved = GetValueFromDisplayName(column, value.ToString());
                                    if (valueResolved != null)
                                    {
                                        row.Values[column.GuidAttribute] = valueResolved;
                                    }
                                    else
                                    {
                                        messages.Add(new MessageValidation()
                                        {
                                            Type = "Error",
                                            Message = $"[{columnName},{rowIndex}]\tValue '{value}' not found in " +
                                                               $"the referenced System Entity"
                                        });
                                    }
                                }
                                else
                                {
                                    // The lookup returns the cell text itself when no instance
                                    // matches, so an unchanged result is read as a miss.
                                    var valueResolved = GetValueFromBusniessKey(column, value.ToString());
                                    if (valueResolved != value.ToString())
                                    {
                                        row.Values[column.GuidAttribute] = valueResolved;
                                    }
                                    else
                                    {
                                        messages.Add(new MessageValidation() { Type = "Error", Message = $"[{columnName},{rowIndex}]\tBusiness key '{value}' not found in " +
                                                               $"the referenced Entity" });
                                    }
                                }
                            }
                        }
                    }
                    rowIndex++;
                }
            }
            catch (System.Data.EvaluateException)
            {
                throw new System.Data.EvaluateException($"[{columnName},{rowIndex}]\tBusiness key '{value}' not found");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return messages;
        }

        /// <summary>
        /// Without a credential the date is returned unchanged. Otherwise it is converted from the
        /// credential's time zone by CBLGlobalization. The parameter is nullable, but date.Value is
        /// read in both branches, so a null date throws.
        /// </summary>
        private DateTime LocalizeDateClientDateToServerDate(DateTime? date, ICredential credential)
        {
            if (credential != null && date != null)
            {
                return (new CBLGlobalization(credential.TimeZone)).ClientDateToServerDate(date.Value);
            }
            else
            {
                return date.Value;
            }
        }

        private bool VerificateFormatUserName(string value)
        {
            // Accepts text that starts with up to 25 characters from the class, a backslash, and
            // up to 25 more. Either side may be empty, and only the start is anchored, so
            // characters after that prefix do not affect the result.
            Regex pattern = new Regex(@"^([(\w)(-_.)]{0,25}\\[(\w)(-_.)]{0,25})");
            return pattern.IsMatch(value);
        }

        public int GetIdUserFromUserAndDomain(string value)
        {
            // The part before the first backslash is passed as the first argument and the part
            // after it as the second; any later backslash-separated parts are ignored.
            var userAndDomain = value.Split('\\');
            var user = _userManager.getUser(userAndDomain[0], userAndDomain[1]);
            if (user != null)
            {
                return user.Id;
            }
            return -1;
        }

        /// <summary>
        /// Loads every instance of the related entity and compares the text of each instance's
        /// display attribute exactly, with case, against the cell. The first match wins, and its
        /// surrogate key is returned as a string; null means no match.
        /// </summary>
        private string GetValueFromDisplayName(EntityMetadataColumn configurationColum, string valueCell)
        {
            var entity = CEntityManager.GetEntity(configurationColum.GuidRelatedEntity)
                        .GetEntityList().FirstOrDefault(ent => ent.Attributes[ent.DisplayAttrib].Value.ToString() == valueCell);
            if (entity == null)
            {
                return null;
            }
            return entity.SurrogateKeyValue.ToString();
        }

        /// <summary>
        /// Splits the cell into column/value pairs, drops pairs with an empty value, and looks up
        /// the related instance. Its surrogate key is returned as text; when no instance is found,
        /// -1 stays in place and the original cell text is returned.
        /// </summary>
        private string GetValueFromBusniessKey(EntityMetadataColumn configurationColum, string valueCell)
        {
            long surrogate = -1;
            var relatedEnt = CEntityManager.GetEntity(configurationColum.GuidRelatedEntity);
            var keyValues = GetBusinessKeyValues(valueCell);
            var listCV = new List<Prirenor.BusinessEntities.Rules.Policies.ColumnValueVO>();
            foreach (var cv in keyValues)
            {
                var value = GetValue(cv);
                if (value != string.Empty)
                {
                    listCV.Add(new Prirenor.BusinessEntities.Rules.Policies.ColumnValueVO() { Name = GetColumnName(cv), Value = value });
                }
            }

            var businessKeyValuesVO = new Prirenor.BusinessEntities.Rules.Policies.BusinessKeyValuesVO()
            {
                ColumnValues = listCV
            };

            var relatedInst = relatedEnt.FindInstance(businessKeyValuesVO);

            // The surrogate is assigned only when FindInstance returned an instance; otherwise the
            // -1 sentinel remains.
            relatedInst.IfSome(e =>
            {
                surrogate = Convert.ToInt64(e.SurrogateKeyValue);
            });

            if (surrogate == -1)
            {
                return valueCell;
            }
            return surrogate.ToString();
        }

        private List<string> GetBusinessKeyValues(string valueCell)
        {
            return _transformationData.GetBusinessKeyValues(valueCell).ToList();
        }

        /// <summary>
        /// Takes the part after "= " and drops its first and last characters, so "Code= 'X1'" gives
        /// X1. A line without "= ", or with fewer than two characters after it, throws.
        /// </summary>
        private string GetValue(string line)
        {
            string[] S = Regex.Split(line, "= ");
            return S[1].Substring(1, S[1].Length - 2);
        }

        /// <summary>
        /// Returns the text before the first "= ", so "Code= 'X1'" gives Code.
        /// </summary>
        private string GetColumnName(string line)
        {
            string[] S = Regex.Split(line, "= ");
            return S[0];
        }

        private void FilterDataForUpdate(EntityData data)
        {
            data.EntitiesDataRows.RemoveAll(s => s.Status == EntityDataStatus.None);
        }

        /// <summary>
        /// Relies on the first metadata column being the surrogate key: its name is passed as the
        /// key column and its value is parsed with int.Parse as the row id.
        /// </summary>
        private bool UpdateEntity(EntityDataRow entity, EntityData metadata)
        {
            Dictionary<string, string> entityData = new Dictionary<string, string>();
            string surrogateName = metadata.EntitiesMetadata[0].NameAttribute;
            string tableName = metadata.NameEntity;
            string columnNameDisabled = getDisabledColumnName(tableName);
            string surrogateKey = getEntSurrogateKeyName(tableName);
            int idSurrogate = int.Parse(entity.Values[metadata.EntitiesMetadata[0].GuidAttribute].ToString());
            bool entityDisabled = false;
            // Columns whose names start with the surrogate key or Disabled column name, and the
            // VirtualHash column, are not sent as data. Because matching is by prefix, any column
            // name beginning with those names is left out as well.
            foreach (var data in entity.Values)
            {
                string columnName = GetNameAttrib(data.Key, metadata.EntitiesMetadata);
                if (!(columnName.StartsWith(surrogateKey) || columnName.StartsWith(columnNameDisabled) || columnName.Equals("VirtualHash")))
                {
                    // Null values are sent as null strings, unlike CreateEntity, which leaves them
                    // out. Dictionary.Add throws if two values map to the same column name.
                    entityData.Add(columnName, data.Value?.ToString());
                }
                if (columnName.StartsWith(columnNameDisabled))
                {
                    // bool.Parse accepts only "True" or "False" in any letter case; other text
                    // throws FormatException, which SaveData catches and turns into a cancelled
                    // operation.
                    entityDisabled = bool.Parse(data.Value.ToString());
                }
            }
            try
            {
                return _updateEntity.UpdateEntity(tableName, surrogateName, idSurrogate, entityData, entityDisabled);
            }
            catch (CEntityManagerException c)
            {
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.DB_QUERYNOTEXECUTED,
                    $"CEntity (table {tableName} Key {idSurrogate}) - Entity data not found.", c.InnerException);
            }
        }

        /// <summary>
        /// Builds the column map the same way as UpdateEntity, except that null values are omitted
        /// and no surrogate key is read, since the new row has none yet.
        /// </summary>
        private bool CreateEntity(EntityDataRow entity, EntityData metadata)
        {
            Dictionary<string, string> entityData = new Dictionary<string, string>();
            string tableName = metadata.NameEntity;
            string columnNameDisabled = getDisabledColumnName(tableName);
            string surrogateKey = getEntSurrogateKeyName(tableName);
            bool entityDisabled = false;
            foreach (var data in entity.Values)
            {
                string columnName = GetNameAttrib(data.Key, metadata.EntitiesMetadata);
                if (columnName != null
                    && !(columnName.StartsWith(surrogateKey) || columnName.StartsWith(columnNameDisabled) || columnName.Equals("VirtualHash")))
                {
                    if (data.Value != null)
                    {
                        entityData.Add(columnName, data.Value.ToString());
                    }
                }
                if (columnName.StartsWith(columnNameDisabled))
                {
                    entityDisabled = bool.Parse(data.Value.ToString());
                }
            }

            return _updateEntity.CreateEntity(tableName, entityData, entityDisabled);
        }

        /// <summary>
        /// Both helpers look the entity up by name on every call, and each row triggers both
        /// lookups.
        /// </summary>
        private string getDisabledColumnName(string entityName)
        {
            var entity = CEntityManager.GetEntity(entityName);
            return entity.DisabledColumnName;
        }
        private string getEntSurrogateKeyName(string entityName)
        {
            var entity = CEntityManager.GetEntity(entityName);
            return entity.SurrogateKey;
        }

        /// <summary>
        /// Maps an attribute guid to its column name through the upload metadata; a guid with no
        /// metadata entry makes FirstOrDefault return null, and reading NameAttribute from it
        /// throws.
        /// </summary>
        private string GetNameAttrib(Guid key, List<EntityMetadataColumn> entitiesMetada)
        {
            return entitiesMetada.FirstOrDefault(x => x.GuidAttribute == key).NameAttribute;
        }

        /// <summary>
        /// Only character and text types are length-checked; numeric, date and boolean types never
        /// are.
        /// </summary>
        private bool MustValidateLength(EDataType dataType)
        {
            switch (dataType)
            {
                case Prirenor.DA.Defs.EDataType.Char:
                case Prirenor.DA.Defs.EDataType.VarChar:
                case Prirenor.DA.Defs.EDataType.NVarChar:
                case Prirenor.DA.Defs.EDataType.NChar:
                case Prirenor.DA.Defs.EDataType.Text:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Dispatches to the ValidatorData check for the declared type. A null value, and any type
        /// not listed here, count as a mismatch.
        /// </summary>
        private bool IsValidateType(EDataType dataType, object sValue)
        {
            bool result;
            if (ValidatorData.IsNull(sValue))
            {
                return false;
            }
            switch (dataType)
            {
                case EDataType.Boolean:
                    result = ValidatorData.IsBool(sValue);
                    break;
                case EDataType.DateTime:
                    result = ValidatorData.IsDate(sValue);
                    break;
                case EDataType.Float:
                case EDataType.Currency:
                case EDataType.Decimal:
                    result = ValidatorData.IsNumber(sValue);
                    break;
                case EDataType.Int:
                case EDataType.BigInt:
                case EDataType.SmallInt:
                case EDataType.TinyInt:
                    result = ValidatorData.IsInt(sValue);
                    break;
                case EDataType.Char:
                case EDataType.VarChar:
                case EDataType.NVarChar:
                case EDataType.NChar:
                case EDataType.Text:
                    result = ValidatorData.IsString(sValue);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }
    }
}
