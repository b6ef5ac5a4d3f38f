/*
 * Checks a submitted query definition, saves it and then renders the save form. Page_Load first
 * rejects posted values that hold < or >, then runs the authorization check and loads two resource
 * texts. It then picks a path: a GUID in h_guidQueryForm selects the GUID-based path, and anything
 * else selects the integer-id path. Each path reads its ids from posted fields, or through A when
 * nothing was posted. It loads the stored query when an id is given and fills a missing form id
 * from it. It saves on postback and adds the rendered form to SpanQueryForm.
 */
using System;
using System.Data;
using System.Web;
using PrireNor.Render;
using PrireNor.Render.JQuery;
using System.Collections;
using PrireNor.WFES.Query;
using Prirenor.Metadata;
using PrireNor.Authorization;
using Prirenor.UtilCommon;
using System.Text;
using PrireNor.UI.WFBase;
using PrireNor.Defs;
using Prirenor.MD.BusinessEntities.Security;

namespace PrireNor.UI.WFBiz{
	/// <summary>
	/// Page used to validate the correct definition of the given information
	/// </summary>
	public class CSaveQuery : CQuery
	{
		/// <summary>
		/// Filled in Page_Load from the SaveQuery_NoName and ClientValidationTitle1 resources;
		/// empty until then.
		/// </summary>
		protected string sNoNameMsg = String.Empty;
		protected string sHelpTitle = String.Empty;

	    protected override void Page_Load(object sender, EventArgs e)
		{
		    SanitizeKeys(this.Request);
			CheckUserAuthorization(AuthorizationPages.PrirenorQueries); // check if the user has the authorization to view the page
            string guidQueryForm = this.Request.Form["h_guidQueryForm"];
            
			sNoNameMsg = CResourceManager.RM.GetString("SaveQuery_NoName");
			sHelpTitle = CResourceManager.RM.GetString("ClientValidationTitle1");

		    // Only the part before the first comma is parsed. Guid.Parse throws when that part is
		    // not a GUID, so a malformed value stops the page instead of falling back to the old
		    // path. An all-zero GUID takes the old path.
		    if (!string.IsNullOrEmpty(guidQueryForm) && Guid.Parse(guidQueryForm.Split(',')[0]) != Guid.Empty)
		    {
		        ProccessNewGraphicAnalysis();
		    }
		    else
		    {
		        ProcessOldGraphicAnalysis();
		    }
		}

