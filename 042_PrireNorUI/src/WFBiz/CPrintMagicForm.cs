/*
 * Renders a read-only, printer-friendly version of the magic form by subclassing CMagicForm and
 * overriding its rendering hooks. The constructor sets m_bPrinterFriendly, and ProcessForm clears
 * m_bEditable before delegating to the base, so the inherited rendering pass runs in display mode.
 * Field hooks (dText, dTextEx, dLink, dAssociation, dJoinGrid and the ECM upload writers) build
 * HTML-encoded text, disabled checkboxes or a CPrintGrid, then pass the markup to
 * RenderLabelAndControl or append it to the supplied builder. Most page-level hooks write only an
 * HTML comment marker or nothing at all. FooterCase writes a case information block before closing
 * the table, and that block relies on SelectCurrentWorkitem, which reads and rewrites the shared
 * m_idWorkItem and m_idTask fields.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using Prirenor.Metadata.BusinessRules.Rules;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.Render;
using PrireNor.Render.Util;
using PrireNor.UI.WFBase;
using PrireNor.UI.Util.ContentManagement;
using Prirenor.UtilCommon;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Util;
using PrireNor.WFES;
using Newtonsoft.Json;
using Prirenor.Settings;
using Prirenor.BusinessEntities.Forms;
using CMagicForm = PrireNor.UI.WFBase.CMagicForm;
using CResourceManager = PrireNor.UI.WFBase.CResourceManager;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    /// Printer  Version of CPrintMagicForm
    /// </summary>
    public class CPrintMagicForm : CMagicForm, IMagicForm
    {
        /// <summary>
        /// Constructor of the Printer class
        /// </summary>
        /// <param name="PageContext">Page Context</param>
        public CPrintMagicForm(CSite PageContext)
            : base(PageContext)
        {
            // Set in the constructor so the flag is in place before any rendering hook runs;
            // dJoinGrid later copies it onto each CPrintGrid it draws.
            m_bPrinterFriendly = true;
        }

        /// <summary>
        /// Renders the tab header
        /// </summary>
        protected override void RenderTabHeader()
        {
        }

        /// <summary>
        /// Buttons section
        /// </summary>
        /// <param name="bDefaultForm">Default form indicator</param>
        protected override void Buttons(bool bDefaultForm)
        {
            // Action buttons are replaced by a marker comment, so the printed page has no controls
            // that submit the form.
            H.W(@"<!-- Buttons -->");
        }

        /// <summary>
        /// Returns the group footer markup
        /// </summary>
        /// <param name="sTagContent">Tag content</param>
        /// <param name="sCaption">Caption</param>
        /// <returns>Markup group footer</returns>
        public override string GetItemSeparator(string sTagContent, string sCaption)
        {
            // sTagContent is concatenated into two unquoted id attributes; for example, "Grp1"
            // yields ids Grp1Tab and Grp1Tab2. The caption is placed inside the bold tag exactly
            // as passed, so any markup in it is rendered as markup.
            return @"<br><TABLE class=HPFrameTab cellSpacing=0 cellPadding=0 width=""100%"" border=0><TR id=" + sTagContent + @"Tab vAlign='middle' class=""PropGroup""><TD align=left width=""100%"" height=20><FONT id=" + sTagContent + @"Tab2 class=""PropGroup""><B>" + sCaption + @"</B> </FONT></TD></TR></TABLE>";
        }

        /// <summary>
        /// Renders the form
        /// </summary>
        /// <param name="bDefaultForm">Default form indicator</param>
        public override void ProcessForm(bool bDefaultForm)
        {
            // Cleared before delegating, so the flag is already false for everything
            // base.ProcessForm does during this pass.
            m_bEditable = false;
            base.ProcessForm(bDefaultForm);
        }

        /// <summary>
        /// Ballon helptext
        /// </summary>
        /// <param name="sBallonTitle">Ballon title</param>
        /// <param name="sBallonText">Ballon text</param>
        protected override void Ballon(string sBallonTitle, string sBallonText)
        {
            // The help balloon is suppressed, and only a marker comment is written in its place.
            H.W(@"<!-- Ballon -->");
        }

        /// <summary>
        /// This is a separate public virtual overload, not an override. It ignores all four
        /// arguments and writes the same marker as the two-argument version, and subclasses may
        /// override it.
        /// </summary>
        public virtual void Ballon(string sHelpTitle, string sHelpText, string sImage, int iHelpType)
        {
            H.W(@"<!-- Ballon -->");
        }

        /// <summary>
        /// Script implementation
        /// </summary>
        protected override void UserScript()
        {
            // No user script is emitted for the printed page; only the marker comment is written.
            H.W(@"<!-- UserScript -->");
        }

        /// <summary>
        /// Users with access
        /// </summary>
        protected override void UsersWithAccess()
        {
            // The base section is rendered first, so the element the script below looks up already
            // exists in the page when the script runs.
            base.UsersWithAccess();
            H.W(@"<!-- UserWithAccess -->");
            // The script flips the visibility of BAT_UWA. A non-empty inline display value such as
            // "none" is replaced by '', which shows the element; an empty value becomes 'none',
            // which hides it.
            H.W(@"<script language=""javascript"">document.getElementById('BAT_UWA').style.display=document.getElementById('BAT_UWA').style.display.length>0?'':'none';</script>");
        }

        /// <summary>
        /// Form verification
        /// </summary>
        protected override void VerifyForm()
        {
            // Together with the empty AppendVerifyScript, this means the printed form carries no
            // client-side validation.
            H.W(@"<!-- VerifyForm -->");
        }

        /// <summary>
        /// Case footer
        /// </summary>
        /// <param name="bDisplayForm">Display form indicator</param>
        protected override void FooterCase(bool bDisplayForm)
        {
            //CaseInformation
            if (m_pInfo == null || (m_pInfo != null && m_pInfo.ProcessState != EProcessState.StateSimulating))
            {
                // Case information is skipped only while the process is simulating. A null m_pInfo
                // still reaches dCaseInformation, whose own null check then writes nothing.
                dCaseInformation();
            }
            // Always called, whatever the process state, so the table opened by the form layout is
            // closed in every case.
            Footer();
        }

        /// <summary>
        /// Footer
        /// </summary>
        protected override void Footer()
        {
            // The closing table tag is followed by a carriage return, char 13, written as part of
            // the same string.
            H.W(@"</table><!-- Footer -->" + (char) 13);
        }

        /// <summary>
        /// Appends the validation script
        /// </summary>
        /// <param name="sPF">Property form</param>
        public override void AppendVerifyScript(ref SPropertyForm sPF)
        {
        }

        /// <summary>
        /// Renders the location tool
        /// </summary>
        /// <param name="location">Location</param>
        /// <param name="useCurrentCaseList">Use current case list indicator</param>
        protected override void RenderLocation(string location, bool useCurrentCaseList)
        {
        }

        /// <summary>
        /// Renders fields type text (no edit)
        /// </summary>
        /// <param name="sPF">Fields property form</param>
        protected override void dText(SPropertyForm sPF)
        {
            // Cancel is passed by reference to GetAttValue; its value after the call is not
            // consulted here.
            bool Cancel = false;

            object oAttValue = GetAttValue(ref sPF, ref Cancel);
            // Values that IsNull reports are replaced by an empty string, so the ToString calls
            // below never run on null.
            if (IsNull(oAttValue))
                oAttValue = "";
            // Leading and trailing whitespace is removed, so "  42 " becomes "42". The trimmed
            // value is also what RenderLabelAndControl receives as the raw value.
            oAttValue = oAttValue.ToString().Trim();
            StringBuilder htmlObject = new StringBuilder();
            // Encoding makes markup in the value appear as literal text; for example, "<b>" is
            // printed as the characters themselves.
            htmlObject.Append(HttpUtility.HtmlEncode(oAttValue.ToString()));

            // Both the encoded markup and the trimmed raw value are handed over, so the shared
            // label/control layout decides placement.
            RenderLabelAndControl(sPF, htmlObject, oAttValue);
        }

        /// <summary>
        /// Renders the logs tab
        /// </summary>
        protected override void dLogs()
        {
        }

        /// <summary>
        /// Renders the activity images flow
        /// </summary>
        protected override void dActivities()
        {
        }

        /// <summary>
        /// Renders the events of time
        /// </summary>
        protected override void dEvents()
        {
        }

        /// <summary>
        /// Renders the case information
        /// </summary>
        protected override void dCaseInformation()
        {
            //Add case information
            if (m_pInfo != null && CSettingsFactory.GetBoolean("ShowCaseInformation", true))
            {
                // Opens a full-width row (colspan 2) holding a nested table of label/value pairs.
                // Each label comes from CResourceManager.
                H.W("<tr><td colspan=\"2\"><br>");
                H.W("<table>");
                H.W("<tr><td>" + CResourceManager.RM.GetString("CaseNumber") + ":</td>");
                H.W("<td>" + m_pInfo.RadicationNumber + "</td></tr>");
                H.W("<tr><td>" + CResourceManager.RM.GetString("SolutionDate") + ":</td>");
                H.W("<td>");
                // Convert.ToDateTime turns a null SolutionDate into DateTime.MinValue. The date is
                // then formatted with the resource ShortDateFormat pattern in the page's UI
                // culture, so a "dd/MM/yyyy" pattern prints day, month and year digits in that
                // order.
                H.W(Convert.ToDateTime(m_pInfo.SolutionDate).ToString(PrireNor.Render.Util.CResourceManager.RM.GetString("ShortDateFormat"), this.m_PageContext.CurrentUICulture));
                H.W("</td></tr>");
                H.W("<tr><td>" + CResourceManager.RM.GetString("RadicatedBy") + ":</td>");
                // The creator's full name is HTML-encoded before output.
                H.W("<td>" + HttpUtility.HtmlEncode(m_pInfo.Creator.FullName) + "</td></tr>");

                // Exactly one of three branches runs. A completed case gets a single spanning
                // "closed" row; an aborted case gets a label plus the encoded abort reason; any
                // other state lists the current assignees.
                if (m_pInfo.ProcessState == EProcessState.Completed)
                {
                    H.W("<tr><td colspan=2>" + CResourceManager.RM.GetString("ClosedCase") + "</td></tr>");
                }
                else if (m_pInfo.ProcessState == EProcessState.Aborted)
                {
                    H.W("<tr><td>" + CResourceManager.RM.GetString("AbortedCase") + ", " + CResourceManager.RM.GetString("AbortCasesReason") + ":</td>");
                    H.W("<td>" + HttpUtility.HtmlEncode(m_pInfo.AbortReason) + "</td></tr>");
                }
                else
                {
                    H.W("<tr><td>" + CResourceManager.RM.GetString("CurrentAssignee") + "</td>");
                    H.W("<td>");
                    // The Hashtable is used as a set keyed by user name with null values, so each
                    // person is listed once. For example, work items assigned to A, A and B print
                    // A<br>B<br>.
                    Hashtable users = new Hashtable();
                    foreach (CWorkItem wi in m_pInfo.CurrentWorkItems)
                    {
                        // Work items with no assignees and those whose task is a Start task are
                        // skipped.
                        if (wi.Assignees.Count > 0 && wi.Task.TaskType != ETaskType.Start)
                        {
                            // Only the first assignee of each work item is considered. It is cast
                            // to CUser, so an assignee of another type throws
                            // InvalidCastException.
                            string userName = ((PrireNor.Organization.CUser)wi.Assignees[0]).UserName;
                            if (!users.Contains(userName))
                            {
                                H.W(HttpUtility.HtmlEncode(((PrireNor.Organization.CUser)wi.Assignees[0]).FullName));
                                H.W("<br>");
                                users.Add(userName, null);
                            }
                        }
                    }
                    H.W("</td>");
                }
                //Event assignees - add an indicator
                if (CSettingsFactory.GetBoolean("ShowEventAssignees", true))
                {
                    drawCurrentAssignees(true);
                }
                //Processes Hierarchy
                if (m_pInfo.ParentProcessId > 0)
                {
                    // A parent is shown only when ParentProcessId is positive; zero or a negative
                    // value means no parent case. The parent is loaded with the current user's
                    // context.
                    CProcess oProcess = m_oItem.GetProcessInfo(m_oUser, m_pInfo.ParentProcessId);
                    H.W("<tr><td>" + PrireNor.Render.Util.CResourceManager.RM.GetString("ParentProcess") + ":</td>");
                    // The display name is looked up in the resource catalog under WFCLASS metadata
                    // for the definition's class id, with the definition's DisplayName passed as
                    // the last argument.
                    string sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.WFCLASS, "wfClsDisplayName", oProcess.ProcessDefinition.ProcDefClassId, oProcess.ProcessDefinition.DisplayName);

                    // With DisableParentCaseLink set, the parent's number is plain text. Otherwise
                    // it links to Detalle.aspx with the parent id as idCase, for example
                    // idCase=57.
                    if (CSettingsFactory.GetBoolean("DisableParentCaseLink", false))
                        H.W("<td>" + oProcess.RadicationNumber + "&nbsp;&nbsp;" + sDisplayName + "</td></tr>");
                    else
                        H.W("<td><a href=\"../ListaDetalle/Detalle.aspx?idCase=" + m_pInfo.ParentProcessId + "\">" + oProcess.RadicationNumber + "</a>&nbsp;&nbsp;" + sDisplayName + "</td></tr>");

                    // The parent process is disposed once its number and display name have been
                    // written.
                    oProcess.Dispose();
                }
                //Agregamos el path del proceso - Workitempath
                H.W("<tr><td>" + PrireNor.Render.Util.CResourceManager.RM.GetString("ColHeader_BAWORKFLOWPATH") + ":</td>");
                // This resolves the current process class name for the path row, using the same
                // catalog lookup as the parent case.
                string entityDisplay = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);
                int iCount = 0;
                string activityDisplay = string.Empty;
                // Besides returning a work item, SelectCurrentWorkitem can rewrite m_idWorkItem
                // and m_idTask and may load m_aUserWorkItem. iCount receives the activity count by
                // reference.
                CWorkItem oMyWorkItem = this.SelectCurrentWorkitem( ref iCount);

                // When no work item is selected, activityDisplay stays empty and the path ends
                // with a trailing "/".
                if (oMyWorkItem != null)
                {
                    activityDisplay = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.TASK, "tskDisplayName", oMyWorkItem.Task.Id, oMyWorkItem.Task.DisplayName);
                }
                
                // The path is built as GetElementPath output, then the class display name, "/",
                // and the activity name. For class "Loans" and activity "Review", this ends in
                // "Loans/Review".
                H.W("<td>" + PrireNor.WFES.CApplicationUtils.GetElementPath(m_pInfo.ProcessDefinition.WorkflowClassVO.WorkflowClassId, true) + entityDisplay + "/" + activityDisplay + "</td></tr>");
               
                H.W("<tr>");
                H.W("</table>");
                H.W("</table>");
                H.W("<br>");
            }
            //End Case information
        }

        /// <summary>
        /// Selecciona el workitem actual que fue enviado en la URL de acuerdo a la lógica 
        /// del Magic Form
        /// </summary>
        /// <param name="iActivityCount">Activity count</param>
        /// <returns>Returns the current workitem</returns>
        private CWorkItem SelectCurrentWorkitem(ref int iActivityCount)
        {
            // The result comes from one of two modes. An explicit work item id is matched against
            // the user's list; otherwise a task id or the last non-Start item is chosen. Both
            // modes write back to the shared selection fields.
            CWorkItem myWorkitem = null;

            // The user's work item list is loaded once and cached in the field, so later calls and
            // other members reuse the same list.
            if (m_aUserWorkItem == null)
            {
                m_aUserWorkItem = m_oItem.GetUserWorkItemList(m_oUser, m_pInfo);
            }

            // A positive m_idWorkItem takes priority over any task id.
            if (m_idWorkItem > 0)
            {
                // m_idTask is reset first. If the id is not in the user's list, the method returns
                // null with m_idTask left at 0 and m_idWorkItem unchanged.
                m_idTask = 0;
                foreach (CWorkItem wi in m_aUserWorkItem)
                {
                    if (wi.Id == m_idWorkItem)
                    {
                        // The work item is fetched from the case by id rather than taken from the
                        // loop variable, and its task id becomes the new m_idTask.
                        myWorkitem = m_pInfo.getWorkItemById(m_idWorkItem);
                        m_idTask = myWorkitem.Task.Id;
                        return myWorkitem;
                    }
                }
                // The requested id is not among the user's items, so nothing is selected.
                return null;
            }
            else
            {
                // The flag starts true when no task was requested (m_idTask is 0). In that case
                // the loop only tracks the last non-Start item and counts activities.
                bool bTaskPreSelected = (m_idTask == 0);
                bool bMyTaskWITaskFound = false;
                foreach (CWorkItem wi in m_aUserWorkItem)
                {
                    // Only non-Start items are counted and can become the fallback selection.
                    if (wi.Task.TaskType != ETaskType.Start)
                    {
                        if (!bMyTaskWITaskFound)
                        {
                            // The fallback keeps moving to each later non-Start item until one
                            // with the requested task is seen, and after that it stays on that
                            // item.
                            myWorkitem = wi;
                        }
                        if (m_idTask == wi.Task.Id)
                        {
                            bMyTaskWITaskFound = true;
                        }
                        // Example: with m_idTask 7 and items [Start task 3, task 5, task 7], the
                        // count reaches 2 and the third item is selected by the check below.
                        iActivityCount++;
                    }
                    // The first item carrying the requested task is selected, whatever its type.
                    // Its id is stored in m_idWorkItem and the loop stops, so later items are not
                    // counted.
                    if (!bTaskPreSelected && m_idTask == wi.Task.Id)
                    {
                        bTaskPreSelected = true;
                        m_idWorkItem = wi.Id;
                        myWorkitem = wi;
                        break;
                    }
                }

                // This branch is reached only when a task was requested but none of the user's
                // items carries it. myWorkitem then holds the last non-Start item, or null if
                // there is none.
                if (!bTaskPreSelected)
                {
                    // //se comprueba que si en los items que llegaron haya una activida diferente de initiation y se este desarrollano el task inicial
                    // es decir, el caso no haya terminado la desarrollo de dicha actividad inicial
                    if (iActivityCount >= 1 && !m_bDisplayConfirmationForm && !IsNull(m_PageContext.Request.QueryString["idTask"]))
                    {
                        // The count is zeroed if the requested task is still among the case's
                        // current work items. This check applies only when idTask came in the
                        // query string and no confirmation form is shown.
                        foreach (CWorkItem wi in m_pInfo.CurrentWorkItems)
                        {
                            if (m_idTask == wi.Task.Id)
                            {
                                iActivityCount = 0;
                            }
                        }
                    }
                    // Both ids are cleared so that later code treats the request as having no
                    // preselected task or work item.
                    m_idTask = 0;
                    m_idWorkItem = 0;
                }
            }
            //return the workitem
            return myWorkitem;
        }

        /// <summary>
        /// Renders the button
        /// </summary>
        /// <param name="sPF">Property form</param>
        /// <param name="sEntityContext">Entity context</param>
        protected override void dButton(SPropertyForm sPF, string sEntityContext)
        {
            // Buttons inside fields are not rendered in print mode.
            return;
        }

        /// <summary>
        /// Renders the text ex. Multi-line
        /// </summary>
        /// <param name="sPF">Field property form</param>
        protected override void dTextEx(SPropertyForm sPF)
        {
            // Cancel is passed to GetAttValue by reference and not read afterwards.
            bool Cancel = false;

            object oAttValue = GetAttValue(ref sPF, ref Cancel);
            // Null values become an empty string. Unlike dText, the value is not trimmed.
            if (IsNull(oAttValue))
                oAttValue = "";

            StringBuilder htmlObject = new StringBuilder();
            // Encoding runs before the replacement, so the inserted <BR> tags are not escaped:
            // "a\r\nb<c" becomes "a<BR>b&lt;c". Only CRLF pairs are converted; a lone "\n" stays
            // as whitespace.
            htmlObject.Append(HttpUtility.HtmlEncode(oAttValue.ToString()).Replace("\r\n", "<BR>"));

            RenderLabelAndControl(sPF, htmlObject, oAttValue);
        }

        /// <summary>
        /// Renders the join grid
        /// </summary>
        /// <param name="sPF">Property form</param>
        /// <param name="sEntityContext">Entity context</param>
        protected override void dJoinGrid(SPropertyForm sPF, string sEntityContext)
        {
            // The fact id must be positive; otherwise an ApplicationException is thrown, with the
            // FactNotSet message formatted using idRender.
            if (sPF.idFact <= 0)
                throw new ApplicationException(String.Format(CResourceManager.RM.GetString("FactNotSet"), sPF.idRender));

            // The context joins the magic prefix and the entity context with "__". For example,
            // "Order" and "Lines" give "Order__Lines"; a prefix already ending in "__" gets no
            // second separator, and an empty entity context leaves the prefix alone.
            string sContext = this.sXpathPrefix;

            if (sContext.Length == 0) // define the context for the magic
            {
                sContext = sEntityContext;
            }
            else
            {
                if (!sContext.EndsWith("__") && sEntityContext.Length > 0) // add the "__" if needed
                    sContext += "__";
                sContext += sEntityContext; // add the current magic context.
            }// if	

            #region We checked if the joingrid or magic is part of a collection
            // When the field has its own XPath, both contexts are recomputed from that path and
            // replace the values built above.
            if (sPF.sXPath.Length > 0)
            {
                // Dots become "__" so the path matches the context separator used above.
                var context = GetSPFXPath(sPF).Replace(".", "__");
                if (context.Length > 0 && context.IndexOf("__") > -1)
                {
                    // The last segment and its separator are cut off. "Order__Lines" with sName
                    // "Lines" gives LastIndexOf 7, minus 2, so the result is "Order". If sName
                    // does not occur, the length is negative and Substring throws.
                    context = context.Substring(0, context.LastIndexOf(sPF.sName) - 2);
                }
                else
                {
                    context = "";
                }
                sContext = context;


                // The same trimming is applied to the name prefix plus name to derive the new
                // entity context.
                context = sPF.sNamePrefix + sPF.sName;
                if (context.Length > 0 && context.IndexOf("__") > -1)
                {
                    context = context.Substring(0, context.LastIndexOf(sPF.sName) - 2);
                }
                else
                {
                    context = "";
                }
                sEntityContext = context;
            }
            #endregion
            sContext = BAUtil.BuildXPath(sContext);
            //Buil the RightEntity XPath
            PrireNor.EntityManager.CEntity oBaseEntity;
            // With scope enabled, the XPath is converted to its metadata form before the entity
            // lookup.
            if (GetScopeEnabled())
            {
                oBaseEntity = GetEMEntityXPath(BACEntityManagerUtil.convertXPathToMetadata(sContext));
            }
            else
            {
                oBaseEntity = GetEMEntityXPath(sContext);
            }
            DataSet ds = null;
            // The fact is looked up by id on the resolved base entity.
            CFact oFact = oBaseEntity.FactsID[sPF.idFact];

            // An empty display name falls back to the catalog's FACT display name, with the fact's
            // own DisplayName as the last argument.
            if (sPF.sDisplayName.Length == 0)
                sPF.sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.FACT, "factDisplayName", oFact.Id, oFact.DisplayName);

            RenderFieldLabel(sPF, "");

            int iColSpan = sPF.RenderEx.ContainsKey("Colspan") ? Convert.ToInt32(sPF.RenderEx["Colspan"]) : 2;

            H.W(@"");

            H.W(@"</tr><tr><td colspan=2 align=center>");
            // When DisplayValue is false, only the label and an empty centered cell are written.
            if (DisplayValue(sPF))
            {
                CPrintGrid grid = new CPrintGrid(m_PageContext);

                JoinGridParam oUserParam =
                    new JoinGridParam();
                oUserParam.idRender = sPF.idRender;
                oUserParam.oFact = oFact;
                oUserParam.sPFJoinGrid = sPF;
                oUserParam.sEntityContext = sEntityContext;

                // GroupColumn in RenderEx is 1-based and converted to 0-based, so "3" becomes 2;
                // -1 means no grouping.
                int iGroupColumn = -1;
                if (sPF.RenderEx.Contains("GroupColumn"))
                    iGroupColumn = Convert.ToInt32(sPF.RenderEx["GroupColumn"]) - 1;
                // Deleting rows is disabled in the printed grid.
                oUserParam.bAllowDelete = (false);

                // Manage secondary facts
                if (oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Multiple_Multiple)
                {
                    // Many-to-many facts get an extra "Include" column with id -3 and no bound
                    // data column.
                    grid.AddColumn(new CGridColumn(-3, "Include", CResourceManager.RM.GetString("LnkInclude"), null));
                
                }


                DataTable dt;
                // This set is shared by AddNestedData and AddNestedColumns for every subentity
                // field in this grid.
                Hashtable addedBizId = new Hashtable();

                oUserParam.oRightEntity = oFact.RightEntity;

                // For one-to-many facts, rows are read only when the parent has an identity.
                // Otherwise an empty table is drawn.
                if (oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
                {
                    //Check if the grid is inside a modal dialog - In that case,
                    //we must check if the subentity has an id to show the information
                    object biXPath = null;

                    if (GetScopeEnabled())
                    {
                        if (sContext.Length == 0)
                        {
                            // With scope enabled and an empty context, the case id serves as the
                            // parent identity; otherwise the context's ".id" value is read from
                            // the scope.
                            biXPath = getScope().IdCase;
                        }
                        else
                        {
                            biXPath = getScope().getXPath(sContext + ".id");
                        }
                    }

                    // && binds tighter than ||, so this reads (scope off and surrogate key
                    // present) or (scope on and scope id present).
                    if (!GetScopeEnabled() && !IsNull(oBaseEntity.SurrogateKeyValue) || GetScopeEnabled() && !IsNull(biXPath))
                    {
                        if (GetScopeEnabled())
                        {
                            // The scope path reads rows by the prefix and entity context plus the
                            // fact name, with the field's filter and its order attribute, or -1
                            // when none is set.
                            dt = GetDataTable(sXpathPrefix + sEntityContext, oFact.Name, sPF.sFilterAttrib.ToString(), IsNull(sPF.idOrderByAttrib) ? -1 : Convert.ToInt32(sPF.idOrderByAttrib));
                        }
                        else
                        {
                            dt = oFact.ChildEntities.GetDataTable(-1, null, sPF.sFilterAttrib.ToString(), IsNull(sPF.idOrderByAttrib) ? -1 : Convert.ToInt32(sPF.idOrderByAttrib), false);
                        }

                        // When a display form is configured, its form info is loaded here and kept
                        // in ds, so the column-building step further down does not load it again.
                        if (!IsNull(sPF.idDisplayForm))
                        {
                            ds = m_oItem.GetFormInfo(Convert.ToInt32(sPF.idDisplayForm), null);
                            ArrayList aXAttribs = new ArrayList();
                            int iCount = ds.Tables["PD"].Rows.Count;
                            for (int i = 0; i < iCount; i++)
                            {
                                aXAttribs.Add(ds.Tables["PD"].Rows[i]["attribSrc"].ToString().ToUpper());
                            }

                            ArrayList aPks = new ArrayList();
                            foreach (DataColumn po in dt.PrimaryKey)
                                aPks.Add(po.ColumnName.ToUpper());
                            var aDeletedCols = new ArrayList();
                            iCount = dt.Columns.Count;
                            //Remove deleted columns
                            iCount = aDeletedCols.Count;
                            for (int i = 0; i < iCount; i++)
                            {
                                dt.Columns.Remove(aDeletedCols[i].ToString());
                            }
                            //END OF: Remove columns

                        }
                    }
                    else
                    {
                        // The parent has no identity yet, so the grid is given an empty table.
                        dt = new DataTable();
                    }
                }
                else
                {
                    if (GetScopeEnabled())
                    {
                        // Facts that are not one-to-many, including many-to-many, are read without
                        // the field's filter attribute.
                        dt = GetDataTable(sXpathPrefix + sEntityContext, oFact.Name, "", IsNull(sPF.idOrderByAttrib) ? -1 : Convert.ToInt32(sPF.idOrderByAttrib));
                    }
                    else
                    {
                        dt = oFact.ChildEntities.GetDataTable(true);
                    }
                     

                    // Get information for multiple multiple
                    if (GetScopeEnabled())
                    {
                        // dtMultipleMultiple is filled with the same query as dt when scope is
                        // enabled. Without scope it is filled only when the base entity has a
                        // surrogate key; otherwise it is an empty table.
                        oUserParam.dtMultipleMultiple = GetDataTable(sXpathPrefix + sEntityContext, oFact.Name, "", IsNull(sPF.idOrderByAttrib) ? -1 : Convert.ToInt32(sPF.idOrderByAttrib));
                    }
                    else if (!IsNull(oBaseEntity.SurrogateKeyValue))
                    {
                        oUserParam.dtMultipleMultiple = oFact.ChildEntities.GetDataTable(true);
                    }
                    else
                    {
                        oUserParam.dtMultipleMultiple = new DataTable();
                    }
                }

                // The grid gets its grouping, parameters and a render hook, so cells are drawn
                // through this form's FieldRenderGrid.
                grid.GroupColumn = iGroupColumn;
                grid.oUserParam = oUserParam;
                grid.EFieldRenderHook += FieldRenderGrid;

                // The TotalizeColumns value is passed through as the grid's summary description
                // without parsing.
                if (sPF.RenderEx.Contains("TotalizeColumns"))
                    grid.sSummaryDescription = sPF.RenderEx["TotalizeColumns"].ToString();

                // Add clumns
                if (IsNull(sPF.idDisplayForm))
                {
                    // Without a display form, every attribute of the right entity becomes a
                    // column, except the one whose Source equals the fact's Source. Columns are
                    // bound by Source name, and the DataColumnCollection indexer yields null for
                    // names not in dt.
                    foreach (DictionaryEntry de in oBaseEntity.FactsID[sPF.idFact].RightEntity.Attributes)
                    {
                        PrireNor.EntityManager.CAttribute oAttrib = (PrireNor.EntityManager.CAttribute)de.Value;
                        if (oAttrib.Source != oBaseEntity.FactsID[sPF.idFact].Source)
                        {
                            var sAttribName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.ATTRIB, "attribDisplayName", oAttrib.Id, oAttrib.DisplayName);
                            grid.AddColumn(new CGridColumn(oAttrib.Id, oAttrib.Name, sAttribName, dt.Columns[oAttrib.Source]));
                        }
                    }
                }
                else
                {
                    //Crear el formulario y agregar todos los controles
                    grid.iSize = 1000; //Max rows

                    //Si no hay otro formulario sigue haciendo esto.
                    if (ds == null)
                    {
                        // Form info is loaded only if the one-to-many branch did not already load
                        // it.
                        ds = m_oItem.GetFormInfo(Convert.ToInt32(sPF.idDisplayForm), null);
                    }
                    // The form's entity id comes from the first FORM row. It becomes the default
                    // related entity for subentity fields.
                    int idEnt = Convert.ToInt32(ds.Tables["FORM"].Rows[0]["idEnt"]);

                    // Each PD row describes one field of the display form and becomes one column
                    // or a set of nested columns.
                    foreach (DataRow drPD in ds.Tables["PD"].Rows)
                    {
                        if (sPF.idRenderTab > 0)
                        {
                            // Positive tab and group ids of the join grid overwrite those in the
                            // row itself, so the nested fields are placed with the grid.
                            drPD["idRenderTab"] = sPF.idRenderTab;
                        }

                        if (sPF.idRenderGroup > 0)
                        {
                            drPD["idRenderGroup"] = sPF.idRenderGroup;
                        }
                        JoinGridFieldInfo oGridFieldInfo = new JoinGridFieldInfo();

                        // The row is turned into a property form under the grid's entity context.
                        // The fixed-value flag is copied from the grid field, and the entity
                        // context is then cleared.
                        oGridFieldInfo.sPF = FillPropertyVars(drPD, true, true, sEntityContext);
                        oGridFieldInfo.sPF.isFixedValue = sPF.isFixedValue;
                        oGridFieldInfo.sPF.sEntityContext = string.Empty;

                        oGridFieldInfo.drPD = drPD;

                        // iType is cast to RenderType to choose between subentity expansion and a
                        // plain column.
                        var iRenderType = (RenderType)oGridFieldInfo.sPF.iType;
                        switch (iRenderType)
                        {
                            case RenderType.Subentity:
                                // A subentity field with no related entity is tied to the display
                                // form's entity.
                                if (Prirenor.UtilCommon.UtilCommons.IsNull(oGridFieldInfo.sPF.idEntRelated))
                                {
                                    oGridFieldInfo.sPF.idEntRelated = idEnt;
                                }

                                string sPrefix = string.Empty;

                                // The prefix joins the magic prefix and entity context directly,
                                // then appends "__". For example, "" and "Lines" give "Lines__",
                                // and with fact "Items" the path becomes "Lines__Items".
                                if (sXpathPrefix.Length > 0 || sEntityContext.Length > 0)
                                {
                                    sPrefix = sXpathPrefix + sEntityContext + "__";
                                }

                                // Nested data is added to dt before the nested columns are
                                // created, and both calls share addedBizId.
                                AddNestedData(sPrefix + oFact.Name, dt, oGridFieldInfo.sPF, drPD["attribSrc"].ToString(), drPD["attribName"].ToString(), oBaseEntity, addedBizId, -1, -1);
                                AddNestedColumns(sPrefix + oFact.Name, grid, oGridFieldInfo.sPF, drPD["attribName"].ToString(), drPD["attribSrc"].ToString(), dt, oBaseEntity, addedBizId, -1, -1);
                                break;
                            default:
                                string sDisplayName = string.Empty;
                                // Only rows bound to an attribute, or dynamic-field renders,
                                // become columns; other render rows are skipped.
                                if (drPD["idAttrib"] != DBNull.Value || iRenderType == RenderType.RENDER_DFIELD)
                                {
                                    // An empty render display name falls back to the attribute's
                                    // catalog name. A dynamic field with no attribute takes this
                                    // path too, and Convert.ToInt32 on DBNull throws
                                    // InvalidCastException.
                                    if (IsEmpty(drPD["rdrDisplayName"]))
                                        sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.ATTRIB, "attribDisplayName", Convert.ToInt32(drPD["idAttrib"]), drPD["attribDisplayName"].ToString());
                                    else
                                        sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.RENDER, "rdrDisplayName", Convert.ToInt32(drPD["idRender"]), drPD["rdrDisplayName"].ToString());

                                    // A column is added only when guidRdrVisible parses to
                                    // SystemRule.TRUE_GUID. A value that is not a GUID makes
                                    // Guid.Parse throw FormatException.
                                    if (Guid.Parse(drPD["guidRdrVisible"].ToString()).Equals(SystemRule.TRUE_GUID))
                                    {
                                        if (drPD["idAttrib"] != DBNull.Value)
                                        {
                                            // Attribute columns are bound to the dt column named
                                            // by attribSrc.
                                            grid.AddColumn(new CGridColumn(Convert.ToInt32(drPD["idAttrib"]), drPD["attribName"].ToString(), sDisplayName, dt.Columns[drPD["attribSrc"].ToString()], oGridFieldInfo));
                                        }
                                        else if (iRenderType == RenderType.RENDER_DFIELD)
                                        {
                                            // Dynamic-field columns are keyed by the render id and
                                            // have no bound data column, so cell content depends
                                            // on the attached field info.
                                            grid.AddColumn(new CGridColumn(Convert.ToInt32(drPD["idRender"]), drPD["idRender"].ToString(), sDisplayName, null, oGridFieldInfo));
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }

                // The footer is hidden and the printer flag is copied before drawing, because Draw
                // is the call that writes the grid markup.
                grid.bShowFooter = false;
                grid.m_bPrinterFriendly = m_bPrinterFriendly;
                grid.Draw(dt);

                // This checks the field's own isEditable flag, not m_bEditable, so an editable
                // join grid can still get an "add" link here.
                if (sPF.isEditable)
                {
                    H.W("</td></tr><tr><td colspan=2>");
                    var contextParams = BAUtil.BuildXPath(sXpathPrefix + sEntityContext);
                    var urlParams = GetHashReturnURL();
                    string url = null;
                    if (GetScopeEnabled())
                    {
                        // The scope URL passes isScopeEnabled=1 and no left key. The other variant
                        // passes isScopeEnabled=0 and the base entity's surrogate key. Both ask
                        // for a new record with idSurrogateKey=-1 and Action=New.
                        url = "../Admin/Entity.aspx?idEntity=" + oBaseEntity.FactsID[sPF.idFact].IdRightEntity + "&idSurrogateKey=-1&idForm=" + oUserParam.idAddForm + "&idFact=" + sPF.idFact + "&idLeftEntityFact=" + oBaseEntity.Id + "&isScopeEnabled=1&sEntityContext=" + contextParams + "&sFactName=" + oFact.Name + "&Action=New&idWorkItem=" + m_idWorkItem + "&idCase=" + idCase + "&ReturnURL=" + BuildReturnURL(sPF.idRender, urlParams);
                    }
                    else
                    {
                        url = "../Admin/Entity.aspx?idEntity=" + oBaseEntity.FactsID[sPF.idFact].IdRightEntity + "&idSurrogateKey=-1&idForm=" + oUserParam.idAddForm + "&idFact=" + sPF.idFact + "&idLeftEntityFact=" + oBaseEntity.Id + "&isScopeEnabled=0&idLeftEntityFactKey=" + oBaseEntity.SurrogateKeyValue + "&sEntityContext=" + contextParams + "&sFactName=" + oFact.Name + "&Action=New&idWorkItem=" + m_idWorkItem + "&idCase=" + idCase + "&ReturnURL=" + BuildReturnURL(sPF.idRender, urlParams);
                    }
                    // The link text formats AddEntity with the right entity's catalog display
                    // name.
                    var entityDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.ENTITY, "entDisplayName", oBaseEntity.FactsID[sPF.idFact].RightEntity.Id, oBaseEntity.FactsID[sPF.idFact].RightEntity.DisplayName);
                    // Clicking the link stores the URL and the save button name in hidden fields
                    // and then submits the form named frm, so the page must contain a form with
                    // that name.
                    H.W("<a href=\"javascript:SetValue('" + MagicFormDefs.pfxHidden + "URL', '" + url + "');SetValue('" + CMagicForm.pfxHidden + "Button', '" + sBtnSave + "');document.frm.submit();\">" +
                            String.Format(CResourceManager.RM.GetString("AddEntity"), entityDisplayName) + "</a>");
                }
            }
            H.W(@"");
        }

        /// <summary>
        /// Renders the link
        /// </summary>
        /// <param name="sPF">Field property form</param>
        /// <param name="sEntityContext">Entity context</param>
        protected override void dLink(SPropertyForm sPF, string sEntityContext)
        {
            StringBuilder htmlObject = new StringBuilder();

            // When DisplayValue is false, the markup stays empty, but the label is still rendered
            // below.
            if (DisplayValue(sPF))
            {
                // With a display form, the link target id comes from the attribute value when
                // idAttrib is positive, and otherwise from the current entity's surrogate key.
                if (!IsNull(sPF.idDisplayForm))
                {
                    string linkEntityId;
                    if (sPF.idAttrib > 0)
                    {
                        object entityId = GetAttId(ref sPF);
                        GetEMAttXPath(sXpathMetadataPrefix + sPF.sNamePrefix + sPF.sName).IdEnt.ToString();
                        linkEntityId = entityId.ToString();
                    }
                    else
                    {
                        oEntity.Id.ToString();
                        linkEntityId = oEntity.SurrogateKeyValue.ToString();
                    }

                    // A non-empty id gives a bold placeholder link. An empty id adds the
                    // LinkEmptyEntity text after it.
                    if (linkEntityId.Length > 0)
                    {
                        htmlObject.Append("<a href=\"#\">" + "<b>" + sPF.sDisplayName + "</b></a>");
                    }
                    else
                        htmlObject.Append("<a href=\"#\">" + "<b>" + sPF.sDisplayName + "</b></a> " + CResourceManager.RM.GetString("LinkEmptyEntity"));
                }
                else if (sPF.isEditable)
                {
                    // Without a display form, an editable field shows a link opening in a new
                    // window, with SeeInformation as the text when there is no display name.
                    htmlObject.Append("<a href=\"#\" target=\"_blank\">" + (sPF.sDisplayName.Length > 0 ? sPF.sDisplayName : CResourceManager.RM.GetString("SeeInformation")) + "</a>");
                }
                else
                {
                    // A non-editable field shows its display name as plain text, without encoding.
                    htmlObject.Append(sPF.sDisplayName);
                }
            }

            //Modify the type of the field, by default the type_text is used to display information
            //Just for this render type, we change it to type_link
            sPF.iTypeDisplayField = 3;

            // The display type was set to 3 just before this call, so RenderLabelAndControl treats
            // the field as a link.
            RenderLabelAndControl(sPF, htmlObject);
        }

        /// <summary>
        /// Renders the relation
        /// </summary>
        /// <param name="sPF">Field property form</param>
        protected override void dAssociation(ref SPropertyForm sPF)
        {
            // The left and right sides are each described by an AssociationFact. RenderEx keys
            // fill their XPath, attribute, additional attribute and label.
            var leftFact = new AssociationFact();
            var rightFact = new AssociationFact();
            string xPathFact = null;
            int iTableWidth = 0;
            BaseEntity leftBe = null;
            string sRelatedArrayValues = null;
            var htmlObject = new StringBuilder();

            #region Loading parameters
            
            // Left Entity , Left Fact
            if (sPF.RenderEx.ContainsKey("LeftXPath"))
                leftFact.XPath = sPF.RenderEx["LeftXPath"].ToString();  // Left XPath entity

            // Keys that are missing leave the matching AssociationFact members unset.
            if (sPF.RenderEx.ContainsKey("RightXPath"))
                rightFact.XPath = sPF.RenderEx["RightXPath"].ToString();    // Right XPath entity

            // If both Fact and LeftFact are present, LeftFact overrides Fact, because it is read
            // second.
            if (sPF.RenderEx.ContainsKey("Fact"))
            {
                xPathFact = sPF.RenderEx["Fact"].ToString();  // Fact
            }

            if (sPF.RenderEx.ContainsKey("LeftFact"))
                xPathFact = sPF.RenderEx["LeftFact"].ToString();    // Fact

            //Left Attribute
            if (sPF.RenderEx.ContainsKey("LeftAttribute"))
                leftFact.Attribute = sPF.RenderEx["LeftAttribute"].ToString();

            if (sPF.RenderEx.ContainsKey("AdditionalLeftAttribute"))
                leftFact.AdditionalAttribute = sPF.RenderEx["AdditionalLeftAttribute"].ToString();

            if (sPF.RenderEx.ContainsKey("leftLabel"))
                leftFact.Label = sPF.RenderEx["leftLabel"].ToString();

            //Right Attribute
            if (sPF.RenderEx.ContainsKey("RightAttribute"))
                rightFact.Attribute = sPF.RenderEx["RightAttribute"].ToString();

            if (sPF.RenderEx.ContainsKey("AdditionalRightAttribute"))
                rightFact.AdditionalAttribute = sPF.RenderEx["AdditionalRightAttribute"].ToString();

            if (sPF.RenderEx.ContainsKey("rightLabel"))
                rightFact.Label = sPF.RenderEx["rightLabel"].ToString();

            // Prefixing xpath for magic into entity
            if (sPF.sNamePrefix.Length > 0)
            {
                // The name prefix is applied first, and the magic prefix is then prepended outside
                // it. With magic prefix "A", name prefix "B" and path "C", the result is the built
                // form of A, then B, then "C", joined by dots.
                leftFact.XPath = BAUtil.BuildXPath(sPF.sNamePrefix) + "." + leftFact.XPath;
                rightFact.XPath = BAUtil.BuildXPath(sPF.sNamePrefix) + "." + rightFact.XPath;
            } //if
            if (this.sXpathPrefix.Length > 0)  //Prefixing xpath for magic into entity
            {
                leftFact.XPath = BAUtil.BuildXPath(this.sXpathPrefix) + "." + leftFact.XPath;
                rightFact.XPath = BAUtil.BuildXPath(this.sXpathPrefix) + "." + rightFact.XPath;
            }//if

            #endregion

            ArrayList leftBes;
            ArrayList leftBesWithXPath;
            ArrayList relatedBes;
            ArrayList rightBes;
            try
            {
                // The entity and fact are resolved inside try, so a missing fact surfaces as an
                // ApplicationException naming the fact and the render id.
                var baseEntity = GetEMEntityXPath(BACEntityManagerUtil.convertXPathToMetadata(leftFact.XPath));
                var oFact = baseEntity.Facts[xPathFact];
            }
            catch (Exception e)
            {
                throw new ApplicationException(
                    string.Format("Unable to load association fact: {0} for id {1}", xPathFact, sPF.idRender), e);
            }

            //Taking list of Entities with SimpleXPath - Entity type of collection
            leftBes = CHelper.GetValueAsCollection(getScope().getXPath(leftFact.SimpleXPath));
            //Taking list of Entities with XPath
            leftBesWithXPath = CHelper.GetValueAsCollection(getScope().getXPath(leftFact.XPath));

            if (leftBesWithXPath != null && leftBesWithXPath.Count > 0)
            {
                // Each left entity adds 25 to the width, so 4 entities give 100. The first entity
                // becomes the reference for resolving the right side.
                iTableWidth = leftBesWithXPath.Count * 25;
                leftBe = (BaseEntity)leftBesWithXPath[0];
            }

            relatedBes = null;
            //Taking list of Entities with XPath
            rightBes = CHelper.GetValueAsCollection(getScope().getXPath(rightFact.XPath));
            // Right display XPaths are resolved from the first right entity, and only when both
            // sides have at least one entity.
            if (rightBes != null && rightBes.Count > 0 && leftBe != null)
            {
                if (!IsEmpty(rightFact.Attribute))
                {
                    try
                    {
                        // Attribute is treated as a numeric attribute id. If conversion or lookup
                        // throws, the raw string is used as the XPath.
                        rightFact.DisplayAttribXPath = getBaseEntityDisplayAttXPath((BaseEntity)rightBes[0], Convert.ToInt32(rightFact.Attribute));
                    }
                    catch
                    {
                        rightFact.DisplayAttribXPath = rightFact.Attribute;
                    }
                }
                else
                {
                    // Without a configured attribute, id 0 is passed to pick the entity's display
                    // attribute.
                    rightFact.DisplayAttribXPath = getBaseEntityDisplayAttXPath((BaseEntity)rightBes[0], 0);
                }
                // The additional attribute is tested only for null, so an empty string still goes
                // through the conversion and fallback.
                if (rightFact.AdditionalAttribute != null)
                {
                    try
                    {
                        rightFact.AdditionalDisplayAttribXPath = getBaseEntityDisplayAttXPath((BaseEntity)rightBes[0], Convert.ToInt32(rightFact.AdditionalAttribute));
                    }
                    catch
                    {
                        rightFact.AdditionalDisplayAttribXPath = rightFact.AdditionalAttribute;
                    }
                }
            } //if

            // The table is written only when both the left and right lists are non-empty;
            // otherwise only the label is rendered.
            if (leftBesWithXPath != null && rightBes != null && leftBesWithXPath.Count > 0 && rightBes.Count > 0)
            {
                htmlObject.Append("<table width=\"80%\" >\n");
                htmlObject.Append("<tr>");
                htmlObject.Append(String.Format("<td><b>{0}</b></td>", leftFact.Label == null ? "" : leftFact.Label));
                htmlObject.Append(String.Format("<td><b>{0}</b></td>", rightFact.Label == null ? "" : rightFact.Label));
                htmlObject.Append("</tr>");

                if (leftBesWithXPath != null)
                {
                    string sAttName = null;
                    string sDisplayName = null;
                    // The first left entity from the XPath list is used to resolve the left
                    // display XPaths, using the same fallback rules as the right side.
                    BaseEntity oBe = (BaseEntity)leftBesWithXPath[0];
                    StringBuilder htmlLabel = null;

                    //Add left values
                    if (!IsEmpty(leftFact.Attribute))
                    {
                        try
                        {
                            leftFact.DisplayAttribXPath = getBaseEntityDisplayAttXPath(oBe, Convert.ToInt32(leftFact.Attribute));
                        }
                        catch
                        {
                            leftFact.DisplayAttribXPath = leftFact.Attribute;
                        }
                    }
                    else
                    {
                        leftFact.DisplayAttribXPath = getBaseEntityDisplayAttXPath(oBe, 0);
                    }
                    if (leftFact.AdditionalAttribute != null)
                    {
                        try
                        {
                            leftFact.AdditionalDisplayAttribXPath = getBaseEntityDisplayAttXPath(oBe, Convert.ToInt32(leftFact.AdditionalAttribute));
                        }
                        catch
                        {
                            leftFact.AdditionalDisplayAttribXPath = leftFact.AdditionalAttribute;
                        }
                    }

                    // Rows come from the SimpleXPath list, but an entity is shown only if it also
                    // appears in the XPath list.
                    for (int i = 0; i < leftBes.Count; i++)
                    {
                        oBe = (BaseEntity)leftBes[i];
                        sAttName = oBe.getId().ToString();
                        // The related set is cast to ArrayList, so a value of another type throws.
                        // When it is null, sRelatedArrayValues keeps the previous entity's markup,
                        // or null for the first entity.
                        relatedBes = (ArrayList)oBe.getXPath(xPathFact);
                        if (relatedBes != null)
                        {
                            sRelatedArrayValues =
                                createRightEntitiesDiv(ref sPF, rightBes, relatedBes, iTableWidth, rightFact);
                        }
                        //Testing if the left value is into relatedArray
                        if (baseEntityInArray(oBe, leftBesWithXPath))
                        {
                            // The name is built as "display - additional", and either part may be
                            // missing. The result is HTML-encoded before output.
                            sDisplayName = "";
                            if (oBe.getXPath(leftFact.DisplayAttribXPath) != null)
                            {
                                sDisplayName = oBe.getXPath(leftFact.DisplayAttribXPath).ToString();
                            }
                            if (leftFact.AdditionalDisplayAttribXPath != null && oBe.getXPath(leftFact.AdditionalDisplayAttribXPath) != null)
                            {
                                sDisplayName = sDisplayName + " - " + oBe.getXPath(leftFact.AdditionalDisplayAttribXPath).ToString();
                            }
                            htmlLabel = new StringBuilder();
                            htmlLabel.Append("        " + HttpUtility.HtmlEncode(sDisplayName) + "\n");

                            //Create html for the action
                            string sRowClass = "NormalRow";

                            // Each row carries the left entity's id in an assocId attribute.
                            htmlObject.Append("<tr assocId=\"" + sAttName + "\">\n");
                            htmlObject.Append("    <td class=\"" + sRowClass + "\">\n");
                            htmlObject.Append(htmlLabel.ToString());
                            htmlObject.Append("    </td>\n");
                            htmlObject.Append("    <td>\n");
                            htmlObject.Append(sRelatedArrayValues);
                            htmlObject.Append("    </td>\n");
                            htmlObject.Append("</tr>\n");
                        }
                    }
                }
                htmlObject.Append("</table>\n");
                htmlObject.Append("</div>\n");
            } //if
            RenderLabelAndControl(sPF, htmlObject);
        }

        /// <summary>
        /// Renders the right entities in the association
        /// </summary>
        /// <param name="sPF">Property form</param>
        /// <param name="rightEntities">Right table entities</param>
        /// <param name="relatedEntities">Related entities</param>
        /// <param name="size">Size of the table</param>
        /// <param name="rightFact">Right fact</param>
        /// <returns>Created div</returns>
        protected override string createRightEntitiesDiv(ref SPropertyForm sPF, ArrayList rightEntities, ArrayList relatedEntities, int size, AssociationFact rightFact)
        {
            string sDisplayName = null;
            string sChecked = null;
            BaseEntity oBe = null;
            var htmlValues = new StringBuilder();

            // The table id embeds the render id; for example, idRender 12 gives "Asscn_12_Values".
            htmlValues.Append("    <table id=\"Asscn_" + sPF.idRender + "_Values\">\n");
            for (int i = 0; i < rightEntities.Count; i++)
            {
                oBe = (BaseEntity)rightEntities[i];

                //Getting displayname - Check additional attribute
                sDisplayName = "";
                if (oBe.getXPath(rightFact.DisplayAttribXPath) != null)
                {
                    sDisplayName = oBe.getXPath(rightFact.DisplayAttribXPath).ToString();
                }
                if (rightFact.AdditionalDisplayAttribXPath != null && oBe.getXPath(rightFact.AdditionalDisplayAttribXPath) != null)
                {
                    // The additional value is appended through string concatenation, so it uses
                    // the object's own ToString.
                    sDisplayName = sDisplayName + " - " + oBe.getXPath(rightFact.AdditionalDisplayAttribXPath);
                }

                // The box is checked when the right entity is in the related set. Every box is
                // disabled, so the printout cannot change the association.
                sChecked = baseEntityInArray(oBe, relatedEntities) ? "checked" : "";
                htmlValues.Append("        <tr>\n");
                htmlValues.Append(
                    "            <td><input type=\"checkbox\" disabled=\"true\" " + sChecked + ">" + HttpUtility.HtmlEncode(sDisplayName) + "</td>\n");
                htmlValues.Append("        </tr>\n");
            }
            htmlValues.Append("    </table>\n");
            return htmlValues.ToString();
        }

        /// <summary>
        /// Renders the upload button for ecm stuff
        /// </summary>
        /// <param name="sEntAttrib">Attribute id</param>
        /// <param name="sIdContentType">Content type id</param>
        /// <param name="sFullAttXpath">Metadata full Xpath</param>
        /// <param name="sMetadataXPath">Metadata xpath</param>
        /// <param name="renderName">Render name</param>
        /// <param name="sbHTMLValue">HTML Markup</param>
        /// <param name="idRender">Render Id</param>
        /// <param name="bSendDocsButtons">Send documents button indicator</param>
        /// <param name="sPF">Property form</param>
        /// <param name="isHidden">Is hidden indicator</param>
        protected override void dUploadECM_WriteUploadButton(
            int sEntAttrib,
            Nullable<Guid> sIdContentType,
            string sFullAttXpath,
            string sMetadataXPath,
            string renderName,
            StringBuilder sbHTMLValue,
            int idRender,
            bool bSendDocsButtons,
            SPropertyForm sPF,
            bool isHidden)
        {
            // The table id embeds the render name. No upload control is written; only a mail icon
            // appears, and only when bSendDocsButtons is true.
            sbHTMLValue.AppendFormat("<table id=\"h_BAUC_{0}\"><tr><td>", renderName);
            if (bSendDocsButtons)
            {
                sbHTMLValue.Append("<img src=\"../../img/tools/mail.gif\" align=absMiddle border=0/>");
            }
            sbHTMLValue.Append("</td></tr></table>");
        }

        /// <summary>
        /// Renders the upload messages region
        /// </summary>
        /// <param name="sbHTMLValue">HTML markup</param>
        protected override void dUploadECM_WriteUploadMessages(StringBuilder sbHTMLValue)
        {
        }

        /// <summary>
        /// Renders the list of ECM files
        /// </summary>
        /// <param name="sPF">Property form</param>
        /// <param name="records">Files list</param>
        /// <param name="fullAttXpath">Metadata full Xpath</param>
        /// <param name="metadataXpath">Metadata xpath</param>
        /// <param name="renderName">Render name</param>
        /// <param name="sbHTMLValue">HTML markup</param>
        /// <param name="allowDelete">Allow delete indicator</param>
        protected override void dUploadECM_WriteFileList(SPropertyForm sPF, ArrayList records, string fullAttXpath, string metadataXpath, string renderName, StringBuilder sbHTMLValue, bool allowDelete)
        {
            // A null list writes nothing at all, not even the table.
            if (records != null)
            {
                sbHTMLValue.AppendFormat("<table id=\"UploadList__{0}\">", renderName);

                // Each record is cast to ECMFileUploadRecord, so a record of any other type throws
                // InvalidCastException.
                foreach (ECMFileUploadRecord row in records)
                {
                    //Obtenemos el response
                    CECMStatus.ECMStatus response = row.getEcmStatus();

                    // The status is passed by reference with the record's checkout work item and
                    // the current m_idWorkItem, so the icon reflects the status returned by this
                    // call.
                    RenderUtil.getActionResponse(ref response, row.getIdCheckoutWorkitem(), m_idWorkItem);

                    string sFileName = row.getFileName();
                    string image = null;

                    // Each of the four known statuses maps to one icon; any other status leaves
                    // image null.
                    switch (response)
                    {
                        case CECMStatus.ECMStatus.New:
                            image = "added.png";
                            break;
                        case CECMStatus.ECMStatus.CHECKEDOUT:
                            image = "unlock.png";
                            break;
                        case CECMStatus.ECMStatus.READONLY:
                            image = "ReadOnly.png";
                            break;
                        case CECMStatus.ECMStatus.Checkedin:
                            image = "lock.png";
                            break;
                        default:
                            break;
                    }

                    // Files without an icon are left out of the list entirely.
                    if (image != null)
                    {
                        string sdocImg = "<img src= \"../../img/ECM/" + image + "\"></img>";
                        // The icon cell comes first and is followed by the HTML-encoded file name.
                        sbHTMLValue.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>", sdocImg, HttpUtility.HtmlEncode(sFileName));
                    }

                }

                // AppendFormat is called with no arguments, so the string is appended as written.
                sbHTMLValue.AppendFormat("</table>");
            }
        }
    }
}
