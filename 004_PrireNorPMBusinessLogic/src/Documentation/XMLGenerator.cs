using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.Persistence;
using System.Windows.Forms;
using PrireNor.PM.Resources.Documentation.Generation;
using PrireNor.PM.Resources.UI;
using Messages = PrireNor.PM.Resources.Documentation.Generation.Messages;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Documentation
{
	/// <summary>
	/// Generator in the form of XML
	/// </summary>
	public class XMLGenerator : IDocumentationGenerator
	{
		/// <summary>
		/// List of caracters whith signs
		/// </summary>
		private const string consignos = "áàäéèëíìïóòöúùuÁÀÄÉÈËÍÌÏÓÒÖÚÙÜçÇ";

		/// <summary>
		/// List of caracters without signs
		/// </summary>
		private const string sinsignos = "aaaeeeiiiooouuuAAAEEEIIIOOOUUUcC";

		/// <summary>
		/// The File path.
		/// </summary>
		protected string filePath;

		/// <summary>
		/// The model that is needed for the documentation.
		/// </summary>
		protected DiagramModel model;

		/// <summary>
		/// The htImages.
		/// </summary>
		protected Hashtable htImages;

		/// <summary>
		/// The export _path.
		/// </summary>
		protected string exportPath;

		/// <summary>
		/// The document library.
		/// </summary>
		protected string docLibrary;

		/// <summary>
		/// The progress tracker
		/// </summary>
		private IProgressTracker progressTracker;

		/// <summary>
		/// Xml document fo generate
		/// </summary>
		protected StringBuilder xmlContent = new StringBuilder();

		/// <summary>
		/// TOC items
		/// </summary>
		protected List<string> tocItems = new List<string>();

        /// <summary>
        /// Publish date
        /// </summary>
        protected DateTime publishDate;

		/// <summary>
		/// The documentation logo manager
		/// </summary>
		protected DocumentationLogoManager _docLogoManager;

		#region Properties

		/// <summary>
		/// Gets or sets the export_path.
		/// </summary>
		/// <value>The export_path.</value>
		public virtual string ExportPath
		{
			get { return exportPath; }
			set { exportPath = value; }
		}

		/// <summary>
		/// Gets the content.
		/// </summary>
		/// <value>The content.</value>
		public virtual Dictionary<string, string> Content
		{
			// This generator exposes no content dictionary and returns null.
			get { return null; }
		}

		/// <summary>
		/// Gets the images.
		/// </summary>
		/// <value>The images.</value>
		public virtual Dictionary<string, string> Images
		{
			get { return null; }
		}

		/// <summary>
		/// Gets or sets the progress tracker
		/// </summary>
		public IProgressTracker ProgressTracker
		{
			get { return progressTracker; }
			set { progressTracker = value; }
		}

		/// <summary>
		/// Gets or sets the document library.
		/// </summary>
		/// <value>The document library.</value>
		public string DocLibrary
		{
			get { return docLibrary; }
			set { docLibrary = value; }
		}

		/// <summary>
		/// Gets or sets the Publish date.
		/// </summary>
		/// <value>The Publish date.</value>
		public DateTime PublishDate
		{
			get { return publishDate; }
			set { publishDate = value; }
		}

		/// <summary>
		/// Gets or sets the documentation logo manager.
		/// </summary>
		public DocumentationLogoManager DocLogoManager
		{
			get { return _docLogoManager; }
			set { _docLogoManager = value; }
		}

		/// <summary>
		/// Gets or sets whether the format is ignored.
		/// </summary>
		public bool IgnoreFormat { get; set; }
		#endregion

		#region Methods

		/// <summary>
		/// Builds the front page.
		/// </summary>
		public virtual void BuildFrontPage(string productName)
		{
			xmlContent.Append("<FrontPage>");
			xmlContent.AppendFormat("<DocTitle><![CDATA[{0}]]></DocTitle>", model.Name);
			xmlContent.AppendFormat("<CompanyName><![CDATA[{0}]]></CompanyName>", model.CompanyName);
			xmlContent.AppendFormat("<ProductName><![CDATA[{0}]]></ProductName>", productName);
			xmlContent.Append("</FrontPage>");
		}

		/// <summary>
		/// Creates the TOC.
		/// </summary>
		/// <param name="tableOfContentsLabel">Table of contents label</param>
		public virtual void CreateTOC(string tableOfContentsLabel)
		{
			// Writes only a placeholder. buildTOC swaps it for the real table when Close runs,
			// because the title entries are still being collected at this point. If this is never
			// called, the Replace finds nothing and no table of contents appears.
			xmlContent.Append("<TOC_FOR_REPLACE></TOC_FOR_REPLACE>");
		}

		/// <summary>
		/// Sets the page header.
		/// </summary>
		/// <param name="headerText">The text.</param>
		public virtual void SetPageHeader(string headerText)
		{
			xmlContent.Append("<Header>");
			xmlContent.AppendFormat("<HeaderText><![CDATA[{0}]]></HeaderText>", headerText);
			xmlContent.Append("</Header>");
		}

		/// <summary>
		/// Sets the page footer.
		/// </summary>
		/// <param name="pageNumberLabel">Page number label</param>
		/// <param name="pageNumberLabelOf">Page number label of</param>
		/// <param name="footerText">The text</param>
		public virtual void SetPageFooter(string pageNumberLabel, string pageNumberLabelOf, string footerText)
		{
			xmlContent.Append("<Footer>");
			xmlContent.AppendFormat("<PageNumberLabel><![CDATA[{0}]]> </PageNumberLabel>", pageNumberLabel);
			xmlContent.AppendFormat("<PageNumberLaberOf> <![CDATA[{0}]]> </PageNumberLaberOf>", pageNumberLabelOf);
			xmlContent.AppendFormat("<FooterText><![CDATA[{0}]]></FooterText>", footerText);
			xmlContent.Append("</Footer>");
		}
		/// <summary>
		/// Sets the project title.
		/// </summary>
		/// <param name="text">The text.</param>
		public virtual void SetProjectTitle(string text)
		{
		}

		/// <summary>
		/// Sets the diagram title.
		/// </summary>
		/// <param name="text">The text.</param>
		public virtual void SetDiagramTitle(string text)
		{
			// The same GUID goes into the heading's id and the TOC entry's refid. That pairing is
			// how the entry points back to its heading.
			var guid = Guid.NewGuid().ToString();
			xmlContent.AppendFormat("<Title2 id=\"{1}\"><![CDATA[{0}]]></Title2>", text, guid);

			//TOC items
			var citem = string.Format("<h1 refid=\"{1}\"><![CDATA[{0}]]></h1>", text, guid);
			tocItems.Add(citem);
		}

        /// <summary>
        /// Sets the diagram image
        /// </summary>

        public virtual void SetDiagramImage(string id, string imgFilePath, int imgWidth, String Namespace) {
            xmlContent.AppendFormat("<Image width=\"{1}\">{0}</Image>", imgFilePath, imgWidth);
        }

		/// <summary>
		/// Sets the category.
		/// </summary>
		/// <param name="categoryName"></param>
		public void SetCategory(string categoryName)
		{
		}

		/// <summary>
		/// Sets the embedded subprocess image.
		/// </summary>
		/// <param name="embSubProcId">The embedded subprocess id.</param>
		/// <param name="embSubProcName">The embedded subprocess name.</param>
		/// <param name="imgSubProcFilePath">The image file path.</param>
		/// <param name="imgWidth">Width of the image.</param>
		public virtual void SetEmbeddedSubProcessImage(string embSubProcId, string embSubProcName, string imgSubProcFilePath, int imgWidth)
		{
			xmlContent.AppendFormat("<SubProcImage width=\"{1}\">{0}</SubProcImage>", imgSubProcFilePath, imgWidth);
		}

		/// <summary>
		/// Sets the diagram version and author.
		/// </summary>
		/// <param name="versionLabel">Version label</param>
		/// <param name="version">The version.</param>
		/// <param name="authorLabel">Author Label</param>
		/// <param name="author">The author.</param>
		public virtual void SetDiagramVersionAndAuthor(string versionLabel, string version, string authorLabel, string author)
		{
			xmlContent.AppendFormat("<VersionLabel><![CDATA[{0}]]></VersionLabel>", versionLabel);
			xmlContent.AppendFormat("<Version><![CDATA[{0}]]></Version>", version);
			xmlContent.AppendFormat("<AuthorLabel><![CDATA[{0}]]></AuthorLabel>", authorLabel);
			xmlContent.AppendFormat("<Author><![CDATA[{0}]]></Author>", author);
		}

		/// <summary>
		/// Sets the process title.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="imgFilePath">The image file path.</param>
		public virtual void SetProcessTitle(string text, string imgFilePath)
		{
			var id = Guid.NewGuid().ToString();
			// The image element is written before the title it belongs to.
			xmlContent.AppendFormat("<Image>{0}</Image>", imgFilePath);
			xmlContent.AppendFormat("<Title3 id=\"{1}\"><![CDATA[{0}]]></Title3>", text, id);

			//TOC items
			var citem = string.Format("<h2 refid=\"{1}\"><![CDATA[{0}]]></h2>", text, id);
			tocItems.Add(citem);
		}

		/// <summary>
		/// Sets the graphical properties.
		/// </summary>
		/// <param name="x1">The x1.</param>
		/// <param name="y1">The y1.</param>
		/// <param name="x2">The x2.</param>
		/// <param name="y2">The y2.</param>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		/// <param name="elementId">The element Id.</param>
		public virtual void SetGraphicalProperties(double x1, double y1, double x2, double y2,
			string name, string type, string elementId)
		{
			// Convert.ToInt32 rounds to the nearest integer, and halves go to the even neighbour:
			// 2.5 becomes 2 and 3.5 becomes 4. The name is escaped and prefixed with '#'.
			xmlContent.AppendFormat("<GraphicalProperties shape=\"rect\" id=\"{6}\" name=\"#{4}\" type=\"{5}\">{0},{1},{2},{3}</GraphicalProperties>",
				Convert.ToInt32(x1), Convert.ToInt32(y1), Convert.ToInt32(x2), Convert.ToInt32(y2), EscapeXmlString(name), type, elementId);
		}

		/// <summary>
		/// Sets the graphical properties.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		/// <param name="elementId">The element Id.</param>
		public virtual void SetGraphicalProperties(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4,
			string name, string type, string elementId)
		{
            // Four corner points are written in order x1,y1 to x4,y4, with the same rounding and
            // '#' prefix as the rectangle overload.
            xmlContent.AppendFormat("<GraphicalProperties shape=\"poly\" id=\"{10}\" name=\"#{8}\" type=\"{9}\">{0},{1},{2},{3},{4},{5},{6},{7}</GraphicalProperties>",
				Convert.ToInt32(x1), Convert.ToInt32(y1), Convert.ToInt32(x2), Convert.ToInt32(y2), Convert.ToInt32(x3), Convert.ToInt32(y3), Convert.ToInt32(x4), Convert.ToInt32(y4),
				EscapeXmlString(name), type, elementId);
		}

		/// <summary>
		/// Sets the graphical properties.
		/// </summary>
		/// <param name="x1">The x1.</param>
		/// <param name="y1">The y1.</param>
		/// <param name="r">The radius.</param>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		/// <param name="elementId">The element Id.</param>
		public virtual void SetGraphicalProperties(double x1, double y1, double r, string name, string type, string elementId)
		{
            // The centre and radius are rounded the same way as the other shapes.
            xmlContent.AppendFormat("<GraphicalProperties shape=\"circle\" id=\"{5}\" name=\"#{3}\" type=\"{4}\">{0},{1},{2}</GraphicalProperties>",
				Convert.ToInt32(x1), Convert.ToInt32(y1), Convert.ToInt32(r), EscapeXmlString(name), type, elementId);
		}

        public virtual void SetGraphicalProperties(double x1, double y1, double x2, double y2,
            string name, string type, string elementId, string destLink,String Namespace)
        { 
            // The destination link goes through ReplaceCharToXml rather than EscapeXmlString, so
            // braces are encoded and dots are kept as they are.
            xmlContent.AppendFormat("<GraphicalProperties shape=\"rect\" id=\"{7}\" name=\"#{4}\" type=\"{5}\" destinationLink=\"{6}\">{0},{1},{2},{3}</GraphicalProperties>"
                , Convert.ToInt32(x1), Convert.ToInt32(y1), Convert.ToInt32(x2), Convert.ToInt32(y2), EscapeXmlString(name), type, ReplaceCharToXml(destLink), elementId);
        }

		public virtual void SetPrireNorLogoGraphicalProperties(double x1, double y1, double x2, double y2, string link)
		{
			// Unlike the other shape areas, these coordinates are not rounded to integers; they
			// are written as doubles formatted with the current culture.
			xmlContent.AppendFormat(@"<PrireNorLogo><GraphicalProperties shape=""rect"" name=""#PrireNorLogo"" link=""{4}"" type=""PrireNorLogo"">{0},{1},{2},{3}</GraphicalProperties></PrireNorLogo>", 
                x1, y1, x2, y2, link);
		}

		/// <summary>
		/// Sets elements title.
		/// </summary>
		/// <param name="text">The text.</param>
		public virtual void SetElementsTitle(string text)
		{
			var guid = Guid.NewGuid().ToString();
			xmlContent.AppendFormat("<Title4 id=\"{1}\"><![CDATA[{0}]]></Title4>", text, guid);

			//TOC items
			var citem = string.Format("<h3 refid=\"{1}\"><![CDATA[{0}]]></h3>", text, guid);
			tocItems.Add(citem);
		}

		/// <summary>
		/// Sets the element title.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="imgFilePath">The image file path.</param>
		/// <param name="elementId">The element Id.</param>
		public virtual void SetElementTitle(string text, string imgFilePath, string elementId)
		{
			var guid = Guid.NewGuid().ToString();
			xmlContent.AppendFormat("<Image>{0}</Image>", imgFilePath);
			xmlContent.AppendFormat("<Title5 id=\"{1}\" elementId=\"{2}\"><![CDATA[{0}]]></Title5>", text, guid, elementId);

			//TOC items
			var citem = string.Format("<h4 refid=\"{1}\"><![CDATA[{0}]]></h4>", text, guid);
			tocItems.Add(citem);
		}

		/// <summary>
		/// Sets the element documentation
		/// </summary>
		/// <param name="tfName">TextField name</param>
		/// <param name="tfDescription">TextField description</param>
		/// <param name="tfvContent">TextFieldValue content</param>
		/// <param name="indent">Indicates whether the documentation has to be indented or not</param>
		public virtual void SetElementDocumentation(string tfName, string tfDescription, string tfvContent, bool indent)
		{
			xmlContent.AppendFormat("<Title6><![CDATA[{0}]]></Title6>", tfName);

			// With null text only the Title6 heading is written.
			if (tfvContent != null)
			{
                // Plain text becomes one Content per line. XHTML is appended raw, not in CDATA,
                // after unsupported markup is stripped, so it has to be well-formed for the
                // document to parse.
                if (!XHTMLUtil.IsXHTML(tfvContent))
                {
                    //Remove \r\n
                    tfvContent = tfvContent.Replace("\r\n", "\n");
                    // CRLF is normalised first so lines don't keep a trailing '\r'. Split always
                    // yields at least one item, so empty text still produces one empty Content.
                    string[] splitedDocumentation = tfvContent.Split(new char[] { '\n' });
                    if (splitedDocumentation.Length > 0)
                    {
                        xmlContent.Append("<Contents>");

                        for (int i = 0; i < splitedDocumentation.Length; i++)
                        {
                            xmlContent.AppendFormat("<Content><![CDATA[{0}]]></Content>", splitedDocumentation[i]);
                        }

                        xmlContent.Append("</Contents>");
                    }                    
                }
                else
                {
                    xmlContent.Append("<Contents><Content IsHTMLFormatted='true'>");
                    xmlContent.Append(XHTMLUtil.RemoveNotSupportedHtml(tfvContent));                    
                    xmlContent.Append("</Content></Contents>");
                }
			}
		}

		/// <summary>
		/// Set the element documentation with image
		/// </summary>
		/// <param name="tfName"></param>
		/// <param name="tfDescription"></param>
		/// <param name="tfvContent"></param>
		public virtual void SetElementDocumentationWithImage(string tfName, string tfDescription, string tfvContent)
		{
			// tfvContent must not be null. The title is written whenever the text is non-empty,
			// but the image only when processImage produced a file.
			if (tfvContent.Length > 0)
			{
				string imagePath = processImage(tfvContent);
				xmlContent.AppendFormat("<Title6><![CDATA[{0}]]></Title6>", tfName);
				if (File.Exists(imagePath))
				{
					xmlContent.AppendFormat("<Image>{0}</Image>", imagePath);
				}
			}
		}

		/// <summary>
		/// Sets the description.
		/// </summary>
		/// <param name="title">The title.</param>
		/// <param name="text">The text.</param>
		public virtual void SetDescription(string title, string text)
		{
			xmlContent.AppendFormat("<Title6><![CDATA[{0}]]></Title6>", title);

			if (text != null)
			{
                if (!XHTMLUtil.IsXHTML(text))
                {
                    //Remove \r\n
                    text = text.Replace("\r\n", "\n");
                    // Each line becomes its own Content, the same way as in
                    // SetElementDocumentation; an empty string gives one empty Content.
                    string[] splitedText = text.Split(new char[] { '\n' });
                    if (splitedText.Length > 0)
                    {
                        xmlContent.Append("<Contents>");

                        for (int i = 0; i < splitedText.Length; i++)
                        {
                            xmlContent.AppendFormat("<Content><![CDATA[{0}]]></Content>", splitedText[i]);
                        }

                        xmlContent.Append("</Contents>");
                    }                    
                }
                else
                {
                    xmlContent.Append("<Contents><Content IsHTMLFormatted='true'>");
                    xmlContent.Append(XHTMLUtil.RemoveNotSupportedHtml(text));                    
                    xmlContent.Append("</Content></Contents>");
                }
			}
		}

		/// <summary>
		/// Sets the performers.
		/// </summary>
		/// <param name="title">The title.</param>
		/// <param name="text">The text.</param>
		public virtual void SetPerformers(string title, string text)
		{
			xmlContent.AppendFormat("<Title6><![CDATA[{0}]]></Title6>", title);
			xmlContent.AppendFormat("<Content><![CDATA[{0}]]></Content>", text);
		}

		/// <summary>
		/// Sets the participants title.
		/// </summary>
		/// <param name="text">The text.</param>
		public virtual void SetParticipantsTitle(string text)
		{
			var guid = Guid.NewGuid().ToString();
			xmlContent.AppendFormat("<Title4 id=\"{1}\"><![CDATA[{0}]]></Title4>", text, guid);

			//TOC items
			var citem = string.Format("<h1 refid=\"{1}\"><![CDATA[{0}]]></h1>", text, guid);
			tocItems.Add(citem);
		}

		/// <summary>
		/// Sets the participant documentation.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		/// <param name="text">The text.</param>
		public virtual void SetParticipantDoocumentation(string name, string type, string text)
		{
			xmlContent.AppendFormat("<Title6><![CDATA[{0}]]> ({1})</Title6>", name, type);

			if (text != null)
			{
				//Remove \r\n
				text = text.Replace("\r\n", "\n");
				// There is no XHTML check here, so participant text is always split into plain
				// lines.
				string[] splitedText = text.Split(new char[] { '\n' });
				if (splitedText.Length > 0)
				{
					xmlContent.Append("<Contents>");

					for (int i = 0; i < splitedText.Length; i++)
					{
						xmlContent.AppendFormat("<Content><![CDATA[{0}]]></Content>", splitedText[i]);
					}

					xmlContent.Append("</Contents>");
				}
			}
		}

		/// <summary>
		/// Inserts the line break.
		/// </summary>
		public virtual void InsertLineBreak()
		{
		}

		/// <summary>
		/// Inserts the page break.
		/// </summary>
		public virtual void InsertPageBreak()
		{
		}

		/// <summary>
		/// Sets the text.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="bold"></param>
		public virtual void SetTextWithTab(string text, int bold, int numberTabs)
		{
			// Null or empty text writes nothing. A bold value of 0 gives a plain Content, and any
			// other value gives a Title6 heading.
			if (!string.IsNullOrEmpty(text))
			{
				if (bold == 0)
				{
					xmlContent.AppendFormat("<Contents><Content><![CDATA[{0}]]></Content></Contents>", text);
				}
				else
				{
					xmlContent.AppendFormat("<Title6><![CDATA[{0}]]></Title6>", text);
				}
			}
		}

		/// <summary>
		/// Sets the title
		/// </summary>
		public virtual void SetTitle(string text)
		{
			xmlContent.AppendFormat("<Title6><![CDATA[{0}]]></Title6>", text);
		}

		/// <summary>
		/// Sets the hyperlink.
		/// </summary>
		/// <param name="text">The text.</param>
		public virtual void SetHyperlink(string title, string text, ExtendedAttributeType type)
		{
			xmlContent.AppendFormat("<Title6><![CDATA[{0}]]></Title6>", title);
			xmlContent.AppendFormat("<sec1><title><![CDATA[{0}]]></title></sec1>", text);
		}

		/// <summary>
		/// Sets the hyperlink.
		/// </summary>
		/// <param name="text">The text.</param>
		public virtual void SetHyperlink(string text)
		{
            xmlContent.AppendFormat("<sec1><title><![CDATA[{0}]]></title></sec1>", text);
		}

		/// <summary>
		/// Publishes the specified server.
		/// </summary>
		/// <param name="server">The server.</param>
		/// <param name="user">The user.</param>
		/// <param name="password">The password.</param>
		/// <param name="Namespace">The document library.</param>
		[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public virtual void Publish(string server, string user, string password, string Namespace)
		{
		}

		/// <summary>
		/// Opens the specified model.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <param name="htImages"></param>
		/// <param name="filePath">The file path.</param>
		public virtual void Open(DiagramModel model, Hashtable htImages, string filePath)
		{
			this.model = model;
			this.htImages = htImages;            

			// Close must be called to write the matching closing Document tag and to fill in the
			// table of contents.
			xmlContent.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
			xmlContent.Append("<Document>");
		}

		/// <summary>
		/// Closes this instance.
		/// </summary>
		[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		public virtual void Close()
		{
			
			// This must run after the last title call and before the root element is closed.
			// Titles added after Close never reach the table.
			buildTOC();
			
            xmlContent.Append("</Document>");
		}

		/// <summary>
		/// Forces the close.
		/// </summary>
		public virtual void ForceClose()
		{
		}

		/// <summary>
		/// Opens the diagrams.
		/// </summary>
		public virtual void OpenDiagrams()
		{
			xmlContent.Append("<Diagrams>");
		}

		/// <summary>
		/// Closes the diagrams.
		/// </summary>
		public virtual void CloseDiagrams()
		{
			xmlContent.Append("</Diagrams>");
		}

		/// <summary>
		/// Opens the diagram.
		/// </summary>
		/// <param name="diagram">The diagram.</param>
		public virtual void OpenDiagram(Collaboration diagram)
		{
			xmlContent.AppendFormat("<Diagram id=\"{0}\">", diagram.Id);
		}

		/// <summary>
		/// Closes the diagram.
		/// </summary>
		public virtual void CloseDiagram()
		{
			xmlContent.Append("</Diagram>");
		}

		/// <summary>
		/// Opens the processes.
		/// </summary>
		public virtual void OpenProcesses()
		{
            xmlContent.Append("<Processes>");
		}

		/// <summary>
		/// Closes the processes.
		/// </summary>
		public virtual void CloseProcesses()
		{
			xmlContent.Append("</Processes>");
		}

		/// <summary>
		/// Opens the embedded subprocesses.
		/// </summary>
		public virtual void OpenEmbeddedSubprocesses()
		{
			// Embedded subprocesses reuse the Processes element. The isEmbeddedSubProcess
			// attribute on each Process tells them apart.
			xmlContent.Append("<Processes>");
		}

		/// <summary>
		/// Closes the embedded subprocesses.
		/// </summary>
		public virtual void CloseEmbeddedSubprocesses()
		{
			xmlContent.Append("</Processes>");
		}

		/// <summary>
		/// Opens the process.
		/// </summary>
		/// <param name="diagId">The diagram id.</param>
		/// <param name="processId">The process id.</param>
		/// <param name="isEmbeddedSubProcess">if set to <c>true</c> [is embedded sub process].</param>
		/// <param name="diagramName">The diagram name.</param>
		public virtual void OpenProcess(string diagId, string processId, bool isEmbeddedSubProcess, string diagramName)
		{
			// isEmbeddedSubProcess is always written, as "1" or "0". Only the diagram name is
			// escaped.
			xmlContent.AppendFormat("<Process id=\"{1}\" diagId=\"{0}\"{2} diagName=\"{3}\">", diagId, processId,
				isEmbeddedSubProcess ? " isEmbeddedSubProcess=\"1\"" : " isEmbeddedSubProcess=\"0\"",
				EscapeXmlString(diagramName));
		}

		/// <summary>
		/// Closes the process.
		/// </summary>
		public virtual void CloseProcess()
		{
			xmlContent.Append("</Process>");
		}

		/// <summary>
		/// Opens the elements.
		/// </summary>
		public virtual void OpenElements()
		{
			xmlContent.Append("<Elements>");
		}

		/// <summary>
		/// Closes the elements.
		/// </summary>
		public virtual void CloseElements()
		{
			xmlContent.Append("</Elements>");
		}

		/// <summary>
		/// Opens the element.
		/// </summary>
		/// <param name="diagId">The diagId</param>
		/// <param name="subprocId">The subprocess id.</param>
		public virtual void OpenElement(string diagId, string subprocId)
		{
			// The subprocId attribute is left out when it is null or empty.
			if (string.IsNullOrEmpty(subprocId))
				xmlContent.AppendFormat("<Element diagId=\"{0}\">", diagId);
			else
				xmlContent.AppendFormat("<Element diagId=\"{0}\" subprocId=\"{1}\">", diagId, subprocId);
		}

		/// <summary>
		/// Closes the element.
		/// </summary>
		public virtual void CloseElement()
		{
			xmlContent.Append("</Element>");
		}

		/// <summary>
		/// Opens the participants.
		/// </summary>
		public virtual void OpenParticipants()
		{
			xmlContent.Append("<Participants>");
		}

		/// <summary>
		/// Closes the participants.
		/// </summary>
		public virtual void CloseParticipants()
		{
			xmlContent.Append("</Participants>");
		}

		/// <summary>
		/// Opens the participant.
		/// </summary>
		public virtual void OpenParticipant()
		{
			xmlContent.Append("<Participant>");
		}

		/// <summary>
		/// Closes the participant.
		/// </summary>
		public virtual void CloseParticipant()
		{
			xmlContent.Append("</Participant>");
		}

		/// <summary>
		/// Opens the documentation elements.
		/// </summary>
		public virtual void OpenDocumentationElements()
		{
			xmlContent.Append("<DocumentationElements>");
		}

		/// <summary>
		/// Closes the documentation elements.
		/// </summary>
		public virtual void CloseDocumentationElements()
		{
			xmlContent.Append("</DocumentationElements>");
		}

		/// <summary>
		/// Opens the documentation element.
		/// </summary>
		public virtual void OpenDocumentationElement()
		{
			xmlContent.Append("<DocumentationElement>");
		}

		/// <summary>
		/// Closes the documentation element.
		/// </summary>
		public virtual void CloseDocumentationElement()
		{
			xmlContent.Append("</DocumentationElement>");
		}

		/// <summary>
		/// Opens the description.
		/// </summary>
		public virtual void OpenDescription()
		{
			xmlContent.Append("<Description>");
		}

		/// <summary>
		/// Closes the description.
		/// </summary>
		public virtual void CloseDescription()
		{
			xmlContent.Append("</Description>");
		}

		/// <summary>
		/// Opens the performers.
		/// </summary>
		public virtual void OpenPerformers()
		{
			xmlContent.Append("<Performers>");
		}

		/// <summary>
		/// Closes the performers.
		/// </summary>
		public virtual void ClosePerformers()
		{
			xmlContent.Append("</Performers>");
		}

		/// <summary>
		/// Opens the title.
		/// </summary>
		public virtual void OpenTitle()
		{
			xmlContent.Append("<TextTitle>");
		}

		/// <summary>
		/// Closes the title.
		/// </summary>
		public virtual void CloseTitle()
		{
			xmlContent.Append("</TextTitle>");
		}

		/// <summary>
		/// Opens the indent text.
		/// </summary>
		public virtual void OpenIndentText()
		{
			xmlContent.Append("<DescriptionIndent>");
		}

		/// <summary>
		/// Closes the indent text.
		/// </summary>
		public virtual void CloseIndentText()
		{
			xmlContent.Append("</DescriptionIndent>");
		}

		/// <summary>
		/// Updates the TOC.
		/// </summary>
		public virtual void UpdateTOC()
		{
		}

		/// <summary>
		/// Sets the table.
		/// </summary>
		public virtual void SetTable(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values)
		{
		}

		/// <summary>
		/// Sets the table as a list.
		/// </summary>
		public virtual void SetTableLikeList(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values)
		{
		}

		/// <summary>
		/// Sets the documentation of an image artifact.
		/// </summary>
		/// <param name="path">The path to the artifact.</param>
		public virtual void SetImageArtifactImage(string path)
		{
			string imagePath = processImage(path);
			if (File.Exists(imagePath))
			{
				xmlContent.AppendFormat("<ImageArtifactImage>{0}</ImageArtifactImage>", imagePath);
			}
		}
		/// <summary>
		/// Adds diagram's info to documentation.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <param name="diagram">The diagram.</param>
		/// <param name="htImages">The hashtable that contains the images indexed by element id.</param>
		/// <param name="tempImagesPath">Path for temporal images.</param>
		/// <param name="diagramBounds">The diagram bounds.</param>
		/// <param name="namespace">The namespace.</param>
		public void SetDiagramDocumentation(DiagramModel model, Collaboration diagram, System.Collections.Hashtable htImages, 
            string tempImagesPath, string @namespace, RectangleF diagramBounds)
		{
			this.SetDiagramTitle(diagram.DisplayName);
			this.SetDiagramVersionAndAuthor(Messages.VersionLabel, diagram.Version, Messages.AuthorLabel, diagram.Author);
			// With no image table, neither the diagram image nor the logo area is written.
			if (htImages != null)
			{
				// Images are looked up by the diagram id as a string. A missing entry, or one that
				// isn't a Bitmap, also means no image and no logo area.
				Bitmap bitmap = htImages[diagram.Id.ToString()] as Bitmap;
				if (bitmap != null)
				{

				    string extension = ".png";
					ImageFormat imgFormat = ImageFormat.Png;
				    // The temp file name is the current tick count with a .png extension.
				    string sTempImgFilePath = System.IO.Path.Combine(tempImagesPath, DateTime.Now.Ticks + extension);
                    PersistenceUtil.PersistBitmap(bitmap, sTempImgFilePath, imgFormat);
					this.SetDiagramImage(diagram.Id.ToString(), sTempImgFilePath, bitmap.Width, @namespace);

                    // The logo area is anchored to a canvas at least 500 wide and at least 200
                    // high, where the height is the diagram height plus 50. Example with a 120x40
                    // logo: bounds of 300x100 give _x=500 and _y=200, so the area runs from
                    // 360,150 to 480,190. Bounds of 800x400 give _x=800 and _y=450, so the area
                    // runs from 660,440 to 780,480.
                    float _x = diagramBounds.Width > 500 ? diagramBounds.Width : 500;
                    float _y = diagramBounds.Height + 50 > 200 ? diagramBounds.Height + 50 : 200;
	                Bitmap logo = PrireNor.PM.Resources.UI.Controls.Images.PoweredByPrireNorProcessModeler;
                    float _w = logo.Width;
                    float _h = logo.Height;

                    // At the 200 floor the logo sits above that line, ending 10 above it.
                    // Otherwise it starts 10 above the diagram height plus 50 and extends
                    // downward.
                    this.SetPrireNorLogoGraphicalProperties(_x - _w - 20, _y == 200 ? _y - _h - 10 : _y - 10, _x - 20, _y == 200 ? _y - 10 : _y + _h - 10, Links.PrireNorUrl);
				}
			}
            if (!string.IsNullOrEmpty(diagram.Documentation))
            {
                this.OpenDescription();
                this.SetDescription(Messages.DescriptionText, diagram.Documentation);
                this.CloseDescription();
            }
            // This runs after the diagram description, so the per-element documentation follows it
            // in the output.
            DocumentationUtil.ProcessDocumentation(this, diagram, model, false);
		}

		/// <summary>
		/// Replaces the char to XML.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <returns>The input text changed of the XML characters</returns>
		public string ReplaceCharToXml(String input)
		{
			if (!string.IsNullOrEmpty(input))
			{
				char pch = "&".ToCharArray()[0];
				// '&' must be replaced first. Otherwise the '&' of entities added by later steps
				// would be escaped again, and "<" would end as "&amp;lt;".
				input = input.Replace(pch.ToString(), "&amp;");

				pch = "\"".ToCharArray()[0];
				input = input.Replace(pch.ToString(), "&quot;");

				pch = "'".ToCharArray()[0];
				input = input.Replace(pch.ToString(), "&#39;");

				pch = "<".ToCharArray()[0];
				input = input.Replace(pch.ToString(), "&lt;");

				pch = ">".ToCharArray()[0];
				input = input.Replace(pch.ToString(), "&gt;");

				// Braces are also encoded, as numeric references, so "a{b}" becomes
				// "a&#123;b&#125;".
				pch = "{".ToCharArray()[0];
				input = input.Replace(pch.ToString(), "&#123;");

				pch = "}".ToCharArray()[0];
				input = input.Replace(pch.ToString(), "&#125;");
			}
			// Null or empty input is returned unchanged.
			return input;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Builds the TOC.
		/// </summary>
		private void buildTOC()
		{
			StringBuilder sbtoc = new StringBuilder();
			sbtoc.Append("<TableOfContents>");
			sbtoc.AppendFormat("<TableOfContentsLabel>{0}</TableOfContentsLabel>", Messages.TableOfContentsLabel);

			// Entries keep the order of the title calls, and h1 to h4 mark the nesting level.
			foreach (String line in tocItems)
			{
				sbtoc.Append(line);
			}

			sbtoc.Append("</TableOfContents>");
			// Every occurrence of the placeholder is replaced, so calling CreateTOC twice yields
			// two identical tables.
			xmlContent.Replace("<TOC_FOR_REPLACE></TOC_FOR_REPLACE>", sbtoc.ToString());
		}

		/// <summary>
		/// Processes the image.
		/// </summary>
		/// <param name="imagePath">The image path.</param>
		/// <returns></returns>
		protected string processImage(string imagePath)
		{
			string newPath = null;

			if (File.Exists(imagePath))
			{
				// The source is copied first and the image is loaded from the copy, so
				// Image.FromFile holds its lock on the copy, not on the caller's file. Both temp
				// names are bare GUIDs with no extension.
				string origiPath = DiagramModel.TEMP_PATH + Guid.NewGuid().ToString();
				newPath = DiagramModel.TEMP_PATH + Guid.NewGuid().ToString();

				CreateDirIfNotExist(DiagramModel.TEMP_PATH);
				File.Copy(imagePath, origiPath);

				using (Image img = Image.FromFile(origiPath))
				{
					using (Bitmap tempBM = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb))
					{
						// Copying the source resolution keeps the saved image at the same physical
						// size.
						tempBM.SetResolution(img.HorizontalResolution, img.VerticalResolution);
						tempBM.MakeTransparent(Color.White);
						using (ImageAttributes imgAttributes = new ImageAttributes())
						{
							using (Bitmap origi = new Bitmap(img))
							{
								// The top-left pixel is taken as the background colour. Every
								// pixel of exactly that colour is skipped when drawing, so those
								// pixels show the white the canvas was cleared to.
								Color white = origi.GetPixel(0, 0);
								imgAttributes.SetColorKey(white, white);

								Graphics gr = Graphics.FromImage(tempBM);
								gr.Clear(Color.White);

								gr.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height,
									GraphicsUnit.Pixel, imgAttributes);
								gr.Dispose();

								using (EncoderParameters eps = new EncoderParameters(1))
								{
									// JPEG has no alpha channel, and the output is saved as 24-bit
									// colour.
									eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.ColorDepth, (long)24);
									if (!Directory.Exists(DiagramModel.TEMP_PATH))
									{
										Directory.CreateDirectory(DiagramModel.TEMP_PATH);
									}
									tempBM.Save(newPath, this.getJPEGImageCodecInfo(".jpg"), eps);
								}
							}
						}
					}
				}
			}

			// This is null when the source file does not exist. Callers check the result with
			// File.Exists, which returns false for null.
			return newPath;
		}

		/// <summary>
		/// Gets the width of the image.
		/// </summary>
		/// <param name="imagePath">The image path.</param>
		/// <returns>Width of the image</returns>
		protected int GetImageWidth(string imagePath)
		{
			int width = 0;
			if (File.Exists(imagePath))
			{
				Image img = Image.FromFile(imagePath);
				if (img != null)
				{
					width = img.Width;
				}
			}
			// Returns 0 when the file does not exist.
			return width;
		}

		/// <summary>
		/// Gets the JPEG image codec info.
		/// </summary>
		/// <param name="extension">The extension.</param>
		/// <returns>The codec</returns>
		protected ImageCodecInfo getJPEGImageCodecInfo(String extension)
		{
			ImageCodecInfo codecInfo = null;
			ImageCodecInfo[] allCodecs = ImageCodecInfo.GetImageEncoders();

			string mimeType;

			// The comparison is case-sensitive, and any other extension, including ".PNG", maps to
			// JPEG.
			if (extension == ".bmp")
				mimeType = "image/bmp";
			else if (extension == ".png")
				mimeType = "image/png";
			else if (extension == ".gif")
				mimeType = "image/gif";
			else
				mimeType = "image/jpeg";

			foreach (ImageCodecInfo codec in allCodecs)
			{
				if (codec.MimeType == mimeType)
				{
					codecInfo = codec;
					break;
				}
			}

			// This is null when no installed encoder has the MIME type.
			return codecInfo;
		}

		/// <summary>
		/// Escapes the name for file name usage.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		public static string EscapeNameForFile(string text)
		{
			// One fixed URL value is only trimmed. Other text has '&', apostrophes, parentheses
			// and dots removed after RemoveSpecialCharacters, and tabs become spaces, so "Proc
			// (v.2)" becomes "Proc v2".
			if (!string.IsNullOrEmpty(text) && text != "http://www.prirenor.com")
			{
				text = PersistenceUtil.RemoveSpecialCharacters(text);
				text = text.Replace("&", string.Empty);
				text = text.Replace("'", string.Empty);
				text = text.Replace("(", string.Empty);
				text = text.Replace(")", string.Empty);
				text = text.Replace(".", string.Empty);
				text = text.Replace("\t", " ");
			}
			return text.Trim();
		}

		/// <summary>
		/// Remove accents from text.
		/// </summary>
		/// <param name="texto">The text.</param>
		/// <returns></returns>
		public static string RemoveAccents(string texto)
		{
			// necesitamos un objeto stringbuilder, ya
			// que es más eficiente si hay que hacer
			// reemplazos en un texto largo
			StringBuilder sb = new StringBuilder(texto.Length);

			// bucle para recorrer caracter por caracter
			// el texto de entrada
			int pos;    // guarda la posición de la letra encontrada
			char c;     // guarda el caracter

			// The lookup is by position, so consignos and sinsignos must keep the same length and
			// order. For example, 'é' at index 3 maps to sinsignos[3], which is 'e'.
			foreach (char item in texto)
			{
				c = item; // toma cada caracter del texto en la pasada

				// busca el caracter en la lista
				// de letras con signo
				pos = consignos.IndexOf(c);

				// si se encuentra la letra (si no es -1)
				if (pos > -1)
				{
					// lo sustituye por la letra sin signo equivalente
					sb.Append(sinsignos.Substring(pos, 1));
				}
				else
				{
					// añade el propio caracter -sin acento-
					// al resultado en el stringbuilder
					sb.Append(c);
				}
			}
			// devuelve el texto convertido 
			return sb.ToString();
		}

		/// <summary>
		/// Creates the dir if not exist.
		/// </summary>
		/// <param name="dirPath">The dir path.</param>
		protected void CreateDirIfNotExist(string dirPath)
		{
			if (!Directory.Exists(dirPath))
				Directory.CreateDirectory(dirPath);
		}

		/// <summary>
		/// Opens the file.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		public static void OpenFile(string filePath)
		{
			if (File.Exists(filePath))
				PrireNor.PM.BusinessLogic.Util.OS.OpenUrl(filePath);
		}

		/// <summary>
		/// Creates a file from text.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="text">The text.</param>
		public static void CreateFileFromText(string path, string text)
		{
			using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
			{
				// Flush is required because the writer itself is never disposed, and closing only
				// the stream would drop buffered text. FileMode.Create overwrites any existing
				// file.
				StreamWriter sw = new StreamWriter(fs);
				sw.Write(text);
				sw.Flush();
			}
		}

		/// <summary>
		/// Transforms the XML.
		/// </summary>
		/// <param name="xmlDoc">The XML doc.</param>
		/// <param name="xslDoc">The XSL doc.</param>
		/// <returns>transformed document</returns>
		protected XmlDocument transformXml(XmlNode xmlDoc, XmlNode xslDoc)
		{
			// Both nodes are serialised to UTF-8 and parsed again from memory.
			byte[] xmlbyte = Encoding.UTF8.GetBytes(xmlDoc.OuterXml);
			byte[] xslbyte = Encoding.UTF8.GetBytes(xslDoc.OuterXml);

			using (MemoryStream stylesheetStream = new MemoryStream(xslbyte))
			{
				using (MemoryStream xmlStream = new MemoryStream(xmlbyte))
				{
					using (Stream outputStream = new MemoryStream())
					{
						XmlTextReader textReader = new XmlTextReader(stylesheetStream);
						// The reader's resolver is cleared so that parsing the stylesheet text
						// does not fetch external resources.
						textReader.XmlResolver = null;
						XPathDocument docXPath = new XPathDocument(xmlStream);
						XslCompiledTransform xslt = new XslCompiledTransform();
						xslt.Load(textReader);

						XmlWriterSettings settings = new XmlWriterSettings();

						XmlWriter writer = XmlWriter.Create(outputStream, settings);

						xslt.Transform(docXPath, writer);
						writer.Flush();
						// The stream is rewound before loading; otherwise Load would start at the
						// end of the written output.
						outputStream.Position = 0;

						XmlDocument resultDoc = new XmlDocument();
						resultDoc.XmlResolver = null;
						resultDoc.Load(outputStream);
						return resultDoc;
					}
				}
			}
		}

		/// <summary>
		/// Transforms the XML.
		/// </summary>
		/// <param name="xmlDoc">The XML doc.</param>
		/// <param name="xslDoc">The XSL doc.</param>
		/// <returns>transformed document</returns>
		protected string transformXml(string xmlDoc, string xslDoc)
		{
			string html = string.Empty;
            XslCompiledTransform transform = new XslCompiledTransform();
			using (MemoryStream xslStream = new MemoryStream(Encoding.UTF8.GetBytes(xslDoc)))
			{
				XmlTextReader xslReader = new XmlTextReader(xslStream);
				// The resolver is cleared here as well, for both the stylesheet reader and the
				// input reader.
				xslReader.XmlResolver = null;
                transform.Load(xslReader);

				using (StringReader stringReader = new StringReader(xmlDoc))
				{
					XmlTextReader xmlReader = new XmlTextReader(stringReader);
					xmlReader.XmlResolver = null;
                    using (StringWriter sw = new StringWriter())
                    {
                        XmlTextWriter writer = new XmlTextWriter(sw);

                        transform.Transform(xmlReader, writer);
                        sw.Flush();

                        html = sw.ToString();
                    }
				}
			}
			return html;
		}

		/// <summary>
		/// Escapes the XML string.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>Escaped string</returns>
		protected string EscapeXmlString(string value)
		{
			// SecurityElement.Escape encodes & < > " and '. A null value stays null and skips the
			// replacements below.
			string retValue = SecurityElement.Escape(value);
			if (!string.IsNullOrEmpty(retValue))
			{
				// The apostrophe becomes a numeric reference instead of &apos;, and dots become
				// &#46;, so "a.b" comes out as "a&#46;b".
				retValue = retValue.Replace("&apos;", "&#39;");
				retValue = retValue.Replace(".", "&#46;");
			}
			return retValue;
		}
		#endregion
	}
}
