/*
 * Sends a policy documentation record as a download. After the authorization check it loads the
 * record by GUID. It then sends either the stored attachment under its stored file name or the RTF
 * text as a .doc file, and ends the response. When an attachment is asked for but none is stored,
 * it writes a script that shows a message and closes the window instead.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PrireNor.UI.WFBase;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata;

namespace PrireNor.UI.BusinessPolicies
{
	/// <summary>
	/// Summary description for CBusinessPolicyDocumentation.
	/// </summary>
	public class CBusinessPolicyDocumentation : PrireNor.UI.WFBiz.CSite
	{
        protected override void OnInit(EventArgs e)
		{
            // The handler is attached before base.OnInit runs, so it is in place when the page
            // raises Load.
            this.Load += new System.EventHandler(this.Page_LoadBase);

            base.OnInit(e);
		}

        protected virtual void Page_LoadBase(object sender, System.EventArgs e){
            
            CheckUserAuthorization(Prirenor.MD.BusinessEntities.Security.AuthorizationPages.BusinessPolicies);
            Guid idPolicyDocumentation = A.ReadQFGuid("idPolicyDocumentation");
            // Only the value 1 selects the attachment branch. 0 is passed as the fallback, and any
            // other number falls through to the RTF branch.
            int bAttachment = A.ReadQFInt("getAttachment", 0);

            //Obtains the documentation object associated to the policy item:
            PolicyDocumentationVO policyDocumentation = GetPolicyDocumentation(idPolicyDocumentation);

            // Body and headers are both cleared first, so nothing buffered earlier is mixed into
            // the downloaded bytes.
            Response.Clear();
            Response.ClearHeaders();

            byte[] mainDoc;

            //Show the attachment
            if (bAttachment == 1)
            {
                if (policyDocumentation.AttachmentFile != null)
                {
                    mainDoc = policyDocumentation.AttachmentFile.ToArray();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + policyDocumentation.FileName);
                }
                else
                {
                    //There is no attachment
                    Response.Write("<script languaje=javascript>\r\n");
                    Response.Write("alert('" + CResourceManager.RM.GetString("BusinessPolicies_DocumentationNoAttachment") + "');\r\n");
                    Response.Write("window.close();\r\n");
                    Response.Write("</script>\r\n");
                    // Returning here skips BinaryWrite and End, so the response holds only the
                    // script.
                    return;
                }
            }
            else
            {
                //Show the Rtf
                mainDoc = new ASCIIEncoding().GetBytes(policyDocumentation.RtfDocumentation);
                // The RTF text was turned into bytes with ASCIIEncoding, which replaces each
                // character above 127 with '?'.
                Response.ContentType = "application/msword";
                Response.AddHeader("Content-Disposition", "attachment; filename=" + CResourceManager.RM.GetString("BusinessPolicies_Documentation") + ".doc");
                Response.Charset = "";
                Response.ContentEncoding = Encoding.Default;
            }

            //Writes the data and returns it for download
            Response.BinaryWrite(mainDoc);            
            // Response.End stops further page processing once the bytes are written.
            Response.End();
        }

		
		protected PolicyDocumentationVO GetPolicyDocumentation(Guid idPolicyDocumentation)
		{
			return this.oBLBusinessPolicy.getPolicyDocumentation(idPolicyDocumentation);
		}
	}
}
