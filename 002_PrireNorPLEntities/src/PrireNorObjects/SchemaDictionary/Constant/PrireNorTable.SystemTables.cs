using System.Data;
using System.Web;

using PrireNor.Commons;
using PrireNor.Commons.Collections;
using PrireNor.PL.Entities.PrireNorObjects.Utilities;

using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant
{
    /// <summary>
    /// Table's Constants
    /// </summary>
    public partial class PrireNorTable {
        #region Constants

        /// <summary>
        /// Alarm table
        /// </summary>
        public static readonly PrireNorTable ALARM = new PrireNorTable(1, "ALARM", true, true, true, 1, "guidAlarm", false, "", true, null, false, "Alarm", "", PrireNorTableDefinition.ALARM);

        /// <summary>
        /// Alarm recipient table
        /// </summary>
        public static readonly PrireNorTable ALARMRECIPIENT = new PrireNorTable(2, "ALARMRECIPIENT", true, true, true, 1, "guidAlarmRecipient", false, "", true, null, false, "AlarmRecipient", "", PrireNorTableDefinition.ALARMRECIPIENT);

        /// <summary>
        /// Assignation rule table
        /// </summary>
        public static readonly PrireNorTable ASSIGNATIONRULE = new PrireNorTable(3, "ASSIGNATIONRULE", true, true, true, 1, "guidAssigRule", false, "", true, null, false, "AssignationRule", "", PrireNorTableDefinition.ASSIGNATIONRULE);

        /// <summary>
        /// Assignee table
        /// </summary>
        public static readonly PrireNorTable ASSIGNEE = new PrireNorTable(4, "ASSIGNEE", true, true, true, 1, "guidAssignee", false, "", true, null, false, "Assignee", "", PrireNorTableDefinition.ASSIGNEE);

        /// <summary>
        /// Functional area table
        /// </summary>
        public static readonly PrireNorTable FUNCTIONALAREAPOSITION = new PrireNorTable(5, "FUNCTIONALAREAPOSITION", true, true, true, 1, "guidFunctionalAreaPosition", false, "", true, null, false, "FunctionalAreaPosition", "", PrireNorTableDefinition.FUNCTIONALAREAPOSITION);

        /// <summary>
        /// Phase table
        /// </summary>
        public static readonly PrireNorTable PHASE = new PrireNorTable(6, "PHASE", true, true, null, 1, "guidPhase", false, "Phase", true, null, false, "Phase", "phaseName", PrireNorTableDefinition.PHASE);

        /// <summary>
        /// SubProcMapping table
        /// </summary>
        public static readonly PrireNorTable SUBPROCMAPPING = new PrireNorTable(7, "SUBPROCMAPPING", true, true, true, 1, "guidSubprocMapping", false, "", true, null, false, "SubProcMapping", "", PrireNorTableDefinition.SUBPROCMAPPING);

        /// <summary>
        /// Task table
        /// </summary>
        public static readonly PrireNorTable TASK = new PrireNorTable(8, "TASK", true, true, null, 1, "guidTask", false, "Task", true, null, false, "Task", "tskName", PrireNorTableDefinition.TASK);

        /// <summary>
        /// TaskEvent table
        /// </summary>
        public static readonly PrireNorTable TASKEVENT = new PrireNorTable(9, "TASKEVENT", true, true, true, 1, "guidTaskEvent", false, "", true, null, false, "TaskEvent", "", PrireNorTableDefinition.TASKEVENT);

        /// <summary>
        /// Transition table
        /// </summary>
        public static readonly PrireNorTable TRANSITION = new PrireNorTable(10, "TRANSITION", true, true, null, 1, "guidTransition", false, "Transition", true, null, false, "Transition", "trName", PrireNorTableDefinition.TRANSITION);

        /// <summary>
        /// Transition Condition table
        /// </summary>
        public static readonly PrireNorTable TRANSITIONCONDITION = new PrireNorTable(11, "TRANSITIONCONDITION", true, true, true, 1, "guidTransitionCondition", false, "", true, null, false, "TransitionCondition", "tcName", PrireNorTableDefinition.TRANSITIONCONDITION);

        /// <summary>
        /// TransitionDiagram table
        /// </summary>
        public static readonly PrireNorTable TRANSITIONDIAGRAM = new PrireNorTable(12, "TRANSITIONDIAGRAM", true, true, true, 1, "guidTransitionDiagram", false, "", true, null, false, "TransitionDiagram", "", PrireNorTableDefinition.TRANSITIONDIAGRAM);

        /// <summary>
        /// Workflow table
        /// </summary>
        public static readonly PrireNorTable WORKFLOW = new PrireNorTable(13, "WORKFLOW", true, true, true, 1, "guidWorkflow", false, "", true, null, false, "Workflow", "", PrireNorTableDefinition.WORKFLOW);

        /// <summary>
        /// Workflow definition table
        /// </summary>
        public static readonly PrireNorTable WORKFLOWDEFINITION = new PrireNorTable(14, "WORKFLOWDEFINITION", true, true, true, 1, "guidWorkflowDefinition", false, "", true, null, false, "WorkFlowDefinition", "", PrireNorTableDefinition.WORKFLOWDEFINITION);

        /// <summary>
        /// Alarm lapse mode table
        /// </summary>
        public static readonly PrireNorTable ALARMLAPSEMODE = new PrireNorTable(15, "ALARMLAPSEMODE", null, null, null, 0, "", false, "", false, null, false, "AlarmLapseMode", "lmName", PrireNorTableDefinition.ALARMLAPSEMODE);

        /// <summary>
        /// Alarm recur mode Table
        /// </summary>
        public static readonly PrireNorTable ALARMRECURMODE = new PrireNorTable(16, "ALARMRECURMODE", null, null, null, 0, "", false, "", false, null, false, "AlarmRecurMode", "armName", PrireNorTableDefinition.ALARMRECURMODE);

        /// <summary>
        /// AlarmSendMode Table
        /// </summary>
        public static readonly PrireNorTable ALARMSENDMODE = new PrireNorTable(17, "ALARMSENDMODE", null, null, null, 0, "", false, "", false, null, false, "AlarmSendMode", "asmName", PrireNorTableDefinition.ALARMSENDMODE);

        /// <summary>
        /// AllocPrinciple table
        /// </summary>
        public static readonly PrireNorTable ALLOCPRINCIPLE = new PrireNorTable(18, "ALLOCPRINCIPLE", null, null, null, 0, "", false, "", false, null, false, "AllocPrinciple", "aprinName", PrireNorTableDefinition.ALLOCPRINCIPLE);

        /// <summary>
        /// AssignationMethod table
        /// </summary>
        public static readonly PrireNorTable ASSIGNATIONMETHOD = new PrireNorTable(20, "ASSIGNATIONMETHOD", null, null, null, 0, "", false, "", false, null, false, "AssignationMethod", "assigMethodName", PrireNorTableDefinition.ASSIGNATIONMETHOD);

        /// <summary>
        /// PrirenorInfo talbe
        /// </summary>
        public static readonly PrireNorTable BIZAGIINFO = new PrireNorTable(21, "BIZAGIINFO", null, null, null, 0, "", false, "", false, null, false, "PrirenorInfo", "", PrireNorTableDefinition.BIZAGIINFO);

        /// <summary>
        /// CaseState table
        /// </summary>
        public static readonly PrireNorTable CASESTATE = new PrireNorTable(23, "CASESTATE", null, null, null, 0, "", false, "", false, null, false, "CaseState", "csName", PrireNorTableDefinition.CASESTATE);

        /// <summary>
        /// Entlogoptype table
        /// </summary>
        public static readonly PrireNorTable ENTLOGOPTYPE = new PrireNorTable(24, "ENTLOGOPTYPE", null, null, null, 0, "", false, "", false, null, false, "EntLogOpType", "EntLogOpTypeName", PrireNorTableDefinition.ENTLOGOPTYPE);

        /// <summary>
        /// FactRelationType table
        /// </summary>
        public static readonly PrireNorTable FACTRELATIONTYPE = new PrireNorTable(25, "FACTRELATIONTYPE", null, null, null, 0, "", false, "", false, null, false, "FactRelationType", "FactRelationTypeName", PrireNorTableDefinition.FACTRELATIONTYPE);

        /// <summary>
        /// JobSchFrequency
        /// </summary>
        public static readonly PrireNorTable JOBSCHFREQUENCY = new PrireNorTable(26, "JOBSCHFREQUENCY", null, null, null, 0, "", false, "", false, null, false, "JobSchFrequency", "jsfName", PrireNorTableDefinition.JOBSCHFREQUENCY);

        /// <summary>
        /// MultiInstanceExitMode
        /// </summary>
        public static readonly PrireNorTable MULTIINSTANCEEXITMODE = new PrireNorTable(27, "MULTIINSTANCEEXITMODE", null, null, null, 0, "", false, "", false, null, false, "MultiInstanceExitMode", "miEmName", PrireNorTableDefinition.MULTIINSTANCEEXITMODE);

        /// <summary>
        /// OnEndStep
        /// </summary>
        public static readonly PrireNorTable ONENDSTEP = new PrireNorTable(28, "ONENDSTEP", null, null, null, 0, "", false, "", false, null, false, "OnEndStep", "oesName", PrireNorTableDefinition.ONENDSTEP);

        /// <summary>
        /// PhaseType
        /// </summary>
        public static readonly PrireNorTable PHASETYPE = new PrireNorTable(29, "PHASETYPE", null, null, null, 0, "", false, "", false, null, false, "PhaseType", "phaseTypeName", PrireNorTableDefinition.PHASETYPE);

        /// <summary>
        /// RenderType
        /// </summary>
        public static readonly PrireNorTable RENDERTYPE = new PrireNorTable(30, "RENDERTYPE", null, null, null, 1, "guidRenderType", false, "", true, null, false, "RenderType", "rdrTypeName", PrireNorTableDefinition.RENDERTYPE);

        /// <summary>
        /// SchType
        /// </summary>
        public static readonly PrireNorTable SCHTYPE = new PrireNorTable(31, "SCHTYPE", null, null, null, 0, "", false, "", false, null, false, "SchType", "schtName", PrireNorTableDefinition.SCHTYPE);

        /// <summary>
        /// SubProcMappingType
        /// </summary>
        public static readonly PrireNorTable SUBPROCMAPPINGTYPE = new PrireNorTable(32, "SUBPROCMAPPINGTYPE", null, null, null, 0, "", false, "", false, null, false, "SubProcMappingType", "spmtName", PrireNorTableDefinition.SUBPROCMAPPINGTYPE);

        /// <summary>
        /// SubProcType
        /// </summary>
        public static readonly PrireNorTable SUBPROCTYPE = new PrireNorTable(33, "SUBPROCTYPE", null, null, null, 0, "", false, "", false, null, false, "SubProcType", "sptName", PrireNorTableDefinition.SUBPROCTYPE);

        /// <summary>
        /// TaskEventType
        /// </summary>
        public static readonly PrireNorTable TASKEVENTTYPE = new PrireNorTable(34, "TASKEVENTTYPE", null, null, null, 0, "", false, "", false, null, false, "TaskEventType", "tskEvType", PrireNorTableDefinition.TASKEVENTTYPE);

        /// <summary>
        /// TaskType
        /// </summary>
        public static readonly PrireNorTable TASKTYPE = new PrireNorTable(35, "TASKTYPE", null, null, null, 0, "", false, "", false, null, false, "TaskType", "tskTpName", PrireNorTableDefinition.TASKTYPE);

        /// <summary>
        /// WeekDay
        /// </summary>
        public static readonly PrireNorTable WEEKDAY = new PrireNorTable(36, "WEEKDAY", null, null, null, 0, "", false, "", false, null, false, "WeekDay", "WeekDayName", PrireNorTableDefinition.WEEKDAY);

        /// <summary>
        /// WfAccessType
        /// </summary>
        public static readonly PrireNorTable WFACCESSTYPE = new PrireNorTable(37, "WFACCESSTYPE", null, null, null, 0, "", false, "", false, null, false, "WfAccessType", "wfAccessTypeName", PrireNorTableDefinition.WFACCESSTYPE);

        /// <summary>
        /// WorkItemState
        /// </summary>
        public static readonly PrireNorTable WORKITEMSTATE = new PrireNorTable(39, "WORKITEMSTATE", null, null, null, 0, "", false, "", false, null, false, "WorkItemState", "wiName", PrireNorTableDefinition.WORKITEMSTATE);

        /// <summary>
        /// Application
        /// </summary>
        public static readonly PrireNorTable APPLICATION = new PrireNorTable(42, "APPLICATION", null, null, null, 1, "guidApplication", false, "Application", true, null, false, "Application", "appName", PrireNorTableDefinition.APPLICATION);

        /// <summary>
        /// Area
        /// </summary>
        public static readonly PrireNorTable AREA = new PrireNorTable(43, "AREA", null, null, null, 1, "guidArea", false, "Area", true, null, false, "Area", "areaName", PrireNorTableDefinition.AREA);

        /// <summary>
        /// Attrib
        /// </summary>
        public static readonly PrireNorTable ATTRIB = new PrireNorTable(44, "ATTRIB", null, null, null, 1, "guidAttrib", false, "Attribute", true, null, false, "Attrib", "attribName", PrireNorTableDefinition.ATTRIB);

        /// <summary>
        /// BizLetter
        /// </summary>
        public static readonly PrireNorTable BIZLETTER = new PrireNorTable(46, "BIZLETTER", null, null, null, 1, "guidBizLetter", false, "", true, null, false, "BizLetter", "blTemplateName", PrireNorTableDefinition.BIZLETTER);

        /// <summary>
        /// BizRule
        /// </summary>
        public static readonly PrireNorTable BIZRULE = new PrireNorTable(47, "BIZRULE", null, null, null, 1, "guidRule", false, "", true, null, true, "BizRule", "ruleName", PrireNorTableDefinition.BIZRULE);

        /// <summary>
        /// Category
        /// </summary>
        public static readonly PrireNorTable CATEGORY = new PrireNorTable(48, "CATEGORY", null, null, null, 1, "guidCategory", false, "Category", true, null, false, "Category", "catName", PrireNorTableDefinition.CATEGORY);

        /// <summary>
        /// Entity
        /// </summary>
        public static readonly PrireNorTable ENTITY = new PrireNorTable(50, "ENTITY", null, null, null, 1, "guidEnt", false, "Entity", true, null, false, "Entity", "entName", PrireNorTableDefinition.ENTITY);

        /// <summary>
        /// Fact
        /// </summary>
        public static readonly PrireNorTable FACT = new PrireNorTable(51, "FACT", null, null, null, 1, "guidFact", false, "Relation", true, null, false, "Fact", "factName", PrireNorTableDefinition.FACT);

        /// <summary>
        /// Form
        /// </summary>
        public static readonly PrireNorTable FORM = new PrireNorTable(52, "FORM", null, null, null, 1, "guidForm", false, "", true, null, true, "Form", "", PrireNorTableDefinition.FORM);

        /// <summary>
        /// FunctionalArea
        /// </summary>
        public static readonly PrireNorTable FUNCTIONALAREA = new PrireNorTable(53, "FUNCTIONALAREA", null, null, null, 1, "guidFunctionalArea", false, "Functional Area", true, null, false, "FunctionalArea", "faName", PrireNorTableDefinition.FUNCTIONALAREA);

        /// <summary>
        /// GlobalSettings
        /// </summary>
        public static readonly PrireNorTable GLOBALSETTINGS = new PrireNorTable(54, "GLOBALSETTINGS", null, null, null, 1, "guidGlobalSettings", false, "", true, null, false, "GlobalSettings", "gsName", PrireNorTableDefinition.GLOBALSETTINGS);

        /// <summary>
        /// HolidaySchema
        /// </summary>
        public static readonly PrireNorTable HOLIDAYSCHEMA = new PrireNorTable(55, "HOLIDAYSCHEMA", null, null, null, 1, "guidHolidaySchema", false, "", true, null, false, "HolidaySchema", "HolidaySchemaName", PrireNorTableDefinition.HOLIDAYSCHEMA);

        /// <summary>
        /// HolidaySchemaLocation
        /// </summary>
        public static readonly PrireNorTable HOLIDAYSCHEMALOCATION = new PrireNorTable(56, "HOLIDAYSCHEMALOCATION", null, null, null, 1, "guidHolidaySchemaLocation", false, "", true, null, false, "HolidaySchemaLocation", "", PrireNorTableDefinition.HOLIDAYSCHEMALOCATION);

        /// <summary>
        /// HolidaySet
        /// </summary>
        public static readonly PrireNorTable HOLIDAYSET = new PrireNorTable(57, "HOLIDAYSET", null, null, null, 1, "guidHolidaySet", false, "", true, null, false, "HolidaySet", "", PrireNorTableDefinition.HOLIDAYSET);

        /// <summary>
        /// Location
        /// </summary>
        public static readonly PrireNorTable LOCATION = new PrireNorTable(58, "LOCATION", null, null, null, 1, "guidLocation", false, "Location", true, null, false, "Location", "locName", PrireNorTableDefinition.LOCATION);

        /// <summary>
        /// MessageTemplate
        /// </summary>
        public static readonly PrireNorTable MESSAGETEMPLATE = new PrireNorTable(59, "MESSAGETEMPLATE", null, null, null, 1, "guidMessageTemplate", false, "", true, null, false, "MessageTemplate", "msgTmpName", PrireNorTableDefinition.MESSAGETEMPLATE);

        /// <summary>
        /// Org
        /// </summary>
        public static readonly PrireNorTable ORG = new PrireNorTable(60, "ORG", null, null, null, 1, "guidOrganization", false, "", true, null, false, "Org", "orgName", PrireNorTableDefinition.ORG);

        /// <summary>
        /// OrgPosition
        /// </summary>
        public static readonly PrireNorTable ORGPOSITION = new PrireNorTable(61, "ORGPOSITION", null, null, null, 1, "guidPosition", false, "Position", true, null, false, "OrgPosition", "posName", PrireNorTableDefinition.ORGPOSITION);

        /// <summary>
        /// QueryForm
        /// </summary>
        public static readonly PrireNorTable QUERYFORM = new PrireNorTable(62, "QUERYFORM", null, null, null, 1, "guidQueryForm", false, "Query Form", true, null, false, "QueryForm", "qfName", PrireNorTableDefinition.QUERYFORM);

        /// <summary>
        /// Render
        /// </summary>
        public static readonly PrireNorTable RENDER = new PrireNorTable(63, "RENDER", null, null, null, 1, "guidRender", false, "Render", true, null, false, "Render", "", PrireNorTableDefinition.RENDER);

        /// <summary>
        /// RenderEx
        /// </summary>
        public static readonly PrireNorTable RENDEREX = new PrireNorTable(64, "RENDEREX", null, null, null, 1, "guidRenderex", false, "Render Extended", true, null, false, "RenderEx", "", PrireNorTableDefinition.RENDEREX);

        /// <summary>
        /// RenderGroup
        /// </summary>
        public static readonly PrireNorTable RENDERGROUP = new PrireNorTable(65, "RENDERGROUP", null, null, null, 1, "guidRenderGroup", false, "Render Group", true, null, false, "RenderGroup", "rdrGrpName", PrireNorTableDefinition.RENDERGROUP);

        /// <summary>
        /// RenderTab
        /// </summary>
        public static readonly PrireNorTable RENDERTAB = new PrireNorTable(66, "RENDERTAB", null, null, null, 1, "guidRenderTab", false, "Render Tab", true, null, false, "RenderTab", "rdrTabName", PrireNorTableDefinition.RENDERTAB);

        /// <summary>
        /// Role
        /// </summary>
        public static readonly PrireNorTable ROLE = new PrireNorTable(67, "ROLE", null, null, null, 1, "guidRole", false, "Role", true, null, false, "Role", "roleName", PrireNorTableDefinition.ROLE);

        /// <summary>
        /// RuleFamily
        /// </summary>
        public static readonly PrireNorTable RULEFAMILY = new PrireNorTable(68, "RULEFAMILY", null, null, null, 1, "guidRuleFamily", false, "", true, null, false, "RuleFamily", "ruleFamName", PrireNorTableDefinition.RULEFAMILY);

        /// <summary>
        /// Skill
        /// </summary>
        public static readonly PrireNorTable SKILL = new PrireNorTable(69, "SKILL", null, null, null, 1, "guidSkill", false, "Skill", true, null, false, "Skill", "skillName", PrireNorTableDefinition.SKILL);

        /// <summary>
        /// WFClass
        /// </summary>
        public static readonly PrireNorTable WFCLASS = new PrireNorTable(70, "WFCLASS", null, true, true, 1, "guidWFClass", false, "Process", true, null, false, "WfClass", "wfClsName", PrireNorTableDefinition.WFCLASS);

        /// <summary>
        /// WfClassAccess
        /// </summary>
        public static readonly PrireNorTable WFCLASSACCESS = new PrireNorTable(71, "WFCLASSACCESS", null, true, true, 1, "guidwfClassAccess", false, "", true, null, false, "wfClassAccess", "", PrireNorTableDefinition.WFCLASSACCESS);

        /// <summary>
        /// WfConfig
        /// </summary>
        public static readonly PrireNorTable WFCONFIG = new PrireNorTable(72, "WFCONFIG", null, true, true, 1, "guidWfConfig", false, "", true, null, false, "WfConfig", "", PrireNorTableDefinition.WFCONFIG);

        /// <summary>
        /// wfManagerRule
        /// </summary>
        public static readonly PrireNorTable WFMANAGERRULE = new PrireNorTable(73, "WFMANAGERRULE", null, null, null, 1, "guidWfManagerRule", false, "", true, null, false, "WfManagerRule", "", PrireNorTableDefinition.WFMANAGERRULE);

        /// <summary>
        /// WorkingTimeSchema
        /// </summary>
        public static readonly PrireNorTable WORKINGTIMESCHEMA = new PrireNorTable(74, "WORKINGTIMESCHEMA", null, null, null, 1, "guidWorkingTimeSchema", false, "", true, null, false, "WorkingTimeSchema", "wtsName", PrireNorTableDefinition.WORKINGTIMESCHEMA);

        /// <summary>
        /// CaseManager
        /// </summary>
        public static readonly PrireNorTable CASEMANAGER = new PrireNorTable(75, "CASEMANAGER", null, null, null, 2, "", false, "", true, null, false, "CaseManager", "", PrireNorTableDefinition.CASEMANAGER);

        /// <summary>
        /// CurrentAssignee
        /// </summary>
        public static readonly PrireNorTable CURRENTASSIGNEE = new PrireNorTable(76, "CURRENTASSIGNEE", null, null, null, 2, "", false, "", false, null, false, "CurrentAssignee", "", PrireNorTableDefinition.CURRENTASSIGNEE);

        /// <summary>
        /// Job
        /// </summary>
        public static readonly PrireNorTable JOB = new PrireNorTable(77, "JOB", null, null, null, 2, "", false, "", true, null, false, "Job", "", PrireNorTableDefinition.JOB);

        /// <summary>
        /// JobSchedule
        /// </summary>
        public static readonly PrireNorTable JOBSCHEDULE = new PrireNorTable(78, "JOBSCHEDULE", null, null, null, 2, "", false, "", true, null, false, "JobSchedule", "", PrireNorTableDefinition.JOBSCHEDULE);

        /// <summary>
        /// JobStep
        /// </summary>
        public static readonly PrireNorTable JOBSTEP = new PrireNorTable(79, "JOBSTEP", null, null, null, 2, "", false, "", true, null, false, "JobStep", "", PrireNorTableDefinition.JOBSTEP);

        /// <summary>
        /// SplitExitCounter
        /// </summary>
        public static readonly PrireNorTable SPLITEXITCOUNTER = new PrireNorTable(80, "SPLITEXITCOUNTER", null, null, null, 2, "", false, "", false, null, false, "SplitExitCounter", "", PrireNorTableDefinition.SPLITEXITCOUNTER);

        /// <summary>
        /// StoredQuery
        /// </summary>
        public static readonly PrireNorTable STOREDQUERY = new PrireNorTable(81, "STOREDQUERY", null, null, null, 2, "", true, "", true, null, false, "StoredQuery", "", PrireNorTableDefinition.STOREDQUERY);

        /// <summary>
        /// StoredQueryValue
        /// </summary>
        public static readonly PrireNorTable STOREDQUERYVALUE = new PrireNorTable(82, "STOREDQUERYVALUE", null, null, null, 2, "", true, "", true, null, false, "StoredQueryValue", "", PrireNorTableDefinition.STOREDQUERYVALUE);

        /// <summary>
        /// UserCache
        /// </summary>
        public static readonly PrireNorTable USERCACHE = new PrireNorTable(83, "USERCACHE", null, null, null, 2, "", false, "", true, null, false, "UserCache", "", PrireNorTableDefinition.USERCACHE);

        /// <summary>
        /// UserRole
        /// </summary>
        public static readonly PrireNorTable USERROLE = new PrireNorTable(85, "USERROLE", null, null, null, 2, "", true, "", false, null, false, "UserRole", "", PrireNorTableDefinition.USERROLE);

        /// <summary>
        /// UserSkill
        /// </summary>
        public static readonly PrireNorTable USERSKILL = new PrireNorTable(86, "USERSKILL", null, null, null, 2, "", true, "", false, null, false, "UserSkill", "", PrireNorTableDefinition.USERSKILL);

        /// <summary>
        /// VisualAccess
        /// </summary>
        public static readonly PrireNorTable VISUALACCESS = new PrireNorTable(88, "VISUALACCESS", null, null, null, 2, "", false, "", true, null, false, "VisualAccess", "", PrireNorTableDefinition.VISUALACCESS);

        /// <summary>
        /// WfCase
        /// </summary>
        public static readonly PrireNorTable WFCASE = new PrireNorTable(89, "WFCASE", null, null, null, 2, "", false, "", false, null, false, "WfCase", "", PrireNorTableDefinition.WFCASE);

        /// <summary>
        /// WfCaseCl
        /// </summary>
        public static readonly PrireNorTable WFCASECL = new PrireNorTable(90, "WFCASECL", null, null, null, 2, "", false, "", false, null, false, "WfCaseCl", "", PrireNorTableDefinition.WFCASECL);

        /// <summary>
        /// WfUser
        /// </summary>
        public static readonly PrireNorTable WFUSER = new PrireNorTable(91, "WFUSER", null, null, null, 2, "", true, "", true, null, false, "WfUser", "", PrireNorTableDefinition.WFUSER);

        /// <summary>
        /// WorkingTimeData
        /// </summary>
        public static readonly PrireNorTable WORKINGTIMEDATA = new PrireNorTable(92, "WORKINGTIMEDATA", null, null, null, 1, "guidWorkingTimeData", false, "", true, null, false, "WorkingTimeData", "", PrireNorTableDefinition.WORKINGTIMEDATA);

        /// <summary>
        /// WorkItem
        /// </summary>
        public static readonly PrireNorTable WORKITEM = new PrireNorTable(93, "WORKITEM", null, null, null, 2, "", false, "", false, null, false, "WorkItem", "", PrireNorTableDefinition.WORKITEM);

        /// <summary>
        /// WorkItemCl
        /// </summary>
        public static readonly PrireNorTable WORKITEMCL = new PrireNorTable(94, "WORKITEMCL", null, null, null, 2, "", false, "", false, null, false, "WorkItemCl", "", PrireNorTableDefinition.WORKITEMCL);

        /// <summary>
        /// WorkItemStack
        /// </summary>
        public static readonly PrireNorTable WORKITEMSTACK = new PrireNorTable(95, "WORKITEMSTACK", null, null, null, 2, "", false, "", true, null, false, "WorkItemStack", "", PrireNorTableDefinition.WORKITEMSTACK);

        /// <summary>
        /// AlarmJobLog
        /// </summary>
        public static readonly PrireNorTable ALARMJOBLOG = new PrireNorTable(96, "ALARMJOBLOG", null, null, null, 3, "", false, "", true, null, false, "AlarmJobLog", "", PrireNorTableDefinition.ALARMJOBLOG);

        /// <summary>
        /// AlarmJobRecipientLog
        /// </summary>
        public static readonly PrireNorTable ALARMJOBRECIPIENTLOG = new PrireNorTable(97, "ALARMJOBRECIPIENTLOG", null, null, null, 3, "", false, "", true, null, false, "AlarmJobRecipientLog", "", PrireNorTableDefinition.ALARMJOBRECIPIENTLOG);

        /// <summary>
        /// AssignationLog
        /// </summary>
        public static readonly PrireNorTable ASSIGNATIONLOG = new PrireNorTable(98, "ASSIGNATIONLOG", null, null, null, 3, "", false, "", true, null, false, "AssignationLog", "", PrireNorTableDefinition.ASSIGNATIONLOG);

        /// <summary>
        /// AttribCharLog
        /// </summary>
        public static readonly PrireNorTable ATTRIBCHARLOG = new PrireNorTable(99, "ATTRIBCHARLOG", null, null, null, 3, "", false, "", true, null, false, "AttribCharLog", "", PrireNorTableDefinition.ATTRIBCHARLOG);

        /// <summary>
        /// AttribLog
        /// </summary>
        public static readonly PrireNorTable ATTRIBLOG = new PrireNorTable(100, "ATTRIBLOG", null, null, null, 3, "", false, "", true, null, false, "AttribLog", "", PrireNorTableDefinition.ATTRIBLOG);

        /// <summary>
        /// CaseStateLog
        /// </summary>
        public static readonly PrireNorTable CASESTATELOG = new PrireNorTable(102, "CASESTATELOG", null, null, null, 3, "", false, "", true, null, false, "CaseStateLog", "", PrireNorTableDefinition.CASESTATELOG);

        /// <summary>
        /// EntityLog
        /// </summary>
        public static readonly PrireNorTable ENTITYLOG = new PrireNorTable(103, "ENTITYLOG", null, null, null, 3, "", false, "", true, null, false, "EntityLog", "", PrireNorTableDefinition.ENTITYLOG);

        /// <summary>
        /// RuleLog
        /// </summary>
        public static readonly PrireNorTable RULELOG = new PrireNorTable(104, "RULELOG", null, null, null, 3, "", false, "", true, null, false, "RuleLog", "", PrireNorTableDefinition.RULELOG);

        /// <summary>
        /// TransitionLog
        /// </summary>
        public static readonly PrireNorTable TRANSITIONLOG = new PrireNorTable(105, "TRANSITIONLOG", null, null, null, 3, "", false, "", true, null, false, "TransitionLog", "", PrireNorTableDefinition.TRANSITIONLOG);

        /// <summary>
        /// WiStateLog
        /// </summary>
        public static readonly PrireNorTable WISTATELOG = new PrireNorTable(106, "WISTATELOG", null, null, null, 3, "", false, "", true, null, false, "WIStateLog", "", PrireNorTableDefinition.WISTATELOG);

        /// <summary>
        /// WorkflowDependency
        /// </summary>
        public static readonly PrireNorTable WORKFLOWDEPENDENCY = new PrireNorTable(125, "WORKFLOWDEPENDENCY", true, true, true, 1, "guidWorkflowDependency", false, "", true, null, false, "WorkflowDependency", "", PrireNorTableDefinition.WORKFLOWDEPENDENCY);

        /// <summary>
        /// wfCaseAbortReason
        /// </summary>
        public static readonly PrireNorTable WFCASEABORTREASON = new PrireNorTable(127, "WFCASEABORTREASON", null, null, null, 2, "", false, "", false, null, false, "WfCaseAbortReason", "", PrireNorTableDefinition.WFCASEABORTREASON);

        /// <summary>
        /// SubProcMultiInstCount
        /// </summary>
        public static readonly PrireNorTable SUBPROCMULTIINSTCOUNT = new PrireNorTable(128, "SUBPROCMULTIINSTCOUNT", null, null, null, 2, "", false, "", false, null, false, "SubProcMultiInstCount", "", PrireNorTableDefinition.SUBPROCMULTIINSTCOUNT);

        /// <summary>
        /// BAPrirenorTables
        /// </summary>
        public static readonly PrireNorTable BABIZAGITABLES = new PrireNorTable(129, "BABIZAGITABLES", null, null, null, 0, "", false, "", false, null, false, "BAPrirenorTables", "tableName", PrireNorTableDefinition.BABIZAGITABLES);

        /// <summary>
        /// RollbackStack
        /// </summary>
        public static readonly PrireNorTable ROLLBACKSTACK = new PrireNorTable(130, "ROLLBACKSTACK", null, null, null, 2, "", false, "", false, null, false, "RollbackStack", "", PrireNorTableDefinition.ROLLBACKSTACK);

        /// <summary>
        /// EntityKey
        /// </summary>
        public static readonly PrireNorTable ENTITYKEY = new PrireNorTable(131, "ENTITYKEY", null, null, null, 1, "guidEntityKey", false, "", true, null, false, "EntityKey", "", PrireNorTableDefinition.ENTITYKEY);

        /// <summary>
        /// RuleType
        /// </summary>
        public static readonly PrireNorTable RULETYPE = new PrireNorTable(132, "RULETYPE", null, null, null, 0, "", false, "", false, null, false, "RuleType", "ruleTypeName", PrireNorTableDefinition.RULETYPE);

        /// <summary>
        /// RuleDataType
        /// </summary>
        public static readonly PrireNorTable RULEDATATYPE = new PrireNorTable(133, "RULEDATATYPE", null, null, null, 0, "", false, "", false, null, false, "RuleDataType", "rdtName", PrireNorTableDefinition.RULEDATATYPE);

        /// <summary>
        /// RuleParam
        /// </summary>
        public static readonly PrireNorTable RULEPARAM = new PrireNorTable(134, "RULEPARAM", null, null, null, 1, "guidRuleParam", false, "", true, null, false, "RuleParam", "rpName", PrireNorTableDefinition.RULEPARAM);

        /// <summary>
        /// Assembly
        /// </summary>
        public static readonly PrireNorTable ASSEMBLY = new PrireNorTable(135, "ASSEMBLY", null, null, null, 1, "guidAssembly", false, "", true, null, false, "Assembly", "AssemblyName", PrireNorTableDefinition.ASSEMBLY);

        /// <summary>
        /// AssemblyClass
        /// </summary>
        public static readonly PrireNorTable ASSEMBLYCLASS = new PrireNorTable(136, "ASSEMBLYCLASS", null, null, null, 1, "guidClass", false, "", true, null, false, "AssemblyClass", "ClassName", PrireNorTableDefinition.ASSEMBLYCLASS);

        /// <summary>
        /// EntityEx
        /// </summary>
        public static readonly PrireNorTable ENTITYEX = new PrireNorTable(137, "ENTITYEX", null, null, null, 1, "guidEntityEx", false, "", true, null, false, "EntityEx", "", PrireNorTableDefinition.ENTITYEX);

        /// <summary>
        /// BAStrongDependRel
        /// </summary>
        public static readonly PrireNorTable BASTRONGDEPENDREL = new PrireNorTable(138, "BASTRONGDEPENDREL", null, null, null, 0, "", false, "", false, null, false, "BAStrongDependRel", "nameForeignKey", PrireNorTableDefinition.BASTRONGDEPENDREL);

        /// <summary>
        /// EnvironmentType
        /// </summary>
        public static readonly PrireNorTable ENVIRONMENTTYPE = new PrireNorTable(139, "ENVIRONMENTTYPE", null, null, null, 0, "", false, "", false, null, false, "EnvironmentType", "envTypeName", PrireNorTableDefinition.ENVIRONMENTTYPE);

        /// <summary>
        /// JobType
        /// </summary>
        public static readonly PrireNorTable JOBTYPE = new PrireNorTable(140, "JOBTYPE", null, null, null, 0, "", false, "", false, null, false, "JobType", "jobTypeName", PrireNorTableDefinition.JOBTYPE);

        /// <summary>
        /// RuleOperator
        /// </summary>
        public static readonly PrireNorTable RULEOPERATOR = new PrireNorTable(141, "RULEOPERATOR", null, null, null, 0, "", false, "", false, null, false, "RuleOperator", "ruleOperatorName", PrireNorTableDefinition.RULEOPERATOR);

        /// <summary>
        /// UserPropertyType
        /// </summary>
        public static readonly PrireNorTable USERPROPERTYTYPE = new PrireNorTable(142, "USERPROPERTYTYPE", null, null, null, 0, "", false, "", false, null, false, "UserPropertyType", "userPropTypeName", PrireNorTableDefinition.USERPROPERTYTYPE);

        /// <summary>
        /// AssigneeOperation
        /// </summary>
        public static readonly PrireNorTable ASSIGNEEOPERATION = new PrireNorTable(143, "ASSIGNEEOPERATION", true, true, true, 1, "guidAssigneeOperation", false, "", true, null, false, "AssigneeOperation", "", PrireNorTableDefinition.ASSIGNEEOPERATION);

        /// <summary>
        /// AssigneeRule
        /// </summary>
        public static readonly PrireNorTable ASSIGNEERULE = new PrireNorTable(144, "ASSIGNEERULE", true, true, true, 1, "guidAssigneeRule", false, "", true, null, false, "AssigneeRule", "", PrireNorTableDefinition.ASSIGNEERULE);

        /// <summary>
        /// ComponentLibrary
        /// </summary>
        public static readonly PrireNorTable COMPONENTLIBRARY = new PrireNorTable(145, "COMPONENTLIBRARY", null, null, null, 1, "guidComponentLibrary", false, "", true, null, false, "ComponentLibrary", "componentLibraryName", PrireNorTableDefinition.COMPONENTLIBRARY);

        /// <summary>
        /// ERDiagram
        /// </summary>
        public static readonly PrireNorTable ERDIAGRAM = new PrireNorTable(146, "ERDIAGRAM", null, null, null, 1, "guidERDiagram", false, "", true, null, false, "ERDiagram", "erdName", PrireNorTableDefinition.ERDIAGRAM);

        /// <summary>
        /// FormClass
        /// </summary>
        public static readonly PrireNorTable FORMCLASS = new PrireNorTable(147, "FORMCLASS", null, null, null, 1, "guidFormClass", false, "", true, null, false, "FormClass", "frmClsName", PrireNorTableDefinition.FORMCLASS);

        /// <summary>
        /// RenderAction
        /// </summary>
        public static readonly PrireNorTable RENDERACTION = new PrireNorTable(148, "RENDERACTION", null, null, null, 1, "guidRenderAction", false, "", true, null, false, "RenderAction", "", PrireNorTableDefinition.RENDERACTION);

        /// <summary>
        /// RenderActionTarget
        /// </summary>
        public static readonly PrireNorTable RENDERACTIONTARGET = new PrireNorTable(149, "RENDERACTIONTARGET", null, null, null, 1, "guidRenderActionTarget", false, "", true, null, false, "RenderActionTarget", "", PrireNorTableDefinition.RENDERACTIONTARGET);

        /// <summary>
        /// RenderBehaviour
        /// </summary>
        public static readonly PrireNorTable RENDERBEHAVIOUR = new PrireNorTable(150, "RENDERBEHAVIOUR", null, null, null, 1, "guidRenderBehaviour", false, "", true, null, false, "RenderBehaviour", "", PrireNorTableDefinition.RENDERBEHAVIOUR);

        /// <summary>
        /// RenderValidation
        /// </summary>
        public static readonly PrireNorTable RENDERVALIDATION = new PrireNorTable(151, "RENDERVALIDATION", null, null, null, 1, "guidRenderValidation", false, "Render Validation", true, null, false, "RenderValidation", "", PrireNorTableDefinition.RENDERVALIDATION);

        /// <summary>
        /// RuleClass
        /// </summary>
        public static readonly PrireNorTable RULECLASS = new PrireNorTable(152, "RULECLASS", null, null, null, 1, "guidRuleClass", false, "", true, null, false, "RuleClass", "ruleClsName", PrireNorTableDefinition.RULECLASS);

        /// <summary>
        /// UserProperty
        /// </summary>
        public static readonly PrireNorTable USERPROPERTY = new PrireNorTable(153, "USERPROPERTY", null, null, null, 1, "guidUserProperty", false, "User Property", true, null, false, "UserProperty", "userPropertyName", PrireNorTableDefinition.USERPROPERTY);

        /// <summary>
        /// UserPosition
        /// </summary>
        public static readonly PrireNorTable USERPOSITION = new PrireNorTable(154, "USERPOSITION", null, null, null, 2, "", true, "", false, null, false, "UserPosition", "", PrireNorTableDefinition.USERPOSITION);

        /// <summary>
        /// JobLog
        /// </summary>
        public static readonly PrireNorTable JOBLOG = new PrireNorTable(155, "JOBLOG", null, null, null, 3, "", false, "", true, null, false, "JobLog", "", PrireNorTableDefinition.JOBLOG);

        /// <summary>
        /// ReassignLog
        /// </summary>
        public static readonly PrireNorTable REASSIGNLOG = new PrireNorTable(156, "REASSIGNLOG", null, null, null, 3, "", false, "", true, null, false, "ReassignLog", "", PrireNorTableDefinition.REASSIGNLOG);

        /// <summary>
        /// UserAssignCount
        /// </summary>
        public static readonly PrireNorTable USERASSIGNCOUNT = new PrireNorTable(157, "USERASSIGNCOUNT", null, null, null, 2, "", false, "", false, null, false, "UserAssignCount", "", PrireNorTableDefinition.USERASSIGNCOUNT);

        /// <summary>
        /// CustomizedResult
        /// </summary>
        public static readonly PrireNorTable CUSTOMIZEDRESULT = new PrireNorTable(163, "CUSTOMIZEDRESULT", null, null, null, 1, "guidCustomizedResult", false, "", true, null, false, "CustomizedResult", "", PrireNorTableDefinition.CUSTOMIZEDRESULT);

        /// <summary>
        /// CustomizedResultColumn
        /// </summary>
        public static readonly PrireNorTable CUSTOMIZEDRESULTCOLUMN = new PrireNorTable(164, "CUSTOMIZEDRESULTCOLUMN", null, null, null, 1, "guidCustomizedResultColumn", false, "Customized Columns", true, null, false, "CustomizedResultColumn", "", PrireNorTableDefinition.CUSTOMIZEDRESULTCOLUMN);

        /// <summary>
        /// CasePath
        /// </summary>
        public static readonly PrireNorTable CASEPATH = new PrireNorTable(205, "CASEPATH", true, true, true, 1, "guidCasePath", false, "", true, null, false, "CasePath", "PathName", PrireNorTableDefinition.CASEPATH);

        /// <summary>
        /// UserField
        /// </summary>
        public static readonly PrireNorTable USERFIELD = new PrireNorTable(206, "USERFIELD", null, null, null, 1, "guidUserField", false, "", true, null, false, "UserField", "userFieldName", PrireNorTableDefinition.USERFIELD);

        /// <summary>
        /// BAUserGroup
        /// </summary>
        public static readonly PrireNorTable BAUSERGROUP = new PrireNorTable(207, "BAUSERGROUP", null, null, null, 1, "guidBAUserGroup", false, "User Group", true, null, false, "BAUserGroup", "userGroupName", PrireNorTableDefinition.BAUSERGROUP);

        /// <summary>
        /// BAUserGroupFilter
        /// </summary>
        public static readonly PrireNorTable BAUSERGROUPFILTER = new PrireNorTable(208, "BAUSERGROUPFILTER", null, null, null, 1, "guidBAUserGroupFilter", false, "", true, null, false, "BAUserGroupFilter", "", PrireNorTableDefinition.BAUSERGROUPFILTER);

        /// <summary>
        /// BAUserGroupCondition
        /// </summary>
        public static readonly PrireNorTable BAUSERGROUPCONDITION = new PrireNorTable(209, "BAUSERGROUPCONDITION", null, null, null, 1, "guidBAUserGroupCondition", false, "", true, null, false, "BAUserGroupCondition", "", PrireNorTableDefinition.BAUSERGROUPCONDITION);

        /// <summary>
        /// BAAuthConfiguration
        /// </summary>
        public static readonly PrireNorTable BAAUTHCONFIGURATION = new PrireNorTable(210, "BAAUTHCONFIGURATION", null, null, null, 1, "guidBAAuthConfiguration", false, "", true, null, false, "BAAuthConfiguration", "", PrireNorTableDefinition.BAAUTHCONFIGURATION);

        /// <summary>
        /// BAAuthConfigurationGroup
        /// </summary>
        public static readonly PrireNorTable BAAUTHCONFIGURATIONGROUP = new PrireNorTable(211, "BAAUTHCONFIGURATIONGROUP", null, null, null, 1, "guidBAAuthConfigurationGroup", false, "", true, null, false, "BAAuthConfigurationGroup", "", PrireNorTableDefinition.BAAUTHCONFIGURATIONGROUP);

        /// <summary>
        /// BAAuthConfigurationRole
        /// </summary>
        public static readonly PrireNorTable BAAUTHCONFIGURATIONROLE = new PrireNorTable(212, "BAAUTHCONFIGURATIONROLE", null, null, null, 1, "guidBAAuthConfigurationRole", false, "", true, null, false, "BAAuthConfigurationRole", "", PrireNorTableDefinition.BAAUTHCONFIGURATIONROLE);

        /// <summary>
        /// AsynchWorkitem
        /// </summary>
        public static readonly PrireNorTable ASYNCHWORKITEM = new PrireNorTable(213, "ASYNCHWORKITEM", null, null, null, 2, "", false, "", false, null, false, "AsynchWorkitem", "", PrireNorTableDefinition.ASYNCHWORKITEM);

        /// <summary>
        /// AsynchWIRetry
        /// </summary>
        public static readonly PrireNorTable ASYNCHWIRETRY = new PrireNorTable(214, "ASYNCHWIRETRY", null, null, null, 2, "", false, "", false, null, false, "AsynchWIRetry", "", PrireNorTableDefinition.ASYNCHWIRETRY);

        /// <summary>
        /// UserFieldAttributeType
        /// </summary>
        public static readonly PrireNorTable USERFIELDATTRIBUTETYPE = new PrireNorTable(215, "USERFIELDATTRIBUTETYPE", null, null, null, 1, "guidUserFieldAttributeType", false, "", true, null, false, "UserFieldAttributeType", "", PrireNorTableDefinition.USERFIELDATTRIBUTETYPE);

        /// <summary>
        /// BAAuthObjectType
        /// </summary>
        public static readonly PrireNorTable BAAUTHOBJECTTYPE = new PrireNorTable(216, "BAAUTHOBJECTTYPE", null, null, null, 0, "", false, "", false, null, false, "BAAuthObjectType", "authObjTypeName", PrireNorTableDefinition.BAAUTHOBJECTTYPE);

        /// <summary>
        /// BAAuthWebPage
        /// </summary>
        public static readonly PrireNorTable BAAUTHWEBPAGE = new PrireNorTable(217, "BAAUTHWEBPAGE", null, null, null, 0, "", false, "", false, null, false, "BAAuthWebPage", "webPageName", PrireNorTableDefinition.BAAUTHWEBPAGE);

        /// <summary>
        /// UserFieldParameters
        /// </summary>
        public static readonly PrireNorTable USERFIELDPARAMETERS = new PrireNorTable(218, "USERFIELDPARAMETERS", null, null, null, 1, "guidUserFieldParameters", false, "", true, null, false, "UserFieldParameters", "userFieldParamName", PrireNorTableDefinition.USERFIELDPARAMETERS);

        /// <summary>
        /// WfeScheduledRange
        /// </summary>
        public static readonly PrireNorTable WFESCHEDULEDRANGE = new PrireNorTable(219, "WFESCHEDULEDRANGE", null, null, null, 1, "guidWfeScheduledRange", false, "", true, null, false, "WfeScheduledRange", "Name", PrireNorTableDefinition.WFESCHEDULEDRANGE);

        /// <summary>
        /// WfeScheduledTimeRange
        /// </summary>
        public static readonly PrireNorTable WFESCHEDULEDTIMERANGE = new PrireNorTable(220, "WFESCHEDULEDTIMERANGE", null, null, null, 1, "guidWfeScheduledTimeRange", false, "", true, null, false, "WfeScheduledTimeRange", "", PrireNorTableDefinition.WFESCHEDULEDTIMERANGE);

        /// <summary>
        /// WfeScheduledJobs
        /// </summary>
        public static readonly PrireNorTable WFESCHEDULEDJOBS = new PrireNorTable(221, "WFESCHEDULEDJOBS", null, null, null, 1, "guidWfeScheduledJobs", false, "", true, null, false, "WfeScheduledJobs", "Name", PrireNorTableDefinition.WFESCHEDULEDJOBS);

        /// <summary>
        /// CustomJob
        /// </summary>
        public static readonly PrireNorTable CUSTOMJOB = new PrireNorTable(222, "CUSTOMJOB", null, null, null, 1, "guidJob", false, "", true, null, false, "CustomJob", "jobName", PrireNorTableDefinition.CUSTOMJOB);

        /// <summary>
        /// CustomJobData
        /// </summary>
        public static readonly PrireNorTable CUSTOMJOBDATA = new PrireNorTable(223, "CUSTOMJOBDATA", null, null, null, 2, "", false, "", true, null, false, "CustomJobData", "", PrireNorTableDefinition.CUSTOMJOBDATA);

        /// <summary>
        /// CustomJobStep
        /// </summary>
        public static readonly PrireNorTable CUSTOMJOBSTEP = new PrireNorTable(224, "CUSTOMJOBSTEP", null, null, null, 1, "guidJobStep", false, "", true, null, false, "CustomJobStep", "jsName", PrireNorTableDefinition.CUSTOMJOBSTEP);

        /// <summary>
        /// CustomJobSchedule
        /// </summary>
        public static readonly PrireNorTable CUSTOMJOBSCHEDULE = new PrireNorTable(225, "CUSTOMJOBSCHEDULE", null, null, null, 1, "guidJobSchedule", false, "", true, null, false, "CustomJobSchedule", "schName", PrireNorTableDefinition.CUSTOMJOBSCHEDULE);

        /// <summary>
        /// CustomJobLog
        /// </summary>
        public static readonly PrireNorTable CUSTOMJOBLOG = new PrireNorTable(226, "CUSTOMJOBLOG", null, null, null, 3, "", false, "", true, null, false, "CustomJobLog", "", PrireNorTableDefinition.CUSTOMJOBLOG);

        /// <summary>
        /// BAUserGroupUser
        /// </summary>
        public static readonly PrireNorTable BAUSERGROUPUSER = new PrireNorTable(227, "BAUSERGROUPUSER", null, null, null, 2, "", true, "", true, null, false, "BAUserGroupUser", "", PrireNorTableDefinition.BAUSERGROUPUSER);

        /// <summary>
        /// WfCaseUser
        /// </summary>
        public static readonly PrireNorTable WFCASEUSER = new PrireNorTable(228, "WFCASEUSER", null, null, null, 2, "", false, "", false, null, false, "WfCaseUser", "", PrireNorTableDefinition.WFCASEUSER);

        /// <summary>
        /// BAImplementationJS
        /// </summary>
        public static readonly PrireNorTable BAIMPLEMENTATIONJS = new PrireNorTable(229, "BAIMPLEMENTATIONJS", null, null, null, 1, "guidBAImplementationJS", false, "", true, null, false, "BAImplementationJS", "", PrireNorTableDefinition.BAIMPLEMENTATIONJS);

        /// <summary>
        /// BAWpfilePath
        /// </summary>
        public static readonly PrireNorTable BAWPFILEPATH = new PrireNorTable(230, "BAWPFILEPATH", null, null, null, 0, "", false, "", false, null, false, "BAWPfilePath", "fullPath", PrireNorTableDefinition.BAWPFILEPATH);

        /// <summary>
        /// BAWpfileTheme
        /// </summary>
        public static readonly PrireNorTable BAWPFILETHEME = new PrireNorTable(231, "BAWPFILETHEME", null, null, null, 1, "guidWPFileTheme", false, "", true, null, false, "BAWPFileTheme", "", PrireNorTableDefinition.BAWPFILETHEME);


        /// <summary>
        /// AuthenticationType
        /// </summary>
        public static readonly PrireNorTable AUTHENTICATIONTYPE = new PrireNorTable(232, "AUTHENTICATIONTYPE", null, null, null, 0, "", false, "", false, null, false, "AuthenticationType", "authenticationTypeName", PrireNorTableDefinition.AUTHENTICATIONTYPE);

        /// <summary>
        /// AuthEventSubType
        /// </summary>
        public static readonly PrireNorTable AUTHEVENTSUBTYPE = new PrireNorTable(233, "AUTHEVENTSUBTYPE", null, null, null, 0, "", false, "", false, null, false, "AuthEventSubType", "AuthEventSubTypeName", PrireNorTableDefinition.AUTHEVENTSUBTYPE);

        /// <summary>
        /// AuthEventType
        /// </summary>
        public static readonly PrireNorTable AUTHEVENTTYPE = new PrireNorTable(234, "AUTHEVENTTYPE", null, null, null, 0, "", false, "", false, null, false, "AuthEventType", "AuthEventTypeName", PrireNorTableDefinition.AUTHEVENTTYPE);

        /// <summary>
        /// AuthLog
        /// </summary>
        public static readonly PrireNorTable AUTHLOG = new PrireNorTable(235, "AUTHLOG", null, null, null, 3, "", false, "", true, null, false, "AuthLog", "", PrireNorTableDefinition.AUTHLOG);

        /// <summary>
        /// AuthOption
        /// </summary>
        public static readonly PrireNorTable AUTHOPTION = new PrireNorTable(236, "AUTHOPTION", null, null, null, 1, "guidAuthOption", false, "", true, null, false, "AuthOption", "name", PrireNorTableDefinition.AUTHOPTION);

        /// <summary>
        /// UserAuth
        /// </summary>
        public static readonly PrireNorTable USERAUTH = new PrireNorTable(237, "USERAUTH", null, null, null, 2, "", true, "", true, null, false, "UserAuth", "", PrireNorTableDefinition.USERAUTH);

        /// <summary>
        /// UserPendingRequest
        /// </summary>
        public static readonly PrireNorTable USERPENDINGREQUEST = new PrireNorTable(238, "USERPENDINGREQUEST", null, null, null, 2, "", true, "", true, null, false, "UserPendingRequest", "", PrireNorTableDefinition.USERPENDINGREQUEST);

        /// <summary>
        /// BizSequence
        /// </summary>
        public static readonly PrireNorTable BIZSEQUENCE = new PrireNorTable(239, "BIZSEQUENCE", null, null, null, 1, "guidSequence", false, "", true, null, false, "BizSequence", "sequenceName", PrireNorTableDefinition.BIZSEQUENCE);

        /// <summary>
        /// BizSequenceValue
        /// </summary>
        public static readonly PrireNorTable BIZSEQUENCEVALUE = new PrireNorTable(240, "BIZSEQUENCEVALUE", null, null, null, 2, "", false, "", true, null, false, "BizSequenceValue", "", PrireNorTableDefinition.BIZSEQUENCEVALUE);

        /// <summary>
        /// RadicationNumber
        /// </summary>
        public static readonly PrireNorTable RADICATIONNUMBER = new PrireNorTable(241, "RADICATIONNUMBER", null, null, null, 1, "guidRadicationNumber", false, "", true, null, false, "RadicationNumber", "", PrireNorTableDefinition.RADICATIONNUMBER);

        /// <summary>
        /// ExceptionTransition
        /// </summary>
        public static readonly PrireNorTable EXCEPTIONTRANSITION = new PrireNorTable(246, "EXCEPTIONTRANSITION", true, true, true, 1, "guidExceptionTransition", false, "", true, null, false, "ExceptionTransition", "etName", PrireNorTableDefinition.EXCEPTIONTRANSITION);

        /// <summary>
        /// TransitionType
        /// </summary>
        public static readonly PrireNorTable TRANSITIONTYPE = new PrireNorTable(247, "TRANSITIONTYPE", null, null, null, 0, "", false, "", false, null, false, "TransitionType", "transitionTypeName", PrireNorTableDefinition.TRANSITIONTYPE);

        /// <summary>
        /// TaskPrecondition
        /// </summary>
        public static readonly PrireNorTable TASKPRECONDITION = new PrireNorTable(248, "TASKPRECONDITION", true, true, true, 1, "guidTaskPrecondition", false, "", true, null, false, "TaskPrecondition", "", PrireNorTableDefinition.TASKPRECONDITION);

        /// <summary>
        /// BABDEF_EntitySchema
        /// </summary>
        public static readonly PrireNorTable ENTITYSCHEMA = new PrireNorTable(249, "ENTITYSCHEMA", null, null, null, 1, "guidEntitySchema", false, "", true, null, false, "EntitySchema", "entSchName", PrireNorTableDefinition.ENTITYSCHEMA);

        /// <summary>
        /// BABDEF_EntitySchemaXsl
        /// </summary>
        public static readonly PrireNorTable ENTITYSCHEMAXSL = new PrireNorTable(250, "ENTITYSCHEMAXSL", null, null, null, 1, "guidEntitySchemaXsl", false, "", true, null, false, "EntitySchemaXsl", "xslName", PrireNorTableDefinition.ENTITYSCHEMAXSL);

        /// <summary>
        /// BAASSIGNATIONLOGTYPE
        /// </summary>
        public static readonly PrireNorTable BAASSIGNATIONLOGTYPE = new PrireNorTable(251, "BAASSIGNATIONLOGTYPE", null, null, null, 0, "", false, "", false, null, false, "BAAssignationLogType", "assigLogType", PrireNorTableDefinition.BAASSIGNATIONLOGTYPE);

        /// <summary>
        /// BAENTITYFORMLOG
        /// </summary>
        public static readonly PrireNorTable BAENTITYFORMLOG = new PrireNorTable(252, "BAENTITYFORMLOG", null, null, null, 3, "", false, "", true, null, false, "BAEntityFormLog", "", PrireNorTableDefinition.BAENTITYFORMLOG);

        /// <summary>
        /// BALDAPConf
        /// </summary>
        public static readonly PrireNorTable LDAPCONF = new PrireNorTable(253, "LDAPCONF", null, null, null, 1, "guidLDAPConf", false, "", true, null, false, "LDAPConf", "", PrireNorTableDefinition.LDAPCONF);

        /// <summary>
        /// BABusinessParam
        /// </summary>
        public static readonly PrireNorTable BABUSINESSPARAM = new PrireNorTable(254, "BABUSINESSPARAM", null, null, null, 1, "guidBABusinessParam", false, "BusinessParam", true, null, false, "BABusinessParam", "BusinessParamName", PrireNorTableDefinition.BABUSINESSPARAM);

        /// <summary>
        /// BAEnvParameter
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMETER = new PrireNorTable(255, "BAENVPARAMETER", null, null, null, 1, "guidEnvParameter", false, "", true, null, false, "BAEnvParameter", "paramName", PrireNorTableDefinition.BAENVPARAMETER );

        /// <summary>
        /// BATestAssertionType
        /// </summary>
        public static readonly PrireNorTable BATESTASSERTIONTYPE = new PrireNorTable(256, "BATESTASSERTIONTYPE", null, null, null, 0, "", false, "", false, null, false, "BATestAssertionType", "testAssertionType", PrireNorTableDefinition.BATESTASSERTIONTYPE);

        /// <summary>
        /// BASUser
        /// </summary>
        public static readonly PrireNorTable BASUSER = new PrireNorTable(257, "BASUSER", null, null, null, 1, "guidBasUser", false, "", true, null, false, "BasUser", "userName", PrireNorTableDefinition.BASUSER);

        /// <summary>
        /// BATestCase
        /// </summary>
        public static readonly PrireNorTable BATESTCASE = new PrireNorTable(258, "BATESTCASE", true, true, true, 1, "guidTestCase", false, "", true, null, false, "BATestCase", "tstCsName", PrireNorTableDefinition.BATESTCASE);

        /// <summary>
        /// BATestAssertion
        /// </summary>
        public static readonly PrireNorTable BATESTASSERTION = new PrireNorTable(259, "BATESTASSERTION", true, true, true, 1, "guidAssertion", false, "", true, null, false, "BATestAssertion", "assertionName", PrireNorTableDefinition.BATESTASSERTION);

        /// <summary>
        /// BATestAssertionDetail
        /// </summary>
        public static readonly PrireNorTable BATESTASSERTIONDETAIL = new PrireNorTable(260, "BATESTASSERTIONDETAIL", true, true, true, 1, "guidAssertionDetail", false, "", true, null, false, "BATestAssertionDetail", "", PrireNorTableDefinition.BATESTASSERTIONDETAIL);

        /// <summary>
        /// BATestCaseTask
        /// </summary>
        public static readonly PrireNorTable BATESTCASETASK = new PrireNorTable(261, "BATESTCASETASK", true, true, true, 1, "guidBaTestCaseTask", false, "", true, null, false, "BaTestCaseTask", "", PrireNorTableDefinition.BATESTCASETASK);

        /// <summary>
        /// BATestCaseTaskXml
        /// </summary>
        public static readonly PrireNorTable BATESTCASETASKXML = new PrireNorTable(262, "BATESTCASETASKXML", true, true, true, 1, "guidTestCaseTaskXml", false, "", true, null, false, "BATestCaseTaskXML", "", PrireNorTableDefinition.BATESTCASETASKXML);

        /// <summary>
        /// BATestPath
        /// </summary>
        public static readonly PrireNorTable BATESTPATH = new PrireNorTable(263, "BATESTPATH", true, true, true, 1, "guidBATestPath", false, "", true, null, false, "BATestPath", "", PrireNorTableDefinition.BATESTPATH);

        /// <summary>
        /// BATestWfCase
        /// </summary>
        public static readonly PrireNorTable BATESTWFCASE = new PrireNorTable(264, "BATESTWFCASE", null, null, null, 2, "", false, "", true, null, false, "BaTestWfCase", "", PrireNorTableDefinition.BATESTWFCASE);

        /// <summary>
        /// FormType
        /// </summary>
        public static readonly PrireNorTable FORMTYPE = new PrireNorTable(265, "FORMTYPE", null, null, null, 0, "", false, "", false, null, false, "FormType", "formTypeName", PrireNorTableDefinition.FORMTYPE);

        /// <summary>
        /// BAEnvironment
        /// </summary>
        public static readonly PrireNorTable BAENVIRONMENT = new PrireNorTable(268, "BAENVIRONMENT", null, null, null, 1, "guidBAEnvironment", false, "", true, null, false, "BAEnvironment", "envName", PrireNorTableDefinition.BAENVIRONMENT);

        /// <summary>
        /// System
        /// </summary>
        public static readonly PrireNorTable SYSTEM = new PrireNorTable(270, "SYSTEM", null, null, null, 1, "guidSystem", false, "", true, null, false, "System", "SystemName", PrireNorTableDefinition.SYSTEM);

        /// <summary>
        /// BABusinessParamValue
        /// </summary>
        public static readonly PrireNorTable BABUSINESSPARAMVALUE = new PrireNorTable(271, "BABUSINESSPARAMVALUE", null, null, null, 1, "guidBABusinessParamValue", false, "", true, null, false, "BABusinessParamValue", "", PrireNorTableDefinition.BABUSINESSPARAMVALUE);

        /// <summary>
        /// BAEnvParameterValue
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMETERVALUE = new PrireNorTable(273, "BAENVPARAMETERVALUE", null, null, null, 1, "guidBAEnvParameterValue", false, "", true, null, false, "BAEnvParameterValue", "", PrireNorTableDefinition.BAENVPARAMETERVALUE);

        /// <summary>
        /// ClassType
        /// </summary>
        public static readonly PrireNorTable CLASSTYPE = new PrireNorTable(274, "CLASSTYPE", null, null, null, 0, "", false, "", false, null, false, "ClassType", "ClassTypeName", PrireNorTableDefinition.CLASSTYPE);

        /// <summary>
        /// DWMeasure
        /// </summary>
        public static readonly PrireNorTable DWMEASURE = new PrireNorTable(275, "DWMEASURE", null, null, null, 1, "guidMeasure", false, "Measure (DW)", true, null, false, "DWMeasure", "", PrireNorTableDefinition.DWMEASURE);

        /// <summary>
        /// DWEvaluationType
        /// </summary>
        public static readonly PrireNorTable DWEVALUATIONTYPE = new PrireNorTable(276, "DWEVALUATIONTYPE", null, null, null, 0, "", false, "", false, null, false, "DWEvaluationType", "evTypeDisplayName", PrireNorTableDefinition.DWEVALUATIONTYPE);

        /// <summary>
        /// DWReport
        /// </summary>
        public static readonly PrireNorTable DWREPORT = new PrireNorTable(277, "DWREPORT", null, null, null, 1, "guidReport", false, "", true, null, false, "DWReport", "", PrireNorTableDefinition.DWREPORT);

        /// <summary>
        /// DWMeasureQualifier
        /// </summary>
        public static readonly PrireNorTable DWMEASUREQUALIFIER = new PrireNorTable(278, "DWMEASUREQUALIFIER", null, null, null, 1, "guidMeasureQualifier", false, "", true, null, false, "DWMeasureQualifier", "semName", PrireNorTableDefinition.DWMEASUREQUALIFIER);

        /// <summary>
        /// BAScopeDef
        /// </summary>
        public static readonly PrireNorTable BASCOPEDEF = new PrireNorTable(279, "BASCOPEDEF", true, true, true, 1, "guidScopeDef", false, "", true, null, false, "BAScopeDef", "sdScopeDefName", PrireNorTableDefinition.BASCOPEDEF);

        /// <summary>
        /// BAScopeItemDef
        /// </summary>
        public static readonly PrireNorTable BASCOPEITEMDEF = new PrireNorTable(280, "BASCOPEITEMDEF", true, true, true, 1, "guidScopeItemDef", false, "Scope Attributes", true, null, false, "BAScopeItemDef", "sidName", PrireNorTableDefinition.BASCOPEITEMDEF);

        /// <summary>
        /// BAFileUpload
        /// </summary>
        public static readonly PrireNorTable BAFILEUPLOAD = new PrireNorTable(281, "BAFILEUPLOAD", null, null, null, 2, "", false, "", false, null, false, "BAFileUpload", "", PrireNorTableDefinition.BAFILEUPLOAD);

        /// <summary>
        /// BAFileCont
        /// </summary>
        public static readonly PrireNorTable BAFILECONT = new PrireNorTable(282, "BAFILECONT", null, null, null, 2, "", false, "", false, null, false, "BAFileCont", "", PrireNorTableDefinition.BAFILECONT);

        /// <summary>
        /// BAWIClosed
        /// </summary>
        public static readonly PrireNorTable BAWICLOSED = new PrireNorTable(283, "BAWICLOSED", null, null, null, 2, "", false, "", false, null, false, "BAWIClosed", "", PrireNorTableDefinition.BAWICLOSED);

        /// <summary>
        /// BAExtendedLog
        /// </summary>
        public static readonly PrireNorTable BAEXTENDEDLOG = new PrireNorTable(284, "BAEXTENDEDLOG", null, null, null, 3, "", false, "", true, null, false, "BAExtendedLog", "", PrireNorTableDefinition.BAEXTENDEDLOG);

        /// <summary>
        /// BAXPathLog
        /// </summary>
        public static readonly PrireNorTable BAXPATHLOG = new PrireNorTable(285, "BAXPATHLOG", null, null, null, 3, "", false, "", true, null, false, "BAXPathLog", "", PrireNorTableDefinition.BAXPATHLOG);

        /// <summary>
        /// BAScope
        /// </summary>
        public static readonly PrireNorTable BASCOPE = new PrireNorTable(286, "BASCOPE", null, null, null, 2, "", false, "", false, null, false, "BAScope", "", PrireNorTableDefinition.BASCOPE);

        /// <summary>
        /// BAVocabulary
        /// </summary>
        public static readonly PrireNorTable BAVOCABULARY = new PrireNorTable(287, "BAVOCABULARY", true, true, true, 1, "guidBAVocabulary", false, "", true, null, false, "BAVocabulary", "", PrireNorTableDefinition.BAVOCABULARY);

        /// <summary>
        /// BADefinition
        /// </summary>
        public static readonly PrireNorTable BADEFINITION = new PrireNorTable(288, "BADEFINITION", true, true, true, 1, "guidBADefinition", false, "Constant Definition", true, null, false, "BADefinition", "definitionName", PrireNorTableDefinition.BADEFINITION);

        /// <summary>
        /// BAWPQuery
        /// </summary>
        public static readonly PrireNorTable BAWPQUERY = new PrireNorTable(289, "BAWPQUERY", null, null, null, 2, "", true, "", true, null, false, "BAWPQuery", "", PrireNorTableDefinition.BAWPQUERY);

        /// <summary>
        /// BAWPQueryBusinessData
        /// </summary>
        public static readonly PrireNorTable BAWPQUERYBUSINESSDATA = new PrireNorTable(290, "BAWPQUERYBUSINESSDATA", null, null, null, 2, "", true, "", true, null, false, "BAWPQueryBusinessData", "", PrireNorTableDefinition.BAWPQUERYBUSINESSDATA);

        /// <summary>
        /// BAWPQueryProcessData
        /// </summary>
        public static readonly PrireNorTable BAWPQUERYPROCESSDATA = new PrireNorTable(291, "BAWPQUERYPROCESSDATA", null, null, null, 2, "", true, "", true, null, false, "BAWPQueryProcessData", "", PrireNorTableDefinition.BAWPQUERYPROCESSDATA);

        /// <summary>
        /// BAWPFolder
        /// </summary>
        public static readonly PrireNorTable BAWPFOLDER = new PrireNorTable(292, "BAWPFOLDER", null, null, null, 2, "", true, "", true, null, false, "BAWPFolder", "", PrireNorTableDefinition.BAWPFOLDER);

        /// <summary>
        /// BAWPFolderCase
        /// </summary>
        public static readonly PrireNorTable BAWPFOLDERCASE = new PrireNorTable(293, "BAWPFOLDERCASE", null, null, null, 2, "", false, "", true, null, false, "BAWPFolderCase", "", PrireNorTableDefinition.BAWPFOLDERCASE);

        /// <summary>
        /// DWKpi
        /// </summary>
        public static readonly PrireNorTable DWKPI = new PrireNorTable(294, "DWKPI", null, null, null, 2, "", false, "Kpi (DW)", true, null, false, "DWKpi", "", PrireNorTableDefinition.DWKPI);

        /// <summary>
        /// DWKpiContext
        /// </summary>
        public static readonly PrireNorTable DWKPICONTEXT = new PrireNorTable(295, "DWKPICONTEXT", null, null, null, 2, "", false, "Kpi Context (DW)", true, null, false, "DWKpiContext", "", PrireNorTableDefinition.DWKPICONTEXT);

        /// <summary>
        /// BAPolicy
        /// </summary>
        public static readonly PrireNorTable BAPOLICY = new PrireNorTable(296, "BAPOLICY", true, true, true, 1, "guidBAPolicy", false, "Policy", true, null, false, "BAPolicy", "policyName", PrireNorTableDefinition.BAPOLICY);

        /// <summary>
        /// BAPolicyRule
        /// </summary>
        public static readonly PrireNorTable BAPOLICYRULE = new PrireNorTable(297, "BAPOLICYRULE", true, true, true, 1, "guidBAPolicyRule", false, "", true, null, false, "BAPolicyRule", "", PrireNorTableDefinition.BAPOLICYRULE);

        /// <summary>
        /// BAPRuleCode
        /// </summary>
        public static readonly PrireNorTable BAPRULECODE = new PrireNorTable(298, "BAPRULECODE", true, true, true, 1, "guidBAPRuleCode", false, "", true, null, false, "BAPRuleCode", "", PrireNorTableDefinition.BAPRULECODE);

        /// <summary>
        /// BAGACube
        /// </summary>
        public static readonly PrireNorTable BAGACUBE = new PrireNorTable(299, "BAGACUBE", null, null, null, 2, "", true, "", true, null, false, "BAGACube", "", PrireNorTableDefinition.BAGACUBE);

        /// <summary>
        /// BAGADimension
        /// </summary>
        public static readonly PrireNorTable BAGADIMENSION = new PrireNorTable(300, "BAGADIMENSION", null, null, null, 2, "", true, "", true, null, false, "BAGADimension", "", PrireNorTableDefinition.BAGADIMENSION);

        /// <summary>
        /// BAGAMeasure
        /// </summary>
        public static readonly PrireNorTable BAGAMEASURE = new PrireNorTable(301, "BAGAMEASURE", null, null, null, 2, "", true, "", true, null, false, "BAGAMeasure", "", PrireNorTableDefinition.BAGAMEASURE);

        /// <summary>
        /// BAGAMeasureAggregate
        /// </summary>
        public static readonly PrireNorTable BAGAMEASUREAGGREGATE = new PrireNorTable(302, "BAGAMEASUREAGGREGATE", null, null, null, 2, "", true, "", true, null, false, "BAGAMeasureAggregate", "", PrireNorTableDefinition.BAGAMEASUREAGGREGATE);

        /// <summary>
        /// BAGADimensionFilter
        /// </summary>
        public static readonly PrireNorTable BAGADIMENSIONFILTER = new PrireNorTable(303, "BAGADIMENSIONFILTER", null, null, null, 2, "", true, "", true, null, false, "BAGADimensionFilter", "", PrireNorTableDefinition.BAGADIMENSIONFILTER);

        /// <summary>
        /// StoredQueryUser
        /// </summary>
        public static readonly PrireNorTable STOREDQUERYUSER = new PrireNorTable(304, "STOREDQUERYUSER", null, null, null, 2, "", true, "", true, null, false, "StoredQueryUser", "", PrireNorTableDefinition.STOREDQUERYUSER);

        /// <summary>
        /// StoredQueryGroup
        /// </summary>
        public static readonly PrireNorTable STOREDQUERYGROUP = new PrireNorTable(305, "STOREDQUERYGROUP", null, null, null, 2, "", true, "", true, null, false, "StoredQueryGroup", "", PrireNorTableDefinition.STOREDQUERYGROUP);

        /// <summary>
        /// BARepConfiguration
        /// </summary>
        public static readonly PrireNorTable BAREPCONFIGURATION = new PrireNorTable(306, "BAREPCONFIGURATION", null, null, null, 1, "guidReplication", false, "", true, null, false, "BARepConfiguration", "repName", PrireNorTableDefinition.BAREPCONFIGURATION);

        /// <summary>
        /// BARepSchedule
        /// </summary>
        public static readonly PrireNorTable BAREPSCHEDULE = new PrireNorTable(307, "BAREPSCHEDULE", null, null, null, 1, "guidRepSchedule", false, "", true, null, false, "BARepSchedule", "", PrireNorTableDefinition.BAREPSCHEDULE);

        /// <summary>
        /// BARepData
        /// </summary>
        public static readonly PrireNorTable BAREPDATA = new PrireNorTable(308, "BAREPDATA", null, null, null, 2, "", false, "", true, null, false, "BARepData", "", PrireNorTableDefinition.BAREPDATA);

        /// <summary>
        /// BARepLog
        /// </summary>
        public static readonly PrireNorTable BAREPLOG = new PrireNorTable(309, "BAREPLOG", null, null, null, 3, "", false, "", true, null, false, "BARepLog", "", PrireNorTableDefinition.BAREPLOG);

        /// <summary>
        /// BAWPTheme
        /// </summary>
        public static readonly PrireNorTable BAWPTHEME = new PrireNorTable(310, "BAWPTHEME", null, null, null, 1, "guidBAWPTheme", false, "", true, null, false, "BAWPTheme", "themeName", PrireNorTableDefinition.BAWPTHEME);

        /// <summary>
        /// BATestCaseExecution
        /// </summary>
        public static readonly PrireNorTable BATESTCASEEXECUTION = new PrireNorTable(311, "BATESTCASEEXECUTION", true, true, true, 1, "guidTestCaseExecution", false, "", true, null, false, "BATestCaseExecution", "", PrireNorTableDefinition.BATESTCASEEXECUTION);

        /// <summary>
        /// BARuleCategory
        /// </summary>
        public static readonly PrireNorTable BARULECATEGORY = new PrireNorTable(312, "BARULECATEGORY", null, null, null, 0, "", false, "", false, null, false, "BARuleCategory", "ruleCategoryName", PrireNorTableDefinition.BARULECATEGORY);

        /// <summary>
        /// BADplEnvOption
        /// </summary>
        public static readonly PrireNorTable BADPLENVOPTION = new PrireNorTable(313, "BADPLENVOPTION", null, null, null, 0, "", false, "", false, true, false, "BADplEnvOption", "eoName", PrireNorTableDefinition.BADPLENVOPTION);

        /// <summary>
        /// BADplProdBaseline
        /// </summary>
        public static readonly PrireNorTable BADPLPRODBASELINE = new PrireNorTable(314, "BADPLPRODBASELINE", null, null, null, 1, "guidProdBaseline", false, "", true, true, false, "BADplProdBaseline", "pbName", PrireNorTableDefinition.BADPLPRODBASELINE);

        /// <summary>
        /// BADplProdBaselineData
        /// </summary>
        public static readonly PrireNorTable BADPLPRODBASELINEDATA = new PrireNorTable(315, "BADPLPRODBASELINEDATA", null, null, null, 2, "", false, "", true, true, false, "BADplProdBaselineData", "", PrireNorTableDefinition.BADPLPRODBASELINEDATA);

        /// <summary>
        /// BADplDevBaseline
        /// </summary>
        public static readonly PrireNorTable BADPLDEVBASELINE = new PrireNorTable(316, "BADPLDEVBASELINE", null, null, null, 1, "guidDevBaseline", false, "", true, true, false, "BADplDevBaseline", "", PrireNorTableDefinition.BADPLDEVBASELINE);

        /// <summary>
        /// BADplDevBaselineData
        /// </summary>
        public static readonly PrireNorTable BADPLDEVBASELINEDATA = new PrireNorTable(317, "BADPLDEVBASELINEDATA", null, null, null, 2, "", false, "", true, true, false, "BADplDevBaselineData", "", PrireNorTableDefinition.BADPLDEVBASELINEDATA);

        /// <summary>
        /// BADplProdToDevRebase
        /// </summary>
        public static readonly PrireNorTable BADPLPRODTODEVREBASE = new PrireNorTable(318, "BADPLPRODTODEVREBASE", null, null, null, 1, "guidProdToDevRebase", false, "", true, true, false, "BADplProdToDevRebase", "pdrName", PrireNorTableDefinition.BADPLPRODTODEVREBASE);

        /// <summary>
        /// BADplProdToDevRebaseData
        /// </summary>
        public static readonly PrireNorTable BADPLPRODTODEVREBASEDATA = new PrireNorTable(319, "BADPLPRODTODEVREBASEDATA", null, null, null, 2, "", false, "", true, true, false, "BADplProdToDevRebaseData", "", PrireNorTableDefinition.BADPLPRODTODEVREBASEDATA);

        /// <summary>
        /// BADplProdToDevMerge
        /// </summary>
        public static readonly PrireNorTable BADPLPRODTODEVMERGE = new PrireNorTable(320, "BADPLPRODTODEVMERGE", null, null, null, 1, "guidProdToDevMerge", false, "", true, true, false, "BADplProdToDevMerge", "pdmName", PrireNorTableDefinition.BADPLPRODTODEVMERGE);

        /// <summary>
        /// BADplProdToDevMergeData
        /// </summary>
        public static readonly PrireNorTable BADPLPRODTODEVMERGEDATA = new PrireNorTable(321, "BADPLPRODTODEVMERGEDATA", null, null, null, 2, "", false, "", true, true, false, "BADplProdToDevMergeData", "", PrireNorTableDefinition.BADPLPRODTODEVMERGEDATA);

        /// <summary>
        /// BADplyPackage
        /// </summary>
        public static readonly PrireNorTable BADPLYPACKAGE = new PrireNorTable(322, "BADPLYPACKAGE", null, null, null, 1, "guidDeploymentPackage", false, "", true, true, false, "BADplyPackage", "dpkName", PrireNorTableDefinition.BADPLYPACKAGE);

        /// <summary>
        /// BADplyPackageData
        /// </summary>
        public static readonly PrireNorTable BADPLYPACKAGEDATA = new PrireNorTable(323, "BADPLYPACKAGEDATA", null, null, null, 2, "", false, "", true, true, false, "BADplyPackageData", "", PrireNorTableDefinition.BADPLYPACKAGEDATA);

        /// <summary>
        /// BADplDevToProdDeliver
        /// </summary>
        public static readonly PrireNorTable BADPLDEVTOPRODDELIVER = new PrireNorTable(324, "BADPLDEVTOPRODDELIVER", null, null, null, 1, "guidDevToProdDeliver", false, "", true, true, false, "BADplDevToProdDeliver", "dpdName", PrireNorTableDefinition.BADPLDEVTOPRODDELIVER);

        /// <summary>
        /// BADplDevToProdDeliverData
        /// </summary>
        public static readonly PrireNorTable BADPLDEVTOPRODDELIVERDATA = new PrireNorTable(325, "BADPLDEVTOPRODDELIVERDATA", null, null, null, 2, "", false, "", true, true, false, "BADplDevToProdDeliverData", "", PrireNorTableDefinition.BADPLDEVTOPRODDELIVERDATA);

        /// <summary>
        /// BAdplyDataBlobs
        /// </summary>
        public static readonly PrireNorTable BADPLYDATABLOBS = new PrireNorTable(326, "BADPLYDATABLOBS", null, null, null, 2, "", false, "", true, true, false, "BADplyDataBlobs", "", PrireNorTableDefinition.BADPLYDATABLOBS);

        /// <summary>
        /// BADplyConfig
        /// </summary>
        public static readonly PrireNorTable BADPLYCONFIG = new PrireNorTable(327, "BADPLYCONFIG", null, null, null, 1, "guidBADplyConfig", false, "", true, true, false, "BaDplyConfig", "", PrireNorTableDefinition.BADPLYCONFIG);

        /// <summary>
        /// BADecisionTable
        /// </summary>
        public static readonly PrireNorTable BADECISIONTABLE = new PrireNorTable(328, "BADECISIONTABLE", true, true, true, 1, "guidBADecisionTable", false, "", true, null, false, "BADecisionTable", "", PrireNorTableDefinition.BADECISIONTABLE);

        /// <summary>
        /// DWUserSemaphore
        /// </summary>
        public static readonly PrireNorTable DWUSERSEMAPHORE = new PrireNorTable(329, "DWUSERSEMAPHORE", null, null, null, 2, "", false, "", true, null, false, "DWUserSemaphore", "", PrireNorTableDefinition.DWUSERSEMAPHORE);

        /// <summary>
        /// WorkingTimeUserData
        /// </summary>
        public static readonly PrireNorTable WORKINGTIMEUSERDATA = new PrireNorTable(330, "WORKINGTIMEUSERDATA", null, null, null, 2, "", true, "", true, null, false, "WorkingTimeUserData", "", PrireNorTableDefinition.WORKINGTIMEUSERDATA);

        /// <summary>
        /// FactLogOpType
        /// </summary>
        public static readonly PrireNorTable FACTLOGOPTYPE = new PrireNorTable(331, "FACTLOGOPTYPE", null, null, null, 0, "", false, "", false, null, false, "FactLogOpType", "factLogOpTypeName", PrireNorTableDefinition.FACTLOGOPTYPE);

        /// <summary>
        /// FactLog
        /// </summary>
        public static readonly PrireNorTable FACTLOG = new PrireNorTable(332, "FACTLOG", null, null, null, 3, "", false, "", true, null, false, "FactLog", "", PrireNorTableDefinition.FACTLOG);

        /// <summary>
        /// BAEnvParamEntityEx
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMENTITYEX = new PrireNorTable(335, "BAENVPARAMENTITYEX", null, null, null, 1, "guidEnvParamEntityEx", false, "", true, null, false, "BAEnvParamEntityEx", "paramName", PrireNorTableDefinition.BAENVPARAMENTITYEX);

        /// <summary>
        /// BAEnvParamValueEntityEx
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMVALUEENTITYEX = new PrireNorTable(336, "BAENVPARAMVALUEENTITYEX", null, null, null, 1, "guidBAEnvParamValueEntityEx", false, "", true, null, false, "BAEnvParamValueEntityEx", "", PrireNorTableDefinition.BAENVPARAMVALUEENTITYEX);

        /// <summary>
        /// SecuentialAssig
        /// </summary>
        public static readonly PrireNorTable SECUENTIALASSIG = new PrireNorTable(337, "SECUENTIALASSIG", null, null, null, 2, "", false, "", false, null, false, "SecuentialAssig", "", PrireNorTableDefinition.SECUENTIALASSIG);

        /// <summary>
        /// BAPolicyChanges
        /// </summary>
        public static readonly PrireNorTable BAPOLICYCHANGES = new PrireNorTable(338, "BAPOLICYCHANGES", null, null, null, 3, "", false, "", true, null, false, "BAPolicyChanges", "", PrireNorTableDefinition.BAPOLICYCHANGES);

        /// <summary>
        /// EntityBizKey
        /// </summary>
        public static readonly PrireNorTable ENTITYBIZKEY = new PrireNorTable(339, "ENTITYBIZKEY", null, null, null, 1, "guidEntityBizKey", false, "", true, null, false, "EntityBizKey", "", PrireNorTableDefinition.ENTITYBIZKEY);

        /// <summary>
        /// BAPolicyVersion
        /// </summary>
        public static readonly PrireNorTable BAPOLICYVERSION = new PrireNorTable(340, "BAPOLICYVERSION", true, true, true, 1, "guidBAPolicyVersion", false, "", true, null, false, "BAPolicyVersion", "", PrireNorTableDefinition.BAPOLICYVERSION);

        /// <summary>
        /// BAErrorCode
        /// </summary>
        public static readonly PrireNorTable BAERRORCODE = new PrireNorTable(342, "BAERRORCODE", null, null, null, 1, "guidErrorCode", false, "", true, null, false, "BAErrorCode", "ercdName", PrireNorTableDefinition.BAERRORCODE);

        /// <summary>
        /// BAPool
        /// </summary>
        public static readonly PrireNorTable BAPOOL = new PrireNorTable(343, "BAPOOL", null, null, null, 1, "guidPool", false, "", true, null, false, "BAPool", "poolName", PrireNorTableDefinition.BAPOOL);

        /// <summary>
        /// BAInterfaceType
        /// </summary>
        public static readonly PrireNorTable BAINTERFACETYPE = new PrireNorTable(344, "BAINTERFACETYPE", null, null, null, 0, "", false, "", false, null, false, "BAInterfaceType", "intTypeName", PrireNorTableDefinition.BAINTERFACETYPE);

        /// <summary>
        /// BAInterface
        /// </summary>
        public static readonly PrireNorTable BAINTERFACE = new PrireNorTable(345, "BAINTERFACE", null, null, null, 1, "guidBAInterface", false, "", true, null, false, "BAInterface", "intName", PrireNorTableDefinition.BAINTERFACE);

        /// <summary>
        /// BAEnvParamInt
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMINT = new PrireNorTable(346, "BAENVPARAMINT", null, null, null, 1, "guidEnvParamInt", false, "", true, null, false, "BAEnvParamInt", "paramName", PrireNorTableDefinition.BAENVPARAMINT);

        /// <summary>
        /// BAEnvParamValueInt
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMVALUEINT = new PrireNorTable(347, "BAENVPARAMVALUEINT", null, null, null, 1, "guidBAEnvParamValueInt", false, "", true, null, false, "BAEnvParamValueInt", "", PrireNorTableDefinition.BAENVPARAMVALUEINT);

        /// <summary>
        /// BAInterfaceInstance
        /// </summary>
        public static readonly PrireNorTable BAINTERFACEINSTANCE = new PrireNorTable(348, "BAINTERFACEINSTANCE", null, null, null, 1, "guidBAInterfaceInstance", false, "", true, null, false, "BAInterfaceInstance", "intInstName", PrireNorTableDefinition.BAINTERFACEINSTANCE);

        /// <summary>
        /// Provider
        /// </summary>
        public static readonly PrireNorTable PROVIDER = new PrireNorTable(349, "PROVIDER", null, null, null, 1, "guidProvider", false, "", true, null, false, "Provider", "ProviderName", PrireNorTableDefinition.PROVIDER);

        /// <summary>
        /// BAEnvParamProvider
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMPROVIDER = new PrireNorTable(350, "BAENVPARAMPROVIDER", null, null, null, 1, "guidEnvParamProvider", false, "", true, null, false, "BAEnvParamProvider", "paramName", PrireNorTableDefinition.BAENVPARAMPROVIDER);

        /// <summary>
        /// BAEnvParamValueProvider
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMVALUEPROVIDER = new PrireNorTable(351, "BAENVPARAMVALUEPROVIDER", null, null, null, 1, "guidBAEnvParamValueProvider", false, "", true, null, false, "BAEnvParamValueProvider", "", PrireNorTableDefinition.BAENVPARAMVALUEPROVIDER);

        /// <summary>
        /// TaskSubType
        /// </summary>
        public static readonly PrireNorTable TASKSUBTYPE = new PrireNorTable(352, "TASKSUBTYPE", null, null, null, 0, "", false, "", false, null, false, "TaskSubType", "tstName", PrireNorTableDefinition.TASKSUBTYPE);

        /// <summary>
        /// BADependenciesCache
        /// </summary>
        public static readonly PrireNorTable BADEPENDENCIESCACHE = new PrireNorTable(353, "BADEPENDENCIESCACHE", null, null, null, 2, "", false, "", true, null, false, "BADependenciesCache", "", PrireNorTableDefinition.BADEPENDENCIESCACHE);

        /// <summary>
        /// BADependenciesCacheDetail
        /// </summary>
        public static readonly PrireNorTable BADEPENDENCIESCACHEDETAIL = new PrireNorTable(354, "BADEPENDENCIESCACHEDETAIL", null, null, null, 2, "", false, "", true, null, false, "BADependenciesCacheDetail", "", PrireNorTableDefinition.BADEPENDENCIESCACHEDETAIL);

        /// <summary>
        /// DWDimension
        /// </summary>
        public static readonly PrireNorTable DWDIMENSION = new PrireNorTable(355, "DWDIMENSION", null, null, null, 1, "guidDimension", false, "Dimension (DW)", true, null, false, "DWDimension", "", PrireNorTableDefinition.DWDIMENSION);

        /// <summary>
        /// DWDimensionContext
        /// </summary>
        public static readonly PrireNorTable DWDIMENSIONCONTEXT = new PrireNorTable(356, "DWDIMENSIONCONTEXT", null, null, null, 1, "guidDimensionContext", false, "", true, null, false, "DWDimensionContext", "", PrireNorTableDefinition.DWDIMENSIONCONTEXT);

        /// <summary>
        /// UserOrg
        /// </summary>
        public static readonly PrireNorTable USERORG = new PrireNorTable(357, "USERORG", null, null, null, 2, "", true, "", false, null, false, "UserOrg", "", PrireNorTableDefinition.USERORG);

        /// <summary>
        /// JobRunning
        /// </summary>
        public static readonly PrireNorTable JOBRUNNING = new PrireNorTable(360, "JOBRUNNING", null, null, null, 2, "", false, "", true, null, false, "JobRunning", "", PrireNorTableDefinition.JOBRUNNING);

        /// <summary>
        /// CustomJobRunning
        /// </summary>
        public static readonly PrireNorTable CUSTOMJOBRUNNING = new PrireNorTable(361, "CUSTOMJOBRUNNING", null, null, null, 2, "", false, "", true, null, false, "CustomJobRunning", "", PrireNorTableDefinition.CUSTOMJOBRUNNING);

        /// <summary>
        /// AsynchWorkitemRunning
        /// </summary>
        public static readonly PrireNorTable ASYNCHWORKITEMRUNNING = new PrireNorTable(362, "ASYNCHWORKITEMRUNNING", null, null, null, 2, "", false, "", true, null, false, "AsynchWorkitemRunning", "", PrireNorTableDefinition.ASYNCHWORKITEMRUNNING);

        /// <summary>
        /// SchedRunningState
        /// </summary>
        public static readonly PrireNorTable SCHEDRUNNINGSTATE = new PrireNorTable(363, "SCHEDRUNNINGSTATE", null, null, null, 0, "", false, "", false, null, false, "SchedRunningState", "stateName", PrireNorTableDefinition.SCHEDRUNNINGSTATE);

        /// <summary>
        /// BATimeZone
        /// </summary>
        public static readonly PrireNorTable BATIMEZONE = new PrireNorTable(364, "BATIMEZONE", null, null, null, 1, "guidBATimeZone", false, "", true, null, false, "BATimeZone", "tzName", PrireNorTableDefinition.BATIMEZONE);

        /// <summary>
        /// BAVContext
        /// </summary>
        public static readonly PrireNorTable BAVCONTEXT = new PrireNorTable(365, "BAVCONTEXT", null, true, true, 1, "guidBAVContext", false, "Context", true, null, false, "BAVContext", "vcontextName", PrireNorTableDefinition.BAVCONTEXT);

        /// <summary>
        /// BAPrecondition
        /// </summary>
        public static readonly PrireNorTable BAPRECONDITION = new PrireNorTable(366, "BAPRECONDITION", true, true, true, 1, "guidBAPrecondition", false, "", true, null, false, "BAPrecondition", "", PrireNorTableDefinition.BAPRECONDITION);

        /// <summary>
        /// BAPRuleTable
        /// </summary>
        public static readonly PrireNorTable BAPRULETABLE = new PrireNorTable(367, "BAPRULETABLE", true, true, true, 1, "guidBAPRuleTable", false, "", true, null, false, "BAPRuleTable", "", PrireNorTableDefinition.BAPRULETABLE);

        /// <summary>
        /// BAPolicyItem
        /// </summary>
        public static readonly PrireNorTable BAPOLICYITEM = new PrireNorTable(368, "BAPOLICYITEM", true, true, true, 1, "guidBAPolicyItem", false, "Policy Item", true, null, false, "BAPolicyItem", "policyItemName", PrireNorTableDefinition.BAPOLICYITEM);

        /// <summary>
        /// BAPolicyItemContext
        /// </summary>
        public static readonly PrireNorTable BAPOLICYITEMCONTEXT = new PrireNorTable(369, "BAPOLICYITEMCONTEXT", null, true, true, 1, "guidBAPolicyItemContext", false, "", true, null, false, "BAPolicyItemContext", "", PrireNorTableDefinition.BAPOLICYITEMCONTEXT);

        /// <summary>
        /// BAPDocumentation
        /// </summary>
        public static readonly PrireNorTable BAPDOCUMENTATION = new PrireNorTable(370, "BAPDOCUMENTATION", null, true, true, 1, "guidBAPDocumentation", false, "", true, null, false, "BAPDocumentation", "", PrireNorTableDefinition.BAPDOCUMENTATION);

        /// <summary>
        /// BAUsersActivity
        /// </summary>
        public static readonly PrireNorTable BAUSERSACTIVITY = new PrireNorTable(371, "BAUSERSACTIVITY", null, null, null, 2, "", false, "", false, null, false, "BAUsersActivity", "", PrireNorTableDefinition.BAUSERSACTIVITY);

        /// <summary>
        /// BAEnvParamIntFlags
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMINTFLAGS = new PrireNorTable(372, "BAENVPARAMINTFLAGS", null, null, null, 1, "guidEnvParamIntFlags", false, "", true, null, false, "BAEnvParamIntFlags", "", PrireNorTableDefinition.BAENVPARAMINTFLAGS);

        /// <summary>
        /// DWReportMeasure
        /// </summary>
        public static readonly PrireNorTable DWREPORTMEASURE = new PrireNorTable(373, "DWREPORTMEASURE", null, null, null, 1, "guidReportMeasure", false, "", true, null, false, "DWReportMeasure", "", PrireNorTableDefinition.DWREPORTMEASURE);

        /// <summary>
        /// DWReportTab
        /// </summary>
        public static readonly PrireNorTable DWREPORTTAB = new PrireNorTable(374, "DWREPORTTAB", null, null, null, 1, "guidReportTab", false, "", true, null, false, "DWReportTab", "", PrireNorTableDefinition.DWREPORTTAB);

        /// <summary>
        /// DWTabSlicer
        /// </summary>
        public static readonly PrireNorTable DWTABSLICER = new PrireNorTable(375, "DWTABSLICER", null, null, null, 1, "guidTabSlicer", false, "", true, null, false, "DWTabSlicer", "", PrireNorTableDefinition.DWTABSLICER);

        /// <summary>
        /// BAUserDefaultWfClass
        /// </summary>
        public static readonly PrireNorTable BAUSERDEFAULTWFCLASS = new PrireNorTable(376, "BAUSERDEFAULTWFCLASS", null, null, null, 2, "", true, "", false, null, false, "BAUserDefaultWfClass", "", PrireNorTableDefinition.BAUSERDEFAULTWFCLASS);

        /// <summary>
        /// BAEnvParamProviderFlags
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMPROVIDERFLAGS = new PrireNorTable(377, "BAENVPARAMPROVIDERFLAGS", null, null, null, 1, "guidEnvParamProviderFlags", false, "", true, null, false, "BAEnvParamProviderFlags", "", PrireNorTableDefinition.BAENVPARAMPROVIDERFLAGS);

        /// <summary>
        /// BAEnvParamEntityExFlags
        /// </summary>
        public static readonly PrireNorTable BAENVPARAMENTITYEXFLAGS = new PrireNorTable(378, "BAENVPARAMENTITYEXFLAGS", null, null, null, 1, "guidEnvParamEntityExFlags", false, "", true, null, false, "BAEnvParamEntityExFlags", "", PrireNorTableDefinition.BAENVPARAMENTITYEXFLAGS);

        /// <summary>
        /// LgEntityData
        /// </summary>
        public static readonly PrireNorTable LGENTITYDATA = new PrireNorTable(379, "LGENTITYDATA", null, null, null, 1, "guidLgEntityData", false, "", true, null, false, "LgEntityData", "", PrireNorTableDefinition.LGENTITYDATA);

        /// <summary>
        /// LgEntityMetadata
        /// </summary>
        public static readonly PrireNorTable LGENTITYMETADATA = new PrireNorTable(380, "LGENTITYMETADATA", null, null, null, 1, "guidLgEntityMetadata", false, "", true, null, false, "LgEntityMetadata", "", PrireNorTableDefinition.LGENTITYMETADATA);

        /// <summary>
        /// LgLanguage
        /// </summary>
        public static readonly PrireNorTable LGLANGUAGE = new PrireNorTable(381, "LGLANGUAGE", null, null, null, 1, "guidLGLanguage", false, "", true, null, false, "LgLanguage", "cultureName", PrireNorTableDefinition.LGLANGUAGE);

        /// <summary>
        /// LgMdData
        /// </summary>
        public static readonly PrireNorTable LGMDDATA = new PrireNorTable(382, "LGMDDATA", null, null, null, 1, "guidLgMdData", false, "", true, null, false, "LgMdData", "", PrireNorTableDefinition.LGMDDATA);

        /// <summary>
        /// LgMetadata
        /// </summary>
        public static readonly PrireNorTable LGMETADATA = new PrireNorTable(383, "LGMETADATA", null, null, null, 0, "", false, "", false, null, false, "LgMetadata", "fieldName", PrireNorTableDefinition.LGMETADATA);

        /// <summary>
        /// LgResource
        /// </summary>
        public static readonly PrireNorTable LGRESOURCE = new PrireNorTable(384, "LGRESOURCE", null, null, null, 1, "guidLgResource", false, "", true, null, false, "LgResource", "lgResourceName", PrireNorTableDefinition.LGRESOURCE);

        /// <summary>
        /// LgResourceData
        /// </summary>
        public static readonly PrireNorTable LGRESOURCEDATA = new PrireNorTable(385, "LGRESOURCEDATA", null, null, null, 1, "guidLgResourceData", false, "", true, null, false, "LgResourceData", "", PrireNorTableDefinition.LGRESOURCEDATA);

        /// <summary>
        /// BAReturnURL
        /// </summary>
        public static readonly PrireNorTable BARETURNURL = new PrireNorTable(386, "BARETURNURL", null, null, null, 2, "", false, "", true, null, false, "BAReturnURL", "", PrireNorTableDefinition.BARETURNURL);

        /// <summary>
        /// UserAuthHistory
        /// </summary>
        public static readonly PrireNorTable USERAUTHHISTORY = new PrireNorTable(387, "USERAUTHHISTORY", null, null, null, 3, "", false, "", false, null, false, "UserAuthHistory", "", PrireNorTableDefinition.USERAUTHHISTORY);

        /// <summary>
        /// FormMD
        /// </summary>
        public static readonly PrireNorTable FORMMD = new PrireNorTable(388, "FORMMD", null, null, null, 2, "", false, "", false, null, false, "FormMD", "", PrireNorTableDefinition.FORMMD);

        /// <summary>
        /// AsyncState
        /// </summary>
        public static readonly PrireNorTable ASYNCSTATE = new PrireNorTable(389, "ASYNCSTATE", null, null, null, 2, "", false, "", false, null, false, "AsyncState", "", PrireNorTableDefinition.ASYNCSTATE);

        /// <summary>
        /// BAGeneratorTable
        /// </summary>
        public static readonly PrireNorTable BAGENERATORTABLE = new PrireNorTable(390, "BAGENERATORTABLE", null, null, null, 2, "", false, "", false, null, false, "BAGeneratorTable", "", PrireNorTableDefinition.BAGENERATORTABLE);

        /// <summary>
        /// BAScopeLog
        /// </summary>
        public static readonly PrireNorTable BASCOPELOG = new PrireNorTable(391, "BASCOPELOG", null, null, null, 2, "", false, "", false, null, false, "BAScopeLog", "", PrireNorTableDefinition.BASCOPELOG);

        /// <summary>
        /// BizLetterBinding
        /// </summary>
        public static readonly PrireNorTable BIZLETTERBINDING = new PrireNorTable(392, "BIZLETTERBINDING", true, null, null, 1, "guidBizLetterBinding", false, "", true, null, false, "BizLetterBinding", "blbName", PrireNorTableDefinition.BIZLETTERBINDING);

        /// <summary>
        /// BizLetterCondition
        /// </summary>
        public static readonly PrireNorTable BIZLETTERCONDITION = new PrireNorTable(393, "BIZLETTERCONDITION", true, null, null, 1, "guidBizLetterCondition", false, "", true, null, false, "BizLetterCondition", "", PrireNorTableDefinition.BIZLETTERCONDITION);

        /// <summary>
        /// MessageTemplateBinding
        /// </summary>
        public static readonly PrireNorTable MESSAGETEMPLATEBINDING = new PrireNorTable(394, "MESSAGETEMPLATEBINDING", true, null, null, 1, "guidMessageTemplateBinding", false, "", true, null, false, "MessageTemplateBinding", "blbName", PrireNorTableDefinition.MESSAGETEMPLATEBINDING);

        /// <summary>
        /// MessageTemplateCondition
        /// </summary>
        public static readonly PrireNorTable MESSAGETEMPLATECONDITION = new PrireNorTable(395, "MESSAGETEMPLATECONDITION", true, null, null, 1, "guidMessageTemplateCondition", false, "", true, null, false, "MessageTemplateCondition", "", PrireNorTableDefinition.MESSAGETEMPLATECONDITION);

        /// <summary>
        /// GrDimension
        /// </summary>
        public static readonly PrireNorTable GRDIMENSION = new PrireNorTable(401, "GRDIMENSION", null, null, null, 1, "guidDimension", false, "", true, null, false, "GrDimension", "dimName", PrireNorTableDefinition.GRDIMENSION);

        /// <summary>
        /// BATrace
        /// </summary>
        public static readonly PrireNorTable BATRACE = new PrireNorTable(402, "BATRACE", null, null, null, 2, "", false, "", true, null, false, "BATrace", "", PrireNorTableDefinition.BATRACE);

        /// <summary>
        /// BAScheduleObjType
        /// </summary>
        public static readonly PrireNorTable BASCHEDULEOBJTYPE = new PrireNorTable(403, "BASCHEDULEOBJTYPE", null, null, null, 0, "", false, "", false, null, false, "BAScheduleObjType", "schedObjTypeName", PrireNorTableDefinition.BASCHEDULEOBJTYPE);

        /// <summary>
        /// BAScheduleLog
        /// </summary>
        public static readonly PrireNorTable BASCHEDULELOG = new PrireNorTable(404, "BASCHEDULELOG", null, null, null, 3, "", false, "", true, null, false, "BAScheduleLog", "", PrireNorTableDefinition.BASCHEDULELOG);

        /// <summary>
        /// BAScheduleData
        /// </summary>
        public static readonly PrireNorTable BASCHEDULEDATA = new PrireNorTable(405, "BASCHEDULEDATA", null, null, null, 2, "", false, "", true, null, false, "BAScheduleData", "", PrireNorTableDefinition.BASCHEDULEDATA);

        /// <summary>
        /// BASchedule
        /// </summary>
        public static readonly PrireNorTable BASCHEDULE = new PrireNorTable(406, "BASCHEDULE", null, null, null, 1, "guidSchedule", false, "", true, null, false, "BASchedule", "", PrireNorTableDefinition.BASCHEDULE);

        /// <summary>
        /// BAMacroWizard
        /// </summary>
        public static readonly PrireNorTable BAMACROWIZARD = new PrireNorTable(407, "BAMACROWIZARD", null, null, null, 2, "", false, "", true, null, false, "BAMacroWizard", "", PrireNorTableDefinition.BAMACROWIZARD);

        /// <summary>
        /// BAInterfaceParams
        /// </summary>
        public static readonly PrireNorTable BAINTERFACEPARAMS = new PrireNorTable(408, "BAINTERFACEPARAMS", null, null, null, 1, "guidInterfaceParams", false, "", true, null, false, "BAInterfaceParams", "paramName", PrireNorTableDefinition.BAINTERFACEPARAMS);

        /// <summary>
        /// BAInterfaceError
        /// </summary>
        public static readonly PrireNorTable BAINTERFACEERROR = new PrireNorTable(409, "BAINTERFACEERROR", null, null, null, 1, "guidInterfaceError", false, "", true, null, false, "BAInterfaceError", "errorName", PrireNorTableDefinition.BAINTERFACEERROR);


        /// <summary>
        /// BAWfClass_Entity
        /// </summary>
        public static readonly PrireNorTable BAWFCLASS_ENTITY = new PrireNorTable(410, "BAWFCLASS_ENTITY", null, null, null, 1, "guidWfClassEntity", false, "", true, null, false, "BAWfClass_Entity", "", PrireNorTableDefinition.BAWFCLASS_ENTITY);

        /// <summary>
        /// BACaseNote
        /// </summary>
        public static readonly PrireNorTable BACASENOTE = new PrireNorTable(411, "BACASENOTE", null, null, null, 1, "guidBACaseNote", false, "", true, null, false, "BACaseNote", "caseNoteName", PrireNorTableDefinition.BACASENOTE);

        /// <summary>
        /// GrReportSet
        /// </summary>
        public static readonly PrireNorTable GRREPORTSET = new PrireNorTable(412, "GRREPORTSET", null, null, null, 0, "", false, "", false, null, false, "GrReportSet", "rsName", PrireNorTableDefinition.GRREPORTSET);

        /// <summary>
        /// GrDate_Offset_Type
        /// </summary>
        public static readonly PrireNorTable GRDATE_OFFSET_TYPE = new PrireNorTable(413, "GRDATE_OFFSET_TYPE", null, null, null, 0, "", false, "", false, null, false, "GrDate_Offset_Type", "rtName", PrireNorTableDefinition.GRDATE_OFFSET_TYPE);

        /// <summary>
        /// GrUserQuery
        /// </summary>
        public static readonly PrireNorTable GRUSERQUERY = new PrireNorTable(414, "GRUSERQUERY", null, null, null, 2, "", false, "", true, null, false, "GrUserQuery", "", PrireNorTableDefinition.GRUSERQUERY);

        /// <summary>
        /// GrCustomPhase
        /// </summary>
        public static readonly PrireNorTable GRCUSTOMPHASE = new PrireNorTable(415, "GRCUSTOMPHASE", null, null, null, 2, "", false, "", true, null, false, "GrCustomPhase", "", PrireNorTableDefinition.GRCUSTOMPHASE);

        /// <summary>
        /// GrPhaseInstance
        /// </summary>
        public static readonly PrireNorTable GRPHASEINSTANCE = new PrireNorTable(416, "GRPHASEINSTANCE", null, null, null, 2, "", false, "", true, null, false, "GrPhaseInstance", "", PrireNorTableDefinition.GRPHASEINSTANCE);

        /// <summary>
        /// BACOLLABFOLDER
        /// </summary>
        public static readonly PrireNorTable BACOLLABFOLDER = new PrireNorTable(417, "BACOLLABFOLDER", null, null, null, 1, "guidCollabFolder", false, "", true, null, false, "BACollabFolder", "folderName", PrireNorTableDefinition.BACOLLABFOLDER);

        /// <summary>
        /// BACOLLABPROCESS
        /// </summary>
        public static readonly PrireNorTable BACOLLABPROCESS = new PrireNorTable(418, "BACOLLABPROCESS", null, null, null, 1, "guidCollabProcess", false, "", true, null, false, "BACollabProcess", "", PrireNorTableDefinition.BACOLLABPROCESS);

        /// <summary>
        /// BACOLLABDIAGRAM
        /// </summary>
        public static readonly PrireNorTable BACOLLABDIAGRAM = new PrireNorTable(419, "BACOLLABDIAGRAM", null, null, null, 1, "guidCollabDiagram", false, "", true, null, false, "BACollabDiagram", "diagramName", PrireNorTableDefinition.BACOLLABDIAGRAM);

        /// <summary>
        /// BAUnicodeException
        /// </summary>
        public static readonly PrireNorTable BAUNICODEEXCEPTION = new PrireNorTable(420, "BAUNICODEEXCEPTION", null, null, null, 0, "", false, "", false, null, false, "BAUnicodeException", "fullName", PrireNorTableDefinition.BAUNICODEEXCEPTION);

        /// <summary>
        /// BAFarmNode
        /// </summary>
        public static readonly PrireNorTable BAFARMNODE = new PrireNorTable(421, "BAFARMNODE", null, null, null, 1, "guidBAFarmNode", false, "", true, null, false, "BAFarmNode", "", PrireNorTableDefinition.BAFARMNODE);

        /// <summary>
        /// BAWfClassQueryForm
        /// </summary>
        public static readonly PrireNorTable BAWFCLASSQUERYFORM = new PrireNorTable(422, "BAWFCLASSQUERYFORM", null, null, null, 1, "guidBAWfClassQueryForm", false, "", true, null, false, "BAWfClassQueryForm", "", PrireNorTableDefinition.BAWFCLASSQUERYFORM);

        /// <summary>
        /// BAFileUplog
        /// </summary>
        public static readonly PrireNorTable BAFILEUPLOG = new PrireNorTable(423, "BAFILEUPLOG", null, null, null, 2, "", false, "", false, null, false, "BAFileUplog", "", PrireNorTableDefinition.BAFILEUPLOG);

        /// <summary>
        /// BAPresAction
        /// </summary>
        public static readonly PrireNorTable BAPRESACTION = new PrireNorTable(424, "BAPRESACTION", null, null, null, 1, "guidBAPresAction", false, "", true, null, false, "BAPresAction", "", PrireNorTableDefinition.BAPRESACTION);

        /// <summary>
        /// BAExtAttValue
        /// </summary>
        public static readonly PrireNorTable BAEXTATTVALUE = new PrireNorTable(425, "BAEXTATTVALUE", null, null, null, 1, "guidBAExtAttValue", false, "", true, null, false, "BAExtAttValue", "", PrireNorTableDefinition.BAEXTATTVALUE);


        /// <summary>
        /// BAProject
        /// </summary>
        public static readonly PrireNorTable BAPROJECT = new PrireNorTable(426, "BAPROJECT", null, null, null, 1, "guidProject", false, "", true, null, false, "BAProject", "", PrireNorTableDefinition.BAPROJECT);

        /// <summary>
        /// BAECMRepParameter
        /// </summary>
        public static readonly PrireNorTable BAECMREPPARAMETER = new PrireNorTable(437, "BAECMREPPARAMETER", null, null, null, 1, "guidEcmRepParameter", false, "", true, null, false, "BAECMRepParameter", "paramName", PrireNorTableDefinition.BAECMREPPARAMETER);

        /// <summary>
        /// BAECMFolderParameter
        /// </summary>
        public static readonly PrireNorTable BAECMFOLDERPARAMETER = new PrireNorTable(438, "BAECMFOLDERPARAMETER", null, null, null, 1, "guidEcmFolderParameter", false, "", true, null, false, "BAECMFolderParameter", "paramName", PrireNorTableDefinition.BAECMFOLDERPARAMETER);

        /// <summary>
        /// BAECMRepository
        /// </summary>
        public static readonly PrireNorTable BAECMREPOSITORY = new PrireNorTable(439, "BAECMREPOSITORY", null, null, null, 1, "guidBAECMRepository", false, "", true, null, false, "BAECMRepository", "repositoryName", PrireNorTableDefinition.BAECMREPOSITORY);

        /// <summary>
        /// BAECMFolder
        /// </summary>
        public static readonly PrireNorTable BAECMFOLDER = new PrireNorTable(440, "BAECMFOLDER", null, null, null, 1, "guidBAECMFolder", false, "", true, null, false, "BAECMFolder", "folderName", PrireNorTableDefinition.BAECMFOLDER);

        /// <summary>
        /// BAECMRepParameterValue
        /// </summary>
        public static readonly PrireNorTable BAECMREPPARAMETERVALUE = new PrireNorTable(441, "BAECMREPPARAMETERVALUE", null, null, null, 1, "guidBAECMRepParameterValue", false, "", true, null, false, "BAECMRepParameterValue", "", PrireNorTableDefinition.BAECMREPPARAMETERVALUE);

        /// <summary>
        /// BAECMFolderParameterValue
        /// </summary>
        public static readonly PrireNorTable BAECMFOLDERPARAMETERVALUE = new PrireNorTable(442, "BAECMFOLDERPARAMETERVALUE", null, null, null, 1, "guidBAECMFolderParameterValue", false, "", true, null, false, "BAECMFolderParameterValue", "", PrireNorTableDefinition.BAECMFOLDERPARAMETERVALUE);

        /// <summary>
        /// BAECMMetadata
        /// </summary>
        public static readonly PrireNorTable BAECMMETADATA = new PrireNorTable(443, "BAECMMETADATA", null, null, null, 1, "guidBAECMMetadata", false, "", true, null, false, "BAECMMetadata", "metadataName", PrireNorTableDefinition.BAECMMETADATA);

        /// <summary>
        /// BAECMAttrib
        /// </summary>
        public static readonly PrireNorTable BAECMATTRIB = new PrireNorTable(444, "BAECMATTRIB", null, null, null, 1, "guidBAECMAttrib", false, "", true, null, false, "BAECMAttrib", "", PrireNorTableDefinition.BAECMATTRIB);

        /// <summary>
        /// BAMultiInstanceProperty
        /// </summary>
        public static readonly PrireNorTable BAMULTIINSTANCEPROPERTY = new PrireNorTable(445, "BAMULTIINSTANCEPROPERTY", null, null, null, 1, "guidMultiInstanceProperty", false, "", true, null, false, "BAMultiInstanceProperty", "", PrireNorTableDefinition.BAMULTIINSTANCEPROPERTY);

        /// <summary>
        /// BAMultiInstanceGroup
        /// </summary>
        public static readonly PrireNorTable BAMULTIINSTANCEGROUP = new PrireNorTable(446, "BAMULTIINSTANCEGROUP", null, null, null, 1, "guidMultiInstanceGroup", false, "", true, null, false, "BAMultiInstanceGroup", "", PrireNorTableDefinition.BAMULTIINSTANCEGROUP);

        // <summary>
        /// GrUserDimension
        /// </summary>
        public static readonly PrireNorTable GRUSERDIMENSION = new PrireNorTable(447, "GRUSERDIMENSION", null, null, null, 2, "", true, "", true, null, false, "GrUserDimension", "", PrireNorTableDefinition.GRUSERDIMENSION);        
        
        /// <summary>
        /// Provisioning Template Import Log master record
        /// </summary>
        public static readonly PrireNorTable BADPLTEMPLATEIMPORTLOG = new PrireNorTable(450, "BADPLTEMPLATEIMPORTLOG", null, null, null, 1, "guidTemplateImportLog", false, "", true, null, false, "BADplTemplateImportLog", "", PrireNorTableDefinition.BADPLTEMPLATEIMPORTLOG);

        /// <summary>
        /// Provisioning Template Import Log detail record
        /// </summary>
        public static readonly PrireNorTable BADPLTEMPLATEIMPORTLOGDATA = new PrireNorTable(451, "BADPLTEMPLATEIMPORTLOGDATA", null, null, null, 2, "", false, "", true, null, false, "BADplTemplateImportLogData", "", PrireNorTableDefinition.BADPLTEMPLATEIMPORTLOGDATA);

        /// <summary>
        /// PrireNor components
        /// </summary>
        public static readonly PrireNorTable BABIZAGICOMPONENT = new PrireNorTable(452, "BABIZAGICOMPONENT", null, null, null, 0, "", false, "", false, null, false, "BAPrireNorComponent", "name", PrireNorTableDefinition.BABIZAGICOMPONENT);

        /// <summary>
        /// Correlation Key
        /// </summary>
        public static readonly PrireNorTable BACORRELATIONKEY = new PrireNorTable(453, "BACORRELATIONKEY", null, null, null, 1, "guidCorrelationKey", false, "", true, null, false, "", "", PrireNorTableDefinition.BACORRELATIONKEY);

        /// <summary>
        /// Message Definition
        /// </summary>
        public static readonly PrireNorTable BAMESSAGEDEFINITION = new PrireNorTable(454, "BAMESSAGEDEFINITION", null, null, null, 1, "guidMessageDefinition", false, "", true, null, false, "", "", PrireNorTableDefinition.BAMESSAGEDEFINITION);

        /// <summary>
        /// Message Task Definition
        /// </summary>
        public static readonly PrireNorTable BAMESSAGETASKDEF = new PrireNorTable(455, "BAMESSAGETASKDEF", null, null, null, 1, "guidMessageTaskDef", false, "", true, null, false, "", "", PrireNorTableDefinition.BAMESSAGETASKDEF);

        /// <summary>
        /// Correlation Property
        /// </summary>
        public static readonly PrireNorTable BACORRELATIONPROPERTY = new PrireNorTable(456, "BACORRELATIONPROPERTY", null, null, null, 1, "guidCorrelationProperty", false, "", true, null, false, "", "", PrireNorTableDefinition.BACORRELATIONPROPERTY);

        /// <summary>
        /// Property value
        /// </summary>
        public static readonly PrireNorTable BACORRELATIONPROPBINDING = new PrireNorTable(457, "BACORRELATIONPROPBINDING", null, null, null, 1, "guidCorrelationPropBinding", false, "", true, null, false, "", "", PrireNorTableDefinition.BACORRELATIONPROPBINDING);

        /// <summary>
        /// Correlation suscription
        /// </summary>
        public static readonly PrireNorTable BACORRELATIONSUBSCRIPTION = new PrireNorTable(458, "BACORRELATIONSUBSCRIPTION", null, null, null, 2, "", false, "", true, null, false, "", "", PrireNorTableDefinition.BACORRELATIONSUBSCRIPTION);

        /// <summary>
        /// Holds all prirenor tables
        /// </summary>
        private static CDictionary<int, PrireNorTable> _constants = new CDictionary<int, PrireNorTable>();


        #endregion
    }
}