	    private void ProcessOldGraphicAnalysis()
	    {
	        m_oMF = (CQueryMagicForm)GetQueryMagicFormInstance(); // get query magic form from query or rule
	        SpanHeader.InnerHtml = GetHeader();
	        string sAction = String.Empty;
	        if (Request.Form.Count > 0)
	        {
	            // A field posted twice arrives comma-joined from the form collection, so only the
	            // first number is kept; for example, "12,12" gives 12.
	            m_idQueryForm = Request.Form["h_idQueryForm"].Contains(",")
	                ? Convert.ToInt32(Request.Form["h_idQueryForm"].Substring(0, Request.Form["h_idQueryForm"].IndexOf(",")))
	                : Convert.ToInt32(Request.Form["h_idQueryForm"]);
	            // An empty value means no stored query, and m_idStoredQuery keeps its current
	            // value.
	            if ((string) Request.Form["h_idStoredQuery"] != string.Empty)
	            {
	                m_idStoredQuery = Request.Form["h_idStoredQuery"].Contains(",")
	                    ? Convert.ToInt32(Request.Form["h_idStoredQuery"].Substring(0,
	                                                                                Request.Form["h_idStoredQuery"].IndexOf(
	                                                                                    ",")))
	                    : Convert.ToInt32(Request.Form["h_idStoredQuery"]);
	            }
	            // Convert.ToBoolean(string) accepts "True" or "False" in any case and returns
	            // false for null.
	            m_IsGraphicAnalysis = Convert.ToBoolean(Request.Form["h_GraphicAnalysis"]);
	            m_IsErrorSQV = Convert.ToBoolean(Request.Form["isErrorSQV"]);
	            sAction = Request.Form["h_Action"];
	        }
	        else
	        {
	            // With no posted fields, each value comes through A with a default of 0 or empty;
	            // the two flags are read as ints, and any nonzero value means true.
	            m_idQueryForm = this.A.ReadQFInt("h_idQueryForm", 0, "idQueryForm");
	            m_idStoredQuery = this.A.ReadQFInt("idStoredQuery", 0, "h_idStoredQuery");
	            m_IsGraphicAnalysis = Convert.ToBoolean(this.A.ReadQFInt("h_GraphicAnalysis", 0));
	            m_IsErrorSQV = Convert.ToBoolean(this.A.ReadQFInt("isErrorSQV", 0));
	            sAction = this.A.ReadQFString("h_Action");
	        }

	        PrireNor.WFES.Query.CStoredQuery oSQ = null;
	        if (m_idStoredQuery > 0)
	        {
	            // A stored query that fails to load resets m_idStoredQuery to 0. The page then
	            // continues as if none was given, and the form-id fallback below is skipped.
	            try
	            {
	                oSQ = new PrireNor.WFES.Query.CStoredQuery(m_idStoredQuery);
	            }
	            catch (Exception)
	            {
	                m_idStoredQuery = 0;
	            }
	        }
	        // oSQ is non-null here because a failed load has already zeroed m_idStoredQuery.
	        if (m_idQueryForm == -1 && m_idStoredQuery > 0)
	            m_idQueryForm = oSQ.idForm;

	        // A postback saves unless h_Action is "save"; a request with no posted fields only
	        // renders.
	        if (Request.Form.Count > 0 && sAction != "save")
	            this.SaveQuery();

	        SpanQueryForm.Controls.Add(RenderSaveQuery());
	    }

	        
	    /// <summary>
	    /// Takes only the first value under h_Dimensions, splits it on commas, drops empty pieces
	    /// and HTML-decodes the rest. For example, "Region,,Year" gives [Region, Year]. A missing
	    /// key gives an empty list.
	    /// </summary>
	    public virtual ArrayList ExtractSelectedDimensions(System.Collections.Specialized.NameValueCollection keyValuesList) {
            ArrayList l_selectedDimensions = new ArrayList();
            String l_strDimKey = "h_Dimensions";
            String[] l_arrStrSelectedDimensions = keyValuesList.GetValues(l_strDimKey);
            if (l_arrStrSelectedDimensions == null) {
                return l_selectedDimensions;
            }
            String[] l_arrStrSelectedDimensionsList = l_arrStrSelectedDimensions[0].Split(',');
            foreach (String l_strSelectedDimension in l_arrStrSelectedDimensionsList) {
                if (l_strSelectedDimension.Length > 0) {
                    l_selectedDimensions.Add(HttpUtility.HtmlDecode(l_strSelectedDimension));
                }
            }
            return l_selectedDimensions;
        }

        /// <summary>
        /// Maps each selected dimension to the non-empty value of h_dimensionfilter_ plus its name,
        /// and dimensions without a filter are left out. Hashtable.Add throws if the same dimension
        /// appears twice.
        /// </summary>
        public virtual Hashtable ExtractDimensionsFilters(ArrayList selectedDimensions, System.Collections.Specialized.NameValueCollection keyValuesList) {
            Hashtable l_dimensionsFiltersTable = new Hashtable();
            foreach (string l_strSelectedDimension in selectedDimensions) {
                if (l_strSelectedDimension.Length > 0 && keyValuesList["h_dimensionfilter_" + l_strSelectedDimension] != null && keyValuesList["h_dimensionfilter_" + l_strSelectedDimension].Length>0) {
                    l_dimensionsFiltersTable.Add(l_strSelectedDimension, keyValuesList["h_dimensionfilter_" + l_strSelectedDimension]);
                }
            }
            return l_dimensionsFiltersTable;
        }
        /// <summary>
        /// Passes every posted form value with the characters &lt; and &gt; to
        /// ContainsXSSCharacters, and throws for the whole request on the first match.
        /// </summary>
        private void SanitizeKeys(IHttpRequest request)
        {
            string[] specialCharacters = { "<", ">" };
            foreach (var key in request.Form.AllKeys)
            {
                if (PrireNor.Defs.UtilServer.ContainsXSSCharacters(this.Request.Form[key], specialCharacters))
                    throw new Exception("Invalid request arguments.");
            }
        }


