namespace PrireNor.DataServices.Catalog
{
    /// <summary>
    /// Class that defines the constants for the catalog object types.
    /// This class contains this constants because they are used in many places.
    /// Don't touch this values!!!
    /// </summary>
    public static class CatalogObjectTypes
    {
        /// <summary>
        /// Alarm type (id)
        /// </summary>
        public static int ALARM = 1;

        /// <summary>
        /// AlarmRecipient type (id)
        /// </summary>
        public static int ALARMRECIPIENT = 2;

        /// <summary>
        /// AssignationRules type (id)
        /// </summary>
        public static int ASSIGNATIONRULE = 3;

        /// <summary>
        /// Assignee type (id)
        /// </summary>
        public static int ASSIGNEE = 4;

        /// <summary>
        /// FunctionalAreaPosition type (id)
        /// </summary>
        public static int FUNCTIONALAREAPOSITION = 5;

        /// <summary>
        /// Phase type (id)
        /// </summary>
        public static int PHASE = 6;

        /// <summary>
        /// SubProcess Mapping
        /// </summary>
        public static int SUBPROCMAPPING = 7;

        /// <summary>
        /// Task type (id)
        /// </summary>
        public static int TASK = 8;

        /// <summary>
        /// TaskEvent type (id)
        /// </summary>
        public static int TASKEVENT = 9;

        /// <summary>
        /// Transition type (id)
        /// </summary>
        public static int TRANSITION = 10;

        /// <summary>
        /// TransitionCondition type (id)
        /// </summary>
        public static int TRANSITIONCONDITION = 11;

        /// <summary>
        /// TransitionDiagram type (id)
        /// </summary>
        public static int TRANSITIONDIAGRAM = 12;

        /// <summary>
        /// Workflow type (id)
        /// </summary>
        public static int WORKFLOW = 13;

        /// <summary>
        /// WorkflowDefinition type (id)
        /// </summary>
        public static int WORKFLOWDEFINITION = 14;

        /// <summary>
        /// AlarmLapseMode type (id)
        /// </summary>
        public static int ALARMLAPSEMODE = 15;

        /// <summary>
        /// AlarmRecurMode type (id)
        /// </summary>
        public static int ALARMRECURMODE = 16;

        /// <summary>
        /// AlarmSendMode type (id)
        /// </summary>
        public static int ALARMSENDMODE = 17;

        /// <summary>
        /// AllocPrinciple type (id)
        /// </summary>
        public static int ALLOCPRINCIPLE = 18;

        /// <summary>
        /// AssignationMethod type (id)
        /// </summary>
        public static int ASSIGNATIONMETHOD = 20;

        /// <summary>
        /// PrirenorInfo type (id)
        /// </summary>
        public static int BIZAGIINFO = 21;

        /// <summary>
        /// CaseState type (id)
        /// </summary>
        public static int CASESTATE = 23;

        /// <summary>
        /// EntLogOpType type (id)
        /// </summary>
        public static int ENTLOGOPTYPE = 24;

        #region Fact types

        /// <summary>
        /// Fact relation type (id)
        /// </summary>
        public static int FACTRELATIONTYPE = 25;

        #endregion

        #region Job

        /// <summary>
        /// JobSchFrequency type (id)
        /// </summary>
        public static int JOBSCHFREQUENCY = 26;

        #endregion Job

        /// <summary>
        /// MultiInstanceExitMode type (id)
        /// </summary>
        public static int MULTIINSTANCEEXITMODE = 27;

        /// <summary>
        /// OnEndStep type (id)
        /// </summary>
        public static int ONENDSTEP = 28;

        #region Step

        /// <summary>
        /// PhaseType type (id)
        /// </summary>
        public static int PHASETYPE = 29;

        #endregion Step

        /// <summary>
        /// RenderType type (id)
        /// </summary>
        public static int RENDERTYPE = 30;

        /// <summary>
        /// SchType type (id)
        /// </summary>
        public static int SCHTYPE = 31;

        #region SubProcMapping

        /// <summary>
        /// SubProcMappingType type (id)
        /// </summary>
        public static int SUBPROCMAPPINGTYPE = 32;

        /// <summary>
        /// SubProcType type (id)
        /// </summary>
        public static int SUBPROCTYPE = 33;

        #endregion SubProcMapping

        /// <summary>
        /// TaskEventType type (id)
        /// </summary>
        public static int TASKEVENTTYPE = 34;

        #region Task

        /// <summary>
        /// TaskType type (id)
        /// </summary>
        public static int TASKTYPE = 35;

        #endregion Task

        /// <summary>
        /// WeekDay type (id)
        /// </summary>
        public static int WEEKDAY = 36;

        /// <summary>
        /// WFAccessType type (id)
        /// </summary>
        public static int WFACCESSTYPE = 37;

        /// <summary>
        /// WorkItemState type (id)
        /// </summary>
        public static int WORKITEMSTATE = 39;

        #region Common types (not in the res file but used by these facade)

        /// <summary>
        /// Application type (id)
        /// </summary>
        public static int APPLICATION = 42;

        /// <summary>
        /// Area type (id)
        /// </summary>
        public static int AREA = 43;

        /// <summary>
        /// Attribute type (id)
        /// </summary>
        public static int ATTRIB = 44;

        /// <summary>
        /// BizLetter type (id)
        /// </summary>
        public static int BIZLETTER = 46;

        /// <summary>
        /// BizRule type (id)
        /// </summary>
        public static int BIZRULE = 47;

        /// <summary>
        /// Category type (id)
        /// </summary>
        public static int CATEGORY = 48;

