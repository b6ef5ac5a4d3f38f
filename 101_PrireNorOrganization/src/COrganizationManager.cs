/*
 * Loads organizations and working time schemas through the DA classes and returns them as
 * COrganization and CWorkingTimeSchema objects, keeping some results for reuse. Two kinds of state
 * are kept. Instance fields hold the default organization and the organization count.
 * CCacheManager.GlobalCache holds single working time schemas, per-user working time data and the
 * unique organization, under the regions WTS, WTSUD and OUPR. SaveUserWorkingTimeData removes the
 * WTSUD entry it changes, so the next read reloads it. The lookups by id, by user and for the
 * first organization throw when nothing is found, while the single working time schema lookups can
 * return null.
 */
using System;
using System.Collections;
using PrireNor.Cache;
using PrireNor.Organization.DA;
using PrireNor.Organization.WorkingTime;
using PrireNor.Log;
using Prirenor.Injection.ServiceLocator;
using System.Collections.Generic;
using Prirenor.UtilCommon;
using System.Linq;
using System.Data;
using Prirenor.Injection.Attributes;

namespace PrireNor.Organization
{
    /// <summary>
    /// Class organization
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class COrganizationManager : IOrganizationManager
    {
        /// <summary>
        /// Filled by the first call to getOrganizationEx() and then reused for the life of this
        /// instance; it is never reloaded afterwards.
        /// </summary>
        private COrganization m_DefaultOrganization;
        /// <summary>
        /// -1 means the count has not been loaded yet. After the first database read, the stored
        /// value is returned without querying again.
        /// </summary>
        private int m_iOrganizationsCount = -1;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <returns>returns the instance.</returns>
        public static IOrganizationManager GetInstance()
        {
            // Other members and types, such as COrganization and getOrganization, reach the
            // manager through this accessor rather than creating one.
            return GlobalLazyComponentForLegacyCode<IOrganizationManager>.Service;
        }

        /// <summary>
        /// Gets the organization.
        /// </summary>
        /// <param name="iOrganizationId">The organization id.</param>
        /// <returns>return the organization</returns>
        public COrganization getOrganization(int iOrganizationId)
        {
            // Goes through the located instance instead of this object, so whatever implementation
            // the service locator holds does the lookup.
            return GetInstance().getOrganizationEx(iOrganizationId);
        }

        /// <summary>
        /// Gets the organization from the database.
        /// </summary>
        /// <param name="iOrganizationId">The organization id.</param>
        /// <returns>return the organization</returns>
        public COrganization getOrganizationEx(int iOrganizationId)
        {
            COrganization organization = null;

            COrganizationManagerDA organizationDA = new COrganizationManagerDA();
            // Every call reads the database; nothing here is cached.
            organization = organizationDA.getOrganization(iOrganizationId);
            organizationDA.Dispose();
            // A missing organization is reported as an exception that carries the id, never as a
            // null result. For example, id 42 with no row gives "Organization (id:42) does not
            // exist".
            if (organization == null)
            {
                throw new Exception(string.Format("Organization (id:{0}) does not exist", iOrganizationId));
            }
            return organization;
        }

        /// <summary>
        /// Gets the organization.
        /// </summary>
        /// <returns>returns the organization</returns>
        public COrganization getOrganizationEx()
        {
            if (this.m_DefaultOrganization == null)
            {
                // The first organization returned by the DA list becomes the default.
                // FindFirstOrganization throws when the list is empty, and in that case the field
                // stays null.
                this.m_DefaultOrganization = this.FindFirstOrganization();
            }

            return this.m_DefaultOrganization;
        }

        /// <summary>
        /// Gets the user organization.
        /// </summary>
        /// <param name="idUser">The user id.</param>
        /// <returns>returns the organization</returns>
        public COrganization getUserOrganization(int idUser)
        {
            COrganization organization = null;
            COrganizationManagerDA organizationDA = new COrganizationManagerDA();
            List<COrganization> organizations = organizationDA.getUserOrganizations(idUser);
            organizationDA.Dispose();

            // When the user belongs to several organizations, only the first one in the DA's order
            // is used.
            if (organizations.Count > 0)
            {
                organization = organizations[0];
            }
            else
            {

                try
                {
                    // With no membership rows, the user falls back to organization id 1. If that
                    // lookup throws, the error is wrapped with the original as its inner
                    // exception.
                    organization = this.getOrganization(1);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Organization does not exist"), ex);
                }

            }

            return organization;
        }

        /// <summary>
        /// Gets the organizations count.
        /// </summary>
        /// <returns>returns the organizations count.</returns>
        public int getOrganizationsCount()
        {
            // The count is loaded lazily once per instance. Organizations added later are not
            // reflected until a new manager instance exists.
            if (this.m_iOrganizationsCount == -1)
            {
                COrganizationManagerDA organizationDA = new COrganizationManagerDA();
                this.m_iOrganizationsCount = organizationDA.TotalOrganizations();
                organizationDA.Dispose();
            }
            return this.m_iOrganizationsCount;
        }

        /// <summary>
        /// Determines whether [is multi organization].
        /// </summary>
        /// <returns>returns multi organization.</returns>
        public bool isMultiOrganization()
        {
            // The installation counts as multi-organization only when there are two or more
            // organizations. A count of 0 or 1 gives false.
            bool isMultiOrg = getOrganizationsCount() > 1;
            return isMultiOrg;
        }

        /// <summary>
        /// Gets the organization with the process.
        /// </summary>
        /// <param name="idProcess">The id process.</param>
        /// <returns>Return the organization who is valid for the process.</returns>
        public COrganization getOrganizationByProcess(int idProcess)
        {
            COrganizationManagerDA organizationDA = new COrganizationManagerDA();
            // The DA maps the process to an organization id. getOrganizationEx then throws if that
            // id has no organization.
            int organizationId = organizationDA.getOrganizationProcess(idProcess);
            organizationDA.Dispose();
            return this.getOrganizationEx(organizationId);
        }

        /// <summary>
        /// Gets the process ID with IDWorkingTimeProcess
        /// </summary>
        /// <param name="iWorkingTimeSchema"></param>
        /// <returns></returns>
        public CWorkingTimeSchema getWorkingTimeSchema(int iWorkingTimeSchema)
        {
            // Cached per schema id under the WTS region, with the id converted to a string as the
            // key. For example, schema 3 uses the key "3".
            CWorkingTimeSchema workingTimeSchema = (CWorkingTimeSchema)CCacheManager.GlobalCache.GetData("WTS", iWorkingTimeSchema.ToString());
            if (workingTimeSchema == null)
            {
                COrganizationDA organizationDA = new COrganizationDA();
                System.Data.DataTable oDataTable = organizationDA.getWorkingTimeSchema(iWorkingTimeSchema);
                // When there is no row, workingTimeSchema stays null; that null is what gets
                // passed to the cache and returned to the caller. Only the first row is read, and
                // this overload builds the schema without its guid.
                if (oDataTable.Rows.Count > 0)
                {
                    workingTimeSchema = new CWorkingTimeSchema(Convert.ToInt32(oDataTable.Rows[0]["idWorkingTimeSchema"]),
                        UtilCommons.NullToString(oDataTable.Rows[0]["wtsName"], ""));
                }
                CCacheManager.GlobalCache.Add("WTS", iWorkingTimeSchema.ToString(), workingTimeSchema);
            }
            return workingTimeSchema;
        }

        /// <summary>
        /// Gets the working time schemas
        /// </summary>
        /// <returns> list of working time schemas</returns>
        public List<CWorkingTimeSchema> getWorkingTimeSchema()
        {
            COrganizationDA organizationDA = new COrganizationDA();
            // Builds one schema per row, including the guid, and caches nothing, so every call
            // queries the database. EmptyToGuid receives the column's string form.
            return organizationDA.getWorkingTimeSchema()
                .Rows
                .Cast<DataRow>()
                .Select(row =>
                            new CWorkingTimeSchema(
                                Convert.ToInt32(row["idWorkingTimeSchema"]),
                                UtilCommons.NullToString(row["wtsName"], ""),
                                UtilCommons.EmptyToGuid(row["guidWorkingTimeSchema"].ToString()))).ToList();
        }

        /// <summary>
        /// Gets the working time schema for a user
        /// </summary>
        /// <param name="iUserId"></param>
        /// <returns></returns>
        public CWorkingTimeSchema getWorkingTimeSchemaByUserId(int iUserId)
        {
            CWorkingTimeSchema workingTimeSchema = null;
            COrganizationDA organizationDA = new COrganizationDA();
            System.Data.DataTable oDataTable = organizationDA.getWorkingTimeSchemaByUserId(iUserId);
            // Not cached, unlike the overload by schema id. The result is null when the user has
            // no row, and only the first row is used.
            if (oDataTable.Rows.Count > 0)
            {
                workingTimeSchema = new CWorkingTimeSchema(Convert.ToInt32(oDataTable.Rows[0]["idWorkingTimeSchema"]),
                    UtilCommons.NullToString(oDataTable.Rows[0]["wtsName"], ""),
                    UtilCommons.EmptyToGuid(oDataTable.Rows[0]["guidWorkingTimeSchema"].ToString()));
            }
            return workingTimeSchema;
        }

        /// <summary>
        /// Gets the working time user data collection.
        /// </summary>
        /// <param name="iUserId">The user id.</param>
        /// <returns></returns>
        public CWorkingTimeUserDataCollection getWorkingTimeUserDataCollection(int iUserId)
        {
            // Cached per user id under WTSUD; SaveUserWorkingTimeData removes this entry when the
            // data changes.
            CWorkingTimeUserDataCollection collection = (CWorkingTimeUserDataCollection)CCacheManager.GlobalCache.GetData("WTSUD", iUserId.ToString());
            if (collection == null)
            {
                collection = new CWorkingTimeUserDataCollection();
                try
                {
                    COrganizationDA organizationDA = new COrganizationDA();
                    System.Data.DataTable oDataTable = organizationDA.getWorkingTimeUserDataCollection(iUserId);
                    foreach (System.Data.DataRow oDataRow in oDataTable.Rows)
                    {
                        // Null columns fall back to defaults: weekDay becomes 0, isWorking becomes
                        // false, and fromDate or toDate become DateTime.MinValue. The five from/to
                        // time pairs are passed on as raw strings.
                        collection.Add(new CWorkingTimeData(Convert.ToInt32(oDataRow["idWorkingTimeData"]),
                                UtilCommons.NullToInt(oDataRow["weekDay"], 0),
                                UtilCommons.NullToBool(oDataRow["isWorking"], false),
                                UtilCommons.IsNull(oDataRow["fromDate"]) ? DateTime.MinValue : Convert.ToDateTime(oDataRow["fromDate"]),
                                UtilCommons.IsNull(oDataRow["toDate"]) ? DateTime.MinValue : Convert.ToDateTime(oDataRow["toDate"]),
                                oDataRow["fromTime1"].ToString(), oDataRow["toTime1"].ToString(),
                                oDataRow["fromTime2"].ToString(), oDataRow["toTime2"].ToString(),
                                oDataRow["fromTime3"].ToString(), oDataRow["toTime3"].ToString(),
                                oDataRow["fromTime4"].ToString(), oDataRow["toTime4"].ToString(),
                                oDataRow["fromTime5"].ToString(), oDataRow["toTime5"].ToString()));
                    }
                    // The collection is cached only after every row has been added. If a row
                    // conversion throws, no entry is stored.
                    CCacheManager.GlobalCache.Add("WTSUD", iUserId.ToString(), collection);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return collection;
        }

        /// <summary>
        /// Update the user working times
        /// </summary>
        /// <param name="idUser">the user's id</param>
        /// <param name="guidDefaultBaseSchema">the selected base schema</param>
        /// <param name="data">working times data</param>
        /// <returns></returns>
        public bool SaveUserWorkingTimeData(int idUser, Guid guidDefaultBaseSchema, WorkingTimeSchemaData data)
        {
            COrganizationDA organizationDA = new COrganizationDA();
            bool saved = organizationDA.SaveWorkingTimeUserData(idUser, guidDefaultBaseSchema, data);
            // The WTSUD cache entry for this user is removed, so
            // getWorkingTimeUserDataCollection reloads the hours on the next read.
            CCacheManager.GlobalCache.Remove("WTSUD", idUser.ToString());
            // The cache entry is removed whether or not saved is true, so a failed save still
            // forces a reload on the next read.
            return saved;
        }

        /// <summary>
        /// Gets the organizations.
        /// </summary>
        /// <returns>returns the organization array list</returns>
        public ArrayList getOrganizations()
        {
            try
            {
                COrganizationManagerDA organizationDA = new COrganizationManagerDA();
                // Returns the DA list as it is; each element is expected to be a COrganization,
                // because FindFirstOrganization casts it that way.
                ArrayList aOrganizations = organizationDA.getOrganizations();
                organizationDA.Dispose();
                return aOrganizations;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Verifies if current model is multi organization. Returns null if it is or the organization if not.
        /// </summary>
        /// <returns></returns>
        public COrganization GetUniqueOrganization()
        {
            COrganization result = null;
            // In a multi-organization installation this returns null without touching the cache.
            if (!isMultiOrganization())
            {
                // Stored in the global cache under OUPR/uniqueOrg, which is separate from
                // m_DefaultOrganization, although both are filled by FindFirstOrganization.
                result = (COrganization)CCacheManager.GlobalCache.GetData("OUPR", "uniqueOrg");
                if (result == null)
                {
                    result = this.FindFirstOrganization();
                    CCacheManager.GlobalCache.Add("OUPR", "uniqueOrg", result);
                }
            }
            return result;
        }

        private COrganization FindFirstOrganization()
        {
            System.Collections.ArrayList organizations;

            COrganizationManagerDA organizationDA = new COrganizationManagerDA();
            organizations = organizationDA.getOrganizations();
            organizationDA.Dispose();
            if (organizations.Count > 0)
            {
                // The DA's first element is taken as the organization, so the DA's order decides
                // which one is the default.
                return (COrganization)organizations[0];
            }
            else
            {
                throw new Exception(string.Format("Organization does not exist"));
            }
        }
    }
}
