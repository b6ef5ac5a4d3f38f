/*
 * Renders the HTML for single cells of case-list grids through two hook handlers that receive a
 * CFieldRenderHookArgs carrying the grid column, the case row and, for the task-based variant, one
 * work-item row. FieldRenderCase walks the work-item child rows of the case through
 * QueryConsts.CaseTaskRelation and stacks one row per work item, while FieldRenderCasebyTask
 * renders only e.drowData with div, list and span markup. Both choose a branch by case-insensitive
 * column name, pass markup strings to the H field built in the constructor, and in most branches
 * set e.bFieldRendered. The "analysis" and "history" query-string flags and the analysis-database
 * check turn links or work-item de-duplication off, and only FieldRenderCase queries the database,
 * through getWorkflowId, once per CurrentTask link.
 */
using System;
using System.Data;
using Prirenor.UtilCommon;
using Prirenor.Trace;
using System.Collections;
using PrireNor.Defs;
using PrireNor.Util;
using System.Web.UI;
using Prirenor.Settings;
using PrireNor.Render.Old.Util;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using System.Text;
using PrireNor.WFES;
using PrireNor.WFES.Util;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.DA.Ods;

namespace PrireNor.Render.Util
{
	/// <summary>
	/// Renderes grid columns of case list with cold grids
	/// </summary>
	public class CCaseRenderHelper
	{
		/// <summary>
		/// Request context for this helper. The constructor reads its cultures, and IsAnalysisList
		/// and IsHistoryAnalysis read its query string, which is why those two properties still
		/// guard against null.
		/// </summary>
		protected PrireNor.Defs.ISite pageContext;

		/// <summary>
		/// Built from pageContext in the constructor and shared by both handlers. Every fragment of
		/// cell markup is handed to its W method, and link-button columns go through its A method.
		/// </summary>
		protected CHTML H;

		/// <summary>
		/// Formatter bound to the page's currency and UI cultures. LongDate delegates to it, so
		/// every date in the grid follows those cultures.
		/// </summary>
		protected CFormatUtil formatUtil;

        #region Public methods

		/// <summary>
		/// Create an instance of this class
		/// </summary>
		/// <param name="pageContext">Current context</param>
        public CCaseRenderHelper(PrireNor.Defs.ISite pageContext)
		{
			this.pageContext = pageContext;
			this.H = new CHTML(pageContext);

			// Dereferences pageContext, so constructing the helper with a null context throws here
			// rather than later in the handlers.
			this.formatUtil = new CFormatUtil(pageContext.CurrencyCulture, pageContext.CurrentUICulture);
		}

		/// <summary>
		/// Verify if null or dbnull
		/// </summary>
		/// <param name="oValue">value to verify</param>
		/// <returns>true if value is null or db null</returns>
		public static bool IsNull(Object oValue) 
		{
			// Single null test used across the handlers for both a plain null (such as a missing
			// e.dcData) and DBNull cells coming from data rows.
			return CHelper.IsNull(oValue);
		}

		/// <summary>
		/// Encode a value to be written as HTML text or attribute value
		/// </summary>
		/// <param name="oValue">value to encode</param>
		/// <returns>HTML encoded string</returns>
		private static string EncodeHtml(Object oValue)
		{
			// Convert.ToString turns null into an empty string before encoding. HtmlEncode also
			// escapes double quotes, which matters because the result is placed inside
			// double-quoted attributes such as radNumber="...". For example, A<B becomes A&lt;B.
			return System.Web.HttpUtility.HtmlEncode(Convert.ToString(oValue));
		}

		/// <summary>
		/// Convert a date to long date string
		/// </summary>
		/// <param name="oDate">DateTime to convert</param>
		/// <param name="bHour">Hour on result</param>
		/// <returns>Date string</returns>
		public string LongDate(Object oDate, bool bHour) 
		{
			// bHour comes from the ShowTimeInCaseQueries setting read at the start of each
			// handler, so the time part appears only when that setting is "1".
			return this.formatUtil.LongDate(oDate, bHour);
		}

		/// <summary>
		/// Indica si la solicitud actual es de un listado para exportar.
		/// </summary>
		private bool IsAnalysisList {
			get {
				if (this.pageContext == null) return false;
				// Only the presence of the parameter matters; its value is never read. When true,
				// the handlers stop recording work-item ids, so repeated ids are rendered again.
				if (this.pageContext.Request.QueryString.Get("analysis") == null) return false;
				return true;
			}
		}

		/// <summary>
		/// Indica si la solicitud a procesar es del proceso de Análisis y el 
		/// analisis es de tipo Histórico
		/// </summary>
		private bool IsHistoryAnalysis {
			get {
				if (this.pageContext == null) return false;
				// Like IsAnalysisList, this tests only whether the parameter is present. When
				// true, CurrentTask cells show plain text instead of a link.
				if (this.pageContext.Request.QueryString.Get("history") == null) return false;
				return true;
			}
		}

