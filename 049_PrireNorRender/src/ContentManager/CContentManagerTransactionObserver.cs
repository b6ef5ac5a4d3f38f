/*
 * Reverses content-manager check-in and check-out operations when a scoped transaction rolls back.
 * The rollback hook scans the transaction's recorded actions for status changes on file-upload
 * records and keeps the last status for each record id. Then, for each record, it asks the
 * content-manager facade, resolved through the service locator, for the opposite operation. It
 * writes the returned result back to the upload record through FileUploadDAECM.
 */
using System;
using System.Collections.Generic;
using PrireNor.ContentManager;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.PAL.historylog.listeners;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.ContentManager
{
	/// <summary>
	/// Listener for operations performed against the Content Management System
	/// </summary>
	class CContentManagerTransactionObserver : ScopeTransactionEventListener
	{
		/// <summary>
		/// Matched with EndsWith, so any entity class name carrying this suffix is treated as an
		/// upload record, whatever namespace prefix comes before it.
		/// </summary>
		private const string ECMFileClassName = ".ECMFileUploadRecord";
		private const string ECMStatusAttribute = "ecmStatus";

		/// <summary>
		/// Get EntityId for a specific AttributeId
		/// </summary>
		/// <param name="idAttrib">AttributeId</param>
		/// <returns>EntityId</returns>
		private int getEntityIdFromIdAttrib(int idAttrib)
		{
			IDataProvider dp = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			String sSql = "SELECT ENTITY.idEnt FROM ENTITY INNER JOIN ATTRIB ON ENTITY.IDENT = ATTRIB.IDENT WHERE ATTRIB.IDATTRIB = ?";
			dp.AddParameter("IDATTRIB", EDataType.Int, 4, idAttrib);
			return Convert.ToInt32(dp.RunQueryScalar(sSql));
		}

		/// <summary>
		/// Create the action taken after rolling back the transaction
		/// </summary>
		/// <param name="actionList">List of action which where taken</param>
		public override void afterRollack(List<ScopeActionTO> actionList)
		{
			//This will store all ECM File related operations ids, and actions taken (undo checkin or checkout)
			Dictionary<int,CECMStatus.ECMStatus> mapIdToAction = new Dictionary<int, CECMStatus.ECMStatus>();
            
			// Collection pass: only SETXPATHACTION entries that set the status attribute on an
			// upload record count. Null class or attribute names are skipped before the string
			// checks run.
			foreach (ScopeActionTO actionTO in actionList)
			{
				if (actionTO.getActionType().Equals(ScopeActionType.SETXPATHACTION) &&
					actionTO.getEntityClassName() != null &&
					actionTO.getEntityClassName().EndsWith(ECMFileClassName) &&
					actionTO.getAttributeName() != null &&
					actionTO.getAttributeName().Equals(ECMStatusAttribute))
				{
					// The new value is cast directly to the status enum, so a status action whose
					// value has another type throws here and ends the rollback handling.
					CECMStatus.ECMStatus actionTaken = (CECMStatus.ECMStatus) actionTO.getNewValue();
					if (actionTaken.Equals(CECMStatus.ECMStatus.CHECKEDOUT) || actionTaken.Equals(CECMStatus.ECMStatus.Checkedin))
					{
						int idUploadedFile = Convert.ToInt32(actionTO.getEntityPK());
						// Keyed by the entity's primary key. A later action for the same record
						// overwrites an earlier one, so if a record was checked out and then
						// checked in within the transaction, only the check-in is undone.
						mapIdToAction[idUploadedFile] = actionTaken;
					}
				}
			}

			//Only proced if there where ECM files action taken
			if (mapIdToAction.Count > 0)
			{
				// Compensation pass, reached only when at least one record matched. Each entry
				// makes one facade call followed by one update of its record.
				FileUploadDAECM fileDa = new FileUploadDAECM();
				foreach (KeyValuePair<int, CECMStatus.ECMStatus> kvp in mapIdToAction)
				{
					int idUploadedFile = kvp.Key;
					CECMStatus.ECMStatus actionTaken = kvp.Value;
					var baFile = fileDa.findBAFileUpload(idUploadedFile);

					String sResult = null;
					// A check-in is undone by checking the file out again. A missing content type
					// is passed as the type's default value through GetValueOrDefault.
					if (actionTaken == CECMStatus.ECMStatus.Checkedin)
					{
						//Check the document out again (undo checkin)
						sResult = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.CheckoutFile(
							baFile.getIdContentType().GetValueOrDefault(), baFile.getEcmFileId());

						//Update the file information with the last operation
						fileDa.updateUploadRecord(idUploadedFile, sResult);
					}
					else if (actionTaken == CECMStatus.ECMStatus.CHECKEDOUT)
					{
						//Restore the checked out document to its previous state
                        
						//Build ECM Context information.
						ECMFileContext context = ECMFileContextAssembler.getECMFileContext(baFile);
						// A check-out is undone by cancelling it, which also needs the file name
						// and a context built from the upload record. Unlike the check-in branch,
						// this branch passes -1 as an extra argument to updateUploadRecord.
						sResult = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.CancelCheckOut(
							baFile.getIdContentType().GetValueOrDefault(), baFile.getEcmFileId(),
							baFile.getFileName(), context);

						//Update the file information with the last operation
						fileDa.updateUploadRecord(idUploadedFile, sResult, -1);
					}
				}
			}
		}
	}
}
