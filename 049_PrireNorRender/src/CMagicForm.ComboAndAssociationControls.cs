/*
 * Renders the form's lookup controls as HTML. dCombo writes a select list and dComboInput a code
 * text box paired with a select. For read-only renders, GetValueComboNoEditable writes plain text.
 * dAssociation writes a two-sided association table. Each combo first calls
 * fixForOldDangerousCombos, which can rewrite the render's name, prefix and related entity, and
 * only then reads the current id through GetAttId. Every control ends by passing its markup to
 * RenderLabelAndControl. dAssociation keeps its selected item and flip state between postbacks in
 * hidden fields that it writes itself and reads back at the start of the next render.
 */
#region Using
using System;
using System.Collections;
using System.Text;
using System.Web.SessionState;

using PrireNor.Defs;
using PrireNor.Render;
using PrireNor.Render.Util;
using PrireNor.Render.ExceptionManagement;

using PrireNor.Util;
using PrireNor.PAL.Util;
using PrireNor.BL;

using Aspose.Cells;

using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;

using XPathSupport = PrireNor.PAL.Util.BACEntityManagerUtil;
using System.Text.RegularExpressions;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;
using System.Data;
using System.Net.Mail;
using Prirenor.Interfaces.Entities;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Injection;
using Prirenor.Injection.ServiceLocator;
using Prirenor.BusinessEntities.Forms;
#endregion

namespace PrireNor.Render
{
	public partial class CMagicForm : IMagicForm, IDisposable
	{
		#region Common Logic Rendering
		/// <summary>Renders a combo with display and clear
		/// </summary>
		/// <param name="sPF">Current prpoperty form</param>
		/// <param name="sFilterValueCombo">Filter value passed from the client</param>
		protected virtual void dCombo(ref SPropertyForm sPF, string sFilterValueCombo)
		{
			// A combo without a related entity has no choices to list, so a missing idEntRelated
			// is an error naming the render.
			if (IsEmpty(sPF.idEntRelated))
			{
				//Throws an exception because this combo did't load the related fields by some reason.
				throw new System.ApplicationException(string.Format(CResourceManager.RM.GetString("ComboNoRelatedEntity"), sPF.idRender));
			}
			//Solves some problems with the combos created by the old wizzards created by some other workitems
			fixForOldDangerousCombos(ref sPF);
			// Must follow fixForOldDangerousCombos, since the id is read at the possibly rewritten
			// path. bValueFromRenderDefault records whether the id came from a default.
			bool bValueFromRenderDefault = false;
			object oValue = GetAttId(ref sPF, ref bValueFromRenderDefault);
			//Validates the Filter Attribute, by default have the idRender reference
			if (IsNull(sPF.sFilterAttrib))
				sPF.sFilterAttrib = sFilterValueCombo = "";

			sFilterValueCombo = sFilterValueCombo.Replace("\"", "'");

			StringBuilder sbHTMLCtrl = new StringBuilder();

			// When DisplayValue rejects the render, only the label is written. Editable renders
			// get a select; others get read-only text.
			if (DisplayValue(sPF))
			{
				if (sPF.isEditable)
				{
					string sValue = string.Empty;
					EDataType eValueType2 = EDataType.VarChar;
					EDataType eValueType = EDataType.VarChar;
					DataView drCur;

					CEntity entity = GetEntityInstance(Convert.ToInt32(sPF.idEntRelated), null);
					// In scope mode, non-virtual entities are filtered by XPath. Virtual entities
					// use XPath only when not replicated and the filter refers to a non-virtual
					// attribute. Otherwise the filter is rewritten and GetComboDataTable is used.
					if (GetScopeEnabled() == true)
					{
						//For non-virtual entities, it will use just the XPath for selecting the related entities
						if (entity.SourceType != EntitySourceType.Virtual)
						{
							drCur = GetComboDataTableUsingXPath(sPF, sFilterValueCombo, oValue, ref sValue, ref eValueType2, ref eValueType);
						}
						else
						{
							// If property value is virtual don't use xpath
							// If there is 1 OR the replicated is false, query database
							if (!entity.Replicated && CEMUtil.containsAttibuteNotVirtual(sFilterValueCombo, entity))
							{
								drCur = GetComboDataTableUsingXPath(sPF, sFilterValueCombo, oValue, ref sValue, ref eValueType2, ref eValueType);
							}
							else
							{
								// Removes a .id that follows a word, e.g. customer.id = 5 becomes
								// customer= 5.
								Regex exp = new Regex(@"((?:\w|\d)+)(?:\.id){1}(?:\s*|[!=<>]*)");
								sFilterValueCombo = exp.Replace(sFilterValueCombo, "$1");

								drCur = GetComboDataTable(sPF, sFilterValueCombo, oValue, ref sValue, ref eValueType2, ref eValueType, bValueFromRenderDefault).DefaultView;
							}

							//If the current render has a filter that is bound to other, use AppendOVScript render to specify this dependency for every possible value in this select
							sbHTMLCtrl.Append(AppendOVScript(sPF.sNamePrefix + sPF.sName, !IsNull(oValue) ? oValue.ToString() : "", RenderType.LookupRenderType));
						}
					}
					else
					{
						drCur = GetComboDataTable(sPF, sFilterValueCombo, oValue, ref sValue, ref eValueType2, ref eValueType, bValueFromRenderDefault).DefaultView;
					}

					// Index of an extra display column, or -1 when there is none; its value is
					// appended after a dash in each option.
					int nAditionalDisplayIndex = GetAdditionalAttribDisplayIndex(sPF, drCur.Table);

					string sOnChange = "";
					// With iSubmitOnChange equal to 1, a change calls BASubmitOnChance with the
					// render id. Otherwise it calls BAInputValueChanged.
					if (sPF.iSubmitOnChange == 1)
					{
						sOnChange = " onChange=\"BASubmitOnChance(" + sPF.idRender + ");\" ";
					}
					else
					{
						sOnChange = " onChange=\"BAInputValueChanged();\" ";
					}

					//Displays the select as list
					string sCssSize = "1";
					// DisplayAsList shows the select as a 5-row list unless ComboListSize
					// overrides it. An unparsable ComboListSize leaves size at 0, because TryParse
					// zeroes its out value on failure.
					if (sPF.RenderEx.ContainsKey("DisplayAsList") && UtilCommons.ReadBoolean(sPF.RenderEx["DisplayAsList"].ToString()))
					{
						int size = 5;
						if (sPF.RenderEx.Contains("ComboListSize"))
						{
							int.TryParse(sPF.RenderEx["ComboListSize"].ToString(), out size);
						}
						sCssSize = size.ToString();
					}

					SetFirstFocableRender(sPF.sNamePrefix + sPF.sName, sPF.idRender);
					sbHTMLCtrl.AppendFormat("<select size=\"{0}\"  name=\"", sCssSize);
					sbHTMLCtrl.Append(sPF.sNamePrefix);
					sbHTMLCtrl.Append(sPF.sName);
					sbHTMLCtrl.Append("\"");
					sbHTMLCtrl.Append(GetJSHelpCtrl(sPF));
					sbHTMLCtrl.Append(sOnChange);
					sbHTMLCtrl.Append(">"); //Fin select
					// A blank first option lets the user clear the selection.
					sbHTMLCtrl.Append("<option value=\"\">--------------------");
					foreach (DataRowView row in drCur)
					{
						sbHTMLCtrl.Append("<option");
						// Column 0 of each row holds the key, and the option whose key equals the
						// current id as text is selected.
						sbHTMLCtrl.Append((!(IsNull(oValue)) && row[0].ToString() == oValue.ToString()) ? " selected " : " ");
						sbHTMLCtrl.Append("value=");
						sbHTMLCtrl.Append(row[0].ToString());
						sbHTMLCtrl.Append(">");
						// The label comes from the column named sValue, with trailing spaces
						// trimmed, and is formatted for eValueType2.
						sbHTMLCtrl.Append(FormatValueToRender(row[sValue].ToString().TrimEnd(' '), eValueType2, true, true));
						if (nAditionalDisplayIndex != -1)
						{
							sbHTMLCtrl.Append("-");
							sbHTMLCtrl.Append(FormatValueToRender(row[nAditionalDisplayIndex].ToString().TrimEnd(' '), eValueType, true, true));
						}
					}
					sbHTMLCtrl.Append("</select>");
				}
				else
				{
					// Read-only renders show the looked-up display text instead of a list.
					GetValueComboNoEditable(sPF, oValue, bValueFromRenderDefault, ref sbHTMLCtrl);
				}
			}
			RenderLabelAndControl(sPF, sbHTMLCtrl, oValue);
		}