        /// <summary>
        /// Entity type (id)
        /// </summary>
        public static int ENTITY = 50;

        /// <summary>
        /// Fact type (id)
        /// </summary>
        public static int FACT = 51;

        /// <summary>
        /// Form type (id)
        /// </summary>
        public static int FORM = 52;

        /// <summary>
        /// FunctionalArea type (id)
        /// </summary>
        public static int FUNCTIONALAREA = 53;

        /// <summary>
        /// GlobalSettings type (id)
        /// </summary>
        public static int GLOBALSETTINGS = 54;

        /// <summary>
        /// HolidaySchema type (id)
        /// </summary>
        public static int HOLIDAYSCHEMA = 55;

        /// <summary>
        /// HolidaySet type (id)
        /// </summary>
        public static int HOLIDAYSET = 57;

        #region Location Types

        /// <summary>
        /// HolidaySchemaLocation type (id)
        /// </summary>
        public static int HOLIDAYSCHEMALOCATION = 56;

        /// <summary>
        /// Location type (id)
        /// </summary>
        public static int LOCATION = 58;

        #endregion Location Types

        /// <summary>
        /// MessageTemplate type (id)
        /// </summary>
        public static int MESSAGETEMPLATE = 59;

        #region Organization types

        /// <summary>
        /// Org type (id)
        /// </summary>
        public static int ORG = 60;

        /// <summary>
        /// OrgPosition type (id)
        /// </summary>
        public static int ORGPOSITION = 61;

        #endregion Organization types

        /// <summary>
        /// QueryForm type (id)
        /// </summary>
        public static int QUERYFORM = 62;

        #region Rendering

        /// <summary>
        /// Render type (id)
        /// </summary>
        public static int RENDER = 63;

        /// <summary>
        /// RenderEx type (id)
        /// </summary>
        public static int RENDEREX = 64;

        /// <summary>
        /// RenderGroup type (id)
        /// </summary>
        public static int RENDERGROUP = 65;

        /// <summary>
        /// RenderTab type (id)
        /// </summary>
        public static int RENDERTAB = 66;

        #endregion Rendering

        /// <summary>
        /// Role type (id)
        /// </summary>
        public static int ROLE = 67;

        /// <summary>
        /// RuleFamily type (id)
        /// </summary>
        public static int RULEFAMILY = 68;

        /// <summary>
        /// Skill type (id)
        /// </summary>
        public static int SKILL = 69;

        /// <summary>
        /// WfClass type (id)
        /// </summary>
        public static int WFCLASS = 70;

        /// <summary>
        /// WfClassAccess type (id)
        /// </summary>
        public static int WFCLASSACCESS = 71;

        /// <summary>
        /// WfConfig type (id)
        /// </summary>
        public static int WFCONFIG = 72;

        /// <summary>
        /// WfManagerRule type (id)
        /// </summary>
        public static int WFMANAGERRULE = 73;

        #region CaseManager

        /// <summary>
        /// CaseManager type (id)
        /// </summary>
        public static int CASEMANAGER = 75;

        /// <summary>
        /// CurrentAssignee type (id)
        /// </summary>
        public static int CURRENTASSIGNEE = 76;

        #endregion CaseManager

        #region Job

        /// <summary>
        /// Job type (id)
        /// </summary>
        public static int JOB = 77;

        /// <summary>
        /// JobSchedule type (id)
        /// </summary>
        public static int JOBSCHEDULE = 78;

        /// <summary>
        /// JobStep type (id)
        /// </summary>
        public static int JOBSTEP = 79;

        #endregion Job

        /// <summary>
        /// SplitExitCounter type (id)
        /// </summary>
        public static int SPLITEXITCOUNTER = 80;

        #region StoredQuery

        /// <summary>
        /// StoredQuery type (id)
        /// </summary>
        public static int STOREDQUERY = 81;

        /// <summary>
        /// StoredQueryValue type (id)
        /// </summary>
        public static int STOREDQUERYVALUE = 82;

        #endregion StoredQuery

        /// <summary>
        /// UserCache type (id)
        /// </summary>
        public static int USERCACHE = 83;

        /// <summary>
        /// UserPendingRequest
        /// </summary>
        public static int USERPENDINGREQUEST = 238;

        /// <summary>
        /// UserRole type (id)
        /// </summary>
        public static int USERROLE = 85;

        /// <summary>
        /// UserSkill type (id)
        /// </summary>
        public static int USERSKILL = 86;

        /// <summary>
        /// VisualAccess type (id)
        /// </summary>
        public static int VISUALACCESS = 88;

        /// <summary>
        /// WfCase type (id)
        /// </summary>
        public static int WFCASE = 89;

        /// <summary>
        /// WfCaseCl type (id)
        /// </summary>
        public static int WFCASECL = 90;

        /// <summary>
        /// WFCaseUser type (id)
        /// </summary>
        public static int WFCASEUSER = 228;

        /// <summary>
        /// WfUser type (id)
        /// </summary>
        public static int WFUSER = 91;

        /// <summary>
        /// WorkingTimeData type (id)
        /// </summary>
        public static int WORKINGTIMEDATA = 92;

        /// <summary>
        /// WorkingTimeSchema type (id)
        /// </summary>
        public static int WORKINGTIMESCHEMA = 74;

        /// <summary>
        /// WorkItem type (id)
        /// </summary>
        public static int WORKITEM = 93;

        /// <summary>
        /// WorkItemCl type (id)
        /// </summary>
        public static int WORKITEMCL = 94;

        /// <summary>
        /// WorkItemStack type (id)
        /// </summary>
        public static int WORKITEMSTACK = 95;

        #endregion

        #region NewlyAdded

