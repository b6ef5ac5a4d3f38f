/*
 * Builds the view objects behind a case's process diagrams: the activity map, a single activity
 * summary and the subprocess list. Each public method loads the caller's credential from the HTTP
 * context and fetches raw rows from the process engine manager. It filters those rows with the
 * process util access check and swaps in localized names from the resource catalog's DisplayName
 * metadata, with the engine's own name as the fallback. Dates pass through FormatDateTime, which
 * converts them to the user's time zone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PrireNor.Authentication;
using PrireNor.BL.Process;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using PrireNor.WFES.ProcessEngine;
using System.Web;
using PrireNor.Defs;
using Prirenor.BusinessEntities.Processes;
using PrireNor.Authentication.Service;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Services;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class ProcessesMapHandlerFacade : IProcessesMapHandlerFacade
    {
        readonly IProcessEngineManager _processManager;
        readonly IResourceCatalog _resourceCatalog;
        private readonly IScopeManager _scopeManager;
	    private readonly IProcessUtil _processUtil;
    	private readonly IAuthenticationService _authentication;
        private readonly IUserPictureService _userPictureService;

        public ProcessesMapHandlerFacade(IProcessEngineManager processManager, IResourceCatalog resourceCatalog, IScopeManager scopeManager, IProcessUtil processUtil, IAuthenticationService authentication, IUserPictureService userPictureService)
        {
            _processManager = processManager;
            _resourceCatalog = resourceCatalog;
            _scopeManager = scopeManager;
            _processUtil = processUtil;
            _authentication = authentication;
            _userPictureService = userPictureService;
        }

		public ActivityMapVO GetProcessMap(HttpContext context, string radNumber)
        {
            ICredential credential = _authentication.LoadCredential(context);
            List<ActivityMap> activityMaps = _processManager.GetDataActivityMap(radNumber);
            ActivityMapVO activityMap = new ActivityMapVO();
            // Access is checked against the case of the first entry, and a denial returns an
            // empty map; entries of other cases the user may not see are then dropped. With a
            // null or empty list the check is skipped, and a null list then throws in the loop.
            if (activityMaps?.Count > 0 && !_processUtil.HasAccesToInfoProccessDiagrams(activityMaps[0].IdCase, credential))
            {
                return activityMap;
            }
            // Every remaining entry is checked again, including the first, so the map only holds
            // activities from cases the user may see.
            activityMaps = activityMaps?.FindAll(a => _processUtil.HasAccesToInfoProccessDiagrams(a.IdCase, credential));
            foreach (ActivityMap activity in activityMaps)
            {
                // The display name is preferred over the internal activity name and only serves as
                // the default when the catalog has no DisplayName metadata for the task.
                string activityName = !string.IsNullOrEmpty(activity.DisplayNameActivity) ? activity.DisplayNameActivity : activity.NameActivity;
                // Each ActivityVO is given the whole filtered list, so anything it derives from
                // sibling activities sees only accessible entries.
                ActivityVO activityVO = new ActivityVO(activity, activityMaps)
                {
                    Name = _resourceCatalog.GetStringMetadata(activity.GuidTask, "DisplayName", activityName),
                    CreationDate = FormatDateTime(credential, activity.InitDateActivity)
                };
                // Processes is keyed by process Guid, so three activities of one process add a
                // single entry, named from the first of them.
                if (!activityMap.Processes.ContainsKey (activity.GuidProcess))
                {
                    activityMap.Processes.Add(activity.GuidProcess, _resourceCatalog.GetStringMetadata(activity.GuidProcess, "DisplayName", activity.NameProcess));
                }
                activityMap.Activities.Add(activityVO);
            }
			return activityMap;
		}
        
		public ActivitySummaryVO GetActivitySumary(HttpContext context, Guid guidWorkItem)
        {
				var credential = _authentication.LoadCredential(context);
            
				var activityMap = _processManager.GetDataActivitySummary(guidWorkItem);
            
				ActivitySummaryVO activitySummaryvo = new ActivitySummaryVO();

				// As in GetProcessMap, a denied case yields an empty summary object rather than an
				// error.
				if (!_processUtil.HasAccesToInfoProccessDiagrams(activityMap.IdCase, credential))
				{
					return activitySummaryvo;
				}
            
				// IdUser is nullable; a photo is fetched only for an activity with an assigned
				// user, at the default 50 by 50 size.
				if (activityMap.IdUser != null)
				{
					activitySummaryvo.AssigneePhoto = GetUserPicture((int)activityMap.IdUser);
				}
            
				activitySummaryvo.IdCase = activityMap.IdCase;
				// With several assignees, one resource string from the catalog replaces the
				// individual name; it is read through the service locator, not the injected
				// catalog.
				activitySummaryvo.AssigneeName = activityMap.HasManyAssignees ? ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("knowing-case-ownership-current-user") : activityMap.AssigneeName;
				activitySummaryvo.Process = _resourceCatalog.GetStringMetadata(activityMap.GuidProcess, "DisplayName", activityMap.NameProcess);
				activitySummaryvo.EndDate = FormatDateTime(credential, activityMap.FinishDateActivity);
				activitySummaryvo.StartDate = FormatDateTime(credential, activityMap.InitDateActivity);
			return activitySummaryvo;
        }

		public List<SubProcessVO> GetSubProcessMap(HttpContext context, string radNumber)
            {
                ICredential credential = _authentication.LoadCredential(context);
            List<ProcessMap> processMaps = _processManager.GetDataProcesMap(radNumber);
                List<SubProcessVO> listSubProcess = new List<SubProcessVO>();
			// Unlike GetProcessMap there is no early return: each entry is checked on its own and
			// denied ones are skipped, so the list may come back empty.
			foreach (ProcessMap processMap in processMaps)
                {
				if (_processUtil.HasAccesToInfoProccessDiagrams(processMap.IdCase, credential))
                {
					SubProcessVO subProcess = new SubProcessVO(processMap);
					subProcess.Name = _resourceCatalog.GetStringMetadata(processMap.GuidProcess, "DisplayName", processMap.NameProcess);
					subProcess.EstimatedDate = FormatDateTime(credential, processMap.EstimatedDate);
					subProcess.FinishDate = FormatDateTime(credential, processMap.FinishDate);
					subProcess.CreationDate = FormatDateTime(credential, processMap.InitDate);
					listSubProcess.Add(subProcess);
                }
            }
			return listSubProcess;
        }

        /// <summary>
        /// Returns an empty string for null. Otherwise it converts the date to the user's time zone
        /// and formats it with the invariant pattern "MM/dd/yyyy HH:mm:ss". ToString still runs
        /// under the current culture, so "/" and ":" become that culture's date and time
        /// separators.
        /// </summary>
        public string FormatDateTime(ICredential credential, DateTime? date)
        {
            if (date == null)
            {
                return String.Empty;
            }
            DateTime dateTime = (DateTime)date;
            // A credential that is not a CCredential becomes null through the "as" cast, and the
            // date is then left in server time.
            dateTime = GetGlobalizationDate(credential as CCredential, dateTime);
            var pattern = CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.InvariantCulture.DateTimeFormat.LongTimePattern;
            return dateTime.ToString(pattern);
        }
       
        private DateTime GetGlobalizationDate(CCredential credential, DateTime date)
        {
            // A fresh globalization helper is built on every call from the credential's time zone
            // name; no conversion happens without a credential.
            if (credential != null)
            {
                var globalizationUtil = new BL.CBLGlobalization(credential.TimeZoneName, string.Empty);
                date = globalizationUtil.ServerDateToClientDate(date);
            }
            return date;
        }

        private string GetUserPicture(int idUser, int width = 50, int height = 50)
        {
            // Only the Picture member of the service result is returned; the fourth argument is
            // fixed to false.
            return _userPictureService.GetUserPicture(idUser, width, height, false).Picture;
        }
    }
}
