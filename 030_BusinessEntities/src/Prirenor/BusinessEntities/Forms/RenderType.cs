namespace Prirenor.BusinessEntities.Forms
{
    /// <summary>
    /// Render kind of a form control, grid column or container. These numbers are stored, so never
    /// change an existing member's value. Some members share a value, and ToString or parsing
    /// returns only one of those names.
    /// </summary>
    public enum RenderType
    {

        /// <summary>
        /// It defines a control of type none.
        /// </summary>
        None = 0,

        /// <summary>
        /// It defines a control of type Text.
        /// </summary>
        Text = 1,

        /// <summary>
        /// It defines a control of type Text EX.
        /// </summary>
        TextEx = 2,

        /// <summary>
        /// It defines a control of type Combo.
        /// </summary>
        Combo = 3,

        /// <summary>
        /// It defines a control of type Radio.
        /// </summary>
        Radio = 4,

        /// <summary>
        /// It defines a control of type Check.
        /// </summary>
        Check = 5,

        /// <summary>
        /// It defines a control of type Date.
        /// </summary>
        Date = 6,

        /// <summary>
        /// It defines a control of type Hidden.
        /// </summary>
        Hidden = 7,

        /// <summary>
        /// It defines a control of type Numeric.
        /// </summary>
        Numeric = 8,

        /// <summary>
        /// It defines a control of type Money.
        /// </summary>
        Money = 9,

        /// <summary>
        /// It defines a control of type YesNo.
        /// </summary>
        YesNo = 10,

        /// <summary>
        /// It defines a control of type Combo Input.
        /// </summary>
        ComboInput = 11,

        /// <summary>
        /// It defines a control of type Upload.
        /// </summary>
        Upload = 12,

        /// <summary>
        /// It defines a control of type DateTime.
        /// </summary>
        DateTime = 13,

        /// <summary>
        /// It defines a control of type Link.
        /// </summary>
        Link = 14,

        /// <summary>
        /// It defines a control of type Letter.
        /// </summary>
        Letter = 15,

        /// <summary>
        /// It defines a control of type Combo Favorites.
        /// </summary>
        ComboFavorites = 16,

        /// <summary>
        /// It defines a control of type Combo Dynamic
        /// </summary>
        ComboDynamic = 17,

        /// <summary>
        /// It defines a control of type Form
        /// </summary>
        Form = 18,

        /// <summary>
        /// It defines a control of type Settings Search Box
        /// </summary>
        JoinSearchField = 19,

        /// <summary>
        /// It defines a control of type Settings Search Number
        /// </summary>
        JoinSearchNumber = 20,

        /// <summary>
        /// It defines a control of type Label
        /// </summary>
        Label = 21,

        /// <summary>
        /// It defines a control of type Settings Search Dialog Box
        /// </summary>
        JoinSearchDialog = 22,

        /// <summary>
        /// It defines a control of type Settings Join Grid
        /// </summary>
        JoinGrid = 23,

        /// <summary>
        /// Idenfies the internal field
        /// </summary>
        InternalField = 24,

        /// <summary>
        /// It defines a control of type Settings Button.
        /// </summary>
        Button = 25,

        /// <summary>
        /// It defines a control of type Settings Search List.
        /// </summary>
        SearchList = 26,

        /// <summary>
        /// It defines a control of type Association.
        /// </summary>
        Association = 27,

        /// <summary>
        /// It defines a attribute of type Tab Container.
        /// </summary>
        TabContainer = 28,

        /// <summary>
        /// It defines a attribute of type Tab Panel.
        /// </summary>
        TabPanel = 29,

        /// <summary>
        /// It defines a attribute of type Group.
        /// </summary>
        Group = 30,

        /// <summary>
        /// It defines a attribute of type Horizontal Container.
        /// </summary>
        HorizontalContainer = 31,

        /// <summary>
        /// It defines a attribute of type List.
        /// </summary>
        List = 32,
        
        /// <summary>
        /// It defines a column of type Text.
        /// </summary>
        ColumnText = 33,
       
        /// <summary>
        /// It defines a column of type Hidden.
        /// </summary>
        ColumnHidden = 34,
       
        /// <summary>
        /// It defines a column of type Number.
        /// </summary>
        ColumnNumber = 35,
       
        /// <summary>
        /// It defines a column of type Date.
        /// </summary>
        ColumnDate = 36,
        
        /// <summary>
        /// It defines a column of type Boolean.
        /// </summary>
        ColumnBoolean = 37,

        /// <summary>
        /// It defines a column of type Combo.
        /// </summary>
        ColumnCombo = 38,

        /// <summary>
        /// It defines a attribute of type Search.
        /// </summary>
        Search = 39,
        
        /// <summary>
        /// It defines a attribute of type Search Text.
        /// </summary>
        SearchText = 40,
       
        /// <summary>
        /// It defines a attribute of type Search Number.
        /// </summary>
        SearchNumber = 41,
        
        /// <summary>
        /// It defines a attribute of type Search Date.
        /// </summary>
        SearchDate = 42,
        
        /// <summary>
        /// It defines a attribute of type Search Boolean.
        /// </summary>
        SearchBoolean = 43,

        /// <summary>
        /// It defines a attribute of type Search Combo.
        /// </summary>
        SearchCombo = 44,

        /// <summary>
        /// It defines a attribute of type Search Money.
        /// </summary>
        SearchMoney = 45,

        /// <summary>
        /// It defines a attribute of type Search Suggest.
        /// </summary>
        SearchSuggest = 46,
        
        /// <summary>
        /// Render column date time
        /// </summary>
        ColumnDateTime = 47,

        /// <summary>
        /// It defines a column of type upload
        /// </summary>
        ColumnUpload = 48,

        /// <summary>
        /// It defines a search label type
        /// </summary>
        SearchLabel = 49,

        /// <summary>
        /// It defines a column of type Radio.
        /// </summary>
        ColumnRadio = 50,

        /// <summary>
        /// It defines a column of type Link.
        /// </summary>
        ColumnLink = 51,

        /// <summary>
        /// It defines a control of type form link.
        /// </summary>
        FormLink = 52,

        /// <summary>
        /// It defines a column of type form link.
        /// </summary>
        ColumnFormLink = 53,

        /// <summary>
        /// Defines the UserField render type
        /// </summary>
        UserField = 54,

        /// <summary>
        /// Defines the ColumUserField render type
        /// </summary>
        ColumnUserField = 55,


        /// <summary>
        /// Container that holds other controls.
        /// </summary>
        Panel = 57,

        /// <summary>
        /// Defines the ColumnResultBoolean render type
        /// </summary>
        ColumnResultBoolean = 58,

        /// <summary>
        /// Result columns 58 to 62 cover the data kinds boolean, date, number, money and text, in
        /// that order.
        /// </summary>
        ColumnResultDate = 59,

        ColumnResultNumber = 60,

        ColumnResultMoney = 61,

        ColumnResultText = 62,


        /// <summary>
        /// Column kinds 63 to 73 mirror the control kinds of the same name, for use inside a grid.
        /// </summary>
        ColumnMoney = 63,

        ColumnButton = 64,

        ColumnLabel = 65,

        ColumnList = 66,

        ColumnSearch = 67,

        ColumnSuggest = 68,

        ColumnDocument = 69,

        ColumnUploadECM = 70,
        ColumnImage = 71,
        ColumnLetter = 72,
        ColumnReadOnly = 73,

        /// <summary>
        /// Defines the combo selected render type
        /// </summary>
        ComboSelected = 74,


        /// <summary>
        /// Defines the UserPassword render type
        /// </summary>
        UserPassword = 75,

        /// <summary>
        /// Defines the ColumnSearchList render type
        /// </summary>
        ColumnSearchList = 76,

        /// <summary>
        /// Defines the MultiSelect render type
        /// </summary>
        MultiSelect = 77,


        /// <summary>
        /// It defines a control of type Image.
        /// </summary>
        Image = 100,

        /// <summary>
        /// Values from 100 up sit outside the 0 to 77 block of basic web controls.
        /// </summary>
        Fileprint = 104,

        ContentPanel = 105,

        /// <summary>
        /// Alias of Upload. Both names hold 12, so a stored 12 reads back under only one of them.
        /// </summary>
        UploadAttribute = 12,
        
        /// <summary>
        /// Alias of Letter, sharing the value 15.
        /// </summary>
        LetterAttribute = 15,

        /// <summary>
        /// Alias of Image, sharing the value 100.
        /// </summary>
        PictureAttribute = 100,

        AlbumAttribute = 101,

        Document = 102,

        UploadECM = 103,

        Geolocation = 106,

        //Adds support for Collection Navigator component
        CollectionNavigator = 107,

        ReadOnly = 108,


        /// <summary>
        /// Get form button.
        /// </summary>
        FormButton = 200,

        //Types for offline projects
        offlineboolean = 300,
        /// <summary>
        /// Offline kinds take 300 to 337. Keep new offline members inside this block so range
        /// checks on the number still hold.
        /// </summary>
        offlinecombo = 301,
        offlinedate = 302,
        offlinegeolocation = 303,
        offlineimage = 304,
        offlinemoney = 305,
        offlinenumber = 306,
        offlineradio = 307,
        offlinetext = 308,
        offlineform = 309,
        offlinelabel = 310,
        offlinegroup = 311,
        offlinesuggest = 312,
        offlinegrid = 313,
        offlinetab = 314,
        offlinetabitem = 315,
        offlinehidden = 316,
        offlinelist = 317,
        offlinecontentpanel = 318,
        offlineupload = 319,
        offlinecolumnboolean = 320,
        offlinecolumndate = 321,
        offlinecolumnimage = 322,
        offlinecolumnmoney = 323,
        offlinecolumnnumber = 324,
        offlinecolumnradio = 325,
        offlinecolumnsuggest = 326,
        offlinecolumntext = 327,
        offlinecolumncombo = 328,
        offlinecolumnupload = 329,
        offlinecolumnhidden = 330,
        offlinecolumnlist = 331,
        offlinebutton = 332,
        offlinemultiselect = 333,
        offlineformbutton = 334,
        offlinesection = 335,
        offlinesignature = 336,
        offlinereadonly = 337,

        /// <summary>
        /// Query control render types 
        /// </summary>
        QueryApplication = 400,
        /// <summary>
        /// Query kinds run in sequence from 400 to 436.
        /// </summary>
        QueryBoolean = 401,
        QueryCaseCreationDate = 402,
        QueryCaseCreator = 403,
        QueryCaseId = 404,
        QueryCaseNumber = 405,
        QueryCaseSolutionDate = 406,
        QueryCaseState = 407,
        QueryCombo = 408,
        QueryCreatorFullName = 409,
        QueryCreatorPosition = 410,
        QueryCreatorUserName = 411,
        QueryDate = 412,
        QueryForm = 413,
        QueryLabel = 414,
        QueryList = 415,
        QueryMoney = 416,
        QueryNestedForm = 417,
        QueryNumber = 418,
        QueryPreviousUserFullName = 419,
        QueryPreviousUserPosition = 420,
        QueryPreviousUserUserName = 421,
        QueryProcess = 422,
        QueryRadio = 423,
        QuerySearch = 424,
        QuerySuggest = 425,
        QueryTaskCurrentTask = 426,
        QueryTaskEntryDate = 427,
        QueryTaskExpiryDate = 428,
        QueryTaskPreviousTask = 429,
        QueryTaskState = 430,
        QueryText = 431,
        QueryUserCurrentUser = 432,
        QueryUserFullName = 433,
        QueryUserPosition = 434,
        QueryUserPreviousUser = 435,
        QueryUserUserName = 436,

        QueryCascadingCombo = 437,

        QueryMultiSelect = 486,

        booleandisabled = 351,

        // 437 is QueryCascadingCombo's, a combo to 031's RenderProcessor.
        Usertext = 780,
        Userboolean = 438,
        Usercombo = 439,
        Userpassword = 440,


        /// <summary>
        /// The function
        /// </summary>
        GetUser = 441,

        /// <summary>
        /// Query hidden
        /// </summary>
        QueryHidden = 442,

        /// <summary>
        /// Stakeholder control
        /// </summary>
        Stakeholder = 443,

        /// <summary>
        /// Layout render type
        /// </summary>
        layout = 444,
        /// <summary>
        /// Layout kinds take 444 to 454, with layoutUpload at 459.
        /// </summary>
        layoutText = 445,
        layoutLabel = 446,
        layoutImage = 447,
        layoutLink = 448,
        layoutplaceholder = 449,
        template = 450,
        layoutDateTime = 451,
        layoutMoney = 452,
        layoutNumber = 453,
        layoutBoolean = 454,

        /// <summary>
        /// React render types (-170 previous value for the current id)
        /// </summary> 
        actionLauncher = 455,
        entitytemplate = 456,
        polymorphicLauncher = 457,
        activitychecklist = 458,
        layoutUpload = 459,

        /// <summary>
        /// Ad hoc kinds take 460 to 481. Later ad hoc members sit at 631 and 638 to 640, past the
        /// tablet block.
        /// </summary>
        adhocform = 460,
        adhoctext = 461,
        adhoclabel = 462,
        adhocgroup = 463,
        adhoctab = 464,
        adhoccontentpanel = 465,
        adhocboolean = 466,
        adhocmoney = 467,
        adhocnumeric = 468,
        adhocdate = 469,
        adhoctabitem = 470,
        adhoccombo = 471,
        adhocsuggest = 472,
        adhoccolumntext = 473,
        adhocgrid = 474,
        adhoccolumnboolean = 475,
        adhoccolumnmoney = 476,
        adhoccolumnnumeric = 477,
        adhoccolumndate = 478,
        adhoccolumncombo = 479,
        adhocupload = 480,
        adhocimage = 481,
        adhocsection = 631,
        adhocformbutton = 638,
        adhoclink = 639,
        adhoccolumnlink = 640,

        /// <summary>
        /// Smartphone render types (-500 previous value for the current id)
        /// </summary> 
        smarttext = 482,
        /// <summary>
        /// Smartphone kinds take 482 to 554, with later members at 632, 636 and 639.
        /// </summary>
        smartphoneactionlauncher = 483,
        smartphoneassociation = 484,
        smartphoneboolean = 485,
        smartphonebutton = 486,
        smartphonecascadingcombo = 487,
        smartphonecolumnboolean = 488,
        smartphonecolumnbutton = 489,
        smartphonecolumncombo = 490,
        smartphonecolumndate = 491,
        smartphonecolumndocument = 492,
        smartphonecolumnformlink = 493,
        smartphonecolumnhidden = 494,
        smartphonecolumnimage = 495,
        smartphonecolumnlabel = 496,
        smartphonecolumnletter = 497,
        smartphonecolumnlink = 498,
        smartphonecolumnlist = 499,
        smartphonecolumnmoney = 500,
        smartphonecolumnnumber = 501,
        smartphonecolumnradio = 502,
        smartphonecolumnreadonlyvalue = 503,
        smartphonecolumnresultboolean = 504,
        smartphonecolumnresultdate = 505,
        smartphonecolumnresultmoney = 506,
        smartphonecolumnresultnumber = 507,
        smartphonecolumnresulttext = 508,
        smartphonecolumnsearch = 509,
        smartphonecolumnsearchlist = 510,
        smartphonecolumnsuggest = 511,
        smartphonecolumntext = 512,
        smartphonecolumnupload = 513,
        smartphonecolumnuploadecm = 514,
        smartphonecombo = 515,
        smartphonecontentpanel = 516,
        smartphonedate = 517,
        smartphonedocument = 518,
        smartphoneentitytemplate = 519,
        smartphonefileprint = 520,
        smartphoneform = 521,
        smartphoneformlink = 522,
        smartphonegeolocation = 523,
        smartphonegrid = 524,
        smartphonegroup = 525,
        smartphonehidden = 526,
        smartphonehorizontal = 527,
        smartphoneimage = 528,
        smartphonelabel = 529,
        smartphonelink = 530,
        smartphonelist = 531,
        smartphonemoney = 532,
        smartphonemultiselect = 533,
        smartphonenumber = 534,
        smartphonepanel = 535,
        smartphonepolymorphiclauncher = 536,
        smartphoneradio = 537,
        smartphonesearch = 538,
        smartphonesearchboolean = 539,
        smartphonesearchcombo = 540,
        smartphonesearchdate = 541,
        smartphonesearchform = 542,
        smartphonesearchlabel = 543,
        smartphonesearchlist = 544,
        smartphonesearchmoney = 545,
        smartphonesearchnumber = 546,
        smartphonesearchsuggest = 547,
        smartphonesearchtext = 548,
        smartphonesuggest = 549,
        smartphonetab = 550,
        smartphonetabitem = 551,
        smartphonetext = 552,
        smartphoneupload = 553,
        smartphoneuploadecm = 554,
        smartphonesection = 632,
        smartphonereadonly = 639,

        /// <summary>
        /// Tablet render types (-650 previous value for the current id, React current)
        /// </summary> 
        tabletactionlauncher = 555,
        /// <summary>
        /// Tablet kinds take 555 to 628, with later members at 633, 635 and 640.
        /// </summary>
        tabletassociation = 556,
        tabletboolean = 557,
        tabletbutton = 558,
        tabletcascadingcombo = 559,
        tabletcolumnboolean = 560,
        tabletcolumnbutton = 561,
        tabletcolumncombo = 562,
        tabletcolumndatetime = 563,
        tabletcolumndocument = 564,
        tabletcolumnformlink = 565,
        tabletcolumnhidden = 566,
        tabletcolumnimage = 567,
        tabletcolumnlabel = 568,
        tabletcolumnletter = 569,
        tabletcolumnlink = 570,
        tabletcolumnlist = 571,
        tabletcolumnmoney = 572,
        tabletcolumnnumber = 573,
        tabletcolumnradio = 574,
        tabletcolumnreadonlyvalue = 575,
        tabletcolumnresultboolean = 576,
        tabletcolumnresultdate = 577,
        tabletcolumnresultmoney = 578,
        tabletcolumnresultnumber = 579,
        tabletcolumnresulttext = 580,
        tabletcolumnsearch = 581,
        tabletcolumnsearchlist = 582,
        tabletcolumnsuggest = 583,
        tabletcolumntext = 584,
        tabletcolumnupload = 585,
        tabletcolumnuploadecm = 586,
        tabletcombo = 587,
        tabletcontentpanel = 588,
        tabletdate = 589,
        tabletdocument = 590,
        tableteactionlauncher = 591,
        tabletentitytemplate = 592,
        tabletfileprint = 593,
        tabletform = 594,
        tabletformlink = 595,
        tabletgeolocation = 596,
        tabletgrid = 597,
        tabletgroup = 598,
        tablethidden = 599,
        tablethorizontal = 600,
        tabletimage = 601,
        tabletlabel = 602,
        tabletlink = 603,
        tabletlist = 604,
        tabletmoney = 605,
        tabletmultiselect = 606,
        tabletnumber = 607,
        tabletorm = 608,
        tabletpanel = 609,
        tabletpolymorphiclauncher = 610,
        tabletradio = 611,
        tabletsearch = 612,
        tabletsearchboolean = 613,
        tabletsearchcombo = 614,
        tabletsearchdate = 615,
        tabletsearchform = 616,
        tabletsearchlabel = 617,
        tabletsearchlist = 618,
        tabletsearchmoney = 619,
        tabletsearchnumber = 620,
        tabletsearchsuggest = 621,
        tabletsearchtext = 622,
        tabletsuggest = 623,
        tablettab = 624,
        tablettabitem = 625,
        tablettext = 626,
        tabletupload = 627,
        tabletuploadecm = 628,
        tabletsection = 633,
        tabletreadonly = 640,

        /// <summary>
        /// Lowercase multiselect (629) is a different member from MultiSelect (77). Enum.Parse with
        /// ignoreCase set can match only one of the two.
        /// </summary>
        multiselect = 629,

        /// <summary>
        /// It defines a attribute of type Section.
        /// </summary>
        section = 630,

        /// <summary>
        /// Signature kinds for web, tablet and smartphone take 634, 635 and 636.
        /// </summary>
        signature = 634,
        tabletsignature = 635,
        smartphonesignature = 636,

        // Older render-type names the entity manager uses.
        eMail = 700,
        MULTILINE_FILE_UPLOAD = 701,
        ImageCtl = 702,
        ImageCtlPlus = 703,
        IMAGE = 704,
        // Render-type names the jQuery render (031) uses.
        GRID = 710,
        Required = 711,
        WEBPAGE = 712,
        QuickActions = 713,
        GridColumn = 714,
        ACCORDION = 715,
        TABS = 716,
        TABLE = 717,
        cdvAttachDocument = 718,
        XVTABLEGRID = 719,
        WEBPAGE_TABLET = 720,
        TextBox = 721,
        TAB = 722,
        TABLEGRID = 723,
        TABITEM = 724,
        SWITCH = 725,
        SMART = 726,
        RULEDESIGNER = 727,
        RENDERFORM = 728,
        RADIATORLIST = 729,
        Phone = 730,
        OPENLIST = 731,
        NAVIGATION_HOMEMENU_TABLET = 732,
        NAVIGATION_HOMEMENU = 733,
        MULTI_COLUMN_COMBO = 734,
        MULTIRELATION = 735,
        MATRIX = 736,
        LINKPARAMSCONTAINER = 737,
        Join = 738,
        INFINITESCROLLGRID = 739,
        ICON = 740,
        Html = 741,
        HORIZONTAL = 742,
        GROUPBOX = 743,
        GRID_TABLET = 744,
        GRID_SMARTPHONE = 745,
        GRIDPLACEHOLDER = 746,
        GRIDEDITTEMPLATERENDER = 747,
        FileUpload = 748,
        FIELDSET_TABLET = 749,
        FIELDSET = 750,
        DialogBox = 751,
        Dependent = 752,
        DatePicker = 753,
        DATAGRID = 754,
        ContextPanel = 755,
        Columncompletion = 756,
        CheckDatePicker = 757,
        CONTAINER = 758,
        COMBO_STATIC = 759,
        CHECKBOX = 760,
        AUTOSUGGESTGRID = 761,
        ACCORDIONITEM = 762,
        // Named by the legacy forms renderer (049).
        CUSTOM = 763,
        Design = 764,
        EXCEL = 765,
        LookupRenderType = 766,
        RenderModal = 767,
        SimpleListSelector = 768,
        RENDER_DFIELD = 769,
        RENDER_LINWK = 770,
        RENDER_LIFOR = 771,
        RENDER_LIFUL = 772,
        TableMetadata = 773,
        // Named by the work portal's query and print pages (042).
        CheckList = 774,
        TextUserList = 775,
        Subentity = 776,
        // Named by the entity update from Excel (072).
        RelationshipControlTable = 777,
        RelationShipControl = 778,
        // The web pages' search container 031's ControlFactory names, apart from
        // Search, the form's search field (a name parsed ignoring case gives Search)
        SEARCH = 779
    }
}
