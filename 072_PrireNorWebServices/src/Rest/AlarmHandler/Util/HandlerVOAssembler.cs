using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz;
using PrireNor.Web.Services.Rest.AlarmHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.WFES;
using PrireNor.UI;

namespace PrireNor.Web.Services.Rest.AlarmHandler.Util
{
    /// <summary>
    /// Maps alarm handler data tables and rule lists into the value objects the REST layer returns.
    /// Localized names come from the shared resource manager.
    /// </summary>
    public class HandlerVOAssembler
    {
        private Lazy<IUserManager> _userManager;

        /// <summary>
        /// The user manager
        /// </summary>
        private IUserManager UserManager
        {
            get { return _userManager.Value; }
        }

        #region Constructors

        public HandlerVOAssembler(IUserManagerFactory userManagerFactory)
        {
            // The user manager is created only on first use of UserManager. Building the assembler
            // therefore never calls the factory.
            _userManager = new Lazy<IUserManager>(
                () =>
                {
                    return userManagerFactory.CreateUserManager();
                });
        }

        #endregion Constructors

        /// <summary>
        /// Assembly Alarms list from datatable
        /// </summary>
        /// <param name="dtAlarm">Datatable with Alarms information</param>
        /// <returns>List with Alarms information</returns>
        public List<Alarm> AssemblyAlarms(DataTable dtAlarm)
        {
            // One admin instance serves every row. It only resolves schedule type names.
            CAlarmTaskAdmin taskAdmin = new CAlarmTaskAdmin();
            List<Alarm> lstAlarmsVO = new List<Alarm>();
            foreach (DataRow row in dtAlarm.Rows)
            {
                Alarm alarmVO = new Alarm();

                // Convert.ToInt32 throws on a DBNull column, so every listed column must be filled
                // for each row. IdTask is never set here and stays 0.
                alarmVO.IdAlarm = Convert.ToInt32(row["idAlarm"]);
                alarmVO.LapseMode = new KeyValueVO(Convert.ToInt32(row["idLapseMode"]), Convert.ToString(row["lmName"]));
                alarmVO.RecurrMode = new KeyValueVO(Convert.ToInt32(row["idAlarmRecurMode"]), Convert.ToString(row["armName"]));
                // The schedule name is recomputed from idSchType rather than read from the row.
                alarmVO.ScheduleType = new KeyValueVO(Convert.ToInt32(row["idSchType"]), taskAdmin.GetScheduleTypeName(Convert.ToInt32(row["idSchType"])));
                alarmVO.AlarmTime = Convert.ToInt32(row["alarmTime"]);
                alarmVO.AlarmRecurrTime = Convert.ToInt32(row["recurrTime"]);
                alarmVO.SendAlarms = Convert.ToBoolean(row["sendAlarms"]);
                alarmVO.SendToCurrAssignee = Convert.ToInt32(row["sendToCurrAssignee"]);
                lstAlarmsVO.Add(alarmVO);
            }
            return lstAlarmsVO;
        }

        /// <summary>
        /// Assembly list from datatable to get into neutral id-name objects
        /// </summary>
        /// <param name="dt">Datarow with information</param>
        /// <param name="idName">Id's column in dataTable</param>
        /// <param name="displayName">Name's column in dataTable</param>
        /// <returns>List with information</returns>
        public List<KeyValueVO> AssemblyList(DataTable dt, string idName, string displayName)
        {
            List<KeyValueVO> lst = new List<KeyValueVO>();
            foreach (DataRow row in dt.Rows)
            {
                Guid idGuid = Guid.Empty;
                int idRow = 0;
                string msg = "";

                KeyValueVO kvo;

                // Rule rows carry a Guid id, so they read the RuleGuid and Name columns and ignore
                // idName and displayName. A missing or malformed RuleGuid throws FormatException.
                if (idName == "idRule")
                {
                    idGuid = new Guid(row["RuleGuid"].ToString());
                    msg = row["Name"].ToString();

                    kvo = new KeyValueVO(idGuid, msg);
                }
                else
                {
                    idRow = Convert.ToInt32(row[idName]);
                    // The numeric id is passed as text because the localizers parse it back into
                    // an enum by its number.
                    msg = row[idName].ToString();

                    kvo = new KeyValueVO { Id = idRow, DisplayName = LocalizeMessage(idName, msg, row[displayName].ToString()) };
                }

                lst.Add(kvo);
            }
            return lst;
        }

