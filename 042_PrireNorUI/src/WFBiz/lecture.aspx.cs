/*
 * Produces case letters from RTF templates held in BIZLETTER. It can also keep the result as
 * editable HTML, or copy it into a scope record. Page_Load loads the request info and calls
 * Inicio, which chooses one of four paths: save posted HTML, generate for an upload call, read an
 * existing letter, or build from the template. The output fields m_sTemplate, m_sOutputPath,
 * m_sOutputFile and m_sFullOutputFileName must be filled before BuildHTMLFromTemplate or
 * ReadSavedHTML runs. IsAlreadyGenerated, ProcessGenerateAlways and InitFromQueryString each fill
 * them. Public entry points bracket their work with CCacheManager register and unregister calls.
 */
namespace PrireNor.UI.WFBiz
{
	using System;
	using System.Data;
	using System.Web;
	using PrireNor.UI.WFBase;
	using PrireNor.UI.WFBiz.WorkPortal;
	using PrireNor.Defs;
	using PrireNor.WFES;
	using PrireNor.Commons;
	using PrireNor.Authorization;
	using PrireNor.Cache;
	using PrireNor.EntityManager;
	using Prirenor.DA;

	using PrireNor.BL;


	/// <summary>
	/// Handles the communication for the Prirenor Letter
	/// </summary>
	public class CLetter: CSite, ILetter
	{
		#region Constants
		
		/// <summary>
		/// The RTF extension
		/// </summary>
		protected const string RTFExtension = ".rtf";
		
		/// <summary>
		/// The HTML extension
		/// </summary>
		protected const string HTMLExtension = ".html";
		
		/// <summary>
		/// The out put file prefix
		/// </summary>
		protected const string OutputFilePrefix = "Caso";
		
		#endregion Constants
		
		#region Variables
		
		/// <summary>
		/// The letter configuration
		/// </summary>
		protected LetterRequestInfo m_letterRequestInfo;
		
		/// <summary>
		/// The output path
		/// </summary>
		protected string m_sOutputPath;
		
		/// <summary>
		/// The output file
		/// </summary>
		protected string m_sOutputFile;
		
		/// <summary>
		/// The full output file
		/// </summary>
		protected string m_sFullOutputFileName;
		
		/// <summary>
		/// Input file name
		/// </summary>
		private string m_fileName;
		
		/// <summary>
		/// Template file name
		/// </summary>
		protected string m_sTemplate;
		
		/// <summary>
		/// Process information
		/// </summary>
		protected CProcess m_pInfo;
		
		/// <summary>
		/// Information of the RTF 
		/// </summary>
		protected Vision.RTF.RTFUtils m_oRTFTemplate;
		
		/// <summary>
		/// Main form controller
		/// </summary>
		protected CMagicForm oMF;
		
		/// <summary>
		/// String that contains the HTML output by the rtf
		/// </summary>
		protected string m_sFileHTMLContents;

		/// <summary>
		/// addLetterToScope gets scopes through this service.
		/// </summary>
		private PrireNor.PAL.IScopeManager _scopeManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.PAL.IScopeManager>.Service;
		#endregion Variables
		
