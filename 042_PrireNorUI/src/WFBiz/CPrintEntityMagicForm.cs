/*
 * Renders an entity form as a read-only, printer-friendly page. The constructor reads its context
 * values, and ProcessForm turns editing off before the base pass runs. The overrides replace
 * buttons, help balloons, scripts, validation, logs, activities, events and location with HTML
 * comments or nothing. Text and link fields are drawn as plain HTML, and the footer closes the
 * tables that were opened earlier.
 */
using System;
using System.Text;
using PrireNor.UI.WFBase;
using PrireNor.Defs;
using PrireNor.Render;
using System.Web;
using System.Data;
using Prirenor.UtilCommon;

namespace 	PrireNor.UI.WFBiz 
{
	public class CPrintEntityMagicForm	: CEntityMagicForm, PrireNor.Defs.IMagicForm
	{
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="PageContext"></param>
		public CPrintEntityMagicForm(CSite PageContext)	: base(	PageContext	)
		{
			m_bPrinterFriendly	= true;

			m_sEntityContext	 = A.ReadQFString("sEntityContext", "", "h_sEntityContext");
			m_sFactName			 = A.ReadQFString("h_sFactName", "", "sFactName");
			m_idSurrogateKey 	 = A.ReadQFInt("h_idSurrogateKey", 0, "idSurrogateKey");
			idCase 				 = A.ReadQFInt("idCase", 0, "h_idCase");

			m_idWorkItem 		 = A.ReadQFLong("idWorkItem", 0, "h_idWorkItem"); 
			if (GetScopeEnabled())
			{
				m_Scope = getScope();
			}
		}

        protected override void PreProcessRenderingTask(ref bool bDisplayForm, ref bool bDefaultForm)
        {
            // Closes the table body tag (created on the base method) to add it on the footer
            H.W("</td></tr></table></td></tr></table>");
        }
        protected override void RenderTabHeader()
        {
        }
		protected override void Buttons(bool bDefaultForm)
		{
			H.W("<!-- Buttons -->");
		}

		/// <summary>
		/// Builds a caption-only table used as a group separator. sTagContent prefixes the ids of
		/// the row and the font, so "Gen" gives GenTab and GenTab2.
		/// </summary>
		public override string GetItemSeparator(string sTagContent, string sCaption)
		{
			string sMyTable = "<br>" +				
								@"<TABLE class=HPFrameTab cellSpacing=0 cellPadding=0 width=""100%"" border=0>" + 
								"<TR id=" + sTagContent + "Tab vAlign='middle' class=\"PropGroup\">" + 
								"<TD align=left width=\"100%\" height=20>" + 
								"<FONT id=" + sTagContent + "Tab2 class=\"PropGroup\">" + 
								"<B>" + 
                                            sCaption +
								"</B> " + 
								"</FONT>" + 
								"</TD>" + 
								"</TR>" + 
								"</TABLE>";

			return sMyTable;
		}

		public override void ProcessForm(bool bDefaultForm) 
		{
			// This is cleared before delegating, so the base processing sees the form as not
			// editable.
			m_bEditable = false;
			base.ProcessForm(bDefaultForm);
		}

		protected override	void	Ballon(string sBallonTitle, string sBallonText)
		{
			H.W("<!-- Ballon -->");
		}

		public virtual void Ballon(string sHelpTitle, string sHelpText, string sImage, int iHelpType)
		{
			H.W("<!-- Ballon -->");
		}

		protected override void UserScript()
		{
			H.W("<!-- UserScript -->");
		}

		protected override void UsersWithAccess()
		{
			base.UsersWithAccess();
			H.W("<!-- UserWithAccess -->");
            // Toggles the BAT_UWA element when the page loads. An empty display value becomes
            // 'none', and any value that is set is cleared.
            H.W("<script language=\"javascript\">document.getElementById('BAT_UWA').style.display=document.getElementById('BAT_UWA').style.display.length>0?'':'none';</script>");
		}