		protected virtual void dComboInput(SPropertyForm sPF, string sFilterValueCombo)
		{
			//Validates the Filter Attribute, by default have the idRender reference
			if (IsNull(sPF.sFilterAttrib))
				sPF.sFilterAttrib = sFilterValueCombo = "";

			if (IsEmpty(sPF.idEntRelated))
			{
				//Throws an exception because this combo did't load the related fields by some reason.
				throw new System.ApplicationException(string.Format(CResourceManager.RM.GetString("ComboNoRelatedEntity"), sPF.idRender));
			}
			//Solves some problems with the combos created by the old wizzards created by some other workitems
			fixForOldDangerousCombos(ref sPF);
			bool bValueFromRenderDefault = false;
			object oValue = GetAttId(ref sPF, ref bValueFromRenderDefault);


			StringBuilder sbHTMLCtrl = new StringBuilder();
			// sLinkSubmit is added to the select's change handler when the render submits on
			// change.
			string sLinkSubmit = "";
			if (sPF.iSubmitOnChange == 1)
			{
				sLinkSubmit = " BASubmitOnChance(" + sPF.idRender + ");";
			}

			if (DisplayValue(sPF))
			{
				if (sPF.isEditable)
				{
					// The text box is 2 characters wide unless RenderEx sets Size.
					int nlen = (sPF.RenderEx.Contains("Size")) ? Convert.ToInt32(sPF.RenderEx["Size"]) : 2;

					// The text box carries the hidden prefix plus the render name, and its key-up
					// handler passes it and the select of the same name without the prefix to
					// combosearch. The select's change handler copies the chosen value back into
					// the text box.
					SetFirstFocableRender(PrireNor.Defs.MagicFormDefs.pfxHidden + sPF.sNamePrefix + sPF.sName, sPF.idRender);
					sbHTMLCtrl.Append("<input name=\"");
					sbHTMLCtrl.Append(PrireNor.Defs.MagicFormDefs.pfxHidden);
					sbHTMLCtrl.Append(sPF.sNamePrefix);
					sbHTMLCtrl.Append(sPF.sName);
					sbHTMLCtrl.Append("\" value=\"");
					sbHTMLCtrl.Append(oValue);
					sbHTMLCtrl.Append("\" lastValue=\"");
					sbHTMLCtrl.Append(oValue);
					sbHTMLCtrl.Append("\" size=\"" + nlen + "\" type=\"text\" onKeyUp=\"combosearch(this, document.frm.");
					sbHTMLCtrl.Append(sPF.sNamePrefix);
					sbHTMLCtrl.Append(sPF.sName);
					sbHTMLCtrl.Append(");\" ");

					sbHTMLCtrl.Append(GetJSHelpCtrl(sPF));
					sbHTMLCtrl.Append(">&nbsp;");
					sbHTMLCtrl.Append("<select  name=\"");
					sbHTMLCtrl.Append(sPF.sNamePrefix);
					sbHTMLCtrl.Append(sPF.sName);
					sbHTMLCtrl.Append("\" onChange=\"document.frm.");
					sbHTMLCtrl.Append(PrireNor.Defs.MagicFormDefs.pfxHidden);
					sbHTMLCtrl.Append(sPF.sNamePrefix);
					sbHTMLCtrl.Append(sPF.sName);

					sbHTMLCtrl.Append(".value=this.options[this.selectedIndex].value;" + sLinkSubmit + "\"");
					sbHTMLCtrl.Append(GetJSHelpCtrl(sPF));
					sbHTMLCtrl.Append(GetJSPropChangeCtrl(sPF));
					sbHTMLCtrl.Append("><option value=\"\">--------------------");

					System.Data.DataTable dt = null;
					// Without a scope the rows come from GetComboDataTable; with one, from the
					// table behind the XPath variant's view.
					if (getScope() == null)
					{
						dt = GetComboDataTable(sPF, sFilterValueCombo, oValue);
					}
					else
					{
						string sValue = string.Empty; EDataType eValueType2 = EDataType.VarChar; EDataType eValueType = EDataType.VarChar;
						dt = GetComboDataTableUsingXPath(sPF, sFilterValueCombo, oValue, ref sValue, ref eValueType2, ref eValueType).Table;
					}
					int nAditionalDisplayIndex = GetAdditionalAttribDisplayIndex(sPF, dt);

					// The display column name comes from GetDisplayAttribute when idDisplayAttrib
					// is null or DBNull. Otherwise it is found by matching the id against the
					// related entity's attributes.
					string sDisplayAttribute = "";
					if ((sPF.idDisplayAttrib == DBNull.Value || sPF.idDisplayAttrib == null))
					{
						sDisplayAttribute = GetDisplayAttribute(sPF, sPF.idDisplayAttrib);
					}
					else
					{
						foreach (CAttribute attribSpec in CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated)).Attributes.Values)
						{
							if (attribSpec.Id == Convert.ToInt32(sPF.idDisplayAttrib))
							{
								sDisplayAttribute = attribSpec.Name;
								break;
							}
						}
					}

					foreach (DataRow row in dt.Rows)
					{
						// With no current value no option is preselected; otherwise the option
						// whose key equals it is. Labels are HTML-encoded.
						if (IsNull(oValue))
						{
							sbHTMLCtrl.Append("<option value=");
							sbHTMLCtrl.Append(row[0]);
							sbHTMLCtrl.Append(">");
							sbHTMLCtrl.Append(HtmlEncode(row[sDisplayAttribute].ToString().TrimEnd(' ')));
							if (nAditionalDisplayIndex != -1)
							{
								sbHTMLCtrl.Append("-");
								sbHTMLCtrl.Append(HtmlEncode(row[nAditionalDisplayIndex].ToString().TrimEnd(' ')));
							}
						}
						else
						{
							sbHTMLCtrl.Append("<option");
							sbHTMLCtrl.Append((row[0].ToString() == oValue.ToString()) ? " selected " : " ");
							sbHTMLCtrl.Append("value=");
							sbHTMLCtrl.Append(row[0]);
							sbHTMLCtrl.Append(">");
							sbHTMLCtrl.Append(HtmlEncode(row[sDisplayAttribute].ToString().TrimEnd(' ')));
							if (nAditionalDisplayIndex != -1)
							{
								sbHTMLCtrl.Append("-");
								sbHTMLCtrl.Append(HtmlEncode(row[nAditionalDisplayIndex].ToString().TrimEnd(' ')));
							}
						}
					}
					sbHTMLCtrl.Append("</select>");
				}
				else
				{
					GetValueComboNoEditable(sPF, oValue, bValueFromRenderDefault, ref sbHTMLCtrl);
				}
			}
			RenderLabelAndControl(sPF, sbHTMLCtrl, oValue);
		}

		protected virtual void GetValueComboNoEditable(SPropertyForm sPF, object oValue, bool bValueFromRenderDefault, ref StringBuilder sbHTMLValue)
		{
			string sDisplayValue = string.Empty;
			string sAditionalDisplayValue = string.Empty;

			object oDisplayValue = null;
			object oAditionalDisplayValue = null;

			// A stored value is looked up through GetComboValue. A render default is resolved and
			// localized through GetComboDefaultValue.
			if (!bValueFromRenderDefault)
			{
				oDisplayValue = GetComboValue(sPF, oValue);
			}
			else
			{
				oDisplayValue = GetComboDefaultValue(sPF, oValue, sPF.idDisplayAttrib);
			}

			sDisplayValue = FormatComboValue(sPF, oDisplayValue);

			// The additional attribute is shown only when there is a value and
			// idAdditionalDisplayAttrib is configured, and it is joined with a dash.
			if (!UtilCommons.IsNull(oValue) && sPF.RenderEx.Contains("idAdditionalDisplayAttrib"))
			{
				if (!bValueFromRenderDefault)
				{
					oAditionalDisplayValue = GetComboValue(sPF, oValue, Convert.ToInt32(sPF.RenderEx["idAdditionalDisplayAttrib"]));
				}
				else
				{
					oAditionalDisplayValue = GetComboDefaultValue(sPF, oValue, Convert.ToInt32(sPF.RenderEx["idAdditionalDisplayAttrib"]));
				}
				sAditionalDisplayValue = FormatComboValue(sPF, oAditionalDisplayValue);
			}

			sbHTMLValue.Append(HtmlEncode(sDisplayValue));
			if (sAditionalDisplayValue.Length > 0)
			{
				sbHTMLValue.Append("-");
				sbHTMLValue.Append(HtmlEncode(sAditionalDisplayValue));
			}

			// A default value is not yet stored, so a hidden input named after the render carries
			// it and it is posted with the form.
			if (bValueFromRenderDefault)
			{
				sbHTMLValue.Append("<input type=hidden name=\"");
				sbHTMLValue.Append(sPF.sNamePrefix);
				sbHTMLValue.Append(sPF.sName);
				sbHTMLValue.AppendFormat("\" value=\"{0}\">", oValue.ToString());
			}
		}

		protected virtual object GetComboDefaultValue(SPropertyForm sPF, object oValue, object idAttrib)
		{
			int attributeId = -1;
			object oDefValue = null;

			// fullDisplayAttrib is true, so for a relation the path reaches into the related
			// entity. attributeId receives the chosen attribute's id for the translation below.
			string sDisplayAttrib = GetDisplayAttribute(sPF, idAttrib, true, out attributeId);

			// Reads the display attribute's value from the related entity instance identified by
			// oValue.
			oDefValue = BACEntityManagerUtil.GetEMAttXPath(GetEntityInstance(Convert.ToInt32(sPF.idEntRelated), oValue), sDisplayAttrib).Value;

			//Try to translate value if is geographical information
			oDefValue = GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
									.GetStringEntity(attributeId, Convert.ToInt32(oValue), oDefValue.ToString());

			return oDefValue;
		}

		protected virtual string FormatComboValue(SPropertyForm sPF, object oValue)
		{
			string sFormatedValue = string.Empty;

			// Dates use the UI culture's long date pattern, and null gives an empty string. When
			// the display attribute is Float, the text is also passed through FormatValueToRender.
			if (oValue != null)
			{
				if (oValue is System.DateTime)
				{
					sFormatedValue = ((System.DateTime)oValue).ToString(m_PageContext.CurrentUICulture.DateTimeFormat.LongDatePattern, m_PageContext.CurrentUICulture);
				}
				else
				{
					sFormatedValue = oValue.ToString();
				}
			}

			// Server culture para all
			if (oValue != null && sPF.idEntRelated != null && sPF.idDisplayAttrib != null && !(sPF.idDisplayAttrib is DBNull) && GetEntityInstance(Convert.ToInt32(sPF.idEntRelated), null).AttributesID[sPF.idDisplayAttrib].Type == Prirenor.DA.Defs.EDataType.Float)
				sFormatedValue = FormatValueToRender(sFormatedValue,
						Prirenor.DA.Defs.EDataType.Float, true, true).ToString();

			return sFormatedValue;
		}

		protected virtual void fixForOldDangerousCombos(ref SPropertyForm sPF)
		{
			// Only renders without an XPath and with a positive display attribute id are
			// rewritten, and only when they select from the last element. Last is assumed when
			// SelectValuesFrom is absent.
			if (sPF.sXPath == null || sPF.sXPath.Length == 0)
			{
				if (UtilCommons.NullToInt(sPF.idDisplayAttrib, 0) > 0)
				{
					if (!sPF.RenderEx.ContainsKey("SelectValuesFrom") || sPF.RenderEx["SelectValuesFrom"].ToString() == "Last")
					{
						CEntity entRelated = GetEntityInstance(Convert.ToInt32(sPF.idEntRelated), null);
						// When the display attribute of a PropertyXAttribute entity is itself a
						// relation, the render is retargeted one level down. E.g. prefix p__ with
						// name prop becomes prefix p__prop__, and the related entity and its
						// display attribute replace the originals.
						if (entRelated.Type == EntityType.PropertyXAttribute)
						{
							CAttribute item = entRelated.AttributesID[sPF.idDisplayAttrib];
							if (item.IdRelatedEntity > 0)
							{
								// sXPath is built first, while sPF still describes the original
								// render.
								sPF.sXPath = sPF.sNamePrefix + sPF.sName + "__" + GetDisplayAttribute(sPF, sPF.idDisplayAttrib);
								sPF.sNamePrefix = sPF.sNamePrefix + sPF.sName + "__";
								sPF.sName = item.Name;
								sPF.idDisplayAttrib = item.RelatedEntity.Attributes[item.RelatedEntity.DisplayAttrib].Id;
								sPF.idEntRelated = item.RelatedEntity.Id;
							}
						}
					}
				}
			}
		}

		protected virtual void dAssociation(ref SPropertyForm sPF)
		{
			// The left and right facts describe the two sides; they can be swapped below.
			AssociationFact leftFact = new AssociationFact();
			AssociationFact rightFact = new AssociationFact();

			//Facts
			string sLeftFactValue = null;
			string sRightFactValue = null;
			int widthDiv = 0;
			BaseEntity firstObject = null;

			string createLeftDiv = null;

			StringBuilder renderAssoc = new StringBuilder();
			StringBuilder renderAditionalInfo = new StringBuilder();

			#region Reading control params
			//Auxiliar vars
			if (sPF.RenderEx.ContainsKey("LeftXPath")) leftFact.XPath = sPF.RenderEx["LeftXPath"].ToString();

			if (sPF.RenderEx.ContainsKey("RightXPath")) rightFact.XPath = sPF.RenderEx["RightXPath"].ToString();

			// A shared Fact name sets both sides, and LeftFact or RightFact then override their
			// own side.
			if (sPF.RenderEx.ContainsKey("Fact"))
			{
				sLeftFactValue = sPF.RenderEx["Fact"].ToString();
				sRightFactValue = sPF.RenderEx["Fact"].ToString();
			}

			if (sPF.RenderEx.ContainsKey("LeftFact")) sLeftFactValue = sPF.RenderEx["LeftFact"].ToString();

			if (sPF.RenderEx.ContainsKey("RightFact")) sRightFactValue = sPF.RenderEx["RightFact"].ToString();

			if (sPF.RenderEx.ContainsKey("LeftAttribute")) leftFact.Attribute = sPF.RenderEx["LeftAttribute"].ToString();

			if (sPF.RenderEx.ContainsKey("AdditionalLeftAttribute")) leftFact.AdditionalAttribute = sPF.RenderEx["AdditionalLeftAttribute"].ToString();

			if (sPF.RenderEx.ContainsKey("leftLabel")) leftFact.Label = sPF.RenderEx["leftLabel"].ToString();

			if (sPF.RenderEx.ContainsKey("RightAttribute")) rightFact.Attribute = sPF.RenderEx["RightAttribute"].ToString();

			if (sPF.RenderEx.ContainsKey("AdditionalRightAttribute")) rightFact.AdditionalAttribute = sPF.RenderEx["AdditionalRightAttribute"].ToString();

			if (sPF.RenderEx.ContainsKey("rightLabel")) rightFact.Label = sPF.RenderEx["rightLabel"].ToString();
			#endregion Reading control params

			#region Correct XPath
			// Both side paths are made absolute: first the render's name prefix is prepended, then
			// the form's XPath prefix, which ends up outermost.
			if (sPF.sNamePrefix.Length > 0)
			{
				leftFact.XPath = BAUtil.BuildXPath(sPF.sNamePrefix, false) + "." + leftFact.XPath;
				rightFact.XPath = BAUtil.BuildXPath(sPF.sNamePrefix, false) + "." + rightFact.XPath;
			}

			if (sXpathPrefix.Length > 0)
			{
				leftFact.XPath = BAUtil.BuildXPath(sXpathPrefix, false) + "." + leftFact.XPath;
				rightFact.XPath = BAUtil.BuildXPath(sXpathPrefix, false) + "." + rightFact.XPath;
			}
			#endregion Correct XPath

			#region Check Mode (MxM, ForeignKey, 1x1)
			//ya que el elemento seleccionado pude estar en el lado izquierdo
			int iId2Select = A.ReadQFInt(MagicFormDefs.pfxHidden + "st_Asscn_" + sPF.idRender, 0);
			// Reads back the st_Asscn_ and fl_Asscn_ hidden fields this method writes, both
			// defaulting to 0. A flip value of 1 swaps the two sides and their fact names.
			int iFlip2Select = A.ReadQFInt(MagicFormDefs.pfxHidden + "fl_Asscn_" + sPF.idRender, 0);

			if (iFlip2Select == 1)
			{
				AssociationFact swap = leftFact;
				leftFact = rightFact;
				rightFact = swap;
				string strswap = sLeftFactValue;
				sLeftFactValue = sRightFactValue;
				sRightFactValue = strswap;
			}

			CFact CLeftFact = null;

			ArrayList AllListedItems;
			ArrayList SelectedItems;
			ArrayList otherSideElements;
			ArrayList AllUnlistedItems;

			#region Read LeftFact
			// A left entity without the named fact fails with a form exception naming the fact and
			// the render.
			try
			{
				CLeftFact = GetEMEntityXPath(XPathSupport.convertXPathToMetadata(leftFact.XPath)).Facts[sLeftFactValue];
			}
			catch (Exception exception)
			{
				throw new Render.ExceptionManagement.CMagicFormException(BaseApplicationException.ENumberError.eGenericUserError, string.Format("Unable to load association fact: {0} for id {1}",
										sLeftFactValue, sPF.idRender), exception, this.getParameters());
			}
			#endregion Read LeftFact

			//Load ALL LeftItem
			AllListedItems = CHelper.GetValueAsCollection(getScope().getXPath(leftFact.SimpleXPath));

			//Load leftItem have ID in A_xxx
			SelectedItems = CHelper.GetValueAsCollection(getScope().getXPath(leftFact.XPath));
			// widthDiv grows by 25 per selected left item, e.g. 3 items give 75. The first
			// selected item is focused unless the requested id is among them. An id that is not
			// found is reset to 0, so the first row is highlighted.
			if (SelectedItems != null && SelectedItems.Count > 0)
			{
				widthDiv = SelectedItems.Count * 25;
				firstObject = (BaseEntity)SelectedItems[0];

				if (iId2Select != 0)
				{
					bool bWasElemSelected = false;
					for (int iIndex = 0; iIndex < SelectedItems.Count; iIndex++)
					{
						//default select the item we're working on.			
						BaseEntity CurEntity = (BaseEntity)SelectedItems[iIndex];

						if (CurEntity.getId() == iId2Select)
						{
							firstObject = CurEntity;
							bWasElemSelected = true;
							break;
						}
					}

					if (bWasElemSelected == false)
					{
						iId2Select = 0;
					}
				}
			}

			// Stays null when the right side is empty or nothing is focused.
			AllUnlistedItems = null;

			//Load ALL rightItem
			otherSideElements = CHelper.GetValueAsCollection(getScope().getXPath(rightFact.XPath));
			// The right panel is built only when both sides have items. The configured attribute
			// id supplies its display paths; if that text is not a number or cannot be resolved,
			// the raw text is used instead. Without a configured attribute, the entity's default
			// display attribute is used.
			if (otherSideElements != null && otherSideElements.Count > 0 && firstObject != null)
			{
				// The focused left item's current associations, marked in the right panel.
				AllUnlistedItems = (ArrayList)firstObject.getXPath(sLeftFactValue);

				if (!IsEmpty(rightFact.Attribute))
				{
					try
					{
						rightFact.DisplayAttribXPath = getBaseEntityDisplayAttXPath((BaseEntity)otherSideElements[0], Convert.ToInt32(rightFact.Attribute));
					}
					catch
					{
						rightFact.DisplayAttribXPath = rightFact.Attribute;
					}
				}
				else
				{
					rightFact.DisplayAttribXPath = getBaseEntityDisplayAttXPath((BaseEntity)otherSideElements[0], 0); //0 - display
				}

				if (rightFact.AdditionalAttribute != null)
				{
					try
					{
						rightFact.AdditionalDisplayAttribXPath = getBaseEntityDisplayAttXPath((BaseEntity)otherSideElements[0], Convert.ToInt32(rightFact.AdditionalAttribute));
					}
					catch
					{
						rightFact.AdditionalDisplayAttribXPath = rightFact.AdditionalAttribute;
					}
				}

				// The panel is built once and placed in the first visible row's cell that spans
				// all selected rows.
				createLeftDiv = createRightEntitiesDiv(ref sPF, otherSideElements, AllUnlistedItems, widthDiv, rightFact);
			}

			//Validate what to do
			if (SelectedItems != null && otherSideElements != null)
			{
				// Markup is written only when both sides are non-empty; otherwise an empty control
				// reaches RenderLabelAndControl.
				if (SelectedItems.Count > 0 && otherSideElements.Count > 0)
				{
					renderAssoc.Append("<div class=\"separadorAsoci\">\n");

					if (sPF.isEditable)
					{
						// Editable renders post a C_ field holding the left path, the right path
						// and both fact names, joined by colons.
						renderAssoc.Append("<input id=\"C_" + sPF.idRender + "\" name=\"C_" + sPF.idRender + "\" type=\"hidden\" value=\"" + leftFact.SimpleXPath + ":" + rightFact.SimpleXPath + ":" + sLeftFactValue + ":" + sRightFactValue + "\">\n");
					}

					//Pass the value here and the flip to distinguish and allow pagination
					renderAssoc.Append("<input id=\"" + PrireNor.Defs.MagicFormDefs.pfxHidden + "st_Asscn_" + sPF.idRender + "\" name=\"" + PrireNor.Defs.MagicFormDefs.pfxHidden + "st_Asscn_" + sPF.idRender + "\" type=\"hidden\" value=\"" + "" + "\">\n");
					renderAssoc.Append("<input id=\"" + PrireNor.Defs.MagicFormDefs.pfxHidden + "fl_Asscn_" + sPF.idRender + "\" name=\"" + PrireNor.Defs.MagicFormDefs.pfxHidden + "fl_Asscn_" + sPF.idRender + "\" type=\"hidden\" value=\"" + iFlip2Select.ToString() + "\">\n");
					renderAssoc.Append("<input id=\"" + PrireNor.Defs.MagicFormDefs.pfxHidden + "mf_Asscn_" + sPF.idRender + "\" name=\"" + PrireNor.Defs.MagicFormDefs.pfxHidden + "mf_Asscn_" + sPF.idRender + "\" type=\"hidden\" value=\"" + "0" + "\">\n");

					renderAssoc.Append("<table width=\"80%\"" + " id=\"Asscn_" + sPF.idRender + "\" values=\"Asscn_" + sPF.idRender + "_Values\" leftXPath=\"" + leftFact.SimpleXPath + "\" >\n");

					renderAssoc.Append("<tr>");
					string sLabel = GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
												.GetStringMetadata(eMetadataType.RENDER, "leftLabel", sPF.idRender, leftFact.Label);
					// Labels are localized per render and HTML-encoded; a missing label leaves the
					// cell empty.
					renderAssoc.Append(String.Format("<td><b>{0}</b></td>", leftFact.Label == null ? "" : HtmlEncode(sLabel)));
					string sLabel2 = GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
												.GetStringMetadata(eMetadataType.RENDER, "rightLabel", sPF.idRender, rightFact.Label);
					renderAssoc.Append(String.Format("<td><b>{0}</b></td>", rightFact.Label == null ? "" : HtmlEncode(sLabel2)));
					renderAssoc.Append("</tr>");

					if (SelectedItems != null)
					{
						string sAssocId = null;
						string sAssocDesc = null;

						// Left display paths are derived from the first selected item, following
						// the same fallback rules as the right side.
						firstObject = (BaseEntity)SelectedItems[0];
						StringBuilder jsControl = null;

						if (!IsEmpty(leftFact.Attribute))
						{
							try
							{
								leftFact.DisplayAttribXPath = getBaseEntityDisplayAttXPath(firstObject, Convert.ToInt32(leftFact.Attribute));
							}
							catch
							{
								leftFact.DisplayAttribXPath = leftFact.Attribute;
							}
						}
						else
						{
							leftFact.DisplayAttribXPath = getBaseEntityDisplayAttXPath(firstObject, 0); //0 - display
						}

						if (leftFact.AdditionalAttribute != null)
						{
							try
							{
								leftFact.AdditionalDisplayAttribXPath = getBaseEntityDisplayAttXPath(firstObject, Convert.ToInt32(leftFact.AdditionalAttribute));
							}
							catch
							{
								leftFact.AdditionalDisplayAttribXPath = leftFact.AdditionalAttribute;
							}
						}

						bool isFirst = true;

						// Each listed left item gets a hidden A_ field splitting its associations
						// into selected ids (present on the right side) and selectable ids (absent
						// there), as comma lists. E.g. ids 4 and 9 with only 4 on the right give
						// selected 4 and selectable 9.
						for (int j = 0; j < AllListedItems.Count; j++)
						{
							string selected = "";
							string selectable = "";

							firstObject = (BaseEntity)AllListedItems[j];
							sAssocId = (firstObject.getId()).ToString();
							AllUnlistedItems = (ArrayList)firstObject.getXPath(sLeftFactValue);

							//If there were unseted values, define them as the absolutely we trust that his is just one level, as in the new association container
							if (AllUnlistedItems != null)
							{
								for (int k = 0; k < AllUnlistedItems.Count; k++)
								{
									BaseEntity curItem = (BaseEntity)AllUnlistedItems[k];
									if (baseEntityInArray(curItem, otherSideElements))
									{
										if (selected.Length > 0) selected += ",";
										selected += curItem.getId().ToString();
									}
									else
									{
										if (selectable.Length > 0) selectable += ",";
										selectable += curItem.getId().ToString();
									}
								}
							}

							// Only items that are also in SelectedItems get a visible row; the
							// others contribute just their hidden field, appended after the table.
							if (baseEntityInArray(firstObject, SelectedItems))
							{
								sAssocDesc = "";

								// The label is translated with the id of the object that owns the
								// attribute: the parent object's id for a dotted display path,
								// otherwise the item's own id.
								if ((firstObject.getXPath(leftFact.DisplayAttribXPath)) != null)
								{
									int iEntID = Convert.ToInt32(firstObject.getId());
									int idx = leftFact.DisplayAttribXPath.LastIndexOf(".");
									if (idx > 0)
									{
										BaseEntity parent = (BaseEntity)firstObject.getXPath(leftFact.DisplayAttribXPath.Substring(0, idx));
										iEntID = Convert.ToInt32(parent.getId());
									}

									CAttribute entityAttribute = GetEMAttXPath(XPathSupport.convertXPathToMetadata(leftFact.XPath + "." + leftFact.DisplayAttribXPath));
									string recValue = (firstObject.getXPath(leftFact.DisplayAttribXPath)).ToString();
									sAssocDesc = GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
																.GetStringEntity(entityAttribute.Id, iEntID, recValue);
								}

								// The additional attribute is translated the same way and appended
								// after a spaced dash.
								if (leftFact.AdditionalDisplayAttribXPath != null && firstObject.getXPath(leftFact.AdditionalDisplayAttribXPath) != null)
								{
									int iEntID = Convert.ToInt32(firstObject.getId());
									int idx = leftFact.AdditionalDisplayAttribXPath.LastIndexOf(".");
									if (idx > 0)
									{
										BaseEntity parent = (BaseEntity)firstObject.getXPath(leftFact.AdditionalDisplayAttribXPath.Substring(0, idx));
										iEntID = Convert.ToInt32(parent.getId());
									}

									CAttribute entityAttribute = GetEMAttXPath(XPathSupport.convertXPathToMetadata(leftFact.XPath + "." + leftFact.AdditionalDisplayAttribXPath));
									string recValue = (firstObject.getXPath(leftFact.AdditionalDisplayAttribXPath)).ToString();

									string sValue = GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
																	.GetStringEntity(entityAttribute.Id, iEntID, recValue);

									sAssocDesc = sAssocDesc + " - " + sValue;
								}

								jsControl = new StringBuilder();
								jsControl.Append("        <a href=\"javascript:BASelectAssociation('Asscn_" + sPF.idRender + "'," + sAssocId + ")\">" + HtmlEncode(sAssocDesc) + "</a>\n");

								// In read-only renders the hidden input has no name, so the
								// browser does not post it.
								if (sPF.isEditable)
								{
									jsControl.Append("        <input id=\"A_" + sPF.idRender + "__" + leftFact.SimpleXPath + "__" + sAssocId + "\" name=\"A_" + sPF.idRender + "__" + leftFact.SimpleXPath + "__" + sAssocId + "\" type=\"hidden\" value=\"" + sLeftFactValue + ":" + sRightFactValue + ":" + rightFact.SimpleXPath + ":" + selected + ":" + selectable + "\">\n");
								}
								else
								{
									jsControl.Append("        <input id=\"A_" + sPF.idRender + "__" + leftFact.SimpleXPath + "__" + sAssocId + "\" type=\"hidden\" value=\"" + sLeftFactValue + ":" + sRightFactValue + ":" + rightFact.SimpleXPath + ":" + selected + ":" + selectable + "\">\n");
								}

								string sClassRow = "NormalRow";
								// The row matching the requested id is highlighted, or the first
								// row when no id is requested.
								if ((isFirst && iId2Select == 0) || iId2Select.ToString() == sAssocId)
								{
									sClassRow = "SelectedRow";
								}

								// The first row also holds the right panel spanning all selected
								// rows. For editable bidirectional many-to-many facts it adds a
								// flip button.
								if (isFirst)
								{
									renderAssoc.Append("<tr assocId=\"" + sAssocId + "\">\n");
									renderAssoc.Append("    <td class=\"" + sClassRow + "\">\n");
									renderAssoc.Append(jsControl.ToString());
									renderAssoc.Append("    </td>\n");
									renderAssoc.Append("    <td rowspan=\"" + SelectedItems.Count + "\">\n");
									renderAssoc.Append(createLeftDiv);
									renderAssoc.Append("    </td>\n");

									if (CLeftFact.IsMxMBidirectional && sPF.isEditable)
									{
										renderAssoc.Append("<td  rowspan=\"" + SelectedItems.Count + "\" valign=\"top\" width=\"70\">\n");
										renderAssoc.Append("    <input id=\"flipAsoci\" type=\"button\" value=\"flip\" onClick=\"BAFlipAssociation(" + sPF.idRender + ")\">\n");
										renderAssoc.Append("</td>\n");
									}

									renderAssoc.Append("</tr>\n");
									isFirst = false;
								}
								else
								{
									renderAssoc.Append("<tr assocId=\"" + sAssocId + "\">\n");
									renderAssoc.Append("    <td class=\"" + sClassRow + "\">\n");
									renderAssoc.Append(jsControl.ToString());
									renderAssoc.Append("    </td>\n");
									renderAssoc.Append("</tr>\n");
								}
							}
							else
							{
								renderAditionalInfo.Append("        <input id=\"A_" + sPF.idRender + "__" + leftFact.SimpleXPath + "__" + sAssocId + "\" name=\"A_" + sPF.idRender + "__" + leftFact.SimpleXPath + "__" + sAssocId + "\" type=\"hidden\" value=\"" + sLeftFactValue + ":" + sRightFactValue + ":" + rightFact.SimpleXPath + ":" + selected + ":" + selectable + "\">\n");
							}
						}
					}

					renderAssoc.Append("</table>\n");
					renderAssoc.Append("</div>\n");
					// Hidden fields for left items without a visible row follow the table, so
					// their state is still posted.
					renderAssoc.Append(renderAditionalInfo.ToString());
				}
			}
			#endregion

			RenderLabelAndControl(sPF, renderAssoc);
		}
		#endregion Common Logic Rendering
	}
}
