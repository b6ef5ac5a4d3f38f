/*
 * Serves a window for one file field of a case form: it uploads a file, deletes one, or mails
 * attached documents. Page_LoadBase runs on every request, reports size-limit errors and processes
 * deletes. OnbtnUpload validates and stores a posted file, and FillDocsList and
 * SendAttachedDocsMessage list and mail the field's files. Case, work item, xPath and field are
 * read through A on each call. Results reach the parent or opener window through generated script
 * that updates that field's h_BAC_ count, h_BAM_ maximum and h_BAUC_ element.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using PrireNor.BL;
using PrireNor.UI.WFBase;
using System.Data.SqlClient;
using System.Web.Configuration;
using Prirenor.UtilCommon;
using Prirenor;
using PrireNor.Defs;

namespace PrireNor.UI.WFBiz{
	/// <summary>
	/// Page that uploads, deletes and sends attached documents.
	/// </summary>
	public class CUpload : CSite{
		/// <summary>
		/// spnContents and spnConfirmation are toggled so that either the form or the send result
		/// shows, and SpanErrMsg carries status and error text.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlGenericControl spnContents;
		protected System.Web.UI.HtmlControls.HtmlGenericControl spnConfirmation;
		protected System.Web.UI.HtmlControls.HtmlGenericControl spnFileUploadLabel;
		protected System.Web.UI.HtmlControls.HtmlGenericControl SpanErrMsg;
		protected System.Web.UI.HtmlControls.HtmlInputFile fileUpload;
		protected System.Web.UI.WebControls.Button btnUpload;
		protected System.Web.UI.HtmlControls.HtmlForm SaveAttachedDocs;

		protected System.Web.UI.HtmlControls.HtmlGenericControl lblFieldName;
		protected System.Web.UI.HtmlControls.HtmlGenericControl lblDocsMessage;
		
		protected CLabel lblTo;
		protected CLabel lblSubject;
		protected CLabel lblMessage;
		protected CLabel lblDocsList;

		protected TextBox txtTo;
		protected TextBox txtSubject;
		protected TextBox txtMessage;

		/// <summary>
		/// Lists the field's files by name; the values of the checked items are what
		/// SendAttachedDocsMessage mails.
		/// </summary>
		protected CheckBoxList chkDocsList;
		protected HtmlInputHidden hdnIdEntity;
		protected HtmlInputHidden hdnIdKey;
		protected HtmlInputHidden hdnIdAttrib;

		/// <summary>
		/// Carries the RadNumber value from FillDocsList to the send call across the postback.
		/// </summary>
		protected HtmlInputHidden hdnRadNumber;

		protected CHtmlInputButton btnSend;
		protected CHtmlInputButton btnClose;
		protected CHtmlInputButton btnCloseConfirm;

		protected RequiredFieldValidator RequiredTo;
		protected RequiredFieldValidator RequiredSubject;
		protected RequiredFieldValidator RequiredMessage;
		protected CustomValidator DocsListValidator;
		protected CustomValidator ToValidator;
		protected ValidationSummary valSum;
		

	    protected IBLUpload m_oBLUpload;
	    /// <summary>
	    /// Created on first use and disposed in OnUnload; it is virtual, so a subclass can supply
	    /// another IBLUpload.
	    /// </summary>
	    public virtual IBLUpload oBLUpload
	    {
	        get
	        {
	            if (this.m_oBLUpload == null)
	                this.m_oBLUpload = new CBLUpload();
	            return this.m_oBLUpload;
	        }
	    }
		
	    /// <summary>
	    /// Stays true for the rest of this page instance once OnbtnSend has run.
	    /// </summary>
	    protected bool bSend;


		public CUpload()
		{
		}


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(Page_LoadBase);
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			base.OnInit(e);
		}
	    #endregion
		
		protected virtual void Page_LoadBase(Object sender, EventArgs e)
		{
			

			HttpRuntimeSection httpRuntime = (HttpRuntimeSection)WebConfigurationManager.GetSection("system.web/httpRuntime");

			// errormessage=maxrequest shows the UploadMaxFileSize limit, which is 1048576 when the
			// setting is absent; error=maxrequest redirects to UploadError.aspx with
			// errormessage=maxrequest.
			if( Page.Request["errormessage"] != null && Page.Request["errormessage"] == "maxrequest" )
			  SpanErrMsg.InnerHtml = string.Format(CResourceManager.RM.GetString("SendMsg_MaxRequestLimit"), Convert.ToInt32(ReadAppSettings("UploadMaxFileSize", "1048576") ));
			if( Page.Request["error"] != null && Page.Request["error"] == "maxrequest" )
				Response.Redirect("UploadError.aspx?errormessage=maxrequest");
			// Del=1 deletes a file by case, work item, xPath, name, entity and key. It then writes
			// a script that works only while the opener is still open. That script shows the
			// opener's h_BAUC_ element again when h_BAC_ is below h_BAM_, then closes this window.
			if(A.ReadQFInt("Del")== 1)
			{
				int idCase = A.ReadQFInt("idCase");
				long idWorkitem = A.ReadQFLong("idWorkitem");
				string xPath = A.ReadQFString("xPath");
				string field = A.ReadQFString("field");
				string strFileName = A.ReadQFString("filename");
			    int intIdEnt = A.ReadQFInt("idEnt");
			    int intKey = A.ReadQFInt("idKey");
				oBLEntity.DeleteUploadedFile(idCase, idWorkitem, xPath, strFileName, intIdEnt, intKey);
				// The field name is placed inside quoted element ids in the script, so it is
				// JavaScript-string-encoded first.
				field = HttpUtility.JavaScriptStringEncode(field);	
				H.W("<script language=JavaScript>");
				H.W("if(window.opener && !window.opener.closed) {");
				H.W("if(parseInt(window.opener.document.getElementById(\"h_BAC_" + field + "\").value) < parseInt(window.opener.document.getElementById(\"h_BAM_" + field + "\").value)) {");
				H.W("  window.opener.document.getElementById(\"h_BAUC_" + field + "\").style.visibility = \"visible\";");
				H.W("  window.opener.document.getElementById(\"h_BAUC_" + field + "\").style.display= \"inline-block\";");
				H.W("}");
				H.W("window.close(); }");
				H.W("</script>");
			}
		}	
		
		/// <summary>
		/// Hands the checked document values, the resource subject and body templates, and the
		/// user's To, Subject and Message texts to oBLUpload.
		/// </summary>
		protected virtual void SendAttachedDocsMessage()
		{
			int idCase = A.ReadQFInt("idCase");
			long idWorkitem = A.ReadQFLong("idWorkitem");
			string xPath = A.ReadQFString("xPath");

			ArrayList docsList = new ArrayList();
			foreach(System.Web.UI.WebControls.ListItem item in chkDocsList.Items)
				if(item.Selected) docsList.Add(item.Value);

			// The confirmation panel is shown before the send, so it displays either the success
			// text or the error with the HTML-encoded exception message.
			spnContents.Visible=false;
			spnConfirmation.Visible=true;
			try
			{
				string subject = CResourceManager.RM.GetString("SendAttachedDocs_Subject");
				string body = CResourceManager.RM.GetString("SendAttachedDocs_Body");
				oBLUpload.SendAttachedDocsMessage( oUser, idCase, idWorkitem, xPath, docsList, subject, body, this.txtTo.Text, this.txtSubject.Text, this.txtMessage.Text, this.hdnRadNumber.Value);
				this.SpanErrMsg.InnerHtml = CResourceManager.RM.GetString("SendMsg_Success");
			}
			catch(Exception exc)
			{
				this.SpanErrMsg.InnerHtml = CResourceManager.RM.GetString("SendMsg_Error")+ " - " + HttpUtility.HtmlEncode(exc.Message);
			}
		}
		
		/// <summary>
		/// Shows the form and lists every file of the field, with all items preselected, and copies
		/// RadNumber. A null or empty list disables sending instead. Validator texts are set in
		/// both cases.
		/// </summary>
		protected virtual void FillDocsList()
		{
			spnContents.Visible=true;
			spnConfirmation.Visible=false;
			
			int idCase = A.ReadQFInt("idCase");
			long idWorkitem = A.ReadQFLong("idWorkitem");
			string xPath = A.ReadQFString("xPath");

			this.lblFieldName.InnerText = A.ReadQFString("field");

			ArrayList docsList = oBLUpload.getFileList(oUser, idCase, idWorkitem,  xPath);
			if(docsList != null && docsList.Count>0){
				chkDocsList.Items.Clear();
				foreach(string strDoc in docsList){
					ListItem li = new ListItem(strDoc, strDoc);
					li.Selected = true;

					chkDocsList.Items.Add(li);
				}
				this.hdnRadNumber.Value = A.ReadQFString("RadNumber");
			}
			else
				this.DisableSend();

			//Set the validation summary text
			valSum.HeaderText				= CResourceManager.RM.GetString("SendMsg_Required");
			RequiredTo.ErrorMessage			= CResourceManager.RM.GetString("SendMsg_To");
			RequiredSubject.ErrorMessage	= CResourceManager.RM.GetString("SendMsg_Subject");
			RequiredMessage.ErrorMessage	= CResourceManager.RM.GetString("SendMsg_Body");
			DocsListValidator.ErrorMessage	= CResourceManager.RM.GetString("SendAttachedDocs_DocsList");
			ToValidator.ErrorMessage		= CResourceManager.RM.GetString("SendMsg_To");
		}

		protected virtual void DisableSend()
		{
			this.lblDocsMessage.InnerText = CResourceManager.RM.GetString("SendAttachedDocs_NoDocs");
			this.btnSend.Disabled=true;
		}

		/// <summary>
		/// Keeps the part after the last slash, or after the last backslash when there is no slash,
		/// then removes every percent sign; for example, C:\docs\50%.txt gives 50.txt.
		/// </summary>
		public static string GetDocName(string strFileName)
		{
			int idxSlash = strFileName.LastIndexOf("/");
			if(idxSlash<0)
				idxSlash = strFileName.LastIndexOf("\\");

			string strFileOnly = ( idxSlash >= 0 ? strFileName.Substring( idxSlash + 1) : strFileName);
			strFileOnly = strFileOnly.Replace("%", "");
			return strFileOnly;
		}

		/// <summary>
		/// Cuts at the first dot only when that dot is not the first character: a.tar.gz gives a,
		/// while .hidden is returned whole.
		/// </summary>
		public static string GetDocNameNoExtension(string strFileName)
		{
			string strFileOnly = CUpload.GetDocName(strFileName);
			if(strFileOnly.IndexOf(".") > 0)
				return strFileOnly.Substring(0,strFileOnly.IndexOf("."));

			return strFileOnly;
		}

		/// <summary>
		/// Compares the text after the last dot, ignoring case, with each semicolon-separated
		/// allowed extension, and an empty list accepts every file. For example, the list pdf;DOC
		/// accepts x.doc but not x.docx. A name without a dot has an empty extension, which passes
		/// only if the list has an empty entry, as in pdf;.
		/// </summary>
		private bool isValidExtension(string fileName) {
            String[] strFileTokens = fileName.Split('.');
			string validExtensions = GetValidExtensions();
			string[] strvalidextensions = validExtensions.Split(';');
			string fileExtension = string.Empty;
			if(strFileTokens.Length>1) {
				fileExtension = strFileTokens[strFileTokens.Length-1];
			}
			
			//Si no se recibe ninguna extension por parametro es que acepta todo
			if(validExtensions.Length==0) {
				return true;
			}
			
			//Recorre las extensiones validas
			for(int i=0;i<strvalidextensions.Length;i++) {
				if(fileExtension.ToUpper()==strvalidextensions[i].ToUpper()) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The checks run in order: empty file, size limit, extension, and then the characters
		/// &amp;, # and '. Each failure writes its message to spnContents and stops. Only after all
		/// checks pass are brackets stripped, the bytes read and the file uploaded.
		/// </summary>
		protected virtual void OnbtnUpload(object sender, System.EventArgs e)
		{
			int idCase = A.ReadQFInt("idCase");
			long idWorkitem = A.ReadQFLong("idWorkitem");
			string xPath = A.ReadQFString("xPath");
			string field = A.ReadQFString("field");

		    int intEntityId = A.ReadQFInt("idEnt");
		    int intKey = A.ReadQFInt("key");
			
			string strNODELETE = String.Empty;
			string strFileOnly = GetDocName(fileUpload.PostedFile.FileName);
			
			//Check if any file was send
			if( fileUpload.PostedFile.ContentLength == 0 ) 
			{
				spnContents.InnerHtml = CResourceManager.RM.GetString("NoFileUploaded")+strNODELETE;
				return;
			}
			
			//Check if the file is greater than the max file size (1 MB by default)
			if( fileUpload.PostedFile.ContentLength > Convert.ToInt32(ReadAppSettings("UploadMaxFileSize", "1048576")))
			{
				spnContents.InnerHtml = string.Format(CResourceManager.RM.GetString("FileTooBig"), HttpUtility.HtmlEncode(strFileOnly), fileUpload.PostedFile.ContentLength.ToString()) + strNODELETE;
				return;
			}

			//Validate filetype extension	
			if(!isValidExtension(strFileOnly)) {
				spnContents.InnerHtml = GetInvalidExtensionMessage()+strNODELETE;
				return;
			}

			try
			{
				string strOrigFileOnly = GetDocName(fileUpload.PostedFile.FileName);
				if( strOrigFileOnly.IndexOf("&", 0)>=0 || strOrigFileOnly.IndexOf("#", 0)>=0 || strOrigFileOnly.IndexOf("'", 0)>=0){
					spnContents.InnerHtml = CResourceManager.RM.GetString("UnsupportedCharsInUploadedFileName")+strNODELETE;
					return;
				}

				//Remove characters to match parent's tree node name validation
				strFileOnly = strOrigFileOnly.Replace("[", "").Replace("]", "");

				byte[] fileContent = new byte[fileUpload.PostedFile.ContentLength]; 
				// Read is repeated until the buffer is full or the stream ends.
				UtilCommons.FillBuffer(fileUpload.PostedFile.InputStream, fileContent);
				

				// Scope is on only when the value is 1, and idScope is then added to the download
				// link.
				bool isScopeEnabled =  (A.ReadQFInt("isScopeEnabled", 0, "m_isScopeEnabled") == 1) ? true : false;

				// The name returned by UploadFile, not the local name, is used in the download
				// link, the link text and the delete link.
				string result = oBLUpload.UploadFile( fileContent, oUser, idCase, idWorkitem, xPath, strFileOnly, intEntityId, intKey, isScopeEnabled);
				string strIdScopeURL = "&isScopeEnabled=" + (isScopeEnabled? "1":"0");
				if(isScopeEnabled)
					strIdScopeURL += "&idScope=" + HttpUtility.UrlEncode(A.ReadQFString("idScope"));

				// Each query value is URL-encoded on its own,
				// because the link is inserted unquoted into an href.
				string downloadPath = "../Upload/GetFile.aspx?idCase=" + (idCase != -1 ? idCase.ToString() : "") + "&idWorkitem=" + idWorkitem + "&xPath=" + HttpUtility.UrlEncode(xPath) + "&FileName=" + HttpUtility.UrlEncode(result) + strIdScopeURL + "&idEnt=" + intEntityId + "&key=" + intKey;
				
				field = HttpUtility.JavaScriptStringEncode(field);
				// When a parent exists, the script puts the stored name into the parent's
				// delete-link template in place of BA_TODELETEFILENAME. It then increments h_BAC_,
				// and hides h_BAUC_ once the count reaches h_BAM_. Finally it appends a row with
				// the download and delete links to the upl element for the field.
				spnContents.InnerHtml = "<b>"+CResourceManager.RM.GetString("FileUploadedSuccesfully") +"</b><br>" + CResourceManager.RM.GetString("FileName")
					+ HttpUtility.HtmlEncode(strOrigFileOnly) + "<br>" + CResourceManager.RM.GetString("FileSize") + fileUpload.PostedFile.ContentLength.ToString() + " bytes" + 
					strNODELETE+ "<script language=JavaScript>if(parent) {var sDeleteLink = parent.document.getElementById(\"uplDel"+field+"\").innerHTML.replace(/BA_TODELETEFILENAME/g, \"" + HttpUtility.JavaScriptStringEncode( result ) + "\"); if(parseInt(++parent.document.getElementById(\"h_BAC_" + field + "\").value) >= parseInt(parent.document.getElementById(\"h_BAM_" + field + "\").value)) {  parent.document.getElementById(\"h_BAUC_" + field + "\").style.visibility = \"hidden\";  parent.document.getElementById(\"h_BAUC_" + field + "\").style.display= \"none\";}parent.document.getElementById(\"upl"+field+"\").innerHTML+=(\"<table><tr><td><a href=" + downloadPath + " target=_blank>" + HttpUtility.HtmlEncode( result ) + "</a></td><td>\" + sDeleteLink + \"</td></tr></table>\");}</script>";
			
			}catch( Exception ex ){
				// Any failure is shown with the HTML-encoded posted name and exception text
				// instead of propagating.
				spnContents.InnerHtml = string.Format(CResourceManager.RM.GetString("FileUploadError"), HttpUtility.HtmlEncode(fileUpload.PostedFile.FileName), HttpUtility.HtmlEncode(ex.ToString())) + strNODELETE;
			}//catch
		}

		protected virtual void OnbtnSend(object sender, System.EventArgs e)
		{
			// Used to avoid double execution
			if (this.bSend == false)
				this.SendAttachedDocsMessage();

			this.bSend = true;
		}

		/// <summary>
		/// Valid only when at least one document is checked, so an empty list fails.
		/// </summary>
		protected virtual void ValidateDocsListServer(object source, ServerValidateEventArgs args)
		{
			args.IsValid = false;

			foreach(object item in chkDocsList.Items)
				if(((ListItem)item).Selected)
				{
					args.IsValid = true;
					return;
				}
		}

		/// <summary>
		/// The value under validExtensions is empty when absent, which isValidExtension treats as
		/// allowing every extension.
		/// </summary>
		protected virtual string GetValidExtensions() {
			return A.ReadQFString("validExtensions", String.Empty);
		}

		protected virtual string GetInvalidExtensionMessage() {
			return string.Format(CResourceManager.RM.GetString("AppFormaUpload_ExtValidationMessage"), GetValidExtensions());
		}
		
		/// <summary>
		/// For example, a.b.c gives c; with no dot, or a dot only at index 0, the input is
		/// returned.
		/// </summary>
		private string GetLastAttribute(string xPath)
		{
			int idx = xPath.LastIndexOf(".");
			if(idx <= 0)
				return xPath;
			return xPath.Substring(idx + 1);
		}

		/// <summary>
		/// For example, a.b.c gives a.b; with no dot, or a dot only at index 0, the result is an
		/// empty string.
		/// </summary>
		private string GetParentXPath(string xPath)
		{
			int idx = xPath.LastIndexOf(".");
			if(idx <= 0)
				return "";
			return xPath.Substring(0, idx);
		}

	    /// <summary>
	    /// Disposes the upload object and clears the field, so a later use of oBLUpload creates a
	    /// new one.
	    /// </summary>
	    protected override void OnUnload(EventArgs e)
	    {
	        if (this.m_oBLUpload != null)
	        {
	            ((IDisposable)this.m_oBLUpload).Dispose();
	            this.m_oBLUpload = null;
	        }

	        base.OnUnload(e);
	    }
	}//class
}//namespace