        /// <summary>
        /// AlarmJobLog id type
        /// </summary>
        public static int ALARMJOBLOG = 96;

        /// <summary>
        /// AlarmJobRecipientLog id type
        /// </summary>
        public static int ALARMJOBRECIPIENTLOG = 97;

        /// <summary>
        /// AssignationLog id tyoe
        /// </summary>
        public static int ASSIGNATIONLOG = 98;

        /// <summary>
        /// AttribCharLog id table
        /// </summary>
        public static int ATTRIBCHARLOG = 99;

        /// <summary>
        /// AttribLog id type
        /// </summary>
        public static int ATTRIBLOG = 100;

        /// <summary>
        /// CaseStateLog id type
        /// </summary>
        public static int CASESTATELOG = 102;

        /// <summary>
        /// EntityLog id type
        /// </summary>
        public static int ENTITYLOG = 103;

        /// <summary>
        /// RuleLog id type
        /// </summary>
        public static int RULELOG = 104;

        /// <summary>
        /// TransitionLog id type
        /// </summary>
        public static int TRANSITIONLOG = 105;

        /// <summary>
        /// WiStateLog id type
        /// </summary>
        public static int WISTATELOG = 106;

        /// <summary>
        /// CasePath id type
        /// </summary>
        public static int CASEPATH = 205;

        #endregion NewlyAdded

        /// <summary>
        /// WorkflowDependency type (id)
        /// </summary>
        public static int WORKFLOWDEPENDENCY = 125;

        /// <summary>
        /// UserField type (id)
        /// </summary>
        public static int USERFIELD = 206;

        /// <summary>
        /// BAAuthConfiguration type (id)
        /// </summary>
        public static int BAAUTHCONFIGURATION = 210;

        /// <summary>
        /// BAAuthConfigurationGroup type (id)
        /// </summary>
        public static int BAAUTHCONFIGURATIONGROUP = 211;

        /// <summary>
        /// BAAuthConfigurationRole type (id)
        /// </summary>
        public static int BAAUTHCONFIGURATIONROLE = 212;

        /// <summary>
        /// AsynchWorkItem type (id)
        /// </summary>
        public static int ASYNCHWORKITEM = 213;

        /// <summary>
        /// AsynchWiRetry type (id)
        /// </summary>
        public static int ASYNCHWIRETRY = 214;

        /// <summary>
        /// UserFieldAttributeType type (id)
        /// </summary>
        public static int USERFIELDATTRIBUTETYPE = 215;

        /// <summary>
        /// BAAuthObjectType type (id)
        /// </summary>
        public static int BAAUTHOBJECTTYPE = 216;

        /// <summary>
        /// BAAuthWebPage type (id)
        /// </summary>
        public static int BAAUTHWEBPAGE = 217;

        /// <summary>
        /// UserFieldParameters type (id)
        /// </summary>
        public static int USERFIELDPARAMETERS = 218;

        /// <summary>
        /// WfeScheduledRange type (id)
        /// </summary>
        public static int WFESCHEDULEDRANGE = 219;

        /// <summary>
        /// WfeScheduledTimeRange type (id)
        /// </summary>
        public static int WFESCHEDULEDTIMERANGE = 220;

        /// <summary>
        /// WfeScheduledJobs type (id)
        /// </summary>
        public static int WFESCHEDULEDJOBS = 221;

        #region CustomJob

        /// <summary>
        /// CustomJob type (id)
        /// </summary>
        public static int CUSTOMJOB = 222;

        /// <summary>
        /// CustomJobData type (id)
        /// </summary>
        public static int CUSTOMJOBDATA = 223;

        /// <summary>
        /// CustomJobStep type (id)
        /// </summary>
        public static int CUSTOMJOBSTEP = 224;

        /// <summary>
        /// CustomJobSchedule type (id)
        /// </summary>
        public static int CUSTOMJOBSCHEDULE = 225;

        /// <summary>
        /// CustomJobLog type (id)
        /// </summary>
        public static int CUSTOMJOBLOG = 226;

        #endregion CustomJob

        #region Authentication

        /// <summary>
        /// AuthenticationType type (id)
        /// </summary>
        public static int AUTHENTICATIONTYPE = 232;

        /// <summary>
        /// AuthEventSubType type (id)
        /// </summary>
        public static int AUTHEVENTSUBTYPE = 233;

        /// <summary>
        /// AuthEventType type (id)
        /// </summary>
        public static int AUTHEVENTTYPE = 234;

        /// <summary>
        /// AuthLog type (id)
        /// </summary>
        public static int AUTHLOG = 235;

        /// <summary>
        /// AuthOption type (id)
        /// </summary>
        public static int AUTHOPTION = 236;

        /// <summary>
        /// UserAuth type (id)
        /// </summary>
        public static int USERAUTH = 237;

        /// <summary>
        /// UserAuthHistory type (id)
        /// </summary>
        public static int USERAUTHHISTORY = 387;

        #endregion Authentication

        /// <summary>
        /// BizSequence type (id)
        /// </summary>
        public static int BIZSEQUENCE = 239;

        /// <summary>
        /// BizSequenceValue type (id)
        /// </summary>
        public static int BIZSEQUENCEVALUE = 240;

        /// <summary>
        /// RadicationNumber type (id)
        /// </summary>
        public static int RADICATIONNUMBER = 241;

        /// <summary>
        /// Defines the exception transition type
        /// </summary>
        public static int EXCEPTIONTRANSITION = 246;

        /// <summary>
        /// Defines the transition type
        /// </summary>
        public static int TRANSITIONTYPE = 247;

