using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Prirenor.DA;
using PrireNor.WFES.DA;
using PrireNor.Cache;

namespace PrireNor.WFES.WFE.Assignation 
{
    /// <summary>
    /// Document that records the amount of assignations received.  
    /// </summary>
	public class CAssignationCount
    {
        /// <summary>
        /// Get actual assignation load count
        /// </summary>
        /// <param name="iUserId">Id user</param>
        /// <returns>Count of assignated tasks</returns>
        public int GetActualAssignationLoadCount(int iUserId)
        {
            // The cached count under region "UAC" takes precedence over the database, so
            // increments and decrements made since the last persist are reflected here.
            object oCount = CCacheManager.OperationCache.GetData("UAC", iUserId.ToString());

            if (oCount != null)
            {
                // Convert.ToInt32 accepts the boxed value whether it came from the cache or from
                // the data access layer.
                return Convert.ToInt32(oCount);
            }

            //get the assignation load count
            oCount = CAssignationCountDA.GetActualAssignationLoadCount(iUserId);

            //Save it to cache
            CCacheManager.OperationCache.Add("UAC", iUserId.ToString(), oCount);

            // A missing user count is read once from the database and then served from the cache
            // until it is replaced.
            return Convert.ToInt32(oCount);
        }

        /// <summary>
        /// Persist the Assignation in the Assignation count table
        /// </summary>
        /// <param name="iUserId">Id of the user to assign</param>
        public static void PersistAssignationCount(int iUserId, int iUserAssignCountVariance)
        {
            //Save it to Database
            CAssignationCountDA.PersistAssignationCount(iUserId, iUserAssignCountVariance);

        }

        /// <summary>
        /// Persit Assignations
        /// </summary>
        public static void PersistAssignationCount()
        {
            // The "UACH"/"ALL" entry maps user id to a pending count variance; when it is absent
            // there is nothing to persist.
            Hashtable htUser = (Hashtable)CCacheManager.OperationCache.GetData("UACH", "ALL");
            if (htUser != null)
            {
                IEnumerator enumHashtable = htUser.GetEnumerator();
                while (enumHashtable.MoveNext())
                {
                    // A Hashtable enumerator yields DictionaryEntry values, which are structs, so
                    // this null check never filters anything.
                    if (enumHashtable.Current != null)
                    {
                        DictionaryEntry dEntry = (DictionaryEntry)enumHashtable.Current;
                        int idUser = Convert.ToInt32(dEntry.Key);
                        int countAssignation = Convert.ToInt32(dEntry.Value);
                        //Save
                        if (countAssignation != 0)
                        {
                            // Only non-zero variances are written, so users whose increments and
                            // decrements cancelled out cause no database call.
                            CAssignationCount.PersistAssignationCount(idUser, countAssignation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculate the Assignation Count when closing a case
        /// </summary>
        /// <param name="iProcId"></param>
        public static void CalculateAssignationCountOnClose(int iProcId)
        {
            // Each row gives a user and how many assignations that user held on the closing case.
            DataTable data = CAssignationCountDA.GetCurrentAssignationCount(iProcId);
            foreach (DataRow row in data.Rows)
            {
                // The count is negated so persisting it lowers the user's stored load, for example
                // 3 open tasks become a variance of -3.
                CAssignationCount.PersistAssignationCount(Convert.ToInt32(row["idUser"]), -Convert.ToInt32(row["AssignationsToDecrement"]));
            }
        }

        /// <summary>
        /// Add one assignation count to user
        /// </summary>
        /// <param name="iUserId">Id User</param>
        public static void IncrementAssignationCount(int iUserId)
        {
            //get the assignation load count
            object oCount = CCacheManager.OperationCache.GetData("UAC", iUserId.ToString()) ?? CAssignationCountDA.GetActualAssignationLoadCount(iUserId);
            //Save it to cache
            CCacheManager.OperationCache.Add("UAC", iUserId.ToString(), Convert.ToInt32(oCount) + 1);

        }

        /// <summary>
        /// Decrement one assignation count when user changes a user
        /// </summary>
        /// <param name="iUserId">Id User</param>
        public static void DecrementAssignationCount(int iUserId)
        {

            //get the assignation load count
            object oCount = CCacheManager.OperationCache.GetData("UAC", iUserId.ToString()) ?? CAssignationCountDA.GetActualAssignationLoadCount(iUserId);
            //Save it to cache
            CCacheManager.OperationCache.Add("UAC", iUserId.ToString(), Convert.ToInt32(oCount) - 1);
        }


        /// <summary>
        /// Gets the less assigned user for smart assignation.
        /// </summary>
        /// <param name="userIds">The user ids.</param>
        /// <returns></returns>
        public int GetLessAssignedUserId(List<int> userIds)
        {
            // Selection is done by the data access layer over the stored counts, not over the
            // "UAC" cache values.
            return CAssignationCountDA.GetLessAssignedUserId(userIds);
        }

	}
}
