/*
 * Renders form properties as HTML controls: yes/no radio pairs, checkboxes, hidden fields, date
 * inputs with a calendar button, numeric and money inputs, and an entity edit link. Each d*
 * renderer reads its value through GetAttValue and turns attribute strings into booleans, decimals
 * or dates. When DisplayValue allows, it builds markup in a StringBuilder, using an input if
 * sPF.isEditable and plain text if not, and always ends with RenderLabelAndControl. Editable
 * renderers also add client-side min/max checks to sPF.arrSysValScript. When GetScopeEnabled is
 * false they append whatever AppendOVScript returns.
 */
using System;
using System.Text;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Threading;
using System.Globalization;

using PrireNor.Defs;
using PrireNor.Render.Util;
using PrireNor.Util;
using PrireNor.PAL.Util;
using Prirenor.UtilCommon;
using PrireNor.UI.Util;

using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Util;

using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Rules.Policies;

namespace PrireNor.Render
{
	public partial class CMagicForm : IMagicForm, IDisposable
	{
		/// <summary>
		/// Renders a boolean property as two radios sharing one name, so the posted value is "1" or
		/// "0"; read-only mode shows only the localized Yes or No text.
		/// </summary>
		protected virtual void dYesNo(SPropertyForm sPF)
		{
			bool bIsAtt = false;
			// GetAttValue sets bIsAtt when the value comes from an attribute; such values are read
			// as text and turned into a boolean.
			object oValue = GetAttValue(ref sPF, ref bIsAtt);
			if (bIsAtt)
			{
				oValue = UtilCommons.ReadBoolean(oValue.ToString());
			}
			StringBuilder sbRender = new StringBuilder();

			if (DisplayValue(sPF))
			{
				if (sPF.isEditable)
				{
					string sEvents = string.Empty;
					// A submit-on-change flag of exactly 1 posts the form through BASubmitOnChance
					// with this render id; any other value only marks the form as changed.
					if (sPF.iSubmitOnChange == 1)
					{
						sEvents += " onClick=\"BASubmitOnChance(" + sPF.idRender + ");\" ";
					}
					else
					{
						sEvents += " onClick=\"BAInputValueChanged();\" ";
					}
					sEvents += GetJSPropChangeCtrl(sPF);

					// A string can still arrive when bIsAtt is false, so it is normalized here
					// too; Convert.ToInt32 below then maps true to 1 and false to 0.
					if (oValue is string)
					{
						oValue = UtilCommons.ReadBoolean(oValue.ToString());
					}

					if (A.HasValue(oValue))
					{
						// Only 0 and 1 produce radios, with the matching one CHECKED; any other
						// number, such as 2, falls to the default case and renders no radios at
						// all.
						switch (Convert.ToInt32(oValue))
						{
							case 0:
								sbRender.Append("<input type=radio name=" + sPF.sNamePrefix + sPF.sName + " id=\"" + sPF.sNamePrefix + sPF.sName + "_Yes\" Value=\"1\" " + GetJSHelpCtrl(sPF) + sEvents + ">&nbsp;" + CResourceManager.RM.GetString("YesOption") + "&nbsp;\r");
								sbRender.Append("<input type=radio name=" + sPF.sNamePrefix + sPF.sName + " id=\"" + sPF.sNamePrefix + sPF.sName + "_No\" Value=\"0\" " + GetJSHelpCtrl(sPF) + sEvents + " CHECKED>&nbsp;" + CResourceManager.RM.GetString("NoOption") + "&nbsp;\r");
								break;
							case 1:
								sbRender.Append("<input type=radio name=" + sPF.sNamePrefix + sPF.sName + " id=\"" + sPF.sNamePrefix + sPF.sName + "_Yes\" Value=\"1\"" + GetJSHelpCtrl(sPF) + sEvents + " CHECKED>&nbsp;" + CResourceManager.RM.GetString("YesOption") + "&nbsp;\r");
								sbRender.Append("<input type=radio name=" + sPF.sNamePrefix + sPF.sName + " id=\"" + sPF.sNamePrefix + sPF.sName + "_No\" Value=\"0\"" + GetJSHelpCtrl(sPF) + sEvents + ">&nbsp;" + CResourceManager.RM.GetString("NoOption") + "&nbsp;\r");
								break;
							default:
								break;
						}
					}
					else
					{
						// With no value, both radios render unchecked, so neither answer is
						// preselected.
						sbRender.Append("<input type=radio name=" + sPF.sNamePrefix + sPF.sName + " id=\"" + sPF.sNamePrefix + sPF.sName + "_Yes\" Value=\"1\"" + GetJSHelpCtrl(sPF) + sEvents + ">&nbsp;" + CResourceManager.RM.GetString("YesOption") + "&nbsp;\r");
						sbRender.Append("<input type=radio name=" + sPF.sNamePrefix + sPF.sName + " id=\"" + sPF.sNamePrefix + sPF.sName + "_No\" Value=\"0\"" + GetJSHelpCtrl(sPF) + sEvents + ">&nbsp;" + CResourceManager.RM.GetString("NoOption") + "&nbsp;\r");
					}
					if (!this.GetScopeEnabled())
					{
						// A null value is passed to the OV script as an empty string.
						sbRender.Append(AppendOVScript(sPF.sNamePrefix + sPF.sName, !IsNull(oValue) ? oValue.ToString() : "", Prirenor.BusinessEntities.Forms.RenderType.YesNo));
					}
				}
				else
				{
					if (A.HasValue(oValue))
					{
						// Any integer other than 1 shows the No text, so 0 and 5 both read as No.
						sbRender.Append(Convert.ToInt32(oValue) == 1 ? CResourceManager.RM.GetString("YesOption") : CResourceManager.RM.GetString("NoOption"));
					}
				}
			}
			// Runs even when DisplayValue is false, in which case the builder is empty and only
			// the label part has anything to show.
			RenderLabelAndControl(sPF, sbRender, oValue);
		}

