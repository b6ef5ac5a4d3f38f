using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Interfaces.AssignationLog;
using Prirenor.Interfaces.CaseLog;
using Prirenor.Interfaces.EntityLog;
using PrireNor.Log;
using PrireNor.Log.Loggers.Assignation;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.BL.Archiving
{
    /// <summary>
    /// The logs of a case and of a user, as 072's case and user handlers, 072's WFE query service and
    /// 042's log pages read them: handed on to 048's transition, entity and case log services (the
    /// store each is configured for); their entries become tables with the columns of 048's own SQL.
    /// A user's administration log is read from the ENTITYLOG and ATTRIBLOG rows of the user entity.
    /// </summary>
    public class DataLogFacade : IDataLogFacade, ITrailInfoFacade
    {
        private static TransitionLogService Transitions
        {
            get { return ServiceLocator.GlobalLazyComponentForLegacyCode<TransitionLogService>.Service; }
        }

        private static EntityLogService Entities
        {
            get { return ServiceLocator.GlobalLazyComponentForLegacyCode<EntityLogService>.Service; }
        }

        /// <summary>048's decryption of logged attribute values: the values are shown as they were logged.</summary>
        private static readonly Func<object, object> AsLogged = value => value;

        /// <summary>The columns of 048's trail SQL that its entries name differently.</summary>
        private static readonly Dictionary<string, string> TrailColumns = new Dictionary<string, string>
        {
            { "IdTransitionTr", "idTransition" }, { "IdTransitionTypeTrans", "idTransitionType" }, { "IdUserTo", "iduser" },
            { "IdTaskToTask", null }, { "IdTransition", null }, { "IdTransitionType", null }, { "IdUser", null }, { "FullName_1", null }
        };

        public DataTable GetUserAdminLog(int idUser)
        {
            // The changes administrators made to the user's own row (entity WFUSER).
            return BLData.Table("SELECT ENTITYLOG.elEntryDate AS entryDate, ENTLOGOPTYPE.EntLogOpTypeName AS opType, WFUSER.fullName AS UserAdmin,"
                + " ATTRIB.attribDisplayName AS displayName, ATTRIBLOG.alNewValue AS itemValue, ENTITYLOG.idEntLogOpType AS idType, ENTITYLOG.idSurrogateKey AS idKey"
                + " FROM ENTITYLOG INNER JOIN ENTITY ON ENTITY.idEnt = ENTITYLOG.idEnt INNER JOIN ENTLOGOPTYPE ON ENTLOGOPTYPE.idEntLogOpType = ENTITYLOG.idEntLogOpType"
                + " LEFT JOIN WFUSER ON WFUSER.idUser = ENTITYLOG.idUser LEFT JOIN ATTRIBLOG ON ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog"
                + " LEFT JOIN ATTRIB ON ATTRIB.idAttrib = ATTRIBLOG.idAttrib WHERE ENTITY.entSrc = @entSrc AND ENTITYLOG.idSurrogateKey = @idUser ORDER BY ENTITYLOG.elEntryDate",
                "@entSrc", "WFUSER", "@idUser", idUser);
        }

        public DataTable GetActivityLog(int idCase)
        {
            // The columns of 048's activity-log SQL.
            DataTable log = new DataTable("ACTIVITYLOG");
            foreach (string column in new[] { "idTransitionLog", "idTaskFrom", "TaskFromDisplayName", "idTaskType", "guidTask", "idTaskTo", "idTaskTypeTO", "TaskToDisplayName", "fullName", "tlEntryDate", "idWorkItemFrom", "guidTaskFrom", "guidTaskTo" })
            {
                log.Columns.Add(column, column == "tlEntryDate" ? typeof(DateTime) : typeof(object));
            }
            foreach (TransitionTrailLogInfo entry in Transitions.GetActivityLog(idCase))
            {
                log.Rows.Add(entry.IdTransitionLog, entry.IdTaskFrom, entry.TskNameFrom, entry.IdTaskType, entry.GuidTaskFrom, entry.IdTaskToTask, entry.IdTaskTypeTO,
                    entry.TskNameTo, entry.FullName, entry.TlEntryDate, entry.IdWorkItemFrom, entry.GuidTaskFrom, entry.GuidTaskTo);
            }
            return log;
        }

        public List<CaseActivityDetailLog> GetActivityDetailLogEntry(int idCase, long idWorkitemFrom)
        {
            return Entities.GetActivityDetailLogEntry(idCase, idWorkitemFrom, AsLogged);
        }

        public List<EntityLogInfo> GetEntityLogEntry(int idCase)
        {
            return Entities.GetEntityLogInfoResult(idCase);
        }

        public List<UserLogDetailInfo> GetEntityDetailLogEntry(int idCase, int idEnt, string userFullName, string attribDisplayName)
        {
            return Entities.GetEntityDetailLogEntry(idEnt, idCase, userFullName, attribDisplayName, AsLogged);
        }

        public List<UserLogDetailInfo> GetUserLogEntry(int idCase)
        {
            return Entities.GetUserLogEntry(idCase);
        }

        public List<UserLogDetailInfo> GetUserDetailLogEntry(int idCase, int idUser, string userFullName, string attribDisplayName)
        {
            return Entities.GetUserLogInfoResult(idCase, idUser, userFullName, attribDisplayName, AsLogged);
        }

        public List<AdminLogInfo> GetAdminLog(int idCase)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<CaseLogService>.Service.GetAdminLog(idCase);
        }

        public DataTable GetTrailUsers(int idCase, Guid guidTask)
        {
            return TrailTable(Transitions.GetTrailUsers(idCase, guidTask));
        }

        public DataTable GetTrailInfoWithoutUsers(Guid guid)
        {
            return TrailTable(Transitions.GetTrailInfoWithoutUsers(guid));
        }

        public DataTable GetTrailInfo(int idCase)
        {
            return TrailTable(Transitions.GetTrailInfo(idCase));
        }

        public DataTable LocalizeDataTable(DataTable dtData)
        {
            // Task names are localized by their guid (the resource catalog, 088) where the table has them.
            foreach (KeyValuePair<string, string> task in new Dictionary<string, string> { { "guidTaskFrom", "TaskFromDisplayName" }, { "guidTaskTo", "TaskToDisplayName" } })
            {
                if (dtData.Columns.Contains(task.Key) && dtData.Columns.Contains(task.Value))
                {
                    dtData = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service
                        .LocalizeDataTableColumn(dtData, task.Key, "DisplayName", task.Value, false);
                }
            }
            return dtData;
        }

        /// <summary>The trail entries with the columns of 048's trail SQL (and the work item state its users' query adds, unknown here).</summary>
        private static DataTable TrailTable(IEnumerable<TransitionTrailLogInfo> entries)
        {
            DataTable trail = new DataTable("TRAILINFO");
            var properties = typeof(TransitionTrailLogInfo).GetProperties().Where(p => !TrailColumns.ContainsKey(p.Name) || TrailColumns[p.Name] != null).ToList();
            foreach (var property in properties)
            {
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                trail.Columns.Add(TrailColumns.ContainsKey(property.Name) ? TrailColumns[property.Name] : property.Name, type);
            }
            trail.Columns.Add("idWorkItemState", typeof(int));
            foreach (TransitionTrailLogInfo entry in entries)
            {
                DataRow row = trail.NewRow();
                for (int i = 0; i < properties.Count; i++)
                {
                    row[i] = properties[i].GetValue(entry) ?? DBNull.Value;
                }
                trail.Rows.Add(row);
            }
            return trail;
        }
    }
}
