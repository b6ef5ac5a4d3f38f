/*
 * Drives a favorites picker window in three steps. A URL containing CCACHING.ASPX gets a search
 * box. Submitting it reloads FavoritesSearch.aspx with the search text, and WriteHTML checks the
 * requested table and columns against the entity, fetches matching rows through GetFavoriteData
 * and lists them. Choosing a row hands its text and value to the opener's BAWindowParam[0] and
 * submits with Cache set; Close then stores that value as the user's favorite and closes the
 * window. The hidden fields from RenderHiddenFields carry the request parameters from step to
 * step.
 */
using System;
using System.Data;
using System.Web;
using PrireNor.UI.WFBase;
using PrireNor.EntityManager;
using PrireNor.Defs;
using Prirenor.UtilCommon;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    /// Summary description for CPageFavoritesSearch.
    /// </summary>
    public class CPageFavoritesSearch : CSite
    {
        #region Properties Declaration
        /// <summary>
        /// GetParameters fills these fields from the request; they stay null or 0 until it runs.
        /// </summary>
        protected string m_sDisplay;
        protected string m_sName;
        protected string m_sTable;
        protected string m_sField;
        protected string m_sValueField;
        protected string m_sFilter;
        protected string m_sOrderBy;
        protected string m_Cache;
        protected int m_idRender;
        protected int m_idEntity;
        protected int m_idScope;
        #endregion

        #region Constructors
        public CPageFavoritesSearch()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// The URL test ignores case by upper-casing first. For other URLs, a missing Cache value
        /// means the list step and any Cache value means the save step.
        /// </summary>
        protected virtual void Page_Load(object sender, EventArgs e)
        {
            if (URL.ToUpper().IndexOf("CCACHING.ASPX") >= 0)
            {
                this.WriteHTMLHigh();
            }
            else
            {
                if (IsNull(Request.QueryString["Cache"]))
                    this.WriteHTML();
                else
                    this.Close();

            }
        }

        /// <summary>
        /// This must run before RenderHiddenFields, which writes these fields back out.
        /// </summary>
        protected virtual void GetParameters()
        {
            m_sDisplay = A.ReadQFString("sDisplay");
            m_sName = A.ReadQFString("sName");
            m_sTable = A.ReadQFString("sTable");
            m_sField = A.ReadQFString("sField");
            m_sValueField = A.ReadQFString("sValueField");
            m_sFilter = A.ReadQFString("sFilter");
            m_sOrderBy = A.ReadQFString("sOrderBy");
            m_idRender = A.ReadQFInt("idRender");
            m_idEntity = A.ReadQFInt("idEntity");
            m_Cache = A.ReadQFString("Cache");
            m_idScope = A.ReadQFInt("idScope");
        }

        protected virtual void WriteHTML()
        {
            this.RespWrite("<title>Mis Favoritos</title>" + "<link rel=stylesheet href=../../../css/estilos.css type=text/css>" + "<link rel=stylesheet href=../../../css/WorkPortal/WPCustomStyles.css type=text/css>" + "<BODY>");
            // The search text is read under the name given by the DynamicComboElementsSearch
            // resource (fallback "Search"). This is the same name WriteHTMLHigh gives its text
            // box, so both must resolve to the same string.
            string sValue = A.ReadQFString(CResources.GetResourceString("DynamicComboElementsSearch", "Search"));

            // With no search text, only the title, stylesheets and body opening are written.
            if (sValue.Length > 0)
            {
                string sFilter = String.Empty;
                this.GetParameters();


                // With no order column, "1" is passed as the order.
                string sOrderBy = (m_sOrderBy.Length == 0) ? "1" : m_sOrderBy;

                sFilter += (m_sFilter.Length > 0) ? m_sFilter : String.Empty;
                // A non-empty filter gets a leading " AND ", so "x = 1" becomes " AND x = 1" and
                // can follow an existing condition.
                if (sFilter.Length > 0) sFilter = " AND " + sFilter;

                String sDisabledColumnName = string.Empty;

                CEntity entity = CEntityManager.GetEntity(m_idEntity);
                // The table, key and columns come with the request and go into the query as names: only the entity's own are taken.
                if (!String.Equals(m_sTable, entity.Source, StringComparison.OrdinalIgnoreCase) || !String.Equals(m_sValueField, entity.SurrogateKey, StringComparison.OrdinalIgnoreCase)
                    || (!entity.Attributes.Contains(m_sField) && entity.GetAttributeFromSource(m_sField) == null)
                    || (m_sOrderBy.Length > 0 && !entity.Attributes.Contains(m_sOrderBy) && entity.GetAttributeFromSource(m_sOrderBy) == null))
                    throw new ArgumentException("Invalid table or column name.");
                // A disabled column name is passed only for master-detail entities; for other
                // types it stays empty.
                if (entity.Type == Prirenor.Interfaces.Entities.EntityType.MASTER_DETAIL)
                {
                    sDisabledColumnName = entity.DisabledColumnName;
                }

                this.RespWrite("<form action=\"FavoritesSearch.aspx\" id=\"frm\" name=\"frm\" method=\"Get\" target=\"main\">\r");
                RenderHiddenFields();
                this.RespWrite("<center>");
                this.RespWrite("<SELECT id=\"Cache\" SIZE=\"20\" name=\"Cache\">\r");

                // The table, field, key and order names have passed the entity check above; sValue
                // is the search text and m_idScope the requested scope.
                DataTable dt = oBLEntity.GetFavoriteData(m_idEntity, m_sField, m_sValueField, m_sTable, entity.EntityKeySource,
                    sValue, sFilter, sOrderBy, sDisabledColumnName, m_idScope);

                if (dt.Rows.Count > 0)
                {
                    if (entity.Type == Prirenor.Interfaces.Entities.EntityType.MASTER_DETAIL)
                    {
                        System.Collections.Hashtable aliases = new System.Collections.Hashtable();

                        // The aliases map the field's attribute id to its column name, so
                        // LocalizeEntityDataTable can replace that column with localized text
                        // keyed by the surrogate key.
                        int idAttribute = entity.Attributes[(object)m_sField].Id;
                        aliases.Add(idAttribute, m_sField);

                        dt = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.LocalizeEntityDataTable(dt, aliases, entity.SurrogateKey, false);
                    }
                    // Only the first option carries "selected", because the marker is cleared
                    // after the first row is written.
                    string sSelected = "selected";

                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each option's value comes from the key column and its text from the
                        // display field, both encoded for HTML.
                        this.RespWrite("<option " + sSelected + " value=\"" + HttpUtility.HtmlAttributeEncode(dr[m_sValueField].ToString()) + "\">" + HttpUtility.HtmlEncode(dr[m_sField].ToString()) + "</option>\r\n");
                        sSelected = "";
                    }
                    dt = null;

                    // GetCache copies the chosen text and value into BAWindowParam[0] of the
                    // grandparent window and submits the form. Because the select is named Cache,
                    // the next request goes to Close.
                    this.RespWrite("</SELECT> <br><br>\r" +
                        "<input type=button onclick=GetCache(); value=" + CResources.GetResourceString("DynamicComboElementsSelect", "Select") + "></center>\r" +
                        "<SCRIPT LANGUAGE=\"javascript\"> \r" +
                        "function GetCache() {\r" +
                        "parent.parent.BAWindowParam[0].text = frm.Cache.item(frm.Cache.selectedIndex).text;\r" +
                        "parent.parent.BAWindowParam[0].value=frm.Cache.item(frm.Cache.selectedIndex).value; \r" +
                        "frm.submit(); \r" +
                        "}" +
                        "</SCRIPT>" +
                        "</form></BODY></HTML>"
                    );
                }
                else
                {
                    // With no matches, a single placeholder option is shown, and the button closes
                    // the window passing null instead of a selection.
                    Response.Write("<option selected value=\"------------------\">" + CResources.GetResourceString("DynamicComboElements", "No matches") + "</option>\r\n");
                    Response.Write("</SELECT> <br><br>\r" +
                        "<input type=button onclick=parent.parent.CloseCurrentWindow(null); value=" + CResources.GetResourceString("DynamicComboElementsClose", "Close") + "> \r" +
                        "</form></BODY></HTML>"
                    );
                }
            }
        }
        /// <summary>
        /// The favorite is saved for the current user under the render id, entity id and the Cache
        /// value. The window then closes, handing back BAWindowParam[0], which GetCache filled.
        /// </summary>
        protected virtual void Close()
        {
            this.GetParameters();
            oBLEntity.SaveFavoriteForUser(oUser.idUser, m_idRender, m_idEntity, m_Cache);
            this.RespWrite("<script>parent.parent.CloseCurrentWindow(parent.parent.BAWindowParam[0]);</script>");
        }

        protected virtual void WriteHTMLHigh()
        {
            this.GetParameters();
            this.RespWrite("<title>Mis Favoritos</title><link rel=stylesheet href=../../../css/estilos.css type=text/css><link rel=stylesheet href=../../../css/WorkPortal/WPCustomStyles.css type=text/css><BODY><form action=\"FavoritesSearch.aspx\" id=\"frm\" name=\"frm\" method=\"Get\" target=\"main\">\r" +
                "<center>");

            this.RenderHiddenFields();

            // The text box is named with the same resource string that WriteHTML later reads the
            // search text under.
            this.RespWrite("<INPUT Type=text Name=" + CResources.GetResourceString("DynamicComboElementsSearch", "Search") + ">&nbsp;<INPUT Type=Submit value=" + CResources.GetResourceString("DynamicComboElementsSearch", "Search") + "><br><hr></center></FORM>");
        }

        /// <summary>
        /// Renders the hidden fields.
        /// </summary>
        protected virtual void RenderHiddenFields()
        {
            // The numeric ids are written unquoted; string fields are encoded for attribute
            // values. sFilter has no value here, because the script below fills it.
            RespWrite("<input type=hidden name=idEntity value=" + m_idEntity + "> " +
                "<input type=hidden name=idRender value=" + m_idRender + "> " +
                "<input type=hidden name=sField value=\"" + HttpUtility.HtmlAttributeEncode(m_sField) + "\"> " +
                "<input type=hidden name=sValueField value=\"" + HttpUtility.HtmlAttributeEncode(m_sValueField) + "\"> " +
                "<input type=hidden name=sFilter > " +
                "<input type=hidden name=sOrderBy value=\"" + HttpUtility.HtmlAttributeEncode(m_sOrderBy) + "\"> " +
                "<input type=hidden name=sTable value=\"" + HttpUtility.HtmlAttributeEncode(m_sTable) + "\"> <input type=hidden name=idScope value=" + m_idScope + "> ");
            RespWrite("<SCRIPT>\r");
            // The filter comes from the opener's BAWindowParam[1] rather than from the query
            // string.
            RespWrite("document.frm.sFilter.value = parent.parent.BAWindowParam[1];\r");
            RespWrite("</SCRIPT>\r");
        }
        #endregion
    }
}