	    private void ProccessNewGraphicAnalysis()
	    {
	        SpanHeader.InnerHtml = GetHeader();
	        string sAction = "";
	        if (this.Request.Form.Count > 0)
	        {
	            // As in the old path, only the first comma-separated value is used.
	            this.m_guidQueryForm = Guid.Parse(Request.Form["h_guidQueryForm"].Split(',')[0]);
	            this.m_queryDefinition = this.Request.Form["h_queryDefinition"];

	            if ((String)this.Request.Form["h_idStoredQuery"] != "")
	            {
	                m_idStoredQuery = int.Parse(this.Request.Form["h_idStoredQuery"].Split(',')[0]);
	            }

	            this.m_IsGraphicAnalysis = Convert.ToBoolean(Request.Form["h_GraphicAnalysis"]);
	            this.m_IsErrorSQV = Convert.ToBoolean(this.Request.Form["isErrorSQV"]);
	            // Dimensions are read before filters because filters are looked up by the selected
	            // dimension names.
	            this.m_SelectedDimensions = this.ExtractSelectedDimensions(this.Request.Form);
	            this.m_DimensionsFilters = this.ExtractDimensionsFilters(this.m_SelectedDimensions, this.Request.Form);
	            sAction = this.Request.Form["h_Action"];
	        }
	        else
	        {
	            this.m_guidQueryForm = this.A.ReadQFGuid("h_guidQueryForm", Guid.Empty);
	            // The key read here is "h_queryDefinition", the same as the posted
	            // "h_queryDefinition".
	            this.m_queryDefinition = this.A.ReadQFString("h_queryDefinition", "");
	            this.m_idStoredQuery = this.A.ReadQFInt("idStoredQuery", 0, "h_idStoredQuery");
	            this.m_IsGraphicAnalysis = Convert.ToBoolean(this.A.ReadQFInt("h_GraphicAnalysis", 0));
	            this.m_IsErrorSQV = Convert.ToBoolean(this.A.ReadQFInt("isErrorSQV", 0));
	            sAction = this.A.ReadQFString("h_Action");
	        }

	        Prirenor.BusinessEntities.Forms.StoredQueryForm oSQ = null;
	        if (this.m_idStoredQuery > 0)
	        {
	            try
	            {
	                oSQ =
	                    Prirenor.DataServices.DataContext.QueryForms.GetStoredQueryFormById(this.m_idStoredQuery);

	                // A posted definition wins over the stored one; the stored definition fills it
	                // only when the posted one is empty.
	                if (string.IsNullOrEmpty(this.m_queryDefinition))
	                {
	                    this.m_queryDefinition = oSQ.Definition;
	                }
	            }
	            catch
	            {
	                m_idStoredQuery = 0;
	            }
	        }
	        // An empty form GUID is replaced by the stored query's GUID when one loaded.
	        if (this.m_guidQueryForm == Guid.Empty && m_idStoredQuery > 0)
	            this.m_guidQueryForm = oSQ.Guid;

	        // Same save rule as the old path, using SaveNewQuery.
	        if (this.Request.Form.Count > 0 && sAction != "save")
	            this.SaveNewQuery();

	        this.SpanQueryForm.Controls.Add(RenderNewSaveQuery());
	    }
	}


}
