namespace Prirenor.Catalog.XPath
{
    /// <summary>
    /// Available types for Prirenor objects
    /// </summary>
    public enum PrireNorObjectTypes
    {
        /// <summary>ALARM</summary>
        ALARM = 1,
        /// <summary>ALARMJOBLOG</summary>
        ALARMJOBLOG = 96,
        /// <summary>ALARMJOBRECIPIENTLOG</summary>
        ALARMJOBRECIPIENTLOG = 97,
        /// <summary>ALARMLAPSEMODE</summary>
        ALARMLAPSEMODE = 15,
        /// <summary>ALARMRECIPIENT</summary>
        ALARMRECIPIENT = 2,
        /// <summary>ALARMRECURMODE</summary>
        ALARMRECURMODE = 16,
        /// <summary>ALARMSENDMODE</summary>
        ALARMSENDMODE = 17,
        /// <summary>ALLOCPRINCIPLE</summary>
        ALLOCPRINCIPLE = 18,
        /// <summary>APPLICATION</summary>
        APPLICATION = 42,
        /// <summary>AREA</summary>
        AREA = 43,
        /// <summary>ASSEMBLY</summary>
        ASSEMBLY = 135,
        /// <summary>ASSEMBLYCLASS</summary>
        ASSEMBLYCLASS = 136,
        /// <summary>ASSIGNATIONLOG</summary>
        ASSIGNATIONLOG = 98,
        /// <summary>ASSIGNATIONMETHOD</summary>
        ASSIGNATIONMETHOD = 20,
        /// <summary>ASSIGNATIONRULE</summary>
        ASSIGNATIONRULE = 3,
        /// <summary>ASSIGNEE</summary>
        ASSIGNEE = 4,
        /// <summary>ASSIGNEEOPERATION</summary>
        ASSIGNEEOPERATION = 143,
        /// <summary>ASSIGNEERULE</summary>
        ASSIGNEERULE = 144,
        /// <summary>ASYNCHWIRETRY</summary>
        ASYNCHWIRETRY = 214,
        /// <summary>ASYNCHWORKITEM</summary>
        ASYNCHWORKITEM = 213,
        /// <summary>ASYNCHWORKITEMRUNNING</summary>
        ASYNCHWORKITEMRUNNING = 362,
        /// <summary>ASYNCSTATE</summary>
        ASYNCSTATE = 389,
        /// <summary>ATTRIB</summary>
        ATTRIB = 44,
        /// <summary>ATTRIBCHARLOG</summary>
        ATTRIBCHARLOG = 99,
        /// <summary>ATTRIBLOG</summary>
        ATTRIBLOG = 100,
        /// <summary>AUTHENTICATIONTYPE</summary>
        AUTHENTICATIONTYPE = 232,
        /// <summary>AUTHEVENTSUBTYPE</summary>
        AUTHEVENTSUBTYPE = 233,
        /// <summary>AUTHEVENTTYPE</summary>
        AUTHEVENTTYPE = 234,
        /// <summary>AUTHLOG</summary>
        AUTHLOG = 235,
        /// <summary>AUTHOPTION</summary>
        AUTHOPTION = 236,
        /// <summary>BAASSIGNATIONLOGTYPE</summary>
        BAASSIGNATIONLOGTYPE = 251,
        /// <summary>BAAUTHCONFIGURATION</summary>
        BAAUTHCONFIGURATION = 210,
        /// <summary>BAAUTHCONFIGURATIONGROUP</summary>
        BAAUTHCONFIGURATIONGROUP = 211,
        /// <summary>BAAUTHCONFIGURATIONROLE</summary>
        BAAUTHCONFIGURATIONROLE = 212,
        /// <summary>BAAUTHOBJECTTYPE</summary>
        BAAUTHOBJECTTYPE = 216,
        /// <summary>BAAUTHWEBPAGE</summary>
        BAAUTHWEBPAGE = 217,
        /// <summary>BABIZAGITABLES</summary>
        BABIZAGITABLES = 129,
        /// <summary>BACASEACCESS</summary>
        BACASEACCESS = 459,
        /// <summary>BACASEACCESSOPEN</summary>
        BACASEACCESSOPEN = 458,
        /// <summary>BACASEACCESSTYPE</summary>
        BACASEACCESSTYPE = 460,
        /// <summary>BACASENOTE</summary>
        BACASENOTE = 411,
        /// <summary>BACOLLABDIAGRAM</summary>
        BACOLLABDIAGRAM = 419,
        /// <summary>BACOLLABFOLDER</summary>
        BACOLLABFOLDER = 417,
        /// <summary>BACOLLABPROCESS</summary>
        BACOLLABPROCESS = 418,
        /// <summary>BADECISIONTABLE</summary>
        BADECISIONTABLE = 328,
        /// <summary>BADEFINITION</summary>
        BADEFINITION = 288,
        /// <summary>BADEPENDENCIESCACHE</summary>
        BADEPENDENCIESCACHE = 353,
        /// <summary>BADEPENDENCIESCACHEDETAIL</summary>
        BADEPENDENCIESCACHEDETAIL = 354,
        /// <summary>BADPLDEVBASELINE</summary>
        BADPLDEVBASELINE = 316,
        /// <summary>BADPLDEVBASELINEDATA</summary>
        BADPLDEVBASELINEDATA = 317,
        /// <summary>BADPLDEVTOPRODDELIVER</summary>
        BADPLDEVTOPRODDELIVER = 324,
        /// <summary>BADPLDEVTOPRODDELIVERDATA</summary>
        BADPLDEVTOPRODDELIVERDATA = 325,
        /// <summary>BADPLENVOPTION</summary>
        BADPLENVOPTION = 313,
        /// <summary>BADPLPRODBASELINE</summary>
        BADPLPRODBASELINE = 314,
        /// <summary>BADPLPRODBASELINEDATA</summary>
        BADPLPRODBASELINEDATA = 315,
        /// <summary>BADPLPRODTODEVMERGE</summary>
        BADPLPRODTODEVMERGE = 320,
        /// <summary>BADPLPRODTODEVMERGEDATA</summary>
        BADPLPRODTODEVMERGEDATA = 321,
        /// <summary>BADPLPRODTODEVREBASE</summary>
        BADPLPRODTODEVREBASE = 318,
        /// <summary>BADPLPRODTODEVREBASEDATA</summary>
        BADPLPRODTODEVREBASEDATA = 319,
        /// <summary>BADPLTEMPLATEIMPORTLOG</summary>
        BADPLTEMPLATEIMPORTLOG = 450,
        /// <summary>BADPLTEMPLATEIMPORTLOGDATA</summary>
        BADPLTEMPLATEIMPORTLOGDATA = 451,
        /// <summary>BADPLYCONFIG</summary>
        BADPLYCONFIG = 327,
        /// <summary>BADPLYDATABLOBS</summary>
        BADPLYDATABLOBS = 326,
        /// <summary>BADPLYPACKAGE</summary>
        BADPLYPACKAGE = 322,
        /// <summary>BADPLYPACKAGEDATA</summary>
        BADPLYPACKAGEDATA = 323,
        /// <summary>BAECMMETADATA</summary>
        BAECMMETADATA = 443,
        /// <summary>BAENTITYFORMLOG</summary>
        BAENTITYFORMLOG = 252,
        /// <summary>BAENVIRONMENT</summary>
        BAENVIRONMENT = 268,
        /// <summary>BAENVPARAMENTITYEX</summary>
        BAENVPARAMENTITYEX = 335,
        /// <summary>BAENVPARAMENTITYEXFLAGS</summary>
        BAENVPARAMENTITYEXFLAGS = 378,
        /// <summary>BAENVPARAMINT</summary>
        BAENVPARAMINT = 346,
        /// <summary>BAENVPARAMINTFLAGS</summary>
        BAENVPARAMINTFLAGS = 372,
        /// <summary>BAENVPARAMPROVIDER</summary>
        BAENVPARAMPROVIDER = 350,
        /// <summary>BAENVPARAMPROVIDERFLAGS</summary>
        BAENVPARAMPROVIDERFLAGS = 377,
        /// <summary>BAENVPARAMVALUEENTITYEX</summary>
        BAENVPARAMVALUEENTITYEX = 336,
        /// <summary>BAENVPARAMVALUEINT</summary>
        BAENVPARAMVALUEINT = 347,
        /// <summary>BAENVPARAMVALUEPROVIDER</summary>
        BAENVPARAMVALUEPROVIDER = 351,
        /// <summary>BAERRORCODE</summary>
        BAERRORCODE = 342,
        /// <summary>BAEXTATTVALUE</summary>
        BAEXTATTVALUE = 425,
        /// <summary>BAEXTENDEDLOG</summary>
        BAEXTENDEDLOG = 284,
        /// <summary>BAFARMNODE</summary>
        BAFARMNODE = 421,
        /// <summary>BAFILECONT</summary>
        BAFILECONT = 282,
        /// <summary>BAFILEUPLOAD</summary>
        BAFILEUPLOAD = 281,
        /// <summary>BAFILEUPLOG</summary>
        BAFILEUPLOG = 423,
        /// <summary>BAGACUBE</summary>
        BAGACUBE = 299,
        /// <summary>BAGADIMENSION</summary>
        BAGADIMENSION = 300,
        /// <summary>BAGADIMENSIONFILTER</summary>
        BAGADIMENSIONFILTER = 303,
        /// <summary>BAGAMEASURE</summary>
        BAGAMEASURE = 301,
        /// <summary>BAGAMEASUREAGGREGATE</summary>
        BAGAMEASUREAGGREGATE = 302,
        /// <summary>BAGENERATORTABLE</summary>
        BAGENERATORTABLE = 390,
        /// <summary>BAIMPLEMENTATIONJS</summary>
        BAIMPLEMENTATIONJS = 229,
        /// <summary>BAINTERFACE</summary>
        BAINTERFACE = 345,
        /// <summary>BAINTERFACEERROR</summary>
        BAINTERFACEERROR = 409,
        /// <summary>BAINTERFACEINSTANCE</summary>
        BAINTERFACEINSTANCE = 348,
        /// <summary>BAINTERFACEPARAMS</summary>
        BAINTERFACEPARAMS = 408,
        /// <summary>BAINTERFACETYPE</summary>
        BAINTERFACETYPE = 344,
        /// <summary>BAMACROWIZARD</summary>
        BAMACROWIZARD = 407,
        /// <summary>BAMULTIINSTANCEGROUP</summary>
        BAMULTIINSTANCEGROUP = 446,
        /// <summary>BAMULTIINSTANCEPROPERTY</summary>
        BAMULTIINSTANCEPROPERTY = 445,
        /// <summary>BAPDOCUMENTATION</summary>
        BAPDOCUMENTATION = 370,
        /// <summary>BAPOLICY</summary>
        BAPOLICY = 296,
        /// <summary>BAPOLICYCHANGES</summary>
        BAPOLICYCHANGES = 338,
        /// <summary>BAPOLICYITEM</summary>
        BAPOLICYITEM = 368,
        /// <summary>BAPOLICYITEMCONTEXT</summary>
        BAPOLICYITEMCONTEXT = 369,
        /// <summary>BAPOLICYRULE</summary>
        BAPOLICYRULE = 297,
        /// <summary>BAPOLICYVERSION</summary>
        BAPOLICYVERSION = 340,
        /// <summary>BAPOOL</summary>
        BAPOOL = 343,
        /// <summary>BAPRECONDITION</summary>
        BAPRECONDITION = 366,
        /// <summary>BAPRESACTION</summary>
        BAPRESACTION = 424,
        /// <summary>BAPROJECT</summary>
        BAPROJECT = 426,
        /// <summary>BAPRULECODE</summary>
        BAPRULECODE = 298,
        /// <summary>BAPRULETABLE</summary>
        BAPRULETABLE = 367,
        /// <summary>BAREPCONFIGURATION</summary>
        BAREPCONFIGURATION = 306,
        /// <summary>BAREPDATA</summary>
        BAREPDATA = 308,
        /// <summary>BAREPLOG</summary>
        BAREPLOG = 309,
        /// <summary>BAREPSCHEDULE</summary>
        BAREPSCHEDULE = 307,
        /// <summary>BARETURNURL</summary>
        BARETURNURL = 386,
        /// <summary>BARULECATEGORY</summary>
        BARULECATEGORY = 312,
        /// <summary>BASCHEDULE</summary>
        BASCHEDULE = 406,
        /// <summary>BASCHEDULEDATA</summary>
        BASCHEDULEDATA = 405,
        /// <summary>BASCHEDULELOG</summary>
        BASCHEDULELOG = 404,
        /// <summary>BASCHEDULEOBJTYPE</summary>
        BASCHEDULEOBJTYPE = 403,
        /// <summary>BASCOPE</summary>
        BASCOPE = 286,
        /// <summary>BASCOPEDEF</summary>
        BASCOPEDEF = 279,
        /// <summary>BASCOPEITEMDEF</summary>
        BASCOPEITEMDEF = 280,
        /// <summary>BASCOPELOG</summary>
        BASCOPELOG = 391,
        /// <summary>BASTRONGDEPENDREL</summary>
        BASTRONGDEPENDREL = 138,
        /// <summary>BASUSER</summary>
        BASUSER = 257,
        /// <summary>BATESTASSERTION</summary>
        BATESTASSERTION = 259,
        /// <summary>BATESTASSERTIONDETAIL</summary>
        BATESTASSERTIONDETAIL = 260,
        /// <summary>BATESTASSERTIONTYPE</summary>
        BATESTASSERTIONTYPE = 256,
        /// <summary>BATESTCASE</summary>
        BATESTCASE = 258,
        /// <summary>BATESTCASEEXECUTION</summary>
        BATESTCASEEXECUTION = 311,
        /// <summary>BATESTCASETASK</summary>
        BATESTCASETASK = 261,
        /// <summary>BATESTCASETASKXML</summary>
        BATESTCASETASKXML = 262,
        /// <summary>BATESTPATH</summary>
        BATESTPATH = 263,
        /// <summary>BATESTWFCASE</summary>
        BATESTWFCASE = 264,
        /// <summary>BATIMEZONE</summary>
        BATIMEZONE = 364,
        /// <summary>BATRACE</summary>
        BATRACE = 402,
        /// <summary>BAUNICODEEXCEPTION</summary>
        BAUNICODEEXCEPTION = 420,
        /// <summary>BAUSERDEFAULTWFCLASS</summary>
        BAUSERDEFAULTWFCLASS = 376,
        /// <summary>BAUSERGROUP</summary>
        BAUSERGROUP = 207,
        /// <summary>BAUSERGROUPCONDITION</summary>
        BAUSERGROUPCONDITION = 209,
        /// <summary>BAUSERGROUPFILTER</summary>
        BAUSERGROUPFILTER = 208,
        /// <summary>BAUSERGROUPUSER</summary>
        BAUSERGROUPUSER = 227,
        /// <summary>BAUSERSACTIVITY</summary>
        BAUSERSACTIVITY = 371,
        /// <summary>BAVCONTEXT</summary>
        BAVCONTEXT = 365,
        /// <summary>BAVOCABULARY</summary>
        BAVOCABULARY = 287,
        /// <summary>BAWFCLASS_ENTITY</summary>
        BAWFCLASS_ENTITY = 410,
        /// <summary>BAWFCLASSQUERYFORM</summary>
        BAWFCLASSQUERYFORM = 422,
        /// <summary>BAWICLOSED</summary>
        BAWICLOSED = 283,
        /// <summary>BAWPFILEPATH</summary>
        BAWPFILEPATH = 230,
        /// <summary>BAWPFILETHEME</summary>
        BAWPFILETHEME = 231,
        /// <summary>BAWPFOLDER</summary>
        BAWPFOLDER = 292,
        /// <summary>BAWPFOLDERCASE</summary>
        BAWPFOLDERCASE = 293,
        /// <summary>BAWPQUERY</summary>
        BAWPQUERY = 289,
        /// <summary>BAWPQUERYBUSINESSDATA</summary>
        BAWPQUERYBUSINESSDATA = 290,
        /// <summary>BAWPQUERYPROCESSDATA</summary>
        BAWPQUERYPROCESSDATA = 291,
        /// <summary>BAWPTHEME</summary>
        BAWPTHEME = 310,
        /// <summary>BAXPATHLOG</summary>
        BAXPATHLOG = 285,
        /// <summary>BIZAGIINFO</summary>
        BIZAGIINFO = 21,
        /// <summary>BIZAGILOG</summary>
        BIZAGILOG = 101,
        /// <summary>BIZAGILOGTYPE</summary>
        BIZAGILOGTYPE = 22,
        /// <summary>BIZLETTER</summary>
        BIZLETTER = 46,
        /// <summary>BIZLETTERBINDING</summary>
        BIZLETTERBINDING = 392,
        /// <summary>BIZLETTERCONDITION</summary>
        BIZLETTERCONDITION = 393,
        /// <summary>BIZSEQUENCE</summary>
        BIZSEQUENCE = 239,
        /// <summary>BIZSEQUENCEVALUE</summary>
        BIZSEQUENCEVALUE = 240,
        /// <summary>CASEPATH</summary>
        CASEPATH = 205,
        /// <summary>CASESTATE</summary>
        CASESTATE = 23,
        /// <summary>CASESTATELOG</summary>
        CASESTATELOG = 102,
        /// <summary>CATEGORY</summary>
        CATEGORY = 48,
        /// <summary>CLASSTYPE</summary>
        CLASSTYPE = 274,
        /// <summary>COMPONENTLIBRARY</summary>
        COMPONENTLIBRARY = 145,
        /// <summary>CURRENTASSIGNEE</summary>
        CURRENTASSIGNEE = 76,
        /// <summary>CUSTOMIZEDRESULT</summary>
        CUSTOMIZEDRESULT = 163,
        /// <summary>CUSTOMIZEDRESULTCOLUMN</summary>
        CUSTOMIZEDRESULTCOLUMN = 164,
        /// <summary>CUSTOMJOB</summary>
        CUSTOMJOB = 222,
        /// <summary>CUSTOMJOBDATA</summary>
        CUSTOMJOBDATA = 223,
        /// <summary>CUSTOMJOBLOG</summary>
        CUSTOMJOBLOG = 226,
        /// <summary>CUSTOMJOBRUNNING</summary>
        CUSTOMJOBRUNNING = 361,
        /// <summary>CUSTOMJOBSCHEDULE</summary>
        CUSTOMJOBSCHEDULE = 225,
        /// <summary>CUSTOMJOBSTEP</summary>
        CUSTOMJOBSTEP = 224,
        /// <summary>DWDIMENSION</summary>
        DWDIMENSION = 355,
        /// <summary>DWDIMENSIONCONTEXT</summary>
        DWDIMENSIONCONTEXT = 356,
        /// <summary>DWEVALUATIONTYPE</summary>
        DWEVALUATIONTYPE = 276,
        /// <summary>DWKPI</summary>
        DWKPI = 294,
        /// <summary>DWKPICONTEXT</summary>
        DWKPICONTEXT = 295,
        /// <summary>DWMEASURE</summary>
        DWMEASURE = 275,
        /// <summary>DWMEASUREQUALIFIER</summary>
        DWMEASUREQUALIFIER = 278,
        /// <summary>DWREPORT</summary>
        DWREPORT = 277,
        /// <summary>DWREPORTMEASURE</summary>
        DWREPORTMEASURE = 373,
        /// <summary>DWREPORTTAB</summary>
        DWREPORTTAB = 374,
        /// <summary>DWTABSLICER</summary>
        DWTABSLICER = 375,
        /// <summary>DWUSERSEMAPHORE</summary>
        DWUSERSEMAPHORE = 329,
        /// <summary>ENTITY</summary>
        ENTITY = 50,
        /// <summary>ENTITYBIZKEY</summary>
        ENTITYBIZKEY = 339,
        /// <summary>ENTITYEX</summary>
        ENTITYEX = 137,
        /// <summary>ENTITYKEY</summary>
        ENTITYKEY = 131,
        /// <summary>ENTITYLOG</summary>
        ENTITYLOG = 103,
        /// <summary>ENTITYSCHEMA</summary>
        ENTITYSCHEMA = 249,
        /// <summary>ENTITYSCHEMAXSL</summary>
        ENTITYSCHEMAXSL = 250,
        /// <summary>ENTLOGOPTYPE</summary>
        ENTLOGOPTYPE = 24,
        /// <summary>ENVIRONMENTTYPE</summary>
        ENVIRONMENTTYPE = 139,
        /// <summary>ERDIAGRAM</summary>
        ERDIAGRAM = 146,
        /// <summary>EXCEPTIONTRANSITION</summary>
        EXCEPTIONTRANSITION = 246,
        /// <summary>FACT</summary>
        FACT = 51,
        /// <summary>FACTLOG</summary>
        FACTLOG = 332,
        /// <summary>FACTLOGOPTYPE</summary>
        FACTLOGOPTYPE = 331,
        /// <summary>FACTRELATIONTYPE</summary>
        FACTRELATIONTYPE = 25,
        /// <summary>FORM</summary>
        FORM = 52,
        /// <summary>FORMCLASS</summary>
        FORMCLASS = 147,
        /// <summary>FORMMD</summary>
        FORMMD = 388,
        /// <summary>FORMTYPE</summary>
        FORMTYPE = 265,
        /// <summary>FUNCTIONALAREA</summary>
        FUNCTIONALAREA = 53,
        /// <summary>FUNCTIONALAREAPOSITION</summary>
        FUNCTIONALAREAPOSITION = 5,
        /// <summary>GLOBALSETTINGS</summary>
        GLOBALSETTINGS = 54,
        /// <summary>GRCOUNTER</summary>
        GRCOUNTER = 461,
        /// <summary>GRCUSTOMPHASE</summary>
        GRCUSTOMPHASE = 415,
        /// <summary>GRDATE_OFFSET_TYPE</summary>
        GRDATE_OFFSET_TYPE = 413,
        /// <summary>GRDIMENSION</summary>
        GRDIMENSION = 401,
        /// <summary>GRPHASEINSTANCE</summary>
        GRPHASEINSTANCE = 416,
        /// <summary>GRREPORTSET</summary>
        GRREPORTSET = 412,
        /// <summary>GRUSERDIMENSION</summary>
        GRUSERDIMENSION = 447,
        /// <summary>GRUSERQUERY</summary>
        GRUSERQUERY = 414,
        /// <summary>HOLIDAYSCHEMA</summary>
        HOLIDAYSCHEMA = 55,
        /// <summary>HOLIDAYSCHEMALOCATION</summary>
        HOLIDAYSCHEMALOCATION = 56,
        /// <summary>HOLIDAYSET</summary>
        HOLIDAYSET = 57,
        /// <summary>JOB</summary>
        JOB = 77,
        /// <summary>JOBLOG</summary>
        JOBLOG = 155,
        /// <summary>JOBRUNNING</summary>
        JOBRUNNING = 360,
        /// <summary>JOBSCHEDULE</summary>
        JOBSCHEDULE = 78,
        /// <summary>JOBSCHFREQUENCY</summary>
        JOBSCHFREQUENCY = 26,
        /// <summary>JOBSTEP</summary>
        JOBSTEP = 79,
        /// <summary>JOBTYPE</summary>
        JOBTYPE = 140,
        /// <summary>LGENTITYDATA</summary>
        LGENTITYDATA = 379,
        /// <summary>LGENTITYMETADATA</summary>
        LGENTITYMETADATA = 380,
        /// <summary>LGLANGUAGE</summary>
        LGLANGUAGE = 381,
        /// <summary>LGMDDATA</summary>
        LGMDDATA = 382,
        /// <summary>LGMETADATA</summary>
        LGMETADATA = 383,
        /// <summary>LGRESOURCE</summary>
        LGRESOURCE = 384,
        /// <summary>LGRESOURCEDATA</summary>
        LGRESOURCEDATA = 385,
        /// <summary>LOCATION</summary>
        LOCATION = 58,
        /// <summary>MULTIINSTANCEEXITMODE</summary>
        MULTIINSTANCEEXITMODE = 27,
        /// <summary>ONENDSTEP</summary>
        ONENDSTEP = 28,
        /// <summary>ORG</summary>
        ORG = 60,
        /// <summary>ORGPOSITION</summary>
        ORGPOSITION = 61,
        /// <summary>PHASE</summary>
        PHASE = 6,
        /// <summary>PHASETYPE</summary>
        PHASETYPE = 29,
        /// <summary>PROVIDER</summary>
        PROVIDER = 349,
        /// <summary>QUERYFORM</summary>
        QUERYFORM = 62,
        /// <summary>RADICATIONNUMBER</summary>
        RADICATIONNUMBER = 241,
        /// <summary>REASSIGNLOG</summary>
        REASSIGNLOG = 156,
        /// <summary>RENDER</summary>
        RENDER = 63,
        /// <summary>RENDERACTION</summary>
        RENDERACTION = 148,
        /// <summary>RENDERACTIONTARGET</summary>
        RENDERACTIONTARGET = 149,
        /// <summary>RENDERBEHAVIOUR</summary>
        RENDERBEHAVIOUR = 150,
        /// <summary>RENDEREX</summary>
        RENDEREX = 64,
        /// <summary>RENDERGROUP</summary>
        RENDERGROUP = 65,
        /// <summary>RENDERTAB</summary>
        RENDERTAB = 66,
        /// <summary>RENDERTYPE</summary>
        RENDERTYPE = 30,
        /// <summary>RENDERVALIDATION</summary>
        RENDERVALIDATION = 151,
        /// <summary>ROLE</summary>
        ROLE = 67,
        /// <summary>ROLLBACKSTACK</summary>
        ROLLBACKSTACK = 130,
        /// <summary>RULECLASS</summary>
        RULECLASS = 152,
        /// <summary>RULEDATATYPE</summary>
        RULEDATATYPE = 133,
        /// <summary>RULEFAMILY</summary>
        RULEFAMILY = 68,
        /// <summary>RULELOG</summary>
        RULELOG = 104,
        /// <summary>RULEOPERATOR</summary>
        RULEOPERATOR = 141,
        /// <summary>RULEPARAM</summary>
        RULEPARAM = 134,
        /// <summary>RULETYPE</summary>
        RULETYPE = 132,
        /// <summary>SCHEDRUNNINGSTATE</summary>
        SCHEDRUNNINGSTATE = 363,
        /// <summary>SCHTYPE</summary>
        SCHTYPE = 31,
        /// <summary>SECUENTIALASSIG</summary>
        SECUENTIALASSIG = 337,
        /// <summary>SKILL</summary>
        SKILL = 69,
        /// <summary>SPLITEXITCOUNTER</summary>
        SPLITEXITCOUNTER = 80,
        /// <summary>STOREDQUERY</summary>
        STOREDQUERY = 81,
        /// <summary>STOREDQUERYGROUP</summary>
        STOREDQUERYGROUP = 305,
        /// <summary>STOREDQUERYUSER</summary>
        STOREDQUERYUSER = 304,
        /// <summary>STOREDQUERYVALUE</summary>
        STOREDQUERYVALUE = 82,
        /// <summary>SUBPROCMAPPING</summary>
        SUBPROCMAPPING = 7,
        /// <summary>SUBPROCMAPPINGTYPE</summary>
        SUBPROCMAPPINGTYPE = 32,
        /// <summary>SUBPROCMULTIINSTCOUNT</summary>
        SUBPROCMULTIINSTCOUNT = 128,
        /// <summary>SUBPROCTYPE</summary>
        SUBPROCTYPE = 33,
        /// <summary>TASK</summary>
        TASK = 8,
        /// <summary>TASKEVENT</summary>
        TASKEVENT = 9,
        /// <summary>TASKEVENTTYPE</summary>
        TASKEVENTTYPE = 34,
        /// <summary>TASKPRECONDITION</summary>
        TASKPRECONDITION = 248,
        /// <summary>TASKSUBTYPE</summary>
        TASKSUBTYPE = 352,
        /// <summary>TASKTYPE</summary>
        TASKTYPE = 35,
        /// <summary>TRANSITION</summary>
        TRANSITION = 10,
        /// <summary>TRANSITIONCONDITION</summary>
        TRANSITIONCONDITION = 11,
        /// <summary>TRANSITIONDIAGRAM</summary>
        TRANSITIONDIAGRAM = 12,
        /// <summary>TRANSITIONLOG</summary>
        TRANSITIONLOG = 105,
        /// <summary>TRANSITIONTYPE</summary>
        TRANSITIONTYPE = 247,
        /// <summary>USERASSIGNCOUNT</summary>
        USERASSIGNCOUNT = 157,
        /// <summary>USERAUTH</summary>
        USERAUTH = 237,
        /// <summary>USERAUTHHISTORY</summary>
        USERAUTHHISTORY = 387,
        /// <summary>USERCACHE</summary>
        USERCACHE = 83,
        /// <summary>USERFIELD</summary>
        USERFIELD = 206,
        /// <summary>USERFIELDATTRIBUTETYPE</summary>
        USERFIELDATTRIBUTETYPE = 215,
        /// <summary>USERFIELDPARAMETERS</summary>
        USERFIELDPARAMETERS = 218,
        /// <summary>USERORG</summary>
        USERORG = 357,
        /// <summary>USERPENDINGREQUEST</summary>
        USERPENDINGREQUEST = 238,
        /// <summary>USERPOSITION</summary>
        USERPOSITION = 154,
        /// <summary>USERPROPERTY</summary>
        USERPROPERTY = 153,
        /// <summary>USERPROPERTYTYPE</summary>
        USERPROPERTYTYPE = 142,
        /// <summary>USERROLE</summary>
        USERROLE = 85,
        /// <summary>USERSKILL</summary>
        USERSKILL = 86,
        /// <summary>WEEKDAY</summary>
        WEEKDAY = 36,
        /// <summary>WFACCESSTYPE</summary>
        WFACCESSTYPE = 37,
        /// <summary>WFCASE</summary>
        WFCASE = 89,
        /// <summary>WFCASEABORTREASON</summary>
        WFCASEABORTREASON = 127,
        /// <summary>WFCASECL</summary>
        WFCASECL = 90,
        /// <summary>WFCASEUSER</summary>
        WFCASEUSER = 228,
        /// <summary>WFCLASS</summary>
        WFCLASS = 70,
        /// <summary>WFCONFIG</summary>
        WFCONFIG = 72,
        /// <summary>WFESCHEDULEDJOBS</summary>
        WFESCHEDULEDJOBS = 221,
        /// <summary>WFESCHEDULEDRANGE</summary>
        WFESCHEDULEDRANGE = 219,
        /// <summary>WFESCHEDULEDTIMERANGE</summary>
        WFESCHEDULEDTIMERANGE = 220,
        /// <summary>WFUSER</summary>
        WFUSER = 91,
        /// <summary>WISTATELOG</summary>
        WISTATELOG = 106,
        /// <summary>WORKFLOW</summary>
        WORKFLOW = 13,
        /// <summary>WORKFLOWDEFINITION</summary>
        WORKFLOWDEFINITION = 14,
        /// <summary>WORKFLOWDEPENDENCY</summary>
        WORKFLOWDEPENDENCY = 125,
        /// <summary>WORKINGTIMEDATA</summary>
        WORKINGTIMEDATA = 92,
        /// <summary>WORKINGTIMESCHEMA</summary>
        WORKINGTIMESCHEMA = 74,
        /// <summary>WORKINGTIMEUSERDATA</summary>
        WORKINGTIMEUSERDATA = 330,
        /// <summary>WORKITEM</summary>
        WORKITEM = 93,
        /// <summary>WORKITEMCL</summary>
        WORKITEMCL = 94,
        /// <summary>WORKITEMSTACK</summary>
        WORKITEMSTACK = 95,
        /// <summary>WORKITEMSTATE</summary>
        WORKITEMSTATE = 39,
        /// <summary>WORKLISTPROCTYPE</summary>
        WORKLISTPROCTYPE = 40,
        /// <summary>SEARCHFORM</summary>
        SEARCHFORM = 1000,

    }
}
