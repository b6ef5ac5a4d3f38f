/*
 * Handles the Excel round trip for one entity. A download builds a workbook from the current data,
 * and an upload reads a workbook, validates it, saves it and records progress. Both paths first
 * check that the current user has the entity among its administrable entities with AllowEdit set.
 * An upload runs under an operation of type UpdateEntitiesFromExcel, and each step goes through
 * Log, which writes to the entity log and moves the operation status. GetStateExcel, GetLogExcel
 * and GetLogExistsExcel later look up the latest operation of that type for the entity to report
 * on it. Failures reach callers as CEntityUpdateExcelException.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Entities.Model.Excel;
using PrireNor.Web.Interfaces.Operations;
using PrireNor.Web.Interfaces.Operations.Model;
using PrireNor.Web.Interfaces.Rest.EntityUpdate;
using PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Model;
using PrireNor.Web.Services.Rest.EntityUpdateExcelHandler.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Facade
{
    /// <summary>
    /// Registered as the default implementation of its interface with a lifetime-scoped instance.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class EntityUpdateHandlerFacade : IEntityUpdateHandlerFacade
    {

        #region ATTRIBUTES

        private readonly IAuthenticationService _authenticationService;
        private readonly IOperationFacade _operationFacade;
        private readonly ILogUpdateEntity _logUpdateEntity;
        private readonly IResourceCatalog _resourceCatalog;
        private readonly IEntityDataManager _entityDataManager;
        private readonly IEntityUpdateGetDataHandlerFacede _entityUpdateGetDataHandlerFacede;
        private readonly IEntityUpdateSetDataHandlerFacede _entityUpdateSetDataHandlerFacede;
        private readonly IProcessorExcelFile _processorExcelFile;

        #endregion


        public EntityUpdateHandlerFacade(IAuthenticationService authenticationService, IProcessorExcelFile processorExcelFile, IOperationFacade operationFacade, 
            ILogUpdateEntity logUpdateEntity, IResourceCatalog resourceCatalog, IEntityDataManager entityDataManager, IEntityUpdateGetDataHandlerFacede entityUpdateGetDataHandlerFacede, 
            IEntityUpdateSetDataHandlerFacede entityUpdateSetDataHandlerFacede)
        {
            _authenticationService = authenticationService;
            _processorExcelFile = processorExcelFile;
            _operationFacade = operationFacade;
            _logUpdateEntity = logUpdateEntity;
            _resourceCatalog = resourceCatalog;
            _entityDataManager = entityDataManager;
            _entityUpdateGetDataHandlerFacede = entityUpdateGetDataHandlerFacede;
            _entityUpdateSetDataHandlerFacede = entityUpdateSetDataHandlerFacede;
        }

        /// <summary>
        /// Checks access, loads the entity data, then asks the Excel processor for the file bytes.
        /// For an entity named "Cities" the file name is "Entity_Cities.xlsx". Being denied access,
        /// getting null data, or getting a null workbook all throw with a catalog message.
        /// </summary>
        public ExcelStream DownloadXLSEntities(Guid guidEntity, out string fileName)
        {
            try
            {
                if (VerificateAccessToEntity(HttpContext.Current, guidEntity))
                {
                    var entitiesData = _entityUpdateGetDataHandlerFacede.GetEntityDataFromDatabase(guidEntity);

                    if (entitiesData != null)
                    {
                        var credential = _authenticationService.GetCurrentCredential(HttpContext.Current);
                        fileName = "Entity_" + entitiesData.NameEntity + ".xlsx";
                        var excel = _processorExcelFile.GenerateExcelFile(entitiesData, credential);
                        if (excel == null)
                        {
                            throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.UnknownError,
                                _resourceCatalog.GetResource("update-entity-excel-filecontainscannotgenerated"));
                        }

                        return new ExcelStream() { Content = excel };
                    }
                    throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.UnknownError,
                        _resourceCatalog.GetResource("update-entity-excel-filecontainscannotgenerated"));
                }
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.UnknownError, _resourceCatalog.GetResource("update-entity-excel-notauthorized"));
            }
            catch (Exception exception)
            {
                // This catch also receives the exceptions thrown just above. It keeps their
                // Message and InnerException, so the catalog text still reaches the caller inside
                // the new exception.
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.UnknownError, exception.Message, exception.InnerException);
            }
        }

        /// <summary>
        /// The operation is started before the try block so that both catch blocks can log against
        /// it and mark it Finished. On success the response carries Result true; every failure path
        /// logs and then throws instead of returning.
        /// </summary>
        public EntityUpdateResponse UploadExcelData(HttpContext current, string guidEntity)
        {
            EntityUpdateResponse response;
            var credential = _authenticationService.GetCurrentCredential(HttpContext.Current);
            var operation = _operationFacade.StartOperationStatus(credential, OperationType.UpdateEntitiesFromExcel);
            try
            {
                Log(guidEntity, operation, "Start Upload File", LogUpdateExcelStatus.Start);

                // Returns null when the access check fails. Reading EntitiesDataRows on null then
                // throws, and the general catch logs and rethrows that exception.
                var entityData = ProcessContexToData(current, Guid.Parse(guidEntity));

                if (entityData.EntitiesDataRows.Count > 0)
                {
                    Log(guidEntity, operation, "Format validation started", LogUpdateExcelStatus.Validating);
                    var lstErrors = _entityUpdateSetDataHandlerFacede.TransformationAndValidate(entityData, Guid.Parse(guidEntity));
                    // Only entries whose Type is "Error" stop the upload. Once one does, every
                    // entry is logged with an "ERROR:" prefix, and the total counts all entries,
                    // not only the errors.
                    if (lstErrors.Any(s => s.Type == "Error"))
                    {
                        foreach (var error in lstErrors)
                        {
                            Log(guidEntity, operation, "ERROR:\t" + error.Message, LogUpdateExcelStatus.Validating);
                        }
                        Log(guidEntity, operation, $"Total errors: {lstErrors.Count}", LogUpdateExcelStatus.Validating);
                        Log(guidEntity, operation, "Format validation finished with errors", LogUpdateExcelStatus.Validating);
                        throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.UnknownError, "The process did not finish, review the errors");
                    }
                    Log(guidEntity, operation, "Format validation finished", LogUpdateExcelStatus.InProgress);
                    if (entityData.EntitiesDataRows.Count > 0)
                    {
                        Log(guidEntity, operation, $"Start Update '{entityData.NameEntity}' with {entityData.EntitiesDataRows.Count} register in the file", LogUpdateExcelStatus.InProgress);
                        // Saving happens only after validation has produced no "Error" entries. It
                        // receives the operation id so the save can be tied to this run.
                        _entityUpdateSetDataHandlerFacede.SaveData(entityData, Guid.Parse(guidEntity), operation.IdOperation);

                        response = new EntityUpdateResponse()
                        {
                            Result = true,
                            Message = "success",
                            Detail = "The update finished successfully"
                        };
                        // Logging Finished sets the operation to 100 percent, so pollers of
                        // GetStateExcel see the run as done.
                        Log(guidEntity, operation, "The update finished successfully", LogUpdateExcelStatus.Finished);
                    }
                    else
                    {
                        throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.UnknownError, "The process did not finish, review the errors");
                    }
                }
                else
                {
                    // The Error status marks the operation as Error. The Finished entry right
                    // after it then moves the same operation to Finished at 100 percent.
                    Log(guidEntity, operation, "The loaded file does't have entries to update", LogUpdateExcelStatus.Error);
                    Log(guidEntity, operation, "The process did not finish, review the errors", LogUpdateExcelStatus.Finished);
                    throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.UnknownError, "The process did not finish, review the errors");
                }
            }
            catch (EvaluateException e)
            {
                Log(guidEntity, operation, e.Message ?? "", LogUpdateExcelStatus.InProgress);
                Log(guidEntity, operation, "Format validation finished with errors", LogUpdateExcelStatus.Validating);
                Log(guidEntity, operation, "The process did not finish, review the errors and exceptions", LogUpdateExcelStatus.Finished);
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.UnknownError, e.Message, e.InnerException);
            }
            catch (Exception e)
            {
                Log(guidEntity, operation, "Exception: " + e.Message, LogUpdateExcelStatus.InProgress);
                Log(guidEntity, operation, "The process did not finish, review the errors and exceptions", LogUpdateExcelStatus.Finished);
                throw new CEntityUpdateExcelException(BaseApplicationException.ENumberError.UnknownError, e.Message, e.InnerException);
            }
            return response;
        }

        #region

        /// <summary>
        /// Every message is appended to the entity log under the operation id and current user
        /// name. The status then decides the operation update: Start, InProgress, CreateEntity,
        /// UpdateEntity and Validating set InProgress at 0 percent; Error and Exception set Error;
        /// Finished sets Finished at 100 percent. For example, "Format validation started" is
        /// stored on the operation as "Entity-&lt;guid&gt; - Format validation started".
        /// </summary>
        private void Log(string guidEntity, Operation operation, string message, LogUpdateExcelStatus type)
        {
            var typeFinishList = new[] { LogUpdateExcelStatus.Error, LogUpdateExcelStatus.Exception };
            var typeInProgressList = new[] { LogUpdateExcelStatus.Start, LogUpdateExcelStatus.InProgress, LogUpdateExcelStatus.CreateEntity, LogUpdateExcelStatus.UpdateEntity, LogUpdateExcelStatus.Validating };
            var typeComplete = new[] { LogUpdateExcelStatus.Finished };
            var idFile = $"Entity-{guidEntity} - ";

            var credential = _authenticationService.GetCurrentCredential(HttpContext.Current);
            _logUpdateEntity.AddLogMessage(Guid.Parse(guidEntity), operation.IdOperation.ToString(), message, credential.UserName, type.ToString());
            if (typeInProgressList.Contains(type))
            {
                _operationFacade.UpdateOperationStatus(operation, OperationStatus.InProgress, 0, idFile + message);
            }
            if (typeFinishList.Contains(type))
            {
                _operationFacade.UpdateOperationStatus(operation, OperationStatus.Error, 0, idFile + "Problems: " + message);
            }
            if (typeComplete.Contains(type))
            {
                _operationFacade.UpdateOperationStatus(operation, OperationStatus.Finished, 100, idFile + message);
            }
        }

        /// <summary>
        /// Reads the uploaded workbook from the request only when the user may edit the entity;
        /// otherwise it returns null.
        /// </summary>
        private EntityData ProcessContexToData(HttpContext httpContext, Guid guidEntity)
        {
            if (VerificateAccessToEntity(httpContext, guidEntity))
            {
                var datos = _processorExcelFile.ReadExcelFile(httpContext);
                return datos;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Collects the administrable entities that allow editing, keyed by Guid, and tests for the
        /// requested one. A repeated Guid in that list makes ToDictionary throw ArgumentException.
        /// </summary>
        public bool VerificateAccessToEntity(HttpContext httpContext, Guid guidEntity)
        {
            var credential = _authenticationService.GetCurrentCredential(httpContext);
            return _entityDataManager.GetAdministrableEntities(credential).Where(e => e.AllowEdit).ToDictionary(e => e.Guid).ContainsKey(guidEntity);
        }


        /// <summary>
        /// An IdOperation of 0 means no operation of this type exists for the entity, and the
        /// result is then an empty object. Otherwise the result holds the operation's percentage
        /// and state, with detailsProccess always empty.
        /// </summary>
        public JObject GetStateExcel(Guid guidEntity)
        {
            var load = _operationFacade.LoadByTypeAndEntity(OperationType.UpdateEntitiesFromExcel, guidEntity.ToString());
            return load.IdOperation != 0
                ? JObject.FromObject(new { percent = load.Percentage, status = load.State.ToString(), detailsProccess = "" })
                : new JObject();
        }

        /// <summary>
        /// When no operation exists, the file name is "Empty" and the content is null. Otherwise
        /// the log of the latest operation is returned under "LogEntity_" followed by the entity
        /// name, with no extension added.
        /// </summary>
        public TxtStream GetLogExcel(Guid guidEntity, out string fileName)
        {
            var validationOperation = _operationFacade.LoadByTypeAndEntity(OperationType.UpdateEntitiesFromExcel, guidEntity.ToString());
            if (validationOperation.IdOperation == 0)
            {
                fileName = "Empty";
                return new TxtStream() { Content = null };
            }
            var arrayLog = _logUpdateEntity.GetLogFile(guidEntity, validationOperation.IdOperation.ToString());
            fileName = ("LogEntity_" + _entityUpdateGetDataHandlerFacede.GetNameFile(guidEntity));

            return new TxtStream() { Content = arrayLog };
        }

        /// <summary>
        /// Reports availableLog as true exactly when an operation of this type exists for the
        /// entity, which is the same condition GetLogExcel uses before returning content.
        /// </summary>
        public JObject GetLogExistsExcel(Guid guidEntity)
        {
            var obj = _operationFacade.LoadByTypeAndEntity(OperationType.UpdateEntitiesFromExcel, guidEntity.ToString());

            return JObject.FromObject(new { availableLog = obj.IdOperation != 0 });
        }
    }
}
