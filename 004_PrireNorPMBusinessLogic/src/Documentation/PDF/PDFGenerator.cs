namespace PrireNor.PM.BusinessLogic.Documentation.PDF
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Drawing.Printing;
	using System.IO;
	using System.Text;
	using System.Text.RegularExpressions;

	using C1.C1Pdf;

	using PrireNor.PM.BusinessEntities;
	using PrireNor.PM.BusinessEntities.BPMN20;
	using PrireNor.PM.BusinessEntities.Documentation;
	using PrireNor.PM.BusinessEntities.Interfaces;
	using PrireNor.PM.BusinessEntities.Util;
	using PrireNor.PM.Persistence;


	//Implementation IDocumentationGenerator Interface
	/// <summary>
	/// Clase usada para representar el generador de documentacion en formato PDF.
	/// </summary>
	public class PDFGenerator : IDocumentationGenerator
	{
		#region Public Methods

		/// <summary>
		/// Clase constructora por defecto del PDFGenerator, se usa para inicializar los fonts que se van a usar en el pdf
		/// </summary>
		public PDFGenerator()
		{
			_frontPageFont = new Font(FONTTYPE, 26, FontStyle.Bold);
			_diagramTitleFont = new Font(FONTTYPE, 22, FontStyle.Bold);
			_processTitleFont = new Font(FONTTYPE, 17, FontStyle.Bold);
			_boldFont = new Font(FONTTYPE, 12, FontStyle.Bold);
			_regularFont = new Font(FONTTYPE, 12, FontStyle.Regular);
			_tableTitleFont = new Font(FONTTYPE, 11, FontStyle.Bold);
			_tableContentFont = new Font(FONTTYPE, 10, FontStyle.Regular);
			_headerFooterFont = new Font(FONTTYPE, 9, FontStyle.Italic);
		}

		#endregion
		#region iDocumentationGenerator Interface Implementation

        #region Properties

        /// <summary>
        /// Gets or sets the export path.
        /// </summary>
        public string ExportPath
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <value>The content.</value>
        public Dictionary<string, string> Content
        {
            get
            {
                // Created on first access, so this never returns null.
                if (_content == null)
                {
                    _content = new Dictionary<string, string>();
                }

                return _content;
            }
        }

        /// <summary>
        /// Gets the images.
        /// </summary>
        /// <value>The images.</value>
        public Dictionary<string, string> Images
        {
            get
            {
                if (_images == null)
                {
                    _images = new Dictionary<string, string>();
                }

                return _images;
            }
        }

        /// <summary>
        /// Gets or sets the progress tracker.
        /// </summary>
        public IProgressTracker ProgressTracker
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the doc library.
        /// </summary>
        public string DocLibrary
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the publish date.
        /// </summary>
        public DateTime PublishDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the doc logo manager.
        /// </summary>
        public DocumentationLogoManager DocLogoManager
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether ignore format.
        /// </summary>
        public bool IgnoreFormat
        {
            get;
            set;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Opens the specified project file.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="htImages">The images.</param>
        /// <param name="filePath">The file path.</param>
        public void Open(
            DiagramModel project,
            Hashtable htImages,
            string filePath)
        {
            // The heading counters are static. They are reset here so that numbering starts again
            // for each generated document.
            PDFTitleNumerator.ClearNumerators();
            _pdfDocument = new C1PdfDocument();

            // TOC instantiation & initialization
            this._tocpdf = new PDFTOC.TOCPDF();
            this._tocpdf.TOCTitle = Resources.Documentation.Generation.Messages.TableOfContentsLabel;
            this._tocpdf.PDFDocument = this._pdfDocument;

            // Set the pdf quality and page layout                
            this._pdfDocument.ImageQuality = ImageQualityEnum.High;
            this._pdfDocument.PaperKind = PaperKind.A4;
            // Negative margins make Inflate shrink the page on every side. With 72 points to the
            // inch this leaves a one-inch border, so an A4 page of about 595 x 842 points gives a
            // writing area of about 451 x 698. Every "Math.Abs(_pageMargins.Height)" elsewhere
            // refers to this same 72-point margin.
            this._pageMargins = new SizeF(-72, -72);
            // _pageRectangle is the running cursor. Its X and width fix the text column, and its Y
            // is where the next item is drawn. Every render method takes it and returns the
            // position after what it drew.
            this._pageRectangle = this._pdfDocument.PageRectangle;
            this._pageRectangle.Inflate(_pageMargins);
            _modelName = project.Name;
            _modelCompanyName = project.CompanyName;
        }

        /// <summary>
        /// Builds the front page.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        public void BuildFrontPage(string productName)
        {
            // Seventeen empty paragraphs push the cover text down the page before the model name
            // is drawn.
            for (int i = 0; i <= 16; i++)
            {
                InsertLineBreak();
            }

            RectangleF fullPageRectangle = _pdfDocument.PageRectangle;
            StringFormat format = new StringFormat();
            // Far alignment right-aligns the cover lines within the text column.
            format.Alignment = StringAlignment.Far;
            format.LineAlignment = StringAlignment.Center;

            //Insert model name on front page
            _pageRectangle = this.RenderParagraph(this._modelName, _frontPageFont, format, _pageRectangle, fullPageRectangle);

            InsertLineBreak();

            //Insert model company
            _pageRectangle = this.RenderParagraph(this._modelCompanyName, _regularFont, format, _pageRectangle, fullPageRectangle);

            //Insert product
            _pageRectangle = this.RenderParagraph(productName, _regularFont, format, _pageRectangle, fullPageRectangle);
        }

        /// <summary>
        /// Creates the TOC.
        /// </summary>
        /// <param name="tableOfContentsLabel">The table of contents label.</param>
        public void CreateTOC(string tableOfContentsLabel)
        {
        }

        /// <summary>
        /// Sets the page header.
        /// </summary>
        /// <param name="headerText">The header text.</param>
        public void SetPageHeader(string headerText)
        {
        }

        /// <summary>
        /// Sets the page footer.
        /// </summary>
        /// <param name="pageNumberLabel">The page number label.</param>
        /// <param name="pageNumberLabelOf">The page number label of.</param>
        /// <param name="footerText">The footer text.</param>
        public void SetPageFooter(string pageNumberLabel,
            string pageNumberLabelOf, string footerText)
        {
        }

        /// <summary>
        /// Closes the file that groups the different processes.
        /// </summary>
        public void Close()
        {
            // The header and page numbers are drawn only on pages that exist at this point. The
            // TOC is rendered after them, so any page it adds is not covered by those two loops.
            // The file is saved only after all three steps.
            this.CreateHeader();
            this.CreatePageNumbers();
            this.CreateTOC();
            _pdfDocument.Save(this.ExportPath);

            // The document is already saved here. A failure to launch a viewer is swallowed so it
            // cannot turn a successful export into an error.
            try
            {
                // Open file if it exists
                if (File.Exists(this.ExportPath))
                {
                    PrireNor.PM.BusinessLogic.Util.OS.OpenUrl(this.ExportPath);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Forces to close.
        /// </summary>
        public void ForceClose()
        {
        }

        /// <summary>
        /// Sets the project title.
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetProjectTitle(string text)
        {
        }

        /// <summary>
        /// Opens the diagrams.
        /// </summary>
        public void OpenDiagrams()
        {
        }

        /// <summary>
        /// Closes the diagrams.
        /// </summary>
        public void CloseDiagrams()
        {
        }

        /// <summary>
        /// Opens the diagram.
        /// </summary>
        /// <param name="diagram">The diagrams.</param>
        public void OpenDiagram(Collaboration diagram)
        {
        }

        /// <summary>
        /// Closes the diagram.
        /// </summary>
        public void CloseDiagram()
        {
        }

        /// <summary>
        /// Sets the diagram title.
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetDiagramTitle(string text)
        {
            //Insert a new page
            this.InsertPageBreak();
            // Line breaks are removed so that both the title and its TOC entry stay on a single
            // line.
            text = text.Replace("\r", string.Empty).Replace("\n", string.Empty);
            // Diagram titles are level 1. SetParticipantsTitle also takes a level-1 number, so
            // participants appear as a sibling chapter of the diagrams.
            string titleNumeration = PDFTitleNumerator.GetH1Numerator();
            //Marker for the TOC
            this.SetMarkerForTOC(text, this._pageRectangle, null, titleNumeration);
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;
            // The number is trimmed before drawing. The untrimmed value goes to the TOC.
            this._pageRectangle = RenderComplexTitle(titleNumeration.Trim(), text, null, this._diagramTitleFont, Brushes.Black, this._pageRectangle, fullPageRectangle);
        }

        /// <summary>
        /// Sets the diagram image.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="imgFilePath">The img file path.</param>
        /// <param name="width">The width.</param>
        public void SetDiagramImage(string id, string imgFilePath, int width, string Namespace)
        {
            var fullPageRectangle = this._pdfDocument.PageRectangle;

            this._pageRectangle = this.RenderImage(this.GetImage(imgFilePath), this._pageRectangle, fullPageRectangle, ContentAlignment.MiddleCenter);
        }

        /// <summary>
        /// Sets the diagram version and author.
        /// </summary>
        /// <param name="versionLabel">The version label.</param>
        /// <param name="version">The version.</param>
        /// <param name="authorLabel">The author label.</param>
        /// <param name="author">The author.</param>
        public void SetDiagramVersionAndAuthor(string versionLabel,
            string version, string authorLabel, string author)
        {
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;

            // The point sizes are read from _boldFont and _regularFont so the HTML text matches
            // the size of text drawn through RenderParagraph. The label and its value are placed
            // in one paragraph.
            string versionText = string.Format(@"<p><span style=""background-color:#FFFFFF;font-family:{0};font-size:{1}pt;font-weight:bold;"">{2}: </span><span style=""background-color:#FFFFFF;font-family:Segoe UI;font-size:{3}pt;"">{4}</span></p>", FONTTYPE, _boldFont.SizeInPoints.ToString(), versionLabel, _regularFont.SizeInPoints.ToString(), version);
            string authorText = string.Format("<p><b><span style=\"background-color:#FFFFFF;font-family:{0};font-size:{1}pt;\">{2}: </span></b><span style=\"background-color:#FFFFFF;font-family:Segoe UI;font-size:{3}pt;\">{4}</span></p>", FONTTYPE, _boldFont.SizeInPoints.ToString(), authorLabel, _regularFont.SizeInPoints.ToString(), author);

            this._pageRectangle = this.RenderHTMLParagraph(versionText, _regularFont, this._pageRectangle, fullPageRectangle);
            this._pageRectangle = this.RenderHTMLParagraph(authorText, _regularFont, this._pageRectangle, fullPageRectangle);
            this.InsertLineBreak();
        }

        /// <summary>
        /// Sets the diagram documentation.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="diagram">The diagram.</param>
        /// <param name="htImages">The ht images.</param>
        /// <param name="tempImagesPath">The temp images path.</param>
        public void SetDiagramDocumentation(
            DiagramModel model,
            Collaboration diagram,
            Hashtable htImages,
            string tempImagesPath,
            string @namespace,
            RectangleF diagramBounds)
        {
            // The order is title, version and author, description, element documentation, then the
            // diagram image last.
            this.SetDiagramTitle(diagram.DisplayName);
            this.SetDiagramVersionAndAuthor(Resources.Documentation.Generation.Messages.VersionLabel, diagram.Version,
                Resources.Documentation.Generation.Messages.AuthorLabel, diagram.Author);

            if (!String.IsNullOrEmpty(diagram.Documentation))
            {
                this.OpenDescription();
                this.SetDescription(Resources.Documentation.Generation.Messages.DescriptionText, diagram.Documentation);
                this.CloseDescription();
            }

            //Call rountine to process all documentation to diagram to enable diagram item links.
            DocumentationUtil.ProcessDocumentation(this, diagram, model, false);

            if (htImages != null)
            {
                // Images are looked up by the diagram id as a string. A missing key or a
                // non-Bitmap value skips the image and logo step.
                Bitmap outputBitmap = htImages[diagram.Id.ToString()] as Bitmap;

                if (outputBitmap != null)
                {
                    string extension = ".png";
                    ImageFormat format = ImageFormat.Png;
                    // Ticks are used as the file name so that each diagram image gets its own file
                    // in the temp folder.
                    string filePath = Path.Combine(tempImagesPath, DateTime.Now.Ticks + extension);
                    PersistenceUtil.PersistBitmap(outputBitmap, filePath, format);
                    // The landscape image always gets a fresh page. OpenProcess switches back to
                    // portrait for the pages that follow.
                    if (model.DocumentationSettings.DiagramOrientation == "Landscape")
                    {
                        this.InsertPageBreak();
                        this._pdfDocument.Landscape = true;
                    }
                    this.SetDiagramImage(diagram.Id.ToString(), filePath, outputBitmap.Width, @namespace);

                    // Both sizes have a floor: width is at least 500 and height is the diagram
                    // height plus 50, at least 200. For example, bounds of 300 x 100 give width
                    // 500 and height 200.
                    float width = diagramBounds.Width > 500 ? diagramBounds.Width : 500; //Set width px
                    //Set diagram size positions for the hyperlink and add the prirenor logo
                    float height = (diagramBounds.Height + 50) > 200 ? (diagramBounds.Height + 50) : 200; //Set width and height px

                    Bitmap prirenorLogoBMP = (Bitmap)PrireNor.PM.Resources.UI.Controls.Images.PoweredByPrireNorProcessModeler;
                    float prirenorLogoWidth = prirenorLogoBMP.Width;
                    float prirenorLogoHeight = prirenorLogoBMP.Height;

                    // In the floored case the logo box sits above the 200 line, ending 10 below
                    // it. Otherwise the box starts 10 above the computed height and extends one
                    // logo height down. In both cases it ends 20 in from the right edge of the
                    // computed width.
                    this.SetPrireNorLogoGraphicalProperties(width - prirenorLogoWidth - 20,
                        height == 200 ? height - prirenorLogoHeight - 10 : height - 10,
                        width - 20,
                        height == 200 ? height - 10 : height + prirenorLogoHeight - 10,
                        PrireNor.PM.Resources.UI.Links.PrireNorUrl);
                }
            }
        }

        /// <summary>
        /// Sets the category.
        /// </summary>
        /// <param name="categoryName">name of the category.</param>
        public void SetCategory(string categoryName)
        {
        }

        /// <summary>
        /// Sets the embedded sub process image.
        /// </summary>
        /// <param name="embSubProcId">The emb sub proc id.</param>
        /// <param name="embSubProcName">Name of the emb sub proc.</param>
        /// <param name="imgSubProcFilePath">The img sub proc file path.</param>
        /// <param name="imgWidth">Width of the img.</param>
        public void SetEmbeddedSubProcessImage(string embSubProcId,
            string embSubProcName, string imgSubProcFilePath, int imgWidth)
        {
            if (!string.IsNullOrEmpty(imgSubProcFilePath))
            {
                var fullPageRectangle = this._pdfDocument.PageRectangle;

                this._pageRectangle = this.RenderImage(this.GetImage(imgSubProcFilePath), this._pageRectangle, fullPageRectangle, ContentAlignment.MiddleCenter);
            }
        }

        /// <summary>
        /// Opens the process.
        /// </summary>
        /// <param name="processId">The process id.</param>
        public void OpenProcess(string diagId, string processId,
            bool isEmbeddedSubProcess, string diagramName)
        {
            //Insert a new page
            this.InsertPageBreak();

            // After the page break, later pages are portrait again, whatever a landscape diagram
            // image set before.
            if (_pdfDocument.Landscape == true)
            {
                _pdfDocument.Landscape = false;
            }
        }

        /// <summary>
        /// Closes the process.
        /// </summary>
        public void CloseProcess()
        {
        }

        /// <summary>
        /// Sets the process title.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="imgFilePath">The img file path.</param>
        public void SetProcessTitle(string text, string imgFilePath)
        {
            string titleNumeration = PDFTitleNumerator.GetH2Numerator();
            // Processes are level 2, element groups (SetElementsTitle) level 3, and single
            // elements (SetElementTitle) level 4.
            text = text.Replace("\r", string.Empty).Replace("\n", string.Empty);
            var fullPageRectangle = this._pdfDocument.PageRectangle;
            this.RenderTitleWithMarker(titleNumeration, text, null, this._processTitleFont);
            if (!string.IsNullOrEmpty(imgFilePath))
            {
                this._pageRectangle = this.RenderImage(this.GetImage(imgFilePath), this._pageRectangle, fullPageRectangle, ContentAlignment.MiddleCenter);
            }
        }

        /// <summary>
        /// Opens the elements.
        /// </summary>
        public void OpenElements()
        {
        }

        /// <summary>
        /// Closes the elements.
        /// </summary>
        public void CloseElements()
        {
        }

        /// <summary>
        /// Sets the process title.
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetElementsTitle(string text)
        {
            string titleNumeration = PDFTitleNumerator.GetH3Numerator();
            text = text.Replace("\r", string.Empty).Replace("\n", string.Empty);
            this.RenderTitleWithMarker(titleNumeration, text, null, this._boldFont);
            this.InsertLineBreak();
        }

        /// <summary>
        /// Sets the element title.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="imgFilePath">The img file path.</param>
        public void SetElementTitle(string text, string imgFilePath, string idElement)
        {
            string titleNumeration = PDFTitleNumerator.GetH4Numerator();
            text = text.Replace("\r", string.Empty).Replace("\n", string.Empty);
            //Marker for the TOC, we pass the image to keep it in the TOC
            this.RenderTitleWithMarker(titleNumeration, text, this.GetImage(imgFilePath), this._boldFont);
            this.InsertLineBreak();
        }

        public void SetElementDocumentation(string tfName, string tfDescription, string tfvContent, bool indent)
        {
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;

            if (indent)
            {
                // Indented names are drawn in the regular font made bold, with one tab in front.
                // Otherwise _boldFont is used without indentation.
                this.SetTextWithTab(tfName, 1, 1);
            }
            else
            {
                this._pageRectangle = this.RenderParagraph(tfName, this._boldFont, this._pageRectangle, fullPageRectangle);
            }

            // Content is drawn as HTML only when XHTMLUtil detects markup. Otherwise it is wrapped
            // as plain text.
            if (!XHTMLUtil.IsXHTML(tfvContent))
            {
                this._pageRectangle = this.RenderParagraph(tfvContent, this._regularFont, this._pageRectangle, fullPageRectangle);
            }
            else
            {
                this._pageRectangle = this.RenderHTMLParagraph(tfvContent, this._regularFont, this._pageRectangle, fullPageRectangle);
            }
            this.InsertLineBreak();
        }

        public void SetElementDocumentationWithImage(string tfName, string tfDescription, string tfvContent)
        {
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;

            this._pageRectangle = this.RenderParagraph(tfName, this._boldFont, this._pageRectangle, fullPageRectangle);
            // Here tfvContent is an image file path, not text.
            this._pageRectangle = this.RenderImage(this.GetImage(tfvContent), this._pageRectangle, fullPageRectangle, ContentAlignment.MiddleCenter);

            this.InsertLineBreak();
        }

        /// <summary>
        /// Sets the description.
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetDescription(string title, string text)
        {
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;

            this._pageRectangle = this.RenderParagraph(title, this._boldFont, this._pageRectangle, fullPageRectangle);
            // A null text still draws the title and the trailing blank line.
            if (text != null)
            {
                if (!XHTMLUtil.IsXHTML(text))
                {
                    this._pageRectangle = this.RenderParagraph(text, this._regularFont, this._pageRectangle, fullPageRectangle);
                }
                else
                {
                    this._pageRectangle = this.RenderHTMLParagraph(text, this._regularFont, this._pageRectangle, fullPageRectangle);
                }
            }
            this.InsertLineBreak();
        }

        /// <summary>
        /// Sets the performers.
        /// </summary>
        /// <param name="performers">The performers.</param>
        public void SetPerformers(string title, string performers)
        {
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;

            this._pageRectangle = this.RenderParagraph(title, this._boldFont, this._pageRectangle, fullPageRectangle);
            this._pageRectangle = this.RenderParagraph(performers, this._regularFont, this._pageRectangle, fullPageRectangle);
        }

        /// <summary>
        /// Sets the Participants Title
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetParticipantsTitle(string text)
        {
            //Insert a new page
            this.InsertPageBreak();
            string titleNumeration = PDFTitleNumerator.GetH1Numerator();
            text = text.Replace("\r", string.Empty).Replace("\n", string.Empty);
            //Marker for the TOC
            this.SetMarkerForTOC(text, this._pageRectangle, null, titleNumeration);

            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;
            this._pageRectangle = RenderComplexTitle(titleNumeration.Trim(), text, null, this._processTitleFont, Brushes.Black, this._pageRectangle, fullPageRectangle);
            this.InsertLineBreak();
        }

        /// <summary>
        /// Sets the Participant Doocumentation.
        /// </summary>
        /// <param name="name">The Participant name.</param>
        /// <param name="type">The Participant type.</param>
        /// <param name="text">The documentation text.</param>
        public void SetParticipantDoocumentation(string name, string type, string text)
        {
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;

            // Name and type are joined as "name (type)" on one bold line.
            this._pageRectangle = this.RenderParagraph(name + " (" + type + ")", this._boldFont, this._pageRectangle, fullPageRectangle);
            this._pageRectangle = this.RenderParagraph(text, this._regularFont, this._pageRectangle, fullPageRectangle);
            this.InsertLineBreak();
        }

        /// <summary>
        /// Inserts the line break.
        /// </summary>
        public void InsertLineBreak()
        {
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;

            // See RenderParagraph: "\r\n" produces blank lines rather than visible characters.
            this._pageRectangle = this.RenderParagraph("\r\n", this._regularFont, this._pageRectangle, fullPageRectangle);
        }

        /// <summary>
        /// Inserts the page break.
        /// </summary>
        public void InsertPageBreak()
        {
            // This moves the cursor back to the top margin before the new page starts. For
            // example, a cursor at Y = 500 gives an offset of 500 - 72 = 428, so Y becomes 72
            // again. The height and width of the rectangle stay unchanged.
            float pageYPosition = this._pageRectangle.Y - Math.Abs(this._pageMargins.Height);
            _pageRectangle.Offset(0, -pageYPosition);
            this.CreateNewPDFPage();
        }

        /// <summary>
        /// Opens the processes.
        /// </summary>
        public void OpenProcesses()
        {
        }

        /// <summary>
        /// Closes the processes.
        /// </summary>
        public void CloseProcesses()
        {
        }

        /// <summary>
        /// Opens the subprocess element.
        /// </summary>
        /// <param name="diagId">The diag id.</param>
        /// <param name="subprocId">The subprocess id.</param>
        public void OpenElement(string diagId, string subprocId)
        {
        }

        /// <summary>
        /// Closes the subprocess element.
        /// </summary>
        public void CloseElement()
        {
        }

        /// <summary>
        /// Method to handle the participants open.
        /// </summary>
        public void OpenParticipants()
        {
            //Not implemented
        }

        /// <summary>
        /// Method to handle the participants close.
        /// </summary>
        public void CloseParticipants()
        {
            //Not implemented
        }

        /// <summary>
        /// Method to handle the participant open.
        /// </summary>
        public void OpenParticipant()
        {
            //Not implemented
        }

        /// <summary>
        /// Method to handle the participant close.
        /// </summary>
        public void CloseParticipant()
        {
            //Not implemented
        }

        /// <summary>
        /// Opens the documentation elements.
        /// </summary>
        public void OpenDocumentationElements()
        {
        }

        /// <summary>
        /// Closes the documentation elements.
        /// </summary>
        public void CloseDocumentationElements()
        {
        }

        /// <summary>
        /// Opens the documentation element.
        /// </summary>
        public void OpenDocumentationElement()
        {
        }

        /// <summary>
        /// Closes the documentation element.
        /// </summary>
        public void CloseDocumentationElement()
        {
        }

        /// <summary>
        /// Opens the description.
        /// </summary>
        public void OpenDescription()
        {
        }

        /// <summary>
        /// Closes the description.
        /// </summary>
        public void CloseDescription()
        {
        }

        /// <summary>
        /// Opens the performers.
        /// </summary>
        public void OpenPerformers()
        {
        }

        /// <summary>
        /// Closes the performers.
        /// </summary>
        public void ClosePerformers()
        {
        }

        /// <summary>
        /// Opens the title.
        /// </summary>
        public void OpenTitle()
        {
        }

        /// <summary>
        /// Closes the title.
        /// </summary>
        public void CloseTitle()
        {
        }

        /// <summary>
        /// Opens the indent text.
        /// </summary>
        public void OpenIndentText()
        {
        }

        /// <summary>
        /// Closes the indent text.
        /// </summary>
        public void CloseIndentText()
        {
        }

        /// <summary>
        /// Opens the embedded subprocesses.
        /// </summary>
        public void OpenEmbeddedSubprocesses()
        {
        }

        /// <summary>
        /// Closes the embedded subprocesses.
        /// </summary>
        public void CloseEmbeddedSubprocesses()
        {
        }

        /// <summary>
        /// Updates the TOC.
        /// </summary>
        public void UpdateTOC()
        {
        }

        /// <summary>
        /// Sets the table
        /// </summary>
        /// <param name="title">The title</param>
        /// <param name="tableColumns">Table columns</param>
        /// <param name="values">Table values</param>
        public void SetTable(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values)
        {
            var fullPageRectangle = this._pdfDocument.PageRectangle;

            this._pageRectangle = RenderParagraph(title, this._boldFont, this._pageRectangle, fullPageRectangle);

            this.InsertLineBreak();

            // All columns get an equal share of the text width. For example, 451 points with 4
            // columns gives about 112.75 points each. With no columns the float division gives
            // infinity rather than an exception.
            float colWidth = this._pageRectangle.Width / tableColumns.Count;

            PDFTable.Table pdfTable = new PDFTable.Table();
            pdfTable.PDFDocument = this._pdfDocument;

            pdfTable.HeaderRow = new PDFTable.Row();
            foreach (var column in tableColumns)
            {
                // The header row comes from the column list, so the header and body rows have the
                // same cells in the same order.
                var headerCell = PDFTable.Cell.CellFactory.Instance.CreateCell(this._tableTitleFont);
                headerCell.PDFDocument = this._pdfDocument;
                headerCell.Text = column.Name;
                headerCell.Width = colWidth;

                pdfTable.HeaderRow.Add(headerCell);
            }
            foreach (var row in values)
            {
                PDFTable.Row rowOfCells = new PDFTable.Row();
                foreach (var extendedAttr in tableColumns)
                {
                    // A row without a value for a column gets an empty cell. This keeps every row
                    // the same length as the header.
                    ExtendedAttributeValue attribute = row[extendedAttr.Id];
                    PDFTable.Cell.Cell cell = null;

                    if (attribute == null || string.IsNullOrEmpty(attribute.Content))
                    {
                        cell = PDFTable.Cell.CellFactory.Instance.CreateEmptyCell(this._regularFont);
                        cell.PDFDocument = this._pdfDocument;
                        cell.Width = colWidth;
                    }
                    else
                    {
                        // The column type decides which cell class the factory returns. The casts
                        // below rely on FILE and URL_FILE giving a LinkCell and IMAGE giving an
                        // ImageCell.
                        ExtendedAttributeType customPropertyType = (tableColumns[attribute.ExtendedAttributeId]).AttributeType;
                        cell = PDFTable.Cell.CellFactory.Instance.CreateCell(customPropertyType, this._tableContentFont);
                        cell.PDFDocument = this._pdfDocument;
                        cell.Width = colWidth;

                        switch (customPropertyType)
                        {
                            case ExtendedAttributeType.File:
                            case ExtendedAttributeType.FileLinked:
                                var linkCell = (PDFTable.Cell.LinkCell)cell;
                                // The file is copied next to the exported PDF. The link target is
                                // the full copied path, and the shown text is only the folder and
                                // file name.
                                string path = this.AttachFile(attribute.Content);
                                // For example, "C:\out\Report_Files\a.doc" is shown as
                                // "Report_Files\a.doc".
                                string truncPath = Path.Combine(Directory.GetParent(path).Name, Path.GetFileName(path));
                                linkCell.Text = path;
                                linkCell.DisplayText = truncPath;
                                break;

                            case ExtendedAttributeType.Link:
                                var wc = (PDFTable.Cell.LinkCell)cell;
                                wc.Text = attribute.Content;
                                wc.DisplayText = attribute.Content;
                                break;

                            case ExtendedAttributeType.Image:
                                var imageCell = (PDFTable.Cell.ImageCell)cell;
                                Image img = this.GetImage(attribute.Content);
                                imageCell.Image = img;
                                break;
                            default:
                                cell.Text = attribute.Content;
                                break;
                        }
                    }


                    if (cell != null)
                    {
                        rowOfCells.Add(cell);
                    }
                }
                pdfTable.Rows.Add(rowOfCells);
            }

            // The table handles its own page breaks using the page rectangle and the margins, and
            // it returns the cursor below itself.
            this._pageRectangle = pdfTable.Render(this._pageRectangle, fullPageRectangle, this._pageMargins);
            this.InsertLineBreak();
        }

        /// <summary>
        /// Sets the table like list.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="tableColumns">The table columns.</param>
        /// <param name="values">The values.</param>
        public void SetTableLikeList(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values)
        {
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;

            this._pageRectangle = this.RenderParagraph(title, this._boldFont, this._pageRectangle, fullPageRectangle);

            int rowNumer = 1;

            this.InsertLineBreak();

            foreach (var row in values)
            {
                // Each row is printed as a numbered block, starting at 1, followed by one line per
                // known property.
                this._pageRectangle = this.RenderParagraph(rowNumer.ToString(), this._regularFont, this._pageRectangle, fullPageRectangle);

                foreach (var attribute in row)
                {
                    ExtendedAttribute<ElementType> customProperty = tableColumns[attribute.ExtendedAttributeId];

                    // Values whose property id is not among the columns are skipped.
                    if (customProperty != null)
                    {
                        switch (customProperty.AttributeType)
                        {
                            case ExtendedAttributeType.File:
                            case ExtendedAttributeType.FileLinked:
                                string path = this.AttachFile(attribute.Content);
                                string truncPath = Path.Combine(Directory.GetParent(path).Name, Path.GetFileName(path));
                                this._pageRectangle = this.RenderLink(customProperty.Name, truncPath, path,
                                    this._regularFont, this._pageRectangle, fullPageRectangle);
                                break;

                            case ExtendedAttributeType.Link:
                                this._pageRectangle = this.RenderLink(customProperty.Name, attribute.Content,
                                    attribute.Content, this._regularFont, this._pageRectangle, fullPageRectangle);
                                break;

                            case ExtendedAttributeType.Image:
                                Image img = GetImage(attribute.Content);
                                if (img != null)
                                {
                                    string customPropertyName = string.Format("{0}: ", customProperty.Name);

                                    SizeF customPropertyNameSize = _pdfDocument.MeasureString(customPropertyName, _regularFont);

                                    // The name and the image share a line only if both fit within
                                    // the text width. Otherwise the name gets its own line and the
                                    // image is centred below it.
                                    if (customPropertyNameSize.Width + img.Size.Width <= _pageRectangle.Width)
                                    {
                                        RectangleF namePosition = new RectangleF(
                                            _pageRectangle.Left, _pageRectangle.Top, customPropertyNameSize.Width, customPropertyNameSize.Height);

                                        RectangleF imagePosition = new RectangleF(
                                            namePosition.Right, _pageRectangle.Top, img.Width, img.Height);

                                        // Only the image bottom is checked. The name moves to the
                                        // new page together with it.
                                        if (imagePosition.Bottom > fullPageRectangle.Bottom - Math.Abs(_pageMargins.Height))
                                        {
                                            this.CreateNewPDFPage();

                                            namePosition.Y = fullPageRectangle.Top + Math.Abs(_pageMargins.Height);
                                            imagePosition.Y = namePosition.Y;
                                        }

                                        try
                                        {
                                            _pdfDocument.DrawString(customPropertyName, this._regularFont, Brushes.Black, namePosition);
                                        }
                                        catch
                                        {
                                        }

                                        // The full page rectangle is passed, so the overflow check
                                        // inside RenderImage uses the real page size. Its result
                                        // is already below the image, so only Y is copied and the
                                        // column X and width stay unchanged.
                                        RectangleF imageRectangle = RenderImage(img, imagePosition, _pdfDocument.PageRectangle, ContentAlignment.TopLeft);
                                        _pageRectangle.Y = imageRectangle.Y;
                                    }
                                    else
                                    {
                                        this._pageRectangle = this.RenderParagraph(customPropertyName, this._boldFont, this._pageRectangle, fullPageRectangle);
                                        this._pageRectangle = this.RenderImage(img, this._pageRectangle, fullPageRectangle, ContentAlignment.MiddleCenter);
                                    }
                                }
                                break;

                            case ExtendedAttributeType.LongText:
                                this._pageRectangle = this.RenderParagraph(customProperty.Name, this._regularFont, this._pageRectangle, fullPageRectangle);
                                this._pageRectangle = this.RenderHTMLParagraph(attribute.Content, this._regularFont, this._pageRectangle, fullPageRectangle);
                                break;
                            default:
                                this._pageRectangle = this.RenderParagraph(string.Format("{0}: {1}", customProperty.Name, attribute.Content),
                                    this._regularFont, this._pageRectangle, fullPageRectangle);
                                break;
                        }
                    }
                }
                rowNumer++;
                this.InsertLineBreak();
            }
            this.InsertLineBreak();
        }

        /// <summary>
        /// Sets the text with tab.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="bold">if set to <c>true</c> [bold].</param>
        /// <param name="numberTabs">The number tabs.</param>
        public void SetTextWithTab(string text, int bold, int numberTabs)
        {
            if (!string.IsNullOrEmpty(text))
            {
                StringBuilder tabText = new StringBuilder();

                for (int ctd = 0; ctd < numberTabs; ctd++)
                {
                    tabText.Append("\t");
                }
                var fullPageRectangle = this._pdfDocument.PageRectangle;
                var font = _regularFont;
                if (bold > 0)
                {
                    // A new bold font is created on every bold call.
                    font = new Font(font, FontStyle.Bold);
                }

                this._pageRectangle = this.RenderParagraph(tabText.ToString() + text, font, this._pageRectangle, fullPageRectangle);
            }
        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        /// <param name="text">The title.</param>
        public void SetTitle(string text)
        {
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;

            this._pageRectangle = this.RenderParagraph(text, this._boldFont, this._pageRectangle, fullPageRectangle);
        }

        /// <summary>
        /// Sets the Hyperlink.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="text">The text to display.</param>
        public void SetHyperlink(string title, string text, ExtendedAttributeType customPropertyType)
        {
            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;
            // Only http, https or ftp addresses with a host matched by this pattern count as web
            // links. Anything else is treated as a file path.
            const string Patern = @"^(http|https|ftp)\://[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*[^\.\,\)\(\s]$";
            Regex regEx = new Regex(Patern, RegexOptions.Compiled | RegexOptions.IgnoreCase);

            this._pageRectangle = this.RenderParagraph(title, this._boldFont, this._pageRectangle, fullPageRectangle);

            if (regEx.IsMatch(text))
            {
                this._pageRectangle = this.RenderLink(text, text, this._regularFont, this._pageRectangle, fullPageRectangle);
            }
            else //check file
            {
                try
                {
                    // URL_FILE values are linked where they are and are not copied. Other values
                    // are copied next to the PDF.
                    if (customPropertyType != ExtendedAttributeType.FileLinked)
                    {
                        string path = this.AttachFile(text);
                        string truncPath = Path.Combine(Directory.GetParent(path).Name, Path.GetFileName(path));

                        this._pageRectangle = this.RenderLink(path, truncPath, this._regularFont, this._pageRectangle, fullPageRectangle);
                    }
                    else
                    {
                        this._pageRectangle = this.RenderLink(text, text,
                            this._regularFont, this._pageRectangle, fullPageRectangle);
                    }
                }
                catch
                {
                    this._pageRectangle = this.RenderLink(text, text,
                        this._regularFont, this._pageRectangle, fullPageRectangle);
                }
            }
            this.InsertLineBreak();
        }

        public void SetGraphicalProperties(
            double x1, double y1,
            double x2, double y2,
            String name, String type,
            String elementId)
        {
        }

        public void SetGraphicalProperties(
             double x1, double y1,
             double x2, double y2,
             double x3, double y3,
             double x4, double y4,
             String name, String type,
             String elementId)
        {
        }

        public void SetGraphicalProperties(
            double x1, double y1,
            double r,
            String name, String type,
            String elementId)
        {
        }

        public void SetGraphicalProperties(
            double x1, double y1,
            double x2, double y2,
            String name, String type,
            String elementId,
            String destLink,
            String Namespace)
        {
        }

        public void SetPrireNorLogoGraphicalProperties(
            double x1, double y1,
            double x2, double y2,
            String link)
        {
        }

        /// <summary>
        /// Publishs the specified server.
        /// </summary>
        /// <param name="server">Server to publish.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        [System.Security.Permissions.EnvironmentPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
        public void Publish(
            String server,
            String user,
            String password,
            String Namespace)
        {
        }

        public void SetImageArtifactImage(string path)
        {
        }

        /// <summary>
        /// Method to copy resource to new path
        /// </summary>
        /// <param name="path">resource path</param>
        /// <returns>local resource Sub route</returns>
        private string AttachFile(string path)
        {
            string tempFileName = Path.GetFileName(path);
            // The attachment folder sits beside the export file and is named after it. For
            // example, "C:\out\Report.pdf" gives "C:\out\Report_Files\".
            string tempFileSubRoute = string.Format("{0}{1}{2}{1}",
                Path.GetDirectoryName(this.ExportPath),
                Path.DirectorySeparatorChar,
                Path.GetFileNameWithoutExtension(this.ExportPath) + "_Files");
            string tempFilePath = Path.Combine(tempFileSubRoute, tempFileName);
            tempFileName = Path.Combine(Path.GetFileNameWithoutExtension(this.ExportPath) + "_Files", tempFileName);

            try
            {
                if (!Directory.Exists(tempFileSubRoute))
                {
                    Directory.CreateDirectory(tempFileSubRoute);
                }

                // An existing file of the same name is not overwritten. Two attachments with the
                // same file name from different folders therefore share one copy.
                if (!File.Exists(tempFilePath))
                {
                    PersistenceUtil.CopyFileRetry(path, tempFilePath);
                }
            }
            catch (Exception)
            {
                throw;
            }
            // The full destination path is returned, and callers use it as the link target.
            return tempFilePath;
        }

        #endregion

        #region Privated Methods

        /// <summary>
        /// Renders a paragraph and returns the next empty rectangle space.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="rectPage">The rect page.</param>
        /// <returns>RectangleF instance</returns>
        private RectangleF RenderParagraph(string text, Font font, RectangleF rect, RectangleF rectPage)
        {
            return this.RenderParagraph(text, font, new StringFormat(), rect, rectPage);
        }

        /// <summary>
        /// Renders a paragraph and returns the next empty rectangle space.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="format">The format.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="rectPage">The rect page.</param>
        /// <returns>RectangleF instance</returns>
        private RectangleF RenderParagraph(string text, Font font,
            StringFormat format, RectangleF rect, RectangleF rectPage)
        {
            if (text == null)
                text = string.Empty;

            // Text is split on tabs and spaces only. Existing "\r" and "\n" stay inside the words
            // and are turned into line splits further down.
            char[] delimiter = new char[2];
            delimiter[0] = '\t';
            delimiter[1] = ' ';

            string[] wordsArray = text.Split(delimiter);
            StringBuilder textLine = new StringBuilder();
            StringBuilder wholeText = new StringBuilder();
            foreach (string str in wordsArray)
            {
                int prevLength = textLine.Length;
                textLine.Append(str);
                textLine.Append(" ");
                // Each word is measured with its trailing space. Once a line would be wider than
                // the target rectangle, the line is closed before that word.
                SizeF measured = _pdfDocument.MeasureString(textLine.ToString(), font);
                if (measured.Width > rect.Width)
                {
                    // Only the word is removed, so the closed line keeps its trailing space. The
                    // word then starts the next line. A single word wider than the rectangle still
                    // ends up alone on its own line and is not broken.
                    textLine.Remove(prevLength, str.Length);
                    textLine.Append("\r\n");
                    wholeText.Append(textLine.ToString());
                    textLine.Remove(0, textLine.Length);
                    textLine.Append(str);
                    textLine.Append(" ");
                }
            }
            wholeText.Append(textLine.ToString());

            char[] lineDelimiter = new char[] { '\r', '\n' };
            // Splitting on '\r' and '\n' separately turns a "\r\n" pair into an extra empty piece.
            // Every piece, empty or not, advances the cursor by one measured line height. This is
            // how InsertLineBreak produces vertical space.
            string[] lines = wholeText.ToString().Split(lineDelimiter);
            foreach (string line in lines)
            {
                SizeF lineSize = _pdfDocument.MeasureString(line, font, rect.Width);
                rect.Height = lineSize.Height;

                // A line that would cross the bottom margin starts a new page and is drawn at the
                // top margin. Pages are only ever appended; the code never goes back to an earlier
                // page.
                if (rect.Bottom > rectPage.Bottom - Math.Abs(_pageMargins.Height))
                {
                    this.CreateNewPDFPage();
                    rect.Y = rectPage.Top + Math.Abs(_pageMargins.Height);
                }

                // A failed DrawString for a line is swallowed. The cursor still advances, so the
                // layout of the following content is unchanged.
                try
                {
                    _pdfDocument.DrawString(line, font, Brushes.Black, rect, format);
                }
                catch
                {
                }

                rect.Offset(0, rect.Height);
            }

            return rect;
        }

        /// <summary>
        /// Renders an HTML paragraph and returns the next empty rectangle space.
        /// </summary>
        /// <param name="text">The HTML text.</param>
        /// <param name="font">The font.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="rectPage">The rect page.</param>
        /// <returns>RectangleF instance</returns>
        private RectangleF RenderHTMLParagraph(string text, Font font, RectangleF rect, RectangleF rectPage)
        {
            if (text == null)
                text = string.Empty;

            // A null font means sizes and families come only from the inline styles of the markup.
            // This is why SetDiagramVersionAndAuthor writes font-family and font-size into its
            // spans.
            rect.Height = _pdfDocument.MeasureStringHtml(text, (Font)null, rect.Width).Height;

            // The whole HTML block is measured as one piece and moved to the next page as a whole.
            // It is not split across pages, so a block taller than the writing area overflows the
            // page.
            if (rect.Bottom > rectPage.Bottom - Math.Abs(_pageMargins.Height))
            {
                this.CreateNewPDFPage();
                rect.Y = rectPage.Top + Math.Abs(_pageMargins.Height);
            }

            _pdfDocument.DrawStringHtml(text, (Font)null, Brushes.Black, rect);
            rect.Offset(0, rect.Height);

            return rect;
        }

        /// <summary>
        /// Renders a link and returns the next empty rectangle space.
        /// </summary>
        /// <param name="path">The href path.</param>
        /// <param name="textToDisplay">The text to display.</param>
        /// <param name="font">The font.</param>
        /// <param name="rectangle">The rectangle.</param>
        /// <param name="rectanglePage">The page rectangle.</param>
        /// <returns>RectangleF instance</returns>
        private RectangleF RenderLink(string path, string textToDisplay, Font font, RectangleF rectangle, RectangleF rectanglePage)
        {
            rectangle.Height = _pdfDocument.MeasureString(path, font, rectangle.Width).Height;

            if (rectangle.Bottom > rectanglePage.Bottom)
            {
                this.CreateNewPDFPage();
                rectangle.Y = rectanglePage.Top + Math.Abs(_pageMargins.Height);
            }

            // The path is inserted into the href without escaping. Quotes or angle brackets in a
            // path become part of the markup.
            string link = string.Format("<a href=\"{0}\">{1}</a>", path, textToDisplay);
            try
            {
                _pdfDocument.DrawStringHtml(link, font, Brushes.AliceBlue, rectangle);
            }
            catch
            {
            }

            rectangle.Offset(0, rectangle.Height);
            return rectangle;
        }

        /// <summary>
        /// Renders a titled link and returns the next empty rectangle space.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="textToDisplay">The text to display.</param>
        /// <param name="path">The href path.</param>
        /// <param name="font">The font.</param>
        /// <param name="rectangle">The rectangle.</param>
        /// <param name="rectanglePage">The page rectangle.</param>
        /// <returns>RectangleF instance</returns>
        private RectangleF RenderLink(string title, string textToDisplay, string path, Font font, RectangleF rectangle, RectangleF rectanglePage)
        {
            rectangle.Height = _pdfDocument.MeasureString(path, font, rectangle.Width).Height;

            if (rectangle.Bottom > rectanglePage.Bottom)
            {
                this.CreateNewPDFPage();
                rectangle.Y = rectanglePage.Top + Math.Abs(_pageMargins.Height);
            }

            // The title is shown as plain text before the link, followed by a colon.
            string link = string.Format("<span>{0}: </span><a href=\"{1}\">{2}</a>", title, path, textToDisplay);
            try
            {
                _pdfDocument.DrawStringHtml(link, font, Brushes.Black, rectangle);
            }
            catch
            {
            }

            rectangle.Offset(0, rectangle.Height);
            return rectangle;
        }

        /// <summary>
        /// Renders an image and returns the next empty rectangle space.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="rectPage">The rect page.</param>
        /// <param name="contentAlignment">The content alignment.</param>
        /// <returns>RectangleF instance</returns>
        private RectangleF RenderImage(Image image, RectangleF rect, RectangleF rectPage, ContentAlignment contentAlignment)
        {
            RectangleF printableArea = new RectangleF(rectPage.Location, rectPage.Size);
            printableArea.Inflate(_pageMargins);

            // In landscape the image is scaled into the whole printable area of the current page.
            // The cursor rectangle is returned unchanged, so nothing after it is pushed down.
            if (_pdfDocument.Landscape)
            {
                _pdfDocument.DrawImage(image, printableArea, contentAlignment, ImageSizeModeEnum.Scale);
            }
            else
            {
                // The resized size is used only to reserve height when the image is larger than
                // the page in either direction. Smaller images keep their own pixel size as their
                // height in points.
                Bitmap resizedImage = PrireNor.PM.BusinessLogic.Util.BitmapUtil.ResizeImage((Bitmap)image, printableArea.Size);
                SizeF imageSize = image.Size;

                if (image.Size.Width > rectPage.Width || image.Size.Height > rectPage.Height)
                {
                    imageSize = resizedImage.Size;
                }

                rect.Height = imageSize.Height;

                if (rect.Bottom > rectPage.Bottom - Math.Abs(_pageMargins.Height))
                {
                    this.CreateNewPDFPage();
                    rect.Y = rectPage.Top + Math.Abs(_pageMargins.Height);
                }

                // ImageSizeModeEnum.Scale fits the image inside the reserved rectangle. The cursor
                // then moves down by exactly the reserved height.
                _pdfDocument.DrawImage(image, rect, contentAlignment, ImageSizeModeEnum.Scale);
                rect.Offset(0, rect.Height);
            }

            return rect;
        }

        /// <summary>
        /// Loads an image from a file.
        /// </summary>
        /// <param name="imagePath">The image path.</param>
        /// <returns>Image instance</returns>
        private Image GetImage(string imagePath)
        {
            Image image;
            // The file is opened read-only. A missing or unreadable path throws from here, and
            // none of the callers catch this.
            using (FileStream stream = new FileStream(imagePath, FileMode.Open, FileAccess.Read))
            {
                using (Image loadedImage = Image.FromStream(stream))
                {
                    image = new Bitmap(loadedImage);
                }
            }
            return image;
        }

        /// <summary>
        /// Creates a new PDF page.
        /// </summary>
        private void CreateNewPDFPage()
        {
            _pdfDocument.NewPage();
        }

        /// <summary>
        /// Writes the page numbers on every page but the front page.
        /// </summary>
        private void CreatePageNumbers()
        {
            int pageIndex = 0;

            foreach (PdfPage page in _pdfDocument.Pages)
            {
                // Page 0 is the front page and gets no page number. The total is Count - 1 so that
                // the numbering of the remaining pages starts at 1. For example, 10 pages are
                // numbered "1 of 9" through "9 of 9".
                if (pageIndex > 0)
                {
                    // Setting CurrentPage makes the following DrawString target that existing page
                    // instead of the last one.
                    _pdfDocument.CurrentPage = pageIndex;

                    string pageText = string.Format("{0} {1} {2} {3}",
                        Resources.Documentation.Generation.Messages.PageNumberLabel,
                        pageIndex.ToString(),
                        Resources.Documentation.Generation.Messages.PageNumberLabelOf,
                        (_pdfDocument.Pages.Count - 1).ToString());

                    SizeF textSize = _pdfDocument.MeasureString(pageText, _headerFooterFont);

                    // The number is right-aligned to the right margin.
                    float x = _pdfDocument.PageRectangle.Width - Math.Abs(_pageMargins.Width) - textSize.Width;
                    // This places the number inside the bottom margin band, one text height below
                    // where the writing area ends.
                    float y = _pdfDocument.PageRectangle.Height - Math.Abs(_pageMargins.Height) + textSize.Height;
                    RectangleF textRectangle = new RectangleF(x, y, textSize.Width, textSize.Height);

                    try
                    {
                        _pdfDocument.DrawString(pageText, _headerFooterFont, Brushes.DarkGray, textRectangle);
                    }
                    catch
                    {
                    }
                }
                pageIndex++;
            }
        }

        /// <summary>
        /// Renders a title and then adds its TOC entry, pointing at the page and position where
        /// the title was drawn: the top of a new page when it did not fit on the current one.
        /// </summary>
        private void RenderTitleWithMarker(string titleNumeration, string text, Image titleImage, Font font)
        {
            RectangleF titleBookmark = this._pageRectangle;
            int titlePage = this._pdfDocument.CurrentPage;

            RectangleF fullPageRectangle = this._pdfDocument.PageRectangle;
            this._pageRectangle = RenderComplexTitle(titleNumeration.Trim(), text, titleImage, font, Brushes.Black, this._pageRectangle, fullPageRectangle);
            if (this._pdfDocument.CurrentPage != titlePage)
            {
                titleBookmark.Y = fullPageRectangle.Top + Math.Abs(this._pageMargins.Height);
            }
            this.SetMarkerForTOC(text, titleBookmark, titleImage, titleNumeration);
        }

        /// <summary>
        /// Adds a TOC entry pointing to the current page.
        /// </summary>
        /// <param name="elementContent">The element text.</param>
        /// <param name="targetBookmark">The bookmark target.</param>
        /// <param name="titleImage">The title image.</param>
        /// <param name="elementNumeration">The element numeration.</param>
        private void SetMarkerForTOC(string elementContent, RectangleF targetBookmark, Image titleImage, string elementNumeration)
        {
            // The entry records whatever page is current when it is called. A caller that calls
            // this before rendering the title gets the page and position from before any page
            // break the title may cause.
            int currentPage = _pdfDocument.CurrentPage;
            Image tocImage = titleImage;

            if (tocImage != null)
            {
                // TOC icons are always reduced to 16 x 16 whatever the size of the title image.
                // The full-size image is still passed to the title itself.
                tocImage = PrireNor.PM.BusinessLogic.Util.BitmapUtil.ResizeImage((Bitmap)titleImage, new SizeF(16, 16));
            }

            PDFTOC.TOCElement tocElement = new PDFTOC.TOCElement(_pdfDocument, currentPage, elementContent, elementNumeration, tocImage);
            tocElement.AddBookmark(targetBookmark);
            _tocpdf.AddTOCElement(tocElement);
        }

        /// <summary>
        /// Renders the TOC.
        /// </summary>
        private void CreateTOC()
        {
            _tocpdf.Render(_regularFont, _pageRectangle, _pageMargins);
        }

        /// <summary>
        /// Renders a title composed of numeration, image and text and returns the next empty rectangle space.
        /// </summary>
        /// <param name="titleNumeration">The title numeration.</param>
        /// <param name="titleText">The title text.</param>
        /// <param name="titleImage">The title image.</param>
        /// <param name="font">The font.</param>
        /// <param name="color">The color.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="rectPage">The rect page.</param>
        /// <returns>RectangleF instance</returns>
        private RectangleF RenderComplexTitle(string titleNumeration, string titleText, Image titleImage, Font font, Brush color, RectangleF rect, RectangleF rectPage)
        {
            // A title is laid out as number, image and text side by side on one row. The row
            // height is the tallest of the three.
            SizeF numerationSize = _pdfDocument.MeasureString(titleNumeration, font);

            if (titleImage == null)
            {
                // When there is no icon, a 2-pixel-wide blank bitmap as tall as the number takes
                // its place. This keeps the image column and the 5-point gaps identical for every
                // title.
                titleImage = new Bitmap(2, Convert.ToInt32(numerationSize.Height));
            }

            // The text is wrapped in the width left after the number and the image. For example, a
            // 451-point line with a 30-point number and a 16-point icon leaves 405 points for the
            // text.
            SizeF textSize = _pdfDocument.MeasureString(titleText, font, rect.Width - numerationSize.Width - titleImage.Width);
            rect.Height = textSize.Height;

            RectangleF numerationRectangle = new RectangleF(rect.X, rect.Y, numerationSize.Width + 5, numerationSize.Height);
            RectangleF imageRectangle = new RectangleF(numerationRectangle.Right, numerationRectangle.Y, titleImage.Width, titleImage.Height);
            RectangleF textRectangle = new RectangleF(imageRectangle.Right + 5, numerationRectangle.Y, textSize.Width, textSize.Height);

            float titleHeight = Math.Max(numerationRectangle.Height, imageRectangle.Height);
            titleHeight = Math.Max(titleHeight, textSize.Height);

            // When the row would cross the bottom margin, all three parts are moved together to
            // the top of a new page. A title is therefore never split across pages.
            if (rect.Y + titleHeight > rectPage.Bottom - Math.Abs(_pageMargins.Height))
            {
                this.CreateNewPDFPage();
                rect.Y = rectPage.Top + Math.Abs(_pageMargins.Height);
                numerationRectangle.Y = rect.Y;
                imageRectangle.Y = rect.Y;
                textRectangle.Y = rect.Y;
            }

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;

            try
            {
                _pdfDocument.DrawString(titleNumeration, font, color, numerationRectangle, format);
            }
            catch
            {
            }

            // Clip draws the icon at its own size without scaling it. The icon is expected to be
            // no taller than the text row.
            _pdfDocument.DrawImage(titleImage, imageRectangle, ContentAlignment.TopCenter, ImageSizeModeEnum.Clip);

            try
            {
                _pdfDocument.DrawString(titleText, font, color, textRectangle, format);
            }
            catch
            {
            }

            // The cursor advances by the full row height, including wrapped title text.
            rect.Offset(0, titleHeight);
            return rect;
        }

        /// <summary>
        /// Writes the model name as header on every page but the front page.
        /// </summary>
        private void CreateHeader()
        {
            int pageIndex = 0;
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            foreach (PdfPage page in _pdfDocument.Pages)
            {
                // The front page is skipped, just as in CreatePageNumbers.
                if (pageIndex > 0)
                {
                    _pdfDocument.CurrentPage = pageIndex;

                    // The header band covers the top margin, 72 points high across the full page
                    // width.
                    RectangleF headerRectangle = new RectangleF(0, 0, _pdfDocument.PageRectangle.Width, Math.Abs(_pageMargins.Height));
                    // The band is shrunk by 72 points on the left and right and by 5 points on the
                    // top and bottom. This leaves a 5 to 67 point strip aligned with the text
                    // margins, with the model name centred in it.
                    headerRectangle.Inflate(_pageMargins.Width, -5);

                    try
                    {
                        _pdfDocument.DrawString(_modelName, _headerFooterFont, Brushes.DarkGray, headerRectangle, format);
                    }
                    catch
                    {
                    }
                }
                pageIndex++;
            }
        }

        #endregion

        #endregion

        #region Private Fields

        private Font _frontPageFont;
        private Font _diagramTitleFont;
        private Font _processTitleFont;
        private Font _boldFont;
        private Font _regularFont;
        private Font _headerFooterFont;
        private Font _tableTitleFont;
        private Font _tableContentFont;
        private C1PdfDocument _pdfDocument;
        private Dictionary<string, string> _content;
        private Dictionary<string, string> _images;
        private RectangleF _pageRectangle;
        private SizeF _pageMargins;
        private string _modelName;
        private string _modelCompanyName;
        private PDFTOC.TOCPDF _tocpdf;

        /// <summary>
        /// The same family name is also written into the inline HTML styles, so both paths draw
        /// with one font.
        /// </summary>
        private static string FONTTYPE = "Segoe UI Symbol";

        #endregion
	}
}
