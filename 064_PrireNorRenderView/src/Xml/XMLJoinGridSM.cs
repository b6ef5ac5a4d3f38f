using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.Controls;
using PrireNor.Render.Model;
using PrireNor.Rules;
using PrireNor.WFES;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.BusinessRules.Rules;
using PrireNor.Defs.AppDomains.Interfaces;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class represents an XMLJoinGridSM
	/// </summary>
	public class XMLJoinGridSM : XMLJoinGrid
	{
		/// <summary>
		/// Collection of list of visibles that represent the columns in each construction process in each column in the OP
		/// </summary>
		private Dictionary<string, bool> VisibleColumnsList = new Dictionary<string, bool>();

		/// <summary>
		/// Collection of list of visibles that represent the cells in each construction process in each cell in the OP with r.i
		/// </summary>
		private Dictionary<string, bool> VisibleCellList = new Dictionary<string, bool>();

		/// <summary>
		/// Collection of list of enables using columns on each construction process
		/// </summary>
		private Dictionary<string, bool> EditableColumnsList = new Dictionary<string, bool>();

		/// <summary>
		/// Collection of list of required using columns on each construction process
		/// </summary>
		private Dictionary<string, bool> RequiredColumnsList = new Dictionary<string, bool>();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLJoinGridSM(JoinGrid control)
			: base(control)
		{
		}

		/// <summary>
		/// Renders the control as an XML element
		/// </summary>
		/// <param name="context">Render context</param>
		public override void Render(RenderContext context)
		{
			XMLRenderContext xmlContext = (XMLRenderContext)context;
			xmlContext.StartElement("GridSM");

			// The attributes, forms and row values are all written by RenderAttributes through
			// this base call.
			base.Render(context);

			xmlContext.EndElement();
		}

		/// <summary>
		/// This method renders the render attributes.
		/// </summary>
		/// <param name="context">Render context</param>
		public override void RenderAttributes(RenderContext context)
		{
			base.RenderAttributes(context);

			XMLRenderContext xmlContext = (XMLRenderContext)context;
			JoinGridSM control = (JoinGridSM)Control;

			xmlContext.WriteAttribute("AllowAdd", System.Convert.ToString(control.AllowAdd));
			xmlContext.WriteAttribute("AddLabel", System.Convert.ToString(control.AddLabel));
			xmlContext.WriteAttribute("AllowDelete", System.Convert.ToString(control.AllowDelete));
			xmlContext.WriteAttribute("DeleteLabel", System.Convert.ToString(control.DeleteLabel));
			xmlContext.WriteAttribute("AllowEdit", System.Convert.ToString(control.AllowEdit));
			xmlContext.WriteAttribute("EditLabel", System.Convert.ToString(control.EditLabel));
			xmlContext.WriteAttribute("EntityDisplayName", System.Convert.ToString(control.EntityDisplayName));
			// The rule evaluation that follows fills the visibility, editability and requirement
			// dictionaries. RenderDisplayForm and RenderValues read them, so it must run first.
			// With no rows the dictionaries stay empty and every rule-driven column is left out. Each
			// evaluation starts from empty dictionaries, so the same instance can render again.
			var groupByXPath = control.GetGroupByXPath();
			xmlContext.WriteAttribute("GroupByXPath", groupByXPath);

			// Evaluate the Rules
			EvaluateRulesVER(xmlContext);

			// Build Render Info
			RenderDisplayForm(xmlContext);
			// The add and edit form elements are written only when the grid allows them.
			if (control.AllowAdd)
			{
				RenderAddForm(xmlContext);
			}
			if (control.AllowEdit)
			{
				RenderEditForm(xmlContext);
			}
			RenderSummary(xmlContext);
			RenderValues(xmlContext);
		}

		/// <summary>
		/// Renders the display form.
		/// </summary>
		/// <param name="renderContext">The render context.</param>
		private void RenderDisplayForm(XMLRenderContext renderContext)
		{
			JoinGridSM control = (JoinGridSM)Control;

			renderContext.StartElement("DisplayForm");
			// Iterates by index because the dictionary keys include the column position.
			for (int i = 0; i < control.Columns.Count; i++)
			{
				// Write column
				GridColumn column = (GridColumn)control.Columns[i];
				string xpath = column.GetXpath();
				// The key is the column xpath plus its index, so two columns on the same xpath
				// stay apart. For example, "Amount" at index 2 gives "Amount_2".
				var keyVisible = xpath + "_" + i;
				string xpathComplete = xpath;
				// A column is shown when any row made it visible. The Count check avoids a
				// missing-key lookup when no rows were evaluated. Editability is set from the
				// first row's result before the list check below reads it.
				if (VisibleColumnsList.Count > 0 && VisibleColumnsList[keyVisible])
				{
					((PrireNor.Render.Controls.Control)column.Control).Editable = EditableColumnsList[keyVisible];
					ControlRender renderer = XMLControlFactory.Instance.GetControl(column.Control);
					if (renderer == null)
					{
						// Every visible column must have a renderer; an unsupported control stops
						// the whole grid render.
						throw new NotRendereableException(string.Format("Cannot render the grid column xpath {0}", xpathComplete));
					}
					var gedColumnControl = column.Control;
					if (gedColumnControl is PrireNor.Render.Controls.List)
					{
						var control2 = (PrireNor.Render.Controls.List)XMLControlFactory.Instance.GetControl(gedColumnControl).Control;
						// For read-only list columns, the options become the distinct entities
						// found in the grid rows.
						if (!control2.Editable)
						{
							control2.ListValues = this.OptionsListNoEdit(renderContext, column);
						}
					}
					renderer.Render(renderContext);
				}
			}
			// Hidden columns skip rule evaluation; only their Visible flag decides.
			foreach (Hidden column in control.HiddenColumns)
			{
				if (column.Visible)
				{
					XMLControlFactory.Instance.GetControl(column).Render(renderContext);
				}
			}
			renderContext.EndElement();
		}

		/// <summary>
		/// Renders the add form.
		/// </summary>
		/// <param name="renderContext">The render context.</param>
		private void RenderAddForm(XMLRenderContext renderContext)
		{
			JoinGridSM control = (JoinGridSM)Control;

			renderContext.StartElement("AddForm");

			// Displays the forms that should be shown on add event
			renderContext.WriteAttribute("IdForm", System.Convert.ToString(control.IdAddForm));

			renderContext.EndElement();
		}

		/// <summary>
		/// Renders the edit form.
		/// </summary>
		/// <param name="renderContext">The render context.</param>
		private void RenderEditForm(XMLRenderContext renderContext)
		{
			JoinGridSM control = (JoinGridSM)Control;

			renderContext.StartElement("EditForm");

			// Displays the forms that should be shown on edit event
			renderContext.WriteAttribute("IdForm", System.Convert.ToString(control.IdEditForm));

			renderContext.EndElement();
		}

		/// <summary>
		/// Renders the values for this grid
		/// </summary>
		/// <param name="renderContext">The render context.</param>
		private void RenderValues(XMLRenderContext renderContext)
		{
			var control = (JoinGridSM)Control;

			// Rows are read again here, so the row keys must match those used in EvaluateRulesVER.
			GridHandler controlHandler = new GridHandler();
			controlHandler.CreateGridHandler(control, renderContext.Request.IdLanguage);

			renderContext.StartElement("Values");

			IList rows = controlHandler.GetValuesTO();

			string sXpath = control.Xpath;

			foreach (RowItemValueTO currentRow in rows)
			{
				renderContext.StartElement("Row");

				// Same row XPath format as in EvaluateRulesVER. For example, Xpath "Grid" and key
				// 7 give "Grid[id=7]".
				string rowXpath = sXpath + "[id=" + currentRow.Key + "]";
				renderContext.WriteAttribute("XPath", rowXpath);

				for (int i = 0; i < control.Columns.Count; i++)
				{
					GridColumn column = (GridColumn)control.Columns[i];
					string xpath = column.GetXpath();
					var gedColumnControl = column.Control;
					var keyVisible = xpath + "_" + i;
					// Cell key, for example "Grid[id=7].Amount_2".
					var keyVisibleCell = rowXpath + "." + xpath + "_" + i;
					var xpathComplete = xpath;

					// An Item is written only when both the column and this cell are visible, so a
					// row can have fewer items than there are columns.
					if (VisibleColumnsList.Count > 0 && VisibleColumnsList[keyVisible] && VisibleCellList.Count > 0 && VisibleCellList[keyVisibleCell])
					{
						renderContext.StartElement("Item");

						// A null xpath reads the row value under an empty path.
						if (xpath == null)
						{
							xpath = "";
						}

						renderContext.WriteAttribute("XPath", xpath);

						object valueObj = currentRow.GetValue(xpath);

						string displayValue = string.Empty;

						// Option List values are rendered to its Key
						if (valueObj is BaseEntity)
						{
							BaseEntity entity = (BaseEntity)valueObj;
							if (gedColumnControl is PrireNor.Render.Controls.List)
							{
								if (entity != null)
								{
									var control2 = (PrireNor.Render.Controls.List)XMLControlFactory.Instance.GetControl(gedColumnControl).Control;
									if (control2.DisplayAttrib != null)
									{
										// Find Attribute for display
										var attrib = CEntityManager.GetEntity(entity.getIdEnt()).Attributes[control2.DisplayAttrib];

										// Read service
										displayValue = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringEntity(
											attrib.Id,
											entity.getId(),
											entity.getXPath(control2.DisplayAttrib).ToString());
									}
								}
							}

							valueObj = entity.getId();
						}

						// An ArrayList value is treated as uploaded files, and no Value or Text
						// attribute is written for it.
						if (valueObj is System.Collections.ArrayList)
						{
							RenderUploadFiles(valueObj, renderContext);
						}
						else
						{
							renderContext.WriteAttribute("Value", XMLUtil.FormatToXML(valueObj));
							renderContext.WriteAttribute("Text", displayValue);
						}

						renderContext.EndElement();
					}
				}

				// Hidden column values follow the visible items inside the same Row.
				this.RenderHiddenValues(control.HiddenColumns, renderContext, currentRow);

				renderContext.EndElement();
			}
			renderContext.EndElement();
		}

		/// <summary>
		/// Renders the summary.
		/// </summary>
		/// <param name="renderContext">The render context.</param>
		private void RenderSummary(XMLRenderContext renderContext)
		{
			JoinGridSM control = (JoinGridSM)Control;
			// The Summary element is opened on the first column that has an operation, so no empty
			// Summary element is written.
			bool startSummaryTag = false;
			foreach (GridColumn column in control.Columns)
			{
				if (column.SummaryOperation != null)
				{
					if (!startSummaryTag)
					{
						renderContext.StartElement("Summary");
						startSummaryTag = true;
					}
					renderContext.StartElement("Column");
					renderContext.WriteAttribute("Caption", column.SummaryOperation.Caption);
					renderContext.WriteAttribute("Operation", column.SummaryOperation.Operation.ToString());
					// Summary columns ignore rule visibility; a column hidden for every row still
					// gets its summary entry.
					renderContext.WriteAttribute("XPath", column.GetXpath());
					renderContext.EndElement();
				}
			}
			if (startSummaryTag)
			{
				renderContext.EndElement();
			}
		}

		/// <summary>
		/// Options the lists no edit.
		/// </summary>
		/// <param name="renderContext">The render context.</param>
		/// <param name="gridColumn">The grid column.</param>
		/// <returns>The distinct option items found in the grid rows</returns>
		private ArrayList OptionsListNoEdit(XMLRenderContext renderContext, GridColumn gridColumn)
		{
			// Returns one ItemValueTO per distinct entity id, in order of first appearance;
			// non-entity values are skipped.
			var listItems = new ArrayList();
			var control = (JoinGridSM)Control;
			GridHandler controlHandler = new GridHandler();
			controlHandler.CreateGridHandler(control, renderContext.Request.IdLanguage);
			IList rows = controlHandler.GetValuesTO();

			// Holds the keys already added, used for de-duplication.
			ArrayList list = new ArrayList();

			foreach (RowItemValueTO currentRow in rows)
			{
				string otherXpath = string.Empty;
				var control2 = gridColumn.Control;
				{
					// Reads the xpath from the column control rather than from GetXpath.
					otherXpath = ((PrireNor.Render.Controls.Control)control2).Xpath;
				}

				if (otherXpath == null)
				{
					otherXpath = "";
				}

				object valueObj = currentRow.GetValue(otherXpath);
				// The column control must be a List, or this cast throws.
				var control3 = (PrireNor.Render.Controls.List)XMLControlFactory.Instance.GetControl(control2).Control;

				if (valueObj is BaseEntity)
				{
					BaseEntity entity = (BaseEntity)valueObj;

					ItemValueTO item = new ItemValueTO();

					if (entity != null)
					{
						if (control3.DisplayAttrib != null)
						{
							// Each configured attribute is stored under its own name and must
							// resolve to a value, because ToString is called on it.
							item.Values.Add(control3.DisplayAttrib, entity.getXPath(control3.DisplayAttrib).ToString());
						}

						if (control3.AdditionalAttrib != null)
						{
							item.Values.Add(control3.AdditionalAttrib, entity.getXPath(control3.AdditionalAttrib).ToString());
						}

						if (control3.BusinessAttribute != null)
						{
							item.Values.Add(control3.BusinessAttribute, entity.getXPath(control3.BusinessAttribute).ToString());
						}

						item.Key = entity.getId();

						// When the same entity appears in several rows, the first occurrence wins.
						if (!list.Contains(item.Key))
						{
							list.Add(item.Key);
							listItems.Add(item);
						}
					}
				}
			}

			return listItems;
		}

		/// <summary>
		/// Renders the upload files.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="renderContext">The render context.</param>
		private void RenderUploadFiles(object values, XMLRenderContext renderContext)
		{
			ArrayList valuesObj = (ArrayList)values;
			// An empty list writes no Files element.
			if (valuesObj.Count > 0)
			{
				renderContext.StartElement("Files");
				// Every element must be a FileUploadRecord, or the foreach cast throws.
				foreach (FileUploadRecord entity in valuesObj)
				{
					renderContext.StartElement("File");

					renderContext.WriteAttribute("FileName", entity.getXPath("fileName").ToString());

					renderContext.EndElement();
				}

				renderContext.EndElement();
			}
		}

		/// <summary>
		/// Renders the values for the hidden columns of the grid
		/// </summary>
		/// <param name="alHidden">List of hidden values</param>
		/// <param name="renderContext">the render context.</param>
		/// <param name="row">Row Item</param>
		private void RenderHiddenValues(ArrayList alHidden, XMLRenderContext renderContext, RowItemValueTO row)
		{
			foreach (Hidden column in alHidden)
			{
				if (column.Visible)
				{
					renderContext.StartElement("Item");
					string xpath = column.Xpath;
					if (xpath == null)
					{
						xpath = "";
					}
					object valueObj = row.GetValue(xpath);
					// Hidden columns never carry display text.
					string displayValue = string.Empty;

					//List Values are rendered to its Key
					if (valueObj is BaseEntity)
					{
						// Entities are written as their id, as for visible columns.
						valueObj = ((BaseEntity)valueObj).getId();
					}

					renderContext.WriteAttribute("XPath", xpath);
					renderContext.WriteAttribute("Value", XMLUtil.FormatToXML(valueObj));
					renderContext.WriteAttribute("Text", displayValue);

					renderContext.EndElement();
				}
			}
		}

		/// <summary>
		/// Runs rule by its given id
		/// </summary>
		/// <param name="renderContext">The render context.</param>
		/// <param name="idRule">
		///Indicates the id rule to process
		///</param>
		/// <param name="xpathContext">String with the XPath context</param>
		/// <returns>
		/// Boolean value with the rule result
		/// </returns>
		protected bool Evaluate(XMLRenderContext renderContext, Guid idRule, string xpathContext)
		{
			//Check whether we must transform the rule id or not
			if (idRule == SystemRule.FALSE_GUID || idRule == Guid.Empty)
			{
				//Returns the false command for an empty rule
				return false;
			}

			// An empty rule id or FALSE_GUID has already returned false above, so a column with no
			// visibility rule is hidden. TRUE_GUID also skips the engine. Otherwise a null engine
			// result converts to false.
			if (idRule == SystemRule.TRUE_GUID)
			{
				//Returns the true command for an empty rule
				return true;
			}

			//Execute new evaluated rule
			return Convert.ToBoolean(this.ProcessRule(renderContext, idRule, xpathContext));
		}

		/// <summary>
		/// Runs rule by its given id
		/// </summary>
		/// <param name="renderContext">The render context.</param>
		/// <param name="idRule">
		///Indicates the id rule to process
		///</param>
		/// <param name="xpathContext">String with the XPath context</param>
		/// <returns>
		/// Object with the rule result
		/// </returns>
		protected object ProcessRule(XMLRenderContext renderContext, Guid idRule, string xpathContext)
		{
			CAPIWorkItem workItem = null;
			// The credential and process are looked up again on every call. EvaluateRulesVER can
			// call this three times per cell, so 10 rows by 4 columns means up to 120 calls.
			CCredential credential = this.FindCurrentCredential();
			CProcess processInstance = CProcessManager.getProcessInstance(credential, renderContext.Request.IdCase);

			// An existing work item is used when the request has one; otherwise a new one is built
			// on the case's process.
			if (renderContext.Request.IdWorkitem > 0)
			{
				workItem = processInstance.getWorkItemById(renderContext.Request.IdWorkitem).APIWorkItem;
			}
			else
			{
				workItem = new CAPIWorkItem(processInstance);
			}

			object valueResult;
			try
			{
				// The rule runs against the entity type of the scope's base entity.
				int idEnt = workItem.Scope.getBaseEntity(true).getIdEnt();

				valueResult = CRuleEngine.processRule(idRule, "", xpathContext, credential, true, workItem, idEnt);
			}
			catch (CValidationException)
			{
				// Validation exceptions pass through unchanged for callers that handle them.
				throw;
			}
			catch (Exception ex)
			{
				// Other failures are wrapped with the rule id; only the original message is
				// carried over.
				throw new ApplicationException(string.Format("Error processing Rule = {0}; Error: {1}", idRule, ex.Message));
			}

			return valueResult;
		}

		/// <summary>
		/// Finds the current credential.
		/// </summary>
		/// <returns>The credential of the current user</returns>
		protected CCredential FindCurrentCredential()
		{
			PrireNor.Organization.CUserManager um = new PrireNor.Organization.CUserManager();
			var user = um.GetCUser();
			return new CCredential(user);
		}					

		/// <summary>
		/// It evaluates all rules for each grid row 
		/// </summary>
		/// <param name="renderContext">The render context.</param>
		private void EvaluateRulesVER(XMLRenderContext renderContext)
		{
			JoinGridSM control = (JoinGridSM)Control;
			GridHandler controlHandler = new GridHandler();
			controlHandler.CreateGridHandler(control, renderContext.Request.IdLanguage);

			IList rows = controlHandler.GetValuesTO();
			string sXpath = control.Xpath;

			VisibleColumnsList.Clear();
			VisibleCellList.Clear();
			EditableColumnsList.Clear();
			RequiredColumnsList.Clear();

			foreach (RowItemValueTO currentRow in rows)
			{
				// A repeated row key overwrites the earlier cell entry in VisibleCellList.
				string rowXpath = sXpath + "[id=" + currentRow.Key + "]";
				var keyVisibleCell = rowXpath;
				for (int i = 0; i < control.Columns.Count; i++)
				{
					GridColumn column = (GridColumn)control.Columns[i];
					string xpath = column.GetXpath();
					var keyVisible = xpath + "_" + i;
					var gedColumnControl = column.Control;

					var visible = true;
					var enabled = true;
					var required = false;
					// The column control must be both a SimpleControl and a Control for the casts
					// here and below.
					var guidRule = ((PrireNor.Render.Controls.SimpleControl)(object)gedColumnControl).VisibleRule;
					visible = Evaluate(renderContext, guidRule, rowXpath);
					// Each cell keeps its own visibility, read by RenderValues.
					VisibleCellList[keyVisibleCell + "." + keyVisible] = visible;

					// Add the evaluation to the dictionary list of visibility columns
					if (VisibleColumnsList.ContainsKey(keyVisible))
					{
						// Column visibility is the OR over rows: one visible row shows the column.
						VisibleColumnsList[keyVisible] = VisibleColumnsList[keyVisible] || visible;
					}
					else
					{
						VisibleColumnsList.Add(keyVisible, visible);
					}

					PrireNor.Render.Controls.Control control1 = (PrireNor.Render.Controls.Control)(object)gedColumnControl;
					enabled = Evaluate(renderContext, control1.EditableRule, rowXpath);

					// Add the evaluation to the dictionary list of editable columns
					if (!EditableColumnsList.ContainsKey(keyVisible))
					{
						EditableColumnsList.Add(keyVisible, enabled);
					}

					required = Evaluate(renderContext, control1.RequiredRule, rowXpath);

					// Add the evaluation to the dictionary list of required columns
					if (!RequiredColumnsList.ContainsKey(keyVisible))
					{
						RequiredColumnsList.Add(keyVisible, required);
					}
				}
			}
		}
	}
}
