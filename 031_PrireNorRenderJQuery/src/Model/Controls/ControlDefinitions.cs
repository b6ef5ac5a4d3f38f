using System;

namespace PrireNor.Render.JQuery.Model.Controls
{
    /// <summary>
    /// Class that represents a basic control 
    /// </summary>
    [Serializable]
    public class ControlDefinitions
    {

        //Properties Names
        /// <summary>
        /// Property name: DataType 
        /// </summary>
        public const String DATATYPE_PROPERTYNAME = "dataType";
        
        /// <summary>
        /// Property name: BUTTONACTION_PROPERTYNAME
        /// </summary>
        public const String BUTTONACTION_PROPERTYNAME = "action";

        /// <summary>
        /// Property name: BUTTONRESOURCENAME_PROPERTYNAME
        /// </summary>
        public const String BUTTONRESOURCENAME_PROPERTYNAME = "resourceName";
        
        /// <summary>
        /// Property name: BUTTONVALIDATIONS_PROPERTYNAME
        /// </summary>
        public const String BUTTONVALIDATIONS_PROPERTYNAME = "validate";

        /// <summary>
        /// Property name: BUTTONROUTING_PROPERTYNAME
        /// </summary>
        public const String BUTTONROUTING_PROPERTYNAME = "routing";

        /// <summary>
        /// Property name: BUTTONREFRESH_PROPERTYNAME
        /// </summary>
        public const String BUTTONREFRESH_PROPERTYNAME = "refresh";

        /// <summary>
        /// Property name: SUBMITDATA_PROPERTYNAME
        /// </summary>
        public const String SUBMITDATA_PROPERTYNAME = "submitData";

        /// <summary>
        /// Property name: BUTTONS_PROPERTYNAME
        /// </summary>
        public const String BUTTONS_PROPERTYNAME = "buttons";
        
        /// <summary>
        /// Property name: VALUE_PROPERTYNAME
        /// </summary>
        public const String VALUE_PROPERTYNAME = "value";

        /// <summary>
        /// Property name: SEARCHFORMFILTER_PROPERTYVALUE
        /// </summary>
        public const String SEARCHFORMFILTER_PROPERTYVALUE = "filter";

        /// <summary>
        /// Property name: IsVisible
        /// </summary>
        public const String VISIBLE_PROPERTYVALUE = "visible";

        /// <summary>
        /// Property name: ITEMIsEditable
        /// </summary>
        public const String EDITABLE_PROPERTYVALUE = "editable";

        /// <summary>
        /// Property name: XPath
        /// </summary>
        public const String XPATH_PROPERTYNAME = "xpath";
        
        /// <summary>
        /// Property name: xpathwithfilter
        /// </summary>
        public const String XPATHWITHFILTER_PROPERTYNAME = "xpathwithfilter";

        /// <summary>
        /// Property name: show time
        /// </summary>
        public const String SHOWTIME_PROPERTYNAME = "showTime";

        /// <summary>
        /// Property name: xpath context
        /// </summary>
        public const String XPATHCONTEXT_PROPERTYNAME = "xpathContext";

        /// <summary>
        /// Container xpath component (Only used for the next/back actions at the moment)
        /// </summary>
        public const String HIDDEN_CONTAINERXPATH = "containerxpath";

        /// <summary>
        /// Property name: displayName
        /// </summary>
        public const String DISPLAYNAME_PROPERTYNAME = "displayName";

        /// <summary>
        /// Property name: filter
        /// </summary>
        public const String FILTER_PROPERTYNAME = "filter";
               
        /// <summary>
        /// Property name: defaultValue
        /// </summary>
        public const String DEFAULTVALUE_PROPERTYNAME = "defaultValue";
              
        /// <summary>
        /// Property name: data
        /// </summary>
        public const String DATA_PROPERTYNAME = "data";

        /// <summary>
        /// Name of attribute that identifies the use validations action
        /// </summary>
        public const String ACTION_SAVE = "save";

        /// <summary> 
        /// Back action
        /// </summary>
        public const String ACTION_BACK = "back";

        /// <summary> 
        /// Next action
        /// </summary>
        public const String ACTION_NEXT = "next";

        /// <summary>
        /// Constant value to Use rolling back data action
        /// </summary>
        public const String ACTION_CANCEL = "rollback";

        /// <summary>
        /// These params are only used for calling actions through json. They're not properties.
        /// Not being properties, they're included in a different level of the json hierarchy (arguments).
        /// The reason for creating them is to standarize the javascript part and do not use specific 
        /// names when rendering. 
        /// ***Dont' add properties with these names***
        /// </summary>
        public const String HIDDEN_ACTION = "h_action";

        /// <summary>
        /// the xpath of the attribute/control that opened the descriptionform
        /// </summary>
        public const String HIDDEN_REQUESTEDCONTROL = "h_xpath";

        /// <summary>
        /// the property name of the attribute/control that opened the descriptionform
        /// </summary>
        public const String HIDDEN_PROPERTYNAME = "h_propertyName";

        /// <summary>
        /// the xpath of the attribute/control that opened the descriptionform
        /// </summary>
        public const String HIDDEN_REQUESTEDFORMDESCRIPTION = "h_requestedDescription";

        /// <summary>
        /// guid of the sumary form
        /// </summary>
        public const String HIDDEN_REQUESTEDSUMMARYFORM = "h_summaryForm";
        
        /// <summary>
        /// guid of the print form
        /// </summary>
        public const String HIDDEN_REQUESTEDPRINTFORM = "h_printForm";

        /// <summary>
        /// the xpath of the attribute/control that opened the descriptionform
        /// </summary>
        public const String HIDDEN_REQUESTEDFORM = "h_requestedform";