        /// <summary>
        /// Defines the TaskPrecondition type
        /// </summary>
        public static int TASKPRECONDITION = 248;

        /// <summary>
        /// EntitySchema type (id)
        /// </summary>
        public static int ENTITYSCHEMA = 249;

        /// <summary>
        /// EntitySchemaXsl type (id)
        /// </summary>
        public static int ENTITYSCHEMAXSL = 250;

        /// <summary>
        /// BAAssignationLogType type (id)
        /// </summary>
        public static int BAASSIGNATIONLOGTYPE = 251;

        /// <summary>
        /// Constant to reference to a workflow assembly class
        /// </summary>
        public static int ASSEMBLYCLASS = 136;

        /// <summary>
        /// Constant to reference an assembly
        /// </summary>
        public static int ASSEMBLY = 135;

        /// <summary>
        /// Define the constant to reference to PrireNor Tables
        /// </summary>
        public static int BABIZAGITABLES = 129;

        /// <summary>
        /// Constant to reference a StrongDependencyRelation
        /// </summary>
        public static int BASTRONGDEPENDREL = 138;

        /// <summary>
        /// Constant to reference an Entity
        /// </summary>
        public static int ENTITYEX = 137;

        /// <summary>
        /// Constant to reference a environment type
        /// </summary>
        public static int ENVIRONMENTTYPE = 139;

        /// <summary>
        /// Constant to reference an Entity relation
        /// </summary>
        public static int ENTITYKEY = 131;

        /// <summary>
        /// Constant to reference to a job type
        /// </summary>
        public static int JOBTYPE = 140;

        /// <summary>
        /// LdapConf type (id)
        /// </summary>
        public static int LDAPCONF = 253;

        /// <summary>
        /// User Property Type
        /// </summary>
        public static int USERPROPERTYTYPE = 142;

        /// <summary>
        /// Rule operator type(id)
        /// </summary>
        public static int RULEOPERATOR = 141;

        /// <summary>
        /// AssigneeOperation type (id)
        /// </summary>
        public static int ASSIGNEEOPERATION = 143;

        /// <summary>
        /// AssigneeRule type (id)
        /// </summary>
        public static int ASSIGNEERULE = 144;

        /// <summary>
        /// Constant to reference to a page in a workflow
        /// </summary>
        public static int FORMCLASS = 147;

        /// <summary>
        /// Constant to reference to a Entity-Relationship diagram
        /// </summary>
        public static int ERDIAGRAM = 146;

        /// <summary>
        /// The id is kept in storage and compared elsewhere, so it must stay 145 even though this
        /// field carries no summary of its own. The ids in this class follow no numeric order and
        /// leave gaps (19, 22, 38 and others are not used here), so a new type needs a value
        /// checked against every existing one rather than the next number after its neighbour. The
        /// fields are public static but neither const nor readonly, so any assignment to one
        /// changes it for the whole process.
        /// </summary>
        public static int COMPONENTLIBRARY = 145;

        /// <summary>
        /// Constant to reference to a rendering action
        /// </summary>
        public static int RENDERACTION = 148;

        /// <summary>
        /// Constant to reference to a rendering action target
        /// </summary>
        public static int RENDERACTIONTARGET = 149;

        /// <summary>
        /// Constant to reference to a rendering behaviour
        /// </summary>
        public static int RENDERBEHAVIOUR = 150;

        /// <summary>
        /// Constant to reference to a rendering validation
        /// </summary>
        public static int RENDERVALIDATION = 151;

        /// <summary>
        /// Constant to reference to a class to generate customized massive queries
        /// </summary>
        public static int CUSTOMIZEDRESULT = 163;

        /// <summary>
        /// Constant to reference to a rule class
        /// </summary>
        public static int RULECLASS = 152;

        /// <summary>
        /// Constant to reference to a user property
        /// </summary>
        public static int USERPROPERTY = 153;

        /// <summary>
        /// Constant to reference to a User position
        /// </summary>
        public static int USERPOSITION = 154;

        /// <summary>
        /// Constant to reference to a job log
        /// </summary>
        public static int JOBLOG = 155;

        /// <summary>
        /// Constant to reference to a reassignment log
        /// </summary>
        public static int REASSIGNLOG = 156;

        /// <summary>
        /// Constant to reference to a user assignment by position
        /// </summary>
        public static int USERASSIGNCOUNT = 157;

        /// <summary>
        /// Reference to a column in a customized class
        /// </summary>
        public static int CUSTOMIZEDRESULTCOLUMN = 164;

        /// <summary>
        /// RollbackStack type (id)
        /// </summary>
        public static int ROLLBACKSTACK = 130;

        /// <summary>
        /// Constant to Abort Reason type
        /// </summary>
        public static int WFCASEABORTREASON = 127;

        /// <summary>
        /// Constant to Multi-instance SubProcess by Column
        /// </summary>
        public static int SUBPROCMULTIINSTCOUNT = 128;

        /// <summary>
        /// Constant to data type
        /// </summary>
        public static int RULEDATATYPE = 133;

        /// <summary>
        /// Constant to parameter type
        /// </summary>
        public static int RULEPARAM = 134;

        /// <summary>
        /// Constant to rule type
        /// </summary>
        public static int RULETYPE = 132;

        /// <summary>
        /// JobRunning type
        /// </summary>
        public static int JOBRUNNING = 360;

        /// <summary>
        /// customjob type
        /// </summary>
        public static int CUSTOMJOBRUNNING = 361;

        /// <summary>
        /// asynchworkitem type
        /// </summary>
        public static int ASYNCHWORKITEMRUNNING = 362;