		#region Constructor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CLetter"/> class.
		/// </summary>
		public CLetter()
		{
			// Page_Load replaces this empty instance with the one built from the request.
			m_letterRequestInfo = new LetterRequestInfo();
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CLetter"/> class with the specified
		/// parameters
		/// </summary>
		/// <param name="idCase">The id case</param>
		/// <param name="idWFClass">id specific process</param>
		/// <param name="idAttrib">Id attribute</param>
		/// <param name="idLetter">Id the letter</param>
		/// <param name="idEntity">The id entity</param>
		/// <param name="idKey">The id entity index</param>
		public CLetter(
			int idCase, 
			int idWFClass, 
			int idAttrib, 
			int idLetter, 
			int idEntity, 
			int idKey)
		{
			// Sets the six IDs directly. IdWorkitem, GenerateAlways, Xpath and the scope settings
			// keep their defaults.
			m_letterRequestInfo = new LetterRequestInfo();
			m_letterRequestInfo.IdCase = idCase;
			m_letterRequestInfo.IdWFClass = idWFClass;
			m_letterRequestInfo.IdAttrib = idAttrib;
			m_letterRequestInfo.IdLetter = idLetter;
			m_letterRequestInfo.IdEntity = idEntity;
			m_letterRequestInfo.IdKey = idKey;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="CLetter"/>  class
		/// </summary>
		public CLetter(
			int idCase, 
			long idWorkitem,
			bool generateAlways,
			string xpath)
		{
			m_letterRequestInfo = new LetterRequestInfo();
			m_letterRequestInfo.IdCase = idCase;
			m_letterRequestInfo.IdWorkitem = idWorkitem;
			m_letterRequestInfo.GenerateAlways = generateAlways;
			m_letterRequestInfo.Xpath = xpath;
			// The object returned by UpdateCaseInfo replaces the one filled above, so later reads
			// use the returned instance.
			m_letterRequestInfo = LetterRequestInfoAssembler.UpdateCaseInfo(m_letterRequestInfo);
			
		}
		#endregion Constructor
		
		#region Properties
		
		/// <summary>
		/// Gets or sets the directory letter.
		/// </summary>
		/// <value>The directory letter.</value>
		public string DirLetter
		{
			// The folder is sPathUpLoad + IdEntity + (IdKey / 1000) + IdKey + IdAttrib, each
			// followed by a backslash. Integer division groups keys by the thousand, so entity 5,
			// key 12345 and attribute 7 give "5\12\12345\7\" under the upload root. The trailing
			// backslash lets file names be appended directly.
			get { return sPathUpLoad + m_letterRequestInfo.IdEntity + "\\" + m_letterRequestInfo.IdKey / 1000 +
				"\\" + m_letterRequestInfo.IdKey + "\\" + m_letterRequestInfo.IdAttrib + "\\"; }
		}

		/// <summary>
		/// Gets the letter template.
		/// </summary>
		/// <value>The template.</value>
		public string Template
		{
			// GetRTFName looks the name up by IdAttrib. If no row is found, Template is just
			// ".rtf".
			get {return this.GetRTFName(m_letterRequestInfo.IdLetter) + RTFExtension; }
		}
		
		/// <summary>
		/// Gets the process info.
		/// </summary>
		/// <value>The p info.</value>
		public CProcess pInfo
		{
			get
			{
				// Loaded on first access and reused for the life of the page object.
				if (m_pInfo == null) 
					m_pInfo = CWorkflowManager.WfManager.getProcessInstance(oUser.Credential, m_letterRequestInfo.IdCase);
				return m_pInfo;
			}
		}

		#endregion Properties
		
		#region Events
		
		/// <summary>
		/// On page initialization
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			
			base.OnInit(e);
		}
		
		/// <summary>
		/// Event of unloading the page
		/// </summary>
		/// <param name="e"></param>
		protected override void OnUnload(System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Initializes the component.
		/// </summary>
		protected void InitializeComponent()
		{
			this.Load += new System.EventHandler(Page_Load);
		}
		
		/// <summary>
		/// Page load event
		/// </summary>
		/// <param name="sender">The event sender</param>
		/// <param name="e">Event arguments</param>
		protected virtual void Page_Load(object sender, System.EventArgs e)
		{
			// The finally block serializes the history log and unregisters the operation cache
			// even if generation throws.
			try
			{
				CCacheManager.RegisterOperationCache();
				
				// Gets the letterRequest info in the context
				// of the page
				m_letterRequestInfo = LetterRequestInfoAssembler.GetLetterRequestInfo(this.Request);
				
				// A value of 1 sends Inicio to the upload branch. bSubmit is always true here and
				// no currency culture is passed.
				bool bGetUploadCall = A.ReadQFInt("GetUploadCall") == 1;
				this.Inicio(bGetUploadCall,true,null);
			}
			finally
			{
				PrireNor.PAL.historylog.HistoryLogManager.serialize();
				CCacheManager.UnregisterOperationCache();
			}			
		}
		
		/// <summary>
		/// Curos the inicio.
		/// </summary>
		/// <param name="bGetUploadCall">if set to <c>true</c> [b get upload call].</param>
		/// <param name="bSubmit">if set to <c>true</c> [b submit].</param>
		/// <param name="currencyCultureInfo">The currency culture info.</param>
		public void Inicio(bool bGetUploadCall, bool bSubmit, System.Globalization.CultureInfo currencyCultureInfo)
		{
			// Initializes if the call was to save the letter.
			if (bSubmit && this.Request.Form.Count > 0)
			{
				// A non-empty posted form means an edited letter is being saved. The posted
				// template, paths, HTML and scope settings replace the computed ones before the
				// file is written.
				this.InitFromQueryString();
				
				// Saves the HTML file
				this.SaveHTMLFile(false,m_letterRequestInfo.ScopeEnabled, m_letterRequestInfo.IdScope, m_letterRequestInfo.Xpath);
			}
			else if (bSubmit & bGetUploadCall)
			{
				// The upload branch keeps the generated file's path in m_fileName. When scope is
				// on, that file is then copied into the scope record at Xpath.
				this.m_fileName=this.ProcessGenerateAlways(this.PageRequest);
				if(m_letterRequestInfo.ScopeEnabled)
				{
					addLetterToScope(m_letterRequestInfo.IdScope, m_letterRequestInfo.Xpath,this.m_fileName);
				}
			}
			else if (this.IsAlreadyGenerated(true, m_letterRequestInfo.GenerateAlways))
			{				
				// Just reads the letter
				this.ReadSavedHTML();
			}
			else
			{
				//Build the letter HTML from the template
				this.BuildHTMLFromTemplate(bSubmit);
			}
		}
		
		/// <summary>
		/// Opens the letter.
		/// </summary>
		protected virtual void OpenLetter()
		{			
			// Creates the letter instance
			CLetter clLetter = new CMagicForm(this).GetLetterInstance(A.ReadQFInt("idCase"), A.ReadQFInt("idWFClass"), A.ReadQFInt("idAttrib"), A.ReadQFInt("idLetter"), A.ReadQFInt("idEntity"), A.ReadQFInt("idKey"));

			// Verifies if the file exists
			bool bGenerateAlways = A.ReadQFInt("GenerateAlways") == 1;
			// The letter is regenerated when GenerateAlways is 1, or when its folder is missing or
			// empty. A forced regeneration deletes only the first file in the folder first.
			if (bGenerateAlways || !System.IO.Directory.Exists(clLetter.DirLetter) || System.IO.Directory.GetFiles(clLetter.DirLetter).Length == 0)
			{
				// Deletes the file
				if (bGenerateAlways && System.IO.Directory.Exists(clLetter.DirLetter) && System.IO.Directory.GetFiles(clLetter.DirLetter).Length != 0)
					System.IO.File.Delete(System.IO.Directory.GetFiles(clLetter.DirLetter)[0]);

				// Generates the case
				clLetter.GenerateLetter(false);				
			}

			if (System.IO.Directory.Exists(clLetter.DirLetter))
			{
				string [] files = System.IO.Directory.GetFiles(clLetter.DirLetter);
				// Each file path in the folder is URL-encoded into a GetFile.aspx link and passed
				// to Response.Redirect.
				if (files.Length != 0)
				{
					// Obtains all files
					foreach(string fileToDownload in files)
					{
						// Gets the relative path
						string path = "../Upload/GetFile.aspx?FullFileName=" + System.Web.HttpUtility.UrlEncode(fileToDownload);

						// Redirects
						Response.Redirect(path);
					}
				}					
			} 
		}
		
		/// <summary>
		/// Generates the letter.
		/// </summary>
		/// <param name="bEditable">if set to <c>true</c> [b editable].</param>
		public void GenerateLetter(bool bEditable)
		{
			// IsAlreadyGenerated also sets the output fields that BuildHTMLFromTemplate relies on,
			// so it must run even when it returns false.
			if (this.IsAlreadyGenerated(bEditable, m_letterRequestInfo.GenerateAlways))
				return;

			// Builds the HTML from the template
			this.BuildHTMLFromTemplate(bEditable);
		}

		/// <summary>
		/// Determines whether this instance [can generate letter].
		/// </summary>
		/// <returns></returns>
		public bool CanGenerateLetter()
		{
			// A positive letter ID is the only condition.
			return m_letterRequestInfo.IdLetter > 0;
		}

		/// <summary>
		/// Gets the content from the HTML letter.
		/// </summary>
		/// <param name="bEditable">if set to <c>true</c> [is a editable letter].</param>
		/// <returns></returns>
		public string GetLetterContent(bool bEditable)
		{
			try 
			{
				// The history log is serialized only when generation and reading succeed. The
				// cache is always unregistered.
				CCacheManager.RegisterOperationCache();
				// Generates the letter if it has not been
				// generated
				this.GenerateLetter(bEditable);

				// Reads the HTML file
				this.ReadSavedHTML();
				PrireNor.PAL.historylog.HistoryLogManager.serialize();
			} 
			finally
			{
				CCacheManager.UnregisterOperationCache();
			}
			 
			
			return m_sFileHTMLContents;
		}

		/// <summary>
		/// Process the generation always
		/// </summary>
		/// <param name="PageRequest"></param>
		public string ProcessGenerateAlways(HttpRequest PageRequest)
		{
			// Generation happens when it is forced, or when the folder is missing or empty. A
			// forced run deletes every file in the folder, then fills the output fields itself and
			// builds directly. A non-forced run goes through GenerateLetter.
			if (m_letterRequestInfo.GenerateAlways || !System.IO.Directory.Exists(this.DirLetter) || System.IO.Directory.GetFiles(this.DirLetter).Length == 0)
			{
				if (m_letterRequestInfo.GenerateAlways && System.IO.Directory.Exists(this.DirLetter) && System.IO.Directory.GetFiles(this.DirLetter).Length != 0)
				{
					string[] files=System.IO.Directory.GetFiles(this.DirLetter);
					foreach (string fileDelete in files)
					{
						System.IO.File.Delete(fileDelete);
					}
				}

				if (m_letterRequestInfo.GenerateAlways)
				{
					// Sets reused variables
					this.m_sTemplate = this.Template;
					this.m_sOutputPath = this.DirLetter;
					this.m_sOutputFile = this.GetDocNameNoExtension(m_sTemplate);
					this.m_sFullOutputFileName = this.m_sOutputPath + m_sOutputFile;
					//  Creates the letter
					this.BuildHTMLFromTemplate(false);
				}
				else
					this.GenerateLetter(false);								
			}
			// The result is the full path of the first file in the folder after generation. A
			// missing folder makes GetFiles throw.
			return System.IO.Directory.GetFiles(this.DirLetter)[0];
		}
		
		/// <summary>
		/// Letters the directory exists.
		/// </summary>
		/// <returns></returns>
		public bool LetterDirectoryExists()
		{
			// Checks only for the folder, not for files in it.
			return System.IO.Directory.Exists(this.DirLetter);
		}
		
		/// <summary>
		/// Gets the letter directory files.
		/// </summary>
		/// <returns></returns>
		public string[] GetLetterDirectoryFiles()
		{
			return System.IO.Directory.GetFiles(this.DirLetter);
		}
		
		#endregion Events
		
		#region Helpers
		
		/// <summary>
		/// Determines whether the letter is already generated.
		/// </summary>
		/// <param name="bEditable">if set to <c>true</c> [b editable].</param>
		/// <param name="bGenerateAlways">if set to <c>true</c> [b generate always].</param>
		/// <returns>
		/// 	<c>true</c> if [is already generated] [the specified b editable]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsAlreadyGenerated(bool bEditable, bool bGenerateAlways)
		{
			// Sets reused variables
			this.m_sTemplate = this.Template;
			// These are the default output targets. For example, template "Offer.rtf" in folder D
			// gives m_sOutputFile "Offer" and a full name of D + "Offer", to which .rtf or .html
			// is appended.
			this.m_sOutputPath = this.DirLetter;
			this.m_sOutputFile = this.GetDocNameNoExtension(m_sTemplate);
			this.m_sFullOutputFileName = this.m_sOutputPath + m_sOutputFile;
			
			//If bEditable is activate and bGenerateAlways too ... We not should see the content of file and not
			// don't generated a new file
			if (bEditable & bGenerateAlways)
				return false;

			// Without scope, an existing .html counts as generated. Otherwise any file in the
			// folder counts, and the output name switches to that file's base name. For an
			// editable request, that file must also have a matching .html, or the method returns
			// false so the letter is rebuilt.
			if (!m_letterRequestInfo.ScopeEnabled)
			{
				// Verifies if HTML file already exists
				if (System.IO.File.Exists(this.m_sFullOutputFileName + HTMLExtension))
					return true;

				// Updates the output file if it already exists
				else if (System.IO.Directory.Exists(this.DirLetter) && System.IO.Directory.GetFiles(this.DirLetter).Length != 0)
				{
					this.m_sOutputFile  = this.GetDocNameNoExtension(System.IO.Directory.GetFiles(this.DirLetter)[0]);
					this.m_sFullOutputFileName = this.m_sOutputPath + m_sOutputFile;
				
					if (bEditable && !System.IO.File.Exists(this.m_sFullOutputFileName + HTMLExtension))
						return false;

					return true;
				}
			}
			else
			{
				// With scope, the letter counts as generated when the scope holds data at Xpath +
				// ".data". For example, Xpath "Case.Letter" is checked at "Case.Letter.data".
				string xpath = m_letterRequestInfo.Xpath + ".data";
				if (m_letterRequestInfo.Scope.getXPath(xpath) != null)
				{
					return true;
				}
				
			}
			return false;
		}

		

		/// <summary>
		/// Gets the name of the RTF.
		/// </summary>
		/// <param name="idLetter">The id letter.</param>
		/// <returns></returns>
		private string GetRTFName(int idLetter)
		{
			string sSql;
			
			// Creates the executor
			IDataProvider oAction = UtilServer.CreateDataProvider();
			
			// Obtains instances
			sSql = @"SELECT attribDisplayName FROM ATTRIB WHERE idAttrib = @idAttrib";
			// The value is passed as an Int parameter. A result that UtilCommons.IsNull reports as
			// null gives an empty name.
			oAction.AddParameter("@idAttrib", Prirenor.DA.Defs.EDataType.Int, 0, m_letterRequestInfo.IdAttrib);
			object oFileName = oAction.RunQueryScalar(sSql);
			if (!Prirenor.UtilCommon.UtilCommons.IsNull(oFileName))
				return oFileName.ToString();
			
			return string.Empty;
			
		}
		
		/// <summary>
		/// Inits from query string.
		/// </summary>
		private void InitFromQueryString()
		{
			// The full name joins PathOutputFile and OutputFile with no separator, so
			// PathOutputFile must end with one. Scope is enabled only when isScopeEnabled is 1.
			this.m_sTemplate = this.A.ReadQFString("Template", "");
			this.m_sOutputPath = this.A.ReadQFString("PathOutputFile", "");
			this.m_sOutputFile = this.A.ReadQFString("OutputFile", "");
			this.m_sFullOutputFileName = this.m_sOutputPath + m_sOutputFile;
			this.m_sFileHTMLContents = this.A.ReadQFString("pageHTML", "");
			this.m_letterRequestInfo.ScopeEnabled = this.A.ReadQFInt("isScopeEnabled") == 1;
			this.m_letterRequestInfo.Xpath = this.A.ReadQFString("xPath", "");
			this.m_letterRequestInfo.IdScope = this.A.ReadQFLong("idScope");

		}
		
		/// <summary>
		/// Reads the saved HTML.
		/// </summary>
		private void ReadSavedHTML()
		{
			// Without scope, the HTML comes from m_sFullOutputFileName + ".html", so the output
			// fields must already be set. With scope, the file name comes from the record at
			// Xpath. The sbyte[] stored at Xpath + ".data" is converted to bytes and decoded as
			// UTF-8.
			if (!m_letterRequestInfo.ScopeEnabled)
			{
				this.m_sFileHTMLContents = this.ReadAllFile(this.m_sFullOutputFileName + HTMLExtension);
			}
			else
			{
				var letterUploadRecord = (PrireNor.EntityManager.Entities.LetterUploadRecord) m_letterRequestInfo.Scope.getXPath(m_letterRequestInfo.Xpath);
				var tempData = (sbyte[]) m_letterRequestInfo.Scope.getXPath(m_letterRequestInfo.Xpath + ".data");
				this.m_fileName = letterUploadRecord.fileName;
				var tempBytes = Prirenor.UtilCommon.UtilCommons.ArrayConvertToByte(tempData);
				this.m_sFileHTMLContents = System.Text.Encoding.UTF8.GetString(tempBytes);
			}
		}
		
		/// <summary>
		/// Renders the RTF tag.
		/// </summary>
		/// <param name="sKey">The key.</param>
		/// <returns></returns>
		private string RenderRTFTag(string sKey)
		{
			return sKey;
		}
		
		/// <summary>
		/// Replaces the type of the grid break lines.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		private string ReplaceGridBreakLines(string text)
		{
			// Each "<Grid:" tag's text up to its closing '>' is found in the original text. Every
			// copy of that text in the result has its CRLFs removed, so "<Grid:A\r\nB>" becomes
			// "<Grid:AB>".
			string val = text;
			int firstIndexOfTag = 0;
			int endIndexOfTag = 0;

			do 
			{
				// Gets the <Grid: tags
				firstIndexOfTag = text.IndexOf("<Grid:", (firstIndexOfTag +1));
				if (firstIndexOfTag == -1)
					break;

				endIndexOfTag = text.IndexOf(">", firstIndexOfTag);

				string tagContent = text.Substring(firstIndexOfTag, endIndexOfTag - firstIndexOfTag);
				val = val.Replace(tagContent, tagContent.Replace("\r\n",""));
			}while (firstIndexOfTag > 0);

			return val;
		}

		/// <summary>
		/// Builds the Output letter from the template
		/// </summary>
		/// <param name="bEditable">if set to <c>true</c> [b editable].</param>
		public void BuildHTMLFromTemplate(bool bEditable)
		{
			//Create a MagicForm to resolve the xPath
			this.oMF = new CMagicForm(this);

			// **********************************************
			// Create the expression process
			// **********************************************

			// Gets the workflow process definition information
			CProcess processInfo = CProcessManager.getProcessInstance(null, m_letterRequestInfo.IdCase);


			// Creates one process instance	
			CEntity entityInstance = CEntityManager.GetEntity(processInfo.ProcessDefinition.Category.Application.Name, m_letterRequestInfo.IdCase);// Will be specific of the entity being processed
			// The case entity is attached to the new CMagicForm instance. The process instance is
			// fetched with a null credential.
			oMF.oEntity = entityInstance;
			
			// m_sOutputPath must already be set. The validated path is created if it does not
			// exist.
			string sPathValidated = Prirenor.UtilCommon.FileUtil.PathValidationExtension.ValidatePathTraversalAttack(m_sOutputPath);

			if(!Prirenor.UtilCommon.FileUtil.DirectoryManager.Exists(sPathValidated))
			{
				Prirenor.UtilCommon.FileUtil.DirectoryManager.Create(sPathValidated);
			}
			
			// Creates the output file
			// Here we need put validations to avoid the length of the path because some environments
			// Have limitations to the path length

			string sOutputFileName = PrireNor.Util.CFileHelper.GetDocNameNoExtension("tmp" + PrireNor.Util.CFileHelper.GenerateUniqueFileName()) + RTFExtension;			
			// The prepared template is written under a unique "tmp" name in the output folder.
			// GetDocNameNoExtension cuts the generated name at its first dot, and then .rtf is
			// added.
			string sInputFile = Prirenor.UtilCommon.FileUtil.PathValidationExtension.ValidatePathTraversalAttack(sPathValidated + sOutputFileName);

			IDataProvider oDP = UtilServer.CreateDataProvider();

			string sSql = "SELECT idBizLetter,blTemplateName,guidBizLetter,blTemplateFile,idContextEnt,dplyBizLetter FROM BIZLETTER WHERE idBizLetter = " + m_letterRequestInfo.IdLetter;

			DataTable dtLetter = oDP.RunQuery(sSql, "LETTER").Tables[0];

			// A missing BIZLETTER row stops generation with a localized "Invalid BizLetter"
			// message that includes the ID.
			if(dtLetter.Rows.Count==0)
			{
				throw new ApplicationException(String.Format(Prirenor.UtilCommon.CResources.GetResourceString("CLetter_InvalidValue", "Invalid BizLetter, the BizLetter with id: {0} not exist"), m_letterRequestInfo.IdLetter));
			}
			
			DataRow drReturn  = dtLetter.Rows[0];

			string sRTFMap = string.Empty;

			// The template is stored compressed and decompressed as UTF-16 (UnicodeEncoding). A
			// null column leaves the template empty.
			if(!Prirenor.UtilCommon.UtilCommons.IsNull(drReturn["blTemplateFile"])) 
			{
				sRTFMap = PrireNor.Commons.Compression.DecompressString((byte[])drReturn["blTemplateFile"]
					, new System.Text.UnicodeEncoding());
			}

			// For editable output, CRLFs become spaces before merging.
			if(bEditable) 
				sRTFMap = sRTFMap.Replace("\r\n"," ");

			// Replace the space characteres with section with no visible text over the control.
			// Hidden character sequence "\v zonosi 1\v0 \u-1 ?"
			// "{\sscharaux1 \}" Character begin sequence
			// "{\sscharaux\suspendwriting  \} "   Character end sequence
			sRTFMap = sRTFMap.Replace("\\sscharaux1","");
			sRTFMap = sRTFMap.Replace("\\sscharaux\\suspendwriting  ","\\fs5 ");
			
			// If there are <Grid tags with breaklines it could corrupt the RTF output
			// this code allow us change the breaklines inside the tags.
			sRTFMap = ReplaceGridBreakLines(sRTFMap);

			PrireNor.WFES.CWorkItem objWorkitem;
			PrireNor.WFES.Messaging.RTFTanslator objTranslator;

			// RTFFromTemplate works on file paths, so the prepared template text is written to the
			// temporary file first.
			using (System.IO.StreamWriter file = System.IO.File.CreateText(sInputFile))
			{
				file.Write(sRTFMap);
			}

			// The workitem is looked up by IdWorkitem and passed to the expression tag handler
			// that resolves template tags.
			objWorkitem = processInfo.getWorkItemById(m_letterRequestInfo.IdWorkitem);
			
			// Builds the RTF
			// Creates the RTF document
			try
			{
				// The first attempt uses a handler with an empty xpath. If it throws, the merge is
				// retried with a handler whose xpath is Xpath cut at its last '.', so
				// "Case.Letter" becomes "Case".
				m_oRTFTemplate = new Vision.RTF.RTFUtils();

				//We Need create the object to handle the expression parser
				//them is possible get trace all exceptions that raises when see a letter.
				Vision.RTF.RTFUtils.RenderTag dlgTemplateTagHandler = new Vision.RTF.RTFUtils.RenderTag(new PrireNor.WFES.Messaging.Util.ExpressionTagHandler(this.CurrencyCulture, CResourceManager.RM.GetString("LetterDateFormat"), "", objWorkitem, m_letterRequestInfo.IdCase, m_oRTFTemplate, this.CurrencyCulture,0,this.oUser.TimeZoneName, bEditable).RenderTag);
				
				m_oRTFTemplate.RTFFromTemplate(sInputFile, m_sFullOutputFileName + RTFExtension, dlgTemplateTagHandler, bEditable);
				m_oRTFTemplate.Dispose(); // Se agrego como solucion de cuelgue
				m_oRTFTemplate = null;
			}				
			catch(Exception error)
			{
				try
				{
					m_oRTFTemplate = new Vision.RTF.RTFUtils();

					// Se reemplaza en la ruta de xpath de la letra el punto antes de
					// el texto ".Letter" para poder obtener de manera adecuada el tabla.atributo
					string sXpathReplace = m_letterRequestInfo.Xpath;
					if ( m_letterRequestInfo.Xpath.Length > 0)
						sXpathReplace = m_letterRequestInfo.Xpath.Substring(0, m_letterRequestInfo.Xpath.LastIndexOf('.'));

					//Se Crea el objeto que se encargará de resolver los tags
					//Ahora, cuando se generan cartas también se puede obtener trazas de
					//los errores que se presenten en la evaluación de las expresiones
					PrireNor.WFES.Messaging.Util.ExpressionTagHandler dlgTemplateTagHandler = new PrireNor.WFES.Messaging.Util.ExpressionTagHandler(this.CurrencyCulture, CResourceManager.RM.GetString("LetterDateFormat"), sXpathReplace, objWorkitem, m_letterRequestInfo.IdCase, m_oRTFTemplate, this.CurrencyCulture,0,this.oUser.TimeZoneName,bEditable);
					m_oRTFTemplate.RTFFromTemplate(sInputFile, m_sFullOutputFileName + RTFExtension, new Vision.RTF.RTFUtils.RenderTag(dlgTemplateTagHandler.RenderTag), bEditable);
					m_oRTFTemplate.Dispose(); // Se agrego como solucion de cuelgue
					m_oRTFTemplate = null;
				}
				catch(Exception err)
				{
					// Try to get the second exception
					string sMessage = error.Message + "->";
					// The thrown message joins both failures as first message, "->", the first
					// failure's inner message if any, " Or ", and the second message. For example:
					// "A->B Or C". The second exception is kept as the inner exception.
					if(error.InnerException != null)
						sMessage += error.InnerException.Message;

					sMessage += " Or " + err.Message;

					throw new Exception(sMessage, err);
				}
			}

			//Try to delete the temporal rtf file
			try
			{
				// A failed delete of the temporary template is ignored, so generation still
				// succeeds.
				Prirenor.UtilCommon.FileUtil.FileManager.Delete(sInputFile);
			}
			catch
			{
			}
			
			//Add Letter to scope
			if (m_letterRequestInfo.ScopeEnabled) {
				// The RTF is copied into scope right away. Non-editable letters return next, so
				// for them the RTF is the final output.
				this.m_fileName = m_sFullOutputFileName + RTFExtension;
				this.addLetterToScope(
					this.m_letterRequestInfo.IdScope, 
					this.m_letterRequestInfo.Xpath,
					m_fileName);
			}
			
			// Converts the PrirenorLetter in a editable HTML file
			if (!bEditable)
				return;

			// Reads the File
			objTranslator = new PrireNor.WFES.Messaging.RTFTanslator(this.ReadAllFile(m_sFullOutputFileName + RTFExtension));

			// Assigns the string
			m_sFileHTMLContents = objTranslator.GetHTML();
			
			// Deletes the RTF file
			System.IO.File.Delete(m_sFullOutputFileName + RTFExtension);
			
			// Stores the HTML file
			this.SaveHTMLFile(true,m_letterRequestInfo.ScopeEnabled, m_letterRequestInfo.IdScope, m_letterRequestInfo.Xpath);

			//Add to scope
			if (m_letterRequestInfo.ScopeEnabled) {
				// Editable letters go through RTF-to-HTML translation, the RTF is deleted, and the
				// HTML is saved. addLetterToScope overwrites the record's data and fileName, so
				// the record ends up pointing at the .html rather than the .rtf.
				m_fileName = m_sFullOutputFileName + HTMLExtension;
				this.addLetterToScope(
					this.m_letterRequestInfo.IdScope, 
					this.m_letterRequestInfo.Xpath,
					m_fileName);
			}
		}
		
		/// <summary>
		/// Reads all file.
		/// </summary>
		/// <param name="sFileToRead">The file to read.</param>
		/// <returns></returns>
		private string ReadAllFile(string sFileToRead)
		{
			// Reads the File
			System.IO.FileStream fr= System.IO.File.OpenRead(sFileToRead);
			// The whole file is read as UTF-8. It is used for both the merged RTF and saved HTML.
			System.IO.StreamReader streamHTML = new System.IO.StreamReader(fr, System.Text.Encoding.UTF8);
			
			// Retrieve the contents of the stream.
			streamHTML.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
			streamHTML.BaseStream.Position = 0;
			string returnedStr =  streamHTML.ReadToEnd().ToString();
			streamHTML.DiscardBufferedData();

			streamHTML.Close();
			fr.Close();
			return returnedStr;
		}

		/// <summary>
		/// Adds the letter to scope.
		/// </summary>
		/// <param name="idScope">The id scope.</param>
		/// <param name="xPath">The x path.</param>
		/// <param name="fileName">Name of the file.</param>
		private void addLetterToScope(long idScope, string xPath, string fileName)
		{
			try
			{
				CCacheManager.RegisterOperationCache();

				// If nothing is found at xPath, the record is obtained through BAPropertyUtils on
				// the scope's base entity.
				var scope = _scopeManager.getScope(idScope);
				var letterUploadRecord = (PrireNor.EntityManager.Entities.LetterUploadRecord) scope.getXPath(xPath);

				if (Prirenor.UtilCommon.UtilCommons.IsNull(letterUploadRecord))
				{
					letterUploadRecord = (PrireNor.EntityManager.Entities.LetterUploadRecord) 
                        PrireNor.PAL.BeanUtils.BAPropertyUtils.getProperty(scope.getBaseEntity(true) as PrireNor.EntityManager.Entities.BaseEntity, xPath);
				}
				var temp= System.IO.File.ReadAllBytes(fileName);
				var sbData = new sbyte[temp.Length];
				// BlockCopy keeps each byte's bit pattern. The record stores sbyte[], which
				// ReadSavedHTML reads back.
				System.Buffer.BlockCopy(temp, 0, sbData, 0, temp.Length);
				letterUploadRecord.setXPath("data", sbData);

				// Only the part after the last backslash is stored, and it also becomes
				// m_fileName. For example, "X\Y\Offer.html" is stored as "Offer.html".
				if (fileName.IndexOf("\\")>-1)
				{
					fileName=fileName.Substring(fileName.LastIndexOf("\\")+1);
				}
				
				this.m_fileName=fileName;
				letterUploadRecord.setXPath("fileName", fileName);

				PrireNor.PAL.historylog.HistoryLogManager.serialize();
			}
			finally
			{
				CCacheManager.UnregisterOperationCache();
			}
		}

		
		/// <summary>
		/// Saves the HTML file.
		/// </summary>
		/// <param name="bStart">if set to <c>true</c> [b start].</param>
		private void SaveHTMLFile(bool bStart, bool bScopeEnabled, long idScope, string xPath)
		{
			// Saves the HTML BD
			string sFullOutputFile = bStart ?
				this.m_sFullOutputFileName + HTMLExtension :
				this.GetPathInUploadFolder(this.A.ReadQFString("totalpath", ""));
			
			// Gets the encoding
			System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
			// The file is written as UTF-8 after ParseHTMLTags. bStart true writes to the computed
			// .html target. A posted save instead writes to the "totalpath" value, once
			// GetPathInUploadFolder has accepted it.
			byte[] contents = encoder.GetBytes(this.ParseHTMLTags(this.m_sFileHTMLContents));

			//Save the file
			this.oBLEntity.SaveUploadedFile(contents, sFullOutputFile, true);	
			
			// The scope copy reads the computed .html path, which must also pass the upload-folder
			// check.
			if (bScopeEnabled)
			{
				string fileName = this.GetPathInUploadFolder(m_sFullOutputFileName + HTMLExtension);
				addLetterToScope(idScope,xPath, fileName);
			}
		}

		/// <summary>
		/// Verifies that the given path lies inside the upload folder.
		/// </summary>
		/// <param name="sPath">The path to verify.</param>
		/// <returns>The same path</returns>
		private string GetPathInUploadFolder(string sPath)
		{
			// The base is the full path of sPathUpLoad, or of the current folder when it is empty.
			// A trailing separator is added so that a base "up" does not also accept a sibling
			// such as "up2". The full path of sPath must then start with the base, ignoring case.
			// For example, "up\..\x" resolves outside the base and throws. The unresolved sPath is
			// returned.
			string sBase = System.IO.Path.GetFullPath(string.IsNullOrEmpty(sPathUpLoad) ? "." : sPathUpLoad);
			if (!sBase.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
				sBase += System.IO.Path.DirectorySeparatorChar;

			string sFull = System.IO.Path.GetFullPath(sPath);
			if (!sFull.StartsWith(sBase, StringComparison.OrdinalIgnoreCase))
				throw new UnauthorizedAccessException("The letter file path is outside the upload folder.");

			return sPath;
		}
		
		/// <summary>
		/// Parses the HTML tags.
		/// </summary>
		/// <param name="sHTML">The HTML.</param>
		/// <returns></returns>
		private string ParseHTMLTags(string sHTML)
		{
			// Tags are copied verbatim. Text outside tags is decoded and then re-encoded, so
			// existing entities are not encoded twice: "<p>A &amp; B & C</p>" becomes "<p>A &amp;
			// B &amp; C</p>". Input with no '<' is encoded whole. Text from a '<' that has no
			// later '>' is not copied.
			string sContents = "";
			int iPos = 0;
			int iEnd = 0;

			// Verifies if the first tag is an HTML tag
			iPos = sHTML.IndexOf("<", iPos);
			if (iPos > 0)
				sContents += Server.HtmlEncode(Server.HtmlDecode(sHTML.Substring(0, iPos)));
			else if (iPos < 0)
				sContents += Server.HtmlEncode(Server.HtmlDecode(sHTML));

			while(iPos >= 0 && iEnd >= 0)
			{			
				iEnd = sHTML.IndexOf(">", iPos);			
				if (iPos >=0 && iEnd >=0)
				{
					// Adds HTML tag
					sContents += sHTML.Substring(iPos, iEnd - iPos + 1);

					// Adds HTML not tag
					iPos = sHTML.IndexOf("<", iEnd);
					if (iPos >= 0)
						sContents += Server.HtmlEncode(Server.HtmlDecode(sHTML.Substring(iEnd + 1, iPos - iEnd - 1)));
					else
						sContents += Server.HtmlEncode(Server.HtmlDecode(sHTML.Substring(iEnd + 1)));
				}							
			}
			
			return sContents;
		}
		
		/// <summary>
		/// Gets the name of the doc name no extension.
		/// </summary>
		/// <param name="strFileName">Name of the string file.</param>
		/// <returns></returns>
		private string GetDocNameNoExtension(string strFileName)
		{
			// The name is cut at its first dot, so "a.b.rtf" becomes "a". A name starting with a
			// dot is kept whole, because IndexOf must be greater than zero.
			string strDocName = GetDocName(strFileName);
			if (strDocName.IndexOf(".") > 0) 
				return strDocName.Substring(0, strDocName.IndexOf("."));
			return strDocName;
		}

		/// <summary>
		/// Gets the name of the doc.
		/// </summary>
		/// <param name="strFileName">Name of the string file.</param>
		/// <returns></returns>
		private string GetDocName(string strFileName) 
		{
			// The last '/' is used if there is one, and the last '\' only otherwise. Any '%' is
			// then removed. For example, "d/s\x%1.rtf" gives "s\x1.rtf".
			int iPos = strFileName.LastIndexOf("/");            
			if(iPos < 0)
				iPos = strFileName.LastIndexOf("\\");
			
			return (iPos >= 0 ? strFileName.Substring(iPos + 1) : strFileName).Replace("%", "");
		}
		
		#endregion Helpers

		#region Properties
		/// <summary>
		/// Property of fileName 
		/// </summary>
		public string FileName
		{
			get
			{
				// Holds whatever was set last by ProcessGenerateAlways, ReadSavedHTML,
				// BuildHTMLFromTemplate or addLetterToScope.
				return this.m_fileName;
			}
			
			set
			{
				this.m_fileName= value;
			}
		}
		#endregion
		
	}	
}
