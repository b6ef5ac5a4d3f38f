/*
 * Handles one request for a workflow case form and then either renders it or redirects elsewhere.
 * PrivateProcessForm first checks that the posted user matches the current one. It then resolves
 * the case and its process info, enforces case access and rejects processes with several active
 * versions. A request for case 0 starts a new case. A posted form goes through ProcessButton, and
 * the resulting state sets renderForm, showButtons and bDefaultForm before the summary or task
 * form is rendered. RefreshScopeData and ProcessInputField copy posted fields into the scope or
 * entity manager, and m_pInfo, idCase, m_idTask, m_idWorkItem and sPagUp are shared throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using PrireNor.BL;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Render;
using PrireNor.EntityManager.Entities;
using PrireNor.Log.Extended;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.Render.Util;
using PrireNor.Util;
using PrireNor.WFES;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.WFES.ExceptionManagement.WFE;
using Prirenor.Injection;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Vision.Util;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render
{
    public partial class CMagicForm : PrireNor.Defs.IMagicForm, System.IDisposable
    {
        #region Methods
        /// <summary>
        /// bDefaultForm may be overwritten by the summary branch or by PreProcessRenderingTask, and
        /// is later passed to GetCase, GetCaseSummary and Buttons.
        /// </summary>
        private void PrivateProcessForm(bool bDefaultForm)
        {

            // A positive posted user id that differs from m_oUser.idUser sends the browser to the
            // invalid-session page, with both user names URL-encoded into its query string. The
            // two-argument Redirect with true ends the response, so the return only guards the
            // rest of the method.
            var nIdLoggedUser = A.ReadQFInt("h_idLoggedUser");
            if (nIdLoggedUser > 0 && nIdLoggedUser != m_oUser.idUser)
            {
                var sLoggedUserName = A.ReadQFString("h_LoggedUserName");
                m_PageContext.Response.Redirect(string.Concat(
                    "../ListaDetalle/InvalidSessionError.aspx?loggedUserName=",
                    HttpUtility.UrlEncode(sLoggedUserName),
                    "&currentUserName=",
                    HttpUtility.UrlEncode(m_oUser.sSAMAccountName)), true);
                return;
            }
            // The plain "idCase" value wins when it is positive; otherwise the hidden-prefixed
            // copy is used. For example, 0 and 42 give 42. A.ReadQFInt is called twice whenever
            // the plain value is positive.
            idCase = (int)((A.ReadQFInt("idCase") > 0) ? A.ReadQFInt("idCase") : A.ReadQFInt(PrireNor.Defs.MagicFormDefs.pfxHidden + "idCase"));
            string sGuid = A.ReadQFString("caseGUID");
            // A non-blank case GUID takes priority over any numeric id: the process info is looked
            // up by GUID and idCase is replaced by its Id.
            if (sGuid.Trim().Length > 0)
            {
                m_pInfo = m_oItem.GetProcessInfoFromGuid(m_oUser, sGuid);
                idCase = m_pInfo.Id;
            }

            // This is reached only when no GUID was given, so the process info is loaded from the
            // numeric id, which may be 0 for a new case.
            if (m_pInfo == null)
            {
                m_pInfo = m_oItem.GetProcessInfo(m_oUser, idCase);
            }


            #region Get Informacion de la delegacion
            var assmWorkflow = PrireNor.BL.CBLClassGenerator.GetAssembly();
            // m_pInfo.ProcessDefinition is dereferenced here, so m_pInfo must already be set. The
            // resulting list of delegating user ids feeds the access check below and the
            // delegated-case label shown while rendering.
            List<int> usersWhoDelegateToUser = _userDelegationManager.GetUsersWhoDelegateToUser(m_oUser.idUser, m_pInfo.ProcessDefinition.ProcDefClassId);
            #endregion
            
            #region Seguridad
            //*****************************************
            // ADVERTENCIA: NO QUITAR ESTA VALIDACION  
            // DE SEGURIDAD
            //*****************************************
            //Si no se tiene acceso al caso.
            if (!m_oUser.Credential.IsInRole("BAAdministrator") && m_pInfo != null && idCase > 0 && !isAssignee(m_oUser.idUser) && !isDelegateOfCurrentAssignee(usersWhoDelegateToUser))
            {
                // This is only reached for a non-administrator on an existing case who is neither
                // an assignee nor a delegate of one. The using block disposes the access manager
                // even on the early return.
                using (CaseAccessManager caseAccess = new CaseAccessManager())
                {
                    // Access is refused only when both conditions hold: the process definition is
                    // not Public, and IsAccessGranted is false for this case access id and user.
                    if (m_pInfo.ProcessDefinition.CaseAccessType != ECaseAccessType.Public &&
                        !caseAccess.IsAccessGranted(m_pInfo.IdCaseAccess, m_oUser.idUser))
                    {
                        // The refusal message is passed to H.W as its own small table and
                        // processing stops, so nothing else about the case is produced.
                        H.W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
                        H.W(String.Format("<tr><td>{0}</td></tr>", CResourceManager.RM.GetString("CaseSecurity_YouDontHaveAccessToViewThisCase")));
                        H.W("</table>");
                        H.W("<div id=\"floater1Div\" style=\"z-index:1\"></div>");
                        return;
                    }
                }
            }
            #endregion

            //Process Flags
            bool renderForm = true;
            // showButtons is cleared for summary forms, default forms and closed cases before
            // RenderForm receives it.
            bool showButtons = true;
            // bIsSave is set only on a non-posted request when the SaveEventsFromGrid setting is
            // "1". It triggers SaveCase just before task rendering.
            bool bIsSave = false;
            // The default of 0 means a missing isSummary value counts as false.
            bool bIsSummary = (A.ReadQFInt("isSummary", 0) > 0);

            // An "Action" value of "New" causes a redirect instead of form processing.
            string sAction = A.ReadQFString("Action");

            //****************************************************
            // TEMPORAL: REDIRECCIONAMIENTO PARA NUEVA ENTIDAD
            //****************************************************
            if (sAction != null && sAction.Equals("New"))
            {
                //Define the detail form query string  
                string urlQueryString = m_PageContext.Request.QueryString.ToString();
                // The whole incoming query string is passed on to the entity page unchanged, and
                // the true argument ends the response.
                m_PageContext.Response.Redirect(("../Admin/Entity.aspx?" + urlQueryString), true);
            }

            // The task id and work item id use the same fallback as idCase: the plain key when
            // positive, otherwise the hidden-prefixed one. The work item id is read as a long.
            m_idTask = (int)((A.ReadQFInt("idTask") > 0) ? A.ReadQFInt("idTask") : A.ReadQFInt(PrireNor.Defs.MagicFormDefs.pfxHidden + "idTask"));
            m_idWorkItem = (A.ReadQFLong("idWorkItem") > 0) ? A.ReadQFLong("idWorkItem") : A.ReadQFLong(PrireNor.Defs.MagicFormDefs.pfxHidden + "idWorkItem");
            // When no category parameter gives a class id, an existing case supplies its own
            // workflow class.
            idWFClass = GetCategoryParam();
            if (idWFClass < 1 && idCase > 0)
                idWFClass = m_oItem.GetWFClass(idCase);

            //Register the test case
            if (idCase != 0)
                CHelper.RegisterTest(idCase, A.ReadQFInt("BATest"));

            // More than one active version of the class aborts the request with an
            // ApplicationException. This happens before any new case is created, and the class id
            // is formatted into the message.
            if (m_oItem.GetNumberOfActiveVersions(idWFClass) > 1)
            {
                throw new ApplicationException(string.Format(CResources.GetResourceString("CMagicForm_TwoActiveVersions", "There are two or more active versions of the process. Process Id= {0}"), idWFClass));
            }

            // The case id under "CCID" and, when known, the radication number under "RDNB" are
            // stored in the operation cache with the sub-key "0".
            if (idCase > 0)
            { 
                CCacheManager.OperationCache.Add("CCID", "0", idCase);
                if (m_pInfo != null)
                {
                    CCacheManager.OperationCache.Add("RDNB", "0", m_pInfo.RadicationNumber);
                }
            }

            // Create the PostBackURL
            sPagUp = m_PageContext.Request.ServerVariables["SCRIPT_NAME"].ToString() + "?" + m_PageContext.Request.ServerVariables["QUERY_STRING"].ToString();

            //-------------------------
            // INICIO DE UN NUEVO CASO
            //-------------------------
            if (idCase == 0)
            {
                try
                {
                    // The render version is fixed locally to XML, so the XML case decides how a
                    // new case is opened.
                    PrireNor.Defs.Render.RenderVersion iVersion = PrireNor.Defs.Render.RenderVersion.XML;
                    switch (iVersion)
                    {
                        case PrireNor.Defs.Render.RenderVersion.XML:
                            // A new case is created with an empty value table for the resolved
                            // class. The browser then goes either to the waiting page, when
                            // asynchronous executions are being processed, or to the detail page
                            // in PostBack mode. The one-argument Redirect also ends the response.
                            idCase = NewCase(m_oUser, new System.Collections.Hashtable(), idWFClass);
                            //Register the test case
                            CHelper.RegisterTest(idCase, A.ReadQFInt("BATest"));
                            
                            //Validate if process was processed by using Asynch Executions
                            if (m_pInfo.ProcessingAsynchExecutions)
                                m_PageContext.Response.Redirect(sWaitingPage + "?idCase=" + idCase + "&idAsynchWorkitem=0");
                            else
                                m_PageContext.Response.Redirect("../ListaDetalle/Detalle.aspx?PostBack=1&idCase=" + idCase);
                            // The break leaves the switch, and m_bNewCase is set only if execution
                            // continues past it.
                            break;

                        case PrireNor.Defs.Render.RenderVersion.JQUERY:
                            // Only the class id is passed; the handler receives no case id.
                            m_PageContext.Response.Redirect("../Render/RenderHandler.aspx?h_action=NEWCASE&h_idwfclass=" + idWFClass);
                            break;
                    }
                }
                catch (WorkflowException ex)
                {
                    // A WorkflowException raised while starting the case is shown as its message
                    // in a table and the method stops.
                    H.W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
                    H.W("<tr><td>" + ex.Message.ToString() + "</td></tr>");
                    H.W("</table>");
                    H.W("<div id=\"floater1Div\" style=\"z-index:1\"></div>");
                    return;
                }
                // m_bNewCase suppresses the SaveEventsFromGrid save on a non-posted request.
                m_bNewCase = true;
            }

            // This opens the outer table that the final statement closes. Early returns after this
            // point leave it unclosed.
            H.W("<table width=\"90%\" border=\"0\" cellspacing=\"2\" cellpadding=\"2\">");

            // The hidden button name chooses the action in ProcessButton and is compared with
            // sBtnSave, sBtnJoinSearch, sBtnNext and sBtnSubmit further down.
            String sButton = A.ReadQFString(PrireNor.Defs.MagicFormDefs.pfxHidden + "Button");

            //-----------------------------------
            // SI EL FORMULARIO YA FUE ENVIADO...
            //-----------------------------------
            if (m_PageContext.Request.Form.Count > 0)
            {
                // The process info is loaded again in case the earlier lookup left it null.
                if (m_pInfo == null)
                {
                    m_pInfo = m_oItem.GetProcessInfo(m_oUser, idCase);
                }
                try
                {
                    //Check if there is not such workitem (the user has opened a Case in a different tab 
                    //and the workitem is not available anymore
                    if (m_pInfo.CurrentWorkItems.Count > 0 && m_idWorkItem > 0 && IsNull(m_pInfo.getWorkItemById(m_idWorkItem, false)))
                    {
                        m_idTask = 0;
                        m_bDisplaySummaryForm = true;
                        H.W("<tr><td><B>" + CResourceManager.RM.GetString("WorkitemNotAvailable") + "</B></td></tr>");
                    }

                    if (!m_bDisplaySummaryForm)
                    {
                        // With no current work items, a posted task id is reset to 0 and no button
                        // is processed. Otherwise the cache records the work item, task and user
                        // (-1 when there is no user) before ProcessButton runs with an empty
                        // hashtable.
                        if (m_pInfo.CurrentWorkItems.Count == 0 && m_idTask > 0)
                            m_idTask = 0;
                        else
                        {
                            this.updateCurrentWorkItemAndUserInCache(
                                m_idWorkItem,
                                m_idTask,
                                m_oUser != null ? m_oUser.idUser : -1);
                            ProcessButton(sButton, new Hashtable(), m_idTask);
                        }
                    }
                }
                catch (CEntityManagerException entityUniqueKeyException)
                {
                    //----------------------------------------------
                    // ENTIDAD NO AGREGADA EXISTIA UNA CON EL MISMO UK
                    //----------------------------------------------
                    if (entityUniqueKeyException.Message.StartsWith("Entity could not be added"))
                    {
                        // Only the unique-key failure, recognised by its message prefix, is shown
                        // inline in red. Every other CEntityManagerException is rethrown.
                        H.W("<font color=red>" + entityUniqueKeyException.Message.ToString() + "</font>");
                        if (m_pInfo == null)
                        {
                            m_pInfo = m_oItem.GetProcessInfo(m_oUser, idCase);
                        }
                    }
                    else
                        throw;
                }
                catch (ClosedWorkItemException)
                {
                    //------------------------------------------------
                    // ITEM DE TRABAJO CERRADO, ESTO ES UNA EXCEPCION
                    //------------------------------------------------
                    string url = "../ListaDetalle/Detalle.aspx?idCase=" + idCase.ToString();
                    // The resource string is expected to hold a format placeholder for the detail
                    // URL of this case. Processing ends after the message.
                    H.W("<font color=red>" + string.Format(CResourceManager.RM.GetString("ClosedWorkItemExceptionMessage"), url) + "</font>");
                    return;
                }

                // The reload happens only when no button was posted, so a button handler that
                // cleared m_pInfo is left as it is.
                if (m_pInfo == null && !A.HasValue(sButton))
                    m_pInfo = m_oItem.GetProcessInfo(m_oUser, idCase);

                if (_isJQuery)
                {
                    // When control is being returned to jQuery, no form is rendered, and the
                    // script at the end of the method takes over.
                    if (_returnControlToJQuery)
                    {
                        renderForm = false;
                    }
                }


                // IndexOf must be greater than 0, so a match at position 0 of the URL does not
                // count. The radication step also requires that no workflow-engine exception was
                // flagged and that the process is still Initiated. dRadicatedItem is skipped under
                // jQuery.
                if ((sPagUp.IndexOf("radicar") > 0) && (!bWFEException) && m_pInfo.ProcessState == EProcessState.Initiated)
                {
                    if (!_isJQuery)
                        dRadicatedItem();

                    renderForm = false;
                }
                else if (m_pInfo.ProcessState == EProcessState.Aborted ||
                         sButton == sBtnJoinSearch ||
                        sButton == sBtnSave ||
                        !m_bDisplayConfirmationForm && m_pInfo.CurrentWorkItems.Count > 0)
                {
                    idCase = m_pInfo.Id;
                    // The task id is carried over only if the original URL contained "&idTask="
                    // and the task is still positive.
                    string tarea = ((sPagUp.IndexOf("&idTask=") > 0) && m_idTask > 0) ? "&idTask=" + m_idTask : "";
                    // A posted WStep is adopted only when m_iWStep is still 0. For example,
                    // m_iWStep 0 and a posted 3 set m_iWStep to 3 and add "&WStep=3".
                    if (m_iWStep == 0 && A.ReadQFInt("WStep") > 0)
                    {
                        m_iWStep = A.ReadQFInt("WStep");
                        tarea += "&WStep=" + m_iWStep.ToString();
                    }
                    else
                    {
                        if (m_iWStep > 0)
                            tarea += "&WStep=" + m_iWStep.ToString();
                    }
                    // Save and join search always add PostBack=1. Next and Submit add it only when
                    // a validation message is pending. A save on case 42, task 7, step 2 gives
                    // "?idCase=42&idTask=7&WStep=2&PostBack=1".
                    if ((sButton == sBtnSave || (sButton == sBtnJoinSearch))
                        || ((sButton == sBtnNext ||sButton == sBtnSubmit) && !string.IsNullOrEmpty(m_sShowValidationExceptionMessage)))
                    {
                        if (!tarea.Contains("PostBack"))
                            tarea += "&PostBack=1";
                    }

                    // The rebuilt URL keeps only the script name, the case id and the parts
                    // collected in tarea, so any other original query parameters are dropped.
                    sPagUp = m_PageContext.Request.ServerVariables["SCRIPT_NAME"].ToString() + "?idCase=" + idCase.ToString() + tarea;
                }
                else
                {
                    // Confirmation screen: the case is still open, so pending activities are
                    // listed, except under jQuery.
                    if (!_isJQuery)
                        H.W("<tr><td class=\"header\">" + CResourceManager.RM.GetString("Confirmation") + "</td></tr>");
                    if (m_pInfo.CurrentWorkItems.Count > 0)
                    {
                        if (!_isJQuery)
                        {
                            H.W("<tr><td>");
                            H.W(CResourceManager.RM.GetString("PendingActivities") + "<BR>");
                            foreach (CWorkItem wi in m_pInfo.CurrentWorkItems)
                            {
                                String sDisplayName = wi.Task.DisplayName;

                                // The task display name is replaced by the catalogue's
                                // tskDisplayName metadata, with the original name as the fallback.
                                sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskDisplayName", wi.Task.Id, sDisplayName);

                                H.W("<B>" + sDisplayName + "</B>");

                                // Only the first assignee is shown, and it is cast to CUser to get
                                // its full name and user name.
                                if (wi.Assignees.Count > 0)
                                    H.W(" - " + ((PrireNor.Organization.CUser)wi.Assignees[0]).FullName + " (" + ((PrireNor.Organization.CUser)wi.Assignees[0]).UserName + ")");

                                H.W("<BR>");
                            }
                            H.W("</td></tr>");
                            // The resource format receives the script name and the case id to
                            // build the query link.
                            H.W("<tr><td>" + string.Format(CResourceManager.RM.GetString("ClickHereToQueryCase"), m_PageContext.Request.ServerVariables["SCRIPT_NAME"], idCase.ToString()));
                        }
                    }
                    else if (m_pInfo.ProcessState != EProcessState.CancelledByCompensation && m_pInfo.ProcessState != EProcessState.CancelledByException)
                    {
                        if (!_isJQuery)
                        {
                            String sTitle = "";

                            sTitle = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.APPLICATION, "appDisplayName", m_pInfo.ProcessDefinition.Category.Application.Id, m_pInfo.ProcessDefinition.Category.Application.DisplayName);
                            sTitle += " - ";
                            sTitle += ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);

                            sTitle = sTitle + " " + CResourceManager.RM.GetString("ClosedCase");
                            this.RenderLocation(sTitle, true);
                            H.W("<tr><td class=\"header\">");
                            H.W(sTitle);
                            H.W("</td></tr>");

                            // When the case has a parent, its radication number is shown. It is a
                            // link to the parent's detail page unless DisableParentCaseLink is
                            // true. The parent's process info is disposed after use.
                            if (m_pInfo.ParentProcessId > 0)
                            {
                                var parentProcess = m_oItem.GetProcessInfo(m_oUser, m_pInfo.ParentProcessId);
                                H.W("<tr><td>" + CResourceManager.RM.GetString("ParentProcess") + ":&nbsp;&nbsp;");
                                string loaclDisplayName = m_pInfo.getParentProcess().ProcessDefinition.DisplayName;
                                if (!CSettingsFactory.GetBoolean("DisableParentCaseLink", false))
                                    H.W("<a href=\"../ListaDetalle/Detalle.aspx?idCase=" + m_pInfo.ParentProcessId + "\">" + parentProcess.RadicationNumber + "</a>&nbsp;&nbsp;" + loaclDisplayName + "</td></tr>");
                                else
                                    H.W(parentProcess.RadicationNumber + "&nbsp;&nbsp;" + loaclDisplayName + "</td></tr>");
                                H.W("</td></tr>");
                                parentProcess.Dispose();
                            }
                        }

                        // A definition with no summary form (Guid.Empty) shows only a success
                        // balloon and renders nothing more. Otherwise the summary form is rendered
                        // without buttons.
                        if (m_pInfo.ProcessDefinition.SummaryForm == Guid.Empty)
                        {
                            if (!_isJQuery)
                            {
                                m_PageContext.Ballon(CResourceManager.RM.GetString("ProcessingSuccesfully"),
                                    "",
                                    "merlin1.gif",
                                    2);
                            }
                            renderForm = false;
                        }
                        else
                        {
                            showButtons = false;
                        }
                        // This closes the cell opened by the closing-title header.
                        H.W("</td></tr>");
                    }
                }
            }
            else
            {
                /// TRATAMIENTO ESPECIAL PARA GUARDAR UN EVENTO DEL GRID DESDE UN MAGICFORM
                String tempValue = Prirenor.Settings.CSettingsFactory.Settings["SaveEventsFromGrid"];
                //-------------------------------------------
                // TEMPORAL: LINEA DE CODIGO PARA WF 2007
                //-------------------------------------------
                if (tempValue == "1" && m_oItem != null && !m_bNewCase)
                    bIsSave = true;
            }


            // The method relies on m_pInfo from here on, so it is loaded if it is still missing.
            if (m_pInfo == null)
                m_pInfo = m_oItem.GetProcessInfo(m_oUser, idCase);

            // Cancelled cases show a header with the application name, the localized class name
            // and the cancellation reason, and rendering is turned off.
            if (m_pInfo.ProcessState == EProcessState.CancelledByCompensation ||
                m_pInfo.ProcessState == EProcessState.CancelledByException)
            {
                if (!_isJQuery)
                {
                    String sTitle = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);
                    H.W("<tr><td class=\"header\">");
                    H.W(m_pInfo.ProcessDefinition.Category.Application.DisplayName + " - ");
                    H.W(sTitle);
                    // The resource key follows the state: CancelledByCompensationCase or
                    // CancelledByExceptionCase.
                    H.W(" " + CResourceManager.RM.GetString(m_pInfo.ProcessState == EProcessState.CancelledByCompensation ? "CancelledByCompensationCase" : "CancelledByExceptionCase"));
                    H.W("</td></tr>");
                    if (m_pInfo.ParentProcessId > 0)
                    {
                        // This is the same parent-case line as for closed cases, but it uses the
                        // catalogue's localized class name of the parent.
                        var parentProcess = m_oItem.GetProcessInfo(m_oUser, m_pInfo.ParentProcessId);
                        sTitle = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", parentProcess.ProcessDefinition.ProcDefClassId, parentProcess.ProcessDefinition.DisplayName);
                        H.W("<tr><td>" + CResourceManager.RM.GetString("ParentProcess") + ":&nbsp;&nbsp;");
                        if (!CSettingsFactory.GetBoolean("DisableParentCaseLink", false))
                            H.W("<a href=\"../ListaDetalle/Detalle.aspx?idCase=" + m_pInfo.ParentProcessId + "\">" + parentProcess.RadicationNumber + "</a>&nbsp;&nbsp;" + sTitle + "</td></tr>");
                        else
                            H.W(parentProcess.RadicationNumber + "&nbsp;&nbsp;" + sTitle + "</td></tr>");
                        H.W("</td></tr>");
                        parentProcess.Dispose();
                    }


                }
                renderForm = false;
            }

            // Si el formulario NO ha sido enviado.
            if (A.ReadQFInt("PostBack") == 0)
            {
                //We need to always get the case entities.
                //---------------------------------
                // PROCESAMIENTO DE UN CASO NUEVO
                //---------------------------------

                if (m_pInfo == null || (m_pInfo != null && m_pInfo.ProcessState != EProcessState.Completed))
                {
                    // Before redirecting, any scope changes held by the chosen work item are
                    // rolled back.
                    if (idCase > 0)
                    {
                        //---- ISSUE: Prirenor 7.2 - HAS MANY ASSOCIATION DOESN'T UPDATE THE 
                        //---- GRID CORRECTLY WHEN THIS IS FILLED FROM A SEARCH LIST
                        int iCP = 0;
                        // The chosen work item and iCP are passed to SelectCurrentWorkitem only
                        // when no explicit choice fits.
                        CWorkItem wi = null;
                        // An explicit work item or task is honoured only when no button was
                        // posted, and a work item id takes priority over a task id.
                        if (m_idWorkItem != 0 && sButton.Equals(""))
                        {
                            wi = m_pInfo.getWorkItemById(m_idWorkItem);
                        }
                        else if (m_idTask != 0 && sButton.Equals(""))
                        {
                            wi = m_pInfo.getWorkItem(m_idTask);
                        }

                        // EL WORKITEM SELECCIONADO NO CORRESPONDE
                        // CON EL CONCEPTO DE TRABAJO ACTIVIDAD E INFORME
                        if (wi != null && (wi.Task.TaskType != ETaskType.UserInteraction))
                        {
                            // Only UserInteraction tasks are used here, so other task types fall
                            // back to SelectCurrentWorkitem.
                            wi = null;
                        }

                        if (wi == null)
                        {
                            // Seleccionar el work item actual
                            wi = SelectCurrentWorkitem(ref iCP);
                        }

                        if (wi != null)
                        {
                            // RollBackAll discards pending scope changes on the work item, so the
                            // detail page starts from stored data.
                            wi.Scope.RollBackAll();
                        }
                    }

                    //Getting the querystring with two different way, because the "next action" need to remove from the querystring to give support to the next task with the "next action" 
                    //Some forms need access to query string parameter to support the summary form
                    string l_sQueryString = string.Empty;

                    // After Next on a task that was reset to 0, idTask is removed from the
                    // forwarded query string, compared case-insensitively. For example,
                    // "idCase=5&idTask=9&WStep=1" becomes "idCase=5&WStep=1". Values are rejoined
                    // without re-encoding.
                    if (sButton == sBtnNext && m_idTask == 0 && !IsNull(m_PageContext.Request.QueryString["idTask"]))
                    {
                        int idx = 0;
                        foreach (string key in m_PageContext.Request.QueryString.Keys)
                        {
                            //To avoid task parameter
                            if (!string.Equals(key, "idtask", StringComparison.OrdinalIgnoreCase))
                            {
                                if (idx > 0)
                                {
                                    l_sQueryString += "&";
                                }
                                l_sQueryString += key + "=" + m_PageContext.Request.QueryString.Get(key);
                                idx++;
                            }
                        }
                    }
                    else
                    {
                        l_sQueryString = m_PageContext.Request.QueryString.ToString();
                    }

                    //Preparing in case there are filters in the request
                    string requestFormString = string.Empty;
                    // Posted fields whose trimmed, lower-cased name starts with "h_filter" are
                    // appended URL-encoded. For example, h_filterName with the value "a b" adds
                    // "&h_filterName=a+b".
                    var lstRequestform = new List<string>(m_PageContext.Request.Form.AllKeys);
                    lstRequestform.ForEach(k =>
                    {
                        if (k.Trim().ToLower().StartsWith("h_filter"))
                        {
                            requestFormString += string.Format("&{0}={1}", k, HttpUtility.UrlEncode(m_PageContext.Request.Form[k]));
                        }
                    });

                    
                    //Redirect to the desktop page.
                    m_PageContext.Response.Redirect("../ListaDetalle/Detalle.aspx?PostBack=1&" + l_sQueryString + requestFormString);
                }
            }

            // Summary mode: buttons are hidden and the default form is forced. The scope is loaded
            // only when scopes are enabled, and the case summary dataset is fetched for the posted
            // WStep.
            if (bIsSummary)
            {
                showButtons = false;
                bDefaultForm = true;
                if (GetScopeEnabled())
                    m_Scope = this.getScope();

                if (idCase > 0)
                    dsCase = m_oItem.GetCaseSummary(m_oUser, "", idCase.ToString(), m_idTask, bDefaultForm, A.ReadQFInt("WStep"));
                else
                    throw new ApplicationException("Error in Process Form: idCase is null");

                if (dsCase == null)
                {
                    // With no summary data, only plain text is written and the method returns
                    // before the outer table is closed.
                    m_PageContext.Response.Write("No information available");
                    return;
                }

                // The order is fixed: header, form body without buttons, button area and the case
                // footer.
                Header();
                RenderForm(false);
                Buttons(bDefaultForm);
                FooterCase(true);

            }
            else
            {

                //----------------------------------------
                // RENDERIZACION DE UNA TAREA EN LA FORMA
                //----------------------------------------
                if (renderForm)
                {
                    // When m_pInfo is still null here, it is loaded again. A single current work
                    // item becomes the target when Next or no button was posted.
                    if (m_pInfo == null)
                    {
                        m_pInfo = m_oItem.GetProcessInfo(m_oUser, idCase);

                        if ((sButton == sBtnNext || sButton.Equals("")) && m_pInfo.CurrentWorkItems.Count == 1)
                        {
                            m_idWorkItem = ((CWorkItem)m_pInfo.CurrentWorkItems[0]).Id;
                        }
                    }
                    H.W("<tr><td class=\"header\">");
                    // PreProcessRenderingTask can change both flags by reference, which is why
                    // renderForm is tested again below.
                    PreProcessRenderingTask(ref renderForm, ref bDefaultForm);

                    //Save events from grid
                    if (bIsSave)
                        m_oItem.SaveCase(m_oUser, new Hashtable(), idCase, m_idWorkItem);

                    // The delegated-case label appears for a completed or initiated process that
                    // has current work items, when the user is not an assignee but is a delegate
                    // of one.
                    if (m_pInfo.ProcessState == EProcessState.Completed || m_pInfo.ProcessState == EProcessState.Initiated)
                    {
                        if (m_pInfo.CurrentWorkItems.Count > 0 && (!isAssignee(m_oUser.idUser) && isDelegateOfCurrentAssignee(usersWhoDelegateToUser)))
                        {
                            if (!_isJQuery)
                            {
                                H.W("<B>");
                                H.W(CResourceManager.RM.GetString("DelegatedCase"));
                                H.W("</B>");
                            }
                        }
                    }
                }

                if (renderForm)
                {
                    if (bIsSummary)
                    {
                        showButtons = false;
                        bDefaultForm = true;

                        if (idCase > 0)
                            dsCase = m_oItem.GetCaseSummary(m_oUser, "", idCase.ToString(), m_idTask, bDefaultForm, A.ReadQFInt("WStep"));
                        else
                            throw new ApplicationException("Error in Process Form: idCase is null");

                        if (dsCase == null)
                        {
                            m_PageContext.Response.Write("No information available");
                            return;
                        }
                    }
                    else if (m_bPrinterFriendly && A.ReadQFInt("bEntity", 0) == 1)
                    {
                        // The form id of 0 builds an empty dataset holding only a "PD" table.
                        // Otherwise the form info is combined with the entity's data table,
                        // renamed "CASE".
                        var formId = A.ReadQFInt("idForm", 0, "h_idForm");

                        if (formId == 0)
                        {
                            dsCase = new DataSet();
                            dsCase.Tables.Add("PD");
                        }
                        else
                        {
                            dsCase = m_oItem.GetFormInfo(formId, null);
                            // FillSchema is set before GetDataTable so that the table is built
                            // with the entity's schema.
                            oEntity.FillSchema = true;
                            DataTable entityTable = oEntity.GetDataTable();
                            entityTable.TableName = "CASE";
                            dsCase.Tables.Add(entityTable);
                        }
                    }
                    else
                    {
                        if (idCase > 0)
                        {
                            // A WStep of -1 loads step 0; any other value loads the posted WStep.
                            if (m_iWStep == -1)
                                dsCase = m_oItem.GetCase(m_oUser, "", idCase.ToString(), m_idTask, bDefaultForm, 0);
                            else
                                dsCase = m_oItem.GetCase(m_oUser, "", idCase.ToString(), m_idTask, bDefaultForm, A.ReadQFInt("WStep"));
                        }
                        else
                            throw new ApplicationException("Error in Process Form: idCase is null");
                    }

                    // Default forms and cases that are not open are rendered without action
                    // buttons.
                    if (bDefaultForm || !CaseOpen)
                    {
                        showButtons = false;
                    }

                    // The render order matters: header, form body, buttons, validation script for
                    // editable cases, user script and the footer.
                    Header();

                    RenderForm(showButtons);
                    Buttons(bDefaultForm);
                    if (CaseEditable) VerifyForm();
                    UserScript();
                    FooterCase(renderForm);
                }

                // The | binds tighter than &&, so the test reads as (task set or form rendered)
                // and printer-friendly. The extra cell close is therefore written only in
                // printer-friendly mode.
                if (m_idTask != 0 | renderForm && m_bPrinterFriendly)
                {
                    H.W("</td></tr>");
                }

            }

            // Under jQuery, a script calls BAReturnControlToJquery with the case id so the client
            // page takes over.
            if (_returnControlToJQuery)
            {
                H.W("\r");
                H.W("\r");
                H.W("<script language=\"JavaScript\">\r");
                H.W("\r");
                H.W("\r");
                H.W("BAReturnControlToJquery(" + idCase + ");");
                H.W("</script>\r");
            }

            // This closes the outer table opened before the posted-form handling. Paths that
            // returned earlier never reach it.
            H.W("</table>");
        }

        //---------------------------------------------------
        // SE LLAMA ESTE METODO DONDE "METAS" EL WORKITEM AL
        // SCOPE
        // PE. ESTO ACTUALIZA LOS DATOS DE LA ENTIDAD
        //---------------------------------------------------
        protected virtual void RefreshScopeData()
        {

            // The work item id is passed to XPathLog first. setDataFromForm stays true only while
            // the posted fields are applied, so changes made during that call are marked as coming
            // from the form.
            XPathLog.startWorkItem(m_idWorkItem);

            XPathLog.setDataFromForm(true);
            RefreshScopeData(false, null);
            XPathLog.setDataFromForm(false);

        }

        /// <summary>
        /// path must yield an xpath with at least two dot-separated segments. The last segment is
        /// dropped and the remaining relation removed. For "a.b.c", relation "a.b" is removed, then
        /// entity "b" is re-added under "a" once for each comma-separated id.
        /// </summary>
        private void SetRelationsUsingScopes(string path, string values)
        {
            string xpath = BAUtil.BuildXPath(path);
            xpath = xpath.Substring(0, xpath.LastIndexOf("."));
            m_Scope.removeRelation(xpath, true);
            string entityName = "";

            if (xpath.IndexOf(".") > -1)
            {
                entityName = xpath.Substring(xpath.LastIndexOf(".") + 1);
                xpath = xpath.Substring(0, xpath.LastIndexOf("."));
            }
            else
            {
                entityName = xpath;
                xpath = "";
            }

            if (values != null && values.Length > 0)
            {
                // For example, values "3,5" add two relations. A non-numeric id makes
                // Convert.ToInt32 throw FormatException, and an empty or null list leaves the
                // relation removed.
                string[] vids = values.Split(',');

                for (int i = 0; i < vids.Length; i++)
                {
                    if (xpath.Length > 0)
                    {
                        BaseEntity entity = (BaseEntity)((BaseEntity)m_Scope.getXPath(xpath)).addRelation(entityName, System.Convert.ToInt32(vids[i]));
                    }
                    else
                    {
                        BaseEntity entity = (BaseEntity)m_Scope.addRelation(entityName, System.Convert.ToInt32(vids[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Only the part of the key before the first "__" is used. For example, "Customer__3"
        /// checks the hidden field mf_Asscn_Customer for the value "1".
        /// </summary>
        private bool ProcessAssociation(string sKey)
        {
            sKey = CString.Split(sKey, "__")[0];
            var nValues = m_PageContext.Request.Form;
            return (A.CleanString(nValues[PrireNor.Defs.MagicFormDefs.pfxHidden + "mf_Asscn_" + sKey]) == "1");
        }

        /// <summary>
        /// This uses the same hidden field as ProcessAssociation, but any non-empty value marks the
        /// key as an association, even when it is not "1".
        /// </summary>
        private bool IsAssociation(string sKey)
        {
            sKey = CString.Split(sKey, "__")[0];
            var nValues = m_PageContext.Request.Form;
            return (A.CleanString(nValues[PrireNor.Defs.MagicFormDefs.pfxHidden + "mf_Asscn_" + sKey]) != string.Empty);
        }

        /// <summary>
        /// Returning false stops the field loop in RefreshScopeData, and true moves on to the next
        /// field. The prefix checks run in order, so the first match decides how a field is
        /// handled.
        /// </summary>
        protected virtual bool ProcessInputField(
            bool bButtonJoinSearchDialog,
            bool bIsScopeEnabled,
            string sJoinSearchPath,
            string sAllKey,
            string sKeyPref,
            string sKey,
            string sValue,
            bool bNewAssociation)
        {

            // DESTRUCCIONES ESPECIALES.
            if (sAllKey == "h_isDefaultForm" && sValue == "1")
            {
                // A posted default-form flag of "1" ends field processing, so no later fields are
                // applied.
                return false;
            }

            // PARAMETROS BASE DEL FORMULARIO. (IGNORAR)
            if (sKeyPref == PrireNor.Defs.MagicFormDefs.pfxHidden || sAllKey == "__VIEWSTATE")
            {
                return true;
            }

            //-------------------
            // LISTAS DE BUSQUEDA
            //-------------------
            if (sKeyPref == PrireNor.Defs.MagicFormDefs.pfxSearchList)
            {

                // The two leading prefix characters are dropped from the key, and the relation
                // path is set through either the entity manager or the scope.
                if (!GetScopeEnabled())
                    SetEntityRelations(sXpathPrefix + sAllKey.Substring(2), sValue);
                else
                    SetRelationsUsingScopes(sXpathPrefix + sAllKey.Substring(2), sValue);

                return true;
            }
            //-------------------
            // CAMPOS DE ENTIDAD
            //-------------------
            if (sKeyPref == PrireNor.Defs.MagicFormDefs.pfxEntity)
            {
                AddEntityItem(sAllKey, sValue);
                return true;
            }
            //-------------
            // CAMPOS DE PF
            //-------------
            if (sKeyPref == PrireNor.Defs.MagicFormDefs.pfxFact)
            {
                AddFactItem(sKey, sValue);
                return true;
            }
            // COMPOSICION
            if (sKeyPref == "C_" && IsAssociation(sKey))
            {
                if (ProcessAssociation(sKey))
                {
                    cleanAssociation(sKey, sValue);
                }
                return true;
            }
            //ASOCIACION
            if (sKeyPref == "A_" && IsAssociation(sKey))
            {
                if (ProcessAssociation(sKey))
                {
                    // bNewAssociation marks the first field of a new grid id, so the association
                    // step knows when a new grid group begins.
                    this.DoAssociation(sKey, sValue, bNewAssociation);
                }
                return true;
            }
            //--------------------
            // DECISIONES POR BIT
            //--------------------
            string sXPath = BAUtil.BuildXPath(sXpathPrefix + sAllKey);

            // During a join-search dialog, fields under the join-search path are left untouched.
            // All other fields are converted by attribute type and applied.
            if (!bButtonJoinSearchDialog || (bButtonJoinSearchDialog && !sXPath.StartsWith(BAUtil.BuildXPath(sXpathPrefix + sJoinSearchPath))))
            {
                var iType = GetAttType(sXpathMetadataPrefix + sAllKey);
                object oValue = FormatValue(sValue, iType);

                // Non-null dates are converted from client to server time only when hour, minute
                // and second are all non-zero. For example, 10:30:15 is converted, but 10:30:00
                // and midnight are not.
                if (iType == Prirenor.DA.Defs.EDataType.DateTime && oValue != System.DBNull.Value)
                {
                    if (Convert.ToDateTime(oValue).Hour != 0 &&
                        Convert.ToDateTime(oValue).Minute != 0 &&
                        Convert.ToDateTime(oValue).Second != 0)
                        oValue = m_PageContext.oBLGlobalization.ClientDateToServerDate(Convert.ToDateTime(oValue));
                }

                if (bIsScopeEnabled)
                {
                    // A null scope value is compared as DBNull. When the stored value is an entity
                    // and the posted value an int, the entity id is compared instead, so an
                    // unchanged selection does not trigger setXPath.
                    object real = m_Scope.getXPath(sXPath);
                    real = IsNull(real) ? System.DBNull.Value : real;
                    XPathLog.stopLog(false);

                    if (real is BaseEntity && oValue is int)
                    {
                        real = ((BaseEntity)real).getId();
                    }

                    if ((oValue != null && !oValue.Equals(real)) || (real != null && !real.Equals(oValue)))
                    {
                        XPathLog.stopLog(false);
                        m_Scope.setXPath(sXPath, oValue); 
                    }
                }
                else
                {
                    // The != compares the two values as objects, and SetEMValueXPath is skipped
                    // only when both refer to the same instance.
                    object sEMValue = GetEMValueXPath(sXPath);
                    if (oValue != sEMValue)
                        SetEMValueXPath(sXPath, oValue);
                }
            }
            return true;
        }

        protected virtual void RefreshScopeData(
            bool bButtonJoinSearchDialog,
            string sJoinSearchPath)
        {

            // Este metodo se ejecuta cuando se realizan los post back
            // sobre la forma y se deben actualizar los datos contra
            // lo que se cargo en las formas antes del ejecutar el
            // evento de submit

            NameValueCollection formValues = m_PageContext.Request.Form;
            // The scope is checkpointed before any field is applied and committed after the loop,
            // including when the loop ends early through break.
            bool bIsScopeEnabled = GetScopeEnabled();
            // VALIDING FOR SAME IDGRID
            bool bNewAssociation = false;

            string currentIdGrid = null;

            if (bIsScopeEnabled)
            {
                this.getScope().checkPoint();
            }

            for (int i = 0; i < formValues.Count; i++)
            {
                string sAllKey = A.CleanString(formValues.GetKey(i));
                // Keys shorter than two characters get an empty prefix and are used whole as sKey.
                string sKeyPref = sAllKey.Length >= 2 ? sAllKey.Substring(0, 2) : "";
                string sKey = sAllKey.Length >= 2 ? sAllKey.Substring(2, sAllKey.Length - 2) : sAllKey;
                string sValue = A.CleanString(formValues[i]);

                if (sKeyPref == "A_")
                {
                    // The grid id is the text before the first ':' of an "A_" value. For example,
                    // the values "7:12", "7:13" and "9:4" give true, false and true, and the flag
                    // keeps its last value for the fields that follow.
                    string idGrid = sValue.Split(new char[] { ':' })[0];
                    bNewAssociation = idGrid != currentIdGrid;

                    if (bNewAssociation)
                    {
                        currentIdGrid = idGrid;
                    }
                }

                // Because && binds tighter than ||, only btnReturn and btnSave are skipped. Other
                // keys starting with "btn" still go through ProcessInputField.
                if (!sAllKey.StartsWith("btn") || string.Compare(sAllKey, "btnReturn") != 0 && string.Compare(sAllKey, "btnSave") != 0)
                {
                    if (!ProcessInputField(bButtonJoinSearchDialog, bIsScopeEnabled,
                        sJoinSearchPath, sAllKey, sKeyPref, sKey, sValue, bNewAssociation))
                    {
                        break;
                    }

                    //Recording the Entity Manager values to prevent concurrency
                    if (!bIsScopeEnabled && sKeyPref == "h_" && sKey.StartsWith(PrireNor.Defs.MagicFormDefs.pfxOriginalValue))
                    {
                        // Without scopes, hidden original-value fields are added to c under their
                        // full key.
                        c.Add(sAllKey, sValue);
                    }
                }
            }

            if (bIsScopeEnabled)
            {
                this.getScope().commitData();
            }
        }

        /// <summary>
        /// The RenderEx "Colspan" entry overrides the default. A result of 0 yields an empty
        /// attribute, and 3 yields " colspan=3". A non-numeric entry makes Convert.ToInt32 throw.
        /// </summary>
        private string GetRenderColspan(
            PrireNor.Defs.SPropertyForm sPF,
            int defaultValue)
        {
            int iColspan =
                sPF.RenderEx.ContainsKey("Colspan") ?
                System.Convert.ToInt32(sPF.RenderEx["Colspan"]) : defaultValue;

            if (iColspan == 0) return "";
            return " colspan=" + iColspan;
        }
        #endregion
    }
}
