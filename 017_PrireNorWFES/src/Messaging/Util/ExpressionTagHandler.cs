/*
 * Resolves template tags for a workflow case into strings formatted for RTF, HTML or plain text.
 * Tags are keywords, keys prefixed with Grid:, Rule:, File: or Letter:, or attribute paths. A
 * constructor captures culture, date format, time zone and render type, loads the case process and
 * its entity, and narrows the entity context to the longest prefix of the context path that names
 * a fact. RenderTag classifies each key with getExpressionType and dispatches to one branch;
 * attribute values come from the work-item or case scope when the process supports scopes,
 * otherwise from entity-manager metadata, and formatValue formats them. File and letter tags write
 * or collect files, add them to the message's attachment list and return empty text or an "Error:
 * " string.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;
using System.Reflection;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using Prirenor.Settings;
using PrireNor.WFES.Util;
using PrireNor.PAL.Util;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.BL;
using PrireNor.Globalization.TimeZone;
using PrireNor.Rules;
using PrireNor.PAL;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Messaging.Util
{
    /// <summary>
    /// Tag Handle to replace content
    /// </summary>
    public class ExpressionTagHandler
    {
        //Culture information
        private CultureInfo m_cultureInfo;

        /// <summary>
        /// Currency culture object
        /// </summary>
        private CultureInfo m_currencyCulture;
        /// <summary>
        /// Either a literal .NET date pattern or one of the symbolic names that getPattern expands,
        /// such as LongDate or ShortDateShortTime; ConvertAndFormatDate applies it only when
        /// m_cultureInfo is null.
        /// </summary>
        private string m_dateFormat;

        //Path to select the entity
        private string m_xpathContext;

        /// <summary>
        ///Work Item execute
        /// </summary>
        private CWorkItem m_workItem;

        /// <summary>
        /// process entity
        /// </summary>
        private CEntity m_pvEntity;

        /// <summary>
        /// context entity
        /// </summary>
        private CEntity m_contextEntity;

        /// <summary>
        /// Metadata id of the context entity, set only for non-adhoc processes and passed to
        /// CRTFRenderTable when grids render as RTF.
        /// </summary>
        private int m_idEntity;

        /// <summary>
        /// Entity key
        /// </summary>
        private long m_idEntityKey;

        /// <summary>
        /// RTF Class object
        /// </summary>
        private Vision.RTF.RTFUtils m_oRTFTemplate;

        /// <summary>
        /// One of RNT_RTF, RNT_HTML or RNT_TEXT; it picks the case link variant, the grid renderer
        /// and the escaping applied to text, money and rule results.
        /// </summary>
        private int m_RenderType;
        /// <summary>
        /// Case process resolved in the constructor, from the work item when there is one,
        /// otherwise by case id; nearly every tag reads it.
        /// </summary>
        private CProcess m_process;

        /// <summary>
        /// Define if the current environment is the portal or workflow administrator
        /// Editable = true -> portal
        /// Editable = false -> workflow administrator
        /// </summary>
        private bool m_Editable;
        /// <summary>
        /// Receives file paths through Attachments; only the message constructor sets it, and while
        /// it stays null attachFile returns file names instead of writing files.
        /// </summary>
        private CMessage m_message;

        //Parmeters to execute form rule
        private string m_sFactName;
        /// <summary>
        /// Together with m_sFactName, m_sFormVersion and m_sParams, set only by the message
        /// constructor and handed to CHTMLRenderTable.CreateHTMLTable for non-RTF grids; the other
        /// constructors leave them null.
        /// </summary>
        private string m_sForm;
        private string m_sFormVersion;
        private string m_sParams;

        /// <summary>
        /// Path entities context
        /// </summary>
        private string contextPath;
        /// <summary>
        /// Time zone name used to shift server dates; it may be empty, and when the organization
        /// setting is on, the constructor replaces it with the case organization's zone.
        /// </summary>
        private string m_userTimeZoneName;

        /// <summary>
        /// Public render type codes; the class compares m_RenderType only against RNT_RTF and
        /// RNT_HTML, so RNT_TEXT is whatever falls through both tests.
        /// </summary>
        public const int RNT_RTF = 0;
        public const int RNT_HTML = 1;
        public const int RNT_TEXT = 2;

        //ELEMENT TYPES
        private const int ELM_TODAYDATE = 0;
        /// <summary>
        /// Tag kinds returned by getExpressionType; the values only need to be distinct, because
        /// RenderTag compares each one for equality.
        /// </summary>
        private const int ELM_RADNUMBER = 1;
        private const int ELM_GRID = 2;
        private const int ELM_ATTRIBUTE = 3;
        private const int ELM_RULE = 4;
        private const int ELM_FILEATTACH = 5;
        private const int ELM_LETTER = 6;
        private const int ELM_IDCASE = 7;
        private const int ELM_CASELINK = 8;
        private const int ELM_TASKNAME = 9;
        private const int ELM_CASCREATIONDATE = 10;
        private const int ELM_CATEGORYDISPLAYNAME = 11;
        private const int ELM_PROCDEFDISPLAYNAME = 12;
        private const int ELM_TASKENTRYDATE = 13;
        private const int ELM_PHASENAME = 14;
        private const int ELM_CREATORFULLNAME = 15;
        private const int ELM_CREATOREMAIL = 16;
        private const int ELM_CREATORUSERNAME = 17;
        private const int ELM_CREATORDOMAIN = 18;

        //ENTITY TYPES
        private const int ENTITY_TYPE_REGULAR = 2;
        /// <summary>
        /// Entity kinds which, along with ENTITY_TYPE_REGULAR, make the attribute branch ask the
        /// owning entity for a culture-localized value instead of reading the raw value by path.
        /// </summary>
        private const int ENTITY_TYPE_PARENT_PROCESS = 3;
        private const int ENTITY_TYPE_CHILD_PROCESS = 6;

        /// <summary>
        /// Resolved at the end of the main constructor through the service locator and used only to
        /// build case links.
        /// </summary>
        private readonly ISystemMessagesService _systemMessagesService;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="currentCulture">Culture object</param>
        /// <param name="dateFormat">Date format</param>
        /// <param name="xpathContext">Path to select the entity</param>
        /// <param name="workItem">Work item object</param>
        /// <param name="idCase">Case ID</param>
        /// <param name="oRTFTemplate">RTF class object</param>
        /// <param name="currencyCulture">Instance of culture</param>
        /// <param name="renderType"> render Type </param>
        /// <param name="userTimeZoneName">User TimeZone in the format - EST, CET, etc</param>
        /// <param name="editable">Define if the current environment is the portal</param>
        public ExpressionTagHandler(CultureInfo currentCulture, string dateFormat, string xpathContext, CWorkItem workItem, int idCase, Vision.RTF.RTFUtils oRTFTemplate, CultureInfo currencyCulture, int renderType, string userTimeZoneName, bool editable)
        {
            m_cultureInfo = currentCulture;
            m_dateFormat = dateFormat;
            m_xpathContext = xpathContext;
            m_oRTFTemplate = oRTFTemplate;
            m_currencyCulture = currencyCulture;
            m_workItem = workItem;
            m_Editable = editable;
            m_userTimeZoneName = userTimeZoneName;

            // When the setting is enabled and a work item exists, the caller's time zone is
            // replaced by the case organization's, so every date this instance formats uses that
            // zone. The casts require the case to be a CAPICase and its organization a
            // COrganizationVO; any other runtime type throws InvalidCastException.
            if (useOrganizationTimeZoneForMessageTemplate() && workItem != null) {

                m_userTimeZoneName = ((Prirenor.UtilCommon.Scheduler.VOs.COrganizationVO)((CAPICase)workItem.APIWorkItem.Case).Organization).TimeZoneName; // Expediting Message - Alert Message Template
            }

            // The process must resolve here: the entity lookup below and almost every tag read
            // m_process without a null check.
            if (m_workItem != null)
                m_process = m_workItem.Process;
            else
                m_process = CProcessManager.getProcessInstance(null, idCase);

            m_RenderType = renderType;

            //Load entities - only for static&dynamic case
            if (!m_process.IdAdhocProcess.HasValue)
            {
                // Adhoc processes skip this block, leaving m_pvEntity, m_contextEntity, m_idEntity
                // and m_idEntityKey at their defaults; otherwise the case entity is loaded by
                // application name and process id and also starts as the context entity.
                m_pvEntity = CEntityManager.GetEntity(m_process.ProcessDefinition.Category.Application.Name, m_process.Id);
                m_contextEntity = m_pvEntity;
                m_idEntity = m_contextEntity.Id;

                // The surrogate key arrives boxed as either long or int; a boxed int cannot be
                // unboxed straight to long, so the type is tested first and an int is unboxed as
                // int and then widened.
                if (!UtilCommons.IsNull(m_contextEntity.SurrogateKeyValue))
                    m_idEntityKey = (m_contextEntity.SurrogateKeyValue is long) ?
                                        (long)m_contextEntity.SurrogateKeyValue :
                                        (int)m_contextEntity.SurrogateKeyValue;
            }

            //in rule the path is passed by simbol "."
            string pathNodo = "";
            // contextPath starts empty so evalRule can call Contains on it even when no context
            // path was given.
            this.contextPath = "";
            string curPath = "";
            // Walks the dot-separated context path prefix by prefix and keeps the longest prefix
            // whose metadata form is a fact of the case entity. For "Client.Address.City" it tests
            // "Client", "Client.Address" and "Client.Address.City"; if only the first two are
            // facts, contextPath ends as "Client.Address".
            if (!((this.m_xpathContext == null) || (this.m_xpathContext.Equals(""))))
            {
                //Do for each item of path, validate if it is an entity
                // if it is a entity the xpathcontexto is this entity path.
                // if it is not go to the next item.
                    
                string[] arrPaths = m_xpathContext.Split(new char[] { '.' });
                foreach (string pathSplit in arrPaths)
                {
                    pathNodo = ((pathNodo.Length == 0) ? pathSplit : (pathNodo + "." + pathSplit));
                    curPath = ((curPath.Length == 0) ? pathSplit : (curPath + "." + pathSplit));
                    string sCur = BACEntityManagerUtil.convertXPathToMetadata(curPath);
                    //if exists a fact with this name.
                    if (BACEntityManagerUtil.GetEMFactXPath(m_pvEntity, sCur) != null)
                    {
                        this.contextPath = curPath;
                        //if we have new context path we are done about the pathNode to evaluate.
                        pathNodo = "";
                    }
                }

                //Assign defined context
                if (contextPath.Length > 0)
                {
                    // With a matching prefix, the context entity becomes the entity that prefix
                    // reaches; otherwise it stays the case entity.
                    this.m_contextEntity = BACEntityManagerUtil.GetEMEntityXPath(m_pvEntity, BACEntityManagerUtil.convertXPathToMetadata(contextPath));
                }
            } 
            _systemMessagesService = ServiceLocator.GlobalLazyComponentForLegacyCode<ISystemMessagesService>.Service;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message object</param>
        /// <param name="sFactName">Fact name</param>
        /// <param name="sForm">Form</param>
        /// <param name="sFormVersion">Form Version</param>
        /// <param name="sParams">Parameters</param>
        /// <param name="xpathContext">Path to select the entity</param>
        /// <param name="workItem">Work item object</param>
        /// <param name="idCase">Case ID</param>
        /// <param name="renderType"> render Type </param>
        public ExpressionTagHandler(CMessage message, string sFactName, string sForm, string sFormVersion, string sParams, string xpathContext, CWorkItem workItem, int idCase, int renderType)
            : this(null, null, xpathContext, workItem, idCase, null, null, renderType, string.Empty, false)
        {
            // The main constructor has already run with this xpathContext, so contextPath and the
            // context entity are resolved before these form rule values are stored.
            m_sFactName = sFactName;
            m_sForm = sForm;
            m_sFormVersion = sFormVersion;
            m_sParams = sParams;
            m_message = message;
            // The base call passed null cultures and date format, so they are replaced here with
            // the shared currency and UI cultures, and the date format becomes the currency
            // culture's full date-time pattern.
            m_currencyCulture = CCulture.CurrencyCulture;
            m_cultureInfo = CCulture.CurrentUICulture;
            m_dateFormat = m_currencyCulture.DateTimeFormat.FullDateTimePattern;
            m_xpathContext = xpathContext;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workItem">Work item object</param>
        /// <param name="idCase">Case ID</param>
        /// <param name="renderType"> render Type </param>
        /// <param name="userTimeZoneName">User TimeZone in the format - EST, CET, etc</param>
        public ExpressionTagHandler(CWorkItem workItem, int idCase, int renderType, string userTimeZoneName)
            : this(null, null, null, workItem, idCase, null, null, renderType, userTimeZoneName, false)
        {
            // Same override as the message constructor: the base call passed null cultures, so the
            // shared currency and UI cultures and the full date-time pattern are filled in
            // afterwards.
            m_currencyCulture = CCulture.CurrencyCulture;
            m_cultureInfo = CCulture.CurrentUICulture;
            m_dateFormat = m_currencyCulture.DateTimeFormat.FullDateTimePattern;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workItem">Work item object</param>
        /// <param name="idCase">Case ID</param>
        /// <param name="renderType"> render Type </param>
        /// <param name="userTimeZoneName">User TimeZone in the format - EST, CET, etc</param>
        /// <param name="cultureDefined"> this is the related case culture property stored on database in Process_Case table</param>
        public ExpressionTagHandler(CWorkItem workItem, int idCase, int renderType, string userTimeZoneName, CultureInfo cultureDefined)
            : this(cultureDefined, cultureDefined.DateTimeFormat.FullDateTimePattern, null, workItem, idCase, null, cultureDefined, renderType, userTimeZoneName, false)
        {
            // cultureDefined drives the culture, currency formatting and date pattern alike; it
            // must not be null, since its DateTimeFormat is read while the base call's arguments
            // are built.
            m_currencyCulture = cultureDefined;
            m_cultureInfo = cultureDefined;
            m_dateFormat = cultureDefined.DateTimeFormat.FullDateTimePattern;
        }

        /// <summary>
        /// Expression evaluator
        /// </summary>
        /// <param name="sKey">Tag to render</param>
        /// <returns>Value rendered</returns>

        public string RenderTag(string sKey)
        {
            // Starts as empty text, so a tag whose branch sets nothing, such as taskEntryDate with
            // no work item, renders as an empty string.
            object value = "";
            string sEntityContext;
            int elementType;

            sEntityContext = m_xpathContext;
            // getExpressionType returns exactly one code, so although the tests below are separate
            // if statements, only one branch runs per call.
            elementType = getExpressionType(sKey);

            if (elementType == ELM_TODAYDATE)
                value = getTodayDate();

            if (elementType == ELM_TASKNAME)
                value = m_workItem != null && m_workItem.Task != null ? m_workItem.Task.DisplayName: String.Empty;

            if (elementType == ELM_RADNUMBER)
                value = m_process.RadicationNumber;

            if (elementType == ELM_IDCASE)
                value = m_process.Id;

            // Case:CasCreationDate Process_Case.Radf_Date
            if (elementType == ELM_CASCREATIONDATE)
                value = ConvertAndFormatDate(m_process.CreationDate);

            if (elementType == ELM_TASKENTRYDATE && m_workItem != null)
                value = ConvertAndFormatDate(m_workItem.EntryDate);

            // Case:CategoryDisplayName Entities_Category.Catg_DisplayName
            if (elementType == ELM_CATEGORYDISPLAYNAME)
            {
                value = m_process.ProcessDefinition != null && m_process.ProcessDefinition.Category != null ?
                    m_process.ProcessDefinition.Category.DisplayName :
                    string.Empty;
            }

            if (elementType == ELM_PROCDEFDISPLAYNAME)
            {
                value = m_process.ProcessDefinition != null ? m_process.ProcessDefinition.DisplayName : "";
            }

            if (elementType == ELM_CASELINK)
            {
                // Only RNT_HTML gets the HTML link; RTF and text both take the RTF link, which is
                // escaped again through ConvertToRTF only when m_Editable is true.
                if (m_RenderType == RNT_HTML)
                    value = _systemMessagesService.GetCaseLink(m_process); // link on the details query case work item
                else
                {
                    value = _systemMessagesService.GetCaseLinkRTF(m_process); // link on the details query case work item
                    if (m_Editable)
                        value = ConvertToRTF(value.ToString());
                }
            }

            if (elementType == ELM_GRID)
            {
                // The whole key, "Grid:" prefix included, goes to the table renderer together with
                // the constructor's context path.
                value = getGrid(sKey, sEntityContext);
                if (value == (object)"")
                    value = " ";
            }

            if (elementType == ELM_RULE)
            {
                // Substring(5) strips the "Rule:" prefix, so "Rule:Total" evaluates rule "Total";
                // the result is escaped only for RTF output.
                value = evalRule(sKey.Substring(5));
                if (m_RenderType == RNT_RTF)
                    value = ConvertToRTF(value.ToString());
            }

            if (elementType == ELM_ATTRIBUTE)
            {
                //Define the entity that own the item
                IScopeable owner = null;

                //Case with scopes
                if (m_workItem != null && m_workItem.Process.ProcessDefinition.SupportsScopes)
                {
                    owner = m_workItem.Scope;
                }
                //Case without work item
                else if (m_process != null && m_process.ProcessDefinition.SupportsScopes)
                {
                    owner = m_process.caseScope;
                }

                // A null owner means the process does not support scopes, so the value is read
                // through entity-manager metadata in the else branch.
                if (owner != null)
                {
                    string tmpKey = sKey;
                    // The key is made relative to the context path, e.g. context "Client" and key
                    // "Name" give "Client.Name".
                    if (sEntityContext != null && sEntityContext.Length > 0)
                    {
                        tmpKey = sEntityContext + "." + tmpKey;
                    }
                    //To get the localized value of this attribute, we just need get the atribute owner entity object
                    //and concatenate the attribute with the current thread culture
                    //e.g. owner.getLocalizedValue("attributeName", System.Threading.Thread.CurrentThread.CurrentUICulture);
                    bool resolved = false;
                    // First attempt: split the prefixed key at its last dot into owner path and
                    // attribute name. For "Client.Address.City" the owner is "Client.Address" and
                    // the attribute "City"; when the owner is a single entity of a listed type,
                    // its localized value for m_cultureInfo is used, otherwise the full path is
                    // read from the scope. Any exception just leaves resolved false.
                    try
                    {
                        BaseEntity entity = null;
                        object ownerObject = null;
                        string entityPath = String.Empty;
                        if (tmpKey.Contains("."))
                        {
                            //Get the owner entity
                            string ownerPath = tmpKey.Remove(tmpKey.LastIndexOf("."), tmpKey.Length
                                - tmpKey.LastIndexOf("."));

                            entityPath = tmpKey.Replace(ownerPath + ".", "");
                            ownerObject = owner.getXPath(ownerPath);

                            // A collection at the owner path has no single entity to localize
                            // against, so entity stays null and the plain scope read below is
                            // used.
                            if (!(ownerObject is ArrayList))
                            {
                                entity = (BaseEntity)ownerObject;
                            }
                        }
                        if (entity != null
                            && (entity.getEntityType() == ENTITY_TYPE_REGULAR
                            || entity.getEntityType() == ENTITY_TYPE_CHILD_PROCESS
                            || entity.getEntityType() == ENTITY_TYPE_PARENT_PROCESS))
                        {
                            value = entity.getLocalizedValue(entityPath, m_cultureInfo);
                        }
                        else
                        {
                            value = owner.getXPath(tmpKey);
                        }

                        // A single file record is wrapped in a list so it takes the same
                        // attachment path below as a multi-file value.
                        if (value is FileUploadRecord)
                        {
                            value = new ArrayList { value };
                        }
                        resolved = true;
                    }
                    catch (Exception)
                    {
                        //Nothing to do here
                    }

                    // Second attempt: the key without the context prefix, for attributes that are
                    // not under the context path.
                    if (!resolved)
                    {
                        try
                        {
                            value = owner.getXPath(sKey);
                            resolved = true;
                        }
                        catch (Exception)
                        {
                            //Nothing to do here
                        }
                    }
                    //Case with scope
                    if (!resolved)
                    {
                        // Last attempt, outside any try, so its failures reach the caller. The
                        // last segment of m_xpathContext is dropped ("Order.Lines" becomes
                        // "Order"; a path with no dot becomes empty because Math.Max turns -1 into
                        // 0), that entity is resolved, and its Name prefixes the key. This also
                        // overwrites m_contextEntity for all later calls on this instance.
                        if (!string.IsNullOrEmpty(m_xpathContext))
                            sEntityContext = m_xpathContext.Substring(0, Math.Max(0, m_xpathContext.LastIndexOf('.')));

                        m_contextEntity = BACEntityManagerUtil.GetEMEntityXPath(m_pvEntity, BACEntityManagerUtil.convertXPathToMetadata(sEntityContext));
                        sEntityContext = m_contextEntity.Name;
                        tmpKey = sEntityContext + "." + sKey;
                        value = owner.getXPath(tmpKey);
                    }
                }
                else
                {
                    CAttribute attribute = getAttribute(sKey, sEntityContext);
                    if (attribute != null)
                    {
                        EDataType attribType = attribute.Type;
                    }
                    // Without scopes, the value is read from the case entity by metadata path,
                    // prefixed with the context path when one is set.
                    value = getAttributeValue(sKey, sEntityContext);
                }

                // An empty list renders as empty text, a list of file records is attached through
                // attachFiles, and a single other element is unwrapped; a longer list of other
                // values is left as it is.
                if (value is ArrayList)
                {
                    ArrayList attributes = (ArrayList)value;
                    if (attributes.Count > 0)
                    {
                        if (attributes.ToArray()[0] is FileUploadRecord)
                            value = attachFiles(sKey, sEntityContext, false);
                        else if (attributes.Count == 1)
                            value = attributes[0];
                    }
                    else
                        value = "";
                }
                else if (value is LetterUploadRecord)
                {
                    // A letter record is generated first; only when generateLetter returns no
                    // "Error:" text is its first file attached.
                    value = generateLetter(sKey, sEntityContext);
                    if ((value is string) && (!((string)value).StartsWith("Error:")))
                        value = attachFiles(sKey, sEntityContext, true);
                }
                else
                {
                    // Scalars are formatted by data type, looked up with the unprefixed key
                    // because GetEDataTypeForXPath adds the context path itself.
                    EDataType attribType = GetEDataTypeForXPath(sKey);
                    value = formatValue(sKey, value, attribType);
                }
            }

            if (elementType == ELM_FILEATTACH)
            {
                value = attachFiles(sKey, sEntityContext, false);
            }

            if (elementType == ELM_LETTER)
            {
                // Same sequence as for a letter-valued attribute: generate, then attach only the
                // first file (bFirstFileOnly true) unless an error string came back.
                value = generateLetter(sKey, sEntityContext);
                if ((value is string) && (!((string)value).StartsWith("Error:")))
                    value = attachFiles(sKey, sEntityContext, true);
            }

            //Phase Name
            if (elementType == ELM_PHASENAME)
            {
                if (m_workItem.Task.Phase != null)
                {
                    // The phase display name is localized for the thread's UI culture, falling
                    // back to the phase's stored display name.
                    value = GetLocalizedValue(m_workItem.Task.Phase.GuidPhase, "DisplayName", System.Threading.Thread.CurrentThread.CurrentUICulture, m_workItem.Task.Phase.DisplayName);
                }
                else
                {
                    value = string.Empty;
                }
            }

            //CreatorFullname
            if (elementType == ELM_CREATORFULLNAME)
            {
                // Line breaks in creator fields become spaces so the value stays on one line in
                // the output.
                value = m_process.Creator.FullName.Replace('\r', ' ').Replace('\n', ' ');
            }

            //CreatorEmail
            if (elementType == ELM_CREATOREMAIL)
            {
                value = m_process.Creator.Email.Replace('\r', ' ').Replace('\n', ' ');
            }

            //CreatorUsername
            if (elementType == ELM_CREATORUSERNAME)
            {
                value = m_process.Creator.UserName.Replace('\r', ' ').Replace('\n', ' ');
            }

            //creatorDomain
            if (elementType == ELM_CREATORDOMAIN)
            {
                value = m_process.Creator.Domain;
            }

            return value.ToString();
        }

        /// <summary>
        /// Returns the localized value of a guid object
        /// </summary>
        /// <param name="guidObject">Guid object id</param>
        /// <param name="attributeName">attribute name</param>
        /// <param name="cultureInfo">culture info object</param>
        /// <param name="defaultValue">default value</param>
        /// <returns>localized value in string format</returns>
        private string GetLocalizedValue(Guid guidObject, string attributeName, CultureInfo cultureInfo, string defaultValue)
        {
            // The resource catalog is asked for the object's localized metadata string; a null or
            // empty answer falls back to defaultValue, and line breaks are flattened to spaces.
            var catalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            string value = catalog.GetStringMetadata(guidObject, attributeName, cultureInfo, defaultValue);

            //Check if value is null or empty then assign default
            if (string.IsNullOrEmpty(value))
            {
                value = defaultValue;
            }

            return value.Replace('\r', ' ').Replace('\n', ' ');
        }

        /// <summary>
        /// Fetches the EData Type for the Xpath
        /// </summary>
        /// <param name="xPath">XPath</param>
        /// <returns> EData Type </returns>
        private EDataType GetEDataTypeForXPath(string xPath)
        {
            // VarChar is the fallback returned whenever the type cannot be found, including when
            // m_contextEntity is null because the process is adhoc.
            EDataType attribType = EDataType.VarChar; //CreatorEmail - Message Template
            if (m_contextEntity != null)
            {
                // A key with no dot is first tried as an item of the work item's scope; if that
                // throws, including when there is no work item, the bare catch falls through to
                // the metadata lookup.
                if (!xPath.Contains("."))
                {
                    //Attribute is in the current context
                    try
                    {
                        return m_workItem.Scope.getItemDefinition(xPath).getDataType();
                    }
                    catch
                    {
                        //It could be an attribute of the owner entity
                    }
                }

                string sEntityContext = m_xpathContext;
                string atribPath = xPath;
                //Get the first entity
                if (sEntityContext != null && sEntityContext.Length > 0)
                {
                    // The metadata lookup needs the key relative to the context path, e.g.
                    // "Client" plus "Phone" gives "Client.Phone"; any failure there yields
                    // VarChar, so the value is formatted as text.
                    atribPath = sEntityContext + "." + atribPath;
                }

                try
                {
                    PrireNor.EntityManager.CAttribute attribute = PrireNor.PAL.Util.BACEntityManagerUtil.GetEMAttXPath(m_contextEntity, atribPath, true);
                    return attribute.Type;
                }
                catch (Exception)
                {
                    return attribType;    //Alphabetic
                }
            }

            return attribType;
        }

        /// <summary>
        /// Generate the letter
        /// </summary>
        /// <param name="sKey">XPath</param>
        /// <param name="sEntityContext">entity context</param>
        /// <returns>Empty if sucess or error message</returns>
        private string generateLetter(string sKey, string sEntityContext)
        {
            // Loads the UI assembly from the relative search path or, when that is empty, the base
            // directory, and drives its letter class by reflection. Every failure, including a
            // missing assembly, type or method, is caught and returned as "Error: " plus the
            // message, which callers test for; success returns empty text.
            try
            {
                Assembly objAssembly;
                string assemblyPath = AppDomain.CurrentDomain.RelativeSearchPath;
                if (string.IsNullOrEmpty(assemblyPath))
                {
                    assemblyPath = AppDomain.CurrentDomain.BaseDirectory;
                }

                //Load front assembly
                objAssembly = Assembly.LoadFrom(assemblyPath + System.IO.Path.DirectorySeparatorChar
                + "PrireNor.UI.dll");

                if (objAssembly != null)
                {
                    //Get assembly type to create an instance of clletter
                    Type WFLetter;

                    //Get parameters to excecute letter
                    bool supportScopes = m_process.ProcessDefinition.SupportsScopes;
                    int idCase = m_process.Id;
                    int processClassId = m_process.ProcessDefinition.WorkflowClassId;
                    // The letter path is the text after the first colon, prefixed by the context.
                    // "Letter:Contract" under context "Client" gives "Client.Contract"; a key with
                    // no colon, as passed from the attribute branch, is used whole because IndexOf
                    // returns -1 and -1 + 1 is 0.
                    string letterXpath = (string.IsNullOrEmpty(sEntityContext) ? "" : sEntityContext + ".") + sKey.Substring(sKey.IndexOf(":") + 1);

                    //Get entity context
                    string idEntityContext;
                    // The entity owning the letter is everything before the last dot, "Client" in
                    // that example, or empty when the letter sits directly on the case.
                    if (letterXpath.IndexOf(".") > -1)
                    {
                        idEntityContext = letterXpath.Substring(0, letterXpath.LastIndexOf("."));
                    }
                    else
                    {
                        idEntityContext = "";
                    }

                    //Get entity data
                    CEntity contextEntity = PrireNor.PAL.Util.BACEntityManagerUtil.GetEMEntityXPath(m_pvEntity, PrireNor.PAL.Util.BACEntityManagerUtil.convertXPathToMetadata(letterXpath));
                    CAttribute metadataAttrib = PrireNor.PAL.Util.BACEntityManagerUtil.GetEMAttXPath(m_pvEntity, PrireNor.PAL.Util.BACEntityManagerUtil.convertXPathToMetadata(letterXpath));
                    int idAttrib = metadataAttrib.Id;

                    //Get record to execute letter
                    LetterUploadRecord record;
                    // The record comes from the work item's scope when there is one, otherwise
                    // from the case scope.
                    if (m_workItem != null)
                    {
                        record = (LetterUploadRecord)m_workItem.Scope.getXPath(letterXpath);
                    }
                    else
                    {
                        record = (LetterUploadRecord)m_process.caseScope.getXPath(letterXpath);
                    }

                    //If record is null create a new record and add it to the scope
                    if (record == null)
                    {
                        // A missing record is taken from a fresh instance of the context entity
                        // and stored back into the work item scope at the same path.
                        record = (LetterUploadRecord)((BaseEntity)PrireNor.PAL.BeanUtils.BAPropertyUtils.createEntityInstance(contextEntity.Name)).getXPath(metadataAttrib.Name);
                        m_workItem.Scope.setXPath(letterXpath, record);
                    }

                    //Create a new letter if no data on scope
                    if (record.getXPath("data") == null)
                    {
                        // Generation only happens when the record holds no data yet, so an
                        // existing letter is not regenerated here.
                        int idTemplate = record.getIdTemplate();
                        int idAttribContext = contextEntity.Id;
                        int idEntityKey;

                        //Get the entity key for the supper entity or case
                        if (idEntityContext.Length > 0)
                        {
                            // The owning entity's key is read from its "id" item, e.g.
                            // "Client.id"; letters directly on the case use the case id. The cast
                            // to int? followed by Value throws when the id is missing, which comes
                            // back as an "Error:" result.
                            idEntityContext += ".id";

                            if (m_workItem != null)
                            {
                                idEntityKey = ((int?)m_workItem.Scope.getXPath(idEntityContext)).Value;
                            }
                            else
                            {
                                idEntityKey = ((int?)m_process.caseScope.getXPath(idEntityContext)).Value;
                            }

                        }
                        else
                        {
                            idEntityKey = m_process.Id;
                        }

                        // The constructor takes six values and Inicio fourteen, in this exact
                        // order; the scope id is sent only when scopes are supported, else 0, and
                        // the work item id is 0 when there is no work item.
                        object WFLetterObj = objAssembly.GetType("PrireNor.UI.WFBiz.CLetter");
                        WFLetter = (Type)WFLetterObj;
                        object WFLetterInstance = Activator.CreateInstance(WFLetter, new Object[] { idCase, processClassId, idAttrib,
                            idTemplate, idAttribContext, idEntityKey });

                        MethodInfo WFLetterMethodInfo = WFLetter.GetMethod("Inicio");
                        if (m_workItem != null)
                            WFLetterMethodInfo.Invoke(WFLetterInstance, new Object[] { idCase, processClassId, idAttrib, idTemplate, idAttribContext, idEntityKey, m_workItem.Id, supportScopes,
                                supportScopes? m_workItem.Scope.Id: 0, letterXpath, true, false, false, m_currencyCulture });
                        else
                            WFLetterMethodInfo.Invoke(WFLetterInstance, new Object[] { idCase, processClassId, idAttrib, idTemplate, idAttribContext, idEntityKey, 0, supportScopes,
                                supportScopes? m_process.caseScope.Id: 0, letterXpath, true, false, false, m_currencyCulture });
                    }


                }
                return "";
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }
        }

        /// <summary>
        /// Convert plain text to RTF
        /// </summary>
        /// <param name="inputText">Text to convert</param>
        /// <returns>RTF text</returns>
        private string ConvertToRTF(string inputText)
        {
            String validationString = "^([a-zA-ZÑñ@áéíóúÁÉÍÓÚ\\[\\].,_*+0-9 \n\r{}|/:<>]|-)+$";
            System.Text.RegularExpressions.Regex regexValidador = new System.Text.RegularExpressions.Regex(validationString);
            StringBuilder result = new StringBuilder();


            for (int i = 0; i < inputText.Length; i++)
            {

                char vchar = inputText[i];
                string replString = vchar.ToString();

                if (!regexValidador.IsMatch(inputText.Substring(i, 1)))
                {
                    if (vchar < 256)
                    {
                        // The hex is not zero-padded: a tab (9) becomes \'9 and a backslash (92)
                        // becomes \'5c, which the replacements below rely on.
                        string hexValue = Convert.ToString((Int16)Encoding.Default.GetBytes(new char[] { vchar })[0], 16);
                        replString = "\\'" + hexValue;
                    }
                    else
                    {
                        replString = "\\u" + Convert.ToInt32(vchar) + " ?";
                    }
                }
                else if (vchar > 255)
                {
                    replString = "\\u" + Convert.ToInt32(vchar) + " ?";
                }

                result.Append(replString);
            }
            // Post-passes over the escaped text: the sequence \'d\'a becomes a paragraph break,
            // literal \par sequences whose backslash was escaped to \'5c are restored to \par, and
            // escaped tabs become \tab.
            result = result.Replace("\\'d\\'a", "\\par ");
            result = result.Replace("\\'5cpar", "\\par");
            result = result.Replace("\\'9", "\\tab ");
            return result.ToString();
        }

        /// <summary>
        /// Format attribute value retriving by SKey
        /// </summary>
        /// <param name="sKey">XPath defined to retrieve the attribute info</param>
        /// <param name="oVal">Value to format</param>
        /// <param name="attribType">Attribute type</param>
        /// <returns>Value formated</returns>
        private object formatValue(string sKey, object oVal, EDataType attribType)
        {
            // Null or empty values render as a single space rather than as empty text.
            if (UtilCommons.IsNull(oVal) || oVal.ToString().Length == 0)
                return " ";

            switch (attribType)
            {
                case EDataType.DateTime:
                    DateTime currentDateTime = Convert.ToDateTime(oVal);
                    // m_dateFormat may be a symbolic name such as "ShortDate", expanded by
                    // getPattern, or a literal pattern used as it is.
                    string formatDatePattern = this.getPattern(this.m_dateFormat); // Select the default initialize by generate Template Service

                    // Dates are shifted from server time to the user's zone only when a zone name
                    // is set.
                    if (!string.IsNullOrEmpty(m_userTimeZoneName))
                    {
                        var globalization = ServiceLocator.GlobalLazyComponentForLegacyCode<IGlobalization>.Service;
                        currentDateTime = globalization.ServerDateToClientDateWhenDateHasTime(currentDateTime, m_userTimeZoneName);
                    }

                    // A key starting with "DateTime:" and longer than that prefix selects the full
                    // date format; any other key uses the plain date format with the same pattern.
                    if (sKey.Length > 9 && sKey.Substring(0, 9) == "DateTime:")
                        oVal = BAUtil.formatFullDateFormat(m_cultureInfo, currentDateTime, formatDatePattern);
                    else
                        oVal = BAUtil.formatDate(m_cultureInfo, currentDateTime, formatDatePattern);
                    break;

                case EDataType.Money:
                    // The HideCurrencySymbolOnMessageTemplate setting, default false, switches
                    // money from currency formatting with m_currencyCulture to plain decimal
                    // formatting with m_cultureInfo; either result is RTF-escaped for RTF output.
                    if (!CSettingsFactory.GetBoolean("HideCurrencySymbolOnMessageTemplate", false))
                        oVal = BAUtil.formatCurrency(Convert.ToDecimal(oVal), m_currencyCulture);
                    else
                        oVal = BAUtil.formatDecimal(Convert.ToDecimal(oVal), m_cultureInfo);

                    if (m_RenderType == RNT_RTF)
                        oVal = ConvertToRTF(oVal.ToString());
                    break;

                case EDataType.Boolean:
                    // Booleans become the localized Yes or No resource strings, with those English
                    // words as fallback.
                    if (Convert.ToBoolean(oVal) == true)
                        oVal = Prirenor.UtilCommon.CResources.GetResourceString("CRTFRenderTable_Yes", "Yes");
                    else
                        oVal = Prirenor.UtilCommon.CResources.GetResourceString("CRTFRenderTable_No", "No");
                    break;

                case EDataType.Decimal:
                case EDataType.Real:
                    oVal = BAUtil.formatDecimal(Convert.ToDecimal(oVal), m_cultureInfo);
                    break;

                case EDataType.VarChar:
                case EDataType.Text:
                case EDataType.Phone:
                case EDataType.Email:
                    // For RTF the text is escaped first; real CR and LF pass through ConvertToRTF
                    // unchanged, so CRLF and lone LF then become \par. For HTML the listed
                    // accented letters are replaced and line breaks become <br>. Plain text output
                    // is returned unchanged.
                    if (m_RenderType == RNT_RTF)
                    {
                        oVal = ConvertToRTF(oVal.ToString());
                        oVal = oVal.ToString().Replace("\r\n", "\\par ").Replace(@"\r\n", "\\par ");
                        oVal = oVal.ToString().Replace("\n", "\\par ").Replace(@"\n", "\\par ");
                    }
                    else if (m_RenderType == RNT_HTML)
                    {
                        oVal = replaceChars(oVal.ToString());
                        oVal = oVal.ToString().Replace("\r\n", "<br>").Replace(@"\r\n", "<br>");
                        oVal = oVal.ToString().Replace("\n", "<br>").Replace(@"\n", "<br>");
                    }
                    break;
            }
            return oVal;
        }

        /// <summary>
        /// Replaces the grave-accented vowels and character code 183 with \'xx escapes holding
        /// their code in hex, e.g. 'à' (224) becomes \'e0 and 183 becomes \'b7; every other
        /// character is left alone.
        /// </summary>
        private string replaceChars(string oVal)
        {
            oVal = oVal.Replace("à", "\\'e0");
            oVal = oVal.Replace("è", "\\'e8");
            oVal = oVal.Replace("ì", "\\'ec");
            oVal = oVal.Replace("ò", "\\'f2");
            oVal = oVal.Replace("ù", "\\'f9");
            oVal = oVal.Replace("À", "\\'c0");
            oVal = oVal.Replace("È", "\\'c8");
            oVal = oVal.Replace("Ì", "\\'cc");
            oVal = oVal.Replace("Ò", "\\'d2");
            oVal = oVal.Replace("Ù", "\\'d9");
            oVal = oVal.Replace(Convert.ToString(Convert.ToChar(183)), "\\'b7");
            return oVal;
        }

        /// <summary>
        /// Returns the date format pattern based in the default patterns in the culture
        /// </summary>
        /// <param name="format">orign format based in the definition of the format culture LongData, shortDate</param>
        /// <returns> Format Specifier for a pattern of the currenty culture</returns>

        private string getPattern(string format)
        {
            // Symbolic names are expanded from m_currencyCulture, not m_cultureInfo; combined
            // names join a date and a time pattern with a space, e.g. ShortDateShortTime under
            // en-US gives "M/d/yyyy h:mm tt". Any other string, including a literal pattern, is
            // returned unchanged.
            if (format.Equals("LongDate"))
                return m_currencyCulture.DateTimeFormat.LongDatePattern;
            else if (format.Equals("ShortDate"))
                return m_currencyCulture.DateTimeFormat.ShortDatePattern;
            else if (format.Equals("LongDateShortTime"))
                return m_currencyCulture.DateTimeFormat.LongDatePattern + " " + m_currencyCulture.DateTimeFormat.ShortTimePattern;
            else if (format.Equals("LongDateLongTime"))
                return m_currencyCulture.DateTimeFormat.LongDatePattern + " " + m_currencyCulture.DateTimeFormat.LongTimePattern;
            else if (format.Equals("ShortDateShortTime"))
                return m_currencyCulture.DateTimeFormat.ShortDatePattern + " " + m_currencyCulture.DateTimeFormat.ShortTimePattern;
            else if (format.Equals("ShortDateLongTime"))
                return m_currencyCulture.DateTimeFormat.ShortDatePattern + " " + m_currencyCulture.DateTimeFormat.LongTimePattern;
            else
                return format;
        }

        /// <summary>
        /// Gets attribute information into entity according to sKey definition
        /// </summary>
        /// <param name="sKey">sKey to retrieve the attribute info</param>
        /// <param name="sEntityContext">Environment in which the attribute must be searched</param>
        /// <returns></returns>
        private CAttribute getAttribute(string sKey, string sEntityContext)
        {
            // Prefixes the key with the context path and asks entity-manager metadata for the
            // attribute; any lookup failure yields null rather than an exception.
            if (sEntityContext != null && sEntityContext.Length > 0)
            {
                sKey = sEntityContext + "." + sKey;
            }
            try
            {
                return BACEntityManagerUtil.GetEMAttXPath(m_pvEntity, sKey);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets attribute value
        /// </summary>
        /// <param name="sKey">Path to search the attribute value</param>
        /// <param name="sEntityContext">Environment in which the attribute must be searched</param>
        /// <returns>Attribute value</returns>
        private object getAttributeValue(string sKey, string sEntityContext)
        {
            // Prefixes the context path, e.g. "Client" and "Name" give "Client.Name", then reads
            // the value through getValueXPath.
            if (sEntityContext != null && sEntityContext.Length > 0)
            {
                sKey = sEntityContext + "." + sKey;
            }
            return getValueXPath(sKey);
        }

        /// <summary>
        /// Gets grid table for sKey definition 
        /// </summary>
        /// <param name="sKey">sKey to retrieve the grid</param>
        /// <param name="sEntityContext">Environment in which the grid must be searched</param>
        /// <returns>Grid content</returns>
        private string getGrid(string sKey, string sEntityContext)
        {
            // Grids read from the work item's scope, or from the case scope when there is no work
            // item; the scope id stays 0 when scopes are not supported.
            bool supportScopes = m_process.ProcessDefinition.SupportsScopes; //Default value
            long lCaseScopeId = 0;

            if (supportScopes)
            {

                if (m_workItem != null)
                {
                    lCaseScopeId = m_workItem.Scope.Id;
                }
                else
                {
                    lCaseScopeId = m_process.caseScope.Id;
                }
            }

            if (m_RenderType == RNT_RTF)
            {
                // RTF grids receive the template's AddColor and AddFont, and m_oRTFTemplate is set
                // only by the main constructor. A null context gives the prefix "." because null
                // concatenates as empty text.
                CRTFRenderTable oRenderTable = new CRTFRenderTable(m_idEntity, m_idEntityKey, m_cultureInfo, m_currencyCulture, supportScopes, lCaseScopeId, sEntityContext + ".");
                return oRenderTable.CreateRTFTable(sKey, m_oRTFTemplate.AddColor, m_oRTFTemplate.AddFont);
            }
            else
            {
                // Non-RTF grids are built from m_contextEntity with m_currencyCulture for both
                // culture arguments; HTMLFormat is true only for RNT_HTML, and the form rule
                // fields from the message constructor are passed through.
                CHTMLRenderTable oRenderTable = new CHTMLRenderTable(m_contextEntity, m_currencyCulture,
                    m_currencyCulture, supportScopes, lCaseScopeId, sEntityContext + ".")
                {
                    HTMLFormat = m_RenderType == RNT_HTML
                };
                return oRenderTable.CreateHTMLTable(m_sFactName, m_sForm, m_sFormVersion, m_sParams);
            }
        }

        /// <summary>
        /// Gets the expression type
        /// </summary>
        /// <param name="expression">Expression content</param>
        /// <returns>Calculated type</returns>
        private int getExpressionType(string expression)
        {
            // Order matters: keywords are checked first, then prefixes, and everything else is an
            // attribute path. "TodayDate" is matched case-sensitively while the other keywords
            // ignore case; prefix tests are case-sensitive and need at least one character after
            // the prefix, so a bare "Grid:" is treated as an attribute.
            if (expression.Equals("TodayDate"))
                return ELM_TODAYDATE;

            if (expression.Equals("taskName", StringComparison.OrdinalIgnoreCase))
                return ELM_TASKNAME;

            if (expression.Equals("taskEntryDate", StringComparison.OrdinalIgnoreCase))
                return ELM_TASKENTRYDATE;

            // Support for context smart entities
            if (expression.Equals("Case:RadNumber", StringComparison.OrdinalIgnoreCase)
                || expression.Equals("RadNumber", StringComparison.OrdinalIgnoreCase)
                || expression.Equals("CaseNumber", StringComparison.OrdinalIgnoreCase))
                return ELM_RADNUMBER;

            // Support for context smart entities
            if (expression.Equals("Case:idCase", StringComparison.OrdinalIgnoreCase)
                || expression.Equals("idCase", StringComparison.OrdinalIgnoreCase))
                return ELM_IDCASE;

            if (expression.Equals("Case:CaseLink", StringComparison.OrdinalIgnoreCase)
                || expression.Equals("CaseLink", StringComparison.OrdinalIgnoreCase))
                return ELM_CASELINK;

            // Case:CasCreationDate Process_Case.Radf_Date
            if (expression.Equals("Case:CasCreationDate", StringComparison.OrdinalIgnoreCase)
                || expression.Equals("CasCreationDate", StringComparison.OrdinalIgnoreCase))
                return ELM_CASCREATIONDATE;

            // Case:CategoryDisplayName Entities_Category.Catg_DisplayName
            if (expression.Equals("Case:CategoryDisplayName", StringComparison.OrdinalIgnoreCase)
                || expression.Equals("CategoryDisplayName", StringComparison.OrdinalIgnoreCase))
                return ELM_CATEGORYDISPLAYNAME;

            if (expression.Equals("Case:ProcDefDisplayName", StringComparison.OrdinalIgnoreCase)
                || expression.Equals("ProcDefDisplayName", StringComparison.OrdinalIgnoreCase))
                return ELM_PROCDEFDISPLAYNAME;

            if (expression.Equals("phaseName", StringComparison.OrdinalIgnoreCase))
                return ELM_PHASENAME;

            if (expression.Equals("CreatorFullName", StringComparison.OrdinalIgnoreCase))
                return ELM_CREATORFULLNAME;

            if (expression.Equals("CreatorEmail", StringComparison.OrdinalIgnoreCase))
                return ELM_CREATOREMAIL;

            if (expression.Equals("CreatorUserName", StringComparison.OrdinalIgnoreCase))
                return ELM_CREATORUSERNAME;

            if (expression.Equals("CreatorDomain", StringComparison.OrdinalIgnoreCase))
                return ELM_CREATORDOMAIN;

            if (expression.Length > 5 && (expression.Substring(0, 5).Equals("Grid:")))
                return ELM_GRID;

            if (expression.Length > 5 && (expression.Substring(0, 5).Equals("Rule:")))
                return ELM_RULE;

            if (expression.Length > 5 && (expression.Substring(0, 5).Equals("File:")))
                return ELM_FILEATTACH;

            if (expression.Length > 7 && (expression.Substring(0, 7).Equals("Letter:")))
                return ELM_LETTER;

            return ELM_ATTRIBUTE;
        }

        /// <summary>
        /// Gets today's date
        /// </summary>
        /// <returns>Today's date</returns>
        private string getTodayDate()
        {
            // DateTime.Now is server local time; ConvertAndFormatDate shifts it to the user's
            // zone.
            return ConvertAndFormatDate(DateTime.Now);
        }

        private string ConvertAndFormatDate(DateTime date)
        {

            // Converts with the stored zone name, which may be empty, and formats with
            // m_cultureInfo's own pattern when a culture is set; m_dateFormat is applied only when
            // there is no culture.
            CTimeZoneManager timeZoneManager = new CTimeZoneManager(m_userTimeZoneName, "");
            DateTime clientTime = timeZoneManager.ServerDateToClientDate(date);
            if (m_cultureInfo != null)
            {
                return BAUtil.formatDate(m_cultureInfo, clientTime, null);
            }
            return BAUtil.formatDate(null, clientTime, m_dateFormat);
        }

        /// <summary>
        /// Gets an attribute value into sKey path
        /// </summary>
        /// <param name="xpath">sKey to search the attribute value</param>
        /// <returns>Attribute value</returns>
        private object getValueXPath(string xpath)
        {
            // Scoped processes read from the work item scope, or from the case scope when there is
            // no work item; otherwise the value comes from the case entity through the entity
            // manager. In every case the path goes through BAUtil.BuildXPath first.
            if (m_process.ProcessDefinition.SupportsScopes)
            {
                if (m_workItem != null)
                {
                    return m_workItem.Scope.getXPath(BAUtil.BuildXPath(xpath));
                }

                return m_process.caseScope.getXPath(BAUtil.BuildXPath(xpath));
            }

            return BACEntityManagerUtil.GetEMValueXPath(m_pvEntity, BAUtil.BuildXPath(xpath));
        }

        /// <summary>
        /// Evaluate the rule
        /// </summary>
        /// <param name="ruleName">Rule name</param>
        /// <returns>Result</returns>
        public object evalRule(string ruleName)
        {
            // The rule is looked up by name and run through CRuleEngine with m_xpathContext as its
            // context.
            IRule rule = CRuleManager.getRule(ruleName);

            if (m_workItem != null)
            {
                //Values for  render Rule in case
                CAPIWorkItem APIWorkItem = m_workItem.APIWorkItem;
                // When the constructor's contextPath has an index, the scope context is set to
                // everything up to the last ']' plus a dot, e.g. "Order.Lines[2].Item" gives
                // "Order.Lines[2].", so the rule resolves against that row.
                if (contextPath.Contains("["))
                {
                    string xPathContext = contextPath.Substring(0, contextPath.LastIndexOf("]") + 1) + ".";
                    ((CAPIScopeContext)APIWorkItem.Context).setXPathContext(xPathContext);
                }
                return CRuleEngine.processRule(rule.RuleContent, m_xpathContext, null, false, APIWorkItem);
            }
            else
            {
                // Without a work item, a CAPIWorkItem is built around the process so the rule
                // engine gets the same kind of argument.
                return CRuleEngine.processRule(rule.RuleContent, m_xpathContext, null, false, new CAPIWorkItem(m_process));
            }
        }

        /// <summary>
        /// Gets all files content for a sKey definition
        /// </summary>
        /// <param name="sKey">sKey to search the files</param>
        /// <param name="xpath">Environment in which the files must be searched</param>
        /// <param name="bFirstFileOnly">Indicates whether to take only the first file or all files</param>
        /// <returns>All file content</returns>
        private string attachFiles(string sKey, string xpath, bool bFirstFileOnly)
        {
            try
            {
                // The UploadPath setting is normalized to end in a separator; the attribute name
                // is the text after the first colon, prefixed by the context path and a dot, e.g.
                // "File:Docs" under "Client" gives "Client.Docs". Any exception becomes an "Error:
                // " string instead of propagating.
                string sPathUpLoad = Prirenor.Settings.CSettingsFactory.Settings["UploadPath"];
                sPathUpLoad = getFullPath(sPathUpLoad);
                string sAttrib = sKey.Substring(sKey.IndexOf(":") + 1);

                if (xpath?.Length>0) 
                {
                    xpath += ".";
                }

                string xPathAttrib = xpath + sAttrib;
                string idEntityContext = xPathAttrib;
                if (idEntityContext.IndexOf(".") > -1)
                {
                    idEntityContext = idEntityContext.Substring(0, idEntityContext.LastIndexOf("."));
                }
                else
                {
                    idEntityContext = "";
                }

                bool supportScopes = m_process.ProcessDefinition.SupportsScopes;
                int context = 0;
                // With scopes, the value at the path is handed to attachXPath, which writes the
                // files and returns names or empty text.
                if (supportScopes)
                {
                    //With scopes
                    if (xPathAttrib.Length > 0)
                    {
                        object xPathObject;
                        if (m_workItem != null)
                        {
                            xPathObject = m_workItem.Scope.getXPath(xPathAttrib);
                        }
                        else
                        {
                            xPathObject = m_process.caseScope.getXPath(xPathAttrib);
                        }

                        return attachXPath(xPathObject, supportScopes, sPathUpLoad);
                    }
                }
                else
                {
                    // Without scopes, files are read from disk under the upload path, then
                    // entityId, key / 1000, key and attribute id, using integer division: key
                    // 12345 gives folder 12\12345. A missing folder attaches nothing; otherwise
                    // every file, or only the first when bFirstFileOnly is set, is added to
                    // m_message's attachments.
                    xPathAttrib = BACEntityManagerUtil.convertXPathToMetadata(xPathAttrib);
                    //Without scopes
                    CEntity entity = BACEntityManagerUtil.GetEMEntityXPath(m_pvEntity, xPathAttrib);
                    CAttribute attrib = BACEntityManagerUtil.GetEMAttXPath(m_pvEntity, xPathAttrib);
                    int idEnt = entity.Id;
                    string sPathFiles = sPathUpLoad + idEnt + @"\{0}\{1}\" + attrib.Id + @"\";

                    // The surrogate key is unboxed as int here, so it must be a boxed int.
                    context = (int)entity.SurrogateKeyValue;
                    sPathFiles = String.Format(sPathFiles, context / 1000, context);
                    //Verify the source file exists
                    if (System.IO.Directory.Exists(sPathFiles))
                    {
                        string[] files = System.IO.Directory.GetFiles(sPathFiles);
                        for (int i = 0; i < files.Length; i++)
                        {
                            m_message.Attachments.Add(files[i]);
                            if (bFirstFileOnly)
                                break;
                        }
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }
        }

        /// <summary>
        /// Verify the path of the files 
        /// </summary>
        /// <param name="sUploadPath">File path</param>
        /// <returns>full path of a directory depending the structure path</returns>
        public string getFullPath(string sUploadPath)
        {
            // Appends the platform separator when it is missing, e.g. "D:\Files" becomes
            // "D:\Files\"; an empty path stays empty.
            if (sUploadPath.Length > 0)
            {
                if (sUploadPath.Substring(sUploadPath.Length - 1) != System.IO.Path.DirectorySeparatorChar.ToString())
                    sUploadPath += System.IO.Path.DirectorySeparatorChar.ToString();
            }
            return sUploadPath;
        }

        /// <summary>
        /// Returns the path of the attachments in string in one of these way record(attached), listAttachments(ArrayList)
        /// </summary>
        /// <param name="xPathObject">Object to represents the path</param>
        /// <param name="supportScopes">Define if the enviroment supports scopes</param>
        /// <param name="sPathUpLoad">Path of the file </param>
        /// <returns>the all files path</returns>
        private string attachXPath(object xPathObject, bool supportScopes, string sPathUpLoad)
        {
            // A single record is attached directly and a list is handled by recursion, with ", "
            // placed before each later result once the text so far is non-empty, e.g. two names
            // give "a.pdf, b.pdf". Null yields empty text, and any other type throws
            // ArgumentException, which attachFiles turns into an "Error: " string.
            string value = string.Empty;

            if (xPathObject != null)
            {
                if (xPathObject is FileUploadRecord)
                {
                    FileUploadRecord record = (FileUploadRecord)xPathObject;
                    value = attachFile(record, supportScopes, sPathUpLoad);
                }
                else if (xPathObject is ArrayList)
                {
                    foreach (var fileRecord in ((ArrayList)xPathObject))
                    {
                        if (!value.Equals(string.Empty))
                        {
                            value += ", ";
                        }
                        value += attachXPath(fileRecord, supportScopes, sPathUpLoad);
                    }
                }
                else
                {
                    throw new ArgumentException("FileUploadRecord or ArrayList expected. Got " + xPathObject.GetType().Name + " instead.");
                }
            }
            return value;
        }

        /// <summary>
        ///   Attachs a file to the message and returns a string representation for the file
        /// </summary>
        /// <param name="record">File record to attach</param>
        /// <param name="supportScopes">Define if the enviroment supports scopes</param>
        /// <param name="sPathUpLoad">Upload path</param>
        /// <returns>the file name when there is no message, else empty</returns>
        private string attachFile(FileUploadRecord record, bool supportScopes, string sPathUpLoad)
        {
            //Get the context
            IBaseEntity entity = record.getParentEntity();
            // The folder is built from the parent entity: upload path, entity type id, id / 1000,
            // id and attribute id, so id 2050 gives 2\2050. Only scoped processes do anything
            // here; without scopes the result is always empty text.
            long context = entity.getId();

            int entityId = entity.getIdEnt();
            string sPathFiles = sPathUpLoad + entityId + @"\" + (context / 1000) + @"\" + context + @"\" + record.getIdAttrib() + @"\";
            if (supportScopes)
            {


                // The folder is created on demand so WriteAllBytes has a target.
                if (!System.IO.Directory.Exists(sPathFiles))
                {
                    System.IO.Directory.CreateDirectory(sPathFiles);
                }

                if (record.getFileName() != null)
                {
                    // With a message, the record's data is written to disk and its path added as
                    // an attachment, returning empty text; without a message nothing is written
                    // and the file name is returned for display.
                    if (m_message != null)
                    {
                        //Create a new file
                        var filePath = sPathFiles + record.getFileName();
                        // The record's file name must resolve inside the folder; names that lead
                        // outside it, such as ones climbing out through "..", throw instead of
                        // being written.
                        if (!IsInsideFolder(sPathFiles, filePath))
                        {
                            throw new ArgumentException("Invalid file name: " + record.getFileName());
                        }
                        var data = UtilCommons.ArrayConvertToByte(record.getData());
                        System.IO.File.WriteAllBytes(filePath, data);
                        m_message.Attachments.Add(sPathFiles + record.getFileName());
                    }
                    else
                    {
                        return record.getFileName();
                    }
                }
            }
            return "";
        }

        private static bool IsInsideFolder(string folder, string filePath)
        {
            // Both paths are normalized to full form. The folder gets a trailing separator so
            // "C:\data\12" does not accept "C:\data\123\x". The file path must be strictly longer,
            // which rejects the folder itself, and the comparison ignores case.
            string fullFolder = System.IO.Path.GetFullPath(folder);
            if (!fullFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                fullFolder += System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(filePath);
            return fullPath.Length > fullFolder.Length && fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        private bool useOrganizationTimeZoneForMessageTemplate()
        {
            // The setting defaults to false; when true, the constructor uses the organization's
            // time zone instead of the caller's.
            return CSettingsFactory.GetBoolean("UseOrganizationTimeZoneForMessageTemplates", false);
        }
    }
}