        /// <summary>
        /// schedrunningstate type
        /// </summary>
        public static int SCHEDRUNNINGSTATE = 363;

        /// <summary>
        /// batimezone type
        /// </summary>
        public static int BATIMEZONE = 364;

        /// <summary>
        /// bavcontext type
        /// </summary>
        public static int BAVCONTEXT = 365;

        /// <summary>
        /// bapreconditions type
        /// </summary>
        public static int BAPRECONDITION = 366;

        /// <summary>
        /// baprule table type
        /// </summary>
        public static int BAPRULETABLE = 367;

        /// <summary>
        /// bapolicyitem type
        /// </summary>
        public static int BAPOLICYITEM = 368;

        /// <summary>
        /// bapolicyitemcontext type
        /// </summary>
        public static int BAPOLICYITEMCONTEXT = 369;

        /// <summary>
        /// bapdocumentation type
        /// </summary>
        public static int BAPDOCUMENTATION = 370;

        /// <summary>
        /// bausersactivity type
        /// </summary>
        public static int BAUSERSACTIVITY = 371;

        /// <summary>
        /// baenvparamintflags type
        /// </summary>
        public static int BAENVPARAMINTFLAGS = 372;

        /// <summary>
        /// dwreportmeasure type
        /// </summary>
        public static int DWREPORTMEASURE = 373;

        /// <summary>
        /// dwreporttab type
        /// </summary>
        public static int DWREPORTTAB = 374;

        /// <summary>
        /// dwtabslicer type
        /// </summary>
        public static int DWTABSLICER = 375;

        /// <summary>
        /// BAWfClassQueryForm type
        /// </summary>
        public static int BAWFCLASSQUERYFORM = 422;

        /// <summary>
        /// BAPresAction type
        /// </summary>
        public static int BAPRESACTION = 424;

        /// <summary>
        /// BAProject type
        /// </summary>
        public static int BAPROJECT = 426;

        /// <summary>
        /// BAUserDefaultWfClass type
        /// </summary>
        public static int BAUSERDEFAULTWFCLASS = 376;

        /// <summary>
        /// BADPLYCONFIG type
        /// </summary>
        public static int BADPLYCONFIG = 327;

        /// <summary>
        /// BADPLYDATABLOBS type
        /// </summary>
        public static int BADPLYDATABLOBS = 326;

        /// <summary>
        /// BADPLYPACKAGE type
        /// </summary>
        public static int BADPLYPACKAGE = 322;

        /// <summary>
        /// BADPLYPACKAGEDATA type
        /// </summary>
        public static int BADPLYPACKAGEDATA = 323;

        /// <summary>
        /// BADecisionTable type
        /// </summary>
        public static int BADECISIONTABLE = 328;

        /// <summary>
        /// BADPLDEVBASELINE type
        /// </summary>
        public static int BADPLDEVBASELINE = 316;

        /// <summary>
        /// BADPLDEVBASELINEDATA type
        /// </summary>
        public static int BADPLDEVBASELINEDATA = 317;

        /// <summary>
        /// BADPLDEVTOPRODDELIVER type
        /// </summary>
        public static int BADPLDEVTOPRODDELIVER = 324;

        /// <summary>
        /// BADPLDEVTOPRODDELIVERDATA type
        /// </summary>
        public static int BADPLDEVTOPRODDELIVERDATA = 325;

        /// <summary>
        /// BADPLENVOPTION type
        /// </summary>
        public static int BADPLENVOPTION = 313;

        /// <summary>
        /// BADPLPRODBASELINE type
        /// </summary>
        public static int BADPLPRODBASELINE = 314;

        /// <summary>
        /// BADPLPRODBASELINEDATA type
        /// </summary>
        public static int BADPLPRODBASELINEDATA = 315;

        /// <summary>
        /// BADPLPRODTODEVMERGE type
        /// </summary>
        public static int BADPLPRODTODEVMERGE = 320;

        /// <summary>
        /// BADPLPRODTODEVMERGEDATA type
        /// </summary>
        public static int BADPLPRODTODEVMERGEDATA = 321;

        /// <summary>
        /// BADPLPRODTODEVREBASE type
        /// </summary>
        public static int BADPLPRODTODEVREBASE = 318;

        /// <summary>
        /// BADPLPRODTODEVREBASEDATA type
        /// </summary>
        public static int BADPLPRODTODEVREBASEDATA = 319;

        /// <summary>
        /// BADPLTEMPLATEIMPORTLOG type
        /// </summary>
        public static int BADPLTEMPLATEIMPORTLOG = 450;

        /// <summary>
        /// BADPLTEMPLATEIMPORTLOGDATA type
        /// </summary>
        public static int BADPLTEMPLATEIMPORTLOGDATA = 451;

        /// <summary>
        /// BADEFINITION type
        /// </summary>
        public static int BADEFINITION = 288;

        /// <summary>
        /// BADEPENDENCIESCACHE type
        /// </summary>
        public static int BADEPENDENCIESCACHE = 353;

        /// <summary>
        /// BADEPENDENCIESCACHEDETAIL type
        /// </summary>
        public static int BADEPENDENCIESCACHEDETAIL = 354;

        /// <summary>
        /// BAEntityFormLog
        /// </summary>
        public static int BAENTITYFORMLOG = 252;

        /// <summary>
        /// BAEnvironment
        /// </summary>
        public static int BAENVIRONMENT = 268;

        /// <summary>
        /// BAEnvParameter
        /// </summary>
        public static int BAENVPARAMETER = 255;

        /// <summary>
        /// BAEnvParameterValue
        /// </summary>
        public static int BAENVPARAMETERVALUE = 273;

