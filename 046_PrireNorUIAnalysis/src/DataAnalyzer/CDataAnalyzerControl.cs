/*
 * Loads a cached query result as a DataTable, works out which dimensions, measures and dimension
 * filters are selected, groups the rows through CDataAnalyzer and hands the outcome to the page as
 * JSON, an Excel export or JavaScript and HTML fragments. Page_Load and GetGraphicalAnalysisData
 * first call ExtractAllData, which fills the shared fields m_table, m_SelectedDimensions,
 * m_SelectedMeasures, m_DimensionsFilters, m_LastSelectedDimension and m_CacheKey. The render and
 * JSON methods only read those fields, so they must run after extraction. The cache key is
 * query-string-like text of name=value pairs joined by '&'. GetHiddens writes it into a hidden
 * field with '&' swapped for ','. On the Excel postback, Page_Load swaps it back.
 */
using System;
using System.Configuration;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using PrireNor.UI.Util;
using System.Xml.Serialization;


using PrireNor.UI.Analysis.DataAnalyzer;
using PrireNor.UI.Analysis.DataAnalyzer.VO;

using PrireNor.UI.Analysis.ExceptionManagement;


using PrireNor.UI.WFBase;
using PrireNor.BL.User;
using PrireNor.Render.Util;
using PrireNor.Util;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.GraphicAnalysis;
using Prirenor.UtilCommon.JSON;
using CASP = PrireNor.UI.Util.CASP;
using CHTML = PrireNor.UI.Util.CHTML;
using CResourceManager = PrireNor.UI.WFBase.CResourceManager;
using SecurityUtils = PrireNor.Util.SecurityUtils;
using System.Linq;

namespace PrireNor.UI.Analysis.DataAnalyzer
{
    public class CDataAnalyzerControl : PrireNor.UI.WFBiz.CSite
    {
        /// <summary>
        /// Shared helper for parsing cache keys, resolving column ids and display names. Every
        /// extraction and render method in this class goes through it.
        /// </summary>
        private DataAnalyzerUtil _dataAnalizerUtil = new DataAnalyzerUtil();

        #region Members

        /// <summary>
        /// The site whose Request is read through PageContext. The constructors set it; if it is
        /// still null, PageContext falls back to this control.
        /// </summary>
        private PrireNor.UI.WFBase.CSite m_context;

        /// <summary>
        /// Lazily resolves the request context, so GetKeyValueList works even when no context was
        /// supplied.
        /// </summary>
        private PrireNor.UI.WFBase.CSite PageContext
        {
            get
            {
                if (null == m_context)
                    m_context = this;

                return m_context;
            }
        }

        /// <summary>
        /// Gets the key value list depending of the mechanism to resolve the return URL
        /// </summary>
        private NameValueCollection GetKeyValueList()
        {
            NameValueCollection keyValuesList = null;

            if (keyValuesList == null)
            {
                // When the query string has entries, they go through CReturnURL, which may expand
                // encoded parameters. Otherwise the posted form collection is used as it is.
                if (PageContext.Request.QueryString.Count > 0)
                {
                    string sRootedReturnURL = "";
                    // ResolveParameterList fills the rooted return URL through the ref argument;
                    // only the returned collection is kept here.
                    keyValuesList = new CReturnURL().ResolveParameterList(PageContext.Request.QueryString, ref sRootedReturnURL);
                }
                else
                    keyValuesList = PageContext.Request.Form;
            }

            return keyValuesList;

        }

        #endregion

        #region Properties

        //Disponibles para las paginas (solo lectura)
        public List<DimensionInfo> AllDimensions
        {
            get { return m_AllDimensions; }
        }

        public List<MeasureInfo> AllMeasures
        {
            get { return m_AllMeasures; }
        }

        /// <summary>
        /// Dimension names as strings, in selection order. The last entry decides
        /// LastSelectedDimension and the merge break column in the JSON output.
        /// </summary>
        public ArrayList SelectedDimensions
        {
            get { return m_SelectedDimensions; }
        }

        /// <summary>
        /// The column id resolved from the last selected dimension, or an empty string when no
        /// dimension is selected.
        /// </summary>
        public string LastSelectedDimension
        {
            get { return m_LastSelectedDimension; }
        }

        /// <summary>
        /// Maps each measure key to one or more aggregation function names. One key can hold
        /// several values, for example Amount → sum and avg.
        /// </summary>
        public NameValueCollection SelectedMeasures
        {
            get { return m_SelectedMeasures; }
        }

        /// <summary>
        /// Maps a dimension name to its filter text. For date dimensions the text is split on '_'
        /// into year, quarter and month parts.
        /// </summary>
        public Hashtable DimensionsFilters
        {
            get { return m_DimensionsFilters; }
        }
        #endregion

        /// <summary>
        /// Both lists are filled from ExtractQueryInformation on the fixed table, so they describe
        /// every column the page can offer, not only the selected ones.
        /// </summary>
        protected List<DimensionInfo> m_AllDimensions;
        protected List<MeasureInfo> m_AllMeasures;

        /// <summary>
        /// Selection state. It is rebuilt on every ExtractAllData call, either from the request
        /// parameters or from cube information.
        /// </summary>
        protected ArrayList m_SelectedDimensions;
        protected string m_LastSelectedDimension;
        protected NameValueCollection m_SelectedMeasures;
        protected Hashtable m_DimensionsFilters;

        /// <summary>
        /// Copy of the dataset's CASETABLE after FixDataTable. It is the source for grouping and
        /// for all column lookups by id or header.
        /// </summary>
        protected DataTable m_table;

        /// <summary>
        /// Result of grouping. It becomes an empty table (in GetGraphicalAnalysisData) or null (in
        /// Page_Load) when the grouping returns the source table itself. GetJSONData treats both as
        /// no data.
        /// </summary>
        protected DataTable m_dtGroupedData;

        /// <summary>
        /// Only the parameterless and three-argument constructors set this. ExtractAllData's
        /// key-building branch and GetHiddens call it, so instances built from the context-only
        /// constructor must not reach those paths.
        /// </summary>
        protected PrireNor.WFES.Query.Processor.IQueryProcessorFacade _queryProcessorFacade;

        /// <summary>
        /// Label text is filled in Page_Load from the resource entries of the same name.
        /// </summary>
        protected System.Web.UI.WebControls.Label downValueLocalizable;
		
        protected System.Web.UI.WebControls.Label upValueLocalizable;
		
        /// <summary>
        /// Full query key used to fetch the dataset. ExtractAllData sets it; GetHiddens fills it
        /// lazily when it is still empty.
        /// </summary>
        private string m_CacheKey;
        
