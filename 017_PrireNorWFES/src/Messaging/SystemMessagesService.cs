/*
 * Builds the subject and body texts of the engine's own messages. Each Get…Text method takes an
 * English template, runs it through Localized so the resource catalog can supply a translation for
 * the current UI culture, and then fills in its tags. Work-item texts go through
 * ReplaceWorkItemTags, which handles the task tags and then passes the text on to
 * ReplaceProcessTags for the case tags. ReplaceTag computes a value only when its tag is present.
 * The GetDefault… methods skip both steps and return the raw templates. The injected catalog is
 * the only state, and the culture is read from the current thread on every call, so the single
 * instance can serve callers in different cultures.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Jobs;
using Prirenor.Settings;
using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.WFES.Messaging
{
    /// <summary>
    /// The texts of the engine's own messages: task notifications, alarms, abort notices, plan
    /// activities, shared smart inboxes, and the case link. Each text is read from the resource
    /// catalog in the current UI culture (key "SystemMessages_&lt;name&gt;Subject" or "...Body"),
    /// its English default otherwise, and its tags are replaced with the work item's and the
    /// case's values. &lt;RecipientFullName&gt; and &lt;Assignees&gt; are left to the senders, which
    /// know the recipients. The case link is the setting PrirenorServerUrl (the portal's address)
    /// followed by the case's detail page.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SystemMessagesService : ISystemMessagesService
    {
        /// <summary>
        /// Relative path of the case detail page; GetCaseLink appends the case id straight after
        /// the equals sign.
        /// </summary>
        private const string CaseDetailPage = "App/ListaDetalle/Detalle.aspx?idCase=";

        /// <summary>
        /// These templates serve as the catalog default and as the fallback text. Any tag that no
        /// replacer here handles stays in the text exactly as written.
        /// </summary>
        private const string TaskNotificationSubject = "<RecipientFullName>: new task <TaskName> in case <CaseNumber>";
        private const string TaskNotificationBody = "The task <TaskName> (<PhaseName>) of case <CaseNumber>, process <ProcDefDisplayName>, is assigned to you since <TaskEntryDate> and is due on <TaskSolutionDate>.\nOpen the case: <CaseLink>";
        private const string AbortNotificationSubject = "Case <CaseNumber> was aborted";
        private const string AbortNotificationBody = "The case <CaseNumber> of the process <ProcDefDisplayName> was aborted while the task <TaskName> was assigned to you.\nCase: <CaseLink>";
        private const string TaskAlarmSubject = "<RecipientFullName>: alarm on task <TaskName> of case <CaseNumber>";
        private const string TaskAlarmBody = "The task <TaskName> of case <CaseNumber>, process <ProcDefDisplayName>, is due on <TaskSolutionDate>.\nAssigned to: <Assignees>\nOpen the case: <CaseLink>";
        private const string AdhocTaskAlarmSubject = "<RecipientFullName>: alarm on activity <TaskName> of case <CaseNumber>";
        private const string AdhocTaskAlarmBody = "The activity <TaskName> of case <CaseNumber> is due on <TaskSolutionDate>.\nAssigned to: <Assignees>\nOpen the case: <CaseLink>";
        private const string ProcessAlarmSubject = "Alarm on case <CaseNumber>";
        private const string ProcessAlarmBody = "The case <CaseNumber> of the process <ProcDefDisplayName> is due on <CaseSolutionDate>.\nAssigned to: <Assignees>\nOpen the case: <CaseLink>";
        private const string ActivityPlanSubject = "<RecipientFullName>: new activity <TaskName> in case <CaseNumber>";
        private const string ActivityPlanBody = "The activity <TaskName> of the plan of case <CaseNumber> is assigned to you.\nOpen the case: <CaseLink>";
        /// <summary>
        /// &lt;OptionName&gt; is filled only by GetDefaultAutomaticNotificationText; no localized
        /// variant of this pair is looked up anywhere in this class.
        /// </summary>
        private const string AutomaticNotificationSubject = "Case <CaseNumber>: <OptionName>";
        private const string AutomaticNotificationBody = "<OptionName> on case <CaseNumber>, process <ProcDefDisplayName>.\nOpen the case: <CaseLink>";
        /// <summary>
        /// The share texts use their own tags, which GetShareSmartInboxText fills with plain
        /// Replace calls rather than ReplaceTag.
        /// </summary>
        private const string ShareSmartInboxSubject = "<Owner> shared the smart inbox <SmartInboxName> with you";
        private const string ShareSmartInboxBody = "<Owner> (<OwnerEmail>) shared the smart inbox <SmartInboxName> with you; it is now among your smart inboxes.";

        /// <summary>
        /// The only instance state. Every lookup passes the calling thread's current UI culture to
        /// the catalog.
        /// </summary>
        private readonly IResourceCatalog _resourceCatalog;

        public SystemMessagesService(IResourceCatalog resourceCatalog)
        {
            _resourceCatalog = resourceCatalog;
        }

        /// <summary>
        /// Returns the untranslated template with all tags still in place, without consulting the
        /// catalog.
        /// </summary>
        public void GetDefaultTaskNotificationText(out string sSubject, out string sBody)
        {
            sSubject = TaskNotificationSubject;
            sBody = TaskNotificationBody;
        }

        public void GetDefaultAbortNotificationText(out string sSubject, out string sBody)
        {
            sSubject = AbortNotificationSubject;
            sBody = AbortNotificationBody;
        }

        /// <summary>
        /// Returns the localized templates with their tags intact; GetAbortNotificationText fills
        /// the tags afterwards.
        /// </summary>
        public void GetAbortNotificationTemplates(CWorkItem workitem, out string subject, out string body)
        {
            subject = Localized("AbortNotificationSubject", AbortNotificationSubject);
            body = Localized("AbortNotificationBody", AbortNotificationBody);
        }

        public NotificationMessage GetDefaultTaskAlarmText()
        {
            return new NotificationMessage(TaskAlarmSubject, TaskAlarmBody);
        }

        public NotificationMessage GetDefaultAdhocTaskAlarmText()
        {
            return new NotificationMessage(AdhocTaskAlarmSubject, AdhocTaskAlarmBody);
        }

        public void GetDefaultProcessAlarmText(out string sSubject, out string sBody)
        {
            sSubject = ProcessAlarmSubject;
            sBody = ProcessAlarmBody;
        }

        public void GetDefaultActivityPlanText(out string sSubject, out string sBody)
        {
            sSubject = ActivityPlanSubject;
            sBody = ActivityPlanBody;
        }

        public void GetDefaultAutomaticNotificationText(string optionName, out string subject, out string body)
        {
            // For example, the optionName "Reopen" gives the subject "Case <CaseNumber>: Reopen".
            // A null optionName removes the tag, because string.Replace treats a null new value as
            // empty.
            subject = AutomaticNotificationSubject.Replace("<OptionName>", optionName);
            body = AutomaticNotificationBody.Replace("<OptionName>", optionName);
        }

        public void GetTaskNotificationText(CWorkItem oWorkItem, out string subject, out string body)
        {
            subject = ReplaceWorkItemTags(oWorkItem, Localized("TaskNotificationSubject", TaskNotificationSubject));
            body = ReplaceWorkItemTags(oWorkItem, Localized("TaskNotificationBody", TaskNotificationBody));
        }

        public void GetAbortNotificationText(CWorkItem oWorkItem, out string subject, out string body)
        {
            // The templates must be fetched first, because the tags can only be replaced once the
            // localized text is known.
            GetAbortNotificationTemplates(oWorkItem, out subject, out body);
            subject = ReplaceWorkItemTags(oWorkItem, subject);
            body = ReplaceWorkItemTags(oWorkItem, body);
        }

        /// <summary>
        /// The adhoc text is chosen only when the work item has a Task and that Task has an
        /// IdAdhocTask. A null Task falls back to the regular task alarm. The subject and body
        /// always use the same choice.
        /// </summary>
        public NotificationMessage GetTaskAlarmText(CWorkItem workitem)
        {
            // An activity of a live (adhoc) process has its own text.
            var adhoc = workitem.Task?.IdAdhocTask != null;
            return new NotificationMessage(
                ReplaceWorkItemTags(workitem, Localized(adhoc ? "AdhocTaskAlarmSubject" : "TaskAlarmSubject", adhoc ? AdhocTaskAlarmSubject : TaskAlarmSubject)),
                ReplaceWorkItemTags(workitem, Localized(adhoc ? "AdhocTaskAlarmBody" : "TaskAlarmBody", adhoc ? AdhocTaskAlarmBody : TaskAlarmBody)));
        }

        public void GetProcessAlarmText(CProcess oProcess, out string subject, out string body)
        {
            subject = ReplaceProcessTags(oProcess, Localized("ProcessAlarmSubject", ProcessAlarmSubject));
            body = ReplaceProcessTags(oProcess, Localized("ProcessAlarmBody", ProcessAlarmBody));
        }

        public string GetCaseLink(long idCase)
        {
            // A null or empty setting makes the method return the relative path alone, for example
            // "App/ListaDetalle/Detalle.aspx?idCase=42".
            var server = CSettingsFactory.Settings["PrirenorServerUrl"];
            if (string.IsNullOrEmpty(server))
            {
                return CaseDetailPage + idCase;
            }

            // Trailing slashes are trimmed before a single one is added, so server values with and
            // without a final '/' give the same link.
            return server.TrimEnd('/') + "/" + CaseDetailPage + idCase;
        }

        public string GetCaseLink(CProcess oProcess)
        {
            // A null process yields an empty string, which turns <CaseLink> into nothing instead
            // of a broken link.
            return oProcess == null ? string.Empty : GetCaseLink(oProcess.Id);
        }

        public string GetCaseLinkRTF(CProcess oProcess)
        {
            if (oProcess == null)
            {
                return string.Empty;
            }

            // An RTF hyperlink field that shows the case number.
            return "{\\field{\\*\\fldinst HYPERLINK \"" + GetCaseLink(oProcess) + "\"}{\\fldrslt{\\ul " + RtfText(oProcess.RadicationNumber) + "}}}";
        }

        public string LocalizedPhase(CWorkItem oWorkItem)
        {
            // A missing Task or Phase gives an empty name. Otherwise the name is looked up in the
            // catalog by the phase's guid.
            var phase = oWorkItem.Task?.Phase;
            return phase == null ? string.Empty : LocalizedName(phase.GuidPhase, phase.DisplayName);
        }

        public string LocalizedProcess(CProcess oProcess)
        {
            // oProcess is dereferenced here, so it must not be null; only a missing process
            // definition is tolerated.
            var definition = oProcess.ProcessDefinition;
            return definition == null ? string.Empty : LocalizedName(definition.GuidWfClass, definition.DisplayName);
        }

        public string LocalizedTask(CWorkItem oWorkItem)
        {
            return oWorkItem.Task == null ? string.Empty : LocalizedName(oWorkItem.Task.Guid, oWorkItem.Task.DisplayName);
        }

        public string ReplaceProcessTags(CProcess oProcess, string sText, bool isPlan = false)
        {
            // Null or empty text, or a null process, is returned exactly as given, so callers may
            // pass either.
            if (string.IsNullOrEmpty(sText) || oProcess == null)
            {
                return sText;
            }

            // Each value is read only when its tag is in the text (the creator and the process
            // definition are loaded from the database).
            var culture = Thread.CurrentThread.CurrentUICulture;
            sText = ReplaceTag(sText, "<CaseNumber>", () => oProcess.RadicationNumber);
            // <RadNumber> is an alias of <CaseNumber>; both resolve to the radication number.
            sText = ReplaceTag(sText, "<RadNumber>", () => oProcess.RadicationNumber);
            // The invariant culture keeps digit grouping out of the id, for example 1234 rather
            // than a culture-formatted "1,234".
            sText = ReplaceTag(sText, "<idCase>", () => oProcess.Id.ToString(CultureInfo.InvariantCulture));
            sText = ReplaceTag(sText, "<ProcDefDisplayName>", () => LocalizedProcess(oProcess));
            sText = ReplaceTag(sText, "<CasCreationDate>", () => oProcess.CreationDate.ToString("g", culture));
            sText = ReplaceTag(sText, "<CaseSolutionDate>", () => oProcess.SolutionDate.ToString("g", culture));
            // A null Creator gives a null name, which ReplaceTag turns into an empty string.
            sText = ReplaceTag(sText, "<CreatorFullName>", () => oProcess.Creator?.FullName);
            return ReplaceTag(sText, "<CaseLink>", () => GetCaseLink(oProcess));
        }

        public void GetShareSmartInboxText(Guid smartInboxId, Guid ownerId, string smartInboxName, string owner, string ownerEmail, out string subject, out string body)
        {
            subject = Localized("ShareSmartInboxSubject", ShareSmartInboxSubject);
            body = Localized("ShareSmartInboxBody", ShareSmartInboxBody);
            // Unlike the work-item texts, these tags are replaced unconditionally; a null argument
            // simply removes its tag.
            subject = subject.Replace("<Owner>", owner).Replace("<SmartInboxName>", smartInboxName);
            body = body.Replace("<Owner>", owner).Replace("<OwnerEmail>", ownerEmail).Replace("<SmartInboxName>", smartInboxName);
        }

        private string ReplaceWorkItemTags(CWorkItem workItem, string text)
        {
            // Task tags are replaced before the call to ReplaceProcessTags, which receives the
            // partly filled text.
            var culture = Thread.CurrentThread.CurrentUICulture;
            text = ReplaceTag(text, "<TaskName>", () => LocalizedTask(workItem));
            text = ReplaceTag(text, "<PhaseName>", () => LocalizedPhase(workItem));
            text = ReplaceTag(text, "<TaskEntryDate>", () => workItem.EntryDate.ToString("g", culture));
            text = ReplaceTag(text, "<TaskSolutionDate>", () => workItem.EstimatedSolutionDate.ToString("g", culture));
            // If workItem.Process is null, the case tags such as <CaseNumber> stay in the returned
            // text.
            return ReplaceProcessTags(workItem.Process, text);
        }

        private static string ReplaceTag(string text, string tag, Func<string> value)
        {
            // Contains guards the call to value(), so values backed by database loads run only for
            // tags actually in the text. For example, a text without <PhaseName> never calls
            // LocalizedPhase. A null value becomes an empty string.
            return text.Contains(tag) ? text.Replace(tag, value() ?? string.Empty) : text;
        }

        private string Localized(string name, string defaultText)
        {
            // For example, the name "TaskAlarmBody" is looked up under the key
            // "SystemMessages_TaskAlarmBody". The default is passed to the catalog and is also
            // used if the catalog returns null.
            return _resourceCatalog.GetResource("SystemMessages_" + name, Thread.CurrentThread.CurrentUICulture, defaultText) ?? defaultText;
        }

        private string LocalizedName(Guid guid, string defaultName)
        {
            // An empty or null catalog name falls back to the object's own display name, and a
            // null display name becomes an empty string.
            var name = _resourceCatalog.GetStringMetadata(guid, "DisplayName", Thread.CurrentThread.CurrentUICulture, defaultName);
            return string.IsNullOrEmpty(name) ? defaultName ?? string.Empty : name;
        }

        private static string RtfText(string text)
        {
            var rtf = new StringBuilder();
            foreach (var c in text ?? string.Empty)
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    rtf.Append('\\').Append(c);
                }
                else if (c > 127)
                {
                    rtf.Append("\\u").Append((int)c).Append('?');
                }
                else
                {
                    rtf.Append(c);
                }
            }

            return rtf.ToString();
        }
    }
}