		protected override void VerifyForm()
		{
			H.W("<!-- VerifyForm -->");
		}

		protected override void FooterCase(bool bDisplayForm)
		{
			// Case information is drawn only when there is no process info or the process is not
			// completed. Because dCaseInformation is empty here, only the footer is written.
			if (m_pInfo == null || (m_pInfo !=null && m_pInfo.ProcessState != EProcessState.Completed))
			{
				dCaseInformation();
			}
			Footer();
		}

		protected override void Footer()
		{
			H.W("</table><!-- Footer -->\r");
		}

		public override void AppendVerifyScript(ref SPropertyForm sPF)
		{
		}

		protected override void RenderLocation(string location, bool useCurrentCaseList)
		{
		}

		protected override void dLogs()
		{
		}

		protected override void dActivities()
		{
		}

		protected override void dEvents()
		{
		}


		protected override void dCaseInformation()
		{
		}

		protected override void dTextEx(SPropertyForm sPF)
		{
			bool	bFound	= false;
			Object  ov		= GetAttValue(ref sPF, ref bFound);
			
			if(CMagicForm.IsNull(ov))
				ov		= "";	//Para que se renderize
			// render control
			System.Text.StringBuilder sHTML = new System.Text.StringBuilder();
			//Render read-only control
			sHTML.Append(HttpUtility.HtmlEncode(ov.ToString()).Replace("\r\n", "<BR>"));
			// Display & Help & Comments & Icons
			RenderLabelAndControl(sPF, sHTML, ov);
		}

		protected override	void dLink(SPropertyForm sPF, string sEntityContext)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if (DisplayValue(sPF))
			{
				System.String sReg					= null;
				// The redirect is added only when the display type is not 3 and idDisplayForm
				// holds a positive int.
				System.Boolean setReg				= sPF.iTypeDisplayField != 3 && sPF.idDisplayForm is int idForm && idForm > 0;

				if (!CMagicForm.IsNull(sPF.idDisplayForm))
				{
				
					string sRef;

					//Buscar el id del registro que debería usarse
					if(sPF.idAttrib > 0)
					{
						// When there is an attribute id, the link targets the related record's id;
						// otherwise it targets the current entity's own id.
						object oRef   = GetAttId(ref sPF);
						GetEMAttXPath(sXpathMetadataPrefix + sPF.sNamePrefix + sPF.sName);
						sRef = oRef.ToString();
					}
					else
					{
						sRef = oEntity.Id.ToString();
					}

					if (sRef.Length > 0)
					{	
						
						sb.Append("<a href=\"#\"" +
							(setReg? "onclick=\"doRedirect(\'CPrintEntityMagicForm?idForm=" + sPF.idDisplayForm + "&sFactName=" + sReg + "&sEntityContext=" + Uri.EscapeDataString(m_sEntityContext ?? "") + "&idSurrogateKey=" + Uri.EscapeDataString(sRef) + "\',320,500,'\');\"":"")
							+ "<b>" + sPF.sDisplayName + "</b>" + "</a>");
					}
					else
					{
						// An empty reference still shows the caption, followed by the
						// LinkEmptyEntity resource text.
						sb.Append("<a href=\"#\"><b>" + sPF.sDisplayName + "</b></a> " + PrireNor.UI.WFBase.CResourceManager.RM.GetString("LinkEmptyEntity"));
					}
				}
				else
				{
					if(sPF.isEditable)
						sb.Append("<a href=\"#\" target=\"_blank\">" + (sPF.sDisplayName.Length > 0 ? sPF.sDisplayName : PrireNor.UI.WFBase.CResourceManager.RM.GetString("SeeInformation")) + "</a>");
					else
						sb.Append(sPF.sDisplayName);
				}
			}
			// This is set after the link HTML is built, so only RenderLabelAndControl sees type 3.
			sPF.iTypeDisplayField = 3;

			RenderLabelAndControl(sPF, sb);
		}
	}
}