		/// <summary>
		/// Appends any additional (OV) scripts required to an input control
		/// </summary>
		/// <param name="sName">Name of the original control</param>
		/// <param name="sValue">Control (rendered) value</param>
		/// <param name="fieldType">Type of original control</param>
		/// <returns></returns>
		protected virtual string AppendOVScript(string sName, string sValue, Prirenor.BusinessEntities.Forms.RenderType fieldType)
		{
			// The base version returns an empty string; callers append the result only when
			// GetScopeEnabled is false, so overrides decide what extra markup appears.
			return "";
		}

		/// <summary>
		/// Builds a visible checkbox named with pfxHidden plus sName and a hidden input named sName
		/// that holds "1" or "0". The click handler copies the box state into the hidden input, so
		/// the server reads the hidden field. sEvents goes on the hidden input, not the box.
		/// </summary>
		protected virtual string GetInputCheck(string sName, bool bChecked, string sEvents)
		{

			string sCheck = "SetValue('" + sName + "', GetCheckObject('" + MagicFormDefs.pfxHidden + sName +
				"').checked ? '1' : '0');";

			// On a space key-up, the handler writes the inverse of the checkbox's current checked
			// state into the hidden field.
			string sKeyPress = "if (event.keyCode == 32) SetValue('" + sName + "', GetCheckObject('" + MagicFormDefs.pfxHidden +
				sName + "').checked ? '0' : '1');";
			string sOut = "";

			sOut += "<input type=checkbox name=\"" + MagicFormDefs.pfxHidden + sName + "\" value=1 " + (bChecked ? "checked" : "") +
				" onClick=\"" + sCheck + "\" onKeyUp=\"" + sKeyPress + " \">";
			sOut += "<input Type=hidden name=\"" + sName + "\" value=\"" + (bChecked ? "1" : "0") + "\"" + sEvents + ">";

			return sOut;
		}

		/// <summary>
		/// Same two-input pair as the other overload, but the click handler also calls
		/// BASubmitOnChance or BAInputValueChanged, and focus shows help text through setHelp.
		/// </summary>
		protected virtual string GetInputCheck(string sName, bool bChecked, string sEvents, SPropertyForm sPF)
		{
			string sCheck = "SetValue('" + sName + "', GetCheckObject('" + MagicFormDefs.pfxHidden + sName +
				"').checked ? '1' : '0');";

			string sKeyPress = "if (event.keyCode == 32) SetValue('" + sName + "', GetCheckObject('" + MagicFormDefs.pfxHidden +
				sName + "').checked ? '0' : '1');";
			string sOut = "";

			// Help text and display name go inside single-quoted JavaScript literals within a
			// double-quoted attribute, so both quote kinds are replaced with an escaped single
			// quote.
			string sHelp = sPF.sHelpText;
			sHelp = sHelp.Replace("\'", "\\'");
			sHelp = sHelp.Replace("\"", "\\'");

			string sPropName = sPF.sDisplayName;
			sPropName = sPropName.Replace("'", "\\'");
			sPropName = sPropName.Replace("\"", "\\'");

			string sTmpEvents = string.Empty;
			// The submit-on-change check is run after sCheck, so the hidden field is updated
			// before the form is submitted or flagged.
			if (sPF.iSubmitOnChange == 1)
			{
				sTmpEvents += " onClick=\"" + sCheck + ";BASubmitOnChance(" + sPF.idRender + ");\" ";
			}
			else
			{
				sTmpEvents += " onClick=\"" + sCheck + ";BAInputValueChanged();\" ";
			}
			sOut += "<input type=checkbox name=\"" + MagicFormDefs.pfxHidden + sName + "\" value=1 " + (bChecked ? "checked" : "") +
				" " + sTmpEvents + " onKeyUp=\"" + sKeyPress + "\"  onFocus=\"setHelp('" + sPropName + "', '" + sHelp + "', 1);\"  >";
			sOut += "<input Type=hidden name=\"" + sName + "\" value=\"" + (bChecked ? "1" : "0") + "\"" + sEvents + ">";
			return sOut;
		}

