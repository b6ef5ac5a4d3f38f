/*
 * Serves the query pages. It lists the query forms the user may view, renders a query form or a
 * save form for a stored query, and adds, updates, runs and deletes stored queries, including
 * those handed over to graphic analysis. Page_Load reads the request and takes exactly one route:
 * delete, run, render a form, or render the list. While m_bHookRespWrite is true, everything
 * passed to the RespWrite overrides collects in m_sbResponse, and BuildControl wraps that buffer
 * in a control. Saving maps each request key to a render id through the RENDER metadata, and
 * running maps each stored render id back to a key, so both directions must use the same
 * prefix-and-"__" key format.
 */
using PrireNor.Defs;
using PrireNor.Render;
using PrireNor.Render.Util;
using PrireNor.Render.Util.DA;
using PrireNor.UI.WFBase;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Entities;
using Prirenor.Metadata;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Prirenor.MD.BusinessEntities.Security;
using CResourceManager = PrireNor.UI.WFBase.CResourceManager;
using CMagicForm = PrireNor.UI.WFBase.CMagicForm;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    /// Most render methods here return the control produced by BuildControl. That means their
    /// markup reaches the page only through the shared m_sbResponse buffer, and several of them
    /// reset or swap that buffer before writing.
    /// </summary>
    public class CQuery : CSite
    {
        protected HtmlGenericControl SpanHeader;
        /// <summary>
        /// Container that Page_Load fills with the one control it builds per request: either the
        /// selected query form or the list of query forms.
        /// </summary>
        protected HtmlGenericControl SpanQueryForm;
        /// <summary>
        /// Numeric query form id from the request. A value of 0 means none was given. A value of -1
        /// means Page_Load takes the form id from the stored query named by idStoredQuery, or else
        /// by idStoredQueryDel.
        /// </summary>
        protected int m_idQueryForm = 0;
        /// <summary>
        /// Guid of a metadata-based query form. RenderNewSaveQuery and SaveNewQuery use it where
        /// the older methods use m_idQueryForm, and Guid.Empty means no such form was given.
        /// </summary>
        protected Guid m_guidQueryForm = Guid.Empty;
        public ArrayList m_SelectedDimensions = null;
        /// <summary>
        /// Key/value pairs that RenderNewSaveQuery writes as hidden h_dimensionfilter_ inputs in
        /// its graphic-analysis post back. That loop enumerates the table directly, so the table
        /// has to be assigned before that path runs.
        /// </summary>
        public Hashtable m_DimensionsFilters = null;
        /// <summary>
        /// Query definition JSON passed through the save form as h_queryDefinition. SaveNewQuery
        /// replaces the name and description keys in it before storing it.
        /// </summary>
        protected string m_queryDefinition = string.Empty;
        /// <summary>
        /// Stored query to run, edit or save over; 0 means a new query. The save-form renderers set
        /// it back to 0 when the stored query belongs to another user, so that user's save creates
        /// a copy.
        /// </summary>
        protected int m_idStoredQuery = 0;
        /// <summary>
        /// Stored query to delete. When it is positive and a form id is known, Page_Load deletes
        /// the query and returns before any other route is tried.
        /// </summary>
        protected int m_idStoredQueryDel = 0;
        /// <summary>
        /// Starts true, so from the first write every RespWrite call appends to m_sbResponse
        /// instead of reaching the base writer. BuildControl later turns the collected text into a
        /// control.
        /// </summary>
        protected bool m_bHookRespWrite = true;
        protected StringBuilder m_sbResponse = new StringBuilder();
        /// <summary>
        /// Query form renderer created once per request in Page_Load. RenderQueryForm and
        /// RenderQueryFormSingle dispose it after rendering. IsRenderEx and GetPathFromRender also
        /// read extended render properties through it.
        /// </summary>
        protected CQueryMagicForm m_oMF;
        /// <summary>
        /// Turned on by a nonzero h_GraphicAnalysis. When true, the save forms show cube name and
        /// description fields and carry dimensions and measures through hidden inputs. In
        /// SaveQuery, an owner's update then skips rewriting the stored values.
        /// </summary>
        protected bool m_IsGraphicAnalysis = false;
        /// <summary>
        /// When true, the save forms write the invalid stored query value message in red above the
        /// fields.
        /// </summary>
        protected bool m_IsErrorSQV = false;

        public CQuery()
        {
        }

        #region Native Events
        protected virtual void Page_Load(object sender, EventArgs e)
        {
            // Runs ahead of reading any request value and ahead of every route below.
            CheckUserAuthorization(AuthorizationPages.PrirenorQueries);

            // Every id used for routing is read here, before the renderer is created.
            // Convert.ToBoolean on an integer gives false only for 0, so the h_GraphicAnalysis=1
            // that the save forms post turns graphic analysis on.
            m_guidQueryForm = A.ReadQFGuid("guidQueryForm", Guid.Empty);
            m_queryDefinition = A.ReadQFString("queryDefinition", "");
            m_idQueryForm = A.ReadQFInt("idQueryForm", 0);
            m_idStoredQuery = A.ReadQFInt("idStoredQuery", 0);
            m_idStoredQueryDel = A.ReadQFInt("idStoredQueryDel", 0);
            m_IsGraphicAnalysis = Convert.ToBoolean(A.ReadQFInt("h_GraphicAnalysis", 0));

            // A form id of -1 comes from graphic analysis, which knows only the stored query. The
            // real form id is looked up from the query being edited, or else from the one being
            // deleted. Edit is checked first, so when both ids are given the edit query decides
            // the form.
            if (m_idQueryForm == -1 && m_idStoredQuery > 0)
            {
                // Edition from Graphic Analysis
                PrireNor.WFES.Query.CStoredQuery oSQ = new PrireNor.WFES.Query.CStoredQuery(m_idStoredQuery);
                m_idQueryForm = oSQ.idForm;
            }
            else if (m_idQueryForm == -1 && m_idStoredQueryDel > 0)
            {
                // Deletion from Graphic Analysis
                PrireNor.WFES.Query.CStoredQuery oSQ = new PrireNor.WFES.Query.CStoredQuery(m_idStoredQueryDel);
                m_idQueryForm = oSQ.idForm;
            }

            // The cast requires the factory to return a CQueryMagicForm. The renderer must exist
            // before routing because the run path and both render paths use m_oMF.
            m_oMF = (CQueryMagicForm)GetQueryMagicFormInstance();

            // Routes are tried in a fixed order, and each one returns. Delete beats run, run beats
            // rendering the form, and with no positive form id the list of forms is shown.
            // Example: idQueryForm=5&idStoredQuery=7&idStoredQueryDel=9 deletes query 9 and never
            // runs query 7.
            if (m_idQueryForm > 0 && m_idStoredQueryDel > 0)
            {
                DeleteStoredQuery();
                return;
            }

            if (m_idQueryForm > 0 && m_idStoredQuery > 0)
            {
                PerformStoredQuery();
                return;
            }

            if (m_idQueryForm > 0)
            {
                this.SpanQueryForm.Controls.Add(RenderQueryForm());
                return;
            }

            // Reached only when m_idQueryForm is 0 or negative after the lookups above, including
            // a -1 that had no stored query to resolve it.
            this.SpanQueryForm.Controls.Add(this.RenderQueryFormsList());
        }

        protected override void OnInit(EventArgs e)
        {
            // Load is wired before base.OnInit, so Page_Load is attached exactly once per page
            // instance and runs through the normal Load event.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Buffers a single character while hooking is on; otherwise it defers to the base writer.
        /// </summary>
        public override void RespWrite(char ch)
        {
            if (m_bHookRespWrite)
            {
                m_sbResponse.Append(ch);
                return;
            }

            base.RespWrite(ch);
        }

        /// <summary>
        /// Same rule for objects. StringBuilder.Append(object) appends the object's ToString text,
        /// and a null object appends nothing.
        /// </summary>
        public override void RespWrite(object obj)
        {
            if (m_bHookRespWrite)
            {
                m_sbResponse.Append(obj);
                return;
            }

            base.RespWrite(obj);
        }

        /// <summary>
        /// Same rule for strings; a null string appends nothing to the buffer.
        /// </summary>
        public override void RespWrite(string s)
        {
            if (m_bHookRespWrite)
            {
                m_sbResponse.Append(s);
                return;
            }

            base.RespWrite(s);
        }

        /// <summary>
        /// This overload always throws, so any writer that reaches it fails the request instead of
        /// writing around the buffer.
        /// </summary>
        public override void RespWrite(char[] buffer, int index, int count)
        {
            // It should not get to this overload. If it does, we need to inmediately notice the developer!
            throw (new ApplicationException(Prirenor.UtilCommon.CResources.GetResourceString("CQuery_Who", "Oopss, who is sending this Response?!?")));
        }

        /// <summary>
        /// Loads the form for the current user and lets the renderer write it, with the values of
        /// m_idStoredQuery when that is set. It then disposes the renderer and returns the buffer
        /// wrapped as a control.
        /// </summary>
        public virtual System.Web.UI.Control RenderQueryForm()
        {
            PrireNor.WFES.Query.CQueryForm oQF = new PrireNor.WFES.Query.CQueryForm(m_idQueryForm, oUser.idUser);
            m_oMF.RenderQueryForm(oQF, m_idStoredQuery);
            m_oMF.Dispose();
            return BuildControl();
        }

        /// <summary>
        /// Captures one form's markup on its own. The current buffer is set aside, a fresh builder
        /// receives whatever is appended during the render, and the old buffer is put back. The
        /// caller gets only the form's text and can write it inside its own table.
        /// </summary>
        public StringBuilder RenderQueryFormSingle(PrireNor.WFES.Query.CQueryForm oQF)
        {
            StringBuilder str = m_sbResponse;

            // Swapping rather than clearing keeps everything the caller wrote before this call.
            // The saved builder is restored right after the render.
            m_sbResponse = new StringBuilder();
            m_oMF.RenderQueryForm(oQF, m_idStoredQuery);
            m_oMF.Dispose();
            StringBuilder strResult = m_sbResponse;
            m_sbResponse = str;
            return strResult;
        }


        /// <summary>
        /// Builds a table of links to QueryForm.aspx in up to three sections: forms for all
        /// applications, forms of entities belonging to applications the user is authorized for,
        /// and collection forms. A section's header appears only when its filter leaves rows, and
        /// each link appears only when bCanViewData holds for the user on that form.
        /// </summary>
        public virtual System.Web.UI.Control RenderQueryFormsList()
        {
            DataView queryFormList = PrireNor.WFES.Query.CQueryForm.GetAllQueryForms(false);

            if (queryFormList.Count > 0)
            {
                H.W(@"<table width=""100%"">");
                // RowFilter narrows the same DataView in place. Each later filter replaces this
                // one rather than adding to it, so the three sections read disjoint subsets of the
                // rows loaded at the start.
                queryFormList.RowFilter = "qfAllAppsSearch = true";

                if (queryFormList.Count > 0)
                {
                    H.W(@"<tr><td class=""header"">" + CResourceManager.RM.GetString("AllApps") + @"</td></tr>");
                    foreach (DataRowView row in queryFormList)
                    {
                        if (oBLAuthorization.GetQueryFormPermissions(oUser.Credential, Convert.ToInt32(row["idQueryForm"])).bCanViewData)
                        {
                            string idForm = row["guidQueryForm"].ToString();
                            // The link text is the display name from the resource catalog, looked
                            // up by the form guid. The row's entity display name is the fallback
                            // text.
                            string queryName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(new Guid(idForm), "DisplayName", row["entDisplayName"].ToString());
                            H.W(@"<tr><td align=""center""><a href=""QueryForm.aspx?idQueryForm=" + row["idQueryForm"] + @""">" + queryName + @"</a></td></tr>");
                        }
                    }
                }

                // Second section: single-entity forms not meant for all applications. A form shows
                // only when its entity belongs to one of the user's authorized applications.
                queryFormList.RowFilter = "qfAllAppsSearch = false AND entType = " + (int)EntityType.Entity;

                //Nombre de entidad que se está desplegando
                string actualEnt = string.Empty;
                // actualEnt and previousEnt write an entity heading only when the name changes
                // from the previous shown row. Rows of one entity share a single heading only if
                // the view returns them next to each other.
                string previousEnt = string.Empty;

                if (queryFormList.Count > 0)
                {
                    // Entity ids of the applications the user is authorized for, each stored once.
                    // Example: applications 1 and 2 that both map to entity 40 give [40]. A form
                    // row in this section is shown only when its idEnt is in this list.
                    ArrayList applicationEntities = new ArrayList();

                    //Busca las entidades por aplicación
                    foreach (int idApp in oBLAuthorization.GetAuthorizedApplications(oUser.Credential))
                    {
                        PrireNor.EntityManager.CEntity oEnt = PrireNor.WFES.CApplicationUtils.GetApplicationEntity(idApp);
                        int entityId = oEnt.Id;
                        
                        if (!applicationEntities.Contains(entityId))
                        {
                            applicationEntities.Add(entityId);
                        }
                    }

                    H.W(@"<tr><td class=""header"">" + CResourceManager.RM.GetString("AppEntities") + @"</td></tr>");
                    foreach (System.Data.DataRowView row in queryFormList)
                    {
                        // Both conditions are required: permission to view the form's data, and an
                        // entity that belongs to an authorized application.
                        if (this.oBLAuthorization.GetQueryFormPermissions(this.oUser.Credential, Convert.ToInt32(row["idQueryForm"])).bCanViewData && applicationEntities.Contains(Convert.ToInt32(row["idEnt"])))
                        {
                            actualEnt = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(new Guid(row["guidEnt"].ToString()), "DisplayName", row["entDisplayName"].ToString());

                            if (actualEnt != previousEnt)
                            {
                                H.W(@"<tr><td align=""center""><b>" + actualEnt + @"</b></td></tr>");
                            }

                            previousEnt = actualEnt;
                            string queryName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(new Guid(row["guidQueryForm"].ToString()), "DisplayName", row["entDisplayName"].ToString());
                            H.W(@"<tr><td align=""center""><a href=""QueryForm.aspx?idQueryForm=" + row["idQueryForm"] + @""">" + queryName + @"</a></td></tr>");
                        }
                    }
                }

                // Collection forms are filtered only by view permission, not by application
                // entity. The heading trackers are reset so the first collection entity always
                // gets its heading.
                queryFormList.RowFilter = "qfAllAppsSearch = false AND entType = " + (int)EntityType.Collection;

                //Nombre de entidad que se está desplegando
                actualEnt = previousEnt = string.Empty;
                if (queryFormList.Count > 0)
                {
                    H.W(@"<tr><td class=""header"">" + CResourceManager.RM.GetString("OtherEntities") + @"</td></tr>");
                    foreach (System.Data.DataRowView row in queryFormList)
                    {
                        if (this.oBLAuthorization.GetQueryFormPermissions(this.oUser.Credential, Convert.ToInt32(row["idQueryForm"])).bCanViewData)
                        {
                            actualEnt = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(new Guid(row["guidEnt"].ToString()), "DisplayName", row["entDisplayName"].ToString());

                            if (actualEnt != previousEnt)
                            {
                                H.W(@"<tr><td align=""center""><b>" + actualEnt + @"</b></td></tr>");
                            }

                            previousEnt = actualEnt;
                            string queryName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(new Guid(row["guidQueryForm"].ToString()), "DisplayName", row["entDisplayName"].ToString());
                            H.W(@"<tr><td align=""center""><a href=""QueryForm.aspx?idQueryForm=" + row["idQueryForm"] + @""">" + queryName + @"</a></td></tr>");
                        }
                    }
                }

                H.W(@"</table>");
            }
            else
            {
                // Written only when the unfiltered view has no rows. If rows exist but the user
                // may view none of them, the table and any section headers are still written, just
                // without links.
                H.W(CResourceManager.RM.GetString("NoQueryForms"));
            }
            H.RenderLocation(CResourceManager.RM.GetString("QueryFormList"));
            // The view is disposed after all three filters have been read. BuildControl then wraps
            // the whole buffer.
            queryFormList.Dispose();
            
            return BuildControl();
        }

        /// <summary>
        /// Writes the client functions behind the Save as new and Update buttons. Both refuse to
        /// submit until at least one checkbox on the page is checked, and show the
        /// CheckAtLeastOneField text through setHelp when none is. Update also asks for
        /// confirmation with the WarninigDeleteCube text before it submits the form.
        /// </summary>
        private void WriteValidationScript()
        {
            H.W("<script language='javascript'>");
            H.W("function IsAnyChecked(){");
            H.W("var bAnyChecked = false;");
            H.W("var checkTags = document.getElementsByTagName('input');");//get all the tags on the webpage which are input tags
            H.W("for (var i = 0; i < checkTags.length ; i++){");
            H.W("if(document.getElementsByTagName(\"input\")[i].type == \"checkbox\"){");
            H.W("if (document.getElementsByTagName(\"input\")[i].checked == true)");
            H.W("bAnyChecked = true;");
            H.W("}");
            H.W("}");
            H.W("return bAnyChecked;");
            H.W("}");
            H.W("function ValidateSaveAsNewQueryFields(){");
            H.W("if(!IsAnyChecked()){");
            H.W("setHelp(\"" + CResourceManager.RM.GetString("CheckAtLeastOneField") + "\", \"" + CResourceManager.RM.GetString("CheckAtLeastOneField") + "\", 3);\r");
            H.W("return;");
            H.W("}else{");
            // Save as new replaces the form's query string with h_saveasnew=1 and the form id.
            // SaveQuery, SaveNewQuery and SaveStoredQueryValues read that flag to add a copy
            // instead of updating, and to take the values from the posted fields.
            H.W("document.frm.action='?h_saveasnew=1&h_idQueryForm=" + m_idQueryForm + "';");
            H.W("document.frm.submit();");
            H.W("}");
            H.W("}");
            H.W("function ValidateSaveQueryFields(){");
            H.W("if(!IsAnyChecked()){");
            H.W("setHelp(\"" + CResourceManager.RM.GetString("CheckAtLeastOneField") + "\", \"" + CResourceManager.RM.GetString("CheckAtLeastOneField") + "\", 3);\r");
            H.W("return;");
            H.W("}else{");
            H.W("var return_confirm = confirm    (\"" + CResourceManager.RM.GetString("WarninigDeleteCube") + "\");\r");
            H.W("if(return_confirm == true) document.frm.submit();");
            H.W("return;");
            H.W("}");
            H.W("}");
            H.W("</script>");
        }

        /// <summary>
        /// Builds the save form for a stored query of a numbered query form. The first branch
        /// handles a request with a query string, the second a post back with only form fields;
        /// they differ mainly in where graphic-analysis state is copied from. A request with
        /// neither writes NoQueryToSave.
        /// </summary>
        public virtual System.Web.UI.Control RenderSaveQuery()
        {
            // A new builder drops anything buffered earlier in the request, so only this form
            // reaches BuildControl.
            m_sbResponse = new StringBuilder();
            // Any request with at least one query string key takes this branch, even when it also
            // carries posted fields.
            if (this.Request.QueryString.Count > 0)
            {
                string sv_Name = string.Empty;
                string sv_Desc = string.Empty;
                PrireNor.WFES.Query.CStoredQuery oSQ = null;

                // Name and description are prefilled only for the owner. For anyone else the
                // stored query is dropped and m_idStoredQuery becomes 0. The page then renders as
                // a new query, shows no embedded form contents or Update button, and leaves the
                // share fields empty.
                if (m_idStoredQuery > 0)
                {
                    oSQ = new PrireNor.WFES.Query.CStoredQuery(m_idStoredQuery);

                    if (oSQ.idUser == oUser.idUser)
                    {
                        sv_Name = oSQ.Name;
                        sv_Desc = oSQ.Description;
                    }
                    else
                    {
                        oSQ = null;
                        m_idStoredQuery = 0;
                    }
                }
                #region Return URL

                // When the return URL contains wpmainpanel in any letter case it is cleared, and
                // an empty return URL hides the return button further down.
                string sReturnURL = ReturnURL;

                //Include query string in query string
                if(sReturnURL.ToLower().EndsWith(".aspx"))
                {
                    var qs = Request.QueryString.ToString();
                    sReturnURL += qs.StartsWith("?") ? "" : "?" + qs;
                }

                // Not valid source for return URL (when "modal")
                if (sReturnURL.ToLower().IndexOf("wpmainpanel") >= 0)
                    sReturnURL = String.Empty;

                #endregion 

                // The form posts back to the same query string, so the ids that opened the page
                // are still present when the post is handled.
                H.W("<form name=\"frm\" action=\"?" + Request.QueryString.ToString() + "\" method=\"post\" onsubmit=\"return VerifyForm(this);\">");

                if (m_IsErrorSQV)
                {
                    H.W("<table width=\"100px\">");
                    H.W("<tr>");
                    H.W("<td class=\"header\" style=\"color:red\">");
                    H.W(CResourceManager.RM.GetString("Error_Msg_StoreQueryValueInvalid"));
                    H.W("</td></tr>");
                    H.W("</table>");
                }

                H.W("<table width=\"100%\">");
                H.W("");
                H.W("<table width=\"580px\">");
                H.W("<tr>");
                H.W("<td class=\"header\">");
                H.W(CResourceManager.RM.GetString("LnkSaveQuery"));
                H.W("");
                H.W("");
                H.W("<table width=\"580px\" align=\"left\" border=0>");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_Name"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td>");
                // Stored text is HTML encoded before it goes into the value attribute and the
                // textarea, so quotes and angle brackets stay part of the text.
                H.W(@"<input type=""text"" name=""sv_Name"" CLASS=""mask"" preset=""texto"" maxlength=""26"" Size=""30"" value=""" + HttpUtility.HtmlEncode(sv_Name) + @""">");
                H.W("</td>");
                H.W("</tr>");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_Description"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td>");
                H.W(@"<textarea name=""sv_Desc"" rows=""5"" cols=""30"" CLASS=""mask"" preset=""atexto"" maxlength=""250"" Size=""250"">" + HttpUtility.HtmlEncode(sv_Desc) + @"</textarea>");
                H.W("</td>");
                H.W("</tr>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("");
                H.W("<table width=\"580px\">");
                H.W("<tr>");
                H.W("<td class=\"header\">");
                H.W(CResourceManager.RM.GetString("SaveQuery_Users"));
                H.W("");
                H.W("");
                H.W("<table width=\"580px\" align=\"left\" border=0>");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_ShareWithUsers"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td align=\"left\">");
                // The share button opens GetUsersAndGroups.aspx in a modal window.
                // SaveSharedUsersAndGroups later reads the h_FinalUsers and h_FinalGroups hidden
                // inputs written at the end of this form.
                H.WPButton("button", "btnGetUsersAndGroups", CResourceManager.RM.GetString("SaveQuery_Share"), CResourceManager.RM.GetString("SaveQuery_Share"), "sbttn", @"onclick=""modalWindow('GetUsersAndGroups.aspx', 452, 460);""");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");

                PrireNor.WFES.Query.CQueryForm oQF = null;
                // The current form contents are embedded only when editing a stored query the user
                // owns, outside graphic analysis. RenderQueryFormSingle captures them into a
                // separate buffer so they land inside this table and not at the end of the page.
                if ((m_idQueryForm > 0) && (m_idStoredQuery > 0) && (!m_IsGraphicAnalysis))
                {
                    H.W("");
                    H.W("<table width=\"580px\" align=\"left\" border=\"0\">");
                    H.W("");
                    H.W("<!-- Form contents -->");
                    oQF = new PrireNor.WFES.Query.CQueryForm(m_idQueryForm, oUser.idUser);
                    H.W(RenderQueryFormSingle(oQF).ToString());
                    H.W("<!-- Form contents END-->");
                    H.W("</table>");
                    H.W("");
                }
                // Graphic analysis adds cube name and description fields. They are prefilled from
                // sv_CubeName and sv_CubeDescription in the request, so a redisplay keeps what the
                // user typed.
                if (m_IsGraphicAnalysis)
                {
                    H.W("");
                    H.W("<table width=\"580px\">");
                    H.W("<tr>");
                    H.W("<td class=\"header\">");
                    H.W(CResourceManager.RM.GetString("GA_GraphicAnalysis"));
                    H.W("");
                    H.W("");
                    H.W("<table width=\"580px\" align=\"left\" border=\"0\">");
                    H.W("<tr>");
                    H.W("<td width=\"30%\"><b>");
                    H.W(CResourceManager.RM.GetString("SaveQuery_Name"));
                    H.W("</b></td>");
                    H.W(@"<td><input type=""text"" name=""sv_CubeName"" CLASS=""mask"" preset=""texto"" maxlength=""26"" Size=""30"" value=""" + HttpUtility.HtmlEncode(A.ReadQFString("sv_CubeName", "")) + @"""></td>");
                    H.W("</tr>");
                    H.W("<tr>");
                    H.W("<td width=\"30%\"><b>");
                    H.W(CResourceManager.RM.GetString("SaveQuery_Description"));
                    H.W("</b></td>");
                    H.W(@"<td><textarea name=""sv_CubeDescription"" rows=""5"" cols=""30"" CLASS=""mask"" preset=""atexto"" maxlength=""250"" Size=""250"">" + HttpUtility.HtmlEncode(A.ReadQFString("sv_CubeDescription", "")) + @"</textarea></td>");
                    H.W("</tr>");
                    H.W("");
                    H.W("");
                    H.W("</table>");
                    H.W("");
                    H.W("");
                    H.W("</table>");
                    H.W("");
                }
                H.W("");
                H.W("<table width=\"580px\"  border=\"0\" align=\"left\">");
                H.W("<tr>");
                H.W("<td align=\"center\">");
                H.W("<table>");
                H.W("<tr>");
                H.W("<td>");
                // Editing an owned stored query outside graphic analysis gets Save as new and
                // Update buttons, which depend on the script written just before them. Every other
                // case gets a single plain submit button.
                if ((!m_IsGraphicAnalysis) && (m_idQueryForm > 0) && (m_idStoredQuery > 0))
                {
                    this.WriteValidationScript();
                    H.WPButton("button", "btnSaveAsNew", CResourceManager.RM.GetString("BtnSaveAsNew"), CResourceManager.RM.GetString("BtnSaveAsNew"), "sbttn", "onclick=\"javascript:ValidateSaveAsNewQueryFields();\"");
                    H.W("");

                    H.WPButton("button", "btnSave", CResourceManager.RM.GetString("BtnUpdate"), CResourceManager.RM.GetString("BtnUpdate"), "sbttn", "onclick=\"javascript:ValidateSaveQueryFields();\"");
                    H.W("");
                }
                else
                {
                    // A plain submit skips the client checkbox check; only the form's onsubmit
                    // VerifyForm handler runs before posting.
                    H.WPButton("submit", "btnSave", CResourceManager.RM.GetString("BtnSave"), CResourceManager.RM.GetString("BtnSave"), "sbttn", "");
                    H.W("");
                }

                // The URL is JavaScript-string encoded for the single-quoted literal first, then
                // HTML encoded for the onclick attribute. The browser undoes the HTML encoding
                // before the script sees the literal.
                if (sReturnURL.Length > 0)
                    H.WPButton("button", "btnReturn", CResourceManager.RM.GetString("BtnReturn"), CResourceManager.RM.GetString("BtnReturn"), "sbttn", @"onclick=""location.href = '" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(sReturnURL)) + @"';""");

                H.W("");
                H.W("</td>");
                H.W("</tr>");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("</table>");
                // These fields carry the form id, the name as it was loaded, and the stored query
                // id into the post. After the owner check the stored id is 0 for other users, so
                // their save becomes a new query.
                H.W(@"<input Type=Hidden name=""h_idQueryForm"" Value=""" + m_idQueryForm + @""">");
                H.W(@"<input Type=Hidden name=""h_sv_PreviousName"" Value=""" + HttpUtility.HtmlEncode(sv_Name) + @""">");
                H.W(@"<input Type=Hidden name=""h_idStoredQuery"" Value=""" + m_idStoredQuery + @""">");

                if (m_IsGraphicAnalysis)
                {
                    // Dimensions and measures are copied from the query string into hidden inputs
                    // so the post still carries them for SaveGraphicAnalysis.
                    H.W(@"<input Type=Hidden name=""h_Dimensions"" Value=""" + HttpUtility.HtmlEncode(Request.QueryString["h_Dimensions"]) + @""">");
                    H.W(@"<input Type=Hidden name=""h_Measures"" Value=""" + HttpUtility.HtmlEncode(Request.QueryString["h_Measures"]) + @""">");
                    H.W(@"<input Type=Hidden name=""h_GraphicAnalysis"" Value=""1"">");
                    // The stored query's process state and all-users flag travel as I_PROCESSSTATE
                    // and I_USERS, the same key names SaveStoredQueryValues checks for and
                    // PerformStoredQuery adds.
                    if (oSQ != null)
                    {
                        //Process state
                        H.W(@"<input Type=Hidden name=""I_PROCESSSTATE"" Value=""" + oSQ.ProcessState + @""">");

                        //Users
                        if (oSQ.SearchAllUsers)
                        {
                            H.W(@"<input Type=Hidden name=""I_USERS"" Value=""ALL"">");
                        }
                    }
                }

                string sFinalUsers = string.Empty;
                string sFinalGroups = string.Empty;
                if (oSQ != null)
                {
                    // Ids are joined with commas, the same format SaveSharedUsersAndGroups splits
                    // again. With no owned stored query both fields are empty.
                    sFinalUsers = this.JoinArrayList(oSQ.UsersToShare, ',');
                    sFinalGroups = this.JoinArrayList(oSQ.GroupsToShare, ',');
                }

                H.W("<input id=\"h_FinalUsers\" type=\"hidden\" value=\"" + sFinalUsers + "\" name=\"h_FinalUsers\">");
                H.W("<input id=\"h_FinalGroups\" type=\"hidden\" value=\"" + sFinalGroups + "\" name=\"h_FinalGroups\">");

                H.W("</form>");

                // The stored query is disposed only after every value read from it has been
                // written.
                if (oSQ != null)
                {
                    oSQ.Dispose();
                }

                Ballon(CResourceManager.RM.GetString("LnkSaveQuery"), CResourceManager.RM.GetString("SaveQuery_SaveHelp"));
            }
            else if (this.Request.Form.Count > 0)
            {
                // Post back branch, reached when the request has no query string but has form
                // fields. The body matches the first branch, but graphic-analysis state is echoed
                // from Request.Form, h_CacheKey is added, and within graphic analysis the return
                // button calls a script function.
                string sv_Name = string.Empty;
                string sv_Desc = string.Empty;
                PrireNor.WFES.Query.CStoredQuery oSQ = null;

                if (m_idStoredQuery > 0)
                {
                    oSQ = new PrireNor.WFES.Query.CStoredQuery(m_idStoredQuery);

                    if (oSQ.idUser == oUser.idUser)
                    {
                        sv_Name = oSQ.Name;
                        sv_Desc = oSQ.Description;
                    }
                    else
                    {
                        oSQ = null;
                        m_idStoredQuery = 0;
                    }
                }
                #region Return URL
                string sReturnURL = this.ReturnURL;

                // Not valid source for return URL (when "modal")
                if (sReturnURL.ToLower().IndexOf("wpmainpanel") >= 0)
                    sReturnURL = String.Empty;

                #endregion Return URL

                // Request.QueryString is empty in this branch, so the action is just "?" and the
                // form posts back to the bare page.
                H.W("<form name=\"frm\" action=\"?" + Request.QueryString.ToString() + "\" method=\"post\" onsubmit=\"return VerifyForm(this);\">");

                if (m_IsErrorSQV)
                {
                    H.W("<table width=\"100px\">");
                    H.W("<tr>");
                    H.W("<td class=\"header\" style=\"color:red\">");
                    H.W(CResourceManager.RM.GetString("Error_Msg_StoreQueryValueInvalid"));
                    H.W("</td></tr>");
                    H.W("</table>");
                }

                H.W("<table width=\"100%\">");
                H.W("");
                H.W("<table width=\"580px\">");
                H.W("<tr>");
                H.W("<td class=\"header\">");
                H.W(CResourceManager.RM.GetString("LnkSaveQuery"));
                H.W("");
                H.W("");
                H.W("<table width=\"580px\" align=\"left\" border=0>");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_Name"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td>");
                H.W(@"<input type=""text"" name=""sv_Name"" CLASS=""mask"" preset=""texto"" maxlength=""26"" Size=""30"" value=""" + HttpUtility.HtmlEncode(sv_Name) + @""">");
                H.W("</td>");
                H.W("</tr>");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_Description"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td>");
                H.W(@"<textarea name=""sv_Desc"" rows=""5"" cols=""30"" CLASS=""mask"" preset=""atexto"" maxlength=""250"" Size=""250"">" + HttpUtility.HtmlEncode(sv_Desc) + @"</textarea>");
                H.W("</td>");
                H.W("</tr>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("");
                H.W("<table width=\"580px\">");
                H.W("<tr>");
                H.W("<td class=\"header\">");
                H.W(CResourceManager.RM.GetString("SaveQuery_Users"));
                H.W("");
                H.W("");
                H.W("<table width=\"580px\" align=\"left\" border=0>");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_ShareWithUsers"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td align=\"left\">");
                H.WPButton("button", "btnGetUsersAndGroups", CResourceManager.RM.GetString("SaveQuery_Share"), CResourceManager.RM.GetString("SaveQuery_Share"), "sbttn", @"onclick=""modalWindow('GetUsersAndGroups.aspx', 452, 460);""");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");

                PrireNor.WFES.Query.CQueryForm oQF = null;
                if ((m_idQueryForm > 0) && (m_idStoredQuery > 0) && (!m_IsGraphicAnalysis))
                {
                    H.W("");
                    H.W("<table width=\"580px\" align=\"left\" border=\"0\">");
                    H.W("");
                    H.W("<!-- Form contents -->");
                    oQF = new PrireNor.WFES.Query.CQueryForm(m_idQueryForm, oUser.idUser);
                    H.W(RenderQueryFormSingle(oQF).ToString());
                    H.W("<!-- Form contents END-->");
                    H.W("</table>");
                    H.W("");
                }
                if (m_IsGraphicAnalysis)
                {
                    H.W("");
                    H.W("<table width=\"580px\">");
                    H.W("<tr>");
                    H.W("<td class=\"header\">");
                    H.W(CResourceManager.RM.GetString("GA_GraphicAnalysis"));
                    H.W("");
                    H.W("");
                    H.W("<table width=\"580px\" align=\"left\" border=\"0\">");
                    H.W("<tr>");
                    H.W("<td width=\"30%\"><b>");
                    H.W(CResourceManager.RM.GetString("SaveQuery_Name"));
                    H.W("</b></td>");
                    H.W(@"<td><input type=""text"" name=""sv_CubeName"" CLASS=""mask"" preset=""texto"" maxlength=""26"" Size=""30"" value=""" + HttpUtility.HtmlEncode(A.ReadQFString("sv_CubeName", "")) + @"""></td>");
                    H.W("</tr>");
                    H.W("<tr>");
                    H.W("<td width=\"30%\"><b>");
                    H.W(CResourceManager.RM.GetString("SaveQuery_Description"));
                    H.W("</b></td>");
                    H.W(@"<td><textarea name=""sv_CubeDescription"" rows=""5"" cols=""30"" CLASS=""mask"" preset=""atexto"" maxlength=""250"" Size=""250"">" + HttpUtility.HtmlEncode(A.ReadQFString("sv_CubeDescription", "")) + @"</textarea></td>");
                    H.W("</tr>");
                    H.W("");
                    H.W("");
                    H.W("</table>");
                    H.W("");
                    H.W("");
                    H.W("</table>");
                    H.W("");
                }
                H.W("");
                H.W("<table width=\"580px\"  border=\"0\" align=\"left\">");
                H.W("<tr>");
                H.W("<td align=\"center\">");
                H.W("<table>");
                H.W("<tr>");
                H.W("<td>");
                if ((!m_IsGraphicAnalysis) && (m_idQueryForm > 0) && (m_idStoredQuery > 0))
                {
                    this.WriteValidationScript();
                    H.WPButton("button", "btnSaveAsNew", CResourceManager.RM.GetString("BtnSaveAsNew"), CResourceManager.RM.GetString("BtnSaveAsNew"), "sbttn", "onclick=\"javascript:ValidateSaveAsNewQueryFields();\"");
                    H.W("");

                    H.WPButton("button", "btnSave", CResourceManager.RM.GetString("BtnUpdate"), CResourceManager.RM.GetString("BtnUpdate"), "sbttn", "onclick=\"javascript:ValidateSaveQueryFields();\"");
                    H.W("");
                }
                else
                {
                    H.WPButton("submit", "btnSave", CResourceManager.RM.GetString("BtnSave"), CResourceManager.RM.GetString("BtnSave"), "sbttn", "");
                    H.W("");
                }

                if (sReturnURL.Length > 0)
                {
                    // Inside graphic analysis the return button passes the encoded URL to
                    // returnToGraphicAnalysis instead of navigating directly. The encoding order
                    // is the same as for the direct link.
                    if (!m_IsGraphicAnalysis)
                    {
                        H.WPButton("button", "btnReturn", CResourceManager.RM.GetString("BtnReturn"), CResourceManager.RM.GetString("BtnReturn"), "sbttn", @"onclick=""location.href = '" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(sReturnURL)) + @"';""");
                    }
                    else
                    {
                        H.WPButton("button", "btnReturn", CResourceManager.RM.GetString("BtnReturn"), CResourceManager.RM.GetString("BtnReturn"), "sbttn", @"onclick=""javascript:returnToGraphicAnalysis('" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(sReturnURL)) + @"');""");
                    }

                }

                H.W("");
                H.W("</td>");
                H.W("</tr>");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("</table>");
                H.W(@"<input Type=Hidden name=""h_idQueryForm"" Value=""" + m_idQueryForm + @""">");
                H.W(@"<input Type=Hidden name=""h_sv_PreviousName"" Value=""" + HttpUtility.HtmlEncode(sv_Name) + @""">");
                H.W(@"<input Type=Hidden name=""h_idStoredQuery"" Value=""" + m_idStoredQuery + @""">");

                if (m_IsGraphicAnalysis)
                {
                    H.W(@"<input type=""hidden"" id=""h_sv_PreviousName"" name=""h_sv_PreviousName"" value=""" + HttpUtility.HtmlEncode(sv_Name) + @""">");
                    // h_CacheKey holds a saved parameter list with ',' between its pairs.
                    // SaveStoredQueryValues rebuilds key/value pairs from it by turning ',' into
                    // '&'.
                    H.W(@"<input type=""hidden"" id=""h_CacheKey"" name=""h_CacheKey"" value=""" + HttpUtility.HtmlEncode(Request.Form["h_CacheKey"]) + @""">");
                    H.W(@"<input type=""hidden"" id=""h_Dimensions"" name=""h_Dimensions"" value=""" + HttpUtility.HtmlEncode(Request.Form["h_Dimensions"]) + @""">");
                    H.W(@"<input type=""hidden"" id=""h_Measures"" name=""h_Measures"" value=""" + HttpUtility.HtmlEncode(Request.Form["h_Measures"]) + @""">");
                    H.W(@"<input type=""hidden"" id=""h_idStoredQuery"" name=""h_idStoredQuery"" value=""" + HttpUtility.HtmlEncode(Request.Form["h_idStoredQuery"]) + @""">");
                    H.W(@"<input type=""hidden"" id=""h_GraphicAnalysis"" name=""h_GraphicAnalysis"" value=""true"">");

                    if (oSQ != null)
                    {
                        //Process state
                        H.W(@"<input type=""hidden"" id=""I_PROCESSSTATE"" name=""I_PROCESSSTATE"" value=""" + oSQ.ProcessState + @""">");

                        //Users
                        if (oSQ.SearchAllUsers)
                        {
                            H.W(@"<input type=""hidden"" id=""I_USERS"" name=""I_USERS"" value=""ALL"">");
                        }
                    }
                }

                string sFinalUsers = string.Empty;
                string sFinalGroups = string.Empty;
                if (oSQ != null)
                {
                    sFinalUsers = this.JoinArrayList(oSQ.UsersToShare, ',');
                    sFinalGroups = this.JoinArrayList(oSQ.GroupsToShare, ',');
                }

                H.W("<input id=\"h_FinalUsers\" type=\"hidden\" value=\"" + sFinalUsers + "\" name=\"h_FinalUsers\">");
                H.W("<input id=\"h_FinalGroups\" type=\"hidden\" value=\"" + sFinalGroups + "\" name=\"h_FinalGroups\">");

                H.W("</form>");

                if (oSQ != null)
                {
                    oSQ.Dispose();
                }
                Ballon(CResourceManager.RM.GetString("LnkSaveQuery"), CResourceManager.RM.GetString("SaveQuery_SaveHelp"));
            }
            else
            {
                H.W(CResourceManager.RM.GetString("NoQueryToSave"));
            }

            return BuildControl();
        }

        /// <summary>
        /// Save form for metadata-based query forms. The stored query comes from DataContext by id,
        /// and its name and description are read from the JSON definition. The form carries
        /// h_guidQueryForm and h_queryDefinition instead of h_idQueryForm, and no return button is
        /// rendered.
        /// </summary>
        public virtual System.Web.UI.Control RenderNewSaveQuery()
        {
            m_sbResponse = new StringBuilder();
            if (this.Request.QueryString.Count > 0)
            {
                string sv_Name = string.Empty;
                string sv_Desc = string.Empty;
                StoredQueryForm oSQ = null;

                if (m_idStoredQuery > 0)
                {
                    oSQ = DataContext.QueryForms.GetStoredQueryFormById(m_idStoredQuery);

                    if (oSQ.IdUser == oUser.idUser)
                    {
                        // The ?? turns a null result from get into an empty string before
                        // ToString, so a definition without name or description keys leaves those
                        // fields empty.
                        var definition = new JSONObject(oSQ.Definition);
                        sv_Name = (definition.get("name") ?? "").ToString();
                        sv_Desc = (definition.get("description") ?? "").ToString();
                    }
                    else
                    {
                        oSQ = null;
                        m_idStoredQuery = 0;
                    }
                }
                #region Return URL

                string sReturnURL = ReturnURL;

                //Include query string in query string
                if (sReturnURL.ToLower().EndsWith(".aspx"))
                {
                    var qs = Request.QueryString.ToString();
                    sReturnURL += qs.StartsWith("?") ? "" : "?" + qs;
                }

                // Not valid source for return URL (when "modal")
                if (sReturnURL.ToLower().IndexOf("wpmainpanel") >= 0)
                    sReturnURL = String.Empty;

                #endregion

                H.W("<form name=\"frm\" action=\"?" + Request.QueryString.ToString() + "\" method=\"post\" onsubmit=\"return VerifyForm(this);\">");

                if (m_IsErrorSQV)
                {
                    H.W("<table width=\"100px\">");
                    H.W("<tr>");
                    H.W("<td class=\"header\" style=\"color:red\">");
                    H.W(CResourceManager.RM.GetString("Error_Msg_StoreQueryValueInvalid"));
                    H.W("</td></tr>");
                    H.W("</table>");
                }

                H.W("<table width=\"100%\">");
                H.W("");
                H.W("<table width=\"580px\">");
                H.W("<tr>");
                H.W("<td class=\"header\">");
                H.W(CResourceManager.RM.GetString("LnkSaveQuery"));
                H.W("");
                H.W("");
                H.W("<table width=\"580px\" align=\"left\" border=0>");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_Name"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td>");
                H.W(@"<input type=""text"" name=""sv_Name"" CLASS=""mask"" preset=""texto"" maxlength=""26"" Size=""30"" value=""" + HttpUtility.HtmlEncode(sv_Name) + @""">");
                H.W("</td>");
                H.W("</tr>");
                H.W("");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_Description"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td>");
                H.W(@"<textarea name=""sv_Desc"" rows=""5"" cols=""30"" CLASS=""mask"" preset=""atexto"" maxlength=""250"" Size=""250"">" + HttpUtility.HtmlEncode(sv_Desc) + @"</textarea>");
                H.W("</td>");
                H.W("</tr>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("");
                H.W("<table width=\"580px\">");
                H.W("<tr>");
                H.W("<td class=\"header\">");
                H.W(CResourceManager.RM.GetString("SaveQuery_Users"));
                H.W("");
                H.W("");
                H.W("<table width=\"580px\" align=\"left\" border=0>");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_ShareWithUsers"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td align=\"left\">");
                H.WPButton("button", "btnGetUsersAndGroups", CResourceManager.RM.GetString("SaveQuery_Share"), CResourceManager.RM.GetString("SaveQuery_Share"), "sbttn", @"onclick=""modalWindow('GetUsersAndGroups.aspx', 452, 460);""");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");

                // For metadata-based forms the contents section depends on a non-empty guid rather
                // than a positive numeric id, with the same owner and graphic-analysis conditions.
                if ((m_guidQueryForm != Guid.Empty) && (m_idStoredQuery > 0) && (!m_IsGraphicAnalysis))
                {
                    H.W("");
                    H.W("<table width=\"580px\" align=\"left\" border=\"0\">");
                    H.W("");
                    H.W("<!-- Form contents -->");

                    ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.MD.Services.QueryForm.Services.IQueryFormServiceFacade>.Service.GetById(m_guidQueryForm);
                    H.W("<!-- Form contents END-->");
                    H.W("</table>");
                    H.W("");
                }
                if (m_IsGraphicAnalysis)
                {
                    H.W("");
                    H.W("<table width=\"580px\">");
                    H.W("<tr>");
                    H.W("<td class=\"header\">");
                    H.W(CResourceManager.RM.GetString("GA_GraphicAnalysis"));
                    H.W("");
                    H.W("");
                    H.W("<table width=\"580px\" align=\"left\" border=\"0\">");
                    H.W("<tr>");
                    H.W("<td width=\"30%\"><b>");
                    H.W(CResourceManager.RM.GetString("SaveQuery_Name"));
                    H.W("</b></td>");
                    H.W(@"<td><input type=""text"" name=""sv_CubeName"" CLASS=""mask"" preset=""texto"" maxlength=""26"" Size=""30"" value=""" + HttpUtility.HtmlEncode(A.ReadQFString("sv_CubeName", "")) + @"""></td>");
                    H.W("");
                    H.W("</tr>");
                    H.W("<tr>");
                    H.W("<td width=\"30%\"><b>");
                    H.W(CResourceManager.RM.GetString("SaveQuery_Description"));
                    H.W("</b></td>");
                    H.W(@"<td><textarea name=""sv_CubeDescription"" rows=""5"" cols=""30"" CLASS=""mask"" preset=""atexto"" maxlength=""250"" Size=""250"">" + HttpUtility.HtmlEncode(A.ReadQFString("sv_CubeDescription", "")) + @"</textarea></td>");
                    H.W("");
                    H.W("</tr>");
                    H.W("");
                    H.W("");
                    H.W("</table>");
                    H.W("");
                    H.W("");
                    H.W("</table>");
                    H.W("");
                }
                H.W("");
                H.W("<table width=\"580px\"  border=\"0\" align=\"left\">");
                H.W("<tr>");
                H.W("<td align=\"center\">");
                H.W("<table>");
                H.W("<tr>");
                H.W("<td>");
                // Same button rule as RenderSaveQuery, with an existing form recognized by a
                // non-empty guid.
                if ((!m_IsGraphicAnalysis) && (m_guidQueryForm != Guid.Empty) && (m_idStoredQuery > 0))
                {
                    WriteValidationScript();
                    H.WPButton("button", "btnSaveAsNew", CResourceManager.RM.GetString("BtnSaveAsNew"), CResourceManager.RM.GetString("BtnSaveAsNew"), "sbttn", "onclick=\"javascript:ValidateSaveAsNewQueryFields();\"");
                    H.W("");
                    H.WPButton("button", "btnSave", CResourceManager.RM.GetString("BtnUpdate"), CResourceManager.RM.GetString("BtnUpdate"), "sbttn", "onclick=\"javascript:ValidateSaveQueryFields();\"");
                    H.W("");
                }
                else
                {
                    H.WPButton("submit", "btnSave", CResourceManager.RM.GetString("BtnSave"), CResourceManager.RM.GetString("BtnSave"), "sbttn", "");
                    H.W("");
                }
                H.W("");
                H.W("</td>");
                H.W("</tr>");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("</table>");
                // SaveNewQuery reads these fields back: the previous name, the stored id, the form
                // guid and the definition.
                H.W(@"<input Type=Hidden name=""h_sv_PreviousName"" Value=""" + HttpUtility.HtmlEncode(sv_Name) + @""">");
                H.W(@"<input Type=Hidden name=""h_idStoredQuery"" Value=""" + m_idStoredQuery + @""">");
                H.W(@"<input Type=Hidden name=""h_guidQueryForm"" Value=""" + m_guidQueryForm + @""">");
                // The definition goes into a single-quoted attribute, so the JSON's double quotes
                // stay inside the value. HttpUtility.HtmlEncode also encodes single quotes, so one
                // inside the JSON cannot end the attribute.
                H.W(@"<input Type=Hidden name=""h_queryDefinition"" Value='" + HttpUtility.HtmlEncode(m_queryDefinition) + @"'>");

                if (m_IsGraphicAnalysis)
                {
                    H.W(@"<input Type=Hidden name=""h_Dimensions"" Value=""" + HttpUtility.HtmlEncode(Request.QueryString["h_Dimensions"]) + @""">");
                    H.W(@"<input Type=Hidden name=""h_Measures"" Value=""" + HttpUtility.HtmlEncode(Request.QueryString["h_Measures"]) + @""">");
                    H.W(@"<input Type=Hidden name=""h_GraphicAnalysis"" Value=""1"">");
                    // For an owned stored query the process state is fixed to the numeric Running
                    // value and I_USERS to ALL, rather than copied from the stored query.
                    if (oSQ != null)
                    {
                        //Process state
                        H.W(@"<input Type=Hidden name=""I_PROCESSSTATE"" Value=""" + (int)EProcessState.Running + @""">");

                        //Users
                        H.W(@"<input Type=Hidden name=""I_USERS"" Value=""ALL"">");
                    }
                }

                string sFinalUsers = string.Empty;
                string sFinalGroups = string.Empty;
                // The entity's share rows are flattened to id lists so JoinArrayList gives the
                // comma format the save handler parses. Users are split as int and groups as Guid.
                if (oSQ != null)
                {
                    ArrayList alUsers = new ArrayList();
                    ArrayList alGroupns = new ArrayList();
                    // Each share row contributes its IdUser, and each group row its IdGroup.
                    // Groups stay Guid values and are written in their ToString form.
                    foreach (var item in oSQ.UsersToShareWith)
                    {
                        alUsers.Add(item.IdUser);
                    }
                    foreach (var item in oSQ.GroupsToShareWith)
                    {
                        alGroupns.Add(item.IdGroup);
                    }

                    sFinalUsers = this.JoinArrayList(alUsers, ',');
                    sFinalGroups = this.JoinArrayList(alGroupns, ',');
                }

                H.W("<input id=\"h_FinalUsers\" type=\"hidden\" value=\"" + sFinalUsers + "\" name=\"h_FinalUsers\">");
                H.W("<input id=\"h_FinalGroups\" type=\"hidden\" value=\"" + sFinalGroups + "\" name=\"h_FinalGroups\">");

                H.W("</form>");

                if (oSQ != null)
                {
                    oSQ = null;
                }
                Ballon(CResourceManager.RM.GetString("LnkSaveQuery"), CResourceManager.RM.GetString("SaveQuery_SaveHelp"));
            }
            else if (this.Request.Form.Count > 0)
            {
                // Post back version of the metadata-based save form. It also writes each entry of
                // m_DimensionsFilters as a hidden h_dimensionfilter_ input, and writes
                // I_PROCESSSTATE as the text Running rather than a number.
                string sv_Name = string.Empty;
                string sv_Desc = string.Empty;
                StoredQueryForm oSQ = null;

                if (m_idStoredQuery > 0)
                {
                    oSQ = DataContext.QueryForms.GetStoredQueryFormById(m_idStoredQuery);

                    if (oSQ.IdUser == oUser.idUser)
                    {
                        var definition = new JSONObject(oSQ.Definition);
                        sv_Name = (definition.get("name") ?? "").ToString();
                        sv_Desc = (definition.get("description") ?? "").ToString();
                    }
                    else
                    {
                        oSQ = null;
                        m_idStoredQuery = 0;
                    }
                }
                #region Return URL

                string sReturnURL = this.ReturnURL;

                // Not valid source for return URL (when "modal")
                if (sReturnURL.ToLower().IndexOf("wpmainpanel") >= 0)
                    sReturnURL = String.Empty;

                #endregion Return URL

                H.W("<form name=\"frm\" action=\"?" + Request.QueryString.ToString() + "\" method=\"post\" onsubmit=\"return VerifyForm(this);\">");

                if (m_IsErrorSQV)
                {
                    H.W("<table width=\"100px\">");
                    H.W("<tr>");
                    H.W("<td class=\"header\" style=\"color:red\">");
                    H.W(CResourceManager.RM.GetString("Error_Msg_StoreQueryValueInvalid"));
                    H.W("</td></tr>");
                    H.W("</table>");
                }

                H.W("<table width=\"100%\">");
                H.W("");
                H.W("<table width=\"580px\">");
                H.W("<tr>");
                H.W("<td class=\"header\">");
                H.W(CResourceManager.RM.GetString("LnkSaveQuery"));
                H.W("");
                H.W("");
                H.W("<table width=\"580px\" align=\"left\" border=0>");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_Name"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td>");
                H.W(@"<input type=""text"" name=""sv_Name"" CLASS=""mask"" preset=""texto"" maxlength=""26"" Size=""30"" value=""" + HttpUtility.HtmlEncode(sv_Name) + @""">");
                H.W("</td>");
                H.W("</tr>");
                H.W("");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_Description"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td>");
                H.W(@"<textarea name=""sv_Desc"" rows=""5"" cols=""30"" CLASS=""mask"" preset=""atexto"" maxlength=""250"" Size=""250"">" + HttpUtility.HtmlEncode(sv_Desc) + @"</textarea>");
                H.W("</td>");
                H.W("</tr>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("");
                H.W("<table width=\"580px\">");
                H.W("<tr>");
                H.W("<td class=\"header\">");
                H.W(CResourceManager.RM.GetString("SaveQuery_Users"));
                H.W("");
                H.W("");
                H.W("<table width=\"580px\" align=\"left\" border=0>");
                H.W("<tr>");
                H.W("<td width=\"30%\">");
                H.W("<b>");
                H.W(CResourceManager.RM.GetString("SaveQuery_ShareWithUsers"));
                H.W("</b>");
                H.W("</td>");
                H.W("<td align=\"left\">");
                H.WPButton("button", "btnGetUsersAndGroups", CResourceManager.RM.GetString("SaveQuery_Share"), CResourceManager.RM.GetString("SaveQuery_Share"), "sbttn", @"onclick=""modalWindow('GetUsersAndGroups.aspx', 452, 460);""");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("</table>");
                H.W("");

                if ((m_guidQueryForm != Guid.Empty) && (m_idStoredQuery > 0) && (!m_IsGraphicAnalysis))
                {
                    H.W("");
                    H.W("<table width=\"580px\" align=\"left\" border=\"0\">");
                    H.W("");
                    H.W("<!-- Form contents -->");

                    ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.MD.Services.QueryForm.Services.IQueryFormServiceFacade>.Service.GetById(m_guidQueryForm);
                    H.W("<!-- Form contents END-->");
                    H.W("</table>");
                    H.W("");
                }
                if (m_IsGraphicAnalysis)
                {
                    H.W("");
                    H.W("<table width=\"580px\">");
                    H.W("<tr>");
                    H.W("<td class=\"header\">");
                    H.W(CResourceManager.RM.GetString("GA_GraphicAnalysis"));
                    H.W("");
                    H.W("");
                    H.W("<table width=\"580px\" align=\"left\" border=\"0\">");
                    H.W("<tr>");
                    H.W("<td width=\"30%\"><b>");
                    H.W(CResourceManager.RM.GetString("SaveQuery_Name"));
                    H.W("</b></td>");
                    H.W(@"<td><input type=""text"" name=""sv_CubeName"" CLASS=""mask"" preset=""texto"" maxlength=""26"" Size=""30"" value=""" + HttpUtility.HtmlEncode(A.ReadQFString("sv_CubeName", "")) + @"""></td>");
                    H.W("");
                    H.W("</tr>");
                    H.W("<tr>");
                    H.W("<td width=\"30%\"><b>");
                    H.W(CResourceManager.RM.GetString("SaveQuery_Description"));
                    H.W("</b></td>");
                    H.W(@"<td><textarea name=""sv_CubeDescription"" rows=""5"" cols=""30"" CLASS=""mask"" preset=""atexto"" maxlength=""250"" Size=""250"">" + HttpUtility.HtmlEncode(A.ReadQFString("sv_CubeDescription", "")) + @"</textarea></td>");
                    H.W("");
                    H.W("</tr>");
                    H.W("");
                    H.W("");
                    H.W("</table>");
                    H.W("");
                    H.W("");
                    H.W("</table>");
                    H.W("");
                }
                H.W("");
                H.W("<table width=\"580px\"  border=\"0\" align=\"left\">");
                H.W("<tr>");
                H.W("<td align=\"center\">");
                H.W("<table>");
                H.W("<tr>");
                H.W("<td>");
                if ((!m_IsGraphicAnalysis) && (m_guidQueryForm != Guid.Empty) && (m_idStoredQuery > 0))
                {
                    this.WriteValidationScript();
                    H.WPButton("button", "btnSaveAsNew", CResourceManager.RM.GetString("BtnSaveAsNew"), CResourceManager.RM.GetString("BtnSaveAsNew"), "sbttn", "onclick=\"javascript:ValidateSaveAsNewQueryFields();\"");
                    H.W("");

                    H.WPButton("button", "btnSave", CResourceManager.RM.GetString("BtnUpdate"), CResourceManager.RM.GetString("BtnUpdate"), "sbttn", "onclick=\"javascript:ValidateSaveQueryFields();\"");
                    H.W("");
                }
                else
                {
                    H.WPButton("submit", "btnSave", CResourceManager.RM.GetString("BtnSave"), CResourceManager.RM.GetString("BtnSave"), "sbttn", "");
                    H.W("");
                }
                H.W("");
                H.W("</td>");
                H.W("</tr>");
                H.W("</table>");
                H.W("");
                H.W("");
                H.W("</table>");
                H.W("");
                H.W("</table>");
                H.W(@"<input Type=Hidden name=""h_sv_PreviousName"" Value=""" + HttpUtility.HtmlEncode(sv_Name) + @""">");
                H.W(@"<input Type=Hidden name=""h_idStoredQuery"" Value=""" + m_idStoredQuery + @""">");
                H.W(@"<input Type=Hidden name=""h_guidQueryForm"" Value=""" + m_guidQueryForm + @""">");
                H.W(@"<input Type=Hidden name=""h_queryDefinition"" Value='" + HttpUtility.HtmlEncode(m_queryDefinition) + @"'>");

                if (m_IsGraphicAnalysis)
                {
                    H.W(@"<input type=""hidden"" id=""h_sv_PreviousName"" name=""h_sv_PreviousName"" value=""" + HttpUtility.HtmlEncode(sv_Name) + @""">");
                    H.W(@"<input type=""hidden"" id=""h_CacheKey"" name=""h_CacheKey"" value=""" + HttpUtility.HtmlEncode(Request.Form["h_CacheKey"]) + @""">");
                    H.W(@"<input type=""hidden"" id=""h_Dimensions"" name=""h_Dimensions"" value=""" + HttpUtility.HtmlEncode(Request.Form["h_Dimensions"]) + @""">");
                    H.W(@"<input type=""hidden"" id=""h_Measures"" name=""h_Measures"" value=""" + HttpUtility.HtmlEncode(Request.Form["h_Measures"]) + @""">");
                    H.W(@"<input type=""hidden"" id=""h_idStoredQuery"" name=""h_idStoredQuery"" value=""" + HttpUtility.HtmlEncode(Request.Form["h_idStoredQuery"]) + @""">");
                    H.W(@"<input type=""hidden"" id=""h_GraphicAnalysis"" name=""h_GraphicAnalysis"" value=""true"">");

                    // Both the key, used in the id and name attributes, and the value are HTML
                    // encoded, so filter text stays inside its attribute.
                    foreach (DictionaryEntry dimFilter in this.m_DimensionsFilters)
                    {
                        H.W(@"<input type=""hidden"" id=""h_dimensionfilter_" + HttpUtility.HtmlEncode(dimFilter.Key) + @""" name=""h_dimensionfilter_" + HttpUtility.HtmlEncode(dimFilter.Key) + @""" value=""" + HttpUtility.HtmlEncode(dimFilter.Value) + @""">");
                    }

                    if (oSQ != null)
                    {
                        //Process state 
                        H.W(@"<input type=""hidden"" id=""I_PROCESSSTATE"" name=""I_PROCESSSTATE"" value=""Running"">");

                        //Users
                        H.W(@"<input type=""hidden"" id=""I_USERS"" name=""I_USERS"" value=""ALL"">");
                    }
                }

                string sFinalUsers = string.Empty;
                string sFinalGroups = string.Empty;
                if (oSQ != null)
                {
                    ArrayList alUsers = new ArrayList();
                    ArrayList alGroupns = new ArrayList();
                    foreach (var item in oSQ.UsersToShareWith)
                    {
                        alUsers.Add(item.IdUser);
                    }
                    foreach (var item in oSQ.GroupsToShareWith)
                    {
                        alGroupns.Add(item.IdGroup);
                    }

                    sFinalUsers = this.JoinArrayList(alUsers, ',');
                    sFinalGroups = this.JoinArrayList(alGroupns, ',');
                }

                H.W("<input id=\"h_FinalUsers\" type=\"hidden\" value=\"" + sFinalUsers + "\" name=\"h_FinalUsers\">");
                H.W("<input id=\"h_FinalGroups\" type=\"hidden\" value=\"" + sFinalGroups + "\" name=\"h_FinalGroups\">");

                H.W("</form>");

                if (oSQ != null)
                {
                    oSQ = null;
                }
                Ballon(CResourceManager.RM.GetString("LnkSaveQuery"), CResourceManager.RM.GetString("SaveQuery_SaveHelp"));
            }
            else
            {
                H.W(CResourceManager.RM.GetString("NoQueryToSave"));
            }

            return BuildControl();
        }

        // The following two implementations of SaveQuery do pretty much the same. The first handles storages based on
        // predefined QF types and the second based on new (Metadata-based) QF schemas (and custom storage class).

        public virtual void SaveQuery()
        {
            // Saves a stored query of a numbered form. With no stored id a new query is added.
            // Otherwise h_saveasnew=1, or an owner other than the current user, adds a copy, and
            // only the owner without that flag updates in place. Graphic analysis is saved when
            // flagged, sharing is synced, caches are cleared, and the user returns to
            // QueryForm.aspx.
            PrireNor.WFES.Query.CQueryForm oQF = new PrireNor.WFES.Query.CQueryForm(m_idQueryForm, oUser.idUser);
            PrireNor.WFES.Query.CStoredQuery oSQ;

            // Both values are filled through ref by the value loop from the I_USERS and
            // I_PROCESSSTATE keys. If those keys are absent, false and Running are what get
            // stored.
            bool bSearchAllUsers = false;
            PrireNor.Defs.EProcessState processState = EProcessState.Running;

            if (m_idStoredQuery == 0)
            {
                // A new stored query is created with the typed name and description and the
                // current user as owner. Its values and extended values are written afterwards,
                // once the loop has discovered them.
                oSQ = oQF.AddStoredQuery(A.ReadQFString("sv_Name", string.Empty), A.ReadQFString("sv_Desc", string.Empty), oUser.idUser);
                this.SaveStoredQueryValues(oQF, oSQ, ref bSearchAllUsers, ref processState);

                oQF.UpdateStoredQueryExtendedValues(oSQ.Id, bSearchAllUsers, processState);
            }
            else
            {
                // The existing stored query is loaded first so its owner can be compared with the
                // current user.
                oSQ = new PrireNor.WFES.Query.CStoredQuery(m_idStoredQuery);

                bool bAddAsNew = false;
                if (A.ReadQFInt("h_saveasnew", 0) == 1)
                {
                    // If the forms wants to save as new type, then it is added as new, not updated
                    bAddAsNew = true;
                }
                else if (oSQ.idUser == oUser.idUser)
                {
                    // If the query can be edited by this user, then update the query
                    oSQ = oQF.UpdateStoredQuery(m_idStoredQuery, A.ReadQFString("sv_Name", string.Empty), A.ReadQFString("sv_Desc", string.Empty), oUser.idUser);
                    // In graphic analysis the owner's update stops after name and description; the
                    // stored values and extended values stay as they were.
                    if (!m_IsGraphicAnalysis)
                    {
                        this.UpdateStoredQueryValues(oQF, oSQ, ref bSearchAllUsers, ref processState);
                        oQF.UpdateStoredQueryExtendedValues(oSQ.Id, bSearchAllUsers, processState);
                    }
                }
                else
                {
                    // In other case, the query is added as new
                    bAddAsNew = true;
                }

                // The explicit save-as-new case and the foreign-owner case both end here, so this
                // method updates a stored query only when the current user owns it.
                if (bAddAsNew)
                {
                    oSQ = oQF.AddStoredQuery(A.ReadQFString("sv_Name", string.Empty), A.ReadQFString("sv_Desc", string.Empty), oUser.idUser);
                    this.SaveStoredQueryValues(oQF, oSQ, ref bSearchAllUsers, ref processState);

                    oQF.UpdateStoredQueryExtendedValues(oSQ.Id, bSearchAllUsers, processState);
                }
            }

            // The cube settings come from the posted fields when any exist, and from the query
            // string otherwise. isFrankensteinQuery is true on this path.
            if (m_IsGraphicAnalysis)
            {
                if (Request.Form.Count > 0)
                {
                    this.SaveGraphicAnalysis(A.ReadQFString("sv_CubeName", string.Empty),
                        A.ReadQFString("sv_CubeDescription", string.Empty),
                        Request.Form, oSQ.Id, true);
                }
                else
                {
                    this.SaveGraphicAnalysis(A.ReadQFString("sv_CubeName", string.Empty),
                        A.ReadQFString("sv_CubeDescription", string.Empty),
                        Request.QueryString, oSQ.Id, true);
                }
            }

            // Sharing is synced on every save path and before disposal, because it works through
            // the stored query object.
            this.SaveSharedUsersAndGroups(oSQ);

            // Every branch above assigns oSQ. After disposal the current user's query caches are
            // cleared so their lists show the change.
            if (oSQ != null)
            {
                oSQ.Dispose();
                this.CleanGlobalQueryCache(oUser.idUser);
            }
            // Response.Redirect with one argument ends the response, so nothing after it runs in
            // this request.
            Response.Redirect(String.Format("QueryForm.aspx?idQueryForm={0}", oQF.Id));
        }

        public virtual void SaveNewQuery()
        {
            //Save Query Form By Type
            if (A.ReadQFString("sv_CubeName", "").Length == 0 || A.ReadQFString("sv_Name", "").Length == 0)
                return;

            // Saves a stored query of a metadata-based form through DataContext. Above, the method
            // returns without saving or redirecting unless both sv_CubeName and sv_Name are
            // non-empty. Create, owner update and copy follow the same rules as SaveQuery. Graphic
            // analysis is then saved, and the user is redirected to the wizard with the form and
            // stored query ids.
            Prirenor.MD.Services.QueryForm.Entities.QueryForm oNewQF = ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.MD.Services.QueryForm.Services.IQueryFormServiceFacade>.Service.GetById(m_guidQueryForm);
            StoredQueryForm oSQ = null;

            //Get Users And Groups
            string sFinalUsers = A.ReadQFString("h_FinalUsers", string.Empty);
            // Share lists arrive as comma-separated text in the hidden fields written by the save
            // form.
            string sFinalGroups = A.ReadQFString("h_FinalGroups", string.Empty);

            List<int> FinalUsers = new List<int>();
            List<Guid> FinalGroups = new List<Guid>();

            // Empty entries are dropped, so "3,,5" gives users [3, 5]. Users must parse as int and
            // groups as Guid, or Parse throws before anything is stored.
            if (!string.IsNullOrEmpty(sFinalUsers))
                FinalUsers = sFinalUsers.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();

            if (!string.IsNullOrEmpty(sFinalGroups))
                FinalGroups = sFinalGroups.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse).ToList();

            if (m_idStoredQuery == 0)
            {
                // New stored query: the posted definition is parsed, its name and description keys
                // are replaced with the typed values, and the resulting JSON text becomes
                // Definition.
                string definition = A.ReadQFString("h_queryDefinition", string.Empty);
                JSONObject jo = new JSONObject();
                oSQ = new StoredQueryForm();

                //Add properties to JSON
                jo = new JSONObject(definition);
                jo.remove("name");
                jo.remove("description");
                jo.put("name", A.ReadQFString("sv_Name", string.Empty));
                jo.put("description", A.ReadQFString("sv_Desc", string.Empty));

                oSQ.IdUser = oUser.idUser;
                oSQ.Guid = m_guidQueryForm;
                oSQ.Definition = jo.ToString();

                //Users and Grops
                if (FinalUsers.Count > 0)
                {
                    // Share rows are built with IdStoredQueryForm set to m_idStoredQuery, which is
                    // 0 on this path.
                    oSQ.UsersToShareWith = FinalUsers.Select(userid => new StoredQueryFormUser
                    {
                        IdStoredQueryForm = m_idStoredQuery,
                        IdUser = userid
                    }).ToList();
                }

                if (FinalGroups.Count > 0)
                {
                    oSQ.GroupsToShareWith = FinalGroups.Select(groupid => new StoredQueryFormGroup
                    {
                        IdStoredQueryForm = m_idStoredQuery,
                        IdGroup = groupid
                    }).ToList();
                }

                DataContext.QueryForms.CreateOrUpdateStoredQueryForm(oSQ);
            }
            else
            {
                // The stored query is loaded to compare owners and, for the owner, to keep its
                // definition when none was posted.
                oSQ = DataContext.QueryForms.GetStoredQueryFormById(m_idStoredQuery);

                bool bAddAsNew = false;
                if (A.ReadQFInt("h_saveasnew", 0) == 1)
                {
                    // If the forms wants to save as new type, then it is added as new, not updated
                    bAddAsNew = true;
                }
                else if (oSQ.IdUser == oUser.idUser)
                {
                    // If the query can be edited by this user, then update the query
                    

                    string definition = A.ReadQFString("h_queryDefinition", string.Empty);
                    JSONObject jo = new JSONObject();

                    // An owner update with no posted definition keeps the stored one and changes
                    // only its name and description.
                    if (string.IsNullOrEmpty(definition))
                        definition = oSQ.Definition;

                    // A fresh entity carrying Id = m_idStoredQuery replaces the fetched one, so
                    // only the fields set below go to CreateOrUpdateStoredQueryForm.
                    oSQ = new StoredQueryForm();

                    //Add properties to JSON
                    jo = new JSONObject(definition);
                    jo.remove("name");
                    jo.remove("description");
                    jo.put("name", A.ReadQFString("sv_Name", string.Empty));
                    jo.put("description", A.ReadQFString("sv_Desc", string.Empty));

                    oSQ.Id = m_idStoredQuery;
                    oSQ.IdUser = oUser.idUser;
                    oSQ.Guid = m_guidQueryForm;
                    oSQ.Definition = jo.ToString();

                    //Users and Grops
                    if (FinalUsers.Count > 0)
                    {
                        oSQ.UsersToShareWith = FinalUsers.Select(userid => new StoredQueryFormUser
                        {
                            IdStoredQueryForm = m_idStoredQuery,
                            IdUser = userid
                        }).ToList();
                    }

                    if (FinalGroups.Count > 0)
                    {
                        oSQ.GroupsToShareWith = FinalGroups.Select(groupid => new StoredQueryFormGroup
                        {
                            IdStoredQueryForm = m_idStoredQuery,
                            IdGroup = groupid
                        }).ToList();
                    }

                    DataContext.QueryForms.CreateOrUpdateStoredQueryForm(oSQ);
                }
                else
                {
                    // In other case, the query is added as new
                    bAddAsNew = true;
                }

                if (bAddAsNew)
                {
                    string definition = A.ReadQFString("h_queryDefinition", string.Empty);
                    JSONObject jo = new JSONObject();

                    // A copy is created only when a definition was posted. With an empty
                    // definition nothing is created, and oSQ still refers to the fetched stored
                    // query.
                    if (!string.IsNullOrEmpty(definition))
                    {
                        oSQ = new StoredQueryForm();

                        //Add properties to JSON
                        jo = new JSONObject(definition);
                        jo.remove("name");
                        jo.remove("description");
                        jo.put("name", A.ReadQFString("sv_Name", string.Empty));
                        jo.put("description", A.ReadQFString("sv_Desc", string.Empty));

                        oSQ.IdUser = oUser.idUser;
                        oSQ.Guid = m_guidQueryForm;
                        oSQ.Definition = jo.ToString();

                        //Users and Grops
                        if (FinalUsers.Count > 0)
                        {
                            oSQ.UsersToShareWith = FinalUsers.Select(userid => new StoredQueryFormUser
                            {
                                IdStoredQueryForm = m_idStoredQuery,
                                IdUser = userid
                            }).ToList();
                        }

                        if (FinalGroups.Count > 0)
                        {
                            oSQ.GroupsToShareWith = FinalGroups.Select(groupid => new StoredQueryFormGroup
                            {
                                IdStoredQueryForm = m_idStoredQuery,
                                IdGroup = groupid
                            }).ToList();
                        }

                        DataContext.QueryForms.CreateOrUpdateStoredQueryForm(oSQ);
                    }
                }
            }

            // isFrankensteinQuery is false on this path. The source of the cube values is chosen
            // as in SaveQuery: posted fields when present, otherwise the query string.
            if (m_IsGraphicAnalysis && oSQ != null)
            {
                if (Request.Form.Count > 0)
                {
                    this.SaveGraphicAnalysis(A.ReadQFString("sv_CubeName", string.Empty),
                        A.ReadQFString("sv_CubeDescription", string.Empty),
                        Request.Form, oSQ.Id, false);
                }
                else
                {
                    this.SaveGraphicAnalysis(A.ReadQFString("sv_CubeName", string.Empty),
                        A.ReadQFString("sv_CubeDescription", string.Empty),
                        Request.QueryString, oSQ.Id, false);
                }
            }

            // Only the current user's caches are cleared here; the caches of share recipients are
            // not touched.
            if (oSQ != null)
            {
                this.CleanGlobalQueryCache(oUser.idUser);
            }
            
            // The wizard receives the form's Id and the stored query's Id. For a newly created
            // record, oSQ.Id is whatever CreateOrUpdateStoredQueryForm left on the object.
            Response.Redirect(String.Format("../GraphicAnalysis/GraphicalAnalysisWizard.aspx?h_guidQueryForm={0}&h_idStoredQuery={1}", oNewQF.Id, oSQ.Id));
        }

        private void SaveStoredQueryValues(PrireNor.WFES.Query.CQueryForm oQF, PrireNor.WFES.Query.CStoredQuery oSQ, ref bool bSearchAllUsers, ref PrireNor.Defs.EProcessState processState)
        {
            // Turns request keys into stored values. Each key with query values is split into a
            // two-character prefix and a dotted path, mapped to a render id, and stored as an
            // output position, a sort position or a typed value. Internal USERS and PROCESSSTATE
            // keys set the ref outputs instead, and ALLRESULTS and internal sort keys are skipped.
            var parameterServices = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.QueryEngine.IParameterUtilServices>.Service;

            string sPrefix = string.Empty;
            string sQueryPath = string.Empty;

            // Position counter for output and sort order, starting at 1. It advances once per key
            // in the collection, whether or not the key has values, so keys skipped through
            // continue do not advance it. Example: keys a, b, c where only c has values store
            // position 3 for c.
            byte iOutputOrder = 1;

            NameValueCollection alKeyValues = null;
            // Save as new reads the posted fields. Otherwise the query string is used, unless
            // h_CacheKey in the query string, or failing that in the form, holds a saved parameter
            // list; that list then replaces the query string.
            if (A.ReadQFInt("h_saveasnew", 0) == 1)
            {
                alKeyValues = Request.Form;
            }
            else
            {
                //GetData from request to saved
                alKeyValues = this.Request.QueryString;
                if (!IsNull(alKeyValues["h_CacheKey"]) && alKeyValues["h_CacheKey"].Length > 0)
                {
                    // The cache key keeps its pairs separated by ','. Turning them into '&' lets
                    // GetNameValueCollectionFromKey split them like a query string, so "a=1,b=2"
                    // becomes a=1 and b=2. A comma inside a value is split as well.
                    alKeyValues = GetNameValueCollectionFromKey(alKeyValues["h_CacheKey"].Replace(',', '&'));
                }
                else if (!IsNull(Request.Form["h_CacheKey"]) && Request.Form["h_CacheKey"].Length > 0)
                {
                    alKeyValues = GetNameValueCollectionFromKey(Request.Form["h_CacheKey"].Replace(',', '&'));
                }
            }

            string sJavascript = "";
            var rURL = new CReturnURL();
            // Parameters are resolved through CReturnURL before the loop, and the loop works on
            // the collection that call returns.
            alKeyValues = rURL.ResolveParameterList(alKeyValues, ref sJavascript);

            foreach (string skey in alKeyValues)
            {
                // GetValues returns every value sent under the key for HasQueryValues to inspect.
                // The value stored further down is the indexer result, which NameValueCollection
                // joins with commas when a key has several values.
                System.String[] querystringValues = alKeyValues.GetValues(skey);

                if (parameterServices.HasQueryValues(skey, querystringValues))
                {
                    // Example: the key "PPa__b" gives prefix "PP" and path "a.b". When the hidden
                    // prefix comes first, the real prefix and path start two characters later,
                    // giving the same "PP" and "a.b".
                    sPrefix = skey.Substring(0, 2);
                    sQueryPath = skey.Substring(2).Replace("__", ".");

                    if (sPrefix == CMagicForm.pfxHidden)
                    {
                        sPrefix = skey.Substring(2, 2);
                        sQueryPath = skey.Substring(4).Replace("__", ".");
                    }

                    // Internal keys are compared in upper case on both sides, so any letter case
                    // of the internal prefix plus USERS matches.
                    if (skey.ToUpper() == CMagicForm.pfxInternal.ToUpper() + "USERS".ToUpper())
                    {
                        bSearchAllUsers = true;
                        continue;
                    }

                    if (skey.ToUpper() == CMagicForm.pfxInternal.ToUpper() + "PROCESSSTATE".ToUpper())
                    {
                        // Enum.Parse accepts a member name or a number and throws on anything
                        // else. A malformed I_PROCESSSTATE therefore stops the save after earlier
                        // keys' values have already been updated.
                        processState = (EProcessState)Enum.Parse(typeof(EProcessState), alKeyValues[skey]);
                        continue;
                    }

                    // ALLRESULTS and keys with the internal sort prefix store nothing and do not
                    // advance the position.
                    if (skey.ToUpper() == CMagicForm.pfxInternal.ToUpper() + "ALLRESULTS".ToUpper() || sPrefix.ToUpper() == CMagicForm.pfxInternalSort.ToUpper())
                        continue;

                    // Get info about the name of the render
                    var queryParamInfo = parameterServices.GetQueryParamInfoFromName(sPrefix, sQueryPath);
                    RenderType iRenderType = RenderType.Text;
                    int idRender = this.GetRenderIDFromParam(sPrefix, queryParamInfo, oQF.idForm, oQF.idEnt, ref iRenderType);
                    PrireNor.WFES.Query.CStoredQueryValue oSQV;
                    // The render id keys the stored value: an existing value for the render is
                    // reused, otherwise a new one is added. Two keys that map to the same render
                    // write into the same value.
                    oSQV = (oSQ.QueryValues.Contains(idRender)) ? (PrireNor.WFES.Query.CStoredQueryValue)oSQ.QueryValues[idRender] : oSQ.AddValue(idRender);

                    // Output and sort keys record only their position. Every other prefix stores
                    // the value itself.
                    if (sPrefix == CMagicForm.pfxOutput || sPrefix == CMagicForm.pfxInternalOutput)
                        oSQV.OutputOrder = iOutputOrder;
                    else if (sPrefix == CMagicForm.pfxSort || sPrefix == CMagicForm.pfxInternalSort)
                        oSQV.SortOrder = iOutputOrder;
                    else
                    {
                        object oValue = alKeyValues[skey];
                        // Dates are parsed with CurrentUICulture and NoCurrentDateDefault, so a
                        // time-only text gets the minimum date rather than today's, and empty text
                        // is kept as it is. Numbers go through Convert.ToDecimal with the same
                        // culture, which throws on empty text.
                        if (iRenderType == RenderType.Date || iRenderType == RenderType.DateTime)
                        {
                            if (!IsEmpty(oValue))
                                oValue = DateTime.Parse(oValue.ToString(), CurrentUICulture, DateTimeStyles.NoCurrentDateDefault);
                        }
                        else if (iRenderType == RenderType.Numeric)
                        {
                            oValue = Convert.ToDecimal(oValue, CurrentUICulture);
                        }

                        oSQV.Value = oValue;
                    }
                    // Each value is written as soon as it is built, so a later exception leaves
                    // the earlier values stored.
                    oSQV.Update();
                }
                iOutputOrder++;
            }
        }
        private void UpdateStoredQueryValues(PrireNor.WFES.Query.CQueryForm oQF, PrireNor.WFES.Query.CStoredQuery oSQ, ref bool bSearchAllUsers, ref PrireNor.Defs.EProcessState processState)
        {
            // Rewrites the values of an existing stored query. Every posted key with a value, or
            // with an empty field value, is written again. Values of fields that end up neither
            // filled nor marked for output are then deleted.
            var parameterServices = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.QueryEngine.IParameterUtilServices>.Service;

            string sPrefix = string.Empty;
            string sQueryPath = string.Empty;

            byte iOutputOrder = 1;

            // h_AllCheckNames lists checkbox names, comma separated. Each key with values removes
            // its output and internal output names from this list, and what remains goes to
            // GetStoredQueryValuesRemoved.
            ArrayList alEmptyCheckFields = new ArrayList(A.ReadQFString("h_AllCheckNames", string.Empty).Split(','));

            // Outside graphic analysis, the stored cubes and all stored values are deleted before
            // any value is written, and the in-memory collection is cleared to match. Only keys
            // present in this request survive the save.
            if (!m_IsGraphicAnalysis)
            {
                // Cube Manager
                PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager cbManager = new PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager();
                // Deleting original saved associated cubes. They will be saved again if the user decides to
                cbManager.DeleteCubes(oSQ.Id, true);
                // Deleting original saved stored query values
                new PrireNor.WFES.Query.DA.CStoredQueryDA().DeleteAllStoredQueryValues(m_idStoredQuery);
                if (oSQ.QueryValues.Values.Count > 0)
                    oSQ.QueryValues.Clear();

                // Values to delete are collected here and removed only after the loop, so every
                // key is processed before anything is deleted.
                ArrayList alStoredValuesToDelete = new ArrayList();

                NameValueCollection alKeyValues = null;
                if (m_idStoredQuery > 0)
                {
                    alKeyValues = this.Request.Form;
                }
                else
                {
                    alKeyValues = this.Request.QueryString;
                }

                foreach (string sKey in alKeyValues)
                {
                    bool bHasQueryValue = false;
                    bool bHasEmptyQueryValue = false;

                    System.String[] querystringValues = null;
                    querystringValues = alKeyValues.GetValues(sKey);

                    bHasQueryValue = parameterServices.HasQueryValues(sKey, querystringValues);
                    // A key counts when it has values, or when it is a field whose value was left
                    // empty. In the empty-only case no new stored value is created for a render
                    // that has none.
                    bHasEmptyQueryValue = bHasQueryValue || parameterServices.HasEmptyQueryValues(sKey, querystringValues);

                    if (bHasQueryValue || bHasEmptyQueryValue)
                    {
                        sPrefix = sKey.Substring(0, 2);
                        // Unlike SaveStoredQueryValues, "__" becomes "." only after the checkbox
                        // names are removed, because those names keep the "__" form.
                        sQueryPath = sKey.Substring(2);

                        if (sPrefix == CMagicForm.pfxHidden)
                        {
                            sPrefix = sKey.Substring(2, 2);
                            sQueryPath = sKey.Substring(4);
                        }

                        // Both checkbox names for this path are removed, so a field that arrived
                        // with a value drops out of the leftover list.
                        alEmptyCheckFields.Remove(CMagicForm.pfxOutput + sQueryPath);
                        alEmptyCheckFields.Remove(CMagicForm.pfxInternalOutput + sQueryPath);
                        sQueryPath = sQueryPath.Replace("__", ".");

                        // Here the internal keys are compared with exact letter case.
                        if (sKey == CMagicForm.pfxInternal + "USERS")
                        {
                            bSearchAllUsers = true;
                            continue;
                        }

                        if (sKey == CMagicForm.pfxInternal + "PROCESSSTATE")
                        {
                            processState = (EProcessState)Enum.Parse(typeof(EProcessState), alKeyValues[sKey]);
                            continue;
                        }


                        var queryParamInfo = parameterServices.GetQueryParamInfoFromName(sPrefix, sQueryPath);

                        RenderType iRenderType = RenderType.Text;
                        int idRender = this.GetRenderIDFromParam(sPrefix, queryParamInfo, oQF.idForm, oQF.idEnt, ref iRenderType);

                        PrireNor.WFES.Query.CStoredQueryValue oSQV;
                        oSQV = this.GetStoredQueryValueForRender(oSQ, idRender, (!bHasQueryValue) && (bHasEmptyQueryValue));

                        // An empty-only field without a stored value is skipped, but the position
                        // counter still advances, so later fields keep their positions.
                        if (oSQV == null)
                        {
                            iOutputOrder++;
                            continue;
                        }

                        bool updatingSQV = true;

                        if (sPrefix == CMagicForm.pfxOutput || sPrefix == CMagicForm.pfxInternalOutput)
                            oSQV.OutputOrder = iOutputOrder;
                        else if (sPrefix == CMagicForm.pfxSort || sPrefix == CMagicForm.pfxInternalSort)
                            oSQV.SortOrder = iOutputOrder;
                        else
                        {
                            // Values are parsed as in SaveStoredQueryValues, except that an
                            // encoded slash written as lower-case %2f is turned back into '/'
                            // before the date is parsed.
                            object oValue = alKeyValues[sKey];
                            if (iRenderType == RenderType.Date || iRenderType == RenderType.DateTime)
                            {
                                if (!IsEmpty(oValue))
                                    oValue = DateTime.Parse(oValue.ToString().Replace("%2f", "/"), CurrentUICulture, DateTimeStyles.NoCurrentDateDefault);
                            }
                            else if (iRenderType == RenderType.Numeric)
                            {
                                oValue = Convert.ToDecimal(oValue, CurrentUICulture);
                            }

                            oSQV.Value = oValue;

                            // When no output checkbox is present for the field, a null value is
                            // queued for deletion. IncludeInResults is cleared in both cases and
                            // the value is still written.
                            if (!this.IsIncludeInResultsChecked(alKeyValues, sKey))
                            {
                                if (IsNull(oSQV.Value))
                                {
                                    if (!alStoredValuesToDelete.Contains(oSQV))
                                    {
                                        alStoredValuesToDelete.Add(oSQV);
                                    }
                                }
                                oSQV.IncludeInResults = false;
                                updatingSQV = true;
                            }
                            else
                            {
                                oSQV.IncludeInResults = true;
                            }
                        }

                        if (updatingSQV)
                            oSQV.Update();
                    }

                    iOutputOrder++;
                }
                //Search if there aren't stored values for the query parameter, but exists in QF
                alStoredValuesToDelete = GetStoredQueryValuesRemoved(oQF, oSQ, alKeyValues, alStoredValuesToDelete, alEmptyCheckFields);

                // Deletion goes through each stored value's own Delete after all keys have been
                // written.
                foreach (object oSQVToDelete in alStoredValuesToDelete)
                {
                    ((PrireNor.WFES.Query.CStoredQueryValue)oSQVToDelete).Delete();
                }
            }
        }

        private ArrayList GetStoredQueryValuesRemoved(PrireNor.WFES.Query.CQueryForm oQF, PrireNor.WFES.Query.CStoredQuery oSQ, NameValueCollection request, ArrayList alStoredValuesToDelete, ArrayList alEmptyCheckFields)
        {
            // Walks the checkbox names left over from the request. For each one it resolves the
            // render and looks up the stored value without adding a new one. The value is queued
            // for deletion when it is null and no output checkbox for the name is in the request.
            // Null or empty names, such as the single entry from splitting an empty string, are
            // skipped.
            string sPrefix = string.Empty;
            string sQueryPath = string.Empty;
            foreach (string sKey in alEmptyCheckFields)
            {
                if (sKey != null && sKey.Length != 0)
                {
                    sPrefix = sKey.Substring(0, 2);
                    sQueryPath = sKey.Substring(2).Replace("__", ".");
                    //check if there aren't stored query values saved
                    var queryParamInfo = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.QueryEngine.IParameterUtilServices>.Service.GetQueryParamInfoFromName(sPrefix, sQueryPath);
                    
                    RenderType iRenderType = RenderType.Text;
                    int idRender = this.GetRenderIDFromParam(sPrefix, queryParamInfo, oQF.idForm, oQF.idEnt, ref iRenderType);
                    PrireNor.WFES.Query.CStoredQueryValue oSQV = this.GetStoredQueryValueForRender(oSQ, idRender, true);

                    if (oSQV != null && IsNull(oSQV.Value) && !IsIncludeInResultsChecked(request, sKey))
                    {
                        alStoredValuesToDelete.Add(oSQV);
                    }
                }
            }
            return alStoredValuesToDelete;
        }

        /// <summary>
        /// True when the request has any output checkbox for the key. The output and internal
        /// output prefixes are each tried in front of the path, which is the key minus its first
        /// two characters, and in front of the whole key. Example: for "PPx" it looks for the
        /// output prefix plus "x" and plus "PPx", and the same two with the internal output prefix.
        /// </summary>
        private bool IsIncludeInResultsChecked(NameValueCollection request, string sKey)
        {
            string sPrefix = string.Empty;
            string sQueryPath = string.Empty;

            sPrefix = sKey.Substring(0, 2);
            sQueryPath = sKey.Substring(2);

            return (!IsNull(request[CMagicForm.pfxOutput + sQueryPath])
                || !IsNull(request[CMagicForm.pfxOutput + sKey])
                || !IsNull(request[CMagicForm.pfxInternalOutput + sQueryPath])
                || !IsNull(request[CMagicForm.pfxInternalOutput + sKey])
                );
        }
        /// <summary>
        /// Returns the stored value for the render when one exists. Otherwise it returns null for
        /// an empty-only field, or adds a new value for the render. The lookup is a linear scan
        /// over the values comparing idRender.
        /// </summary>
        private PrireNor.WFES.Query.CStoredQueryValue GetStoredQueryValueForRender(PrireNor.WFES.Query.CStoredQuery oSQ, int idRender, bool bIsEmptyQueryValue)
        {
            foreach (PrireNor.WFES.Query.CStoredQueryValue oSQV in (System.Collections.ICollection)oSQ.QueryValues.Values)
            {
                if (oSQV.idRender == idRender)
                {
                    return oSQV;
                }
            }

            if (bIsEmptyQueryValue)
            {
                return null;
            }
            else
            {
                return oSQ.AddValue(idRender);
            }
        }

        public void SaveGraphicAnalysis(string sCubeName, string sCubeDescription, System.Collections.Specialized.NameValueCollection keyValuesList, int idStoredQuery, bool isFrankensteinQuery)
        {
            // Hands the cube name and description, the request pairs and the stored query id to
            // CGraphicAnalysisManager.AddGraphicAnalysis. SaveQuery passes true for
            // isFrankensteinQuery and SaveNewQuery passes false.
            PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager GAmanager = new PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager();
            GAmanager.AddGraphicAnalysis(sCubeName, sCubeDescription, keyValuesList, idStoredQuery, isFrankensteinQuery);
        }

        private void SaveSharedUsersAndGroups(PrireNor.WFES.Query.CStoredQuery oSQ)
        {
            // Shares the query with users
            string sFinalUsers = A.ReadQFString("h_FinalUsers", string.Empty);
            // Brings the stored query's share lists in line with the comma-separated ids posted in
            // h_FinalUsers and h_FinalGroups. New ids are added once each, and stored ids missing
            // from the posted list are removed.
            string sFinalGroups = A.ReadQFString("h_FinalGroups", string.Empty);

            ArrayList alFinalUsers = new ArrayList();
            // Duplicates and empty entries are ignored, so "4,,4,7" adds users 4 and 7 once each.
            // Convert.ToInt32 throws on an entry that is not a number.
            foreach (string sFinalUser in sFinalUsers.Split(','))
            {
                if (sFinalUser != null && sFinalUser.Length > 0)
                {
                    int userId = Convert.ToInt32(sFinalUser);
                    if (!alFinalUsers.Contains(userId))
                    {
                        alFinalUsers.Add(userId);
                        oSQ.AddUserToShare(userId);
                    }
                }
            }

            // Iterating a clone lets DeleteUserToShare change UsersToShare without breaking the
            // enumeration. Every user in the list, kept or removed, has the query cache cleared.
            foreach (int userId in (ArrayList)oSQ.UsersToShare.Clone())
            {
                if (!alFinalUsers.Contains(userId))
                {
                    oSQ.DeleteUserToShare(userId);
                }

                // Clean cache for query form
                this.CleanGlobalQueryCache(userId);
            }

            // Shares the query with the groups
            ArrayList alFinalGroups = new ArrayList();
            foreach (string sFinalGroup in sFinalGroups.Split(','))
            {
                if (sFinalGroup != null && sFinalGroup.Length > 0)
                {
                    int groupId = Convert.ToInt32(sFinalGroup);
                    if (!alFinalGroups.Contains(groupId))
                    {
                        alFinalGroups.Add(groupId);
                        oSQ.AddGroupToShare(groupId);
                    }
                }
            }

            // Each stored group not in alFinalGroups is removed. The caches of every user included
            // in each stored group are reset, whether or not the group is kept.
            foreach (Guid groupId in (ArrayList)oSQ.GroupsToShare.Clone())
            {
                if (!alFinalGroups.Contains(groupId))
                {
                    oSQ.DeleteGroupToShare(groupId);
                }
                this.ResetCacheShareQFUser(groupId);
            }
        }
         
        public virtual void PerformStoredQuery()
        {
            // Runs a stored query by rebuilding the request that would produce it. Each stored
            // value is mapped from its render id back to a key path, and value, output and sort
            // pairs are appended. Entity, stored query and caption parameters follow, and the
            // browser goes to the results list, or to graphic analysis when idCube is given.
            PrireNor.WFES.Query.CStoredQuery oSQ = new PrireNor.WFES.Query.CStoredQuery(m_idStoredQuery);
            PrireNor.WFES.Query.CQueryForm oQF = new PrireNor.WFES.Query.CQueryForm(oSQ.idForm, oUser.idUser);
            StringBuilder sbQueryString = new StringBuilder();
            string sqfName;

            foreach (PrireNor.WFES.Query.CStoredQueryValue oSQV in oSQ.QueryValues.Values)
            {
                // Transform idRender to render path
                string sQueryPath = string.Empty;
                // A render can appear in several versions of the form. The first version that
                // yields a non-empty path is used.
                foreach (DataRow dr in oQF.GetFormVersionsForRender(oSQV.idRender).Rows)
                {
                    sQueryPath = this.GetPathFromRender(oSQV.idRender, oQF.idForm, m_idStoredQuery, dr);
                    if (sQueryPath != string.Empty)
                        break;
                }

                // The render doesn't longer exit in the metadata
                if (sQueryPath == string.Empty)
                {
                    // With no path the user is sent to the save page with isErrorSQV=1. The
                    // redirect ends the response, so the remaining values are not processed.
                    Response.Redirect(String.Format("SaveQuery.aspx?idQueryForm={0}&idStoredQuery={1}&isErrorSQV=1", m_idQueryForm, m_idStoredQuery));
                }

                if (oSQV.Value != null)
                {
                    string value = oSQV.Value.ToString();
                    
                    // If the value contain's a date then normalize the date
                    RenderType iRenderType = this.GetRenderTypeFromRenderID(oSQV.idRender, sQueryPath);
                    // Stored dates are rewritten with the short date pattern of CurrentUICulture,
                    // the same culture used when they were saved.
                    if (iRenderType == RenderType.Date || iRenderType == RenderType.DateTime)
                    {
                        if (!IsEmpty(value))
                            value = Convert.ToDateTime(value).ToString(CurrentUICulture.DateTimeFormat.ShortDatePattern);
                    }

                    sbQueryString.Append(sQueryPath);
                    sbQueryString.Append("=");
                    // Values are URL encoded; paths are appended as built, and every pair ends
                    // with '&'.
                    sbQueryString.Append(System.Web.HttpUtility.UrlEncode(value));
                    sbQueryString.Append("&");
                }

                // Output flags get the value 1. For an internal path the internal prefix is
                // replaced by the internal output prefix; other paths get the output prefix in
                // front.
                if (oSQV.OutputOrder > 0 && oSQV.IncludeInResults)
                {
                    sbQueryString.Append((sQueryPath.Substring(0, 2) == CMagicForm.pfxInternal ? CMagicForm.pfxInternalOutput : CMagicForm.pfxOutput));
                    sbQueryString.Append((sQueryPath.Substring(0, 2) == CMagicForm.pfxInternal ? sQueryPath.Substring(2) : sQueryPath));
                    sbQueryString.Append("=");
                    sbQueryString.Append("1");
                    sbQueryString.Append("&");
                }
                // Sort keys carry the stored sort order as their value and use the internal sort
                // prefix for internal paths.
                if (oSQV.SortOrder > 0)
                {
                    sbQueryString.Append((sQueryPath.Substring(0, 2) == CMagicForm.pfxInternal ? CMagicForm.pfxInternalSort : CMagicForm.pfxSort));
                    sbQueryString.Append((sQueryPath.Substring(0, 2) == CMagicForm.pfxInternal ? sQueryPath.Substring(2) : sQueryPath));
                    sbQueryString.Append("=");
                    sbQueryString.Append(oSQV.SortOrder);
                    sbQueryString.Append("&");
                }
            }

            // Every pair above ends with '&', so h_idEnt and h_idStoredQuery follow directly.
            sbQueryString.Append("h_idEnt=");
            sbQueryString.Append(oQF.idEnt);
            sbQueryString.Append("&h_idStoredQuery=");
            sbQueryString.Append(m_idStoredQuery);

            // Only entity forms get the process state, all-users and all-results defaults, and
            // each is added only when the built string does not already contain its key. Example:
            // with no stored I_PROCESSSTATE value, the name of the stored query's ProcessState is
            // appended.
            if (oQF.EntType == EntityType.Entity)
            {
                if (!sbQueryString.ToString().Contains("I_PROCESSSTATE"))
                {
                    sbQueryString.Append("&I_PROCESSSTATE=");
                    sbQueryString.Append(oSQ.ProcessState.ToString());
                }

                if (!sbQueryString.ToString().Contains("I_USERS") && oSQ.SearchAllUsers)
                {
                    sbQueryString.Append("&I_USERS=ALL");
                }

                // I_ALLRESULTS=1 is added when this request carries idCube, as the cube links from
                // RenderStoredQueries do.
                if (Request.QueryString.ToString().Contains("idCube") && !sbQueryString.ToString().Contains("I_ALLRESULTS"))
                {
                    sbQueryString.Append("&I_ALLRESULTS=1");
                }
            }

            sqfName = A.ReadQFString("QFCaption", "");

            sbQueryString.Append("&h_QFCaption=" + sqfName);

            var sQuery = sbQueryString.ToString();
            // idCube comes from this request and decides between graphic analysis and the results
            // list.
            var idCubeQuery= A.ReadQFInt("idCube", 0);

            // For a cube, h_idCube and h_idQueryForm are added before the length check, so they
            // count toward the limit and may be folded into the saved list.
            if(idCubeQuery > 0)
            {
                sQuery = sQuery + "&h_idCube=" + idCubeQuery + "&h_idQueryForm=" + oQF.Id.ToString();
                // Checks the parameter list length for guaranteing the data is saved if QueryString is long
                if (sQuery.Length > (CSettingsFactory.Settings["CharsToSaveReturnURLInDB"] != null
                        ? Convert.ToInt32(CSettingsFactory.Settings["CharsToSaveReturnURLInDB"])
                        : 1500))
                {
                    // A string longer than CharsToSaveReturnURLInDB, or 1500 when that setting is
                    // unset, is saved through CReturnURLDA and replaced by BAParameterList with
                    // the saved id. Example: a 2000-character string becomes BAParameterList plus
                    // that id.
                    long returnURLID = new CReturnURLDA().SaveReturnURL(sQuery);
                    sQuery = "BAParameterList=" + returnURLID.ToString();
                }

                Response.Redirect("../GraphicAnalysis/GraphicAnalysis.aspx?" + sQuery);
                return;
            }
            // Entity forms go to listaitems.aspx and all others to entitylistaitems.aspx.
            // h_idQueryForm is appended after the length check, so it stays in the URL even when
            // the rest is replaced.
            var qf = (oQF.EntType == EntityType.Entity ? "listaitems.aspx" : "entitylistaitems.aspx");

            // Checks the parameter list length for guaranteing the data is saved if QueryString is long
            if (sQuery.Length > (CSettingsFactory.Settings["CharsToSaveReturnURLInDB"] != null
                    ? Convert.ToInt32(CSettingsFactory.Settings["CharsToSaveReturnURLInDB"])
                    : 1500))
            {
                long returnURLID = new CReturnURLDA().SaveReturnURL(sQuery);
                sQuery = "BAParameterList=" + returnURLID.ToString();
            }

            Response.Redirect(qf + "?" + sQuery + "&h_idQueryForm="+ oQF.Id.ToString());
        }

        public virtual void DeleteStoredQuery()
        {
            // Clears the user's query caches, deletes the stored query's cubes only when the user
            // owns it, removes the stored query through the form, and returns to QueryForm.aspx.
            this.CleanGlobalQueryCache(oUser.idUser);

            PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager cbManager = new PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager();
            // Ownership is checked by loading the stored query; the cubes of another user's query
            // are kept.
            if (new PrireNor.WFES.Query.CStoredQuery(m_idStoredQueryDel).idUser == oUser.idUser)
                cbManager.DeleteCubes(m_idStoredQueryDel, true);

            PrireNor.WFES.Query.CQueryForm oQF = new PrireNor.WFES.Query.CQueryForm(m_idQueryForm, oUser.idUser);
            oQF.DeleteStoredQuery(m_idStoredQueryDel);
            Response.Redirect(String.Format("QueryForm.aspx?idQueryForm={0}", oQF.Id));
        }

        public virtual IQueryMagicForm GetQueryMagicFormInstance()
        {
            // The page passes itself to the renderer. Page_Load casts the result to
            // CQueryMagicForm, so an override must return that type or a subclass.
            return new PrireNor.Render.CQueryMagicForm(this);
        }

        protected virtual System.Web.UI.Control BuildControl()
        {
            // The buffer becomes raw inner HTML of a new generic control with no encoding, so
            // everything written to it must already be valid markup.
            HtmlGenericControl spn = new HtmlGenericControl();
            spn.InnerHtml = m_sbResponse.ToString();
            return spn;
        }

        protected virtual void RenderStoredQueries(PrireNor.WFES.Query.CQueryForm oQF)
        {
            // Writes a table of the form's stored queries. Each row holds one graphic-analysis
            // icon link per cube, a link that runs the query, its description, a delete link
            // behind a confirm dialog, and an edit link. The empty case gets a single message row.
            string queryName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(oQF.Guid, "DisplayName", oQF.DisplayName);
            H.W(@"<table width=""100%""><tr><td colspan=4 class=""header"">" + CResourceManager.RM.GetString("StoredQueries") + " - " + queryName + @"</td></tr>");
            if (oQF.StoredQueries.Count > 0)
            {
                H.W(@"<tr><td width=""5%""></td><td width=""20%""><b>" + CResourceManager.RM.GetString("SaveQuery_Name") + @"</b></td><td width=""65%""><b>" + CResourceManager.RM.GetString("SaveQuery_Description") + @"</b></td><td width=""10%"" align=""right"">&nbsp;</td></tr>");

                foreach (PrireNor.WFES.Query.CStoredQuery oSQ in oQF.StoredQueries.Values)
                {
                    H.W(@"<tr>");

                    PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager cbManager = new PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager();
                    // Cube ids are fetched for each stored query. Each icon link adds idCube and
                    // QFCaption, which PerformStoredQuery uses to redirect to graphic analysis.
                    ArrayList cbIDs = cbManager.GetCubesIDs(oSQ.Id, true);
                    H.W(@"<td width=""5%"">");
                    foreach (int idCube in cbIDs)
                    {
                        H.W(@"<a href=""?idQueryForm=");
                        H.W(oQF.Id);
                        H.W(@"&idStoredQuery=");
                        H.W(oSQ.Id);
                        H.W(@"&idCube=");
                        H.W(idCube);
                        H.W(@"&QFCaption=");
                        H.W(queryName);
                        H.W(@" "">");
                        H.W(@"<img src=""../../img/graphicanalysis/graphicanalysis-small.gif"">");
                        H.W(@"</a>");
                    }
                    H.W(@"");

                    // The name link carries only the form and stored query ids, which Page_Load
                    // routes to PerformStoredQuery.
                    H.W(@"<td width=""20%""><a href=""?idQueryForm=");
                    H.W(oQF.Id);
                    H.W(@"&idStoredQuery=");
                    H.W(oSQ.Id);
                    H.W(@""">");
                    H.W(HttpUtility.HtmlEncode(oSQ.Name));
                    H.W(@"");

                    H.W(@"<td width=""65%"">");
                    H.W(HttpUtility.HtmlEncode(oSQ.Description));
                    // The delete link uses idStoredQueryDel, which Page_Load routes to
                    // DeleteStoredQuery before any other route.
                    H.W(@"</td><td width=""10%"" align=""right""><a href=""?idQueryForm=");
                    H.W(oQF.Id);
                    H.W(@"&idStoredQueryDel=");
                    H.W(oSQ.Id);
                    H.W(@""" onclick=""return confirm('");
                    // The confirmation text is formatted with the query name, JavaScript-string
                    // encoded for the quoted literal, and then HTML encoded for the onclick
                    // attribute.
                    H.W(HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(string.Format(CResourceManager.RM.GetString("SaveQuery_ConfirmDelete"), oSQ.Name))));
                    H.W(@"');"">");
                    H.W(CResourceManager.RM.GetString("Delete"));
                    H.W(@"</a>");

                    // Edit goes to SaveQuery.aspx with the form and stored query ids.
                    H.W(@"<td><a href=""SaveQuery.aspx?idQueryForm=");
                    H.W(oQF.Id);
                    H.W(@"&idStoredQuery=" + oSQ.Id + @""">");
                    H.W(CResourceManager.RM.GetString("Edit"));
                    H.W(@"");
                    H.W("");
                }
            }
            else
            {
                H.W(@"<tr><td colspan=3>" + CResourceManager.RM.GetString("NoStoredQueries") + @"</td></tr>");
            }
            H.W(@"</table>");
        }
        #endregion

        #region Private Methods

        protected RenderType GetRenderTypeFromRenderID(int idRender, string sQueryPath)
        {
            // Reads rdrType for the render; a missing row gives a null scalar, which
            // Convert.ToInt32 turns into 0. For internal fields the type comes from
            // GetInternalRenderType, using the text after the last '_' in the path. Example: a
            // path ending in __CREATIONDATE gives CREATIONDATE and so DateTime. A path with no
            // '_', or whose first '_' is its first character, is used whole.
            string sSQL = "SELECT rdrType FROM RENDER WHERE idRender = {0}";
            RenderType iRenderType = (RenderType)Convert.ToInt32(PrireNor.Defs.UtilServer.CreateDataProvider().RunQueryScalar(string.Format(sSQL, idRender)));

            if (iRenderType == RenderType.InternalField)
            {
                // This is necesary when internal, it could me: iduser, users, processstate and others
                if (sQueryPath.IndexOf("_") > 0)
                    sQueryPath = sQueryPath.Substring(sQueryPath.LastIndexOf("_") + 1);
                iRenderType = this.GetInternalRenderType(sQueryPath);
            }

            return (iRenderType);
        }

        /// <summary>
        /// Searchs the idRender by the render qf param
        /// </summary>
        /// <param name="stParamInfo"></param>
        /// <returns></returns>
        protected virtual int GetRenderIDFromParam(string sPrefix, PrireNor.WFES.Query.QueryParamInfo stParamInfo, int idQueryForm, int idQueryFormEntity, ref RenderType renderType)
        {
            // Resolves a request parameter to a render id and type. Internal prefixes go to
            // GetRenderForInternalParam. Otherwise a single render of the form whose xPath equals
            // the parameter path wins. Failing that, the path is resolved to an attribute and the
            // renders bound to it are searched, joined with RENDEREX unless the parameter is a
            // plain exact search.
            int idRender = 0;
            int idAttribQF = 0;
            var parameterServices = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.QueryEngine.IParameterUtilServices>.Service;

            //En caso de que sea atributo interno
            if (sPrefix == CMagicForm.pfxInternal || sPrefix == CMagicForm.pfxInternalOutput)
                return (GetRenderForInternalParam(stParamInfo, idQueryForm, ref renderType));

            IDataProvider dp = UtilServer.CreateDataProvider();
            // 1. If the query parameter is a render's xPath, this code solves the reference
            string sQuery = "SELECT idRender, rdrType FROM RENDER WHERE xPath = @xPath AND idForm = @idForm";
            // The xPath and form id are bound as parameters, with the text parameter sized 4000.
            dp.AddParameter("@xPath", EDataType.Text, 4000, stParamInfo.sPath);
            dp.AddParameter("@idForm", EDataType.Int, 0, idQueryForm);
            DataTable dtRenders = dp.RunQuery(sQuery, "RENDERS").Tables[0];
            dp.ClearParameters();

            // Exactly one row is required. Two renders with the same xPath in the form fall
            // through to the attribute lookup.
            if (dtRenders.Rows.Count == 1)
            {
                renderType = (RenderType)Convert.ToInt32(dtRenders.Rows[0]["rdrType"]);
                return Convert.ToInt32(dtRenders.Rows[0]["idRender"]);
            }

            // 2. If the query parameter is an attribute's name, this code solves the reference

            // First, gets the attribute code from its name
            idAttribQF = parameterServices.GetQueryParamAttribFromPath(stParamInfo.sPath, idQueryFormEntity);

            // Find in the QueryForm the render type that matches the attribute
            sQuery =
                (stParamInfo.sRangeType == "NONE" && stParamInfo.sSearchType == "EXACT"
                ? @" SELECT idRender, rdrType, idForm, XPath, NULL AS rdrXML 
FROM RENDER
WHERE (idAttrib = @idAttrib OR idDisplayAttrib = @idAttrib)"
                : @" SELECT RENDER.idRender, RENDER.rdrType, RENDER.idForm, RENDER.XPATH, RENDEREX.rdrXML 
FROM RENDER 
INNER JOIN RENDEREX ON RENDER.idRender = RENDEREX.idRender
WHERE (idAttrib = @idAttrib OR idDisplayAttrib = @idAttrib)");
            // Parameters were cleared after the first query, so only @idAttrib is bound now.
            dp.AddParameter("@idAttrib", EDataType.Int, 0, idAttribQF);
            dtRenders = dp.RunQuery(sQuery, "RENDERS").Tables[0];
            if (dtRenders.Rows.Count > 1)
            {
                // Find the render element that matches with sRangeType and sSearchType
                foreach (DataRow dr in dtRenders.Rows)
                {
                    int idForm = Convert.ToInt32(dr["idForm"]);
                    idRender = Convert.ToInt32(dr["idRender"]);
                    renderType = (RenderType)Convert.ToInt32(dr["rdrType"]);
                    string renderXpath = string.Empty;

                    // QueryList renders are never chosen among several candidates. A candidate is
                    // accepted when it lies in the query form itself with matching extended
                    // properties and xPath. It is also accepted when it lies in a contained form
                    // whose render xPath prefix plus the candidate's xPath equals the parameter
                    // path.
                    if (renderType != RenderType.QueryList)
                    {
                        if (idForm == idQueryForm && this.IsRenderEx(stParamInfo, dr["rdrXML"]) && dr["XPath"].ToString() == stParamInfo.sPath)
                        {
                            return idRender;
                        }
                        if (this.IsContainingForm(idForm, idQueryForm, ref renderXpath) && this.IsRenderEx(stParamInfo, dr["rdrXML"]) && renderXpath + dr["XPath"].ToString() == stParamInfo.sPath)
                        {
                            return idRender;
                        }
                    }
                }
                // -1 means several renders use the attribute but none fits this query form; a
                // single match is returned without those checks.
                return -1;
            }
            else if (dtRenders.Rows.Count == 1)
            {
                renderType = (RenderType)Convert.ToInt32(dtRenders.Rows[0]["rdrType"]);
                return Convert.ToInt32(dtRenders.Rows[0]["idRender"]);
            }

            // No render at all for the attribute throws, with the parameter path in the message.
            throw (new ApplicationException(string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CQuery_RenderNotFound", "Query - Render associated with query parameter not found. Render path: {0}"), stParamInfo.sPath)));
        }

        /// <summary>
        /// Searches if some form contains other form
        /// </summary>
        /// <param name="idForm"></param>
        /// <param name="idQueryForm"></param>
        /// <returns></returns>
        protected virtual bool IsContainingForm(int idForm, int idQueryForm)
        {
            // Single data provider
            var PC = PrireNor.Defs.UtilServer.CreateDataProvider();

            // True when idForm is idQueryForm, or when a form whose render displays idForm leads
            // to idQueryForm, directly or through more nesting. Each form's parents are cached
            // globally under IsContainingForm by form id. Example: form 9 displayed by form 5, and
            // form 5 displayed by form 2: IsContainingForm(9, 2) checks 5, then 5's parent 2, and
            // returns true.
            if (idForm == idQueryForm)
                return true;

            DataTable dtForms = (DataTable)PrireNor.Cache.CCacheManager.GlobalCache.GetData("IsContainingForm", idForm.ToString());
            if (null == dtForms)
            {
                dtForms = PC.RunQuery(string.Format(@"SELECT idForm FROM RENDER WHERE idDisplayForm = {0}", idForm), "FORMS").Tables[0];
                PrireNor.Cache.CCacheManager.GlobalCache.Add("IsContainingForm", idForm.ToString(), dtForms, PrireNor.Cache.CacheItemPriority.Normal);
            }

            if (dtForms.Rows.Count > 0)
            {
                foreach (DataRow dr in dtForms.Rows)
                {
                    int idForm2 = Convert.ToInt32(dr["idForm"]);

                    if (idForm2 == idQueryForm)
                        return true;

                    if (this.IsContainingForm(idForm2, idQueryForm))
                        return true;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Searches if some form contains other form
        /// </summary>
        /// <param name="idForm"></param>
        /// <param name="idQueryForm"></param>
        /// <returns></returns>
        protected virtual bool IsContainingForm(int idForm, int idQueryForm, ref string renderXpath)
        {
            // Single data provider
            var PC = PrireNor.Defs.UtilServer.CreateDataProvider();
            // Same walk as the two-argument version, but it also builds in renderXpath the xPath
            // prefix leading from idQueryForm down to idForm. Each parent render's XPATH that is
            // not already in the text is put in front, followed by '.'. Example: a parent render
            // with XPATH "p" and an empty renderXpath gives "p.", so a candidate xPath "x" matches
            // the path "p.x".
            string currentRenderXpath = string.Empty;

            if (idForm == idQueryForm)
                return true;

            DataTable dtForms = (DataTable)PrireNor.Cache.CCacheManager.GlobalCache.GetData("IsContainingForm", idForm.ToString());
            if (null == dtForms)
            {
                dtForms = PC.RunQuery(string.Format(@"SELECT idForm, XPATH FROM RENDER WHERE idDisplayForm = {0}", idForm), "FORMS").Tables[0];
                PrireNor.Cache.CCacheManager.GlobalCache.Add("IsContainingForm", idForm.ToString(), dtForms, PrireNor.Cache.CacheItemPriority.Normal);
            }

            if (dtForms.Rows.Count > 0)
            {
                foreach (DataRow dr in dtForms.Rows)
                {
                    int idForm2 = Convert.ToInt32(dr["idForm"]);
                    currentRenderXpath = dr["XPATH"].ToString();

                    if (idForm2 == idQueryForm)
                    {
                        if (!renderXpath.Contains(currentRenderXpath))
                        {
                            renderXpath = ((currentRenderXpath != string.Empty) ? currentRenderXpath + "." + renderXpath : string.Empty);
                        }

                        return true;
                    }

                    if (!renderXpath.Contains(currentRenderXpath))
                    {
                        renderXpath = ((currentRenderXpath != string.Empty) ? currentRenderXpath + "." + renderXpath : string.Empty);
                    }

                    if (this.IsContainingForm(idForm2, idQueryForm, ref renderXpath))
                        return true;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Searchs the idRender by the render qf param in internal render
        /// </summary>
        /// <param name="stParamInfo"></param>
        /// <returns></returns>
        protected virtual int GetRenderForInternalParam(PrireNor.WFES.Query.QueryParamInfo stParamInfo, int idQueryForm, ref RenderType renderType)
        {
            // Finds the render for an internal parameter. It first looks at the form's renders
            // that have no attribute, no fact and a type other than 21, and takes the first whose
            // extended properties match. Then it recurses into every form displayed by a render of
            // this form. The returned type comes from GetInternalRenderType on the parameter path.
            int idRender = 0;

            IDataProvider dp = UtilServer.CreateDataProvider();
            string sQuery = @"SELECT RENDER.idRender, rdrType, RENDEREX.rdrXML 
FROM RENDER 
INNER JOIN RENDEREX ON RENDER.idRender = RENDEREX.idRender 
WHERE idForm = @idForm AND idAttrib IS NULL AND idFact IS NULL AND rdrType <> @rdrType";

            dp.AddParameter("@idForm", EDataType.Int, 0, idQueryForm);
            dp.AddParameter("@rdrType", EDataType.Int, 0, 21);
            DataTable dtRenders = dp.RunQuery(sQuery, "RENDERS").Tables[0];
            dp.ClearParameters();

            // Find the render element that matches with sRangeType and sSearchType
            foreach (DataRow dr in dtRenders.Rows)
            {
                idRender = Convert.ToInt32(dr["idRender"]);

                if (IsRenderEx(stParamInfo, dr["rdrXML"]))
                {
                    renderType = GetInternalRenderType(stParamInfo.sPath);
                    return idRender;
                }
            }

            sQuery = "SELECT idRender, rdrType, idDisplayForm FROM RENDER WHERE idForm = @idQueryForm AND idDisplayForm IS NOT NULL";
            // The first query's parameters were cleared, so only @idQueryForm is bound. Each
            // recursive call creates its own data provider.
            dp.AddParameter("@idQueryForm", EDataType.Int, 0, idQueryForm);
            dtRenders = dp.RunQuery(sQuery, "RENDERS").Tables[0];

            foreach (DataRow dr in dtRenders.Rows)
            {
                // A positive id from a displayed form ends the search. A -1 moves on to the next
                // displayed form, and -1 is returned when none matches.
                if ((idRender = GetRenderForInternalParam(stParamInfo, Convert.ToInt32(dr["idDisplayForm"]), ref renderType)) > 0)
                {
                    return idRender;
                }
            }

            return -1;
        }

        private RenderType GetInternalRenderType(string sQueryPath)
        {
            // Maps an internal field name to the render type used when parsing and formatting its
            // value. The match is case sensitive, so only upper-case names hit a case, and any
            // other name falls back to CheckList. Example: EXPIRYDATE gives DateTime, so its
            // stored value is parsed and shown as a date.
            switch (sQueryPath)
            {
                case "RADNUMBER":
                case "USERLOGINNAME":
                case "USERFULLNAME":
                case "USERPOSITION":
                case "CREATORLOGINNAME":
                case "CREATORFULLNAME":
                case "CREATORPOSITION":
                case "PREVASSIGNEDLOGINNAME":
                case "PREVASSIGNEDFULLNAME":
                case "PREVASSIGNEDPOSITION":
                    return RenderType.Text;
                case "IDCASE":
                case "EXPIREDDAYS":
                    return (RenderType)8;
                case "CREATIONDATE":
                case "SOLUTIONDATE":
                case "EXPIRYDATE":
                case "TASKCREATIONDATE":
                case "WISOLUTIONDATE":
                    return RenderType.DateTime;
                case "USERS":
                    return RenderType.CheckList;
                case "PROCESSSTATE":
                case "TASKSTATE":
                    return RenderType.List;
                case "IDAPPLICATION":
                case "IDWFCLASS":
                case "IDTASK":
                case "IDPREVTASK":
                    return RenderType.Combo;
                case "IDCREATOR":
                case "IDUSER":
                case "IDPREVASSIGNED":
                    return RenderType.TextUserList;
            }
            return RenderType.CheckList;
        }

        /// <summary>
        /// Checks if the RenderEx contains the information specified
        /// </summary>
        /// <param name="stParamInfo"></param>
        /// <param name="oRenderEx"></param>
        /// <returns></returns>
        protected virtual bool IsRenderEx(PrireNor.WFES.Query.QueryParamInfo stParamInfo, object oRenderEx)
        {
            // Decides whether a render's extended properties fit the parameter, and a null
            // property object counts as a match. Otherwise InternalName must be absent or equal
            // the path in upper case. A plain exact parameter then matches; a range parameter
            // matches on RangeType, and a non-exact search matches on SearchType, both compared in
            // upper case.
            if (oRenderEx != null)
            {
                var htEx = m_oMF.ReadExtendedProp(oRenderEx);
                if (htEx["InternalName"] == null || htEx["InternalName"].ToString().ToUpper() == stParamInfo.sPath)
                {
                    if (stParamInfo.sRangeType == "NONE" && stParamInfo.sSearchType == "EXACT")
                        return true;

                    if (stParamInfo.sRangeType != "NONE" && htEx["RangeType"].ToString().ToUpper() == stParamInfo.sRangeType)
                        return true;

                    if (stParamInfo.sSearchType != "EXACT" && htEx["SearchType"].ToString().ToUpper() == stParamInfo.sSearchType)
                        return true;
                }
                return false;
            }
            return true;
        }

        protected virtual string GetPathFromRender(int idRender, int idQueryForm, int idStoreQuery)
        {
            //Search the query form
            string sQueryPath = string.Empty;
            // Loads the render row together with its RENDEREX XML and the related entity of its
            // display attribute, then builds the path. An empty path sends the user to the save
            // page with isErrorSQV=1, and a render id with no row makes Rows[0] throw.
            IDataProvider dp = UtilServer.CreateDataProvider();
            DataRow drRenderInfo = dp.RunQuery(
                String.Format(@"SELECT RENDER.*, RENDEREX.rdrXML, ATTRIB.idEntRelated FROM RENDER LEFT OUTER JOIN ATTRIB ON RENDER.idDisplayAttrib = ATTRIB.idAttrib LEFT OUTER JOIN RENDEREX ON RENDER.idRender = RENDEREX.idRender WHERE RENDER.idRender = {0}", idRender)
                , "RENDER").Tables[0].Rows[0];

            sQueryPath = this.GetPathFromRender(idRender, idQueryForm, idStoreQuery, drRenderInfo);
            if (sQueryPath == string.Empty)
            {
                Response.Redirect(String.Format("SaveQuery.aspx?idQueryForm={0}&idStoredQuery={1}&isErrorSQV=1", m_idQueryForm, idStoreQuery));
            }

            return sQueryPath;
        }

        protected virtual string GetPathFromRender(int idRender, int idQueryForm, int idStoreQuery, DataRow drRenderInfo)
        {
            // Builds the request key for a render, the inverse of the split done when saving. The
            // path is an optional internal prefix, then RangeType and SearchType parts, then the
            // attribute name or xPath, with each parent form's part inserted in front of the name.
            // The display attribute name is appended last. Example: range R, search S, xPath
            // amount and parent part p with display name n give R__S__p__amount__n.
            StringBuilder sbPath = new StringBuilder();

            Hashtable htRenderEx = m_oMF.ReadExtendedProp(drRenderInfo["rdrXML"]);
            // When NullToEnum gives null, the type stays Text.
            object renderTypeObject = UtilCommons.NullToEnum(typeof(RenderType), drRenderInfo["rdrType"], null);
            RenderType iRenderType = RenderType.Text;
            if (renderTypeObject != null)
                iRenderType = (RenderType)renderTypeObject;

            // Add the internal tag if the render is internal
            if (iRenderType == RenderType.InternalField)
                sbPath.Append(CMagicForm.pfxInternal);

            if (htRenderEx["RangeType"] != null && htRenderEx["RangeType"].ToString().ToUpper() != "NONE")
            {
                sbPath.Append(htRenderEx["RangeType"].ToString());
                sbPath.Append("__");
            }
            if (htRenderEx["SearchType"] != null && htRenderEx["SearchType"].ToString().ToUpper() != "EXACT")
            {
                sbPath.Append(htRenderEx["SearchType"].ToString());
                sbPath.Append("__");
            }

            // Builds internal renders
            if (iRenderType == RenderType.InternalField)
            {
                // Internal renders stop here. Their path is the internal prefix, any range and
                // search parts, and the upper-cased InternalName.
                sbPath.Append(htRenderEx["InternalName"].ToString().ToUpper());
                return sbPath.ToString();
            }
            // iPathInsert marks the spot right after the range and search parts. Inserting there
            // puts each later part in front of the earlier ones, so parent forms end up before the
            // attribute name.
            int iPathInsert = sbPath.Length;

            //Get the information from the new render
            int idAttribute = UtilCommons.NullToInt(drRenderInfo["idAttrib"], 0);
            // Missing ids read as 0 and a missing xPath as empty, which is why the tests below use
            // > 0 and Length.
            int idFact = UtilCommons.NullToInt(drRenderInfo["idFact"], 0);
            int idForm = UtilCommons.NullToInt(drRenderInfo["idForm"], 0);
            int idDisplayAttribute = UtilCommons.NullToInt(drRenderInfo["idDisplayAttrib"], 0);
            int idEntRelatedDisplay = UtilCommons.NullToInt(drRenderInfo["idEntRelated"], 0);
            string sXPath = UtilCommons.NullToString(drRenderInfo["xPath"], "");

            // Searchs the related DisplayProperty of the attribute (it has more preference than the display attribute)
            IDataProvider dp = UtilServer.CreateDataProvider();
            string sRelatedName = "";
            if (idAttribute > 0)
            {
                // If the attribute isn't a combo or checklist, searchs the displayed attribute
                // Moreover: if the combo or checklist has a related entity, searchs the displayed attribute too
                if (idDisplayAttribute > 0)
                {
                    // For these list-like types the display attribute name is added only when the
                    // display attribute belongs to a related entity. Every other type adds it
                    // whenever a display attribute is set.
                    switch (iRenderType)
                    {
                        case RenderType.Combo:
                        case (RenderType)17:
                        case (RenderType)16:
                        case (RenderType)11:
                        case RenderType.List:
                            if (idEntRelatedDisplay > 0)
                            {
                                sRelatedName = dp.RunQueryScalar(string.Format("SELECT ATTRIB.attribName FROM ATTRIB WHERE idAttrib = {0}", idDisplayAttribute)).ToString();
                            }
                            break;
                        default:
                            sRelatedName = dp.RunQueryScalar(string.Format("SELECT ATTRIB.attribName FROM ATTRIB WHERE idAttrib = {0}", idDisplayAttribute)).ToString();
                            break;
                    }
                }

                // If the query property has stored a XPath, then use it, else use the ATTRIB.attribName
                string sAttribName = "";
                // A stored xPath takes precedence over the attribute's own name.
                if (sXPath.Length > 0)
                {
                    sAttribName = sXPath;
                }
                else
                {
                    sAttribName = dp.RunQueryScalar(string.Format("SELECT ATTRIB.attribName FROM ATTRIB WHERE idAttrib = {0}", idAttribute)).ToString();
                }

                sbPath.Insert(iPathInsert, sAttribName);
            }
            else if (idFact > 0)
            {
                // Renders tied to a fact or to nothing cannot become a path, so they throw instead
                // of returning.
                throw (new ApplicationException("Render specified cannot be related to a fact, it can only have related attribute"));
            }
            else
            {
                throw (new ApplicationException("Render specified does not have related attribute"));
            }

            // If the render is related with an attribute of a related entity, then it reads the previous form
            while (idForm != idQueryForm)
            {
                // Walks up one form per pass through the renders that display the current form.
                // With several, the first whose form contains idQueryForm adds its part. With one,
                // that render is taken as it is. With none, an empty path signals that the render
                // cannot be reached from this query form.
                DataTable renders = dp.RunQuery(String.Format("SELECT idAttrib, idFact, idForm, xPath FROM RENDER WHERE idDisplayForm = {0}", idForm), "RENDERS").Tables[0];

                // If it has more than one element, based on the current query form then it search for the correct path
                if (renders.Rows.Count > 1)
                {
                    foreach (DataRow dr in renders.Rows)
                    {
                        idForm = Convert.ToInt32(dr["idForm"]);
                        if (this.IsContainingForm(idForm, idQueryForm))
                        {
                            //Eg: __FORM_NAME
                            this.AddPartToPath(dr, sbPath, iPathInsert);
                            break;
                        }
                    }
                }
                else if (renders.Rows.Count == 1)
                {
                    // Add prefix to path
                    DataRow dr = renders.Rows[0];
                    idForm = Convert.ToInt32(dr["idForm"]);

                    this.AddPartToPath(dr, sbPath, iPathInsert);
                }
                else
                {
                    // Doesn't exist a render that matches with the idDisplayForm belongs to the query form
                    return string.Empty;
                }
            }

            // Add the name of the displyed attribute
            if (sRelatedName.Length > 0)
            {
                // The display attribute name goes at the end, after "__".
                sbPath.Append("__" + sRelatedName);
            }

            return sbPath.ToString();
        }

        /// <summary>
        /// Parse the render adding to the path sbPath (depends of the attrib or fact)
        /// </summary>
        /// <param name="drRender"></param>
        /// <param name="sbPath"></param>
        /// <param name="iPathInsert"></param>
        protected virtual void AddPartToPath(DataRow drRender, StringBuilder sbPath, int iPathInsert)
        {
            // A render's xPath wins and has its dots turned into "__", so "a.b" inserts "a__b__".
            // Without an xPath, the attribute name, or failing that the fact name, is inserted
            // with a trailing "__". A render with none of them inserts nothing.
            int idAttribute = UtilCommons.NullToInt(drRender["idAttrib"], 0);
            int idFact = UtilCommons.NullToInt(drRender["idFact"], 0);
            string xPath = drRender["xpath"].ToString();

            if (xPath.Length > 0)
            {
                sbPath.Insert(iPathInsert, xPath.Replace(".", "__") + "__");
            }
            else if (idAttribute > 0)
            {
                // Inserts in the path the attribute's name
                IDataProvider dp = UtilServer.CreateDataProvider();
                sbPath.Insert(iPathInsert, dp.RunQueryScalar(string.Format("SELECT ATTRIB.attribName FROM ATTRIB WHERE idAttrib = {0}", idAttribute)).ToString() + "__");
            }
            else if (idFact > 0)
            {
                // Inserts in the path the fact's name
                IDataProvider dp = UtilServer.CreateDataProvider();
                sbPath.Insert(iPathInsert, dp.RunQueryScalar(string.Format("SELECT FACT.factName FROM FACT WHERE idFact = {0}", idFact)).ToString() + "__");
            }
        }

        /// <summary>
        /// Concatenates in a string the items of an arraylist. <paramref name="separator"/> is a character that it is put between each element.
        /// </summary>
        /// <param name="alItems">List of items</param>
        /// <param name="separator">Separator</param>
        /// <returns>Concatenated string</returns>
        protected string JoinArrayList(ArrayList alItems, char separator)
        {
            // Null items are skipped, and the separator follows each item that is not in the last
            // position. Example: [1, null, 3] gives "1,3", [4, 5] gives "4,5", and an empty list
            // gives an empty string.
            StringBuilder sbTemp = new StringBuilder();
            for (int i = 0; i < alItems.Count; i++)
            {
                if (alItems[i] != null)
                {
                    sbTemp.Append(alItems[i]);
                    if (i < alItems.Count - 1)
                    {
                        sbTemp.Append(separator);
                    }
                }
            }

            return sbTemp.ToString();
        }

        private NameValueCollection GetNameValueCollectionFromKey(string sCacheKey)
        {
            // Parses "k=v&k2" text into a collection without URL decoding. A pair without '=' gets
            // an empty value, a pair with more than one '=' is dropped, and a repeated key
            // collects several values. Null or empty input returns null rather than an empty
            // collection. Example: "a=1&b&c=2=3" gives a=1 and b with an empty value.
            NameValueCollection alKeyValues = null;
            if (sCacheKey != null && sCacheKey.Length > 0)
            {
                alKeyValues = new NameValueCollection();

                //GetData from request to save
                string[] sKeys = sCacheKey.Split('&');
                foreach (string s in sKeys)
                {
                    string[] sKeyValue = s.Split('=');

                    if (sKeyValue.Length == 2)
                    {
                        string key = sKeyValue[0];
                        string value = sKeyValue[1];

                        alKeyValues.Add(key, value);
                    }
                    else if (sKeyValue.Length == 1)
                    {
                        string key = sKeyValue[0];
                        string value = "";

                        alKeyValues.Add(key, value);
                    }
                }
            }
            return alKeyValues;
        }

        private void ResetCacheShareQFUser(Guid idGroup)
        {
            // Get All Users In This case the cache QFU need to remove all users
            var userGroup = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Organization.IUserGroupManager>.Service;
            // Clears the query caches of every user GetIncludedUsers returns for the group, so the
            // group's members see the sharing change.
            var users = userGroup.GetIncludedUsers(idGroup);
            foreach (int item in users)
            {
                this.CleanGlobalQueryCache(item);
            }
        }

        private void CleanGlobalQueryCache(int idUser)
        {
            //Clean all the cube's (QF - Users)
            string sQFUserKeyCache = string.Format("{0}_{1}", idUser, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            // Removes the user's entries from the QFU and QFUN cache regions. Both keys combine
            // the user id and the current thread's UI culture name, for example 12_en-US, so
            // entries stored for this user under other cultures stay.
            PrireNor.Cache.CCacheManager.GlobalCache.Remove("QFU", sQFUserKeyCache);

            //Clean QueryForms By User
            sQFUserKeyCache = string.Format("{0}_{1}", idUser, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            PrireNor.Cache.CCacheManager.GlobalCache.Remove("QFUN", sQFUserKeyCache);
        }


        #endregion
    }
}
