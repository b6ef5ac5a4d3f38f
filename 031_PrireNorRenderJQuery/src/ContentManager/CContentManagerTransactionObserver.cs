/*
 * After a scope transaction rolls back, finds the file upload records whose ecmStatus was set to
 * ToBeCreated or ToBeEdited during it and undoes the content manager side for each. A pending
 * creation is handled by checking the file out, and a pending edit by cancelling its checkout. The
 * ECM file id returned by the facade is then written back to the upload record. A first pass
 * collects one status per upload id from the action list, and a second pass loads each record and
 * calls the facade.
 */
using System.Collections.Generic;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL.historylog.listeners;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.Defs;
using PrireNor.ContentManager;
using Prirenor.Injection;
using ECMStatus = PrireNor.Defs.CECMStatus.ECMStatus;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.ContentManager {
/**
* Este listener es activado al abortar una transaccion para revertir los cambios en la base de datos relacionados 
* a la gestion de archivos de la entidad FileUpload.
*/
internal class CContentManagerTransactionObserver : ScopeTransactionEventListener {
        /// <summary>
        /// Matched as a suffix of the entity class name, so the class qualifies under any
        /// namespace.
        /// </summary>
        private const string ECMFileClassName = ".ECMFileUploadRecord";
        private const string ECMStatusAttribute = "ecmStatus";

        public override void afterRollack(List<ScopeActionTO> actionList)
        {
            // Keyed by upload id, so each file is reverted once even when the rollback list holds
            // several status changes for it.
            Dictionary<int, ECMStatus> ECMFileUploadIds = new Dictionary<int, ECMStatus>();
            foreach (ScopeActionTO action in actionList)
            {
                // Only XPath set actions on the ecmStatus attribute of an ECM file upload entity
                // matter; null class or attribute names are rejected before the string checks.
                if (action.getActionType().Equals(ScopeActionType.SETXPATHACTION) && 
                    action.getEntityClassName() != null && 
                    action.getEntityClassName().EndsWith(ECMFileClassName) && 
                    action.getAttributeName() != null &&
                    action.getAttributeName().Equals(ECMStatusAttribute))
                {
                    // This is an unboxing cast, so a new value not boxed as ECMStatus throws
                    // InvalidCastException.
                    ECMStatus newStatus = (ECMStatus)action.getNewValue();
                    // Sólo existen estos estados que requieren revertir el flujo ECM
                    if (newStatus.Equals(ECMStatus.ToBeEdited) || newStatus.Equals(ECMStatus.ToBeCreated)) 
                    {
                        // Convert.ToInt32 accepts a numeric or numeric string key; a non-numeric
                        // key throws FormatException.
                        int idfileupload = System.Convert.ToInt32(action.getEntityPK());
                        // The actions come newest first, so a file with two qualifying status
                        // changes keeps its earliest one.
                        ECMFileUploadIds[idfileupload] = newStatus;
                    }
                }
            }

            // Skips creating the data access object when no action qualified.
            if (ECMFileUploadIds.Count > 0)
            {
                FileUploadDAECM fileDA = new FileUploadDAECM();
                foreach (var kvp in ECMFileUploadIds)
                {
                    int fileuploadId = kvp.Key;
                    ECMStatus status = kvp.Value;
                    
                    var file = fileDA.findBAFileUpload(fileuploadId);
                    string ecmfileid = null;
                    switch (status)
                    {
                        case ECMStatus.ToBeCreated:
                            // GetValueOrDefault turns a missing content type id into 0 before
                            // calling the facade.
                            ecmfileid = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.CheckoutFile(file.getIdContentType().GetValueOrDefault(), file.getEcmFileId());
                            fileDA.updateUploadRecord(fileuploadId, ecmfileid);
                            break;
                        case ECMStatus.ToBeEdited:
                            // Unlike the create branch, cancelling a checkout also needs the file
                            // name and the assembled ECM file context.
                            var fileContext = EntityManager.Entities.ECMFileContextAssembler.getECMFileContext(file);
                            ecmfileid = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.CancelCheckOut(file.getIdContentType().GetValueOrDefault(), 
                                                                                        file.getEcmFileId(), file.getFileName(), fileContext);
                            fileDA.updateUploadRecord(fileuploadId, ecmfileid, -1);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    } 
}