		/// <summary>
		/// Renders a boolean property as a checkbox pair when editable, or as Yes/No text with a
		/// hidden copy when read-only.
		/// </summary>
		protected virtual void dCheck(SPropertyForm sPF)
		{
			bool bIsAtt = false;
			object oValue = GetAttValue(ref sPF, ref bIsAtt);
			if (bIsAtt)
			{
				oValue = UtilCommons.ReadBoolean(oValue.ToString());
			}
			StringBuilder sbRender = new StringBuilder();

			if (DisplayValue(sPF))
			{
				if (sPF.isEditable)
				{
					// The box is checked only for a non-null value that converts to 1; null or
					// false renders it unchecked.
					sbRender.Append(GetInputCheck(sPF.sNamePrefix + sPF.sName, (!IsNull(oValue) && Convert.ToInt32(oValue) == 1), GetJSPropChangeCtrl(sPF), sPF));
					// Offers this control as a candidate for the form's first focusable field.
					SetFirstFocableRender(sPF.sNamePrefix + sPF.sName, sPF.idRender);
					if (!this.GetScopeEnabled())
					{
						sbRender.Append(AppendOVScript(sPF.sNamePrefix + sPF.sName, !IsNull(oValue) ? oValue.ToString() : "", Prirenor.BusinessEntities.Forms.RenderType.Check));
					}
				}
				else
				{
					if (A.HasValue(oValue))
					{
						sbRender.Append(Convert.ToInt32(oValue) == 1 ? CResourceManager.RM.GetString("YesOption") : CResourceManager.RM.GetString("NoOption"));
						// The read-only hidden copy uses the fixed "h_" prefix and holds "1" only
						// for a value of 1; every other value becomes "0".
						sbRender.Append("<input Type=hidden name=\"h_" + sPF.sNamePrefix + sPF.sName + "\" value=\"" + (Convert.ToInt32(oValue) == 1 ? "1" : "0") + "\">");
					}
				}
			}
			RenderLabelAndControl(sPF, sbRender, oValue);
		}

		/// <summary>
		/// Writes straight to output through H.W rather than through RenderLabelAndControl, so no
		/// label is produced; the value is HTML-attribute encoded.
		/// </summary>
		protected virtual void dHidden(SPropertyForm sPF, object oValue)
		{
			string sSendValue = FormatHiddenValue(oValue);
			H.W("<input Type=hidden name=\"" + sPF.sNamePrefix + sPF.sName + "\" Value=\"" + HttpUtility.HtmlAttributeEncode(sSendValue) + "\"" + GetJSPropChangeCtrl(sPF) + ">");
		}

		/// <summary>
		/// Converts a value to the text stored in hidden inputs. The order of checks matters: null
		/// gives an empty string, DateTime gives the UI culture's short date, a space and the short
		/// time, a decimal uses the UI culture's separator, a BaseEntity gives its id, and anything
		/// else uses ToString.
		/// </summary>
		protected virtual string FormatHiddenValue(object oValue)
		{
			if (IsNull(oValue))
			{
				return string.Empty;
			}
			else if (oValue is DateTime)
			{
				return Convert.ToDateTime(oValue).ToString(m_PageContext.CurrentUICulture.DateTimeFormat.ShortDatePattern) + " " + Convert.ToDateTime(oValue).ToString(m_PageContext.CurrentUICulture.DateTimeFormat.ShortTimePattern);
			}
			else if (oValue is decimal)
			{
				// For example, 1234.5 becomes "1234,5" under a culture whose decimal separator is
				// a comma.
				return Convert.ToDecimal(oValue).ToString(m_PageContext.CurrentUICulture);
			}
			else if (oValue is BaseEntity)
			{
				return (oValue as BaseEntity).id.ToString();
			}
			else
			{
				return oValue.ToString();
			}
		}

		/// <summary>
		/// Same formatting as the property overload, but the name always gets the "h_" prefix and
		/// output goes through m_PageContext.RespWrite.
		/// </summary>
		protected virtual void dHidden(object sName, object oValue, string sEvents)
		{
			string sSendValue = FormatHiddenValue(oValue);
			m_PageContext.RespWrite("<input Type=hidden name=\"h_" + sName + "\" value=\"" + HttpUtility.HtmlAttributeEncode(sSendValue) + "\" " + sEvents + ">");
		}

		protected virtual void dHiddenDate(object sName, object oValue, string sEvents, bool bHour)
		{
			string sSendValue = FormatHiddenValue(oValue);
			// The preset attribute tells the client mask whether the value carries a time
			// ("shortdatetime") or only a date ("shortdate").
			m_PageContext.RespWrite("<input Type=hidden name=\"h_" + sName + "\" preset=\"" + (bHour ? "shortdatetime" : "shortdate") + "\" value=\"" + HttpUtility.HtmlAttributeEncode(sSendValue) + "\" " + sEvents + ">");

		}