		/// <summary>
		/// Recupera el valor del la columna idWorkflow de la tabla WFCASE o WFCASECL
		/// Este procedimiento debe de ser inveficiente, ya que por cada celda de la grilla 
		/// se debe de buscar el valor. Por lo tanto se debe de optimizar de tal forma que se requiera
		/// solamente 1 ó 2 búsquedas
		/// </summary>
		/// <param name="iProcId">Identificador del caso</param>
		/// <returns>Valor del workflow</returns>
		private int getWorkflowId(int iProcId) 
		{
			try 
			{
				// The using block disposes the provider when the method returns normally, returns
				// 0 or throws.
				using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider (EOdsType.Query, CConfiguration.DefaultConfiguration)) 
				{
					// UNION ALL combines the two case views, so the case is found whether it is in
					// VWBA_WFE_WFCASE or VWBA_WFE_WFCASECL. The join through WORKFLOW and WFCLASS
					// keeps only cases whose workflow has a class row.
					var caseQuery = new StringBuilder (" SELECT WORKFLOW.idWorkflow FROM VWBA_WFE_WFCASE WFCASE, WORKFLOW, WFCLASS ");
					caseQuery.Append (" WHERE WFCASE.idWorkflow = WORKFLOW.idWorkflow AND WORKFLOW.idWFClass = WFCLASS.idWfClass AND WFCASE.idCase = @idCase ");
					caseQuery.Append (" UNION ALL SELECT WORKFLOW.idWorkflow FROM VWBA_WFE_WFCASECL WFCASECL, WORKFLOW, WFCLASS ");
					caseQuery.Append (" WHERE WFCASECL.idWorkflow = WORKFLOW.idWorkflow AND WORKFLOW.idWFClass = WFCLASS.idWfClass AND WFCASECL.idCase = @idCase ");

					// Binds iProcId to @idCase, which appears in both halves of the union, so the
					// case id is never concatenated into the SQL text.
					dataProvider.AddParameter ("@idCase", EDataType.Numeric, 0, iProcId);
					object value = dataProvider.RunQueryScalar (caseQuery.ToString ());

					// A null or DBNull result means the case was found in neither view, and the
					// method then returns 0. Otherwise the value is parsed from its string form;
					// for example, a numeric 42 becomes the int 42.
					if (value != null && value != DBNull.Value) {
						return int.Parse (value.ToString ());
					}
	
					return 0;
				}
			} catch (ProviderException) {
				throw;
			}
		}	
		/// <summary>
		/// Delegated function to render columns
		/// Case lists based on cold grids
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Event args</param>
        public void FieldRenderCase(Object sender, CFieldRenderHookArgs e) 
		{
			// Created for every cell. IsAnalysisDatabase decides whether radNumber and CurrentTask
			// cells get links or plain text.
			OldAnalysisUtil analysisUtil = new OldAnalysisUtil ();

			// Without a grid column nothing is written and bFieldRendered stays as it was.
			if (e.GridColumn == null) return;
            // The column with ID -20 gets a CaseAdmin checkbox whose value is the case id. There
            // is no return here, so execution continues into the column-name checks below, and any
            // branch that matches this column's name adds more output to the same cell.
            if (e.GridColumn.ID == -20) {
                H.W("<input type=\"checkbox\" name=\"CaseAdmin\" value=\"" + e.drData["idCase"] + "\">");
                e.bFieldRendered = true;
            }
			//OJO: Si es el name del campo es diferente de radNumber, entonces el valor del campo 
			//debe ser mostrado como llega por FieldData.
			bool bLongDate = CSettingsFactory.Settings["ShowTimeInCaseQueries"] == "1";
			object fieldData;
			try
			{
                // fieldData is the value of the bound data column for this row. It is null when no
                // data column is bound or when the lookup throws, because the bare catch swallows
                // every error. Only the radNumber branch reads it.
                fieldData = IsNull(e.dcData) ? null : e.drData[e.dcData.Ordinal];
			}
			catch
			{
				fieldData = null;
			}

			// New for each call. In the loops over child rows it stops a work item with the same
			// idWorkitem from being rendered twice in one cell, unless IsAnalysisList is true, in
			// which case ids are never added.
			Hashtable trackSelectedJust = new Hashtable ();
			// Icono
			if (String.Compare(e.GridColumn.ColumnName, "ImgState", true) == 0)
			{
				H.W("<div align=\"center\">");

				// Javascript code to open the preview panel for the current case.
				string sScriptCaseSumary = string.Empty;

				// The preview-panel script is left out only when oUserParam is exactly a
				// CMagicForm.ProcessGridParam; a subclass of it still gets the script, because the
				// test compares exact types. The string ends with the '>' that closes the opening
				// div tag it is appended to.
				if (e.oUserParam == null || e.oUserParam.GetType() != typeof(CMagicForm.ProcessGridParam))
				{
					sScriptCaseSumary = "onmousedown=\"BADDEvents(event,this);\" onmousemove=\"BADDItemMouseMove(event,this);\" onmouseout=\"BADDMouseOut();\" onclick=\"ShowCaseSumary(" + e.drData["idCase"].ToString() + ")\">";
				}

				// Any non-zero CaseClosed value counts as closed. Convert.ToInt32 throws on
				// DBNull, so this column has to hold a number.
				if (Convert.ToInt32(e.drData["CaseClosed"]) != 0)
				{
                    // Tables without an idCaseState column cannot tell states apart, and every
                    // closed case then gets the BombilloCandado image.
                    if (e.drData.Row.Table.Columns.Contains("idCaseState"))
                    {
                        // Suspended cases get BombilloAnulado, Aborted cases get cancelledExcep,
                        // and any other state falls to BombilloCandado in the final else.
                        if (Convert.ToInt32(e.drData["idCaseState"]) == Convert.ToInt32(EProcessState.Suspended))
                        {
                            // The radNumber attribute is HTML-encoded, while the idCase value is
                            // written straight from ToString. The case summary script then
                            // follows.
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/BombilloAnulado.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                        else if (Convert.ToInt32(e.drData["idCaseState"]) == Convert.ToInt32(EProcessState.Aborted))
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/cancelledExcep.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                        else if (Convert.ToInt32(e.drData["idCaseState"]) == Convert.ToInt32(EProcessState.Aborted))
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/cancelledCompen.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                        else 
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/BombilloCandado.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                    }
                    else
                    {
                        H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/BombilloCandado.gif);cursor:pointer\" " + 
							" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
							" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                    }
				}

				H.W("</div>");
				e.bFieldRendered = true;
				return;
			}

			//Icono del workitem
			if (String.Compare(e.GridColumn.ColumnName, "TaskState", true) == 0) 
			{
				// TaskState columns are marked as rendered without writing anything, so this
				// handler always leaves that cell empty.
				e.bFieldRendered = true;
				return;
			}
			
			//Número de radicado
			//Wide length column
			if (String.Compare(e.GridColumn.ColumnName, "radNumber", true) == 0) 
			{
				// In the analysis database the radNumber is plain encoded text with no link.
				if (analysisUtil.IsAnalysisDatabase ()) {
					H.W (EncodeHtml (fieldData.ToString ()));
				} else {
					int idWFClass = 0;
					
					try
					{
						// If IDWFCLASS is missing or not numeric, the exception message goes to
						// the console and idWFClass stays 0. The cell is still rendered.
						idWFClass = Convert.ToInt32(e.drData["IDWFCLASS"]);
					}
					catch(System.Exception ex){System.Console.WriteLine(ex.Message);}

					// Example: for idCase 57 and radNumber R-1 this writes a link whose href calls
					// openBACase(57,'../ListaDetalle/Detalle.aspx?idCase=57'), with R-1 as its
					// text.
					H.W("<a href=\"javascript:openBACase(" +
						e.drData["idCase"].ToString() +
						",'../ListaDetalle/Detalle.aspx?" +
						"idCase=" + e.drData["idCase"].ToString() + 
						"');\">" + EncodeHtml(fieldData.ToString()) + "</a>");
				}

				e.bFieldRendered = true;
				return;
			}

			// All six current-work-item columns share this branch. It writes one table row per
			// work item of the case, and the column name only decides the marker and the text of
			// each row.
			if (String.Compare(e.GridColumn.ColumnName, "CurrentTask", true) == 0 ||
				String.Compare(e.GridColumn.ColumnName, "CurrentUser", true) == 0 || 
				String.Compare(e.GridColumn.ColumnName, "CurrentUserName", true) == 0 || 
				String.Compare(e.GridColumn.ColumnName, "CurrentFullName", true) == 0 ||
				String.Compare(e.GridColumn.ColumnName, "CurrentLocation", true) == 0 || 
				String.Compare(e.GridColumn.ColumnName, "CurrentPosition", true) == 0) 
			{
				H.W("<table class=\"cellTable\">");

				// Javascript code to open the preview panel for the current case.
				string sScriptCaseSumary = string.Empty;

				if (e.oUserParam == null || e.oUserParam.GetType() != typeof(CMagicForm.ProcessGridParam))
				{
					sScriptCaseSumary = "onmousedown=\"BADDEvents(event,this);\" onmousemove=\"BADDItemMouseMove(event,this);\" onmouseout=\"BADDMouseOut();\" onclick=\"ShowCaseSumary(" + e.drData["idCase"].ToString() + ")\">";
				}

				//Add Workitem icon state in case current task
				if (String.Compare(e.GridColumn.ColumnName, "CurrentTask", true) == 0 && Convert.ToInt32(e.drData["CaseClosed"]) != 0)
				{		
					H.W("<div align=\"center\">");

                    if (e.drData.Row.Table.Columns.Contains("idCaseState"))
                    {
                        if (Convert.ToInt32(e.drData["idCaseState"]) == Convert.ToInt32(EProcessState.Suspended))
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/BombilloAnulado.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                        else if (Convert.ToInt32(e.drData["idCaseState"]) == Convert.ToInt32(EProcessState.Aborted))
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/cancelledExcep.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                        else if (Convert.ToInt32(e.drData["idCaseState"]) == Convert.ToInt32(EProcessState.Aborted))
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/cancelledCompen.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                        else 
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/BombilloCandado.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                    }
                    else
                    {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/BombilloCandado.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                    }
																		
					H.W("</div>");
				}

				// Child rows come through the relation on the case's DataSet. A case with no work
				// items gives an empty table.
				foreach (DataRow workitem in e.drData.Row.GetChildRows(QueryConsts.CaseTaskRelation))
				{
					// Skips ids already rendered earlier in this cell. The test is bypassed
					// entirely in analysis lists.
					if (!trackSelectedJust.Contains(workitem["idWorkitem"]) || this.IsAnalysisList)
					{
						// Default marker placed in the first cell of each work-item row.
						String sTask = "•";
						DateTime eDate;

						if (e.GridColumn.ShowCheckBox && String.Compare(e.GridColumn.ColumnName, "CurrentTask", true) == 0)
						{
							// Checkbox value format is idCase|idWorkItem|task name, with commas in
							// the name replaced by spaces before encoding. For example, case 57,
							// work item 300 and task "Review, sign" give 57|300|Review  sign.
							sTask = "<input type=\"checkbox\" name=\"WorkItemAdmin\" value=\"" + e.drData["idCase"].ToString() + "|" + workitem["idWorkItem"].ToString() + "|" + EncodeHtml(workitem["CurrentTask"].ToString().Replace(',',' ')) + "\">";
						}
						else if (Convert.ToInt32(workitem["idTaskType"]) == 11 && e.GridColumn.ColumnName.ToUpper() != "CURRENTUSERNAME")
						{
							eDate = DateTime.MinValue;

							//Extended Estimated Solution Date
							if (workitem.Table.Columns.Contains("wiExtEstimatedSolutionDate"))
							{
								// The extended estimated date is used first when its column exists
								// and holds a value; DBNull leaves MinValue.
								eDate = IsNull(workitem["wiExtEstimatedSolutionDate"]) ? DateTime.MinValue : Convert.ToDateTime(workitem["wiExtEstimatedSolutionDate"]);
							}
							
							//Estimated Solution Date
							if (eDate == DateTime.MinValue && workitem.Table.Columns.Contains("wiEstimatedSolutionDate"))
							{
								// Falls back to the plain estimated date only when no extended
								// date was found. If neither column yields a date, MinValue
								// appears in the alt text.
								eDate = UtilCommons.NullToDateTime(workitem["wiEstimatedSolutionDate"]);
							}

							sTask = "<img src=\"../../img/lista/BombilloReloj.gif\" alt=\"" + CResourceManager.RM.GetString("AltWait") 
								  + " " + LongDate(eDate, bLongDate) + ", " + eDate.ToShortTimeString() 
								  + "\" border=\"0\">";
						}
						else if (e.GridColumn.ColumnName.ToUpper() == "CURRENTUSERNAME")
						{
							sTask = "";
						}
						//Renders the gridcolumn if it has any data
						if (!IsNull(workitem[e.GridColumn.ColumnName]))
						{
							H.W("<tr valign=top>"
								+ "<td align=center style=\"width: 5%;\">" + sTask + "</td>" 
								+ "<td>");

							// Fecha de expiración estimada (incluyendo fecha de negocio)
							DateTime extDate = (CWorkflowManager.WfManager.ExtendedDurationSupported && CWorkflowManager.ExtendedDurationEnabled) && workitem.Table.Columns.Contains("wiExtEstimatedSolutionDate") ? (IsNull(workitem["wiExtEstimatedSolutionDate"]) ? DateTime.MinValue : Convert.ToDateTime(workitem["wiExtEstimatedSolutionDate"])) : DateTime.MinValue;

							//Case Current Task:
							if (String.Compare(e.GridColumn.ColumnName, "CurrentTask", true) == 0) 
							{
								string sCurrentTask = workitem["CurrentTask"].ToString();
								// Only < and > are escaped here. Other characters of the task name
								// reach the link text unchanged, unlike the EncodeHtml calls
								// elsewhere.
								sCurrentTask = sCurrentTask.Replace("<", "&lt;");
								sCurrentTask = sCurrentTask.Replace(">", "&gt;");
								// History analyses and the analysis database show the task name as
								// plain text, without a link or a state icon.
								if (!this.IsHistoryAnalysis && !analysisUtil.IsAnalysisDatabase()) 
								{
									H.W("<td class=\"current-task-text\" style=\"width: 90%;\">");

									// Runs a database query for every rendered CurrentTask row, so
									// a page of n work items costs n queries. A case found in
									// neither view gives a workflow id of 0.
									string workflowId = getWorkflowId (Convert.ToInt32 (e.drData["idCase"])).ToString ();
									// The link adds idWorkitem, idTask and idWorkflow to the
									// detail URL, for example
									// ...Detalle.aspx?idCase=57&idWorkitem=300&idTask=9&idWorkflow=4.
									H.W("<a href=\"javascript:openBACase(" +
										e.drData["idCase"].ToString() + 
										",'../ListaDetalle/Detalle.aspx?idCase=" + e.drData["idCase"].ToString() + 
										"&idWorkitem=" + workitem["idWorkitem"].ToString() + 
										"&idTask=" + workitem["idTask"].ToString() +
										"&idWorkflow=" + workflowId +
										"');\">" + sCurrentTask + "</a>");

									H.W("</td>");

									//Icono en el campo Case Current Task
									if(workitem.Table.Columns["idCase"] != null &&
										e.drData.DataView.Table.Columns["radNumber"] != null && 
										workitem.Table.Columns.Contains("TaskState"))
									{
										H.W("<td class=\"current-task-state\">");
										// Expired maps to CaseBlack, Taken to CaseRed,
										// ExpiresToday to CaseYellow and ExpiresInTheFuture to
										// CaseGreen. Any other state leaves an empty state cell.
										switch(TaskUtility.GetTaskState(UtilCommons.NullToDateTime(workitem["TaskState"]), extDate))
										{
											case ETaskState.Expired:
                                                H.W("<div class= \"icon \" style=\"background-image:url(../../img/lista/CaseBlack.png);cursor:pointer\"      " + 
													"radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
													" idCase=\"" + workitem["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
												break;

											case ETaskState.Taken:
                                                H.W("<div class= \"icon \" style=\"background-image:url(../../img/lista/CaseRed.png);cursor:pointer\"        " + 
													"radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
													" idCase=\"" + workitem["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
												break;

											case ETaskState.ExpiresToday:
                                                H.W("<div class= \"icon \" style=\"background-image:url(../../img/lista/CaseYellow.png);cursor:pointer\"     " + 
													"radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
													" idCase=\"" + workitem["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
												break;
												
											case ETaskState.ExpiresInTheFuture:
                                                 H.W("<div class= \"icon \" style=\"background-image:url(../../img/lista/CaseGreen.png);cursor:pointer\"      " + 
													"radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
													" idCase=\"" + workitem["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
												break;
										}
                                        
										H.W("</td>");
									}
								}
								else
								{
									H.W(sCurrentTask);
								}
							}
							else 
							{
								// The other current-* columns show the work item's own value,
								// HTML-encoded.
								H.W(EncodeHtml(workitem[e.GridColumn.ColumnName].ToString()));
							}
							H.W("</td></tr>");
						}
						// Recording the id makes later child rows with the same idWorkitem skip
						// this cell. Analysis lists never record ids, so they show every row.
						if (!IsAnalysisList)
						{
							trackSelectedJust.Add(workitem["idWorkitem"], null);
						}
					}
				}
				H.W("</table>");
				e.bFieldRendered = true;
				return;
			}
			//Si el gridcolumn es uno de estos dos
			if (String.Compare(e.GridColumn.ColumnName, "wiEstimatedSolutionDate", true) == 0 ||
				String.Compare(e.GridColumn.ColumnName, "wiExtEstimatedSolutionDate", true) == 0) 
			{
				H.W ("<table class=\"expiration-date\">");
				// Separate from trackSelectedJust: each work item id gets at most one row in this
				// cell, whether that row is a date or a spacer.
				ArrayList indexWorkitems = new ArrayList ();
				foreach (DataRow workitem in e.drData.Row.GetChildRows(QueryConsts.CaseTaskRelation)) 
				{
					if ((!trackSelectedJust.Contains (workitem ["idWorkitem"]) || this.IsAnalysisList) &&
						Convert.ToInt32 (workitem ["idTaskType"]) != 12) 
					{
						if (workitem [e.GridColumn.ColumnName] != DBNull.Value) 
						{
							if (!indexWorkitems.Contains (workitem ["idWorkItem"])) 
							{
								H.W ("<tr class=\"" + e.sGridRowClassName + "\"><td>•</td><td>");
								// Formatted with the page cultures, and including the time only
								// when ShowTimeInCaseQueries is "1".
								H.W (LongDate (workitem [e.GridColumn.ColumnName], bLongDate));
								H.W ("</td>");
								indexWorkitems.Add (workitem ["idWorkItem"]);
							}

							if (!this.IsAnalysisList) {
								trackSelectedJust.Add (workitem ["idWorkitem"], null);
							}
						}
					}
					else
					{
						// Spacer row that keeps this column vertically aligned with the other
						// work-item columns of the same case.
						if (!indexWorkitems.Contains (workitem ["idWorkItem"]))
						{
							H.W ("<tr class=\"" + e.sGridRowClassName + "\" valign=\"top\">");
							H.W ("<td align=\"center\">" + "" + "</td>");
							H.W ("<td align=\"center\">" + "<br>" + "</td>");
							H.W ("</tr>");

							indexWorkitems.Add (workitem ["idWorkItem"]);
						}
					}
				}
				H.W ("</table>");
				e.bFieldRendered = true;
				return;
			}

			//Entry date
			if (String.Compare(e.GridColumn.ColumnName, "wiEntryDate", true) == 0)
			{
				// One bullet-and-date row per unseen work item. A null entry date writes nothing,
				// but the id is still recorded.
				H.W("<table class=\"creation-date\">");
				foreach (DataRow workitem in e.drData.Row.GetChildRows(QueryConsts.CaseTaskRelation))
				{
					if (!trackSelectedJust.Contains(workitem["idWorkitem"]) || this.IsAnalysisList)
					{
						if (workitem[e.GridColumn.ColumnName] != DBNull.Value)
						{
							H.W("<tr class=\"" + e.sGridRowClassName + "\">"
								+ "<td>•</td>" 
								+ "<td>");
							H.W(LongDate(workitem[e.GridColumn.ColumnName], bLongDate));
							H.W("</td>");
						}
						if (!this.IsAnalysisList)
						{
							trackSelectedJust.Add(workitem["idWorkitem"], null);
						}
					}
				}
				H.W("</table>");
				e.bFieldRendered = true;
				return;
			}

			//Asign to
			if (String.Compare(e.GridColumn.ColumnName, "wassignee", true) == 0) 
			{
				// Every unseen work item gets a row, even one with no assignee.
				H.W("<table class=\"user\">");
				foreach(DataRow workitem in e.drData.Row.GetChildRows(QueryConsts.CaseTaskRelation))
				{
					if (!trackSelectedJust.Contains(workitem["idWorkitem"]) || this.IsAnalysisList)
					{
						H.W("<tr class=\"" + e.sGridRowClassName + "\">"
							+ "<td>•</td>");
						
						H.W("<td>");
						if (workitem[e.GridColumn.ColumnName] != System.DBNull.Value)
						{							
							H.W(EncodeHtml(workitem[e.GridColumn.ColumnName].ToString()));
						}
						else
						{
							// Unassigned work items show the GridColValue_NotAssigned resource
							// text instead of an empty cell.
							H.W(CResourceManager.RM.GetString("GridColValue_NotAssigned"));
						}
						
						H.W("</td></tr>");
						if (!this.IsAnalysisList)
						{
							trackSelectedJust.Add(workitem["idWorkitem"], null);
						}
					}
				}
				H.W("</table>");
				e.bFieldRendered = true;
				return;
			}

			// Reached only by columns that no name branch handled. DATA columns and unknown types
			// leave bFieldRendered as it was.
			if(e.GridColumn.GridColumnType != EGridColumnType.DATA)
			switch (e.GridColumn.GridColumnType)
			{
				case EGridColumnType.BARGRAPHICS:
					// UserData must be a CPercentageColumnArgs for this column type; any other
					// type throws InvalidCastException.
					CPercentageColumnArgs args = (CPercentageColumnArgs)e.GridColumn.UserData;
					int iVal = IsNull(e.drData[args.sColumnName]) ? 0 : Convert.ToInt32(e.drData[args.sColumnName]);
					// Integer arithmetic. With iVal 30 and iTopValue 120, 3000/120 gives 25, and
					// the bar is drawn 50px wide because the width is doubled below. A top value
					// of 0 or less gives width 0, and values above the top give bars wider than
					// 200px.
					int iWeight = args.iTopValue > 0 ? Convert.ToInt32(100 * iVal/args.iTopValue): 0;
					H.W("<table width = \"90%\"><tr><td align=\"left\">" +
						"<img src=\"../../img/Separador/PercentegeBar.bmp\" height = \"10px\" width=\"" + iWeight * 2 + "\">" +
						"</td></tr></table>");
					e.bFieldRendered = true;
					break;
				// sStringData is a composite format string filled from the listed row columns,
				// with null values replaced by "-1". For example, Go.aspx?id={0} with idCase 57
				// gives Go.aspx?id=57. This case does not set bFieldRendered.
				case EGridColumnType.HTMLLINKBUTTON:
					CStringDataColumnArgs strArgs = (CStringDataColumnArgs)e.GridColumn.UserData;
					string strVal = strArgs.sStringData;
					if(strArgs.oColumnsData.Count > 0) 
					{
						object[] oParams = new object[strArgs.oColumnsData.Count];
						for(int i = 0; i < strArgs.oColumnsData.Count; i ++)
						{
							oParams[i] = IsNull(e.drData[strArgs.oColumnsData[i].ToString()]) ? "-1" : e.drData[strArgs.oColumnsData[i].ToString()];
						}
						strVal = string.Format(strVal, oParams);
					}
					this.H.A(strVal, String.Empty, String.Empty, String.Empty, String.Empty, e.GridColumn.ColumnDisplayName);
					break;
			}
		}

        /// <summary>
        /// Delegated function to render columns
        /// Case lists based on cold grids2
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args</param>
        public void FieldRenderCasebyTask(Object sender, CFieldRenderHookArgs e)
        {
			// Same column rules as FieldRenderCase, but each call covers a single work item,
			// e.drowData, instead of all child rows of the case.
			OldAnalysisUtil analysisUtil = new OldAnalysisUtil ();

            if (e.GridColumn == null) return;
            // As in FieldRenderCase, the -20 checkbox column does not return, so the name checks
            // below still run for it.
            if (e.GridColumn.ID == -20)
            {
                H.W("<input type=\"checkbox\" name=\"CaseAdmin\" value=\"" + e.drData["idCase"] + "\">");
                e.bFieldRendered = true;
            }
            //OJO: Si es el name del campo es diferente de radNumber, entonces el valor del campo 
            //debe ser mostrado como llega por FieldData.
            bool bLongDate = CSettingsFactory.Settings["ShowTimeInCaseQueries"] == "1";
            object fieldData;
            try
            {
                fieldData = IsNull(e.dcData) ? null : e.drData[e.dcData.Ordinal];
            }
            catch
            {
                fieldData = null;
            }

            // New for each call. Each branch here looks at only one row, so the table cannot hold
            // an id recorded by an earlier call.
            Hashtable trackSelectedJust = new Hashtable();
            
            //Icono del workitem
            if (String.Compare(e.GridColumn.ColumnName, "TaskState", true) == 0 || String.Compare(e.GridColumn.ColumnName, "ImgState", true) == 0)
            {
                H.W("<div align=\"center\">");

                // Javascript code to open the preview panel for the current case.
                string sScriptCaseSumary = string.Empty;

                // Same exact-type test as in FieldRenderCase: only a CMagicForm.ProcessGridParam
                // suppresses the preview script.
                if (e.oUserParam == null || e.oUserParam.GetType() != typeof(CMagicForm.ProcessGridParam))
                {
                    sScriptCaseSumary = "onmousedown=\"BADDEvents(event,this);\" onmousemove=\"BADDItemMouseMove(event,this);\" onmouseout=\"BADDMouseOut();\" onclick=\"ShowCaseSumary(" + e.drData["idCase"].ToString() + ")\">";
                }
                
                //Si esta cerrado el caso
				if (Convert.ToInt32(e.drData["CaseClosed"]) != 0)
				{	
					//Mostrar las imagenes minusculas (de radcentersnapshot) en las columnas ImgState y TaskState dependiendo del estado del radicado
                    if (e.drData.Row.Table.Columns.Contains("idCaseState"))
                    {
                        // Suspended cases get BombilloAnulado, Aborted cases get cancelledExcep,
                        // and other states and tables without idCaseState get BombilloCandado.
                        if (Convert.ToInt32(e.drData["idCaseState"]) == Convert.ToInt32(EProcessState.Suspended))
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/BombilloAnulado.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                        else if (Convert.ToInt32(e.drData["idCaseState"]) == Convert.ToInt32(EProcessState.Aborted))
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/cancelledExcep.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                        else if (Convert.ToInt32(e.drData["idCaseState"]) == Convert.ToInt32(EProcessState.Aborted))
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/cancelledCompen.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                        else 
                        {
                            H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/BombilloCandado.gif);cursor:pointer\" " + 
								" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
								" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                        }
                    }
                    else
                    {
                        H.W("<div style=\"width:16px;height:16px;background-image:url(../../img/lista/BombilloCandado.gif);cursor:pointer\" " + 
							" radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" + 
							" idCase=\"" + e.drData["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
                    }
				}
				
				H.W("</div>");
				e.bFieldRendered = true;
				return;
			}
			
 			//Número de radicado
			if (String.Compare(e.GridColumn.ColumnName, "radNumber", true) == 0) 
			{
				// In the analysis database the radNumber is written as plain encoded text;
				// otherwise it becomes the same openBACase link as in FieldRenderCase.
				if (analysisUtil.IsAnalysisDatabase ()) {
					H.W (EncodeHtml (fieldData.ToString ()));
				} else {
					int idWFClass = 0;
					
					try
					{
						idWFClass = Convert.ToInt32(e.drData["IDWFCLASS"]);
					}
					catch(System.Exception ex){System.Console.WriteLine(ex.Message);}

                    H.W("<a href=\"javascript:openBACase(" +
						e.drData["idCase"].ToString() +
						",'../ListaDetalle/Detalle.aspx?" +
						"idCase=" + e.drData["idCase"].ToString() + 
						"');\">" + EncodeHtml(fieldData.ToString()) + "</a>");
				}

				e.bFieldRendered = true;
				return;
			}			

			if (String.Compare(e.GridColumn.ColumnName, "CurrentTask", true) == 0 ||
				String.Compare(e.GridColumn.ColumnName, "CurrentUser", true) == 0 || 
				String.Compare(e.GridColumn.ColumnName, "CurrentUserName", true) == 0 || 
				String.Compare(e.GridColumn.ColumnName, "CurrentFullName", true) == 0 ||
				String.Compare(e.GridColumn.ColumnName, "CurrentLocation", true) == 0 || 
				String.Compare(e.GridColumn.ColumnName, "CurrentPosition", true) == 0) 
			{
				H.W("<div class=\"cellTable\">");

				// Javascript code to open the preview panel for the current case.
				string sScriptCaseSumary = string.Empty;

				if (e.oUserParam == null || e.oUserParam.GetType() != typeof(CMagicForm.ProcessGridParam))
				{
					sScriptCaseSumary = "onmousedown=\"BADDEvents(event,this);\" onmousemove=\"BADDItemMouseMove(event,this);\" onmouseout=\"BADDMouseOut();\" onclick=\"ShowCaseSumary(" + e.drData["idCase"].ToString() + ")\">";
				}

				
				// Work-item fields come from e.drowData, while case-level fields such as idCase
				// and radNumber still come from e.drData.
				DataRow workitem = e.drowData;
				if (!trackSelectedJust.Contains(workitem["idWorkitem"]) || this.IsAnalysisList)
				{
					string sTask = "•";
					DateTime eDate;

					//Cuando es la admimnistración de trabajo, se coloca la casilla de verificación en cada registro de la comulna Currenttask
					if (e.GridColumn.ShowCheckBox && String.Compare(e.GridColumn.ColumnName, "CurrentTask", true) == 0)
					{
						// Same idCase|idWorkItem|task checkbox value as in FieldRenderCase, with
						// commas in the task name turned into spaces.
						sTask = "<input type=\"checkbox\" name=\"WorkItemAdmin\" value=\"" + e.drData["idCase"].ToString() + "|" + workitem["idWorkItem"].ToString() + "|" + EncodeHtml(workitem["CurrentTask"].ToString().Replace(',',' ')) + "\">";
					}
					else if (Convert.ToInt32(workitem["idTaskType"]) == 11 && e.GridColumn.ColumnName.ToUpper() != "CURRENTUSERNAME")
					{
						eDate = DateTime.MinValue;

						//Fecha de vencimientro extendida
						if (workitem.Table.Columns.Contains("wiExtEstimatedSolutionDate"))
						{
							// Extended date first, then the plain estimated date below if no
							// extended date was found; MinValue when neither is present.
							eDate = IsNull(workitem["wiExtEstimatedSolutionDate"]) ? DateTime.MinValue : Convert.ToDateTime(workitem["wiExtEstimatedSolutionDate"]);
						}
							
						//Fecha de vencimiento 
						if (eDate == DateTime.MinValue && workitem.Table.Columns.Contains("wiEstimatedSolutionDate"))
						{
							eDate = UtilCommons.NullToDateTime(workitem["wiEstimatedSolutionDate"]);
						}

						sTask = "<img src=\"../../img/lista/BombilloReloj.gif\" alt=\"" + CResourceManager.RM.GetString("AltWait") 
							+ " " + LongDate(eDate, bLongDate) + ", " + eDate.ToShortTimeString() 
							+ "\" border=\"0\">";
					}
					//caso ColumnName == CURRENTUSERNAME
					else if (e.GridColumn.ColumnName.ToUpper() == "CURRENTUSERNAME")
					{
						sTask = "";
					}
                   
					//Mostrar contenido del campo en el caso que tenga datos
					if (!IsNull(workitem[e.GridColumn.ColumnName]))
					{
						H.W("<ul class=\"case-item-fields\"><li class=\"case-item-field-item\">" + sTask + "</li>");

						// Fecha de expiración estimada (incluyendo fecha de negocio)
						DateTime extDate = (CWorkflowManager.WfManager.ExtendedDurationSupported && CWorkflowManager.ExtendedDurationEnabled) && workitem.Table.Columns.Contains("wiExtEstimatedSolutionDate") ? (IsNull(workitem["wiExtEstimatedSolutionDate"]) ? DateTime.MinValue : Convert.ToDateTime(workitem["wiExtEstimatedSolutionDate"])) : DateTime.MinValue;

						//Verificar si es el campo Case Current Task, para agregar el texto en la siguiente linea
						if (String.Compare(e.GridColumn.ColumnName, "CurrentTask", true) == 0) 
						{
							string sCurrentTask = workitem["CurrentTask"].ToString();
							// As before, only < and > are escaped in the task name.
							sCurrentTask = sCurrentTask.Replace("<", "&lt;");
							sCurrentTask = sCurrentTask.Replace(">", "&gt;");
							if (!this.IsHistoryAnalysis && !analysisUtil.IsAnalysisDatabase()) 
							{
								H.W("<li class=\"case-item-field-item current-task-text\">");
								// Unlike FieldRenderCase, the URL has no idWorkflow parameter, so
								// this handler makes no database call.
								H.W("<a href=\"javascript:openBACase(" +
									e.drData["idCase"].ToString() + 
									",'../ListaDetalle/Detalle.aspx?idCase=" + e.drData["idCase"].ToString() + 
									"&idWorkitem=" + workitem["idWorkitem"].ToString() + 
									"&idTask=" + workitem["idTask"].ToString() + 
									"');\">" + sCurrentTask + "</a>");

								H.W("</li>");

								//Mostrar icono en Case Current Task
								if(workitem.Table.Columns["idCase"] != null &&
									e.drData.DataView.Table.Columns["radNumber"] != null && 
									workitem.Table.Columns.Contains("TaskState"))
								{
									H.W("<li class=\"case-item-field-item current-task-state\">");
									// Same mapping as FieldRenderCase: Expired is black, Taken
									// red, ExpiresToday yellow and ExpiresInTheFuture green. Other
									// states leave the item empty.
									switch(TaskUtility.GetTaskState(UtilCommons.NullToDateTime(workitem["TaskState"]), extDate))
									{
										case ETaskState.Expired:
											H.W("<div class= \"icon \" style=\"background-image:url(../../img/lista/CaseBlack.png);cursor:pointer\"      " + 
												"radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
												" idCase=\"" + workitem["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
											break;

										case ETaskState.Taken:
											H.W("<div class= \"icon \" style=\"background-image:url(../../img/lista/CaseRed.png);cursor:pointer\"        " + 
												"radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
												" idCase=\"" + workitem["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
											break;

										case ETaskState.ExpiresToday:
											H.W("<div class= \"icon \" style=\"background-image:url(../../img/lista/CaseYellow.png);cursor:pointer\"     " + 
												"radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
												" idCase=\"" + workitem["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
											break;
												
										case ETaskState.ExpiresInTheFuture:
											H.W("<div class= \"icon \" style=\"background-image:url(../../img/lista/CaseGreen.png);cursor:pointer\"      " + 
												"radNumber=\"" + EncodeHtml(e.drData["radNumber"]) + "\"" +
												" idCase=\"" + workitem["idCase"].ToString() + "\" " + sScriptCaseSumary + "</div>");
											break;
									}
									H.W("</li>");
								}
							}
							else
							{
								H.W(sCurrentTask);
							}
						}
						else 
						{
							// Other current-* columns show the encoded field value.
							H.W(EncodeHtml(workitem[e.GridColumn.ColumnName].ToString()));
						}

						H.W("</div>");
					}
					if (!IsAnalysisList)
					{
						trackSelectedJust.Add(workitem["idWorkitem"], null);
					}
				}
				H.W("</div>");

				e.bFieldRendered = true;
				return;
			}

			//Si el gridcolumn es Fecha de vencimiento (estimada o extendida)
			if (String.Compare(e.GridColumn.ColumnName, "wiEstimatedSolutionDate", true) == 0 ||
				String.Compare(e.GridColumn.ColumnName, "wiExtEstimatedSolutionDate", true) == 0) 
			{
				H.W ("<div class=\"expiration-date\">");
				ArrayList indexWorkitems = new ArrayList ();

				DataRow workitem = e.drowData;
				// Single-row form of the solution-date branch: type 12 rows get a spacer, and
				// other rows with a value get a bullet and the date.
				if ((!trackSelectedJust.Contains (workitem ["idWorkitem"]) || this.IsAnalysisList) &&
					Convert.ToInt32 (workitem ["idTaskType"]) != 12) 
				{
					if (workitem [e.GridColumn.ColumnName] != DBNull.Value) 
					{
						if (!indexWorkitems.Contains (workitem ["idWorkItem"])) 
						{
							H.W ("<span class=\"" + e.sGridRowClassName + "\"><span>•</span><span>");
							H.W (LongDate (workitem [e.GridColumn.ColumnName], bLongDate));
							H.W ("</span>");
							indexWorkitems.Add (workitem ["idWorkItem"]);
						}

						if (!this.IsAnalysisList) {
							trackSelectedJust.Add (workitem ["idWorkitem"], null);
						}
					}
				}
				else
				{
					if (!indexWorkitems.Contains (workitem ["idWorkItem"]))
					{
						H.W ("<div class=\"" + e.sGridRowClassName + "\" valign=\"top\">");
						H.W ("<span align=\"center\">" + "" + "</span>");
						H.W ("<span align=\"center\">" + "<br>" + "</span>");
						H.W ("</div>");

						indexWorkitems.Add (workitem ["idWorkItem"]);
					}
				}

                H.W("</span>");
				e.bFieldRendered = true;
				return;
			}


			//Fecha de Creación del caso
			if (String.Compare(e.GridColumn.ColumnName, "wiEntryDate", true) == 0)
			{
				H.W("<div class=\"creation-date\">");

				// Single-row entry date. A null date leaves only the creation-date wrapper.
				DataRow workitem = e.drowData;
				if (!trackSelectedJust.Contains(workitem["idWorkitem"]) || this.IsAnalysisList)
				{
					if (workitem[e.GridColumn.ColumnName] != DBNull.Value)
					{
						H.W("<div class=\"" + e.sGridRowClassName + "\"><span>•</span><span>");
						H.W(LongDate(workitem[e.GridColumn.ColumnName], bLongDate));
						H.W("</span></div>");
					}
					if (!this.IsAnalysisList)
					{
						trackSelectedJust.Add(workitem["idWorkitem"], null);
					}
				}
				H.W("</div>");
				e.bFieldRendered = true;
				return;
			}


			//Campo Asignado a
			if (String.Compare(e.GridColumn.ColumnName, "wassignee", true) == 0) 
			{
				H.W("<div class=\"user\">");

				// The assignee name is encoded. A null assignee shows the GridColValue_NotAssigned
				// resource text.
				DataRow workitem = e.drowData;
				if (!trackSelectedJust.Contains(workitem["idWorkitem"]) || this.IsAnalysisList)
				{
					H.W("<div class=\"" + e.sGridRowClassName + "\"><span>•</span><span>");
						if (workitem[e.GridColumn.ColumnName] != System.DBNull.Value)
						{							
							H.W(EncodeHtml(workitem[e.GridColumn.ColumnName].ToString()));
						}
						else
						{
							H.W(CResourceManager.RM.GetString("GridColValue_NotAssigned"));
						}	
					H.W("</span></div>");

					if (!this.IsAnalysisList)
					{
						trackSelectedJust.Add(workitem["idWorkitem"], null);
					}
				}
				H.W("</div>");
				e.bFieldRendered = true;
				return;
			}

			// Same fallback as FieldRenderCase for bar-graphic and link-button columns that have
			// no name-specific branch.
			if (e.GridColumn.GridColumnType != EGridColumnType.DATA)
			switch (e.GridColumn.GridColumnType)
			{
				case EGridColumnType.BARGRAPHICS:
					CPercentageColumnArgs args = (CPercentageColumnArgs)e.GridColumn.UserData;
					int iVal = IsNull(e.drData[args.sColumnName]) ? 0 : Convert.ToInt32(e.drData[args.sColumnName]);
					// Same arithmetic as before: the percentage of iTopValue in integer math,
					// doubled into pixels, and 0 when the top value is not positive.
					int iWeight = args.iTopValue > 0 ? Convert.ToInt32(100 * iVal/args.iTopValue): 0;
					H.W("<table width = \"90%\"><tr><td align=\"left\">" +
						"<img src=\"../../img/Separador/PercentegeBar.bmp\" height = \"10px\" width=\"" + iWeight * 2 + "\">" +
						"</td></tr></table>");
					e.bFieldRendered = true;
					break;
				case EGridColumnType.HTMLLINKBUTTON:
					CStringDataColumnArgs strArgs = (CStringDataColumnArgs)e.GridColumn.UserData;
					string strVal = strArgs.sStringData;
					if(strArgs.oColumnsData.Count > 0) 
					{
						object[] oParams = new object[strArgs.oColumnsData.Count];
						for(int i = 0; i < strArgs.oColumnsData.Count; i ++)
						{
							// Null source columns become "-1" before being formatted into the link
							// template.
							oParams[i] = IsNull(e.drData[strArgs.oColumnsData[i].ToString()]) ? "-1" : e.drData[strArgs.oColumnsData[i].ToString()];
						}
						strVal = string.Format(strVal, oParams);
					}
					this.H.A(strVal, String.Empty, String.Empty, String.Empty, String.Empty, e.GridColumn.ColumnDisplayName);
					break;
			}
        }
		#endregion 
	}
}