        /// <summary>
        /// BABusinessParam
        /// </summary>
        public static int BABUSINESSPARAM = 254;

        /// <summary>
        /// BABusinessParamValue
        /// </summary>
        public static int BABUSINESSPARAMVALUE = 271;

        /// <summary>
        /// BASUser
        /// </summary>
        public static int BASUSER = 257;

        /// <summary>
        /// FormType
        /// </summary>
        public static int FORMTYPE = 265;

        /// <summary>
        /// System
        /// </summary>
        public static int SYSTEM = 270;

        /// <summary>
        /// ClassType
        /// </summary>
        public static int CLASSTYPE = 274;

        #region Testing

        /// <summary>
        /// BATestAssertionType
        /// </summary>
        public static int BATESTASSERTIONTYPE = 256;

        /// <summary>
        /// BATestCase
        /// </summary>
        public static int BATESTCASE = 258;

        /// <summary>
        /// BATestAssertion
        /// </summary>
        public static int BATESTASSERTION = 259;

        /// <summary>
        /// BATestAssertionDetail
        /// </summary>
        public static int BATESTASSERTIONDETAIL = 260;

        /// <summary>
        /// BATestCaseTask
        /// </summary>
        public static int BATESTCASETASK = 261;

        /// <summary>
        /// BATestCaseTaskXml
        /// </summary>
        public static int BATESTCASETASKXML = 262;

        /// <summary>
        /// BATestPath
        /// </summary>
        public static int BATESTPATH = 263;

        /// <summary>
        /// BATestWfCase
        /// </summary>
        public static int BATESTWFCASE = 264;

        /// <summary>
        /// BATestCaseExecution
        /// </summary>
        public static int BATESTCASEEXECUTION = 311;

        #endregion Testing

        /// <summary>
        /// BAEnvParamValueEntityEx
        /// </summary>
        public static int BAENVPARAMVALUEENTITYEX = 336;

        /// <summary>
        /// BAEnvParamValueEntityFlags
        /// </summary>
        public static int BAENVPARAMENTITYEXFLAGS = 378;

        /// <summary>
        /// BAEnvParamProviderFlags
        /// </summary>
        public static int BAENVPARAMPROVIDERFLAGS = 377;

        /// <summary>
        /// BAEnvParamInt
        /// </summary>
        public static int BAENVPARAMINT = 346;

        /// <summary>
        /// BAEnvParamValueInt
        /// </summary>
        public static int BAENVPARAMVALUEINT = 347;

        /// <summary>
        /// BAEnvParamProvider
        /// </summary>
        public static int BAENVPARAMPROVIDER = 350;

        /// <summary>
        /// BAEnvParamValueProvider
        /// </summary>
        public static int BAENVPARAMVALUEPROVIDER = 351;

        /// <summary>
        /// BAEnvParamEntityEx
        /// </summary>
        public static int BAENVPARAMENTITYEX = 335;

        /// <summary>
        /// BAInterfaceType
        /// </summary>
        public static int BAINTERFACETYPE = 344;

        /// <summary>
        /// BAInterfaceInstance
        /// </summary>
        public static int BAINTERFACEINSTANCE = 348;

        /// <summary>
        /// BAInterface
        /// </summary>
        public static int BAINTERFACE = 345;

        /// <summary>
        /// BAInterfaceParams
        /// </summary>
        public static int BAINTERFACEPARAMS = 408;

        /// <summary>
        /// BAInterfaceError
        /// </summary>
        public static int BAINTERFACEERROR = 409;

        /// <summary>
        /// BAPoolList
        /// </summary>
        public static int BAPOOL = 343;

        /// <summary>
        /// BAPolicyChanges
        /// </summary>
        public static int BAPOLICYCHANGES = 338;

        /// <summary>
        /// BAPolicyVersion
        /// </summary>
        public static int BAPOLICYVERSION = 340;

        /// <summary>
        /// BASecuentialAssignation
        /// </summary>
        public static int SECUENTIALASSIG = 337;

        /// <summary>
        /// BAEntityBizKey
        /// </summary>
        public static int ENTITYBIZKEY = 339;

        /// <summary>
        /// BAProvider
        /// </summary>
        public static int PROVIDER = 349;

        /// <summary>
        /// BAErrorCode
        /// </summary>
        public static int BAERRORCODE = 342;

        /// <summary>
        /// BAExtAttValue
        /// </summary>
        public static int BAEXTATTVALUE = 425;

        /// <summary>
        /// BAExtendedLog
        /// </summary>
        public static int BAEXTENDEDLOG = 284;

        /// <summary>
        /// BAXPathLog
        /// </summary>
        public static int BAXPATHLOG = 285;

        /// <summary>
        /// BAVocabulary
        /// </summary>
        public static int BAVOCABULARY = 287;

        /// <summary>
        /// BAWICLOSED
        /// </summary>
        public static int BAWICLOSED = 283;

        /// <summary>
        /// BAFileUploadedConf
        /// </summary>
        public static int BAFILEUPLOAD = 281;

        /// <summary>
        /// BAFileContent
        /// </summary>
        public static int BAFILECONT = 282;

        /// <summary>
        /// BAFileUpLog
        /// </summary>
        public static int BAFILEUPLOG = 423;

        /// <summary>
        /// BAWPFilePath
        /// </summary>
        public static int BAWPFILEPATH = 230;

        /// <summary>
        /// BAWPFileTheme
        /// </summary>
        public static int BAWPFILETHEME = 231;

        /// <summary>
        /// BAWPQuery
        /// </summary>
        public static int BAWPQUERY = 289;