        /// <summary>
        /// A new analyzer is created on every ExtractAllData call. AnalyzeData relies on it, so
        /// grouping must come after extraction.
        /// </summary>
        private CDataAnalyzer m_analyzer;

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent attaches Page_Load before the base initialisation runs, so the
            // handler is in place by the time the Load event fires.
            base.OnInit(e);
        }
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }




        #region constructors

        /// <summary>
        /// Page constructor. The control is its own context and creates its own query processor
        /// facade.
        /// </summary>
        public CDataAnalyzerControl()
            : base()
        {
            
            m_context = this;
            _queryProcessorFacade = new PrireNor.WFES.Query.Processor.QueryProcessorFacade();
        }

        /// <summary>
        /// Used by the static JSON helpers, which only need GetDataSet and the case lookup tables.
        /// No query processor facade is set.
        /// </summary>
        public CDataAnalyzerControl(PrireNor.UI.WFBase.CSite context)
            : base()
        {
            m_context = context;
        }

        /// <summary>
        /// Lets the caller supply both the request context and the query processor facade.
        /// </summary>
        public CDataAnalyzerControl(PrireNor.UI.WFBase.CSite context, PrireNor.WFES.Query.Processor.IQueryProcessorFacade queryProcessorFacade)
            : base()
        {
            m_context = context;
            _queryProcessorFacade = queryProcessorFacade;
        }

        #endregion

        /// <summary>
        /// Gets the data dimension as JSON.
        /// </summary>
        /// <param name="sCacheKey">The s cache key.</param>
        /// <param name="sDimensions">The s dimensions.</param>
        /// <param name="sMeasures">The s measures.</param>
        /// <param name="sDimensionsFilters">The s dimensions filters.</param>
        public JSONObject GetGraphicalAnalysisData(string sCacheKey, string sDimensions, string sMeasures, string sDimensionsFilters)
        {
            // Null arguments make ExtractAllData fall back to the matching hidden request fields.
            this.ExtractAllData(sCacheKey, sDimensions, sMeasures, sDimensionsFilters);

            // Grouping needs at least one dimension and one measure; otherwise the JSON is built
            // from an empty table.
            if (m_SelectedDimensions.Count > 0 && m_SelectedMeasures.Count > 0)
            {
                //Analyze data
                m_dtGroupedData = this.AnalyzeData(m_table, m_SelectedDimensions, m_SelectedMeasures, m_DimensionsFilters, m_LastSelectedDimension);
                // DataTable does not override Equals, so this checks for the very same instance.
                // That means AnalyzeData handed back its input, and the ungrouped rows are
                // replaced by an empty table.
                if (m_dtGroupedData.Equals(m_table))
                {
                    m_dtGroupedData = new DataTable();
                }
            }
            else
                m_dtGroupedData = new DataTable();

            // GetDataTableAsJSON copies m_dtGroupedData. Both branches above guarantee that it is
            // not null here.
            return GetDataTableAsJSON();
        }

        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <param name="key">The key.</param>
        public string GetResource(string key)
        {
            // An empty or missing resource yields an empty string. Any other text goes through
            // DataAnalyzerUtil.EscapeXmlChars before being returned.
            string res = CResourceManager.RM.GetString(key);
            if (string.IsNullOrEmpty(res))
                return string.Empty;
            else
                return DataAnalyzerUtil.EscapeXmlChars(res);
        }

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void Page_Load(object sender, System.EventArgs e)
        {
            // Localized captions for the up/down value labels declared on the page.
            this.upValueLocalizable.Text = CResourceManager.RM.GetString("upValueLocalizable");
            this.downValueLocalizable.Text = CResourceManager.RM.GetString("downValueLocalizable");

            bool bToExcel;
            // The export flag comes from the form on a postback and otherwise from ReadQFString
            // with a "false" default. Convert.ToBoolean returns false for a null string but throws
            // FormatException for text that is not a boolean.
            if (Request.Form.Count > 0)
                bToExcel = Convert.ToBoolean(this.PageContext.Request.Form["x2xls"]);
            else
                bToExcel = Convert.ToBoolean(((CASP)this.A).ReadQFString("x2xls", "false"));

            // The cache key is taken from the form only when exporting. Otherwise it stays empty,
            // and ExtractAllData builds the key from the request.
            string cacheKeyGraphicAnalysis = "";
            if (bToExcel)
            {
                cacheKeyGraphicAnalysis = this.PageContext.Request.Form["h_CacheKey"];
                // Undoes the ',' encoding that GetHiddens applied to '&'. For example "a=1,b=2"
                // becomes "a=1&b=2".
                if (null != cacheKeyGraphicAnalysis)
                    cacheKeyGraphicAnalysis = cacheKeyGraphicAnalysis.Replace(',', '&');
            }

            // Must run before grouping, because it fills m_table, the selections and m_analyzer.
            this.ExtractAllData(cacheKeyGraphicAnalysis);

            string sAction = Request.Form.Count > 0 ? this.PageContext.Request.Form["h_Action"] : ((CASP)this.A).ReadQFString("h_Action", string.Empty);
            if (m_SelectedDimensions.Count > 0 && m_SelectedMeasures.Count > 0)
            {
                //Analyze data
                m_dtGroupedData = this.AnalyzeData(m_table, m_SelectedDimensions, m_SelectedMeasures, m_DimensionsFilters, m_LastSelectedDimension);

                //Si se quiere exportar a Excel
                if (bToExcel && null != cacheKeyGraphicAnalysis && cacheKeyGraphicAnalysis.Length>0)
                    this.ExportToExcel(m_dtGroupedData);

                // Null here, rather than an empty table, makes GetJSONData return an empty string.
                if (m_dtGroupedData.Equals(m_table))
                { 
                    m_dtGroupedData = null;
                }
            }

        }

        /// <summary>
        /// Extracts All the Data (data and metadata).
        /// </summary>
        /// <param name="sCacheKey"></param>
        protected void ExtractAllData(string sCacheKey)
        {
            // Passing nulls makes dimensions, measures and filters come from the request.
            this.ExtractAllData(sCacheKey, null, null, null);
        }

        /// <summary>
        /// Extracts All the Data (data and metadata).
        /// </summary>
        /// <param name="sCacheKey"></param>
        protected void ExtractAllData(string sCacheKey, string sDimensions, string sMeasures, string sDimensionsFilters)
        {
            try
            {
                // The operation cache stays registered for the whole extraction. The finally block
                // unregisters it even when GetDataSet throws.
                PrireNor.Cache.CCacheManager.RegisterOperationCache();

                NameValueCollection keyValuesList = null;
                DataSet dsGA = null; //ds to work with

                m_analyzer = new CDataAnalyzer();

                // A key of "|" is handled like an empty key: the else branch builds a new key from
                // the request.
                if (null != sCacheKey && sCacheKey.Length > 0 && sCacheKey != "|")
                {
                    this.m_CacheKey = sCacheKey;
                    //Parse cache key to NameValueCollection
                    keyValuesList = _dataAnalizerUtil.GetNameValueCollectionFromKey(sCacheKey);

                    string rootedReturnUrl = "";
                    keyValuesList = new CReturnURL().ResolveParameterList(keyValuesList, ref rootedReturnUrl);

                    //Si se ha enviado información de ejes se procede a añadirla
                    if (IsNull(sDimensions))
                        sDimensions = GetFromRequest("h_Dimensions", string.Empty);

                    // Filters are only gathered when at least one dimension is selected.
                    if (sDimensions.Length > 0)
                    {
                        if (IsNull(sDimensionsFilters))
                            sDimensionsFilters = GetFromRequest("h_dimensionfilter", string.Empty); 

                        // With no filter string supplied, filters come either from the raw
                        // h_dimensionfilter form field or from one field per dimension.
                        if (IsNull(sDimensionsFilters))
                        {
                            // Turns the lowercase encoded comma back into a literal one so the
                            // split below works. For example "Region%2cYear" becomes
                            // "Region,Year".
                            sDimensions = sDimensions.Replace("%2c", ",");

                            //Si el plugin envía el filtro lo guardo en el keyValuesList, la idea es obviar el uso del request que es cambiante
                            string sValor = Request.Form["h_dimensionfilter"];
                            // Format here is '|'-separated name=value pieces, such as
                            // "Year=2010|Region=North", which adds two entries. Every piece must
                            // contain '=', or the index [1] throws IndexOutOfRangeException.
                            // Pieces with an empty value are skipped.
                            if (!IsNull(sValor) && sValor != "undefined")
                            {
                                string[] aFiltros = sValor.Split('|');
                                foreach (string sFiltro in aFiltros)
                                {
                                    string sNombre = sFiltro.Split('=')[0];
                                    sValor = sFiltro.Split('=')[1];
                                    if (sFiltro.Length > 0 && sValor.Length > 0)
                                        keyValuesList.Add(sNombre, sValor);
                                }
                            }
                            else//si son compatibles hacia atras uso los filtros que estan por linea de eje separado con guion bajo
                            {
                                // Each selected dimension is looked up in its own
                                // h_dimensionfilter_<dimension> field. Only non-empty names and
                                // values are copied in under that same field name.
                                string[] aDimensions = sDimensions.Split(',');
                                foreach (string sDimension in aDimensions)
                                {
                                    sValor = ((CASP)this.A).ReadQFString("h_dimensionfilter_" + sDimension, string.Empty);
                                    if (sDimension.Length > 0 && sValor.Length > 0)
                                        keyValuesList.Add("h_dimensionfilter_" + sDimension, sValor);
                                }
                            }

                        }
                        else
                        {
                            // Explicit filters are '&'-separated name=value pairs. For example
                            // "h_dimensionfilter_Year=2010&x=" adds only the first pair, because
                            // empty names or values are skipped. Every pair must contain '='.
                            string[] aFiltros = sDimensionsFilters.Split('&');
                            foreach (string sFiltro in aFiltros)
                            {
                                string sNombre = sFiltro.Split('=')[0];
                                string sValor = sFiltro.Split('=')[1];
                                if (sNombre.Length > 0 && sValor.Length > 0)
                                    keyValuesList.Add(sNombre, sValor);
                            }
                        }
                    }

                    if (IsNull(sMeasures))
                        sMeasures = GetFromRequest("h_Measures", string.Empty);

                    // NameValueCollection.Add appends rather than replaces. If the parsed key
                    // already carried h_Dimensions or h_Measures, that key then holds both values.
                    keyValuesList.Add("h_Dimensions", sDimensions);
                    keyValuesList.Add("h_Measures", sMeasures);
                    

                }
                else
                {
                    // With no usable key, the parameters come from the form on a postback, or else
                    // from a fresh collection parsed from the query string.
                    keyValuesList =
                        (Request.Form.Count > 0) ? Request.Form : HttpUtility.ParseQueryString(Request.QueryString.ToString());
                    QueryParameterProcessor qpp = new QueryParameterProcessor();
                    // The key is derived from the request parameters and the current user's id.
                    this.m_CacheKey = qpp.GetCacheKey(
                        keyValuesList, _queryProcessorFacade,
                        ((CUser)PageContext.GetUserObject()).Credential.UserId);
                    //Siempre agregarle h_PageSize
                    if (!m_CacheKey.Contains("h_PageSize"))
                        m_CacheKey += "&h_PageSize=0";
                }
                
                
                // Fetches every row of the query. GetDataSet asks for no pagination.
                dsGA = GetDataSet(m_CacheKey);

                // Works on a copy, so the column fixes below leave the dataset's own table
                // unchanged. GetCubeData still receives the original table.
                m_table = dsGA.Tables["CASETABLE"].Copy();

                // A non-numeric h_idCube makes Convert.ToInt32 throw. Cube settings are used only
                // when no form fields were posted, so a postback's own selection wins.
                int idCube = Convert.ToInt32(this.GetFromRequest("h_idCube", "0"));
                //Only when the page is not a post back
                if (idCube > 0 && Request.Form.Count == 0)
                {
                    this.GetCubeData(idCube, dsGA.Tables["CASETABLE"]);
                }
                else
                {
                    // Selections are parsed from the merged parameter list built above.
                    QueryParameterProcessor qpp = new QueryParameterProcessor();
                    m_SelectedDimensions = qpp.ExtractSelectedDimensions(keyValuesList);
                    m_SelectedMeasures = qpp.ExtractSelectedMeasures(m_table, keyValuesList);
                    m_DimensionsFilters = qpp.ExtractDimensionsFilters(m_SelectedDimensions, keyValuesList);
                }
                //Prepare the data

                IDataAnalyzerFacade daf = new DataAnalyzerFacade();
                // FixDataTable receives the selected dimensions, so it has to run after the
                // selection is known.
                m_table = daf.FixDataTable(m_table, m_SelectedDimensions);

                DataAnalyzerQueryInformation dataAnalyzerInformation = null;

                dataAnalyzerInformation = daf.ExtractQueryInformation(
                    m_table
                    );

                
                m_AllDimensions = dataAnalyzerInformation.Dimensions;
                m_AllMeasures = dataAnalyzerInformation.Measures;
                // For example, selected dimensions ["Region","Year"] give the column id that
                // GetSelectedId returns for "Year". With no selection the value is an empty
                // string.
                m_LastSelectedDimension = (m_SelectedDimensions.Count > 0) ? _dataAnalizerUtil.GetSelectedId(m_table,
                    m_SelectedDimensions[m_SelectedDimensions.Count - 1].ToString()) : string.Empty;
            }
            finally
            {
                //Unset operation cache
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            }

        }

        /// <summary>
        /// Gets the selected id.
        /// </summary>
        /// <param name="value">The value.</param>
        private string GetSelectedId(string value)
        {
            // Returns the name of the first column whose COLUMNHEADER extended property equals
            // value, or value itself when none matches. A column "C12" with header "Region" maps
            // "Region" to "C12", while "C12" stays "C12".
            foreach (DataColumn dc in m_table.Columns)
            {
                if ((dc.ExtendedProperties["COLUMNHEADER"] != null) && (dc.ExtendedProperties["COLUMNHEADER"].Equals(value)))
                    return dc.ToString();
            }
            return value;
        }

        /// <summary>
        /// Fixes the boolean columns.
        /// </summary>
        private void FixBooleanColumns()
        {
            // Names are collected first, because adding and removing columns while enumerating
            // Columns would throw.
            ArrayList columnsToFix = new ArrayList();
            foreach (DataColumn dcFix in m_table.Columns)
            {
                //Only fix columns that are understood as numeric on c#
                if (dcFix.DataType.Name.Equals("Decimal") || dcFix.DataType.Name.Equals("Int16"))
                    //Only fix columns that are supposed to be boolean on PrireNor
                    if (dcFix.ExtendedProperties.Contains(QueryConsts.AttributeDataTypeProperty))
                        if ((Prirenor.DA.Defs.EDataType)(dcFix.ExtendedProperties[QueryConsts.AttributeDataTypeProperty]) == Prirenor.DA.Defs.EDataType.Boolean)
                            columnsToFix.Add(dcFix.ColumnName);
            }
            foreach (string fix in columnsToFix)
            {
                DataColumn dcOld = m_table.Columns[fix];
                // Renaming the old column first frees the original name for the new bool column.
                dcOld.ColumnName = fix + "_Temp";
                DataColumn dcNew = new DataColumn(fix, typeof(bool));
                m_table.Columns.Add(dcNew);
                foreach (DataRow drOld in m_table.Rows)
                {
                    // Only values whose text is exactly "1" become true; any other non-null value
                    // becomes false, and DBNull is left as DBNull.
                    if (drOld[dcOld] != DBNull.Value)
                        drOld[fix] = (drOld[dcOld].ToString() == "1") ? true : false;
                }
                //set extended properties
                foreach (string extProp in dcOld.ExtendedProperties.Keys)
                {
                    if (!m_table.Columns[fix].ExtendedProperties.Contains(extProp))
                        m_table.Columns[fix].ExtendedProperties.Add(extProp, dcOld.ExtendedProperties[extProp].ToString());    
                }
                
                // The new column was appended, so the fixed column moves to the end of the column
                // order.
                m_table.Columns.Remove(dcOld);
            }
        }

        /// <summary>
        /// Exports to excel.
        /// </summary>
        /// <param name="dtData">The dt data.</param>
        private void ExportToExcel(DataTable dtData)
        {
            // Hands the table and this page to ExcelReportWriter, which produces the export.
            new PrireNor.Render.Old.Util.ExcelReportWriter(this)
                .exportToExcel(dtData);
        }

        /// <summary>
        /// Gets the cube data.
        /// </summary>
        /// <param name="idCube">The id cube.</param>
        /// <param name="dtCaseTable">The dt case table.</param>
        private void GetCubeData(int idCube, DataTable dtCaseTable)
        {
            
            // All three selections are reset, so nothing from an earlier extraction survives.
            m_SelectedDimensions = new ArrayList();
            m_SelectedMeasures = new NameValueCollection();
            m_DimensionsFilters = new Hashtable();

            IDataAnalyzerFacade daf;
            daf = new DataAnalyzerFacade();
            DataAnalyzerQueryInformation dataAnalyzerInformation = null;
            dataAnalyzerInformation = daf.GetCubeInformation
				(
				dtCaseTable, 
				idCube
				);


            // Starts from the cube's dimension collection, then appends any dimension from the
            // cube information that is not already present, compared case-insensitively.
            m_SelectedDimensions = daf.ExtractDimensionsCollection(dataAnalyzerInformation);

            foreach (DimensionInfo dim in dataAnalyzerInformation.Dimensions)
            {

                string actualDimension = dim.Dimension;
                if (!m_SelectedDimensions.Cast<string>().Where(
                    dimension => dimension.Equals(actualDimension, StringComparison.CurrentCultureIgnoreCase)).Any())
                {
                    m_SelectedDimensions.Add(dim.Dimension);
                }

                if (!string.IsNullOrEmpty(dim.DimensionFilter))
                {
                    // Hashtable.Add throws ArgumentException if two dimensions with the same name
                    // both carry a filter.
                    m_DimensionsFilters.Add(dim.Dimension, dim.DimensionFilter);
                }
            }

            foreach (MeasureInfo measure in dataAnalyzerInformation.Measures)
            {
                foreach (PrireNor.WFES.Query.GraphicAnalysis.AggregationFunction function in measure.Functions)
                {
                    // Each aggregation function becomes a separate value under the measure's key,
                    // matching the layout RenderMeasures reads.
                    m_SelectedMeasures.Add(measure.Measure, function.ToString());
                }
            }

        }


        private DataTable AnalyzeData(
			DataTable table, 
			ArrayList alSelectedDimensions,
			NameValueCollection nvSelectedMeasures,
			Hashtable htDimensionsFilters, 
			string sTableName)
        {

            // Without a dimension and a measure, the input table itself is returned; callers
            // detect this by comparing instances.
            if (alSelectedDimensions.Count > 0 &&
                nvSelectedMeasures.Count > 0)
            {
                DataTable dt = m_analyzer.BindData(table, alSelectedDimensions, nvSelectedMeasures, htDimensionsFilters);
                // The grouped table is named after the last selected dimension id passed by the
                // caller.
                dt.TableName = sTableName;
                return dt;
            }
            return table;
        }

        private DataSet GetDataSet(string sFullKey)
        {
            DataSet dsResults = null;
            DataAnalyzerInformationManager qrm = new DataAnalyzerInformationManager();
            try
            {
                // Pagination is turned off so the analysis sees every row.
                const bool bNoPaginate = true; // This is to bring all the info of the query
                dsResults = qrm.GetDataSet(
								sFullKey,
								this.PageContext,
								bNoPaginate);
            }
            catch (PrireNor.WFES.Query.CWIQueryTooComplexException)
            {
                ((CHTML)this.H).W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
                ((CHTML)this.H).W("<tr><td>" + CResourceManager.RM.GetString("SearchTooComplex") + "</td></tr>");
                ((CHTML)this.H).W("</table>");
                throw;
            }
            catch (PrireNor.WFES.Query.CNoApplicationException)
            {
                ((CHTML)this.H).W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
                ((CHTML)this.H).W("<tr><td>" + CResourceManager.RM.GetString("ApplicationNotDefined")+ "</td></tr>");
                ((CHTML)this.H).W("</table>");
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }
            return dsResults;
        }

        private Hashtable GetCasePathTable()
        {
            // Case paths are cached globally under "QAD"/"CASEPATH". On a miss they are loaded and
            // cached for 30 minutes.
            DataTable dt = (DataTable)PrireNor.Cache.CCacheManager.GlobalCache.GetItem("QAD", "CASEPATH").Value;
            if (IsNull(dt))
            {
                CGraphicAnalysisManager galpt = new CGraphicAnalysisManager();
                dt = galpt.GetCasePathTable();
                PrireNor.Cache.CCacheManager.GlobalCache.Add("QAD", "CASEPATH", dt, new System.TimeSpan(0, 30, 0), PrireNor.Cache.CacheItemPriority.Normal);
            }

            // Builds an id → display name map. Hashtable.Add throws if the table holds the same id
            // twice.
            Hashtable htReturn = new Hashtable();
            foreach (DataRow dr in dt.Rows)
            {
                htReturn.Add(dr["idCasePath"], dr["PathDisplayName"]);
            }
            return htReturn;
        }

        private Hashtable GetCaseStateTable()
        {
            // Same pattern as the case path lookup, cached under "CASESTATE" for 30 minutes.
            DataTable dt = (DataTable)PrireNor.Cache.CCacheManager.GlobalCache.GetItem("QAD", "CASESTATE").Value;
            if (IsNull(dt))
            {
                CGraphicAnalysisManager galpt = new CGraphicAnalysisManager();
                dt = galpt.GetCaseStateTable();
                PrireNor.Cache.CCacheManager.GlobalCache.Add("QAD", "CASESTATE", dt, new System.TimeSpan(0, 30, 0), PrireNor.Cache.CacheItemPriority.Normal);
            }

            // Builds an id → name map from the case state table; duplicate ids throw.
            Hashtable htReturn = new Hashtable();
            foreach (DataRow dr in dt.Rows)
            {
                htReturn.Add(dr["idCaseState"], dr["csName"]);
            }
            return htReturn;
        }

        private DataTable replaceColumnValues(DataTable dtOriginalTable, string sIdColumn, Hashtable htReplaceValues, string sNewColumnName)
        {
            // Works on a copy, so the caller's table is left untouched.
            dtOriginalTable = dtOriginalTable.Copy();
            // Renaming the id column lets the new string column reuse the same name, as the calls
            // with "CASEPATH" → "CASEPATH" need. The new column is appended at the end.
            string sIdOldColumn = sIdColumn + "XXX";
            dtOriginalTable.Columns[sIdColumn].ColumnName = sIdOldColumn;
            DataColumn dcNewColumn = new DataColumn(sNewColumnName, typeof(string));
            dtOriginalTable.Columns.Add(dcNewColumn);
            for (int i = 0; i < dtOriginalTable.Rows.Count; i++)
            {
                // An id of 3 with map {3: "Main"} gives "Main". An id missing from the map leaves
                // the new cell DBNull, while a null id gets an empty string.
                if (!IsNull(dtOriginalTable.Rows[i][sIdOldColumn]))
                {
                    if (htReplaceValues[dtOriginalTable.Rows[i][sIdOldColumn]] != null)
                        dtOriginalTable.Rows[i][sNewColumnName] = htReplaceValues[dtOriginalTable.Rows[i][sIdOldColumn]];
                }
                else
                    dtOriginalTable.Rows[i][sNewColumnName] = string.Empty; //to avoid problems with drilldowns
            }
            dtOriginalTable.Columns.Remove(sIdOldColumn);
            return dtOriginalTable;
        }

        public string GetJSONData()
        {
            // No grouped rows, or no grouped table at all, gives an empty string.
            if (m_dtGroupedData == null || m_dtGroupedData.Rows.Count == 0)
                return string.Empty;

            // Swaps every double quote for a single one, including quotes inside values, so the
            // text holds no double quotes. For example {"a":1} becomes {'a':1}.
            return this.GetDataTableAsJSON().ToString().Replace(@"""", "'");
        }

        private int GetLastSelectedDimensionColumnIndex(string sLastSelectedDimension, DataTable dtGroupedTable)
        {
            // A null table gives -1. A name that is missing or empty also gives -1 through
            // IndexOf.
            if (IsNull(dtGroupedTable))
                return -1;
            return dtGroupedTable.Columns.IndexOf(this.GetLastSelectedDimensionColumnName(sLastSelectedDimension, dtGroupedTable));
        }

        private string GetLastSelectedDimensionColumnName(string sLastSelectedDimension, DataTable dtGroupedTable)
        {
            //get last column of the queryparametes.selecteddimensions
            if (m_SelectedDimensions.Count > 0)
            {
                string sDimensionId = _dataAnalizerUtil.GetSelectedId(m_table, sLastSelectedDimension);
                // For a DateTime dimension the grouped table holds date-part columns. The finest
                // part present wins, in the order _D, _M, _Q, _Y. If "Created_M" and "Created_Y"
                // both exist, the result is "Created_M". If none exists, the method falls through
                // to an empty string.
                if (m_table.Columns[sDimensionId].DataType.FullName.Equals("System.DateTime"))
                {
                    if (dtGroupedTable.Columns.Contains(sLastSelectedDimension + "_D")) return sLastSelectedDimension + "_D";
                    if (dtGroupedTable.Columns.Contains(sLastSelectedDimension + "_M")) return sLastSelectedDimension + "_M";
                    if (dtGroupedTable.Columns.Contains(sLastSelectedDimension + "_Q")) return sLastSelectedDimension + "_Q";
                    if (dtGroupedTable.Columns.Contains(sLastSelectedDimension + "_Y")) return sLastSelectedDimension + "_Y";
                }
                else
                {
                    return sDimensionId;
                }
            }
            return string.Empty;
        }

        private int GetAllMeasuresCount(NameValueCollection nvSelectedMeasures)
        {
            int iCount = 0;
            foreach (string key in nvSelectedMeasures.AllKeys)
            {
                // Counts aggregation functions across all measures. Amount → {sum, avg} plus Qty →
                // {max} gives 3.
                iCount += nvSelectedMeasures.GetValues(key).Length;
            }
            return iCount;
        }

        private bool IsPartialDateColumn(string sColumnName)
        {
            // Recognises the year, quarter, month and day suffixes that grouping adds to date
            // columns.
            return sColumnName.EndsWith("_Y") ||
                    sColumnName.EndsWith("_Q") ||
                    sColumnName.EndsWith("_M") ||
                    sColumnName.EndsWith("_D");
        }

        private string PartialDateRangeName(string sColumnName)
        {
            //si la dimension del filtro es fecha, la sufijo con _D, _M o _Q dependiendo de el filtro
            if (m_table.Columns.Contains(m_LastSelectedDimension) && m_table.Columns[m_LastSelectedDimension].DataType.FullName.Equals("System.DateTime")
                && m_DimensionsFilters.ContainsKey(sColumnName))
            {
                string[] tmpfilter = m_DimensionsFilters[sColumnName].ToString().Split('_');
                if (tmpfilter.Length > 0)
                {
                    // Quarter mode maps 1, 2 and 3 parts to _Q, _M and _D. For example "2010_Q2"
                    // has 2 parts and becomes a month label. Without quarter mode, 1 part gives
                    // _M, 3 parts give _D, and 2 parts add nothing.
                    if (System.Configuration.ConfigurationManager.AppSettings["GraphicAnalysis.DateRangeByQuart"] == "1")
                    {
                        if (tmpfilter.Length == 1) sColumnName += "_Q";
                        if (tmpfilter.Length == 2) sColumnName += "_M";
                        if (tmpfilter.Length == 3) sColumnName += "_D";
                    }
                    else
                    {
                        if (tmpfilter.Length == 1) sColumnName += "_M";
                        if (tmpfilter.Length == 3) sColumnName += "_D";
                    }
                }
            }

            // A name that already ends in a date suffix is labelled directly. Any other name gives
            // an empty string.
            if (sColumnName.EndsWith("_Y"))
                return CResourceManager.RM.GetString("GA_YEAR");
            if (sColumnName.EndsWith("_Q"))
                return CResourceManager.RM.GetString("GA_QUART");
            if (sColumnName.EndsWith("_M"))
                return CResourceManager.RM.GetString("GA_MONTH");
            if (sColumnName.EndsWith("_D"))
                return CResourceManager.RM.GetString("GA_DAY");
            return string.Empty;
        }

        #region GA_Javascript_renders

        protected string RenderMeasures()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\n<script language=\"javascript\">");
            sb.Append("\nvar allMeasures = new Array();");
            sb.Append("\nvar selectedMeasures = new Array();");

            // Index i follows the selected measure keys, so keys that match neither branch leave
            // holes. For example, keys ["Amount","Foo","Counter"] fill selectedMeasures[0] and [2]
            // only.
            for (int i = 0; i < m_SelectedMeasures.Count; i++)
            {
                string key = m_SelectedMeasures.Keys[i];
                string sMeasureId = _dataAnalizerUtil.GetSelectedId(m_table, m_SelectedMeasures.Keys[i].ToString());
                // A key that resolves to a real column emits its display name and the column's
                // data type, followed by one functions[] entry per aggregation value.
                if (m_table.Columns.Contains(sMeasureId))//horrible... para compatibilidad hacia atras
                {
                    sMeasureId = m_SelectedMeasures.Keys[i].ToString();

                    sb.AppendFormat("\nselectedMeasures[{0}] = new Measure(\"{1}\", \"{2}\"); ", i,
                        HttpUtility.JavaScriptStringEncode(this._dataAnalizerUtil.GetColumnDisplayName(m_table, sMeasureId)), m_table.Columns[_dataAnalizerUtil.GetSelectedId(m_table, sMeasureId)].DataType.Name);
                    int iAggregateCount = 0;
                    foreach (string value in m_SelectedMeasures.GetValues(key))
                    {
                        sb.AppendFormat("\nselectedMeasures[{0}].functions[{1}] = \"{2}\"; ", i, iAggregateCount, HttpUtility.JavaScriptStringEncode(value));
                        iAggregateCount++;
                    }
                }
                else if (string.Compare(m_SelectedMeasures.Keys[i], "Counter", true) == 0)
                {
                    sb.AppendFormat("\nselectedMeasures[{0}] = new Measure(\"{1}\", \"{2}\"); ", i,
                        this._dataAnalizerUtil.GetColumnDisplayName(m_table, key), "Int32");
                    sb.AppendFormat("\nselectedMeasures[{0}].functions[{1}] = \"{2}\"; ", i, 0, "count");
                }

            }

            for (int i = 0; i < m_AllMeasures.Count; i++)
            {
                MeasureInfo measure = m_AllMeasures[i];
                string sDisplayName = string.Empty;
                if (m_SelectedMeasures.Count > 0)
                    sDisplayName = measure.Measure;
                else
                    sDisplayName = measure.DisplayName;
                // Measures that are not table columns are typed Int32 on the client.
                if (measure.IsTableColumn)
                {
                    sb.AppendFormat("\nallMeasures[{0}] = new Measure(\"{1}\", \"{2}\");", i, 
                        measure.DisplayName, measure.DataType.Name);
                   
                }
                else
                {
                    sb.AppendFormat("\nallMeasures[{0}] = new Measure(\"{1}\", \"{2}\");", i, 
                        measure.DisplayName, "Int32");
                }
            }

            sb.Append("\n</script>");
            return sb.ToString();
        }

        protected string GetMeasureAggregatesCombo(string sMeasure)
        {

            string sResult = "";

            // The select id is the same for every measure; only the name carries the measure, and
            // it is what gets posted back.
            sResult += string.Format("<select id=\"h_measure_aggregates\" name=\"h_measure_aggregates_{0}\" class=\"paneselect\">", sMeasure);
            sResult += "<option value=\"sum\">Sum</option>";
            sResult += "<option value=\"avg\">Avg</option>";
            sResult += "<option value=\"count\">Count</option>";
            sResult += "<option value=\"max\">Max</option>";
            sResult += "<option value=\"min\">Min</option>";

            sResult += "</select>";

            return sResult;
        }

        protected string RenderDimensions()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\n<script language=\"javascript\">");
            sb.Append("\nvar allDimensions = new Array();");
            sb.Append("\nvar selectedDimensions = new Array();");
            string sSelectedInfo = string.Empty;

            // Every dimension is listed. Date dimensions also carry their min and max dates as
            // month-day-year strings.
            for (int i = 0; i < m_AllDimensions.Count; i++)
            {
                DimensionInfo dim = m_AllDimensions[i];
                if (m_SelectedDimensions.Count > 0)
                    sSelectedInfo = dim.Dimension;
                else
                    sSelectedInfo = dim.DisplayName;
                DateDimensionInfo dateDim = dim as DateDimensionInfo;
                if (dateDim != null)
                {
                    string strMin = FormatDate(dateDim.MinDate);
                    string strMax = FormatDate(dateDim.MaxDate);

                    sb.AppendFormat("\nallDimensions[{0}] = new Dimension(\"{1}\", \"{2}\", \"\", \"{3}\", \"{4}\") ;", i, dateDim.DisplayName, dateDim.Type.Name,
                        strMin, strMax);
                }
                else
                {
                    sb.AppendFormat("\nallDimensions[{0}] = new Dimension(\"{1}\", \"{2}\", \"\") ;", i, dim.DisplayName, dim.Type.Name);
                }
            }
            DataAnalyzerVOAssembler voAssembler = new DataAnalyzerVOAssembler();

            for (int i = 0; i < m_SelectedDimensions.Count; i++)
            {
                // Selected names are resolved to column ids, and their info is rebuilt from
                // m_table. The filter is looked up by the original selected name, and
                // Convert.ToString turns a missing filter into an empty string.
                string sDimensionId = _dataAnalizerUtil.GetSelectedId(m_table, m_SelectedDimensions[i].ToString());
                DimensionInfo dim = voAssembler.GetDimensionInfo(m_table, sDimensionId);
                
                DateDimensionInfo dateDim = dim as DateDimensionInfo;
                if (dateDim != null)
                {
                    string strMin = FormatDate(dateDim.MinDate);
                    string strMax = FormatDate(dateDim.MaxDate);
                    //to add information if it is a date dimension
                    sb.AppendFormat("\nselectedDimensions[{0}] = new Dimension(\"{1}\", \"{2}\", \"{3}\", \"{4}\", \"{5}\");",
                         i, HttpUtility.JavaScriptStringEncode(dateDim.DisplayName), dateDim.Type.Name,
                         HttpUtility.JavaScriptStringEncode(Convert.ToString(m_DimensionsFilters[m_SelectedDimensions[i]])), strMin, strMax);
                }
                else
                {
                    sb.AppendFormat("\nselectedDimensions[{0}] = new Dimension(\"{1}\", \"{2}\", \"{3}\");",
                        i, HttpUtility.JavaScriptStringEncode(dim.DisplayName), dim.Type.Name,
                        HttpUtility.JavaScriptStringEncode(Convert.ToString(m_DimensionsFilters[m_SelectedDimensions[i]])));
                }
            }
            
            sb.Append("\n</script>");
            return sb.ToString();
        }

        protected string RenderExtendedResources()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\n\r");

            // Emits one htResources.put call per column that has a localized name property. The
            // output starts with "\n\r" and has no script tags around it.
            foreach (DataColumn col in m_table.Columns)
            {
                if (col.ExtendedProperties.Contains(QueryConsts.LocalizedColumnNameProperty))
                    sb.AppendFormat("\thtResources.put('{0}', '{1}');\n", col.ColumnName, col.ExtendedProperties[QueryConsts.LocalizedColumnNameProperty]);
            }

            return sb.ToString();
        }

        private string GetFilterDialog(string sDimension)
        {
            // Strips a two-character date suffix, so "Created_M" becomes "Created". Any name
            // ending in one of those suffixes is trimmed the same way.
            if (IsPartialDateColumn(sDimension))
            {
                sDimension = sDimension.Remove(sDimension.Length - 2, 2);
            }
            string sResult = "";
            DataAnalyzerVOAssembler voAssembler = new DataAnalyzerVOAssembler();
            // Only date dimensions come back as DateDimensionInfo. They get the date filter dialog
            // with min and max bounds.
            DateDimensionInfo dimInfo = voAssembler.GetDimensionInfo(m_table, sDimension) as DateDimensionInfo;
            if (dimInfo != null)//date Dimension
            {
                DateTime maxDate = dimInfo.MaxDate;
                DateTime minDate = dimInfo.MinDate;
                string sTooltip = CResourceManager.RM.GetString("GA_FilterNone");
                if (m_DimensionsFilters[sDimension] != null)
                {
                    string filterText = "";
                    // With quarter mode "1", filter "2010_Q2_M5" gives the year label with 2010,
                    // the quarter label with 2, and the month label with the culture's name for
                    // month 5. Without quarter mode the quarter part is skipped, but the third
                    // part is still read.
                    string[] tmpfilter = m_DimensionsFilters[sDimension].ToString().Split('_');
                    if (tmpfilter.Length > 0)
                    {
                        filterText += string.Format("{0} {1}", CResourceManager.RM.GetString("GA_YEAR"), tmpfilter[0]);
                    }
                    if (tmpfilter.Length > 1 && System.Configuration.ConfigurationManager.AppSettings["GraphicAnalysis.DateRangeByQuart"] == "1")
                    {
                        filterText += string.Format(" - {0} {1}", CResourceManager.RM.GetString("GA_QUART"), tmpfilter[1].Remove(0, 1));
                    }
                    if (tmpfilter.Length > 2)
                    {
                        // The first character of the third part is dropped and the rest parsed as
                        // a month number. Non-numeric text throws FormatException, and a month
                        // outside 1–13 makes GetMonthName throw.
                        string sMonth = System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat.GetMonthName(Convert.ToInt32(tmpfilter[2].Remove(0, 1)));
                        filterText += string.Format(" - {0} {1}", CResourceManager.RM.GetString("GA_MONTH"), sMonth);
                    }
                    sTooltip = CResourceManager.RM.GetString("GA_FilteredBy") + ": " + filterText;
                }
                // The dimension is JavaScript-encoded and then attribute-encoded because it sits
                // inside a javascript: href.
                sResult =
                    string.Format(
                        "<a href=\"javascript:showDimensionDateFilter('{0}', '{1}', '{2}');\" name='h_button_{4}'><img src=\"../../img/graphicanalysis/filter.gif\" title=\"{3}\"></a> ",
                        HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(sDimension)), FormatDate(minDate), FormatDate(maxDate),
                        HttpUtility.HtmlAttributeEncode(sTooltip), HttpUtility.HtmlAttributeEncode(sDimension));
            }
            else
            {
                string sTooltip = CResourceManager.RM.GetString("GA_FilterNone");
                if (m_DimensionsFilters[sDimension] != null)
                    sTooltip = CResourceManager.RM.GetString("GA_FilteredBy") + ": " + m_DimensionsFilters[sDimension].ToString();
                sResult = string.Format("<a href=\"javascript:showDimensionFilter('{0}');\" name='h_button_{2}'><img src=\"../../img/graphicanalysis/filter.gif\" title=\"{1}\"></a> ",
                    HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(sDimension)), HttpUtility.HtmlAttributeEncode(sTooltip), HttpUtility.HtmlAttributeEncode(sDimension));
            }
            // This hidden field carries the current filter. On a postback, ExtractAllData's
            // per-dimension branch reads it back.
            sResult +=
                string.Format(
                    "<input type=\"hidden\" name=\"h_dimensionfilter_{0}\" id=\"h_dimensionfilter_{0}\" value=\"{1}\">",
                    HttpUtility.HtmlAttributeEncode(sDimension),
                    HttpUtility.HtmlAttributeEncode(m_DimensionsFilters[sDimension] != null ? m_DimensionsFilters[sDimension].ToString() : string.Empty));
            return sResult;
        }
        #endregion


        public string GetReturnURL()
        {
            // The query string when present, otherwise the posted form, rendered as text.
            return ((Request.QueryString.Count > 0) ? Request.QueryString : Request.Form).ToString();
        }

        public string GetHiddens()
        {
            StringBuilder sb = new StringBuilder();


            NameValueCollection queryParameters = Request.Form;
            string sDimensions = queryParameters["h_Dimensions"];
            string sMeasures = queryParameters["h_Measures"];

            // The key is built lazily from the posted form and the current user's id when
            // extraction did not set it.
            if (this.m_CacheKey == null || this.m_CacheKey.Length == 0)
            {
                //Get the query string from session information
                this.m_CacheKey = this._queryProcessorFacade.GetCacheQueryStringKey(queryParameters, this.oUser.idUser);
            }

            // Existing commas become "|-X-|" before '&' turns into ','. For example "a=1,2&b=3"
            // becomes "a=1|-X-|2,b=3". Page_Load turns only ',' back into '&', so the marker stays
            // in the key.
            string sCacheKey = this.m_CacheKey.Replace(",", "|-X-|");
            
            //resolving g-a cache key bug which was only occuring when using a complex rule (from sqlserver and not from oracle)
            sCacheKey = SecurityUtils.sanitizeData(sCacheKey.Replace('&', ','));

            sb.AppendFormat("\t\t\t<INPUT type=\"hidden\" name=\"h_Dimensions\" id=\"h_Dimensions\" value=\"{0}\">\n", GetFromRequest("h_Dimensions", string.Empty));
            sb.AppendFormat("\t\t\t<INPUT type=\"hidden\" name=\"h_Measures\" id=\"h_Measures\"value=\"{0}\">\n", GetFromRequest("h_Measures", string.Empty));
            sb.Append("\t\t\t        <INPUT type=\"hidden\" name=\"h_Action\" id=\"h_Action\">");
            sb.AppendFormat("\t\t\t<INPUT type=\"hidden\" name=\"h_QFCaption\" id=\"h_QFCaption\" value=\"{0}\">\n", GetFromRequest("h_QFCaption", string.Empty));
            // The key value is written in single quotes, unlike the other hidden fields.
            sb.AppendFormat("\t\t\t<INPUT type=\"hidden\" name=\"h_CacheKey\" id=\"h_CacheKey\" value='{0}'>\n", sCacheKey);
            sb.AppendFormat("\t\t\t<INPUT type=\"hidden\" name=\"h_idQueryForm\" id=\"h_idQueryForm\" value=\"{0}\">\n", GetFromRequest("h_idQueryForm", string.Empty));
            sb.AppendFormat("\t\t\t<INPUT type=\"hidden\" name=\"h_idStoredQuery\" id=\"h_idStoredQuery\" value=\"{0}\">\n", GetFromRequest("h_idStoredQuery", string.Empty));


            return sb.ToString();
        }

        private string removeKeyFormQueryString(string sQueryString, string sKeyToRemove)
        {
            // Matches the first occurrence of the key text, which can be inside another name. The
            // cut starts one character before it, covering the preceding separator, and runs to
            // the next '&'. "a=1&k=2&b=3" without "k" gives "a=1&b=3". A key at index 0 makes
            // Substring(0, -1) throw.
            int iIndex = sQueryString.IndexOf(sKeyToRemove);
            int iEnd = -1;
            if (iIndex >= 0)
            {
                iEnd = sQueryString.IndexOf("&", iIndex);
                if (iEnd < 0)
                    iEnd = sQueryString.Length;
                sQueryString = sQueryString.Substring(0, iIndex - 1) + sQueryString.Substring(iEnd);
            }
            return sQueryString;
        }

        private string FormatDate(DateTime date)
        {
            // Unpadded month-day-year. For example 5 March 2010 becomes "3-5-2010".
            return string.Format("{0}-{1}-{2}", date.Month, date.Day, date.Year);
        }

        private DateTime GetMinDate(DataTable table, string sColumnName)
        {
            // An ascending DataView sort puts nulls first, so the loop skips them. An empty table
            // or an all-null column returns DateTime.Today.
            DataView dv = new DataView(table);
            dv.Sort = sColumnName + " asc";
            DateTime min = DateTime.Today;

            for (int i = 0; i < dv.Count; i++)
            {
                if (dv[i].Row[sColumnName] != DBNull.Value && dv[i].Row[sColumnName] != null)
                {
                    min = (DateTime)dv[i].Row[sColumnName];
                    break;
                }
            }
            return min;
        }

        private DateTime GetMaxDate(DataTable table, string sColumnName)
        {
            // Same scan with a descending sort. Without a non-null value the result is
            // DateTime.Today.
            DataView dv = new DataView(table);
            dv.Sort = sColumnName + " desc";
            DateTime max = DateTime.Today;

            for (int i = 0; i < dv.Count; i++)
            {
                if (dv[i].Row[sColumnName] != DBNull.Value && dv[i].Row[sColumnName] != null)
                {
                    max = (DateTime)dv[i].Row[sColumnName];
                    break;
                }
            }
            return max;
        }

        /// <summary>
        /// Extracts the selected dimensions from the query parameters
        /// </summary>
        protected virtual ArrayList ExtractSelectedDimensions(NameValueCollection keyValuesList)
        {
            ArrayList col = new ArrayList();
            string key = "h_Dimensions";
            // Only the first value under h_Dimensions is used. "Region%2cYear," gives
            // ["Region","Year"], because empty pieces are dropped.
            String[] valores = keyValuesList.GetValues(key);
            if (valores == null) return col;
            foreach (var sColumn in valores[0].Replace("%2c", ",").Split(','))
            {
                if (sColumn.Length > 0)
                    col.Add(sColumn);
            }
            return col;
        }

        /// <summary>
        /// Extracts the selected measures from the query parameters
        /// </summary>
        protected virtual NameValueCollection ExtractSelectedMeasures(NameValueCollection keyValuesList)
        {
            NameValueCollection col = new NameValueCollection();
            string key = "h_Measures";
            String[] valores = keyValuesList.GetValues(key);
            if (valores == null) return col;
            foreach (string sColumns in valores)
            {
                if (sColumns.Length > 0)
                {
                    
                    foreach (var sColumn in sColumns.Replace("%2c", ",").Split(','))
                    {
                        if (sColumn.Length == 0) continue;
                        // Two formats are accepted. "Amount__sum" gives key
                        // GetSelectedId("Amount") with value "sum". "sum(Amount)" loses its last
                        // character and splits into "sum" and "Amount". A piece like "a__b__c"
                        // yields three parts and is skipped.
                        string[] tmp = sColumn.Replace("__","@").Split('@');
                        if (tmp.Length == 2)
                        {
                            col.Add(GetSelectedId(tmp[0]), tmp[1]);
                        }
                        else if (tmp.Length == 1)
                        {
                            tmp = sColumn.Remove(sColumn.Length - 1, 1).Split('(');
                            if (tmp.Length == 2)
                            {
                                col.Add(GetSelectedId(tmp[1]), tmp[0]);
                            }
                            else
                            {
                                //special case for non_numeric
                                string value = sColumn.Substring(sColumn.IndexOf("("));
                                value = value.Remove(value.Length - 1, 1).Remove(0, 1);
                                col.Add(GetSelectedId(value), tmp[0]);
                            }
                        }
                    }
                }
            }
            return col;
        }

        /// <summary>
        /// Extracts the dimensions filters from the query parameters
        /// </summary>
        protected virtual Hashtable ExtractDimensionsFilters(ArrayList selectedDimensions, NameValueCollection keyValuesList)
        {


            Hashtable finalColection = new Hashtable();

            // Only dimensions with a non-empty h_dimensionfilter_<dimension> entry get a filter. A
            // dimension listed twice makes Hashtable.Add throw.
            foreach (string sKey in selectedDimensions)
            {
                if (sKey.Length > 0 && keyValuesList["h_dimensionfilter_" + sKey]!=null && keyValuesList["h_dimensionfilter_" + sKey].Length > 0)
                {
                    finalColection.Add(sKey, keyValuesList["h_dimensionfilter_" + sKey]);
                }

            }


            return finalColection;
        }

        private NameValueCollection GetNameValueCollectionFromKey(string sCacheKey)
        {
            string queryString = sCacheKey;
            // A leading '?' is dropped. An empty key gives null rather than an empty collection.
            if (queryString.StartsWith("?"))
                queryString = queryString.Remove(0, 1);

            NameValueCollection col = null;
            if (queryString != null && queryString.Length > 0)
            {
                col = new NameValueCollection();
                foreach (string parameter in queryString.Split('&'))
                {
                    // "a=1&b&c=x=y" yields a → "1" and b → "". "c=x=y" has three parts and is
                    // skipped.
                    string[] vals = parameter.Split('=');
                    if (vals.Length == 2)
                    {
                        string sKey = vals[0];
                        string sValue = vals[1];
                        col.Add(sKey, sValue);
                    }
                    else if (vals.Length == 1)
                    {
                        string sKey = vals[0];
                        string sValue = "";
                        col.Add(sKey, sValue);
                    }
                }
            }
            return col;
        }

        public static JSONObject GetDataDimensionAsJSON(string sDimension, string sFullKey, PrireNor.UI.WFBase.CSite context)
        {

            // A control built from the context only; it is used just for GetDataSet and the lookup
            // tables.
            CDataAnalyzerControl gapt = new CDataAnalyzerControl(context);

            DataSet ds = gapt.GetDataSet(sFullKey);
            DataTable dt = ds.Tables["CASETABLE"];

            // Compared case-insensitively. Case path and state ids are replaced by their display
            // names before the values are collected.
            if (string.Compare(sDimension, "CASEPATH", true) == 0)
            {
                Hashtable htCases = gapt.GetCasePathTable();
                dt = gapt.replaceColumnValues(dt, "CASEPATH", htCases, "CASEPATH");
            }
            if (string.Compare(sDimension, "IDCASESTATE", true) == 0)
            {
                Hashtable htStates = gapt.GetCaseStateTable();
                dt = gapt.replaceColumnValues(dt, "IDCASESTATE", htStates, "IDCASESTATE");
            }

            JSONObject joDimensionValues = new JSONObject();
            JSONArray jaValues = new JSONArray();
            string sIdDimension = sDimension;
            // When no column has this name, the first column whose header property equals it is
            // used instead.
            if (!dt.Columns.Contains(sDimension))
            {
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ExtendedProperties.ContainsKey(QueryConsts.ColumnHeaderProperty)
                        && dc.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString() == sDimension)
                    {
                        sIdDimension = dc.ColumnName;
                        break;
                    }
                }
            }
            if (dt.Columns.Contains(sIdDimension))
            {
                ArrayList alValues = new ArrayList();

                // Collects distinct string values. All null cells collapse into one empty string,
                // which the default sort places first.
                foreach (DataRow dr in dt.Rows)
                {
                    if (!IsNull(dr[sIdDimension]) && !alValues.Contains(dr[sIdDimension].ToString()))
                        alValues.Add(dr[sIdDimension].ToString());
                    else if (IsNull(dr[sIdDimension]) && !alValues.Contains(string.Empty))
                        alValues.Add(string.Empty);
                }
                alValues.Sort();
                foreach (string val in alValues)
                {
                    jaValues.put(val);
                }
                // If no column matches, the returned object has no dimensionValues entry.
                joDimensionValues.put("dimensionValues", jaValues);
            }

            return joDimensionValues;
        }


        public static JSONObject GetDataSetAsJSON(string sFullKey, PrireNor.UI.WFBase.CSite context)
        {
            CDataAnalyzerControl gapt = new CDataAnalyzerControl(context);

            DataSet ds = gapt.GetDataSet(sFullKey);

            // Serialises every table of the fetched dataset, without grouping.
            return CUtil.DataSetToJSONObject(ds);
        }

        public JSONObject GetDataTableAsJSON()
        {

          
            // Works on a copy, so clearing extended properties leaves m_dtGroupedData unchanged.
            DataTable dt = m_dtGroupedData.Copy();
            string sColumnId = this._dataAnalizerUtil.GetSelectedId(m_table, this.m_LastSelectedDimension);
            int iBreakIndex = GetLastSelectedDimensionColumnIndex(this.m_LastSelectedDimension, dt);
            foreach (DataColumn dc in dt.Columns)
            {
                dc.ExtendedProperties.Clear();
                // Columns up to the break index are flagged Merge. With index 1, columns 0 and 1
                // are flagged; -1 flags none.
                if (dt.Columns.IndexOf(dc) <= iBreakIndex)
                    dc.ExtendedProperties.Add("Merge", true);
            }
            //Se inserta el indice de la columna con la propiedad del ultimo eje a tener en cuenta para los merges
            dt.ExtendedProperties.Add("LastSelectedDimension", iBreakIndex);
            // The break index and the query form caption travel as table-level properties into the
            // JSON.
            dt.ExtendedProperties.Add("QFCaption", ((CASP)this.A).ReadQFString("h_QFCaption", ""));

            // m_table is passed alongside the copy, which gives the serialiser the source table's
            // columns.
            return PrireNor.UI.Util.CUtil.DataTableToJSONObject(dt, this.m_table);
        }
        
        public string GetFromRequest(string sKey, string sDefaultValue)
        {

            try
            {
                //Si hay Post
                string sValue = this.Request.Form[sKey];
                //Si no hay Post
                if (IsNull(sValue))
                {
                    //Si tiene parametros codificados
                    if (this.Request.QueryString["BAParameterList"] != "")
                    {
                        string sRootedReturnURL = "";
                        sValue = new CReturnURL().ResolveParameterList(this.Request.QueryString, ref sRootedReturnURL)[sKey];
                    }
                    else //si son parametros planos
                        sValue = this.Request.QueryString[sKey];
                }
                if (IsNull(sValue))
                    return sDefaultValue;
                // Found values pass through SecurityUtils.sanitizeData before being returned;
                // missing ones return the default.
                return SecurityUtils.sanitizeData(sValue);
            }
            catch (System.Web.HttpException)
            {
                return sDefaultValue;
            }
            catch (UIAnalysisException)
            {
                return sDefaultValue;
            }
        }
    }
}
