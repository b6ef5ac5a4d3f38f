/*
 * Exposes task alarm operations to REST handlers. These cover reading, adding, editing and
 * deleting alarms, managing alarm recipients, and listing the lapse, recurrence, schedule-type and
 * boss-level options. Work is delegated to IBLAlarm, and DataTable or rule results are turned into
 * Alarm and KeyValueVO objects by a HandlerVOAssembler built in the constructor. The add, edit,
 * delete and enable calls catch every exception and report it only as false, while the read and
 * recipient calls let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Authentication.Service;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz;
using PrireNor.Web.Services.Rest.AlarmHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.AlarmHandler.Util;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.BusinessRules;
using Prirenor.Metadata.BusinessRules.Rules;
using PrireNor.WFES;

namespace PrireNor.Web.Services.Rest.AlarmHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class AlarmHandlerFacade : IAlarmHandlerFacade
    {
        private IAuthenticationService _authenticationService;
        private IBLAlarm _alarmFacade;
        private HandlerVOAssembler voAssembler;

        /// <summary>
        /// Return the authentication service
        /// </summary>
        private IAuthenticationService AuthenticationService
        {
            get { return _authenticationService; }
        }

        /// <summary>
        /// Gets the alarm facade.
        /// </summary>
        /// <value>
        /// The alarm facade.
        /// </value>
        private IBLAlarm AlarmFacade
        {
            get { return _alarmFacade; }
        }

        public AlarmHandlerFacade(IAuthenticationService authenticationService, IBLAlarm alarmFacade, IUserManagerFactory userManagerFactory)
        {
            _authenticationService = authenticationService;
            _alarmFacade = alarmFacade;
            // One assembler per facade instance; it creates its user manager lazily, only on first
            // use.
            voAssembler = new HandlerVOAssembler(userManagerFactory);
        }

        public List<Alarm> GetTaskAlarms(int idTask)
        {
            DataTable alarmsList = AlarmFacade.GetTaskAlarmsList(idTask);
            var result = voAssembler.AssemblyAlarms(alarmsList);

            return result;
        }

        public bool AddAlarm(Alarm alarm)
        {
            try
            {
                // The new id from the business layer is written back onto the caller's alarm, so
                // after a true result the caller sees IdAlarm set. RecurrMode, LapseMode and
                // ScheduleType are dereferenced without checks; a null one throws inside the try
                // and becomes false.
                alarm.IdAlarm = AlarmFacade.AddAlarm(alarm.IdTask, alarm.RecurrMode.Id, alarm.LapseMode.Id, alarm.AlarmTime, alarm.AlarmRecurrTime, alarm.SendAlarms, alarm.ScheduleType.Id);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool EditAlarm(Alarm alarm)
        {
            try
            {
                // Same argument order as AddAlarm, with IdAlarm appended to identify the row being
                // changed.
                AlarmFacade.EditAlarm(alarm.IdTask, alarm.RecurrMode.Id, alarm.LapseMode.Id, alarm.AlarmTime, alarm.AlarmRecurrTime, alarm.SendAlarms, alarm.ScheduleType.Id, alarm.IdAlarm);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool DeleteAlarm(int idAlarm)
        {
            try
            {
                AlarmFacade.DeleteAlarm(idAlarm);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool EnableDiableAlarms(int idTask)
        {
            try
            {
                AlarmFacade.EnableAlarms(idTask);
                // The task's cached entry in region "TSK" is dropped so later reads reload it;
                // task 42 uses key "42". If EnableAlarms throws, the cache is left as it was.
                CCacheManager.GlobalCache.Remove("TSK", idTask.ToString());
            }
            catch
            {
                return false;
            }
            return true;
        }

        public List<KeyValueVO> GetBossLevel()
        {
            // The boss levels arrive as SystemRule objects, and each one becomes a pair of the
            // rule GUID and the rule name.
            var bLevel = AlarmFacade.CreateBossLevelListAsList();
            var result = voAssembler.AssemblyRuleList(bLevel);

            return result;
        }

        public List<KeyValueVO> GetAlarmRecipients(int idAlarm)
        {
            List<KeyValueVO> listRecipients = new List<KeyValueVO>();
            DataTable dt = AlarmFacade.UpdateRecipientsList(idAlarm);
            foreach (DataRow rows in dt.Rows)
            {
                // Each recipient row's guidRule must parse as a GUID, otherwise the exception
                // escapes this method.
                Guid guid = new Guid(rows["guidRule"].ToString());
                // The rule is resolved through the globally located metadata manager and cache
                // manager, not through injected services.
                Prirenor.Metadata.Rule rule = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetRuleById(guid, Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Cache.ICacheManager>.Service);
                // The pair's id is the recipient row id, not the rule GUID, and its text is the
                // rule's display name.
                listRecipients.Add(new KeyValueVO(Convert.ToInt32(rows["idAlarmRecipient"].ToString()), rule.DisplayName));
            }

            return listRecipients;
        }

        public bool AddRecipientToAlarm(int idAlarm, Guid idRecipient)
        {
            return AlarmFacade.AddRecipientToAlarm(idAlarm, idRecipient);
        }

        public Dictionary<int, bool> DeleteRecipientsToAlarm(List<int> idAlarmRecipients)
        {
            return AlarmFacade.DeleteRecipientsToAlarm(idAlarmRecipients);
        }

        public List<KeyValueVO> GetLapseMode()
        {
            // The workflow manager's ExtendedDurationEnabled flag is passed through to the list
            // builder.
            var dt = AlarmFacade.CreateLapseModeList(CWorkflowManager.ExtendedDurationEnabled);
            // For "idLapseMode" the assembler parses the id as EAlarmLapseMode and looks up the
            // enum name in resources, so the lmName column does not supply the text.
            var result = voAssembler.AssemblyList(dt, "idLapseMode", "lmName");

            return result;
        }

        public List<KeyValueVO> GetRecurrMode()
        {
            var dt = AlarmFacade.CreateRecurModeList();
            // For "idAlarmRecurMode" the text comes from the EAlarmRecurrMode name looked up in
            // resources, falling back to the bare name when no resource exists.
            var result = voAssembler.AssemblyList(dt, "idAlarmRecurMode", "armName");

            return result;
        }

        public List<KeyValueVO> GetScheduleType()
        {
            DataTable dt = AlarmFacade.CreateTimeIntervalLists();
            // The data is rebuilt as a two-column table of ids and schedule-type names from
            // CAlarmTaskAdmin. AssemblyList for "idSchType" then takes its text from the SchType
            // enum name of each id.
            dt = voAssembler.SetScheduleTypeName(dt, "idSchType", "armName");
            var result = voAssembler.AssemblyList(dt, "idSchType", "armName");

            return result;
        }
    }
}