        /// <summary>
        /// BAWPQueryBusinessData
        /// </summary>
        public static int BAWPQUERYBUSINESSDATA = 290;

        /// <summary>
        /// BAWPQueryProcessData
        /// </summary>
        public static int BAWPQUERYPROCESSDATA = 291;

        /// <summary>
        /// BAWPFolder
        /// </summary>
        public static int BAWPFOLDER = 292;

        /// <summary>
        /// BAWPFolderCase
        /// </summary>
        public static int BAWPFOLDERCASE = 293;

        /// <summary>
        /// BAWPTheme
        /// </summary>
        public static int BAWPTHEME = 310;

        /// <summary>
        /// BAGenerator
        /// </summary>
        public static int BAGENERATORTABLE = 390;

        /// <summary>
        /// BAMacroWizard
        /// </summary>
        public static int BAMACROWIZARD = 407;

        /// <summary>
        /// BAScope
        /// </summary>
        public static int BASCOPE = 286;

        /// <summary>
        /// BAScopeDef
        /// </summary>
        public static int BASCOPEDEF = 279;

        /// <summary>
        /// BAScopeItemDef
        /// </summary>
        public static int BASCOPEITEMDEF = 280;

        /// <summary>
        /// BAScopeLog
        /// </summary>
        public static int BASCOPELOG = 391;

        /// <summary>
        /// BAUserGroup
        /// </summary>
        public static int BAUSERGROUP = 207;

        /// <summary>
        /// BAUserGroupCondition
        /// </summary>
        public static int BAUSERGROUPCONDITION = 209;

        /// <summary>
        /// BAUserGroupFilter
        /// </summary>
        public static int BAUSERGROUPFILTER = 208;

        /// <summary>
        /// BAUserGroupUser
        /// </summary>
        public static int BAUSERGROUPUSER = 227;

        /// <summary>
        /// BAStoredQueryUser
        /// </summary>
        public static int STOREDQUERYUSER = 304;

        /// <summary>
        /// BAStoredQueryGroup
        /// </summary>
        public static int STOREDQUERYGROUP = 305;

        /// <summary>
        /// BADWDimension type
        /// </summary>
        public static int DWDIMENSION = 355;

        /// <summary>
        /// BADWDimensionContext type
        /// </summary>
        public static int DWDIMENSIONCONTEXT = 356;

        /// <summary>
        /// BAUserOrg type
        /// </summary>
        public static int USERORG = 357;

        /// <summary>
        /// BAJSImplementation
        /// </summary>
        public static int BAIMPLEMENTATIONJS = 229;

        /// <summary>
        /// BAMultiInstanceGroup
        /// </summary>
        public static int BAMULTIINSTANCEGROUP = 446;

        /// <summary>
        /// BAMultiInstanceProperty
        /// </summary>
        public static int BAMULTIINSTANCEPROPERTY = 445;

        /// <summary>
        /// BAPolicy
        /// </summary>
        public static int BAPOLICY = 296;

        /// <summary>
        /// BAPolicyRule
        /// </summary>
        public static int BAPOLICYRULE = 297;

        /// <summary>
        /// BARCode
        /// </summary>
        public static int BAPRULECODE = 298;

        #region Analysis

        /// <summary>
        /// BAGACube
        /// </summary>
        public static int BAGACUBE = 299;

        /// <summary>
        /// BAGADimension
        /// </summary>
        public static int BAGADIMENSION = 300;

        /// <summary>
        /// BAGAMeasure
        /// </summary>
        public static int BAGAMEASURE = 301;

        /// <summary>
        /// BAGAMeasureAggregate
        /// </summary>
        public static int BAGAMEASUREAGGREGATE = 302;

        /// <summary>
        /// BAGADimensionFilter
        /// </summary>
        public static int BAGADIMENSIONFILTER = 303;

        #endregion Analysis

        #region Replication

        /// <summary>
        /// BARepConfiguration
        /// </summary>
        public static int BAREPCONFIGURATION = 306;

        /// <summary>
        /// BARepSchedule
        /// </summary>
        public static int BAREPSCHEDULE = 307;

        /// <summary>
        /// BARepData
        /// </summary>
        public static int BAREPDATA = 308;

        /// <summary>
        /// BARepLog
        /// </summary>
        public static int BAREPLOG = 309;

        #endregion Replication

        /// <summary>
        /// BARuleCategory
        /// </summary>
        public static int BARULECATEGORY = 312;

        /// <summary>
        /// DWUserSemaphore
        /// </summary>
        public static int DWUSERSEMAPHORE = 329;

        /// <summary>
        /// WorkingTimeUserData
        /// </summary>
        public static int WORKINGTIMEUSERDATA = 330;

        /// <summary>
        /// FactLogOpType
        /// </summary>
        public static int FACTLOGOPTYPE = 331;

        /// <summary>
        /// FactLog
        /// </summary>
        public static int FACTLOG = 332;

        /// <summary>
        /// TaskSubType
        /// </summary>
        public static int TASKSUBTYPE = 352;

        #region Localization

        /// <summary>
        /// LGEntityData
        /// </summary>
        public static int LGENTITYDATA = 379;

        /// <summary>
        /// LGEntityMetadata
        /// </summary>
        public static int LGENTITYMETADATA = 380;

        /// <summary>
        /// LGLanguage
        /// </summary>
        public static int LGLANGUAGE = 381;

        /// <summary>
        /// LGMDData
        /// </summary>
        public static int LGMDDATA = 382;

        /// <summary>
        /// LGMetadata
        /// </summary>
        public static int LGMETADATA = 383;

        /// <summary>
        /// LGResource
        /// </summary>
        public static int LGRESOURCE = 384;

