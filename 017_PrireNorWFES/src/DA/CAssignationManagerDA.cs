/*
 * Keeps one "last assignee" row per task in SECUENTIALASSIG, soft-deletes the current assignees of
 * a workitem, counts its distinct remaining assignees and reads a per-process skipped-assignations
 * flag. Every query goes through the single IDataAccess taken in the constructor, except the flag,
 * which comes from AssignationLogService resolved through the service locator. setTaskLastAssignee
 * first calls getTaskLastAssignee and uses its result to choose between UPDATE and INSERT. Lookups
 * that find no row return 0.
 */
using System;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.Log.Loggers.Assignation;
using PrireNor.PAL.Util;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.DA
{
	public class CAssignationManagerDA : IDisposable
	{
		#region Constructor

        /// <summary>
        /// Set once in the constructor and shared by every query method.
        /// </summary>
        private IDataAccess dataAccess;

        public CAssignationManagerDA()
		{
			this.dataAccess = DataAccess.Instance();
		}
		#endregion

		#region Methods

		public int getTaskLastAssignee(int iTaskId)
		{
		    string query = @"SELECT idLastUser FROM SECUENTIALASSIG WHERE (idTask = @idTask )";
		    object oRes = this.dataAccess.getFromDbAsScalar(query,
                dataProvider =>
                {
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, iTaskId);
                });
			// A null scalar means no row for the task, so 0 is returned.
			if (oRes != null)
			{
				return Convert.ToInt32(oRes);
			}
			return 0;
		}

		public void setTaskLastAssignee(int iTaskId, int iAssigneeId)
		{
			this.dataAccess.RunCustomQuery(dataProvider =>
			                               {
			                                   System.Text.StringBuilder query = new System.Text.StringBuilder();

			                                   // A separate lookup query runs before the write. Any
			                                   // non-zero result takes the UPDATE path, and 0 (no
			                                   // row) takes the INSERT path.
			                                   if (this.getTaskLastAssignee(iTaskId) != 0)
			                                   {
			                                       query.Append("UPDATE SECUENTIALASSIG ");
			                                       query.AppendFormat(" SET idLastUser = @idLastUser ");
			                                       query.AppendFormat(" WHERE idTask = @idTask ");
			                                       dataProvider.AddParameter("@idTask", EDataType.Int, 0, iTaskId);
			                                       dataProvider.AddParameter("@idLastUser", EDataType.Int, 0, iAssigneeId);
			                                   }
			                                   else
			                                   {
			                                       // A new primary key is only drawn on the INSERT
			                                       // path, so updates consume no keys.
			                                       int idSecAssig = Convert.ToInt32(BAKeyGenerator.getKey("SECUENTIALASSIG"));
			                                       query.Append("INSERT INTO SECUENTIALASSIG (idSecuentialAssig, idTask, idLastUser) ");
			                                       query.AppendFormat("VALUES(@idSecuentialAssig, @idTask, @idLastUser)");;
			                                       dataProvider.AddParameter("@idTask", EDataType.Int, 0, iTaskId) ;
			                                       dataProvider.AddParameter("@idLastUser", EDataType.Int, 0, iAssigneeId);
			                                       dataProvider.AddParameter("@idSecuentialAssig", EDataType.Int, 0, idSecAssig);
			                                   }
			                                   dataProvider.RunQuery(query.ToString());
			                                   // This method does not use the lambda's return
			                                   // value.
			                                   return 0;
			                               });
  		}

		public bool getSkippedAssignationsFlag(int iProcessId)
		{
		    // Not read through dataAccess; the resolved service answers for the given process id.
		    return ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service
		        .GetSkippedAssignationsFlag(iProcessId);
		}

		#region New Methods

		/// <summary>
		/// Clears the current assignees
		/// </summary>
		/// <param name="idWorkitem">Identifier of the workitem</param>
		public void clearCurrentAssignees(long idWorkitem)
		{
		    this.dataAccess.RunCustomQuery(_oDataProvider =>
		    {
		        // Rows are flagged rather than removed, so they stay in the table but drop out of
		        // GetWorkItemAllAssigneesCount, which filters on Deleted = 0.
		        string query = "UPDATE CURRENTASSIGNEE SET DELETED = 1 WHERE idWorkItem = @idWorkItem";
		        _oDataProvider.AddParameter("@idWorkItem", EDataType.BigInt, 0, idWorkitem);
		        _oDataProvider.RunQuery(query);

		        return 0;
		    });
		}


        /// <summary>
        /// Gets the number of current non deleted assignation in the system for the workitem.
        /// </summary>
        /// <param name="idWorkitem">Identifier of the workitem</param>
        /// <returns>Number of distinct current assignees of the workitem.</returns>
        public int GetWorkItemAllAssigneesCount(long idWorkitem)
		{
		    // DISTINCT counts a user once even with several rows. For example, live rows for users
		    // 5, 5 and 7, plus a deleted row for 9, give 2.
		    System.Text.StringBuilder query = new System.Text.StringBuilder(" SELECT Count(distinct CURRENTASSIGNEE.idUser) ");
		    query.Append("FROM CURRENTASSIGNEE ");         
		    // The inner join drops assignee rows whose workitem has no WORKITEM row.
		    query.Append("INNER JOIN WORKITEM ON CURRENTASSIGNEE.idWorkItem = WORKITEM.idWorkItem ");
		    query.Append(" WHERE CURRENTASSIGNEE.idWorkItem =  @idWorkitem ");
		    query.Append(" AND CURRENTASSIGNEE.Deleted =  0");
                                                                                                                   
		    object oRes = this.dataAccess.getFromDbAsScalar(query.ToString(),
		        dataProvider =>
		        {
		            dataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
		        });
		    // Guards against a null scalar, which returns 0.
		    if (oRes != null)
		    {
		        return Convert.ToInt32(oRes);
		    }
		    return 0;
		}

		
		#endregion
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// nothing todo...
		}

		#endregion
	}
}
