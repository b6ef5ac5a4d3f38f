using System;
using System.Data;
using System.Linq;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using Prirenor.DA;
using Prirenor.UtilCommon;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.PAL.Util;
using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Entities;
using PrireNor.WFES.Query.DA;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query
{
    public class CQueryParam
    {
        #region Fields

        protected string m_sAttributePath;
        protected string m_sDisplayAttribOriginal = "";
        protected ArrayList m_arrValue;
        protected short m_iOutputOrder;
        protected short m_iSortOrder;
        protected bool m_bSortAscending;
        protected bool m_bInclude;
        protected bool m_bNullValue;
        protected ESearchType m_eSearchType;
        protected EParamType m_eParamType;
        protected string m_sDisplayAttrib;
        protected string m_sColumnHeader;
        protected EDataType m_eDataType;
        protected int m_iMaxLength;
        protected bool m_Auxiliar;
        protected CQueryParam m_AuxiliarQueryParam;
        protected string m_sAttributeId = "";
        #endregion

        #region Properties
        /// <summary>
        /// Property for getting or setting attribute path
        /// </summary>
        public virtual string AttributePath
        {
            get
            {
                return m_sAttributePath;
            }
            set
            {
                m_sAttributePath = value;
            }
        }

        /// <summary>
        /// Property for getting attribute column name
        /// </summary>
        public virtual string AttributeCol
        {
            get
            {
                // The position is one past the last separator, so a value above zero means a
                // separator was found and the text after it is the column name; a path without one
                // is returned whole.
                int iSepPos = m_sAttributePath.LastIndexOf(QueryConsts.AttrSeparator) + 1;
                if (iSepPos > 0)
                {
                    return m_sAttributePath.Substring(iSepPos);
                }
                else
                {
                    return m_sAttributePath;
                }
            }
        }

        /// <summary>
        /// Property for getting attribute search value count
        /// </summary>
        public virtual int Count
        {
            get
            {
                return m_arrValue.Count;
            }
        }

        /// <summary>
        /// Property for getting or setting attribute output order
        /// </summary>
        public virtual short OutputOrder
        {
            get
            {
                return m_iOutputOrder;
            }
            set
            {
                m_iOutputOrder = value;
            }
        }

        private bool m_LateBinding;

        public bool LateBinding
        {
            get { return m_LateBinding; }
            set { m_LateBinding = value; }
        }

        /// <summary>
        /// Property for getting or setting attribute sort order
        /// </summary>
        public virtual short SortOrder
        {
            get
            {
                return m_iSortOrder;
            }
            set
            {
                m_iSortOrder = value;
            }
        }

        /// <summary>
        /// Property for getting or setting attribute sort type
        /// </summary>
        public virtual bool SortAscending
        {
            get
            {
                return m_bSortAscending;
            }
            set
            {
                m_bSortAscending = value;
            }
        }

        /// <summary>
        /// Property for getting or setting attribute sorting filter
        /// </summary>
        public virtual bool Include
        {
            get
            {
                return m_bInclude;
            }
            set
            {
                m_bInclude = value;
            }
        }

        /// <summary>
        /// Property for getting or setting inclusion filter for null values in result
        /// </summary>
        public virtual bool NullValue
        {
            get
            {
                return m_bNullValue;
            }
            set
            {
                m_bNullValue = value;
            }
        }

        /// <summary>
        /// Property for getting or setting attribute value search mode
        /// </summary>
        public virtual ESearchType SearchType
        {
            get
            {
                return m_eSearchType;
            }
            set
            {
                m_eSearchType = value;
            }
        }

        public virtual EParamType ParameterType
        {
            get
            {
                return m_eParamType;
            }
            set
            {
                m_eParamType = value;
            }
        }

        /// <summary>
        /// Property for getting or setting attribute search terms
        /// </summary>
        public virtual string DisplayAttrib
        {
            // Setting this also records the first non-empty value in DisplayAttribOriginal, which
            // later assignments do not overwrite unless DisplayAttribOriginal is itself set.
            get
            {
                return m_sDisplayAttrib;
            }
            set
            {
                m_sDisplayAttrib = value;

                // check if this is the FIRST display attribute listed
                if (m_sDisplayAttribOriginal.Length == 0)
                {
                    m_sDisplayAttribOriginal = m_sDisplayAttrib;
                }
            }
        }

        /// <summary>
        /// Property for getting or setting attribute column header name
        /// </summary>
        public virtual string ColumnHeader
        {
            get
            {
                return m_sColumnHeader;
            }
            set
            {
                m_sColumnHeader = value;
            }
        }

        /// <summary>
        /// Property for returning the DisplayAttrib attribute without any aliases and ignoring the quotes around it
        /// </summary>
        public virtual string DisplayAttribAlias
        {
            get
            {
                // if empty display attribute, return empty string
                if (m_sDisplayAttrib.Length == 0)
                    return m_sDisplayAttrib;

                // get the alias name
                int iPos = m_sDisplayAttrib.IndexOf(" AS ");
                string sAlias = iPos >= 0 ? m_sDisplayAttrib.Substring(iPos + 4) : m_sDisplayAttrib;

                // ignore the quotes for the alias
                char openChar = CDAUtil.DatabaseProperties.QuotedNameOpenChar.FirstOrDefault();
                char closeChar = CDAUtil.DatabaseProperties.QuotedNameCloseChar.FirstOrDefault();
                // Quotes are removed only when both the opening and the closing character are
                // present, so with bracket quoting "[Client]" becomes "Client" while "[Client"
                // stays as it is.
                if (sAlias[0] == openChar && sAlias[sAlias.Length - 1] == closeChar)
                    return sAlias.Substring(1, sAlias.Length - 2);
                else
                    return sAlias;
            }
        }

        /// <summary>
        /// Property to access attribute search value list
        /// </summary>
        public ArrayList Values
        {
            get { return m_arrValue; }
            // A null assignment is ignored, so the value list is never null after construction.
            set { if (value != null) m_arrValue = value; }
        }

        /// <summary>
        /// Property to set/get attribute data type
        /// </summary>
        public EDataType DataType
        {
            get { return m_eDataType; }
            set { m_eDataType = value; }
        }

        /// <summary>
        /// Property to set/get attribute max length (for string attributes)
        /// </summary>
        public int MaxLength
        {
            get { return m_iMaxLength; }
            set { m_iMaxLength = value; }
        }

        // Smart folder filters (set by CustomColumnFacade, read by CWorkItemQueryDA).
        public bool IsSmartInboxFilterParam { get; set; }
        public bool IsMixedColumn { get; set; }
        public string InternalAlias { get; set; }
        public int? RootEntityId { get; set; }
        public List<CQueryParam> AdditionalFilterQueryParam { get; set; }
        public bool UseDisplayAttribAsFilter { get; set; }
        public ESearchType DisplayAttribFilterType { get; set; }
        public ArrayList DisplayAttribFilterValue { get; set; }
        public string CustomizedAttribFilter { get; set; }
        public PrireNor.Web.Interfaces.QueryEngine.Model.CompositeFilter CompositeFilter { get; set; }
        /// <summary>
        /// Where the wildcard of a Contains filter goes (WildcardPosition: 0 leading, 1 trailing, 2 both).
        /// </summary>
        public int WildcardPosition { get; set; }
        #endregion

        /// <summary>
        /// Initialize CQueryParam members
        /// </summary>
        public CQueryParam()
        {
            // The defaults are an empty path, an empty value list, an integer type, order 0,
            // ascending sort, included, exact match and no parameter type until the first value is
            // added.
            m_sAttributePath = string.Empty;
            m_arrValue = new ArrayList(10);
            m_eDataType = EDataType.Int;

            // search related members
            m_iOutputOrder = m_iSortOrder = 0;
            m_bInclude = m_bSortAscending = true;
            m_eSearchType = ESearchType.Exact;

            // advanced search members
            m_eParamType = EParamType.None;
            m_sDisplayAttrib = string.Empty;
            m_sColumnHeader = string.Empty;
            m_Auxiliar = false;
        }
        #region Public methods

        /// <summary>
        /// Return the display attribute backup
        /// </summary>
        public virtual string DisplayAttribOriginal
        {
            get
            {
                return m_sDisplayAttribOriginal;
            }
            set
            {
                m_sDisplayAttribOriginal = value;
            }
        }

        /// <summary>
        /// property for know if is auxiliar
        /// </summary>
        public bool Auxiliar
        {
            get { return m_Auxiliar; }
            set { m_Auxiliar = value; }
        }

        /// <summary>
        /// Property for save the auxiliar queryparam
        /// </summary>
        public CQueryParam AuxiliarQueryParam
        {
            get { return m_AuxiliarQueryParam; }
            set { m_AuxiliarQueryParam = value; }
        }


        /// <summary>
        /// Return the attribute id
        /// </summary>
        /// <returns>Attribute id</returns>
        public virtual string AttributeId
        {
            get
            {
                return m_sAttributeId;
            }
            set
            {
                m_sAttributeId = value;
            }
        }

        /// <summary>
        /// Add CFilterRange or CFilterReport or object search value to query parameters
        /// </summary>
        /// <param name="oValue">Search value</param>
        public virtual void Add(object oValue)
        {
            // Duplicate values, by ArrayList equality, are skipped silently and do not change the
            // parameter type.
            if (!m_arrValue.Contains(oValue))
            {
                // set parameter type based on values added
                if (m_eParamType == EParamType.None)
                {
                    m_eParamType = oValue is CFilterRange ? EParamType.Range : ((oValue is CFilterReport) ? EParamType.ReportExcel : EParamType.Value);
                }
                else
                {
                    // check if value added has different type to values already added (throw exception)
                    if ((m_eParamType == EParamType.Range && !(oValue is CFilterRange)) ||
                        (m_eParamType == EParamType.Value && oValue is CFilterRange))

                        throw new CWIQueryException(BaseApplicationException.ENumberError.eConditionViolatedParameter,
                            CResources.GetResourceString("CWorkItemQueryDefs_DiffType", "CQueryParam - Value added has different type to values already added"));
                }

                // add params to the list
                m_arrValue.Add(oValue);
            }
        }

        /// <summary>
        /// Add CFilterRange or CFilterReport or object search value to query parameters
        /// </summary>
        /// <param name="oValue">Search value</param>
        public virtual void Add(FilterFavorites oValue)
        {
            // This overload is chosen only when the static type is FilterFavorites; a favorites
            // object passed as object goes to the other overload and is stored as a Value.
            if (!m_arrValue.Contains(oValue))
            {
                // set parameter type based on values added
                if (m_eParamType == EParamType.None)
                {
                    m_eParamType = EParamType.Favorites;
                }
                else
                {
                    // check if value added has different type to values already added (throw exception)
                    if (m_eParamType != EParamType.Favorites)
                        throw new CWIQueryException(BaseApplicationException.ENumberError.eConditionViolatedParameter,
                            CResources.GetResourceString("CWorkItemQueryDefs_DiffType", "CQueryParam - Value added has different type to values already added"));
                }

                // add params to the list
                m_arrValue.Add(oValue);
            }
        }


        /// <summary>
        /// Clear object search values
        /// </summary>
        public virtual void Clear()
        {
            m_arrValue.Clear();
            // Resetting the type lets the parameter accept values of a different kind after
            // clearing.
            m_eParamType = EParamType.None;
        }

        /// <summary>
        /// Clone an instance of CQueryParam class as a value search param
        /// </summary>
        /// <returns>New instance of QueryParam</returns>
        internal CQueryParam CloneAsQueryParameterOnly()
        {
            // The value list is copied so that adding to or clearing the clone does not affect
            // this instance; the values themselves are shared.
            CQueryParam oClone = new CQueryParam();

            oClone.m_sAttributePath = m_sAttributePath;
            oClone.m_arrValue = new ArrayList(m_arrValue);
            oClone.m_eDataType = m_eDataType;
            // The output order is reset to zero so the clone is not treated as an output column.
            oClone.m_iOutputOrder = 0;  // not relevant for query parameters, only for output parameters
            oClone.m_iSortOrder = m_iSortOrder;
            oClone.m_bInclude = m_bInclude;
            oClone.m_bSortAscending = m_bSortAscending;
            oClone.m_eSearchType = m_eSearchType;
            oClone.m_eParamType = m_eParamType;

            oClone.m_sAttributeId = m_sAttributeId;

            // output related members
            if (m_iSortOrder > 0)
            {
                oClone.m_sDisplayAttrib = m_sDisplayAttrib;
                oClone.m_sColumnHeader = m_sColumnHeader;
            }

            // A clone is never auxiliary, and AuxiliarQueryParam and LateBinding are not copied.
            oClone.m_Auxiliar = false;

            return oClone;
        }

        /// <summary>
        /// Clone an instance of CQueryParam class as an output attribute
        /// </summary>
        /// <returns>New instance of QueryParam</returns>
        internal CQueryParam CloneAsOutputOnly()
        {
            // The clone starts with an empty value list, so it carries no search filter, only
            // output and sort settings.
            CQueryParam oClone = new CQueryParam();

            oClone.m_sAttributePath = m_sAttributePath;
            oClone.m_arrValue = new ArrayList();
            oClone.m_eDataType = m_eDataType;
            oClone.m_iOutputOrder = m_iOutputOrder;
            oClone.m_iSortOrder = m_iSortOrder;
            oClone.m_bInclude = m_bInclude;
            oClone.m_bSortAscending = m_bSortAscending;
            oClone.m_eSearchType = m_eSearchType;
            oClone.m_eParamType = m_eParamType;

            oClone.m_sAttributeId = m_sAttributeId;

            // output related members
            if (m_iOutputOrder > 0 || m_iSortOrder > 0)
            {
                oClone.m_sDisplayAttrib = m_sDisplayAttrib;
                oClone.m_sColumnHeader = m_sColumnHeader;
            }

            oClone.m_Auxiliar = false;

            return oClone;
        }

        /// <summary>
        /// Return query param search value collection iterator
        /// </summary>
        /// <returns>Search values enumerator</returns>
        public virtual IEnumerator GetEnumerator()
        {
            return m_arrValue.GetEnumerator();
        }

        /// <summary>
        /// Set DataType format from attribute path
        /// </summary>
        public void SetDataTypeFromPath(int idRootEntity)
        {
            m_eDataType = GetDataTypeFromPath(idRootEntity);
        }

        /// <summary>
        /// Return DataType format from attribute path
        /// </summary>
        EDataType GetDataTypeFromPath(int idRootEntity)
        {
            // The entity is resolved before the name checks because the surrogate key names come
            // from the entity at the end of the path.
            CEntity oEntity = GetQueryEntity(idRootEntity);
            string sName = GetAttributeName();

            // Surrogate keys and the literal names "id" and "guid" are checked before the entity
            // model, case-insensitively; integer keys map to WFInteger and guid keys to WFString.
            if (String.Equals(sName, oEntity.SurrogateKey, StringComparison.OrdinalIgnoreCase)) return EDataType.Int;
            if (String.Equals(sName, "id", StringComparison.OrdinalIgnoreCase)) return EDataType.Int;
            if (String.Equals(sName, oEntity.SurrogateGuidKey, StringComparison.OrdinalIgnoreCase)) return EDataType.VarChar;
            if (String.Equals(sName, "guid", StringComparison.OrdinalIgnoreCase)) return EDataType.VarChar;

            CAttribute oAttribute = GetQueryAttribute(idRootEntity);

            if (oAttribute != null)
                return oAttribute.Type;
            else
            {
                // Unable to find  the entity attribute
                throw new ApplicationException(
                    string.Format(CResources.GetResourceString("CWorkItemQueryDA_InvalidEntityPath", "Invalid Entity Path"),
                    oEntity.Name, sName));
            }
        }


        /// <summary>
        /// Sets LateBinding to true only when the attribute is displayed with the client identifier
        /// render; key columns and "id" or "guid" are always false.
        /// </summary>
        public void SetLateBindingFromPath(int idRootEntity)
        {
            CEntity oEntity = GetQueryEntity(idRootEntity);
            string sName = GetAttributeName();
            
            if (String.Equals(sName, oEntity.SurrogateKey, StringComparison.OrdinalIgnoreCase)) { m_LateBinding = false; return; }
            if (String.Equals(sName, "id", StringComparison.OrdinalIgnoreCase))       { m_LateBinding = false; return; }
            if (String.Equals(sName, oEntity.SurrogateGuidKey, StringComparison.OrdinalIgnoreCase)) { m_LateBinding = false; return; }
            if (String.Equals(sName, "guid", StringComparison.OrdinalIgnoreCase))     { m_LateBinding = false; return; }

            CAttribute oAttribute = GetQueryAttribute(idRootEntity);
            // GetQueryAttribute can return null for an unknown name, and this line reads
            // DisplayType from it without a check.
            this.m_LateBinding = oAttribute.DisplayType == CRender.DisplayTypeClientIdentifier;
        }
        /// <summary>
        /// Set DataType format from attribute path
        /// </summary>
        public virtual void SetDataTypeFromPath(string sEntity)
        {
            // Resolves the named root entity through this parameter's path and then types the
            // attribute against that entity's id.
            CEntity oEntity = GetQueryEntity(sEntity);
            SetDataTypeFromPath(oEntity.Id);
        }

        /// <summary>
        /// Return query entity from attribute path
        /// with root entity from idRootEntity parameter
        /// </summary>
        /// <param name="idRootEntity">Root entity</param>
        /// <returns>Query entity</returns>
        public CEntity GetQueryEntity(int idRootEntity)
        {
            CEntity oEntity = CEntityManager.GetEntity(idRootEntity);
            // Every segment except the last is a hop; the last is the attribute name and is
            // resolved elsewhere, so a single-segment path stays on the root entity.
            string[] arrAttribPath = m_sAttributePath.Split('.');

            if (arrAttribPath.Length > 1)
            {
                for (int i = 0; i < arrAttribPath.Length - 1; i++)
                {
                    string sName = arrAttribPath[i];
                    // An attribute hop follows its related entity; if no attribute matches, a fact
                    // of the same name is tried.
                    CAttribute oAttribute = CEMUtil.GetAttributeByKey(oEntity, sName);

                    if (!UtilCommons.IsNull(oAttribute))
                        oEntity = oAttribute.RelatedEntity;
                    else if (oEntity.Facts.ContainsKey(sName))
                    {
                        CFact oFact = oEntity.Facts[sName];
                        // One-to-one facts cannot be traversed in a search and throw; other
                        // relation types move to the fact's right entity.
                        if (oFact.RelationType != FactRelationType.Single_Single)
                            oEntity = oFact.RightEntity;
                        else
                            throw new ApplicationException(
                                string.Format(CResources.GetResourceString("CWorkItemQueryDA_CannotSearchSSFact", "Cannot Search 1-1 Facts"),
                                    m_sAttributePath));
                    }
                    else
                    {
                        // A segment that is neither an attribute nor a fact stops the walk with
                        // the entity name and the full path in the message.
                        throw new ApplicationException(
                            string.Format(
                                CResources.GetResourceString("CWorkItemQueryDA_InvalidEntityPath", "Invalid Entity Path"),
                                oEntity.Name, m_sAttributePath));
                    }
                }
            }

            return oEntity;
        }

        public bool IsSurrogateKey(string param, int idRootEntity)
        {
            CEntity oEntity = CEntityManager.GetEntity(idRootEntity);
            // Compares only with the root entity's integer surrogate key, ignoring case; the path
            // of this parameter is not used.
            if (param.Equals(oEntity.SurrogateKey, StringComparison.OrdinalIgnoreCase))
                return true;
            return false;

        }
        
        /// <summary>
        /// Return query attribute from attribute path
        /// with root entity from idRootEntity parameter
        /// </summary>
        /// <param name="idRootEntity">Root entity</param>
        /// <returns>CAttribute value</returns>
        public CAttribute GetQueryAttribute(int idRootEntity)
        {
            CEntity oEntity = GetQueryEntity(idRootEntity);
            string sName = GetAttributeName();

            // Can return null when the last segment is not an attribute of the resolved entity;
            // callers decide whether that is an error.
            return CEMUtil.GetAttributeByKey(oEntity, sName);
        }

        /// <summary>
        /// Return attribute name from attribute path
        /// </summary>
        /// <returns>Attribute name</returns>
        public string GetAttributeName()
        {
            // Split never returns an empty array, so the last element always exists; "a.b.c" gives
            // "c" and "" gives "".
            string[] arrAttribPath = m_sAttributePath.Split('.');

            return arrAttribPath[arrAttribPath.Length - 1];
        }

        /// <summary>
        /// Set column header text from its attribute value
        /// </summary>
        /// <param name="stParamInfo">Query param information. Don't care about EParamType</param>
        /// <param name="rootEntity">Root entity associated to attribute path</param>
        internal virtual void SetColumnHeaderFromAttribute(QueryParamInfo stParamInfo, int rootEntity)
        {
            // Any failure, such as an unknown path or a missing resource, is swallowed and leaves
            // ColumnHeader unchanged.
            try
            {
                // get attribute from path in EM
                var oAttrib = BACEntityManagerUtil.GetEMAttXPath(CEntityManager.GetEntity(rootEntity), stParamInfo.sPath);

                // get resource display name
                ColumnHeader = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                    PrireNor.Defs.eMetadataType.ATTRIB,
                    "attribDisplayName",
                    Convert.ToInt32(oAttrib.Id),
                    oAttrib.DisplayName);
            }
            catch { }
        }

        /// <summary>
        /// Set column header name from its attribute fullname 
        /// </summary>
        /// <param name="stParamInfo">Query param information</param>
        /// <param name="idQueryForm">Query form Id</param>
        /// <param name="idQueryFormEntity">Query form Entity Id</param>
        public void SetColumnHeaderFromPath(QueryParamInfo stParamInfo, int idQueryForm, int idQueryFormEntity)
        {
            CEntity oEntity = GetQueryEntity(idQueryFormEntity);
            string sName = GetAttributeName();

            // Surrogate keys and the "id" or "guid" columns have no render, so they take the path
            // itself as header with no display attribute.
            if (String.Equals(sName, oEntity.SurrogateKey, StringComparison.OrdinalIgnoreCase))
            {
                SetDefaultColumnHeader();
                return;
            }

            if (String.Equals(sName, "id", StringComparison.OrdinalIgnoreCase))
            {
                SetDefaultColumnHeader();
                return;
            }

            if (String.Equals(sName, oEntity.SurrogateGuidKey, StringComparison.OrdinalIgnoreCase))
            {
                SetDefaultColumnHeader();
                return;
            }

            if (String.Equals(sName, "guid", StringComparison.OrdinalIgnoreCase))
            {
                SetDefaultColumnHeader();
                return;
            }

            SetColumnHeaderFromPathAttribute(stParamInfo, idQueryForm, idQueryFormEntity);
        }

        /// <summary>
        /// Set column header name from its attribute fullname (specific behavior for attributes)
        /// </summary>
        /// <param name="stParamInfo">Query param information</param>
        /// <param name="idQueryForm">Query form Id</param>
        /// <param name="idQueryFormEntity">Query form Entity Id</param>
        void SetColumnHeaderFromPathAttribute(QueryParamInfo stParamInfo, int idQueryForm, int idQueryFormEntity)
        {
            // Header lookup runs in three stages: renders on the query form itself, then renders
            // of the attribute on other forms mapped to this form, then customized result columns.
            // The first stage returns on a match; the later two throw only if neither matches.
            Boolean bRangeTypeEquals = false;

            IResourceCatalog dacatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;

            int iAttribId = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.QueryEngine.IParameterUtilServices>.Service.GetQueryParamAttribFromPath(stParamInfo.sPath, idQueryFormEntity);

            CWorkItemQueryDA oWIQDA = new CWorkItemQueryDA();
            DataTable dtResults = oWIQDA.GetRendersForForm(idQueryForm);
            // First stage: a form render matches when its attribute id and its XPath, ignoring
            // case, equal this parameter's.
            if (dtResults.Rows.Count > 0)
            {
                foreach (DataRow row in dtResults.Rows)
                {
                    if (!UtilCommons.IsNull(row["idAttrib"]))
                    {
                        string sRenderXPath = UtilCommons.NullToString(row["XPath"], "");

                        //Change: Added verification of range, when the query is family.
                        if (Convert.ToInt32(row["idAttrib"]) == iAttribId && sRenderXPath.Length > 0 && string.Compare(sRenderXPath, stParamInfo.sPath, true) == 0)
                        {
                            if (UtilCommons.NullToString(row["rdrXML"], "") != string.Empty)
                            {
                                // A render whose XML has no RangeType, or has "NONE" in any case,
                                // matches any range type; otherwise the range type must equal this
                                // parameter's exactly, case-sensitively.
                                var xmlDoc = new XmlDocument { InnerXml = row["rdrXML"].ToString() };

                                XmlNode nodeRender = xmlDoc.SelectSingleNode("RENDER/RangeType");

                                if (nodeRender != null && nodeRender.InnerText.ToUpper() != "NONE")
                                {
                                    if (stParamInfo.sRangeType == nodeRender.InnerText)
                                        bRangeTypeEquals = true;
                                }
                                else
                                    bRangeTypeEquals = true;
                            }
                            else
                                bRangeTypeEquals = true;

                            if (bRangeTypeEquals)
                            {
                                // A render's own display name takes priority over the attribute's
                                // display name, and both go through the resource catalog for
                                // translation.
                                if (!UtilCommons.IsEmpty(row["rdrDisplayName"]))
                                {
                                    ColumnHeader = dacatalog.GetStringMetadata(
                                        eMetadataType.RENDER,
                                        "rdrDisplayName", Convert.ToInt32(row["idRender"]), row["rdrDisplayName"].ToString()
                                    );
                                }
                                else
                                {
                                    ColumnHeader = dacatalog.GetStringMetadata(
                                        eMetadataType.ATTRIB,
                                        "attribDisplayName", Convert.ToInt32(row["idAttrib"]),
                                        UtilCommons.NullToString(row["attribDisplayName"], "")
                                    );
                                }
                                DisplayAttrib = UtilCommons.NullToString(row["DisplayAttribName"], "");

                                // Returning here skips the later stages, including the customized
                                // columns.
                                return;
                            }
                        }
                    }
                }
            }

            //Change: When the range is not null and the search type is not exact this filter doesn't cloud.
            dtResults = oWIQDA.GetRendersForAttrib(iAttribId, (stParamInfo.sRangeType == "NONE" && stParamInfo.sSearchType == "EXACT"));
            Boolean bFound = false;
            if (dtResults.Rows.Count > 0)
            {

                foreach (DataRow row in dtResults.Rows)
                {
                    string sXPath = "";
                    // The candidate path is the attribute name, plus the display attribute when
                    // there is one, for example "Client.Name"; GetPathFromRender may rewrite it
                    // relative to the query form.
                    if (!UtilCommons.IsNull(row["AttribName"]))
                    {
                        sXPath = row["AttribName"].ToString();
                        if (!UtilCommons.IsNull(row["DisplayAttribName"]))
                        {
                            sXPath += "." + row["DisplayAttribName"].ToString();
                        }
                    
                    }
                    int formId = Convert.ToInt32(row["idForm"]);

                    if (oWIQDA.GetPathFromRender(ref sXPath, formId, idQueryForm))
                    {
                        // A match is either the path itself or the path followed by the row's
                        // display attribute, both compared in lower case.
                        if (stParamInfo.sPath.ToLower() == sXPath.ToLower() ||
                            stParamInfo.sPath.ToLower() + "." + UtilCommons.NullToString(row["DisplayAttribName"], "").ToLower() == sXPath.ToLower())
                        {
                            if (!UtilCommons.IsEmpty(row["rdrDisplayName"]))
                            {
                                ColumnHeader = dacatalog.GetStringMetadata(eMetadataType.RENDER,
                                    "rdrDisplayName", Convert.ToInt32(row["idRender"]), row["rdrDisplayName"].ToString());
                            }
                            else
                            {
                                ColumnHeader = dacatalog.GetStringMetadata(eMetadataType.ATTRIB,
                                    "attribDisplayName", Convert.ToInt32(row["idAttrib"]), UtilCommons.NullToString(row["attribDisplayName"], ""));
                            }
                            DisplayAttrib = UtilCommons.NullToString(row["DisplayAttribName"], "");
                            bFound = true;
                            break;
                        }
                    }
                }
            }
            // Customized columns are always checked when the form renders did not match, and a
            // match here overwrites any header found in the previous stage.
            var dtCustomizedReports = oWIQDA.GetCustomizedColumnssForAttrib(iAttribId);
            if (dtCustomizedReports.Rows.Count > 0)
            {
                foreach (DataRow row in dtCustomizedReports.Rows)
                {
                    if (!UtilCommons.IsNull(row["idAttribute"]))
                    {
                        string sRenderXPath = UtilCommons.NullToString(row["custResultColumnPath"], "");
                        // Matching is by attribute id and by column path, ignoring case, as for
                        // form renders.
                        if (Convert.ToInt32(row["idAttribute"]) == iAttribId && sRenderXPath.Length > 0 && string.Compare(sRenderXPath, stParamInfo.sPath, true) == 0)
                        {
                            if (!UtilCommons.IsEmpty(row["custResultColumnDisplayName"]))
                            {
                                ColumnHeader = dacatalog.GetStringMetadata(
                                    eMetadataType.CUSTOMIZEDRESULTCOLUMN,
                                    "custResultColumnDisplayName", Convert.ToInt32(row["idCustomizedResultColumn"]), row["custResultColumnDisplayName"].ToString()
                                );
                            }
                            else
                            {
                                ColumnHeader = dacatalog.GetStringMetadata(
                                    eMetadataType.ATTRIB,
                                    "attribDisplayName", Convert.ToInt32(row["idAttrib"]),
                                    UtilCommons.NullToString(row["attribDisplayName"], "")
                                );
                            }
                            DisplayAttrib = UtilCommons.NullToString(row["DisplayAttribName"], "");
                            bFound = true;
                            break;
                        }
                    }
                }
            }
            // Reaching this point without a match in either later stage means no header could be
            // found for the path, and the method throws with the path in the message.
            if (!bFound)
            {
                throw new ApplicationException(
                    string.Format(CResources.GetResourceString("CQuery_RenderNotFound", "Query - Render associated with query parameter not found. Render path: {0}"), stParamInfo.sPath)
                );
            }
        }

        /// <summary>
        /// Set the column header attribute to the default value
        /// </summary>
        private void SetDefaultColumnHeader()
        {
            // The display attribute is cleared so that key columns are output without a display
            // attribute.
            m_sDisplayAttrib = string.Empty;
            m_sColumnHeader = m_sAttributePath;
        }

        /// <summary>
        /// Return query entity from attribute path
        /// with root entity from sRootEntity parameter
        /// </summary>
        /// <param name="sRootEntity">Root entity</param>
        /// <returns>Query entity</returns>
        public CEntity GetQueryEntity(string sRootEntity)
        {
            CEntity oEntity = CEntityManager.GetEntity(sRootEntity);
            string[] arrAttribPath = m_sAttributePath.Split('.');
            // Segments are skipped by comparing their text with the last one, so any earlier
            // segment with the same name as the attribute is skipped as well; the int overload
            // skips by position instead.
            string sAttribName = arrAttribPath[arrAttribPath.Length - 1];

            if (arrAttribPath.Length > 1)
            {
                //Change: When the search is for an attribute, the last element not containts the entity.
                foreach (string sName in arrAttribPath)
                {
                    if (sName != sAttribName)
                    {

                        CAttribute oAttribute = CEMUtil.GetAttributeByKey(oEntity, sName);

                        if (!UtilCommons.IsNull(oAttribute))
                            oEntity = oAttribute.RelatedEntity;
                        else if (oEntity.Facts.ContainsKey(sName))
                        {
                            CFact oFact = oEntity.Facts[sName];
                            if (oFact.RelationType != FactRelationType.Single_Single)
                                oEntity = oFact.RightEntity;
                            else
                                throw new ApplicationException(
                                    string.Format(CResources.GetResourceString("CWorkItemQueryDA_CannotSearchSSFact", "Cannot Search 1-1 Facts"),
                                        m_sAttributePath));
                        }
                        else
                        {
                            throw new ApplicationException(
                                string.Format(
                                    CResources.GetResourceString("CWorkItemQueryDA_InvalidEntityPath", "Invalid Entity Path"),
                                    oEntity.Name, m_sAttributePath));
                        }
                    }
                }
            }

            return oEntity;
        }
    #endregion
    }
}
