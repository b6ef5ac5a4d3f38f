namespace Prirenor.DataServices.Catalog
{
	/// <summary>
	/// Generic class to identify the main notions of the PrireNor Catalog
	/// </summary>
	public static class CatalogObjectTypes
	{
		#region Public Constants

		/// <summary>
		/// Alarm object type 
		/// </summary>
		public static int ALARM = 1;

		/// <summary>
		/// Alarm job log object type 
		/// </summary>
		public static int ALARMJOBLOG = 96;

		/// <summary>
		/// Alarm job recipient log object type 
		/// </summary>
		public static int ALARMJOBRECIPIENTLOG = 97;

		/// <summary>
		/// Alarm lapsed mode object type 
		/// </summary>
		public static int ALARMLAPSEMODE = 15;

		/// <summary>
		/// Alarm recipient object type 
		/// </summary>
		public static int ALARMRECIPIENT = 2;

		/// <summary>
		/// Alarm recurrent mode object type 
		/// </summary>
		public static int ALARMRECURMODE = 16;

		/// <summary>
		/// Alarm send mode object type 
		/// </summary>
		public static int ALARMSENDMODE = 17;

		/// <summary>
		/// Allocation principle object type 
		/// </summary>
		public static int ALLOCPRINCIPLE = 18;

		/// <summary>
		/// Application area object type 
		/// </summary>
		public static int APPLICATION = 42;

		/// <summary>
		/// Area object type
		/// </summary>
		public static int AREA = 43;

		/// <summary>
		/// Assembly object type. Members are listed alphabetically, not by code, so check every
		/// existing value before picking a new one; each code must stay unique.
		/// </summary>
		public static int ASSEMBLY = 135;

		/// <summary>
		/// Assembly class object type. Its code 136 follows ASSEMBLY's 135, but adjacent codes do
		/// not always mean the objects are related.
		/// </summary>
		public static int ASSEMBLYCLASS = 136;

		/// <summary>
		/// Assignation log
		/// </summary>
		public static int ASSIGNATIONLOG = 98;

		/// <summary>
		/// Assignation method object type 
		/// </summary>
		public static int ASSIGNATIONMETHOD = 20;

		/// <summary>
		/// Assignment rule object type 
		/// </summary>
		public static int ASSIGNATIONRULE = 3;

		/// <summary>
		/// Assignee object type 
		/// </summary>
		public static int ASSIGNEE = 4;

		/// <summary>
		/// Assignee operation object type. Code 143 sits between the codes used by USERPROPERTYTYPE
		/// (142) and ASSIGNEERULE (144).
		/// </summary>
		public static int ASSIGNEEOPERATION = 143;

		/// <summary>
		/// Assignee rule object type. Code 144 must stay distinct from ASSIGNATIONRULE (3), which
		/// has a similar name.
		/// </summary>
		public static int ASSIGNEERULE = 144;

		/// <summary>
		/// Asynchronous wire
		/// </summary>
		public static int ASYNCHWIRETRY = 214;

		/// <summary>
		/// Asynchronous work item
		/// </summary>
		public static int ASYNCHWORKITEM = 213;
		/// <summary>
		/// Asynchronous work item running object type. The code is 362, not a value next to
		/// ASYNCHWORKITEM's 213, so do not derive one code from the other.
		/// </summary>
		public static int ASYNCHWORKITEMRUNNING = 362;
		/// <summary>
		/// Asynchronous state object type. The field is a public static int, not a const, so code
		/// that reads it sees any runtime reassignment.
		/// </summary>
		public static int ASYNCSTATE = 389;

		/// <summary>
		/// Atribute object type
		/// </summary>
		public static int ATTRIB = 44;

		/// <summary>
		/// Attribute char log object type
		/// </summary>
		public static int ATTRIBCHARLOG = 99;

		/// <summary>
		/// Attribute log object type
		/// </summary>
		public static int ATTRIBLOG = 100;

		/// <summary>
		/// Authentication type object type
		/// </summary>
		public static int AUTHENTICATIONTYPE = 232;

		/// <summary>
		/// Authentication event subtype object type
		/// </summary>
		public static int AUTHEVENTSUBTYPE = 233;

		/// <summary>
		/// Authentication event type object type
		/// </summary>
		public static int AUTHEVENTTYPE = 234;

		/// <summary>
		/// Authentication log object type
		/// </summary>
		public static int AUTHLOG = 235;

		/// <summary>
		/// Authentication option object type
		/// </summary>
		public static int AUTHOPTION = 236;

		/// <summary>
		/// Assignation log type object type
		/// </summary>
		public static int BAASSIGNATIONLOGTYPE = 251;

		/// <summary>
		/// New authentication view configuration object type
		/// </summary>
		public static int BAAUTHCONFIGURATION = 210;

		/// <summary>
		/// New authentication group group object type
		/// </summary>
		public static int BAAUTHCONFIGURATIONGROUP = 211;

		/// <summary>
		/// New authentication view configuration role object type
		/// </summary>
		public static int BAAUTHCONFIGURATIONROLE = 212;

		/// <summary>
		/// Authorization object type
		/// </summary>
		public static int BAAUTHOBJECTTYPE = 216;

		/// <summary>
		/// Authentication web page object type
		/// </summary>
		public static int BAAUTHWEBPAGE = 217;

		/// <summary>
		/// Catalog of tables of the database
		/// </summary>
		public static int BABIZAGITABLES = 129;

		/// <summary>
		/// Bizager case access object type
		/// </summary>
		public static int BACASEACCESS = 459;

		/// <summary>
		/// Case access open object type. Its code 458 is one below BACASEACCESS (459), even though
		/// it is listed after it.
		/// </summary>
		public static int BACASEACCESSOPEN = 458;

        /// <summary>
        /// Case access type object type. With 458 and 459, this code 460 completes the run of case
        /// access codes.
        /// </summary>
        public static int BACASEACCESSTYPE = 460;

        /// <summary>
        /// Case note object type. Code 411 falls inside the range used by the reporting and
        /// interface codes, not next to the other case access codes.
        /// </summary>
        public static int BACASENOTE = 411;

        /// <summary>
        /// Collaborative diagram
        /// </summary>
        public static int BACOLLABDIAGRAM = 419;

		/// <summary>
		/// Collaborative folder
		/// </summary>
		public static int BACOLLABFOLDER = 417;

		/// <summary>
		/// Collaborative process
		/// </summary>
		public static int BACOLLABPROCESS = 418;

		/// <summary>
		/// DecisionTable object type
		/// </summary>
		public static int BADECISIONTABLE = 328;

		/// <summary>
		/// Definição de Prirenor BPM
		/// </summary>
		public static int BADEFINITION = 288;

		/// <summary>
		/// Dependencies cache object type
		/// </summary>
		public static int BADEPENDENCIESCACHE = 353;

		/// <summary>
		/// Dependencies cache detail object type
		/// </summary>
		public static int BADEPENDENCIESCACHEDETAIL = 354;

		/// <summary>
		/// Baseline of des environment to test environment
		/// </summary>
		public static int BADPLDEVBASELINE = 316;

		/// <summary>
		/// Baseline of des environment to test environment data
		/// </summary>
		public static int BADPLDEVBASELINEDATA = 317;

		/// <summary>
		/// Des to production package distribution
		/// </summary>
		public static int BADPLDEVTOPRODDELIVER = 324;

		/// <summary>
		/// Des to production package distribution data
		/// </summary>
		public static int BADPLDEVTOPRODDELIVERDATA = 325;

		/// <summary>
		/// Development, production and distribution environments
		/// </summary>
		public static int BADPLENVOPTION = 313;

		/// <summary>
		/// Baseline of prod environment to
		/// </summary>
		public static int BADPLPRODBASELINE = 314;

		/// <summary>
		/// Baseline of prod environment to data
		/// </summary>
		public static int BADPLPRODBASELINEDATA = 315;

		/// <summary>
		/// Prod to dev merge
		/// </summary>
		public static int BADPLPRODTODEVMERGE = 320;

		/// <summary>
		/// Prod to dev merge data
		/// </summary>
		public static int BADPLPRODTODEVMERGEDATA = 321;

		/// <summary>
		/// Prod to dev rebase
		/// </summary>
		public static int BADPLPRODTODEVREBASE = 318;

		/// <summary>
		/// Prod to dev rebase data
		/// </summary>
		public static int BADPLPRODTODEVREBASEDATA = 319;

		/// <summary>
		/// Template import log
		/// </summary>
		public static int BADPLTEMPLATEIMPORTLOG = 450;

		/// <summary>
		/// Template import log data
		/// </summary>
		public static int BADPLTEMPLATEIMPORTLOGDATA = 451;

		/// <summary>
		/// Deployment plan configuration
		/// </summary>
		public static int BADPLYCONFIG = 327;

		/// <summary>
		/// Data Binary Large Object
		/// </summary>
		public static int BADPLYDATABLOBS = 326;

		/// <summary>
		/// Delivery package
		/// </summary>
		public static int BADPLYPACKAGE = 322;

		/// <summary>
		/// Delivery package data
		/// </summary>
		public static int BADPLYPACKAGEDATA = 323;

		/// <summary>
		/// ECM metadata object type
		/// </summary>
		public static int BAECMMETADATA = 443;

		/// <summary>
		/// Entity form log object type
		/// </summary>
		public static int BAENTITYFORMLOG = 252;

		/// <summary>
		/// Environment
		/// </summary>
		public static int BAENVIRONMENT = 268;

		/// <summary>
		/// Internal environment parameter
		/// </summary>
		public static int BAENVPARAMENTITYEX = 335;

		/// <summary>
		/// BAEnvParamEntityExFlags
		/// </summary>
		public static int BAENVPARAMENTITYEXFLAGS = 378;

		/// <summary>
		/// Environment parameter object type with the INT suffix. Its value 346 pairs with
		/// BAENVPARAMVALUEINT (347).
		/// </summary>
		public static int BAENVPARAMINT = 346;
		/// <summary>
		/// Flags for the INT environment parameter. Its value 372 is unrelated to 346, so this flag
		/// code cannot be computed from the parameter code.
		/// </summary>
		public static int BAENVPARAMINTFLAGS = 372;
		/// <summary>
		/// Environment parameter object type with the PROVIDER suffix. Its value 350 pairs with
		/// BAENVPARAMVALUEPROVIDER (351).
		/// </summary>
		public static int BAENVPARAMPROVIDER = 350;
		/// <summary>
		/// Flags for the PROVIDER environment parameter. Like the other flag codes (372, 377, 378),
		/// it stands apart from its parameter code.
		/// </summary>
		public static int BAENVPARAMPROVIDERFLAGS = 377;

		/// <summary>
		/// Atribute value ex
		/// </summary>
		public static int BAENVPARAMVALUEENTITYEX = 336;

		/// <summary>
		/// Atribute value int
		/// </summary>
		public static int BAENVPARAMVALUEINT = 347;

		/// <summary>
		/// Atribute value provider
		/// </summary>
		public static int BAENVPARAMVALUEPROVIDER = 351;

		/// <summary>
		/// Error code
		/// </summary>
		public static int BAERRORCODE = 342;

		/// <summary>
		/// Global attribute value
		/// </summary>
		public static int BAEXTATTVALUE = 425;

		/// <summary>
		/// Extended log
		/// </summary>
		public static int BAEXTENDEDLOG = 284;

		/// <summary>
		/// Farm node
		/// </summary>
		public static int BAFARMNODE = 421;

		/// <summary>
		/// File container
		/// </summary>
		public static int BAFILECONT = 282;

		/// <summary>
		/// File upload
		/// </summary>
		public static int BAFILEUPLOAD = 281;

		/// <summary>
		/// File upload log
		/// </summary>
		public static int BAFILEUPLOG = 423;

		/// <summary>
		/// Cube for agregation
		/// </summary>
		public static int BAGACUBE = 299;

		/// <summary>
		/// Dimension for cube agregation
		/// </summary>
		public static int BAGADIMENSION = 300;

		/// <summary>
		/// Filter by cube dimension
		/// </summary>
		public static int BAGADIMENSIONFILTER = 303;

		/// <summary>
		/// Measure for cube aggregation
		/// </summary>
		public static int BAGAMEASURE = 301;

		/// <summary>
		/// Aggregation applied to a measure to generate a value
		/// </summary>
		public static int BAGAMEASUREAGGREGATE = 302;

		/// <summary>
		/// Generator table
		/// </summary>
		public static int BAGENERATORTABLE = 390;

		/// <summary>
		/// Object type with the JS implementation suffix. Code 229 sits between USERGROUPUSER (227)
		/// and BAWPFILEPATH (230).
		/// </summary>
		public static int BAIMPLEMENTATIONJS = 229;

		/// <summary>
		/// Interface object type. Code 345 is one above BAINTERFACETYPE (344), which is listed
		/// after it.
		/// </summary>
		public static int BAINTERFACE = 345;

		/// <summary>
		/// BAInterfaceError
		/// </summary>
		public static int BAINTERFACEERROR = 409;

		/// <summary>
		/// BAInterfaceInstance
		/// </summary>
		public static int BAINTERFACEINSTANCE = 348;

		/// <summary>
		/// BAInterfaceParams
		/// </summary>
		public static int BAINTERFACEPARAMS = 408;

		/// <summary>
		/// BAInterfaceType
		/// </summary>
		public static int BAINTERFACETYPE = 344;

		/// <summary>
		/// MacroWizard
		/// </summary>
		public static int BAMACROWIZARD = 407;

		/// <summary>
		/// Multi-instance group
		/// </summary>
		public static int BAMULTIINSTANCEGROUP = 446;

		/// <summary>
		/// Multi-instance property
		/// </summary>
		public static int BAMULTIINSTANCEPROPERTY = 445;

		/// <summary>
		/// Proyect documentation object type
		/// </summary>
		public static int BAPDOCUMENTATION = 370;

		/// <summary>
		/// Policy
		/// </summary>
		public static int BAPOLICY = 296;

		/// <summary>
		/// Policy changed log object type
		/// </summary>
		public static int BAPOLICYCHANGES = 338;

		/// <summary>
		/// Policy item
		/// </summary>
		public static int BAPOLICYITEM = 368;

		/// <summary>
		/// Policy item context
		/// </summary>
		public static int BAPOLICYITEMCONTEXT = 369;

		/// <summary>
		/// Policy's rule object type
		/// </summary>
		public static int BAPOLICYRULE = 297;

		/// <summary>
		/// Policy version
		/// </summary>
		public static int BAPOLICYVERSION = 340;

		/// <summary>
		/// Pool in BP model
		/// </summary>
		public static int BAPOOL = 343;

		/// <summary>
		/// Pre condition object type 
		/// </summary>
		public static int BAPRECONDITION = 366;

		/// <summary>
		/// Preview action log
		/// </summary>
		public static int BAPRESACTION = 424;

		/// <summary>
		/// Bizager framework project
		/// </summary>
		public static int BAPROJECT = 426;

		/// <summary>
		/// Calificated code for policies's rule
		/// </summary>
		public static int BAPRULECODE = 298;

		/// <summary>
		/// BARulePreconditionTable
		/// </summary>
		public static int BAPRULETABLE = 367;

		/// <summary>
		/// Report's configuration
		/// </summary>
		public static int BAREPCONFIGURATION = 306;

		/// <summary>
		/// Report's data
		/// </summary>
		public static int BAREPDATA = 308;

		/// <summary>
		/// Report's log
		/// </summary>
		public static int BAREPLOG = 309;

		/// <summary>
		/// Report's schedule
		/// </summary>
		public static int BAREPSCHEDULE = 307;

		/// <summary>
		/// Return url
		/// </summary>
		public static int BARETURNURL = 386;

		/// <summary>
		/// Rule's category
		/// </summary>
		public static int BARULECATEGORY = 312;

		/// <summary>
		/// Schedule
		/// </summary>
		public static int BASCHEDULE = 406;

		/// <summary>
		/// Schedule data
		/// </summary>
		public static int BASCHEDULEDATA = 405;

		/// <summary>
		/// Schedule log
		/// </summary>
		public static int BASCHEDULELOG = 404;

		/// <summary>
		/// Schedule object type
		/// </summary>
		public static int BASCHEDULEOBJTYPE = 403;

		/// <summary>
		/// Scope object type 
		/// </summary>
		public static int BASCOPE = 286;

		/// <summary>
		/// Scope definition object type 
		/// </summary>
		public static int BASCOPEDEF = 279;

		/// <summary>
		/// Scope item object type 
		/// </summary>
		public static int BASCOPEITEMDEF = 280;

		/// <summary>
		/// Scope log object type 
		/// </summary>
		public static int BASCOPELOG = 391;

		/// <summary>
		/// Strong dependency relation object type. Code 138 sits between ENTITYEX (137) and
		/// ENVIRONMENTTYPE (139).
		/// </summary>
		public static int BASTRONGDEPENDREL = 138;

		/// <summary>
		/// Object type named BASUSER. The code is 257; it must not be mixed up with WFUSER (91).
		/// </summary>
		public static int BASUSER = 257;

		/// <summary>
		/// BATestAssertion
		/// </summary>
		public static int BATESTASSERTION = 259;

		/// <summary>
		/// BATestAssertionDetail
		/// </summary>
		public static int BATESTASSERTIONDETAIL = 260;

		/// <summary>
		/// BATestAssertionType
		/// </summary>
		public static int BATESTASSERTIONTYPE = 256;

		/// <summary>
		/// BATestCase
		/// </summary>
		public static int BATESTCASE = 258;

		/// <summary>
		/// BATestCaseExecution
		/// </summary>
		public static int BATESTCASEEXECUTION = 311;

		/// <summary>
		/// BATestCaseTask
		/// </summary>
		public static int BATESTCASETASK = 261;

		/// <summary>
		/// BATestCaseTaskXML
		/// </summary>
		public static int BATESTCASETASKXML = 262;

		/// <summary>
		/// BATestPath
		/// </summary>
		public static int BATESTPATH = 263;

		/// <summary>
		/// BATestWorkflowCase
		/// </summary>
		public static int BATESTWFCASE = 264;

		/// <summary>
		/// BATimeZone
		/// </summary>
		public static int BATIMEZONE = 364;

		/// <summary>
		/// Debugger session
		/// </summary>
		public static int BATRACE = 402;

		/// <summary>
		/// BAUnicodeException
		/// </summary>
		public static int BAUNICODEEXCEPTION = 420;

		/// <summary>
		/// User's default workflow class
		/// </summary>
		public static int BAUSERDEFAULTWFCLASS = 376;

		/// <summary>
		/// User group
		/// </summary>
		public static int BAUSERGROUP = 207;

		/// <summary>
		/// User group condition
		/// </summary>
		public static int BAUSERGROUPCONDITION = 209;

		/// <summary>
		/// User group filter
		/// </summary>
		public static int BAUSERGROUPFILTER = 208;

		/// <summary>
		/// User group user
		/// </summary>
		public static int BAUSERGROUPUSER = 227;

		/// <summary>
		/// Object type named BAUSERSACTIVITY. The code is 371, one below DWREPORTMEASURE (373)
		/// apart from BAENVPARAMINTFLAGS at 372.
		/// </summary>
		public static int BAUSERSACTIVITY = 371;

		/// <summary>
		/// BAVContext
		/// </summary>
		public static int BAVCONTEXT = 365;

		/// <summary>
		/// Vocabulary
		/// </summary>
		public static int BAVOCABULARY = 287;

		/// <summary>
		/// Bizager entity
		/// </summary>
		public static int BAWFCLASS_ENTITY = 410;

		/// <summary>
		/// Process query form
		/// </summary>
		public static int BAWFCLASSQUERYFORM = 422;

		/// <summary>
		/// Closed work item
		/// </summary>
		public static int BAWICLOSED = 283;

		/// <summary>
		/// Workportal file path
		/// </summary>
		public static int BAWPFILEPATH = 230;

		/// <summary>
		/// Workportal file theme
		/// </summary>
		public static int BAWPFILETHEME = 231;

		/// <summary>
		/// Workportal folder
		/// </summary>
		public static int BAWPFOLDER = 292;

		/// <summary>
		/// Workportal folder work item
		/// </summary>
		public static int BAWPFOLDERCASE = 293;

		/// <summary>
		/// Workportal query
		/// </summary>
		public static int BAWPQUERY = 289;

		/// <summary>
		/// Workportal query business data
		/// </summary>
		public static int BAWPQUERYBUSINESSDATA = 290;

		/// <summary>
		/// Workportal query process data
		/// </summary>
		public static int BAWPQUERYPROCESSDATA = 291;

		/// <summary>
		/// Workportal theme
		/// </summary>
		public static int BAWPTHEME = 310;

		/// <summary>
		/// XPath log
		/// </summary>
		public static int BAXPATHLOG = 285;

		/// <summary>
		/// GlobalInfo object type
		/// </summary>
		public static int BIZAGIINFO = 21;

		/// <summary>
		/// Letter object type
		/// </summary>
		public static int BIZLETTER = 46;

		/// <summary>
		/// Letter binding object type
		/// </summary>
		public static int BIZLETTERBINDING = 392;

		/// <summary>
		/// Letter condition object type
		/// </summary>
		public static int BIZLETTERCONDITION = 393;

		/// <summary>
		/// BAIntegerSequence
		/// </summary>
		public static int BIZSEQUENCE = 239;

		/// <summary>
		/// BAIntegerSequenceValue
		/// </summary>
		public static int BIZSEQUENCEVALUE = 240;

		/// <summary>
		/// Task execution path
		/// </summary>
		public static int CASEPATH = 205;

		/// <summary>
		/// CaseState object type
		/// </summary>
		public static int CASESTATE = 23;

		/// <summary>
		/// Case state log object type
		/// </summary>
		public static int CASESTATELOG = 102;

		/// <summary>
		/// Category object type
		/// </summary>
		public static int CATEGORY = 48;

		/// <summary>
		/// Class type 
		/// </summary>
		public static int CLASSTYPE = 274;

		/// <summary>
		/// Component library object type. Code 145 comes just after ASSIGNEERULE (144).
		/// </summary>
		public static int COMPONENTLIBRARY = 145;

		/// <summary>
		/// Current assigned user to a task
		/// </summary>
		public static int CURRENTASSIGNEE = 76;

		/// <summary>
		/// Customized result
		/// </summary>
		public static int CUSTOMIZEDRESULT = 163;

		/// <summary>
		/// Customized result column
		/// </summary>
		public static int CUSTOMIZEDRESULTCOLUMN = 164;

		/// <summary>
		/// Custom job object type
		/// </summary>
		public static int CUSTOMJOB = 222;

		/// <summary>
		/// Custom job data object type
		/// </summary>
		public static int CUSTOMJOBDATA = 223;

		/// <summary>
		/// Custom job log object type
		/// </summary>
		public static int CUSTOMJOBLOG = 226;

		/// <summary>
		/// Custom job running condition object type
		/// </summary>
		public static int CUSTOMJOBRUNNING = 361;

		/// <summary>
		/// Custom job scheduler object type
		/// </summary>
		public static int CUSTOMJOBSCHEDULE = 225;

		/// <summary>
		/// Custom job step object type
		/// </summary>
		public static int CUSTOMJOBSTEP = 224;

		/// <summary>
		/// Dimension class
		/// </summary>
		public static int DWDIMENSION = 355;

		/// <summary>
		/// Dimension context class
		/// </summary>
		public static int DWDIMENSIONCONTEXT = 356;

		/// <summary>
		/// BAMeasureEvaluationType object type
		/// </summary>
		public static int DWEVALUATIONTYPE = 276;

		/// <summary>
		/// KPI
		/// </summary>
		public static int DWKPI = 294;

		/// <summary>
		/// KPI context
		/// </summary>
		public static int DWKPICONTEXT = 295;

		/// <summary>
		/// BAMeasure object type
		/// </summary>
		public static int DWMEASURE = 275;

		/// <summary>
		/// Measure qualifier
		/// </summary>
		public static int DWMEASUREQUALIFIER = 278;

		/// <summary>
		/// OLAPReport object type
		/// </summary>
		public static int DWREPORT = 277;

		/// <summary>
		/// Report measure object type
		/// </summary>
		public static int DWREPORTMEASURE = 373;

		/// <summary>
		/// Report tab
		/// </summary>
		public static int DWREPORTTAB = 374;

		/// <summary>
		/// Report tab slicer
		/// </summary>
		public static int DWTABSLICER = 375;

		/// <summary>
		/// User's dimension semaphore
		/// </summary>
		public static int DWUSERSEMAPHORE = 329;

		/// <summary>
		/// Business entity object type
		/// </summary>
		public static int ENTITY = 50;

		/// <summary>
		/// Entity bizkey value
		/// </summary>
		public static int ENTITYBIZKEY = 339;

		/// <summary>
		/// Bizager entity ex
		/// </summary>
		public static int ENTITYEX = 137;

		/// <summary>
		/// Entity log Key object type
		/// </summary>
		public static int ENTITYKEY = 131;

		/// <summary>
		/// Entity log object type
		/// </summary>
		public static int ENTITYLOG = 103;

		/// <summary>
		/// Atribute schemafor an external entity object type
		/// </summary>
		public static int ENTITYSCHEMA = 249;

		/// <summary>
		/// Atribute schemafor an external entity object type
		/// </summary>
		public static int ENTITYSCHEMAXSL = 250;

		/// <summary>
		/// Log's operation type object type
		/// </summary>
		public static int ENTLOGOPTYPE = 24;

		/// <summary>
		/// Environment type object type. Code 139 differs from BAENVIRONMENT (268); the two codes
		/// are separate.
		/// </summary>
		public static int ENVIRONMENTTYPE = 139;

		/// <summary>
		/// ER diagram object type. Code 146 sits between COMPONENTLIBRARY (145) and FORMCLASS
		/// (147).
		/// </summary>
		public static int ERDIAGRAM = 146;

		/// <summary>
		/// Exception transition object type
		/// </summary>
		public static int EXCEPTIONTRANSITION = 246;

		/// <summary>
		/// Fact
		/// </summary>
		public static int FACT = 51;

		/// <summary>
		/// Fact log log
		/// </summary>
		public static int FACTLOG = 332;

		/// <summary>
		/// Fact log log operation type
		/// </summary>
		public static int FACTLOGOPTYPE = 331;

		/// <summary>
		/// Relation type for facts
		/// </summary>
		public static int FACTRELATIONTYPE = 25;

		/// <summary>
		/// Form object type
		/// </summary>
		public static int FORM = 52;

		/// <summary>
		/// BAFormClass object type
		/// </summary>
		public static int FORMCLASS = 147;

		/// <summary>
		/// Form metadata
		/// </summary>
		public static int FORMMD = 388;

		/// <summary>
		/// BAFormType
		/// </summary>
		public static int FORMTYPE = 265;

		/// <summary>
		/// FunctionalArea object type
		/// </summary>
		public static int FUNCTIONALAREA = 53;

		/// <summary>
		/// Functional area position object type
		/// </summary>
		public static int FUNCTIONALAREAPOSITION = 5;

		/// <summary>
		/// Setup's configuration parameter object type
		/// </summary>
		public static int GLOBALSETTINGS = 54;

		/// <summary>
		/// Row counter
		/// </summary>
		public static int GRCOUNTER = 461;

		/// <summary>
		/// Custon phase case match
		/// </summary>
		public static int GRCUSTOMPHASE = 415;

		/// <summary>
		/// Date offset type object type. It is the only member whose name uses underscores, so
		/// searches by name must match it exactly.
		/// </summary>
		public static int GRDATE_OFFSET_TYPE = 413;

		/// <summary>
		/// Reporting database dimension
		/// </summary>
		public static int GRDIMENSION = 401;

		/// <summary>
		/// Phase case match
		/// </summary>
		public static int GRPHASEINSTANCE = 416;

		/// <summary>
		/// Report set for data reporting
		/// </summary>
		public static int GRREPORTSET = 412;

		/// <summary>
		/// GRUserDimension
		/// </summary>
		public static int GRUSERDIMENSION = 447;

		/// <summary>
		/// User query
		/// </summary>
		public static int GRUSERQUERY = 414;

		/// <summary>
		/// Holiday schema object type
		/// </summary>
		public static int HOLIDAYSCHEMA = 55;

		/// <summary>
		/// Holidays for an schema object type
		/// </summary>
		public static int HOLIDAYSET = 57;

		/// <summary>
		/// JobActivity object type
		/// </summary>
		public static int JOB = 77;

		/// <summary>
		/// JobActivity log object type
		/// </summary>
		public static int JOBLOG = 155;

		/// <summary>
		/// Job activity - running evaluation condition object type
		/// </summary>
		public static int JOBRUNNING = 360;

		/// <summary>
		/// JobActivity Schedule object type
		/// </summary>
		public static int JOBSCHEDULE = 78;

		/// <summary>
		/// JobActivity schedule frequency object type
		/// </summary>
		public static int JOBSCHFREQUENCY = 26;

		/// <summary>
		/// JobActivity step object type
		/// </summary>
		public static int JOBSTEP = 79;

		/// <summary>
		/// JobActivity type object type
		/// </summary>
		public static int JOBTYPE = 140;

		/// <summary>
		/// Business entity data
		/// </summary>
		public static int LGENTITYDATA = 379;

		/// <summary>
		/// Business entity metadata
		/// </summary>
		public static int LGENTITYMETADATA = 380;

		/// <summary>
		/// Possible language
		/// </summary>
		public static int LGLANGUAGE = 381;

		/// <summary>
		/// Localization's metada
		/// </summary>
		public static int LGMDDATA = 382;

		/// <summary>
		/// Localization metadata
		/// </summary>
		public static int LGMETADATA = 383;

		/// <summary>
		/// Location object type
		/// </summary>
		public static int LOCATION = 58;

		/// <summary>
		/// BAMultiinstanceExitMode
		/// </summary>
		public static int MULTIINSTANCEEXITMODE = 27;

		/// <summary>
		/// BAOnEndStep
		/// </summary>
		public static int ONENDSTEP = 28;

		/// <summary>
		/// Organization object type
		/// </summary>
		public static int ORG = 60;

		/// <summary>
		/// Organization position object type
		/// </summary>
		public static int ORGPOSITION = 61;

		/// <summary>
		/// Phase object type
		/// </summary>
		public static int PHASE = 6;

		/// <summary>
		/// BAPhaseType object type
		/// </summary>
		public static int PHASETYPE = 29;

		/// <summary>
		/// BAProvider
		/// </summary>
		public static int PROVIDER = 349;

		/// <summary>
		/// QueryForm object type
		/// </summary>
		public static int QUERYFORM = 62;

		/// <summary>
		/// Radication number
		/// </summary>
		public static int RADICATIONNUMBER = 241;

		/// <summary>
		/// Reassign log
		/// </summary>
		public static int REASSIGNLOG = 156;

		/// <summary>
		/// Render
		/// </summary>
		public static int RENDER = 63;

		/// <summary>
		/// BARenderAction
		/// </summary>
		public static int RENDERACTION = 148;

		/// <summary>
		/// BARenderActionTarget
		/// </summary>
		public static int RENDERACTIONTARGET = 149;

		/// <summary>
		/// BARenderBehaviour
		/// </summary>
		public static int RENDERBEHAVIOUR = 150;

		/// <summary>
		/// RenderEx
		/// </summary>
		public static int RENDEREX = 64;

		/// <summary>
		/// RenderGroup
		/// </summary>
		public static int RENDERGROUP = 65;

		/// <summary>
		/// BARenderTab object type
		/// </summary>
		public static int RENDERTAB = 66;

		/// <summary>
		/// BARenderType object type
		/// </summary>
		public static int RENDERTYPE = 30;

		/// <summary>
		/// BARenderValidation
		/// </summary>
		public static int RENDERVALIDATION = 151;

		/// <summary>
		/// Role object type
		/// </summary>
		public static int ROLE = 67;

		/// <summary>
		/// Undo execution parameters stack
		/// </summary>
		public static int ROLLBACKSTACK = 130;

		/// <summary>
		/// Rule class object type
		/// </summary>
		public static int RULECLASS = 152;

		/// <summary>
		/// Rule data type object type. The codes 132 to 134 cover RULETYPE, this member and
		/// RULEPARAM.
		/// </summary>
		public static int RULEDATATYPE = 133;

		/// <summary>
		/// Expert system Rule family object type.
		/// </summary>
		public static int RULEFAMILY = 68;

		/// <summary>
		/// Log for business rules.
		/// </summary>
		public static int RULELOG = 104;

		/// <summary>
		/// Rule operator object type. Code 141 sits between JOBTYPE (140) and USERPROPERTYTYPE
		/// (142).
		/// </summary>
		public static int RULEOPERATOR = 141;

		/// <summary>
		/// Rule parameter object type. Code 134 follows RULEDATATYPE's 133.
		/// </summary>
		public static int RULEPARAM = 134;

		/// <summary>
		/// Rule type object type. Code 132 opens the 132–134 rule group.
		/// </summary>
		public static int RULETYPE = 132;

		/// <summary>
		/// Scheduler running state object type. Code 363 follows ASYNCHWORKITEMRUNNING's 362, next
		/// to the other running-state codes (360, 361).
		/// </summary>
		public static int SCHEDRUNNINGSTATE = 363;

		/// <summary>
		/// BASchType
		/// </summary>
		public static int SCHTYPE = 31;

		/// <summary>
		/// BAActivityAssignByTask
		/// </summary>
		public static int SECUENTIALASSIG = 337;

		/// <summary>
		/// Skill object type
		/// </summary>
		public static int SKILL = 69;

		/// <summary>
		/// Atribute containing the evaluation condition for the status completion of child cases
		/// </summary>
		public static int SPLITEXITCOUNTER = 80;

		/// <summary>
		/// Query in the form objectType.method.propertyName
		/// </summary>
		public static int STOREDQUERY = 81;

		/// <summary>
		/// BAStoredQueryGroup
		/// </summary>
		public static int STOREDQUERYGROUP = 305;

		/// <summary>
		/// Stored query user
		/// </summary>
		public static int STOREDQUERYUSER = 304;

		/// <summary>
		/// BAStoredQueryValue
		/// </summary>
		public static int STOREDQUERYVALUE = 82;

		/// <summary>
		/// Subprocess mapping object type
		/// </summary>
		public static int SUBPROCMAPPING = 7;

		/// <summary>
		/// BASubProcMappingType object type
		/// </summary>
		public static int SUBPROCMAPPINGTYPE = 32;

		/// <summary>
		/// BASubProcMultiInstance
		/// </summary>
		public static int SUBPROCMULTIINSTCOUNT = 128;

		/// <summary>
		/// Subprocess type
		/// </summary>
		public static int SUBPROCTYPE = 33;

		/// <summary>
		/// Task object type
		/// </summary>
		public static int TASK = 8;

		/// <summary>
		/// Task event object type 
		/// </summary>
		public static int TASKEVENT = 9;

		/// <summary>
		/// Task event type object type 
		/// </summary>
		public static int TASKEVENTTYPE = 34;

		/// <summary>
		/// Sub type for activity
		/// </summary>
		public static int TASKSUBTYPE = 352;

		/// <summary>
		/// Task type object type 
		/// </summary>
		public static int TASKTYPE = 35;

		/// <summary>
		/// BATransition
		/// </summary>
		public static int TRANSITION = 10;

		/// <summary>
		/// Transition entry condition object type
		/// </summary>
		public static int TRANSITIONCONDITION = 11;

		/// <summary>
		/// Diagram of work item relations object type
		/// </summary>
		public static int TRANSITIONDIAGRAM = 12;

		/// <summary>
		/// Transition log
		/// </summary>
		public static int TRANSITIONLOG = 105;

		/// <summary>
		/// BATransitionType
		/// </summary>
		public static int TRANSITIONTYPE = 247;

		/// <summary>
		/// Maximun assigned tasks per user
		/// </summary>
		public static int USERASSIGNCOUNT = 157;

		/// <summary>
		/// Information of the sucessfull user's authentication object type
		/// </summary>
		public static int USERAUTH = 237;

		/// <summary>
		/// User's Authorization history
		/// </summary>
		public static int USERAUTHHISTORY = 387;

		/// <summary>
		/// User's cached's authorizations
		/// </summary>
		public static int USERCACHE = 83;

		/// <summary>
		/// User's field object type
		/// </summary>
		public static int USERFIELD = 206;

		/// <summary>
		/// User's field attribute's type object type
		/// </summary>
		public static int USERFIELDATTRIBUTETYPE = 215;

		/// <summary>
		/// User's field parameters
		/// </summary>
		public static int USERFIELDPARAMETERS = 218;

		/// <summary>
		/// BAUserOrg
		/// </summary>
		public static int USERORG = 357;

		/// <summary>
		/// Pendenting request from users
		/// </summary>
		public static int USERPENDINGREQUEST = 238;

		/// <summary>
		/// User position object type. Code 154 sits between USERPROPERTY (153) and JOBLOG (155).
		/// </summary>
		public static int USERPOSITION = 154;

		/// <summary>
		/// User scpeific property
		/// </summary>
		public static int USERPROPERTY = 153;

		/// <summary>
		/// Properties assigned to users
		/// </summary>
		public static int USERPROPERTYTYPE = 142;

		/// <summary>
		/// User's role object type
		/// </summary>
		public static int USERROLE = 85;

		/// <summary>
		/// User's skill object type
		/// </summary>
		public static int USERSKILL = 86;

		/// <summary>
		/// Day in a week
		/// </summary>
		public static int WEEKDAY = 36;

		/// <summary>
		/// Access type object type
		/// </summary>
		public static int WFACCESSTYPE = 37;

		/// <summary>
		/// Current object case object type
		/// </summary>
		public static int WFCASE = 89;

		/// <summary>
		/// BAWFCaseAbortReason
		/// </summary>
		public static int WFCASEABORTREASON = 127;

		/// <summary>
		/// Current icase closed object type
		/// </summary>
		public static int WFCASECL = 90;

		/// <summary>
		/// WFCaseUser
		/// </summary>
		public static int WFCASEUSER = 228;

		/// <summary>
		/// WFClass object type
		/// </summary>
		public static int WFCLASS = 70;

		/// <summary>
		/// WFConfigParam
		/// </summary>
		public static int WFCONFIG = 72;

		/// <summary>
		/// BAWfScheduledJobs
		/// </summary>
		public static int WFESCHEDULEDJOBS = 221;

		/// <summary>
		/// BAWfScheduledRange
		/// </summary>
		public static int WFESCHEDULEDRANGE = 219;

		/// <summary>
		/// BAWfScheduledTimeRange
		/// </summary>
		public static int WFESCHEDULEDTIMERANGE = 220;

		/// <summary>
		/// WFUser
		/// </summary>
		public static int WFUSER = 91;

		/// <summary>
		/// Work item state log object type
		/// </summary>
		public static int WISTATELOG = 106;

		/// <summary>
		/// WFDiagram object type
		/// </summary>
		public static int WORKFLOW = 13;

		/// <summary>
		/// WorkflowDefinition object type
		/// </summary>
		public static int WORKFLOWDEFINITION = 14;

		/// <summary>
		/// Workflow dependency object type. Code 125 is not next to WORKFLOW (13) or
		/// WORKFLOWDEFINITION (14).
		/// </summary>
		public static int WORKFLOWDEPENDENCY = 125;

		/// <summary>
		/// BAWorkingTimeData
		/// </summary>
		public static int WORKINGTIMEDATA = 92;

		/// <summary>
		/// Working time object type
		/// </summary>
		public static int WORKINGTIMESCHEMA = 74;

		/// <summary>
		/// User's working time
		/// </summary>
		public static int WORKINGTIMEUSERDATA = 330;

		/// <summary>
		/// Work item object type
		/// </summary>
		public static int WORKITEM = 93;

		/// <summary>
		/// Closed work item object type
		/// </summary>
		public static int WORKITEMCL = 94;

		/// <summary>
		/// Work item stack object type
		/// </summary>
		public static int WORKITEMSTACK = 95;

		/// <summary>
		/// Work item state object type
		/// </summary>
		public static int WORKITEMSTATE = 39;

		#endregion
	}
}
