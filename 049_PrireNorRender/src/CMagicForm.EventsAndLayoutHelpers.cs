/*
 * Decides what appears above a case form and handles posted form buttons for CMagicForm.
 * PreProcessRenderingTask picks one of three paths (default form, open case, closed case), selects
 * the current work item, and sets m_idTask, m_idWorkItem and m_Scope; later rendering reads these
 * fields. ProcessButton sends a posted button to a save, back, undo or process call on m_oItem,
 * then runs the posted rule and then the posted interface, and finally chooses the next work item.
 * The layout helpers walk the render DataTable by idRender to compare column counts across line
 * breaks, evaluate visibility rules and detect the last visible render on a row.
 */
#region

using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Threading;

using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager;
using PrireNor.Log.Extended;
using PrireNor.PAL;
using PrireNor.Render.ExceptionManagement;
using PrireNor.Render.Util;
using PrireNor.WFES;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.WFES.Interfaces;
using Prirenor.BusinessEntities.Forms;

using UtilCommon = Prirenor.UtilCommon.UtilCommons;

#endregion

namespace PrireNor.Render
{
	#region CMagicForm methods

	public partial class CMagicForm : IMagicForm, IDisposable
	{
		#region events

		/// <summary>
		/// Both ref flags are outputs. bDefaultForm becomes true on the single-or-no-access path.
		/// bDisplayForm becomes false when a task has just been finished, and displayTasksSummary
		/// may also change it. The method returns early whenever the task summary is shown.
		/// </summary>
		protected virtual void PreProcessRenderingTask(ref bool bDisplayForm, ref bool bDefaultForm)
		{
			if (bDefaultForm)
			{
				if (!_isJQuery)
				{
					// On the default-form path the heading (application name, then process name)
					// is produced only outside jQuery mode.
					var oApp = m_pInfo.ProcessDefinition.Category.Application;
                    var strAppDisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.APPLICATION, "appDisplayName", oApp.Id, oApp.DisplayName);
                    var strProcDisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);
                    H.W(strAppDisplayName + " - " + strProcDisplayName);
					H.W("");
					m_PageContext.Ballon(CResourceManager.RM.GetString("CaseInformation"), "", "merlin1.gif", 1);
				}
			}
			else
			{
				if (this.CaseOpen)
				{
					PrireNor.WFES.CWorkflowManager oWorkflowManager = PrireNor.WFES.CWorkflowManager.WfManager;
					// m_aUserWorkItem is loaded before the work item is chosen because the
					// read-only branch below tests its Count.
					m_aUserWorkItem = m_oItem.GetUserWorkItemList(m_oUser, m_pInfo);

					int idTask = 0;
					CWorkItem oWorkItem = null;
					// SelectCurrentWorkitem writes a count into idTask; ProcessButton names the
					// same ref numWorkItems. The tests below compare it with 0 and 1, not with a
					// task id.
					oWorkItem = SelectCurrentWorkitem(ref idTask);

                    // The summary check runs when the app setting ShowSummaryAfterTask is exactly
                    // "1" or when m_bDisplaySummaryForm is already set.
                    bool bDoDisplaySummaryForm = ConfigurationManager.AppSettings["ShowSummaryAfterTask"] == "1" || m_bDisplaySummaryForm;
                    if (bDoDisplaySummaryForm)
                    {
                        String sButton = A.ReadQFString(MagicFormDefs.pfxHidden + "Button");
                        // If only the app setting is on, the summary is shown only when the hidden
                        // Button value equals sBtnNext.
                        if (m_bDisplaySummaryForm || (ConfigurationManager.AppSettings["ShowSummaryAfterTask"] == "1" && sButton == sBtnNext))
                        {
                            // The summary replaces the form only when the chosen work item has
                            // more than one assignee. Activation and scope loading below are then
                            // skipped.
                            if(m_idTask > 0 || (idTask ==1 && m_idTask == 0))
                            {
                                //Display the summary
                                if (oWorkItem != null && oWorkItem.Assignees.Count > 1)
                                {
                                    displayTasksSummary(ref bDisplayForm);
                                    return;
                                }
                            }
                        }
                    }

					// Activation needs either a task that is already chosen, or exactly one
					// candidate work item with none chosen. Example: m_idTask = 0 and idTask = 1
					// gives true.
					if(m_idTask > 0 || (idTask ==1 && m_idTask == 0))
					{
						// Activation is skipped when A.ReadQFInt("isSummary", 0) returns more than
						// 0.
						if (!((A.ReadQFInt("isSummary", 0) > 0) ? true : false))
						{
							oWorkflowManager.activateWorkItemById(m_oUser.Credential, idCase, oWorkItem.Id);
						}

                        if (GetScopeEnabled())
                        {
                            // With no selected work item but a known m_idTask, the scope is taken
                            // from m_pInfo.getWorkItem(m_idTask). Otherwise it comes from the
                            // selected work item.
                            if (oWorkItem == null && m_idTask > 0)
                            {
                                m_Scope = m_pInfo.getWorkItem(m_idTask).Scope;
                            }
                            else
                            {
                                m_Scope = oWorkItem.Scope;
                            }
                        }
					}

					// && binds tighter than ||, so this reads as (idTask == 0 && m_idTask == 0) ||
					// the case is Suspended. A suspended case always takes this branch, whatever
					// the counts are.
					if(idTask == 0 && m_idTask == 0 || m_pInfo.ProcessState == EProcessState.Suspended)
					{
						//Single or no access
						bDefaultForm = true;
						int nIdTask = A.ReadQFInt(MagicFormDefs.pfxHidden + "idTask");
						// A task was just finished when there is no confirmation form, the request
						// posted form fields, and the hidden idTask is positive. In that case the
						// form is suppressed and a completion message is built instead.
						if (!DisplayConfirmationForm && m_PageContext.Request.Form.Count > 0 && nIdTask > 0)
						{
							bDisplayForm = false;
							if (!_isJQuery)
							{
								CTask oTask = m_oItem.GetTaskInfo(nIdTask);
                                var strProcDisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);
                                var strTaskDisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskDisplayName", oTask.Id, oTask.DisplayName);

								// The resource format receives the process display name as {0} and
								// the task display name as {1}.
								String messageText = string.Format(CResourceManager.RM.GetString("ActivityFinalizedSuccessfully"), strProcDisplayName,
                                   strTaskDisplayName);

								RenderLocation(messageText, true);
								H.W(messageText);
								H.W("");
								H.W("");
								// The pending-items link is omitted only when ShowGoToPendingsLink
								// is exactly "0". A missing setting reads as null, which is not
								// "0", so the link is shown.
								if (System.Configuration.ConfigurationManager.AppSettings["ShowGoToPendingsLink"] != "0")
								{
									H.W(CResourceManager.RM.GetString("NoMoreWorkItems"));
									H.W("");
									H.W("<tr><td>" + string.Format(CResourceManager.RM.GetString("GoToPendings"), "javascript:changeToWidget('inbox')"));
									H.W("");
								}
								FooterCase(bDisplayForm);
								H.W("");

							}
						}
						else if (m_aUserWorkItem.Count == 0 || m_pInfo.ProcessState == EProcessState.Suspended)
						{
							// Read only access
							if (!_isJQuery)
							{

                                // A suspended case gets the SuspendedCase prefix before the
                                // ReadOnlyAccess text.
                                if (m_pInfo.ProcessState == EProcessState.Suspended)
								{
									H.W(CResourceManager.RM.GetString("SuspendedCase") + " - ");
								}

								H.W(CResourceManager.RM.GetString("ReadOnlyAccess"));
								// The application name comes from the first current work item
								// only, and only when at least one exists.
								if (m_pInfo.CurrentWorkItems.Count > 0)
								{
									CWorkItem oCurrentWorkItem = (CWorkItem)m_pInfo.CurrentWorkItems[0];
									string strDisplay = oCurrentWorkItem.Process.ProcessDefinition.Category.Application.DisplayName;
                                    strDisplay = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.APPLICATION, "appDisplayName", oCurrentWorkItem.Process.ProcessDefinition.Category.Application.Id, strDisplay);
									H.W(strDisplay + " - ");
								}
							}
							// On both the read-only and the multiple-access paths, the scope is
							// the whole case scope rather than a work item scope.
							if (GetScopeEnabled())
							{
								m_Scope = m_pInfo.caseScope;
							}

							if (!_isJQuery)
							{
                                var strProcDisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);
                                H.W(strProcDisplayName);
								H.W("");
								// The list of users with access is produced only when the case is
								// editable.
								if (this.CaseEditable)
								{
									UsersWithAccess();
								}
							}
						}
						else
						{
							// multiple access
							if (!_isJQuery)
							{
                                var strProcDisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);
                                RenderLocation(strProcDisplayName, true);
                                H.W(strProcDisplayName);
							}
							if (GetScopeEnabled())
							{
								m_Scope = m_pInfo.caseScope;
							}
						}
						H.W("");
						// The CaseInformation balloon is skipped for non-editable cases and
						// printer-friendly output.
						if (this.CaseEditable && !m_bPrinterFriendly)
						{
							m_PageContext.Ballon(CResourceManager.RM.GetString("CaseInformation"), "", "merlin1.gif", 1);
						}
					}
                    else if (idTask == 1 && m_idTask == 0)
                    {
						// When there is no confirmation form and the query string carries idTask,
						// m_sReturnURL is set to the reprocess prefix followed by sPagUp.
						if (!m_bDisplayConfirmationForm && !IsNull(m_PageContext.Request.QueryString["idTask"]))
                        {
							// Call from change resource select a user
							m_sReturnURL = "BAReprocessReturnURL_" + sPagUp; 
						}
						//Single access & no task selected
						m_idTask = oWorkItem.Task.Id;
						// With exactly one work item and none chosen, its task and work item ids
						// are adopted so the rest of the rendering targets it.
						m_idWorkItem = oWorkItem.Id;
                        sDescription = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskDescription", oWorkItem.Task.Id, oWorkItem.Task.Description);
                        sHelpText = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskHelpText", oWorkItem.Task.Id, oWorkItem.Task.HelpText);

                        var oApp = oWorkItem.Process.ProcessDefinition.Category.Application;
                        var strAppDisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.APPLICATION, "appDisplayName", oApp.Id, oApp.DisplayName);
                        var strProcDisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);
                        var strTaskDisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskDisplayName", oWorkItem.Task.Id, oWorkItem.Task.DisplayName);

                        // The location joins three names with " - ". For example, application
                        // "Sales", process "Orders" and task "Approve" give "Sales - Orders -
                        // Approve".
                        var location = strAppDisplayName + " - " + strProcDisplayName + " - " + strTaskDisplayName + @"";
										 
						
						// Help text is rendered only when it is non-empty, and before the
						// location.
						if (sHelpText.Length > 0)
						{						
							H.RenderFormHelpText(sHelpText);															
						}
						
						RenderLocation(location , true);
						
						H.W("");
						if (!UtilCommon.IsEmpty(sDescription))
						{
							H.W(sDescription);
							H.W("");
						}
					}
                    else
                    {
						// This branch covers several candidate work items with none chosen: the
						// task summary is shown and processing stops.
						displayTasksSummary(ref bDisplayForm);
						return;
					}
				}
				else
				{
					// For a closed case the resource key follows ProcessState. Any state not
					// listed falls through to "ClosedCase".
					string process_state;
					switch (m_pInfo.ProcessState)
					{
						case EProcessState.Aborted:
							process_state = "AbortedCase"; break;
						case EProcessState.CancelledByCompensation:
							process_state = "CancelledByCompensationCase"; break;
						case EProcessState.CancelledByException:
							process_state = "CancelledByExceptionCase"; break;
						default:
							process_state = "ClosedCase"; break;
					}
								   
                    String sLocation = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.APPLICATION, "appDisplayName", m_pInfo.ProcessDefinition.Category.Application.Id, m_pInfo.ProcessDefinition.Category.Application.DisplayName) + " - ";
                    sLocation += Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);
					// The localized state text is appended after a space, giving "App - Process
					// <state text>".
					sLocation = sLocation + " " + CResourceManager.RM.GetString(process_state);
					if (GetScopeEnabled())
					{
						m_Scope = m_pInfo.caseScope;
					}
					// No work item stays selected for a case that is not open.
					m_idWorkItem = 0;
					RenderLocation(sLocation, true);

					H.W("");
					if (!m_bPrinterFriendly)
					{
						m_PageContext.Ballon(CResourceManager.RM.GetString(process_state), "", "merlin1.gif", 2);
					}
					H.W("");
				}
			}

		}

		protected virtual void ProcessButton(string sButton, Hashtable htItem, int idTask)
		{
			// The button name is traced only when Info tracing is enabled.
			if (_oTrace.IsLevelEnabled(TraceLevel.Info))
			{
				_oTrace.TraceInformation("ProcessAction: " + sButton);
			}

			ExtendedLog.Start("ProcessButton", "");

			try
			{
				if (this.CaseOpen)
				{
					// Scope data is refreshed before the button is dispatched, and only while the
					// case is open.
					this.RefreshScopeData(sButton);
					if (_oTrace.IsLevelEnabled(TraceLevel.Info))
					{
						_oTrace.TraceInformation("Refresh scope data");
					}
				}
				// bWFEException is cleared at the start of each call. The catch blocks set it, and
				// the final assignments after the try read it.
				bWFEException = false;
				// If A.HasValue returns false, no save or process call is made, but the
				// next-work-item block below can still run.
				if (this.A.HasValue(sButton))
				{
					// JoinSearch and Save both save the case without advancing it. At the end of
					// the method they keep the idTask argument as m_idTask.
					if (sButton == sBtnJoinSearch || sButton == sBtnSave)
					{
						if (_oTrace.IsLevelEnabled(TraceLevel.Info))
						{
							_oTrace.TraceInformation("Saving case");
						}
						this.m_pInfo = this.m_oItem.SaveCase(this.m_oUser, htItem, idCase, m_idWorkItem);

						serializeScopeData(false);

						string sURL = this.A.ReadQFString(MagicFormDefs.pfxHidden + "URL");
						// The redirect goes to sURL only if sURL is non-empty, is neither "self"
						// nor "noredirect", and passes IsLocalRedirectUrl.
						if (sURL.Length > 0 && sURL != "self" && sURL != "noredirect" && IsLocalRedirectUrl(sURL))
						{
							// add path to entity key
							int iIndexLeftFact = sURL.IndexOf("idLeftEntityFactKey=&");
							int iEntityContext = sURL.IndexOf("sEntityContext=");
							if (iIndexLeftFact > 0 && iEntityContext > 0)
							{
								string sEntityContext = sURL.Substring(iEntityContext + 15, sURL.IndexOf("&", iEntityContext) - iEntityContext - 15);
								object path = this.AddRelatedEntityPath(sEntityContext);
								sURL = sURL.Replace("idLeftEntityFactKey=&", "idLeftEntityFactKey=" + path + "&");
							}

							// Create checkpoint when is needed
							bool createCheckPoint = false;
							if (GetScopeEnabled())
							{
								// A scope checkpoint is taken when scope is enabled, a work item
								// is selected, and the URL contains "&Action=New" or
								// "&Action=Edit" after index 0.
								if (m_idWorkItem > 0 && (sURL.ToString().IndexOf("&Action=New") > 0 || sURL.ToString().IndexOf("&Action=Edit") > 0))
								{
									m_Scope.checkPoint();
									createCheckPoint = true;
								}
							}

							// createCheckPoint ensures that a case note id cannot add a second
							// checkpoint in the same request.
							if (!createCheckPoint && this.A.ReadQFInt("idCaseNote") > 0)
							{
								m_Scope.checkPoint();
							}

							// Saving toward a URL that names WStep but carries neither idFact nor
							// Action validates the form before leaving.
							if (sButton == sBtnSave && sURL.Contains("WStep=") && !sURL.Contains("idFact=") && !sURL.Contains("Action="))
							{
								ValidateForm();
							}

							this.m_PageContext.Response.Redirect(sURL);
						}
						else if (sURL.Length > 0 && sURL != "noredirect")
						{
							this.m_PageContext.Response.Redirect(this.m_PageContext.URL);
						}
					}
					else if (sButton == sBtnBack)
					{
						// Back and Undo use the idTask argument, not m_idTask.
						this.m_pInfo = this.m_oItem.BackCase(this.m_oUser, this.idCase, idTask);
					}
					else if (sButton == sBtnUndo)
					{
						this.m_pInfo = this.m_oItem.UndoCase(this.m_oUser, this.idCase, idTask);
					}
					else
					{
						// Any other button validates first, then processes the case by work item
						// id together with the list read from h_UserBasedRouting. The task and
						// work item ids are cleared afterwards.
						this.ValidateForm();
						if (_oTrace.IsLevelEnabled(TraceLevel.Info))
						{
							_oTrace.TraceInformation("Validate form");
						}

                        m_pInfo = m_oItem.ProcessCaseByWorkitemId(m_oUser, htItem, idCase, m_idWorkItem, A.ReadQFIntList("h_UserBasedRouting"));
						m_idTask = 0;
						m_idWorkItem = 0;
						if (this._isJQuery == true)
							this._returnControlToJQuery = true;
					}

					// The posted rule runs before the posted interface, after any dispatched
					// button that did not redirect earlier.
					this.ExecuteRule();
					this.ExecuteInterface();

					ExtendedLog.End("ProcessButton", this.idCase);
				}

				// After Next, Save or Submit, the next work item is chosen. Next with exactly one
				// candidate adopts it directly. Otherwise a candidate is adopted when a task is
				// set, or when it is the only candidate and no task is set; in that case WStep is
				// also read. Example: Submit clears m_idTask at the process call, so with one
				// candidate it is adopted and m_iWStep is updated.
				if (sButton == sBtnNext || sButton == sBtnSave || sButton == sBtnSubmit)
				{
					// Get next work item
					int numWorkItems = 0;
					CWorkItem nextWi = SelectCurrentWorkitem(ref numWorkItems);

					if (sButton == sBtnNext && nextWi != null && numWorkItems == 1)
					{
						this.m_idWorkItem = nextWi.Id;
						this.m_idTask = nextWi.Task.Id;
					}
					else
					{
						if (nextWi != null)
						{
							if (this.m_idTask > 0 || (numWorkItems == 1 && this.m_idTask == 0))
							{
								this.m_idWorkItem = nextWi.Id;
								this.m_idTask = nextWi.Task.Id;
								this.m_iWStep = A.ReadQFInt("WStep");
							}
						}
					}

					// If asyncworkitem is working redirect to waiting page
					if (m_pInfo.ProcessingAsynchExecutions && !this._isJQuery)
					{
						this.m_PageContext.Response.Redirect(
							sWaitingPage + "?idCase=" + this.idCase + "&idAsynchWorkitem=0");
					}
				}
			}
			catch (CRedirectException)
			{
				// Redirect exceptions pass through untouched so the generic handler below does not
				// render them as errors.
				throw;
			}
			catch (CValidationException vex)
			{
				// The fixed CValidationException prefix is removed from the message, which is then
				// turned into the help script. Process info is reloaded so the form renders the
				// current case state.
				this.m_sShowValidationExceptionMessage = FormatValidationExceptionMessage(vex.Message.Replace(CValidationException.ValidationExceptionMessage, String.Empty));
				this.bWFEException = true;
				this.m_pInfo = this.m_oItem.GetProcessInfo(this.m_oUser, this.idCase);

			}
			catch (ResponseErrorException e)
			{
				this.m_sShowValidationExceptionMessage = FormatValidationExceptionMessage(e.Message);
				this.bWFEException = true;
				this.m_pInfo = this.m_oItem.GetProcessInfo(this.m_oUser, this.idCase);
			}
			catch (ClosedWorkItemException)
			{
				// Closed work item exceptions are also rethrown unchanged for the caller to
				// handle.
				throw;
			}
			catch (Exception e)
			{
				// PrintError supplies the message text. If it is empty, the HTML-encoded exception
				// message is used, with each \r turned into <br>.
				String strError = new PrintError().getMessageError(e, true);
				if (strError.Length == 0)
				{
					strError = System.Web.HttpUtility.HtmlEncode(e.Message).Replace("\r", "<br>");
				}

				// A thread abort skips the ExtendedLog.End call in the try block, so the log span
				// is closed here before the rethrow.
				if (e is System.Threading.ThreadAbortException)
				{
					ExtendedLog.End("ProcessButton", this.idCase);
				}

				this.bWFEException = true;
				H.W("<tr><td><font color=Red>Workflow Engine Error: " + strError);
				// The chain of inner exception messages is written only when Error tracing is
				// enabled, each one HTML-encoded.
				if (_oTrace.IsLevelEnabled(TraceLevel.Error))
				{
					Exception Cex = e;
					while (Cex.InnerException != null)
					{
						H.W("<br>InnerException: " + System.Web.HttpUtility.HtmlEncode(Cex.InnerException.Message).Replace("\r", "<br>"));
						Cex = Cex.InnerException;
					}
				}
				H.W("");
				this.m_pInfo = this.m_oItem.GetProcessInfo(this.m_oUser, this.idCase);
				this.m_oEntity = null;
				// After writing the error, the method reloads process info, drops the entity and
				// rethrows with the original stack. The code after the try never runs in this
				// case.
				throw;
			}

			// After a successful button other than Save or JoinSearch, m_idTask ends at 0;
			// otherwise it takes the idTask argument. This overrides the value set in the
			// next-work-item block, while m_idWorkItem keeps what that block chose.
			this.m_idTask = (!this.bWFEException && sButton != sBtnSave && sButton != sBtnJoinSearch) ? 0 : idTask;
			this.m_oEntity = null;

			// Finish wstep change
			if (sButton == sBtnFinish && !this.bWFEException)
				m_iWStep = -1;

		
		}


		private static bool IsLocalRedirectUrl(string sURL)
		{
			foreach (char c in sURL)
			{
				// Control characters such as CR or LF are rejected before anything else, since
				// they could split the redirect header.
				if (char.IsControl(c))
				{
					return false;
				}
			}
			string s = sURL.Trim();
			// These prefixes are rejected because browsers can treat them as a scheme-relative
			// reference to another host.
			if (s.StartsWith("//") || s.StartsWith("/\\") || s.StartsWith("\\"))
			{
				return false;
			}
			Uri oUri;
			if (!Uri.TryCreate(s, UriKind.RelativeOrAbsolute, out oUri))
			{
				return false;
			}
			if (!oUri.IsAbsoluteUri)
			{
				return true;
			}
			System.Web.HttpContext oContext = System.Web.HttpContext.Current;
			return oContext != null
				&& (oUri.Scheme == Uri.UriSchemeHttp || oUri.Scheme == Uri.UriSchemeHttps)
				&& string.Equals(oUri.Host, oContext.Request.Url.Host, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Converts a message into a script that calls setHelp after 500 ms. CRLF becomes
		/// &lt;br&gt;, a remaining LF becomes a space, and double quotes become single quotes so
		/// the text fits the double-quoted literals. Example: 'Name "x"\r\nrequired' yields
		/// setHelp("Name 'x'&lt;br&gt;required", ...).
		/// </summary>
		protected virtual string FormatValidationExceptionMessage(string validationExceptionMessage)
		{
			String sMessage = validationExceptionMessage.Replace("\r\n", "<br>");
			sMessage = sMessage.Replace("\n", " ");
			sMessage = sMessage.Replace("\"", "'");
			sMessage = "setTimeout(setMessage, 500); function setMessage(){" + "setHelp(\"" + sMessage + "\", \"" + sMessage + "\", 3);}";
			return sMessage;
		}

		
		/// <summary>
		/// The hidden field idInterfaceToExecute holds "id;path". Example: "12;Order.Customer" runs
		/// interface 12 with an XPath built from sXpathPrefix plus "Order.Customer". An empty id
		/// does nothing, and the method returns true in every non-throwing case.
		/// </summary>
		protected virtual bool ExecuteInterface()
		{

			try
			{
				string[] sInterface = A.ReadQFString(MagicFormDefs.pfxHidden + "idInterfaceToExecute").Split(';');
				string sIdInterface = sInterface[0];
				if (sIdInterface != string.Empty)
				{
					// get xpath
					string xpath = "";
					if (sInterface.Length > 1)
                    {
						xpath = PrireNor.PAL.Util.BAUtil.BuildXPath(this.sXpathPrefix + sInterface[1], false);
                    }
	
					CInterfacesManager mi = new CInterfacesManager();
					// A non-numeric id makes Convert.ToInt32 throw. The generic catch logs that
					// error and wraps it as CreateCaseError.
					CInterfaceInstance ii = mi.getInterfaceInstanceData(Convert.ToInt32(sIdInterface));
					// The interface runs only when its instance has parameters. The cached
					// m_oEntity is preferred; otherwise the entity is loaded by application name
					// and idCase.
					if (ii.InterfaceParams != null)
					{
						var oEntity = this.m_oEntity ?? PrireNor.EntityManager.CEntityManager.GetEntity(m_pInfo.ProcessDefinition.Category.Application.Name, this.idCase);
						mi.executeInterface2(string.Empty, null, null, ii, this.m_Scope, oEntity, xpath);
					}
				}
				return true;
			}
			catch (ResponseErrorException)
			{
				throw;
			}
			catch (CValidationException)
			{
				throw;
			}
			catch (Exception e)
			{
		
				string strError = UtilServer.ExtractException(e);
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(strError);
                throw new CMagicFormException(BaseApplicationException.ENumberError.CreateCaseError, e.Message, e, getParameters());
			} // End try-catch
		}


		/// <summary>
		/// The hidden field idRuleToExecute holds "guid;path;idEntity". An empty or all-zero id is
		/// skipped. idEntity defaults to oEntity.Id, and a third part overrides it through
		/// NullToInt, which falls back to 0. An invalid guid throws inside the try and is wrapped
		/// as ExecuteRuleError.
		/// </summary>
		protected virtual void ExecuteRule()
		{
			try
			{
				String[] sRule = A.ReadQFString(MagicFormDefs.pfxHidden + "idRuleToExecute").Split(';');
				String sIdRule = sRule[0];

				if (sIdRule != string.Empty && sIdRule != Guid.Empty.ToString())
				{
					string xPath = "";
					// oEntity.Id is read before the third part is checked, even when that part
					// will replace it.
					int idEntity = this.oEntity.Id;
					if (sRule.Length > 1)
					{
						xPath = PrireNor.PAL.Util.BAUtil.BuildXPath(this.sXpathPrefix + sRule[1], false);
					}
					if (sRule.Length > 2)
					{
						idEntity = UtilCommon.NullToInt(sRule[2], 0);
					}
					this.ProcessRule(new Guid(sIdRule), true, xPath, idEntity);
				}
			}
			catch (CValidationException)
			{
				throw;
			}
			catch (Exception e)
			{
	
				String strError = UtilServer.ExtractException(e);
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(strError);
                throw new CMagicFormException(BaseApplicationException.ENumberError.ExecuteRuleError, e.Message, e,
					getParameters());
			}
		}


		/// <summary>
		/// This method is a virtual method going to be implemented on the real magic form class
		/// </summary>
		/// <param name="sPF"></param>
		/// <param name="oItemVal"></param>
		protected virtual void PreRenderField(ref SPropertyForm sPF, ref Object oItemVal, string sEntityContext)
		{
		}

		/// <summary>
		/// This method is a virtual method going to be implemented on the real magic form class
		/// </summary>
		/// <param name="sPF"></param>
		/// <param name="oItemVal"></param>
		protected virtual void PostRenderField(ref SPropertyForm sPF, Object oItemVal, string sEntityContext)
		{
		}

		#endregion
		#region helpers


		/// <summary>
		/// Gives the column count for a field, which LineBreakSameColNumber sums. Design render
		/// type always counts 1, CaseLinks and WorkflowDigram count 1, and every other display type
		/// counts 2.
		/// </summary>
		protected virtual int TypeDisplayFieldColCount(Object oTypeDisplayField, object oRenderType)
		{
			// print view = textbox format
			if (Convert.ToInt32(oRenderType) == (int)RenderType.Design)
			{
				return 1;
			}

			int iTypeDisplayField = Convert.ToInt32(oTypeDisplayField);
			switch (iTypeDisplayField)
			{
				case (int)Prirenor.BusinessEntities.Forms.DisplayType.CaseLinks:
				case (int)Prirenor.BusinessEntities.Forms.DisplayType.WorkflowDigram:
					return 1;
				default :
					return 2;
			}
		}

		/// <summary>
		/// Finds the row's index by idRender, then sums column counts on each side. A row with
		/// rdrLineBreak 1 ends a line. Example, with each row worth 2: for A(0), B(0, current),
		/// C(0), D(1) and bStartField false, left = B + A = 4 and right = C + D = 4, so the result
		/// is true. A null row returns false.
		/// </summary>
		protected virtual bool LineBreakSameColNumber(DataRow drPD, bool bStartField)
		{
			if (drPD == null)
			{
				return false;
			}

			int index;
			for (index = 0; index < drPD.Table.Rows.Count; index++)
			{
				if (drPD.Table.Rows[index]["idRender"].Equals(drPD["idRender"]))
				{
					break;
				}
			}

			if (bStartField == false)
			{
				// Compare the tags from the right to the left field
				int iLeftTagColNumber = 0;
				// The left sum includes the current row and stops before an earlier line-break
				// row, which belongs to the previous line. A break on the current row itself does
				// not stop the sum.
				for (int i = index; i >= 0; i--)
				{
					if (Convert.ToInt32(drPD.Table.Rows[i]["rdrLineBreak"]) == 1 && i != index)
					{
						// Found start
						break;
					}
					iLeftTagColNumber += TypeDisplayFieldColCount(drPD.Table.Rows[i]["rdrTypeDisplayField"], drPD.Table.Rows[i]["rdrType"]);
				}


				int iRightTagColNumber = 0;
				// The right sum starts after the current row and includes the row that ends the
				// line.
				for (int i = index + 1; i < drPD.Table.Rows.Count; i++)
				{
					iRightTagColNumber += TypeDisplayFieldColCount(drPD.Table.Rows[i]["rdrTypeDisplayField"], drPD.Table.Rows[i]["rdrType"]);
					if (Convert.ToInt32(drPD.Table.Rows[i]["rdrLineBreak"]) == 1)
					{
						// Found start
						break;
					}
				}

				// Not the same is FALSE
				if (iLeftTagColNumber != iRightTagColNumber)
					return false;
			}
			else
			{
				// Compare the tags from the right to the left field
				int iLeftTagColNumber = 0;
				// With bStartField true the current row moves to the right side: the left sum
				// starts at index - 1, and a break on that row is ignored.
				for (int i = index - 1; i >= 0; i--)
				{
					if (Convert.ToInt32(drPD.Table.Rows[i]["rdrLineBreak"]) == 1 && i != index - 1)
					{
						// Found start
						break;
					}
					iLeftTagColNumber += TypeDisplayFieldColCount(drPD.Table.Rows[i]["rdrTypeDisplayField"], drPD.Table.Rows[i]["rdrType"]);
				}
				

				int iRightTagColNumber = 0;
				for (int i = index; i < drPD.Table.Rows.Count; i++)
				{
					iRightTagColNumber += TypeDisplayFieldColCount(drPD.Table.Rows[i]["rdrTypeDisplayField"], drPD.Table.Rows[i]["rdrType"]);
					if (Convert.ToInt32(drPD.Table.Rows[i]["rdrLineBreak"]) == 1)
					{
						// Found start
						break;
					}
				}

				// Not the same is FALSE
				if (iLeftTagColNumber != iRightTagColNumber)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Evaluates the visible rule of a render
		/// </summary>
		private bool isVisibleRender(DataRow drPD)
		{
			// The system TRUE and FALSE guids are answered without evaluation. Any other guid is
			// evaluated with an empty SPropertyForm and converted to bool. A value that is not a
			// guid makes the Guid constructor throw.
			Guid gIdRuleVisible = new Guid(drPD["guidRdrVisible"].ToString());
			if (gIdRuleVisible.Equals(Prirenor.Metadata.BusinessRules.Rules.SystemRule.TRUE_GUID))
			{
				return true;
			}
			else if (gIdRuleVisible.Equals(Prirenor.Metadata.BusinessRules.Rules.SystemRule.FALSE_GUID))
			{
				return false;
			}
			else
			{
				return Convert.ToBoolean(EvalRule(new SPropertyForm(), gIdRuleVisible));
			}
		}


		private bool isVisibleRender(string sEntityContext, DataRow drPD)
		{
			// This overload is the same check, but it evaluates the rule within sEntityContext.
			Guid gIdRuleVisible = new Guid(drPD["guidRdrVisible"].ToString());
			if (gIdRuleVisible.Equals(Prirenor.Metadata.BusinessRules.Rules.SystemRule.TRUE_GUID))
			{
				return true;
			}
			else if (gIdRuleVisible.Equals(Prirenor.Metadata.BusinessRules.Rules.SystemRule.FALSE_GUID))
			{
				return false;
			}
			else
			{
				return Convert.ToBoolean(EvalRule(sEntityContext, new SPropertyForm(), gIdRuleVisible));
			}
		}

		private bool isVisibleRender(DataRow drPD, bool IgnoreException)
		{
			try
			{
				// Any exception, including an unparsable guid or a failing rule, makes this
				// overload report the render as visible.
				Guid gIdRuleVisible = new Guid(drPD["guidRdrVisible"].ToString());
				if (gIdRuleVisible.Equals(Prirenor.Metadata.BusinessRules.Rules.SystemRule.TRUE_GUID))
				{
					return true;
				}
				else if (gIdRuleVisible.Equals(Prirenor.Metadata.BusinessRules.Rules.SystemRule.FALSE_GUID))
				{
					return false;
				}
				else
				{
					return Convert.ToBoolean(EvalRule(new SPropertyForm(), gIdRuleVisible));
				}
			}
			catch
			{
				return true;
			}
		}



		/// <summary>
		/// Check if visible is last element visible in the render table.
		/// </summary>
		/// <param name="drPD"></param>
		/// <returns></returns>
		private bool isLastRender(DataRow drPD, string sEntityContext)
		{
			// Returns true when the row is the table's final row. A row without a line break also
			// returns true when the next visible, non-hidden row lies in a different render group
			// or tab, or when only one of the two has a group or tab. Otherwise the result is the
			// row's own line-break flag.
			if (drPD == null)
			{
				return false;
			}

			// Get index position 
			int index;
			for (index = 0; index < drPD.Table.Rows.Count; index++)
			{
				if (drPD.Table.Rows[index]["idRender"].Equals(drPD["idRender"]))
				{
					break;
				}
			}

			if (index + 1 == drPD.Table.Rows.Count)
			{
				return true;
			}

			if (Convert.ToInt32(drPD["rdrLineBreak"]) == 0)
			{
				int i = index + 1;
				// Invisible and Hidden rows are skipped. Once i reaches the last index, the method
				// returns true.
				while (!isVisibleRender(sEntityContext, drPD.Table.Rows[i]) || Convert.ToInt32(drPD.Table.Rows[i]["rdrType"]) == (int)RenderType.Hidden)
				{
					i++;
					if (i + 1 >= drPD.Table.Rows.Count)
					{
						return true;
					}
				}

				// Is in another render group?
				if (!IsNull(drPD.Table.Rows[i]["idRenderGroup"]) && !IsNull(drPD["idRenderGroup"]))
				{
					if (Convert.ToInt32(drPD.Table.Rows[i]["idRenderGroup"]) != Convert.ToInt32(drPD["idRenderGroup"]))
					{
						return true;
					}
				}
				else if (!(IsNull(drPD.Table.Rows[i]["idRenderGroup"]) == IsNull(drPD["idRenderGroup"])))
				{
					return true;
				}

				// Is in another render tab?
				if (!IsNull(drPD.Table.Rows[i]["idRenderTab"]) && !IsNull(drPD["idRenderTab"]))
				{
					if (Convert.ToInt32(drPD.Table.Rows[i]["idRenderTab"]) != Convert.ToInt32(drPD["idRenderTab"]))
					{
						return true;
					}
				}
				else if (!(IsNull(drPD.Table.Rows[i]["idRenderTab"]) == IsNull(drPD["idRenderTab"])))
				{
					return true;
				}

			}

			return Convert.ToInt32(drPD["rdrLineBreak"]) == 1;
		}



		private void OpenLineBreakTagTable(DataRow drPD, SPropertyForm sPF, RenderType eType)
		{
			// A line row is opened only for non-JoinGrid renders, when no tag table is already
			// open, the previous field ended a line, and the field is not an internal basic field.
			if (eType != RenderType.JoinGrid && m_bLineBreakTagTable == false && m_bPreviousLineBreak && !IsInternalBasicField(sPF))
			{
				// A field that does not end its own line opens the tag table instead, and
				// m_bLineBreakTagTable stays set until other code clears it.
				if (sPF.iLineBreak == 0)
				{
					m_bLineBreakTagTable = true;
				}

				if (m_bLineBreakTagTable == false)
				{
					// In printer-friendly output, an extra H.W("") call precedes the row when the
					// last group id is -1 and a tab id above -1 was recorded.
					if (m_bPrinterFriendly && m_iLastIdRenderGroup == -1 && m_iLastIdRenderTab > -1)
					{
						H.W("");
					}
					// The <tr> tag gets the same "RR_" prefixed element id in both its id and name
					// attributes.
					H.W("<tr id=\"RR_" + this.GetElementIDForRender(sPF) + "\" name=\"RR_" + this.GetElementIDForRender(sPF) + "\">");
				}
				else
				{
					H.W("");
				}
			}
		}
		#endregion
	}
	#endregion
}