		/// <summary>
		/// Resolves a value to a DateTime. A DateTime is returned unchanged and an empty value
		/// gives DateTime.MinValue. Text containing "rule" in any case is evaluated with EvalRule,
		/// and an empty result also gives MinValue. Any other text goes through
		/// BusinessRulesUtil.deserializeDateTimeValue.
		/// </summary>
		protected virtual DateTime GetDateTimeFromObject(object dateTime)
		{
			if (dateTime is DateTime)
			{
				return (DateTime)dateTime;
			}
			else if (!UtilCommons.IsEmpty(dateTime))
			{
				string oValue = dateTime.ToString();
				DateTime? dtValue = null;
				if (oValue.ToLower().Contains("rule"))
				{
					object oDate = EvalRule(oValue);
					if (UtilCommons.IsEmpty(oDate))
					{
						return DateTime.MinValue;
					}
					return Convert.ToDateTime(oDate);
				}
				else
				{
					dtValue = BusinessRulesUtil.deserializeDateTimeValue(oValue);
				} return dtValue.Value;
			}
			else
			{
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Adds one client-side limit check to sPF.arrSysValScript. A limit equal to
		/// DateTime.MinValue adds nothing, which is how an absent limit is skipped.
		/// </summary>
		protected virtual void DateTimeValidateScript(ref SPropertyForm sPF, DateTime dtValue, bool bHour, bool bMaxValue, bool bFormated)
		{
			if (!UtilCommons.IsEmpty(dtValue) && dtValue > DateTime.MinValue)
			{
				string sFormatHour = "";
				string sSpecs = "";
				// The defaults describe a minimum check, which fails when the typed value is less
				// than the limit; bMaxValue flips the operator and the message key.
				string sCompare = "<";
				string sMessage = "MinValueValidation";
				string sFormatDate = "";

				if (bMaxValue)
				{
					sCompare = ">";
					sMessage = "MaxValueValidation";
				}

				if (bHour)
				{
					if (bFormated)
					{
						sFormatHour = " " + dtValue.ToString(m_PageContext.CurrentUICulture.DateTimeFormat.ShortTimePattern);
					}
					else
					{
						sFormatHour = " " + dtValue.ToString(CResourceManager.RM.GetString("ShortTimeFormat"));
					}
					// Hours, minutes and seconds are appended to the JavaScript Date arguments
					// only when a time is shown, so date-only limits compare at midnight.
					sSpecs = "," + dtValue.Hour + "," + dtValue.Minute + "," + dtValue.Second;
				}


				// The limit text shown in the error message uses culture patterns when bFormated
				// is set, otherwise the resource formats ShortDateFormat and ShortTimeFormat.
				if (bFormated)
				{
					sFormatDate = dtValue.ToString(m_PageContext.CurrentUICulture.DateTimeFormat.ShortDatePattern) + sFormatHour;
				}
				else
				{
					sFormatDate = dtValue.ToString(CResourceManager.RM.GetString("ShortDateFormat")) + sFormatHour;
				}

				// JavaScript months start at zero, hence Month - 1, so March becomes 2. The check
				// runs only when the field is non-empty; on failure it shows the message with the
				// display name and limit, focuses the field and returns false to stop submission.
				sPF.arrSysValScript.Add("if (GetValue(\"" + sPF.sNamePrefix + sPF.sName + "\").length > 0){" +
					"dCompareDate = " + "new Date(" + dtValue.Year + "," + (dtValue.Month - 1) +
					"," + dtValue.Day + sSpecs + ");" +
					"if (GetTypedValue(\"" + sPF.sNamePrefix + sPF.sName + "\")" + sCompare +
					"dCompareDate.getDateString())" +
					"{SetErrorMsg(\"" +
					string.Format(CResourceManager.RM.GetString(sMessage),
						sPF.sDisplayName, sFormatDate) + "\");" + "BASetFocus(\"" +
					sPF.sNamePrefix + sPF.sName + "\"); return false;}}");
			}
		}

		/// <summary>
		/// Uses UI culture date and time patterns by passing bFormated as true.
		/// </summary>
		protected virtual void dDateTime(ref SPropertyForm sPF, bool bHour)
		{

			dDateTime(ref sPF, bHour, true);

		}

		/// <summary>
		/// Renders a date or date-time property. Editable mode gives a masked input, a calendar
		/// button bounded by min/max, and validation scripts. Read-only mode gives formatted text,
		/// plus a hidden input when the value comes from an attribute. The text passed to
		/// RenderLabelAndControl is the formatted string, not the raw value.
		/// </summary>
		protected virtual void dDateTime(ref SPropertyForm sPF, bool bHour, bool bFormated)
		{
			bool bIsAtt = false;
			object oValue = GetAttValue(ref sPF, ref bIsAtt);
			StringBuilder sbRender = new StringBuilder();
			string sRenderDateTimeValue = string.Empty;
			bool bOldIE = true;
			if (DisplayValue(sPF))
			{
				object oConvertedValue = null;
				if (!IsEmpty(oValue))
				{
					if (bHour)
					{
						// Only date-time values are shifted from server time to client time;
						// date-only values pass through unconverted.
						oConvertedValue = m_PageContext.oBLGlobalization.ServerDateToClientDate(GetDateTimeFromObject(oValue));
					}
					else
					{
						oConvertedValue = oValue;
					}
				}
				if (sPF.isEditable)
				{
					// bOldIE is true when the culture's short time pattern contains the AM/PM
					// designator "tt", and it is passed on to showCalendar.
					bOldIE = m_PageContext.CurrentUICulture.DateTimeFormat.ShortTimePattern.Contains("tt");
					if (UtilCommons.IsEmpty(oValue))
					{
						sRenderDateTimeValue = "";
					}
					else if (bFormated)
					{
						// Both branches format with the UI culture; bFormated picks culture
						// patterns, otherwise the resource formats are used.
						sRenderDateTimeValue = Convert.ToDateTime(oConvertedValue).ToString(m_PageContext.CurrentUICulture.DateTimeFormat.ShortDatePattern, m_PageContext.CurrentUICulture) + (bHour ? " " + Convert.ToDateTime(oConvertedValue).ToString(m_PageContext.CurrentUICulture.DateTimeFormat.ShortTimePattern, m_PageContext.CurrentUICulture) : "");
					}
					else
					{
						sRenderDateTimeValue = Convert.ToDateTime(oConvertedValue).ToString(CResourceManager.RM.GetString("ShortDateFormat"), m_PageContext.CurrentUICulture) + (bHour ? " " + Convert.ToDateTime(oConvertedValue).ToString(CResourceManager.RM.GetString("ShortTimeFormat"), m_PageContext.CurrentUICulture) : "");
					}
					// Limits from RenderEx are also shifted to client time. A missing limit
					// defaults to 200 years either side of the current year: in year Y the range
					// is January 1 of Y-200 to December 31 of Y+200.
					DateTime dtMinValue;
					if (!IsEmpty(sPF.RenderEx["MinValue"]))
					{
						dtMinValue = m_PageContext.oBLGlobalization.ServerDateToClientDate(GetDateTimeFromObject(sPF.RenderEx["MinValue"]));
					}
					else
					{
						dtMinValue = new DateTime(DateTime.Now.Year - 200, 1, 1);
					}
					DateTime dtMaxValue;
					if (!IsEmpty(sPF.RenderEx["MaxValue"]))
					{
						dtMaxValue = m_PageContext.oBLGlobalization.ServerDateToClientDate(GetDateTimeFromObject(sPF.RenderEx["MaxValue"]));
					}
					else
					{
						dtMaxValue = new DateTime(DateTime.Now.Year + 200, 12, 31);
					}
					SetFirstFocableRender(sPF.sNamePrefix + sPF.sName, sPF.idRender);
					sbRender.Append("<INPUT name=\"" + sPF.sNamePrefix + sPF.sName + "\" CLASS=\"mask BgInput\" preset=\"" + (bHour ? "shortdatetime" : "shortdate") + "\" value=\"");
					sbRender.Append(sRenderDateTimeValue);
					sbRender.Append("\"" + GetJSHelpCtrl(sPF) + GetJSPropChangeCtrl(sPF) + ">");
					sbRender.Append("<A class=\"so-BtnLink\" onclick=\"showCalendar('frm','" + sPF.sNamePrefix + sPF.sName + "','BTN_date'," + bHour.ToString().ToLower() +
						"," + bOldIE.ToString().ToLower() + ", event");

					// The defaults always lie inside the DateTime range, so the six bounds (min
					// day, month, year, then max day, month, year) are passed to showCalendar in
					// practice.
					if (dtMinValue > DateTime.MinValue || dtMaxValue < DateTime.MaxValue)
					{
						sbRender.AppendFormat(", {0}, {1}, {2}, {3}, {4}, {5}",
							new object[]{dtMinValue > DateTime.MinValue ? dtMinValue.Day.ToString() : "null",
											dtMinValue > DateTime.MinValue ? dtMinValue.Month.ToString() : "null",
											dtMinValue > DateTime.MinValue ? dtMinValue.Year.ToString() : "null",
											dtMaxValue > DateTime.MinValue ? dtMaxValue.Day.ToString() : "null",
											dtMaxValue > DateTime.MinValue ? dtMaxValue.Month.ToString() : "null",
											dtMaxValue > DateTime.MinValue ? dtMaxValue.Year.ToString() : "null"});
					}

					sbRender.Append(");return false;\" href=\"javascript:void(0);\" tabindex=\"-1\">");
					sbRender.Append("<IMG height=\"16\" src=\"../../img/tools/cal.gif\" width=\"16\" align=\"absMiddle\" border=\"0\" name=\"BTN_date\">");
					sbRender.Append("</a>");

					// Minimum check first, then maximum; each adds one script to
					// sPF.arrSysValScript.
					DateTimeValidateScript(ref sPF, dtMinValue, bHour, false, bFormated);
					DateTimeValidateScript(ref sPF, dtMaxValue, bHour, true, bFormated);
					if (!this.GetScopeEnabled())
					{
						sbRender.Append(AppendOVScript(sPF.sNamePrefix + sPF.sName, sRenderDateTimeValue, Prirenor.BusinessEntities.Forms.RenderType.Date));
					}
				}
				else
				{
					if (!IsNull(oValue))
					{
						// The culture is cloned so setting a date separator below does not change
						// the shared UI culture.
						CultureInfo oCloneCulture = (CultureInfo)m_PageContext.CurrentUICulture.Clone();
						string sDateFormat = string.Empty;
						if (sPF.RenderEx.ContainsKey("DateFormat"))
						{
							sDateFormat = sPF.RenderEx["DateFormat"].ToString();
						}
						if (sPF.RenderEx.ContainsKey("ShortDateSeparator"))
						{
							string sSeparator = sPF.RenderEx["ShortDateSeparator"].ToString();
							// A custom separator replaces every "/" in the custom format and is
							// also set on the cloned culture, which covers the "/" placeholder in
							// culture patterns.
							sDateFormat = sDateFormat.Replace("/", sSeparator);
							oCloneCulture.DateTimeFormat.DateSeparator = sSeparator;
						}

						// A TimeFormat is appended only for the Date render type.
						if (sPF.iType == (int)Prirenor.BusinessEntities.Forms.RenderType.Date && sPF.RenderEx.ContainsKey("TimeFormat"))
						{
							sDateFormat += " " + sPF.RenderEx["TimeFormat"].ToString();
						}
						// With no custom format, the long date pattern is used, followed by the
						// short time when bHour is set.
						if (sDateFormat != string.Empty)
						{
							sRenderDateTimeValue = Convert.ToDateTime(oConvertedValue).ToString(sDateFormat, oCloneCulture);
						}
						else
						{
							sRenderDateTimeValue = Convert.ToDateTime(oConvertedValue).ToString(oCloneCulture.DateTimeFormat.LongDatePattern, oCloneCulture);
							if (bHour)
							{
								sRenderDateTimeValue += " " + Convert.ToDateTime(oConvertedValue).ToString(oCloneCulture.DateTimeFormat.ShortTimePattern, oCloneCulture);
							}
						}
					}

					sbRender.Append(sRenderDateTimeValue);
					// Attribute-backed values are also posted back through a hidden input with a
					// date preset, so a read-only field still submits its value.
					if (bIsAtt)
					{
						string sValue = "";

						if (oValue is string && !UtilCommons.IsEmpty(oValue))
						{
							// Rule strings reuse the value already computed above; other strings
							// are deserialized into a date before formatting.
							if (oValue.ToString().ToLower().Contains("rule"))
							{
								oValue = oConvertedValue;
							}
							else
							{
								oValue = BusinessRulesUtil.deserializeDateTimeValue(oValue.ToString());
							}
						}

						if (bFormated)
						{
							sValue = (!UtilCommons.IsEmpty(oValue) ? Convert.ToDateTime(oValue).ToString(m_PageContext.CurrentUICulture.DateTimeFormat.ShortDatePattern) + (bHour ? " " + Convert.ToDateTime(oValue).ToString(m_PageContext.CurrentUICulture.DateTimeFormat.ShortTimePattern) : "") : "");
						}
						else
						{
							sValue = (!UtilCommons.IsEmpty(oValue) ? Convert.ToDateTime(oValue).ToString(CResourceManager.RM.GetString("ShortDateFormat")) + (bHour ? " " + Convert.ToDateTime(oValue).ToString(CResourceManager.RM.GetString("ShortTimeFormat")) : "") : "");

						}
						sbRender.Append("<input type=hidden name=\"");
						sbRender.Append(sPF.sNamePrefix);
						sbRender.Append(sPF.sName);
						sbRender.AppendFormat("\" preset=\"" + (bHour ? "shortdatetime" : "shortdate") + "\" value=\"{0}\">", sValue);
					}
				}
			}
			RenderLabelAndControl(sPF, sbRender, sRenderDateTimeValue);
		}

		/// <summary>
		/// Delegates to formatUtil; iDecimals -1 is passed through unchanged.
		/// </summary>
		protected virtual string GetFormattedNumericValue(object oValue, int iDecimals)
		{
			return formatUtil.GetFormattedNumericValue(oValue, iDecimals);
		}

		protected virtual string GetFormattedCurrencyValue(object oValue, bool bAddCurrencySymbol, int iDecimals)
		{
			return formatUtil.GetFormattedCurrencyValue(oValue, bAddCurrencySymbol, iDecimals);
		}

		/// <summary>
		/// Adds a minimum or maximum check for a numeric or currency input. An empty limit adds
		/// nothing. A literal limit is deserialized, parsed in the thread's UI culture and
		/// rewritten as decimal text. Text containing "rule" is evaluated with EvalRule against
		/// sXpathPrefix, and an empty result also adds nothing.
		/// </summary>
		protected virtual void NumericValidateScriptFormatted(ref SPropertyForm sPF, string sValue, bool bMaxValue, bool bFormatCurrency)
		{
			if (!UtilCommons.IsEmpty(sValue))
			{
				object oRuleValue = null;
				if (!sValue.ToLower().Contains("rule"))
				{
					sValue = BusinessRulesUtil.deserializeDecimalValue(sValue);
					sValue = Convert.ToDecimal(sValue, Thread.CurrentThread.CurrentUICulture).ToString();
					oRuleValue = sValue;
				}
				else
				{
					oRuleValue = EvalRule(sValue, sXpathPrefix);
				}
				if (!UtilCommons.IsEmpty(oRuleValue))
				{
					// Decimals from RenderEx, or -1 when absent, affects only currency formatting
					// of the limit.
					int iDecimals = sPF.RenderEx.Contains("Decimals") ? Convert.ToInt32(sPF.RenderEx["Decimals"]) : -1;
					string sFormatedReferenceValue = bFormatCurrency ? GetFormattedCurrencyValue(oRuleValue, false, iDecimals) :
						Convert.ToDecimal(oRuleValue).ToString(Thread.CurrentThread.CurrentUICulture);
					// The typed value is compared with the limit passed through the client
					// FormatValue as "currency" or "number", using > for a maximum and < for a
					// minimum; the check is skipped for an empty field.
					sPF.arrSysValScript.Add("if (GetValue(\"" + sPF.sNamePrefix + sPF.sName +
						"\").length>0 && GetTypedValue(\"" + sPF.sNamePrefix +
						sPF.sName + "\")" +
						(bMaxValue ? ">" : "<") //Evaluación del script (Check y detiene si es incorrecto)
						+ "FormatValue('" +
						sFormatedReferenceValue + "', '" + (bFormatCurrency ? "currency" : "number") + "')){SetErrorMsg(\"" +
						string.Format(
						CResourceManager.RM.GetString(bMaxValue ? "MaxValueValidation" : "MinValueValidation"),
						sPF.sDisplayName, sFormatedReferenceValue) + "\");" + "BASetFocus(\"" + sPF.sNamePrefix + sPF.sName +
						"\"); return false;}");
				}
			}
		}

		/// <summary>
		/// Number variant: the limit is formatted as a plain decimal.
		/// </summary>
		protected virtual void NumericValidateScript(ref SPropertyForm sPF, string sValue, bool bMaxValue)
		{
			NumericValidateScriptFormatted(ref sPF, sValue, bMaxValue, false);
		}

		/// <summary>
		/// Currency variant: the limit is formatted as currency without a symbol.
		/// </summary>
		protected virtual void MoneyValidateScript(ref SPropertyForm sPF, string sValue, bool bMaxValue)
		{
			NumericValidateScriptFormatted(ref sPF, sValue, bMaxValue, true);
		}

		/// <summary>
		/// Renders a numeric property as a masked input with min/max checks, or as formatted text
		/// when read-only.
		/// </summary>
		protected virtual void dNumeric(ref SPropertyForm sPF)
		{
			bool bIsAtt = false;
			object oValue = GetAttValue(ref sPF, ref bIsAtt);
			if (bIsAtt && oValue is string)
			{
				oValue = BusinessRulesUtil.deserializeDecimalValue(oValue.ToString());
				// Commas become periods before parsing, and the result is rewritten as text in the
				// current UI culture.
				oValue = Convert.ToDecimal(oValue.ToString().Replace(',', '.')).ToString(Thread.CurrentThread.CurrentUICulture);
			}

			StringBuilder sbRender = new StringBuilder();

			if (DisplayValue(sPF))
			{
				// iDecimals stays -1 in this method, so formatting gets -1 and no decimals
				// attribute is written.
				int iDecimals = -1;
				if (sPF.isEditable)
				{
					// Size defaults to 15; MinValue and MaxValue default to empty, which adds no
					// check.
					int iSize = sPF.RenderEx.Contains("Size") ? Convert.ToInt32(sPF.RenderEx["Size"]) : 15;
					string sMaxValue = sPF.RenderEx.Contains("MaxValue") ? sPF.RenderEx["MaxValue"].ToString() : string.Empty;
					string sMinValue = sPF.RenderEx.Contains("MinValue") ? sPF.RenderEx["MinValue"].ToString() : string.Empty;
					bool bRetype = sPF.RenderEx.ContainsKey("ReType") ? UtilCommons.ReadBoolean(sPF.RenderEx["ReType"].ToString()) : false;

					string sPreset = "number";
					// Internal-prefix properties keep the "number" preset; for others GetAttPreset
					// supplies it, and any exception leaves "number".
					if (sPF.sNamePrefix != MagicFormDefs.pfxInternal)
					{
						try
						{
							sPreset = GetAttPreset(ref sPF);
						}
						catch { }
					}

					SetFirstFocableRender(sPF.sNamePrefix + sPF.sName, sPF.idRender);
					sbRender.Append("<input name=\"" + sPF.sNamePrefix + sPF.sName + "\" CLASS=\"mask BgInput\" preset=\"" + sPreset + "\"" + " Value=\"" + GetFormattedNumericValue(oValue, iDecimals) + "\"" +
						" Size=" + iSize + " ReType=" + (bRetype ? "true" : "false") + " maxlength=" + sPF.iMaxLength +
						" " + (iDecimals > -1 ? "decimals=" + iDecimals.ToString() : "") + GetJSHelpCtrl(sPF) + GetJSPropChangeCtrl(sPF) + ">");

					// Minimum check first, then maximum.
					NumericValidateScript(ref sPF, sMinValue, false);
					NumericValidateScript(ref sPF, sMaxValue, true);
					if (!this.GetScopeEnabled())
					{

						string sScriptValue = GetFormattedNumericValue(oValue, iDecimals);
						sbRender.Append(AppendOVScript(sPF.sNamePrefix + sPF.sName, sScriptValue, Prirenor.BusinessEntities.Forms.RenderType.Numeric));
					}
				}
				else
				{
					sbRender.Append(GetFormattedNumericValue(oValue, iDecimals));
					// Attribute-backed read-only values are mirrored into a hidden input so they
					// still post back.
					if (bIsAtt)
					{
						sbRender.Append("<input type=hidden name=\"");
						sbRender.Append(sPF.sNamePrefix);
						sbRender.Append(sPF.sName);
						sbRender.AppendFormat("\" value=\"{0}\">", HttpUtility.HtmlAttributeEncode(oValue.ToString()));

					}
				}
			}
			RenderLabelAndControl(sPF, sbRender, oValue);
		}

		/// <summary>
		/// Renders a money property like dNumeric, but with the currency preset, Decimals
		/// defaulting to 2 and a fixed maxlength of 18.
		/// </summary>
		protected virtual void dMoney(ref SPropertyForm sPF)
		{
			bool bIsAtt = false;
			object oValue = GetAttValue(ref sPF, ref bIsAtt);
			if (bIsAtt && oValue is string)
			{

				// Unlike dNumeric, the deserialized value is not reparsed here; currency
				// formatting handles it.
				oValue = BusinessRulesUtil.deserializeDecimalValue(oValue.ToString());
			}
			StringBuilder sbRender = new StringBuilder();

			if (DisplayValue(sPF))
			{
				int iDecimals = sPF.RenderEx.Contains("Decimals") ? Convert.ToInt32(sPF.RenderEx["Decimals"]) : 2;
				if (sPF.isEditable)
				{
					int iSize = sPF.RenderEx.Contains("Size") ? Convert.ToInt32(sPF.RenderEx["Size"]) : 15;
					string sMaxValue = sPF.RenderEx.Contains("MaxValue") ? sPF.RenderEx["MaxValue"].ToString() : string.Empty;
					string sMinValue = sPF.RenderEx.Contains("MinValue") ? sPF.RenderEx["MinValue"].ToString() : string.Empty;
					bool bRetype = sPF.RenderEx.ContainsKey("ReType") ? UtilCommons.ReadBoolean(sPF.RenderEx["ReType"].ToString()) : false;

					SetFirstFocableRender(sPF.sNamePrefix + sPF.sName, sPF.idRender);
					sbRender.Append("<input name=\"" + sPF.sNamePrefix + sPF.sName + "\" CLASS=\"mask BgInput\" preset=\"currency\" value=\"" +
						GetFormattedCurrencyValue(oValue, false, iDecimals) + "\" size=" + iSize + " ReType=" +
						(bRetype ? "true" : "false") + " maxlength=18 " +
						(iDecimals > -1 ? "decimals=" + iDecimals.ToString() : "") +
						GetJSHelpCtrl(sPF) + GetJSPropChangeCtrl(sPF) + ">");
					// Limits use currency formatting in their scripts and messages.
					MoneyValidateScript(ref sPF, sMinValue, false);
					MoneyValidateScript(ref sPF, sMaxValue, true);
					if (!this.GetScopeEnabled())
					{

						string sScriptValue = GetFormattedCurrencyValue(oValue, false, iDecimals);
						sbRender.Append(AppendOVScript(sPF.sNamePrefix + sPF.sName, sScriptValue, Prirenor.BusinessEntities.Forms.RenderType.Money));
					}
				}
				else if (!IsNull(oValue))
				{
					sbRender.Append(GetFormattedCurrencyValue(oValue, true, iDecimals));
					if (bIsAtt)
					{
						sbRender.Append("<input type=hidden name=\"");
						sbRender.Append(sPF.sNamePrefix);
						sbRender.Append(sPF.sName);
						sbRender.AppendFormat("\" value=\"{0}\">", HttpUtility.HtmlAttributeEncode(oValue.ToString()));
					}
				}
			}
			RenderLabelAndControl(sPF, sbRender, oValue);
		}

		/// <summary>
		/// Builds a link that opens the entity edit page for this property. When idAttrib is
		/// positive, the entity id comes from the metadata XPath lookup and the key from GetAttId.
		/// Otherwise the current oEntity's id and surrogate key are used.
		/// </summary>
		public virtual string getLinkHTML(SPropertyForm sPF, long idWorkitem, string sEntityContext)
		{
			string sEnt, sVal;
			if (sPF.idAttrib > 0)
			{
				object oValue = GetAttId(ref sPF);
				var oSK = GetEMAttXPath(BAUtil.BuildXPath(sXpathMetadataPrefix + sPF.sNamePrefix + sPF.sName), true);

				sEnt = oSK.IdEnt.ToString();
				sVal = oValue.ToString();
			}
			else
			{
				sEnt = oEntity.Id.ToString();
				sVal = oEntity.SurrogateKeyValue.ToString();
			}

			// An empty key yields bold caption text followed by the LinkEmptyEntity message
			// instead of a link.
			if (sVal.Length > 0)
			{
				// Double quotes are removed from the caption so they cannot end the href
				// attribute; the return URL comes from BuildReturnURL for this render id.
				string sReturnURL = "../Admin/Entity.aspx?idEntity=" + sEnt + "&idSurrogateKey=" + sVal + "&idForm=" + sPF.idDisplayForm + "&Editable=" + sPF.isEditable + "&Caption=" + sPF.sDisplayName.Replace("\"", "") + "&idRender=" + sPF.idRender + "&isScopeEnabled=" + (GetScopeEnabled() ? "1" : "0") + "&idCase=" + idCase + "&idWorkItem=" + idWorkitem + "&sEntityContext=" + sEntityContext + "&Action=Edit&ReturnURL=" + BuildReturnURL(sPF.idRender);
				if (sPF.RenderEx.Contains("idValidationRule"))
				{
					sReturnURL = sReturnURL + "&vr=" + sPF.RenderEx["idValidationRule"].ToString();
				}
				// The link puts the target URL and the save button id into pfxHidden fields, then
				// submits form frm, so the page goes through a normal post carrying those values.
				return "<a href=\"javascript:SetValue('" + MagicFormDefs.pfxHidden + "URL', '" + sReturnURL + "');SetValue('" + MagicFormDefs.pfxHidden + "Button', '" + sBtnSave + "');document.frm.submit();\"><b>" + sPF.sDisplayName + "</b></a>";
			}
			else
			{
				return "<b>" + sPF.sDisplayName + "</b> " + CResourceManager.RM.GetString("LinkEmptyEntity");
			}
		}
	}
}