        /// <summary>
        /// the guid of the form requested
        /// </summary>
        public const String HIDDEN_IDREQUESTEDFORM = "h_idform";

        /// <summary>
        /// the guid of the render requested
        /// </summary>
        public const String HIDDEN_REQUESTEDRENDER = "h_idrender";

        /// <summary>
        /// guid of the column used in complex grid editions
        /// </summary>
        public const String HIDDEN_REQUESTEDGRIDCOLUMN = "h_guidcolumn";

        /// <summary>
        /// the guid of the rule being requested
        /// </summary>
        public const String HIDDEN_REQUESTEDRULE = "h_guidrule";

        /// <summary>
        /// the guid of the piepeline being requested
        /// </summary>
        public const String HIDDEN_REQUESTEDPIPELINE = "h_guidpipeline";

        /// <summary>
        /// the guid of the interface being requested
        /// </summary>
        public const String HIDDEN_REQUESTEDINTERFACE = "h_guidinterface";

        /// <summary>
        /// the guid of the interface being requested
        /// </summary>
        public const String HIDDEN_REQUESTEDSAP = "h_guidsap";

        /// <summary>
        /// the guid of the connector being requested
        /// </summary>
        public const String HIDDEN_REQUESTEDCONNECTOR = "h_guidconnector";

        /// <summary>
        /// the xpath context of the control being used
        /// </summary>
        public const String HIDDEN_XPATHCONTEXT = "h_xpathContext";

        /// <summary>
        /// the render control of the attribute that opened the description form
        /// </summary>
        public const String HIDDEN_RENDERCONTROL = "h_renderControl";

        /// <summary>
        /// the xpath of the current record being edited
        /// </summary>
        public const String HIDDEN_RECORDXPATH = "h_recordXPath";

        /// <summary>
        /// the guid of the current work item
        /// </summary>
        public const String HIDDEN_WORKITEMID = "h_idworkitem";

        /// <summary>
        /// the tag of the render
        /// </summary>
        public const String HIDDEN_TAG = "h_tag";

        /// <summary>
        /// the guid of the start of the current scope
        /// </summary>
        public const String HIDDEN_IDSTARTSCOPE = "h_idstartscope";

        /// <summary>
        /// additional xpaths to be included in a search form
        /// </summary>
        public const String HIDDEN_ADDITIONALXPATHS = "h_additionalxpaths";

        /// <summary>
        /// the id of the case being used
        /// </summary>
        public const String HIDDEN_IDCASE = "h_idcase";

        /// <summary>
        /// the id of the process being used
        /// </summary>
        public const String HIDDEN_IDPROCESS = "h_idprocess";

        /// <summary>
        /// the guid of the process being used
        /// </summary>
        public const String HIDDEN_GUIDPROCESS = "h_guidprocess";        

        /// <summary>
        /// the id of the parent case
        /// </summary>
        public const String HIDDEN_IDPARENTCASE = "h_idparentcase";

        /// <summary>
        /// the id of the task
        /// </summary>
        public const String HIDDEN_IDTASK = "h_idTask";

        /// <summary>
        /// the context type application or process
        /// </summary>
        public const String HIDDEN_CONTEXTTYPE = "h_contexttype";

        /// <summary>
        /// Xpath of the launcher parent in the 
        /// </summary>
        public const String HIDDEN_RECORDLAUNCHERXPATH = "h_recordlauncherxpath";

        /// <summary>
        /// Flag indicating that the form is rendered as readonly or not
        /// </summary>
        public const String HIDDEN_DISPLAYFORMASREADONLY = "h_displayformasreadonly";

        /// <summary>
        /// Flag indictaing if the form must be readonly
        /// </summary>
        public const String HIDDEN_READONLYFORM = "h_readonlyform";
        
        /// <summary>
        /// Device type where the form will be rendered
        /// </summary>
        public const String HIDDEN_DEVICETYPE = "h_devicetype";

        /// <summary>
        /// Device code where the form will be rendered
        /// </summary>
        public const String HIDDEN_DEVICECODE = "h_devicecode";

        /// <summary>
        /// Flag indicating that we got to the form and we must download info to store it on the offline device.
        /// </summary>
        public const String HIDDEN_DOWNLOADOFFLINEFORM = "h_downloadofflineform";

        /// <summary>
        /// Attribute that contains the fileName
        /// </summary>
        public const String FILENAME = "fileName";

        /// <summary>
        /// Attribute that contains the file data
        /// </summary>
        public const String FILEDATA = "data";

        /// <summary>
        /// Attribute that contains the load id
        /// </summary>
        public const String ID = "id";

        /// <summary>
        /// Attribute that contains the file data
        /// </summary>
        public const String DATA = "data";

        // ContextValue implementation: Keys for "Save section"
        /// <summary>
        /// Constant value. Key that indicates the search result handler model used in save action
        /// </summary>
        public const String CONTEXTVALUEKEY_SEARCHRESULTMODEL = "SearchResultHandlerModel";

        /// <summary>
        /// Constant value. Key that indicates the server validations list used in save action
        /// </summary>
        public const String CONTEXTVALUEKEY_SERVERVALIDATIONS = "ServerValidationList";

        /// <summary>
        /// Constant value. Key that indicates the process requesting validation
        /// </summary>
        public const String CONTEXTVALUEKEY_FORMVALIDATION = "FormValidationGuid";

        /// <summary>
        /// Constant value. Key that indicates search form in search action
        /// </summary>
        public const String CONTEXTVALUEKEY_SEARCHFORM = "SearchForm";
    }
}