        /// <summary>
        /// Turns system rules into Guid/name pairs in input order. An empty list gives an empty
        /// result.
        /// </summary>
        public List<KeyValueVO> AssemblyRuleList(IReadOnlyList<SystemRule> ruleList)
        {
            List<KeyValueVO> lst = new List<KeyValueVO>();

            foreach (SystemRule rule in ruleList)
            {
                KeyValueVO kvo = new KeyValueVO(rule.RuleGuid, rule.Name);
                lst.Add(kvo);
            }

            return lst;
        }

        /// <summary>
        /// Get Schedule Type Names for every row in dataTable given
        /// </summary>
        /// <param name="dt">Datarow with information</param>
        /// <param name="idName">Id'd column in dataTable</param>
        /// <param name="displayName">Name's column in dataTable</param>
        /// <returns>Datatable with id and name</returns>
        public DataTable SetScheduleTypeName(DataTable dt, string idName, string displayName)
        {
            // Builds a fresh two-column table with untyped columns. The names are computed per row
            // instead of copied from the source table.
            CAlarmTaskAdmin taskAdmin = new CAlarmTaskAdmin();
            DataTable dtTemp = new DataTable();
            dtTemp.Columns.Add(idName);
            dtTemp.Columns.Add(displayName);

            foreach (DataRow row in dt.Rows)
            {
                DataRow dr = dtTemp.NewRow();
                dr[idName] = row[idName];
                dr[displayName] = taskAdmin.GetScheduleTypeName(Convert.ToInt32(row[idName]));
                dtTemp.Rows.Add(dr);
                // Rows are accepted as they are added, so the copy holds no pending changes.
                dtTemp.AcceptChanges();
            }

            return dtTemp;
        }

        #region "LOCALIZED"

        /// <summary>
        /// Localized some special msssages with mapping the enums
        /// </summary>
        /// <param name="idName">Identifier enum to mapp</param>
        /// <param name="idMode">Value of the enum to search in resources</param>
        /// <param name="displayName">Name used when no mapping applies</param>
        /// <returns>Localizes value</returns>
        private string LocalizeMessage(string idName, string idMode, string displayName = "")
        {
            string value = string.Empty;
            // An idName with no case yields an empty string, not the row's display name.
            switch (idName)
            {
                case "idLapseMode":
                    value = LocalizeLapseMessage(idMode);
                    break;
                case "idAlarmRecurMode":
                    value = LocalizeAlarmMessage(idMode);
                    break;
                case "idSchType":
                    value = LocalizeSchMessage(idMode);
                    break;
                case "idRule":
                    value = displayName;
                    break;
                case "idAlarmRecipient":
                    value = displayName;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Localizes the lapse mode.
        /// </summary>
        /// <param name="idLapseMode">The identifier lapse mode.</param>
        /// <returns>String value mapped and translated</returns>
        private string LocalizeLapseMessage(string idLapseMode)
        {
            // Enum.Parse on a number string such as "3" gives that enum value even when no member
            // is defined for it. ToString then returns "3", so the resource lookup falls back to
            // "3".
            EAlarmLapseMode value = ObjectToEnum<EAlarmLapseMode>(idLapseMode);
            // Strips "iration" so a member name like "Expiration" looks up the resource key "Exp".
            return LocalizeMsg(value.ToString().Replace("iration", ""));
        }

        /// <summary>
        /// Localizes the alarm message.
        /// </summary>
        /// <param name="idAlarmMode">The identifier alarm mode.</param>
        /// <returns>String value mapped and translated</returns>
        private string LocalizeAlarmMessage(string idAlarmMode)
        {
            EAlarmRecurrMode value = ObjectToEnum<EAlarmRecurrMode>(idAlarmMode);
            return LocalizeMsg(value.ToString());
        }

        /// <summary>
        /// Localizes the sch message.
        /// </summary>
        /// <param name="idSchMode">The identifier sch mode.</param>
        /// <returns>String value mapped and translated</returns>
        private string LocalizeSchMessage(string idSchMode)
        {
            SchType value = ObjectToEnum<SchType>(idSchMode);
            // Schedule names are not resource-translated; the enum member name is returned as is.
            return value.ToString();
        }

        /// <summary>
        /// Localizes the MSG.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        private string LocalizeMsg(string msg)
        {
            // A missing resource key returns the key itself, so the caller always gets a non-null
            // label.
            return CResourceManager.RM.GetString(msg) ?? msg;
        }

        /// <summary>
        /// Objects to enum.
        /// </summary>
        /// <param name="o">The o.</param>
        private T ObjectToEnum<T>(string o)
        {
            // Case-sensitive parse. An empty or non-matching name throws ArgumentException.
            return (T)Enum.Parse(typeof(T), o);
        }

        #endregion
    }
}