        /// <summary>
        /// LGResourceData
        /// </summary>
        public static int LGRESOURCEDATA = 385;

        #endregion Localization

        /// <summary>
        /// BAReturnUrl
        /// </summary>
        public static int BARETURNURL = 386;

        /// <summary>
        /// FormMD
        /// </summary>
        public static int FORMMD = 388;

        /// <summary>
        /// AsyncState
        /// </summary>
        public static int ASYNCSTATE = 389;

        /// <summary>
        /// BizLetterBinding
        /// </summary>
        public static int BIZLETTERBINDING = 392;

        /// <summary>
        /// BizLetterCondition
        /// </summary>
        public static int BIZLETTERCONDITION = 393;

        /// <summary>
        /// MessageTemplateBinding
        /// </summary>
        public static int MESSAGETEMPLATEBINDING = 394;

        /// <summary>
        /// MessageTemplateCondition
        /// </summary>
        public static int MESSAGETEMPLATECONDITION = 395;

        /// <summary>
        /// BATrace
        /// </summary>
        public static int BATRACE = 402;

        #region Schedule

        /// <summary>
        /// BAScheduleObjType
        /// </summary>
        public static int BASCHEDULEOBJTYPE = 403;

        /// <summary>
        /// BAScheduleLog
        /// </summary>
        public static int BASCHEDULELOG = 404;

        /// <summary>
        /// BAScheduleData
        /// </summary>
        public static int BASCHEDULEDATA = 405;

        /// <summary>
        /// BASchedule
        /// </summary>
        public static int BASCHEDULE = 406;

        #endregion Schedule

        /// <summary>
        /// BAWfClass_Entity
        /// </summary>
        public static int BAWFCLASS_ENTITY = 410;

        /// <summary>
        /// BACaseNote
        /// </summary>
        public static int BACASENOTE = 411;

        #region Reports

        /// <summary>
        /// GRReportSet
        /// </summary>
        public static int GRREPORTSET = 412;

        /// <summary>
        /// GRDate_Offset_Type
        /// </summary>
        public static int GRDATE_OFFSET_TYPE = 413;

        /// <summary>
        /// GRUserQuery
        /// </summary>
        public static int GRUSERQUERY = 414;

        /// <summary>
        /// GRCustomPhase
        /// </summary>
        public static int GRCUSTOMPHASE = 415;

        /// <summary>
        /// GRPhaseInstance
        /// </summary>
        public static int GRPHASEINSTANCE = 416;

        /// <summary>
        /// GRDimension
        /// </summary>
        public static int GRDIMENSION = 401;

        /// <summary>
        /// GRUserDimension
        /// </summary>
        public static int GRUSERDIMENSION = 447;

        /// <summary>
        /// GRCounter
        /// </summary>
        public static int GRCOUNTER = 461;

        #endregion Reports

        #region Collaboration

        /// <summary>
        /// BACollabFolder
        /// </summary>
        public static int BACOLLABFOLDER = 417;

        /// <summary>
        /// BACollabProcess
        /// </summary>
        public static int BACOLLABPROCESS = 418;

        /// <summary>
        /// BACollabDiagram
        /// </summary>
        public static int BACOLLABDIAGRAM = 419;

        #endregion Collaboration

        /// <summary>
        /// BAUnicodeException
        /// </summary>
        public static int BAUNICODEEXCEPTION = 420;

        /// <summary>
        /// BAFarmNode
        /// </summary>
        public static int BAFARMNODE = 421;

        #region ECM

        /// <summary>
        /// BAECMRepParameter
        /// </summary>
        public static int BAECMREPPARAMETER = 437;

        /// <summary>
        /// BAECMFolderParameter
        /// </summary>
        public static int BAECMFOLDERPARAMETER = 438;

        /// <summary>
        /// BAECMRepository
        /// </summary>
        public static int BAECMREPOSITORY = 439;

        /// <summary>
        /// BAECMFolder
        /// </summary>
        public static int BAECMFOLDER = 440;

        /// <summary>
        /// BAECMRepParameterValue
        /// </summary>
        public static int BAECMREPPARAMETERVALUE = 441;

        /// <summary>
        /// BAECMFolderParameterValue
        /// </summary>
        public static int BAECMFOLDERPARAMETERVALUE = 442;

        /// <summary>
        /// BAECMMetadata
        /// </summary>
        public static int BAECMMETADATA = 443;

        /// <summary>
        /// BAECMAttrib
        /// </summary>
        public static int BAECMATTRIB = 444;

        #endregion ECM

        #region Case access

        /// <summary>
        /// BACaseAccessOpen
        /// </summary>
        public static int BACASEACCESSOPEN = 458;

        /// <summary>
        /// BACaseAccess
        /// </summary>
        public static int BACASEACCESS = 459;

        /// <summary>
        /// BACaseAccessType
        /// </summary>
        public static int BACASEACCESSTYPE = 460;

        #endregion Case access

        /// <summary>
        /// BADWKPI
        /// </summary>
        public static int DWKPI = 294;

        /// <summary>
        /// BADWEvaluationType
        /// </summary>
        public static int DWEVALUATIONTYPE = 276;

        /// <summary>
        /// BADWMeasure
        /// </summary>
        public static int DWMEASURE = 275;

        /// <summary>
        /// BADWMeasureQualifier
        /// </summary>
        public static int DWMEASUREQUALIFIER = 278;

        /// <summary>
        /// BADWKPIContext
        /// </summary>
        public static int DWKPICONTEXT = 295;

        /// <summary>
        /// BADWReport
        /// </summary>
        public static int DWREPORT = 277;
    }
}
