/*
 * Builds MediaWiki markup for a process model and publishes it to a wiki site: one page per
 * diagram, an index page with an image gallery, a performers page, and the image files those pages
 * reference. A caller first calls Open, then for each diagram OpenDiagram followed by the Set
 * methods, which append markup to the current diagram's buffer and register each referenced local
 * file in Images under the wiki file name that the markup uses. A diagram's buffer is moved into
 * Content only when the next diagram opens or when OpenParticipants is called, so OpenParticipants
 * must run after the last diagram. Close then fills the placeholder tokens of the index template,
 * and Publish saves every page, uploads every image and passes the index page URL to OS.OpenUrl.
 * Many IDocumentationGenerator members have no work to do for wiki output and are left empty.
 */
namespace PrireNor.PM.BusinessLogic.Documentation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Security;
    using System.Security.Permissions;
    using System.Text;
    using System.Web;

    using PrireNor.PM.BusinessEntities;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Documentation;
    using PrireNor.PM.BusinessEntities.Interfaces;
    using PrireNor.PM.BusinessEntities.Util;
    using PrireNor.PM.BusinessLogic.Util;
    using PrireNor.PM.Persistence;
    using PrireNor.PM.Resources.Documentation.Generation;
    using PrireNor.PM.Resources.Wiki;

    using HTML = PrireNor.PM.Resources.HTML;
    using UI = PrireNor.PM.Resources.UI;

    using Vision.Util;

    /// <summary>
    /// WIKI generator
    /// </summary>
    public class WikiGenerator : IDocumentationGenerator
    {
        #region Fields

        /// <summary>
        /// Placeholder in the index template that Close replaces with the gallery entries gathered
        /// in indexDiagramContent.
        /// </summary>
        public const string WIKI_GALLERY_CONTENT_TOKEN = @"|#bpm_mosaic_content#|";
        /// <summary>
        /// Placeholder in the index template that Close replaces with the project name, a dash and
        /// the application title.
        /// </summary>
        public const string WIKI_TITLE_TOKEN = @"|#bpm_model_title#|";
        /// <summary>
        /// Prefix of the wiki file names built by SetProcessTitle and SetElementTitle, so a local
        /// image 'start.png' is referenced and uploaded as 'PrireNor-BPMN-start.png'.
        /// </summary>
        public const string PRIRENOR_BPMN_PREFIX = "PrireNor-BPMN";

        /// <summary>
        /// All processed diagrams
        /// </summary>
        private readonly List<string> processedDiagrams = new List<string>();

        /// <summary>
        /// Path of temporal exportation
        /// </summary>
        protected string tempExportPath = DiagramModel.TEMP_PATH + @"Wiki";

        /// <summary>
        /// Content of index page
        /// </summary>
        protected StringBuilder indexContent = new StringBuilder();

        /// <summary>
        /// Content of participants page
        /// </summary>
        protected StringBuilder participantsContent = new StringBuilder();

        /// <summary>
        /// Content of the diagrams gallery of the index page
        /// </summary>
        private StringBuilder indexDiagramContent = new StringBuilder();

        /// <summary>
        /// Contents of diagrams
        /// </summary>
        protected Dictionary<string, string> diagramsContent = new Dictionary<string, string>();

        /// <summary>
        /// Contents of images
        /// </summary>
        private Dictionary<string, string> images = new Dictionary<string, string>();
        #endregion

        #region Properties

        /// <summary>
        /// Gets the content of the diagram pages
        /// </summary>
        public Dictionary<string, string> Content
        {
            // Keys are 'project name-diagram display name' without any namespace, and Publish adds
            // the namespace when it titles each page; values are the accumulated markup of that
            // page.
            get
            {
                return this.diagramsContent;
            }
        }

        /// <summary>
        /// Gets the images to upload
        /// </summary>
        public Dictionary<string, string> Images
        {
            // Keys are the wiki file names the markup references and values are the local paths to
            // upload; every method that adds a file reference checks ContainsKey first, so the
            // first path registered for a name is the one uploaded.
            get
            {
                return this.images;
            }
        }

        /// <summary>
        /// Model being exported
        /// </summary>
        protected DiagramModel project;

        /// <summary>
        /// All images which we are storing in Diagram
        /// </summary>
        private Hashtable htImages;

        /// <summary>
        /// FilePath of exports
        /// </summary>
        private string filePath;

        /// <summary>
        /// Content of current diagram
        /// </summary>
        protected StringBuilder currentDiagramContent;

        /// <summary>
        /// Current diagram
        /// </summary>
        protected Collaboration currentDiagram;

        /// <summary>
        /// Gets or sets the progress tracker, used to show generation progress
        /// </summary>
        protected IProgressTracker progressTracker;

        /// <summary>
        /// PublishDate of current content
        /// </summary>
        DateTime publishDate;

        /// <summary>
        /// Gets or sets the publish date of current content
        /// </summary>
        public DateTime PublishDate
        {
            get
            {
                return publishDate;
            }
            set
            {
                publishDate = value;
            }
        }

        /// <summary>
        /// Gets or sets IgnoreFormat
        /// </summary>
        public bool IgnoreFormat { get; set; }

        /// <summary>
        /// Gets or sets the progress tracker, used to show generation progress
        /// </summary>
        public IProgressTracker ProgressTracker
        {
            get
            {
                return progressTracker;
            }
            set
            {
                progressTracker = value;
            }
        }     

        #endregion

        #region Methods

        /// <summary>
        /// This method is used to initialize the document. It must be called
        /// before any SetXX API is called.
        /// </summary>
        public void Open(
            DiagramModel project,
            Hashtable htImages,
            string filePath)
        {
            this.project = project;
            this.htImages = htImages;
            this.filePath = filePath;

            // The index page starts as the mosaic template, and its tokens stay in place until
            // Close replaces them, so Open must come first and Close must run before Publish saves
            // the index.
            this.indexContent.Append(Templates.mosaic);
        }

        /// <summary>
        /// This method is used to invoke after all diagrams have been exported
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void Close()
        {
            // Each Replace changes every occurrence of its token anywhere in the buffer.
            this.indexContent.Replace(@"|#bpm_mosaic_process_diagrams#|", HTML.Messages.ProcessDiagrams);
            this.indexContent.Replace(WikiGenerator.WIKI_TITLE_TOKEN, string.Format("{0} - {1}", project.Name, UI.Messages.ApplicationTitle));
            // The gallery is inserted only here, after every SetDiagramImage call has appended its
            // entry.
            this.indexContent.Replace(WikiGenerator.WIKI_GALLERY_CONTENT_TOKEN, this.indexDiagramContent.ToString());
        }

        /// <summary>
        /// Starts documentation exportation of a new diagram.
        /// </summary>
        /// <param name="diagram">Diagram to export.</param>
        public void OpenDiagram(
            Collaboration diagram)
        {
            // A null buffer means no diagram has been opened yet, so the first call has nothing to
            // store.
            if (this.currentDiagramContent != null)
            {
                // The previous diagram's page is only stored here, once the next diagram opens, or
                // in OpenParticipants. Diagrams that share a display name share one page, and their
                // contents are appended in order.
                this.StoreCurrentDiagramPage();
            }

            // Every diagram starts a new buffer; the Set methods that follow write into it and
            // read currentDiagram for names, so both must be set before any of them runs.
            this.currentDiagramContent = new StringBuilder();
            this.currentDiagram = diagram;
        }

        /// <summary>
        /// Ends documentation exportation of current diagram.
        /// </summary>
        public void CloseDiagram()
        {
            // Nothing to do on finish
        }

        /// <summary>
        /// Format for two bold label and value pairs, each ending in a blank line; the arguments
        /// are version label, version, author label and author.
        /// </summary>
        public const string WIKI_DIAGRAM_DOC_BOX_CONTENT = "'''{0}: ''' {1} \r\n\r\n'''{2}: ''' {3} \r\n\r\n";
        /// <summary>
        /// Sets the diagram title
        /// </summary>
        /// <param name="text">The text</param>
        public virtual void SetDiagramTitle(string text)
        {
            // Level-two wiki heading of the diagram name and application title, followed by a
            // blank line.
            this.currentDiagramContent.AppendFormat("=={0} - {1}==\r\n\r\n", text, UI.Messages.ApplicationTitle);
        }

        /// <summary>
        /// Sets the diagram version, based on current diagram selection.
        /// </summary>
        /// <param name="versionLabel">Version label</param>
        /// <param name="version">Version</param>
        /// <param name="authorLabel">Author label</param>
        /// <param name="author">Author</param>
        public virtual void SetDiagramVersionAndAuthor(
            string versionLabel,
            string version,
            string authorLabel,
            string author)
        {
            // With labels 'Version' and 'Author' and values '1.0' and 'admin', this writes
            // '''Version: ''' 1.0 and '''Author: ''' admin as two separate paragraphs.
            this.currentDiagramContent.AppendFormat(
                WIKI_DIAGRAM_DOC_BOX_CONTENT,
                versionLabel,
                version,
                authorLabel,
                author);
        }

        /// <summary>
        /// Gallery line format: {1} is the image file name, {0} the title of the linked page, {2}
        /// the link text and {3} the short description after the link.
        /// </summary>
        public const string WIKI_GALLERY_CONTENT = "File:{1}|[[{0}|{2}]] {3}\r\n";
        /// <summary>
        /// Adds content to indexDiagramContent
        /// </summary>
        /// <param name="id">Id of diagram</param>
        /// <param name="imgFilePath">File path of diagram</param>
        /// <param name="imgWidth">Diagram width</param>
        /// <param name="Namespace">Namespace of WIKI</param>
        public void SetDiagramImage(string id, string imgFilePath, int imgWidth, string Namespace)
        {
            // The id list keeps each diagram to one gallery entry even if this is called again for
            // it; a null or empty path skips the whole step, gallery entry included.
            if (!this.processedDiagrams.Contains(id) && !string.IsNullOrEmpty(imgFilePath))
            {
                string processNameFormat = CString.FormatName(project.Name);
                string diagramNameFormat = CString.FormatName(this.currentDiagram.DisplayName);

                // Falls back to the diagram id when the formatted display name comes out empty, so
                // the image name still has a diagram part.
                if (string.IsNullOrEmpty(diagramNameFormat))
                {
                    diagramNameFormat = this.currentDiagram.Id.ToString();
                }

                // Example: project 'Sales', diagram 'Orders' and a temporary file ending in '.png'
                // give 'Sales-Orders.png', provided FormatName leaves those names as they are; the
                // extension comes from the local file.
                string imagePath = string.Format(@"{0}-{1}{2}", processNameFormat, diagramNameFormat, Path.GetExtension(imgFilePath));

                // The displayed width is capped at 800 pixels: a 1200 pixel wide image is shown at
                // 800px, a 640 pixel one at 640px.
                this.currentDiagramContent.AppendFormat("[[Image:{0}|{1}px]]\r\n\r\n", imagePath, imgWidth > 800 ? "800" : imgWidth.ToString());

                if (!this.images.ContainsKey(imagePath))
                {
                    this.images.Add(imagePath, imgFilePath);
                }

                // The description is HTML-encoded only to find out whether encoding would change
                // it; the encoded text itself is never written.
                string escapedDesc = HttpUtility.HtmlEncode(this.currentDiagram.Documentation);
                string auxDescription = string.Empty;

                // If encoding changed the text, it holds characters that HTML treats specially,
                // and the gallery gets an empty description instead.
                bool isEscaped = this.currentDiagram.Documentation != escapedDesc;

                if (!isEscaped)
                {
                    auxDescription = this.currentDiagram.Documentation;
                }

                // Text of 120 characters or more is cut to its first 120 and followed by '... ',
                // so a 150 character description shows 120 characters and the ellipsis.
                if (auxDescription != null && auxDescription.Length > 119)
                {
                    auxDescription = auxDescription.Substring(0, 120) + "... ";
                }

                // Line breaks become HTML breaks because each gallery entry is written as a single
                // line ending in one line break.
                if (auxDescription != null && auxDescription.Contains("\r\n"))
                {
                    auxDescription = auxDescription.Replace("\r\n", " <br> ");
                }

                // The link target is the same title Publish gives this diagram's page, namespace
                // included, for example 'PM:Sales-Orders' for namespace 'PM'; the display name is
                // used unformatted here, unlike in the image name.
                this.indexDiagramContent.AppendFormat(WIKI_GALLERY_CONTENT, string.Format("{0}-{1}", fullTitleBuilder(Namespace, project.Name), this.currentDiagram.DisplayName), imagePath, this.currentDiagram.DisplayName + " <br> ", auxDescription);

                // The id is recorded only after an entry is made, so a call with an empty path
                // does not block a later call for the same id with a real path.
                this.processedDiagrams.Add(id);
            }
        }

        /// <summary>
        /// Adds the current diagram's page to the named wiki category; the tag is written at the
        /// point it falls in the page's markup.
        /// </summary>
        public void SetCategory(string categoryName)
        {
            this.currentDiagramContent.AppendFormat("[[Category:{0}]]\r\n\r\n", categoryName);
        }

        /// <summary>
        /// Sets the embedded SubProcess image (if any).
        /// </summary>
        /// <param name="embSubProcId">Id for the EmbeddedSubprocess</param>
        /// <param name="embSubProcName">Name for the EmbeddedSubprocess</param>
        /// <param name="imgSubProcFilePath">Path to image.</param>
        /// <param name="imgWidth">Image width.</param>
        public void SetEmbeddedSubProcessImage(
            string embSubProcId,
            string embSubProcName,
            string imgSubProcFilePath,
            int imgWidth)
        {
            if (!string.IsNullOrEmpty(imgSubProcFilePath))
            {
                // The file name joins project, diagram and subprocess names with the local file's
                // extension, for example 'Sales-Orders-Review.png', so subprocess images of
                // different diagrams get different keys in Images.
                string imageName = string.Format(
                                        "{0}-{1}-{2}{3}",
                                        XMLGenerator.RemoveAccents(project.Name),
                                        XMLGenerator.RemoveAccents(this.currentDiagram.DisplayName),
                                        XMLGenerator.RemoveAccents(embSubProcName),
                                        Path.GetExtension(imgSubProcFilePath));
                // Unlike SetDiagramImage, the width here is written uncapped.
                this.currentDiagramContent.AppendFormat("[[Image:{0}|{1}px]]\r\n\r\n", imageName, imgWidth);

                if (!this.images.ContainsKey(imageName))
                {
                    this.images.Add(imageName, imgSubProcFilePath);
                }
            }
        }

        /// <summary>
        /// Sets the process title (if any).
        /// </summary>
        /// <param name="text">The text</param>
        /// <param name="imgFilePath">File path of the image</param>
        public virtual void SetProcessTitle(string text, string imgFilePath)
        {
            // Level-three heading, one below the diagram's level-two title.
            this.currentDiagramContent.AppendFormat("==={0}===\r\n\r\n", text);

            if (!string.IsNullOrEmpty(imgFilePath))
            {
                // Only the file name of the local path is kept, so two images with the same file
                // name in different folders map to one wiki name and only the first path is
                // registered.
                string imageName = string.Format(
                    @"{0}-{1}", PRIRENOR_BPMN_PREFIX, Path.GetFileName(imgFilePath));
                this.currentDiagramContent.AppendFormat("[[File:{0}]]\r\n\r\n", imageName);

                if (!this.images.ContainsKey(imageName))
                {
                    this.images.Add(imageName, imgFilePath);
                }
            }
        }

        /// <summary>
        /// Sets the elements title (if any).
        /// </summary>
        /// <param name="text">The text</param>
        public virtual void SetElementsTitle(string text)
        {
            this.currentDiagramContent.AppendFormat("===={0}====\r\n\r\n", text);
        }

        /// <summary>
        /// Sets the element title (if any).
        /// </summary>
        /// <param name="text">The text</param>
        /// <param name="imgFilePath">File path of the image</param>
        /// <param name="idElement">Current element id, unused</param>
        public void SetElementTitle(string text, string imgFilePath, string idElement)
        {
            // Level-five heading, one below the level-four heading written by SetElementsTitle;
            // the image naming matches SetProcessTitle.
            this.currentDiagramContent.AppendFormat("====={0}=====\r\n\r\n", text);

            if (!string.IsNullOrEmpty(imgFilePath))
            {
                string imageName = string.Format(
                    @"{0}-{1}", PRIRENOR_BPMN_PREFIX, Path.GetFileName(imgFilePath));
                this.currentDiagramContent.AppendFormat("[[File:{0}]]\r\n\r\n", imageName);

                if (!this.images.ContainsKey(imageName))
                {
                    this.images.Add(imageName, imgFilePath);
                }
            }
        }

        /// <summary>
        /// Sets the documentation of an element.
        /// </summary>
        /// <param name="tfName">Text field name</param>
        /// <param name="tfDescription">Text field description</param>
        /// <param name="tfvContent">Text field value Content</param>
        /// <param name="indent">Indent this documentation element?</param>
        public void SetElementDocumentation(
            string tfName,
            string tfDescription,
            string tfvContent,
            bool indent)
        {
            // A leading colon indents a wiki paragraph, so indented fields put it on the name and
            // on every line of the value.
            if (!indent)
            {
                this.currentDiagramContent.AppendFormat("'''{0}'''\r\n\r\n", tfName);
            }
            else
            {
                // Identation is made with a : (colon) at the beginning of the line
                this.currentDiagramContent.AppendFormat(":'''{0}'''\r\n\r\n", tfName);
            }

            if (tfvContent != null)
            {
                // XHTML values are written unchanged; only plain text is broken into paragraphs.
                if (!XHTMLUtil.IsXHTML(tfvContent))
                {
                    // Turning CRLF into LF first lets one Split handle both line endings; every
                    // resulting line, empty ones included, becomes its own paragraph, so 'a',
                    // CRLF, 'b' yields the paragraphs 'a' and 'b'.
                    string textToSplit = tfvContent.Replace("\r\n", "\n");
                    string[] breakLines = textToSplit.Split('\n');

                    for (int i = 0; i < breakLines.Length; i++)
                    {
                        if (!indent)
                        {
                            this.currentDiagramContent.AppendFormat("{0}\r\n\r\n", breakLines[i]);
                        }
                        else
                        {
                            // Identation is made with a : (colon) at the beginning of the line
                            this.currentDiagramContent.AppendFormat(":{0}\r\n\r\n", breakLines[i]);
                        }
                    }
                }
                else
                {
                    this.currentDiagramContent.AppendFormat("{0}\r\n\r\n", tfvContent);
                }
            }
        }

        /// <summary>
        /// Sets the documentation of an element whose value is an image.
        /// </summary>
        /// <param name="tfName">Text field name</param>
        /// <param name="tfDescription">Text field description</param>
        /// <param name="tfvContent">Text field value Content (image path)</param>
        public void SetElementDocumentationWithImage(
            string tfName,
            string tfDescription,
            string tfvContent)
        {
            // The bold field name is written even when the value is empty and no image follows.
            this.currentDiagramContent.AppendFormat("'''{0}'''\r\n\r\n", tfName);

            // The accent-stripped path is used only to test for emptiness and to derive the file
            // name; the original path is what gets registered for upload.
            string imagePath = XMLGenerator.RemoveAccents(tfvContent);

            if (!String.IsNullOrEmpty(imagePath))
            {
                // Example: project 'Sales', diagram 'Orders' and value 'C:\pics\map.png' give the
                // wiki name 'Sales-Orders-map.png'.
                string imageName = string.Format(
                    @"{0}-{1}-{2}",
                    XMLGenerator.RemoveAccents(project.Name),
                    XMLGenerator.RemoveAccents(this.currentDiagram.DisplayName),
                    Path.GetFileName(imagePath));
                this.currentDiagramContent.AppendFormat("[[File:{0}]]\r\n\r\n", imageName);

                if (!this.images.ContainsKey(imageName))
                {
                    this.images.Add(imageName, tfvContent);
                }
            }
        }

        /// <summary>
        /// Sets a Text paragraph with its associated title.
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="text">Text</param>
        public void SetDescription(string title, string text)
        {
            this.currentDiagramContent.AppendFormat("'''{0}'''\r\n\r\n", title);

            if (!string.IsNullOrEmpty(text))
            {
                // Plain text gets HTML breaks in place of CRLF so the whole description stays one
                // wiki paragraph; XHTML text is written as it is.
                if (!XHTMLUtil.IsXHTML(text) && text.Contains("\r\n"))
                {
                    text = text.Replace("\r\n", " <br> ");
                }

                this.currentDiagramContent.AppendFormat("{0}\r\n\r\n", text);
            }
        }

        /// <summary>
        /// Sets Text with bold font styles applied.
        /// </summary>
        /// <param name="text">Title</param>
        public void SetTitle(string text)
        {
            this.currentDiagramContent.AppendFormat("'''{0}'''\r\n\r\n", text);
        }

        /// <summary>
        /// Sets a Table.
        /// </summary>
        /// <param name="title">Table title</param>
        /// <param name="tableColumns">Table columns</param>
        /// <param name="values">Table rows</param>
        public void SetTable(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values)
        {
            // The title is a level-five heading and is written even when there are no columns, in
            // which case nothing else follows it.
            this.currentDiagramContent.AppendFormat("====={0}=====\r\n\r\n", title);
            if (tableColumns != null && tableColumns.Count > 0)
            {
                int columnCount = 0;
                int rowCount = 0;
                columnCount = tableColumns.Count;

                if (values != null)
                {
                    // The extra one counts the header row, so rowCount is positive whenever values
                    // is not null, even for an empty list, and then the row block and the closing
                    // markup are written.
                    rowCount = values.Count + 1;
                }

                // Opens a wiki table; the doubled brace is an escaped literal for AppendFormat, so
                // the output begins with '{|'.
                this.currentDiagramContent.AppendFormat("{{| cellspacing=\"1\" cellpadding=\"1\" border=\"1\" width=\"803\"\r\n");
                this.currentDiagramContent.AppendFormat("|-\r\n");
                // Sets the header element.
                for (int j = 0; j < columnCount; j++)
                {
                    // Set values header elements.
                    string headerColumn = tableColumns[j].Name;
                    this.currentDiagramContent.AppendFormat("| '''{0}''' \r\n", headerColumn);
                }

                // Set row information
                if (rowCount > 0)
                {
                    // Each row starts with '|-' and emits one cell per column in column order, so
                    // every row has as many cells as the header.
                    foreach (TableRowValues row in values)
                    {
                        this.currentDiagramContent.AppendFormat("|-\r\n");
                        foreach (ExtendedAttribute<ElementType> rowvalue in tableColumns)
                        {
                            // Values are looked up by column id; a missing value or empty content
                            // gives an empty cell, which keeps the columns aligned.
                            ExtendedAttributeValue attr = row[rowvalue.Id];

                            if (attr == null || String.IsNullOrEmpty(attr.Content))
                            {
                                this.currentDiagramContent.AppendFormat("| {0}\r\n", string.Empty);
                                continue;
                            }
                            // The column type, found again through the value's attribute id,
                            // decides whether the cell holds an image, a link or plain text.
                            ExtendedAttributeType attrType = tableColumns[attr.ExtendedAttributeId].AttributeType;
                            string attrContent = attr.Content;

                            if (attrType == ExtendedAttributeType.File
                                || attrType == ExtendedAttributeType.Link
                                || attrType == ExtendedAttributeType.ImagePath
                                || attrType == ExtendedAttributeType.Image)
                            {
                                if (attr is AttachmentAttributeValue)
                                {
                                    attrContent = (attr as AttachmentAttributeValue).DisplayName;
                                }
                                this.currentDiagramContent.AppendFormat("| ");
                                // Image paths are embedded as images, while file, link and image
                                // values go through SetHyperlink, which also registers files for
                                // upload.
                                if (attrType == ExtendedAttributeType.ImagePath)
                                {
                                    this.SetImageArtifactImage(attr.Content);
                                }
                                else
                                {
                                    this.SetHyperlink(string.Empty, attr.Content, attrType);
                                }
                            }
                            else
                            {
                                this.currentDiagramContent.AppendFormat("| {0}\r\n", attrContent);
                            }
                        }
                    }
                    // Closes the table; the doubled brace again yields a single brace, so the
                    // output is '|}<br>'.
                    this.currentDiagramContent.AppendFormat("|}}<br>\r\n");
                }
            }
        }

        /// <summary>
        /// Sets a Table as a numbered list.
        /// </summary>
        /// <param name="title">Table title</param>
        /// <param name="tableColumns">Table columns</param>
        /// <param name="values">Table rows</param>
        public void SetTableLikeList(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values)
        {
            this.currentDiagramContent.AppendFormat("====={0}=====\r\n\r\n", title);
            // Each row becomes one '#' numbered list item whose fields are written inline as bold
            // name and value separated by <br>; values whose attribute id has no matching column
            // are skipped.
            foreach (TableRowValues row in values)
            {
                int colnum = 0;
                // Starting the item on a new line puts the '#' at the start of a line, where wiki
                // list syntax needs it.
                this.currentDiagramContent.AppendFormat("\r\n#");
                foreach (ExtendedAttributeValue col in row)
                {
                    if (tableColumns[col.ExtendedAttributeId] != null)
                    {
                        ExtendedAttributeType attrType = tableColumns[col.ExtendedAttributeId].AttributeType;
                        string attrName = tableColumns[col.ExtendedAttributeId].Name;
                        this.currentDiagramContent.AppendFormat("'''{0}:'''", attrName);
                        if (attrType == ExtendedAttributeType.Link
                        || attrType == ExtendedAttributeType.File
                        || attrType == ExtendedAttributeType.Image
                        || attrType == ExtendedAttributeType.ImagePath)
                        {
                            this.SetHyperlink(string.Empty, col.Content, attrType);
                            // SetHyperlink ends its markup with a blank line, which would end the
                            // list item; replacing that line ending within the last eight
                            // characters by '<br>' keeps the next fields in the same item.
                            this.currentDiagramContent.Replace("\r\n\r\n", "<br>", this.currentDiagramContent.Length - 8, 8);
                        }
                        else
                        {
                            // Plain values are followed by <br> so each field shows on its own
                            // line within the item.
                            this.currentDiagramContent.AppendFormat("{0}<br>", col.Content);
                        }
                    }
                    colnum++;
                }
            }

            // A final line break ends the last list item.
            this.currentDiagramContent.AppendFormat("\r\n");
        }

        /// <summary>
        /// Sets the performers.
        /// </summary>
        /// <param name="title">Title (label Performer)</param>
        /// <param name="text">Text (All participants names)</param>
        public virtual void SetPerformers(string title, string text)
        {
            this.currentDiagramContent.AppendFormat("'''{0}'''\r\n\r\n", title);
            // Links to the performers page titled 'project name-PerformersText' without namespace,
            // the same title Publish uses when it saves participantsContent; the participant names
            // are the link text.
            this.currentDiagramContent.AppendFormat(
                "[[{0}-{1}|{2}]]\r\n\r\n", 
                project.Name, 
                Messages.PerformersText, 
                text);
        }

        /// <summary>
        /// Enables the exportation of diagram participants.
        /// </summary>
        public void OpenParticipants()
        {
            // This stores the last diagram's page. Without this call the final diagram's content
            // is never added to Content. Content for a display name that is already stored is
            // appended to that page.
            this.StoreCurrentDiagramPage();
            // The new buffer means a later store of the same diagram, for example from a following
            // OpenDiagram, appends only what was written after this point rather than the whole
            // page again.
            this.currentDiagramContent = new StringBuilder();
        }

        /// <summary>
        /// Stores the current diagram's content under its page key; content for a page already
        /// stored (a diagram of the same display name) is appended to it.
        /// </summary>
        private void StoreCurrentDiagramPage()
        {
            // The key uses the unformatted display name, matching the gallery link and the title
            // Publish builds; two diagrams with the same display name share one key.
            string pageKey = string.Format("{0}-{1}", project.Name, this.currentDiagram.DisplayName);
            string existingContent;
            // TryGetValue leaves existingContent null for a new key, and joining null with a
            // string yields just the new content, so a first store and an append share one line.
            this.diagramsContent.TryGetValue(pageKey, out existingContent);
            this.diagramsContent[pageKey] = existingContent + this.currentDiagramContent.ToString();
        }

        /// <summary>
        /// Sets the participant title (if any).
        /// </summary>
        /// <param name="text">Text</param>
        public void SetParticipantsTitle(string text)
        {
            // The participants page gets its own level-two title of project name and application
            // title, then the level-three title passed in.
            this.participantsContent.AppendFormat("=={0} - {1}==\r\n\r\n", project.Name, UI.Messages.ApplicationTitle);
            this.participantsContent.AppendFormat("==={0}===\r\n\r\n", text);
        }

        /// <summary>
        /// Sets the Participant documentation at WIKI page
        /// </summary>
        /// <param name="name">Participant name</param>
        /// <param name="type">Participant type</param>
        /// <param name="text">Documentation text</param>
        public void SetParticipantDoocumentation(string name, string type, string text)
        {
            // Each participant is a bold 'name (type)' line followed by its documentation, one
            // paragraph per line, split the same way SetElementDocumentation splits plain text.
            this.participantsContent.AppendFormat("'''{0} ({1})'''\r\n\r\n", name, type);

            if (text != null)
            {
                string textToSplit = text.Replace("\r\n", "\n");
                
                string[] breakLines = textToSplit.Split('\n');

                for (int i = 0; i < breakLines.Length; i++)
                {
                    this.participantsContent.AppendFormat("{0}\r\n\r\n", breakLines[i]);
                }
            }
        }

        /// <summary>
        /// Inserts a Line Break.
        /// </summary>
        public void InsertLineBreak()
        {
            // Two line breaks make an empty line, which ends the current wiki paragraph.
            this.currentDiagramContent.Append("\r\n\r\n");
        }

        /// <summary>
        /// Inserts a Page Break.
        /// </summary>
        public void InsertPageBreak()
        {
        }

        /// <summary>
        /// This method is used to close all the open handlers and to save the diagrams
        /// content.
        /// </summary>
        public void CloseDiagrams()
        {
        }

        /// <summary>
        /// Sets a HyperLink
        /// </summary>
        /// <param name="title">Title for hyperlink</param>
        /// <param name="text">Text for hyperlink</param>
        /// <param name="type">Extended attribute type</param>
        public void SetHyperlink(string title, string text, ExtendedAttributeType type)
        {
            // Any text containing 'http' anywhere is treated as an external URL, whatever the
            // attribute type.
            if (text.Contains("http"))
            {
                if (!string.IsNullOrEmpty(title))
                {
                    this.currentDiagramContent.AppendFormat("'''{0}'''\r\n\r\n", title);
                }

                // External link markup with the URL as both target and visible text.
                this.currentDiagramContent.AppendFormat("[{0} {1}]\r\n\r\n", text, text);
            }
            else if (type == ExtendedAttributeType.File || type == ExtendedAttributeType.ImagePath)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    if (!string.IsNullOrEmpty(title))
                    {
                        this.currentDiagramContent.AppendFormat("'''{0}'''\r\n\r\n", title);
                    }

                    // The wiki name joins project, diagram and accent-stripped file name, so
                    // 'C:\docs\plan.pdf' on diagram 'Orders' of project 'Sales' becomes
                    // 'Sales-Orders-plan.pdf', the same scheme SetImageArtifactImage and
                    // SetElementDocumentationWithImage use.
                    string filePath = string.Format(
                                                    @"{0}-{1}-{2}",
                                                    XMLGenerator.RemoveAccents(project.Name),
                                                    XMLGenerator.RemoveAccents(this.currentDiagram.DisplayName),
                                                    Path.GetFileName(XMLGenerator.RemoveAccents(text)));

                    // The media: prefix links straight to the uploaded file rather than to its
                    // description page.
                    this.currentDiagramContent.AppendFormat("[[media:{0}]]", 
                                                            filePath);

                    this.currentDiagramContent.AppendFormat("\r\n\r\n");

                    if (!this.images.ContainsKey(filePath))
                    {
                        // The original local path, not the accent-stripped one, is kept for
                        // upload.
                        this.images.Add(filePath, text);
                    }
                }
            }
            else 
            {
                // Other types, such as Link values without 'http', are written as plain text.
                if (!string.IsNullOrEmpty(title))
                {
                    this.currentDiagramContent.AppendFormat("'''{0}'''\r\n\r\n", title);
                }
                this.currentDiagramContent.AppendFormat("{0}\r\n\r\n", text);
            }            
        }

        /// <summary>
        /// Prefixes 'Namespace:' only when a namespace is given, so ('PM', 'Sales') yields
        /// 'PM:Sales' and (null or empty, 'Sales') yields 'Sales'.
        /// </summary>
        private string fullTitleBuilder(string Namespace, string sourceTitle)
        {
            StringBuilder fullTitle = new StringBuilder();
            if (Namespace != null && Namespace.Length > 0)
            {
                fullTitle.Append(Namespace);
                fullTitle.Append(":");
            }
            fullTitle.Append(sourceTitle);

            return fullTitle.ToString();
        }

        /// <summary>
        /// Saves every gathered page and uploads every image through one site connection, then
        /// opens the index page; Close must run before this so the index tokens are already
        /// replaced.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public virtual void Publish(string server, string user, string password, string Namespace)
        {
            try
            {
                // The site gets a working folder under the temporary wiki export path, one per
                // project id.
                Site site = new Site(server, user, password, this.tempExportPath + Path.DirectorySeparatorChar + project.Id.ToString());

                if (Content != null)
                {
                    if (this.progressTracker != null)
                    {
                        this.progressTracker.ProgressText = Messages.PublishingFiles;
                        this.progressTracker.Value = 0;
                        // One step per diagram page and per image, plus two for the index and
                        // participants pages.
                        this.progressTracker.Maximun = Content.Count + Images.Count + 2;
                    }

                    // Each page is loaded before its text is replaced and saved; an error on one
                    // page is swallowed so the others are still published, and the tracker
                    // advances either way.
                    foreach (KeyValuePair<string, string> content in Content)
                    {
                        try
                        {
                            Page page = new Page(site, fullTitleBuilder(Namespace, content.Key));
                            page.Load();
                            page.text = content.Value;
                            page.Save();
                        }
                        catch { }
                        this.UpdateTracker();
                    }

                    try
                    {
                        // The index title is the namespace plus the project name, the same title
                        // used in the URL opened at the end.
                        Page index = new Page(site, string.Format("{0}", fullTitleBuilder(Namespace, project.Name)));
                        index.Load();
                        index.text = this.indexContent.ToString();
                        index.Save();
                        this.UpdateTracker();
                    }
                    catch { }

                    try
                    {
                        // The performers page is saved only if participant content was written,
                        // and without the namespace prefix; its tracker step is counted even when
                        // it is skipped.
                        if (participantsContent.Length > 0)
                        {
                            Page participant = new Page(site, string.Format("{0}-{1}", project.Name, Messages.PerformersText));
                            participant.Load();
                            participant.text = participantsContent.ToString();
                            participant.Save();
                        }
                        this.UpdateTracker();
                    }
                    catch { }

                    foreach (KeyValuePair<string, string> image in this.Images)
                    {
                        try
                        {
                            // Keys are stripped of accents again before they become the file page
                            // name and the upload name.
                            string imageName = XMLGenerator.RemoveAccents(image.Key);
                            Page imgpage = new Page(site, imageName);

                            // Uploads the local file at image.Value under the wiki name, with the
                            // remaining arguments left as empty strings.
                            imgpage.UploadImage(image.Value, imageName, string.Empty, string.Empty, string.Empty);
                        }
                        catch { }
                        this.UpdateTracker();
                    }
                }

                // A trailing slash is ensured so 'index.php' is appended as a path segment of the
                // server URL.
                string url = server;
                if (!url.EndsWith("/"))
                {
                    url += "/";
                }

                // Only the project name is URL-encoded; the namespace and colon are added
                // afterwards unencoded.
                OS.OpenUrl(string.Format("{0}index.php?title={1}", url, fullTitleBuilder(Namespace, HttpUtility.UrlEncode(project.Name))));
            }
            catch (Exception ex)
            {
                // Any failure outside the per-page handlers, such as creating the site, is
                // rethrown as an ApplicationException that carries only the original message.
                throw new ApplicationException(ex.Message);
            }
        }

        /// <summary>
        /// Sets the image part.
        /// </summary>
        /// <param name="path">Path image.</param>
        public void SetImageArtifactImage(string path)
        {
            string imageName = string.Format(
                    @"{0}-{1}-{2}",
                    XMLGenerator.RemoveAccents(project.Name),
                    XMLGenerator.RemoveAccents(this.currentDiagram.DisplayName),
                    Path.GetFileName(XMLGenerator.RemoveAccents(path)));

            this.currentDiagramContent.AppendFormat("[[File:{0}]]\r\n\r\n", imageName);

            if (!this.images.ContainsKey(imageName))
            {
                this.images.Add(imageName, path);
            }
        }

        /// <summary>
        /// Sets the diagram documentation.
        /// </summary>
        /// <param name="model">Diagram model</param>
        /// <param name="diagram">Current diagram</param>
        /// <param name="htImages">Map of diagrams and images</param>
        /// <param name="tempImagesPath">Images temporal diagram</param>
        public void SetDiagramDocumentation(DiagramModel model, Collaboration diagram, Hashtable htImages, string tempImagesPath, 
                                                            string @namespace, RectangleF diagramBounds)
        {
            // The title and version and author box come first, then the image and logo, the
            // description and the extended attribute documentation, in that order.
            this.SetDiagramTitle(diagram.DisplayName);
            this.SetDiagramVersionAndAuthor(Messages.VersionLabel, diagram.Version, Messages.AuthorLabel, diagram.Author);

            if (htImages != null)
            {
                # region image convertion
                // The images table is keyed by the diagram id as a string; a missing or non-Bitmap
                // entry skips both the image and the logo.
                Bitmap img = htImages[diagram.Id.ToString()] as Bitmap;
                if (img != null)
                {
                    string ext = ".png";
                    ImageFormat imgFormat = ImageFormat.Png;

                    // The temporary PNG is named from the current tick count inside the given
                    // images folder.
                    string tmpImgPath = Path.Combine(tempImagesPath, DateTime.Now.Ticks + ext);
                    PersistenceUtil.PersistBitmap(img, tmpImgPath, imgFormat);

                    // SetDiagramImage receives the bitmap's pixel width and caps it at 800 in the
                    // markup.
                    this.SetDiagramImage(diagram.Id.ToString(), tmpImgPath, img.Width, @namespace);
                    
                    #region Logo

                    // The logo area is at least 500 wide and, with 50 added to the height, at
                    // least 200 high: bounds of 300 by 100 give 500 by 200, bounds of 900 by 400
                    // give 900 by 450.
                    float _width = (diagramBounds.Width > 500f) ? diagramBounds.Width : 500f;
                    float _height = ((diagramBounds.Height + 50f) > 200f) ? (diagramBounds.Height + 50f) : 200f;

                    Bitmap logo = UI.Controls.Images.PoweredByPrireNorProcessModeler;
                    float logoWidth = logo.Width;
                    float logoHeight = logo.Height;

                    // With a 500 by 200 area and a 100 by 40 logo the corners are (380, 150) and
                    // (480, 190), inside the area; for a height of 450 the logo spans 440 to 480,
                    // below the diagram.
                    this.SetPrireNorLogoGraphicalProperties((_width - logoWidth - 20f),
                                                    (_height == 200f) ? _height - logoHeight - 10f : _height - 10f,
                                                    _width - 20f, (_height == 200f) ? _height - 10f : _height + logoHeight - 10f,
                                                    UI.Links.PrireNorUrl);

                    #endregion
                }
                #endregion
            }

            // The description block is written only when the diagram has documentation text.
            if (!string.IsNullOrEmpty(diagram.Documentation))
            {
                this.OpenDescription();
                this.SetDescription(Messages.DescriptionText, diagram.Documentation);
                this.CloseDescription();
            }

            // Export Documentation for ExtendedAttributes
            DocumentationUtil.ProcessDocumentation(this, diagram, model, false);
        }

        /// <summary>
        /// Replaces each CRLF pair with a space and returns null or empty input as it came.
        /// </summary>
        private string EscapeNameForFile(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Replace("\r\n", " ");
            }
            return text;
        }

        /// <summary>
        /// Advances the tracker by one step when one is set; Publish calls this once per page and
        /// per image.
        /// </summary>
        protected void UpdateTracker()
        {
            if (this.progressTracker != null)
            {
                this.progressTracker.Value++;
            }
        }
        #endregion

        #region IDocumentationGenerator Members
        /// <summary>
        /// These members only satisfy IDocumentationGenerator: the properties return null and
        /// ignore assignments, and the methods do nothing, as wiki output here has no front page,
        /// table of contents, headers or structural open and close steps.
        /// </summary>
        public string ExportPath { get { return null; } set { } }
        public string DocLibrary { get { return null; } set { } }
        public DocumentationLogoManager DocLogoManager { get { return null; } set { } }

        public void BuildFrontPage(string productName) { }
        public void CreateTOC(string tableOfContentsLabel) { }        
        public void SetPageHeader(string headerText) { }
        public void SetPageFooter(string pageNumberLabel, string pageNumberLabelOf, string footerText) { }
        public void ForceClose() { }
        public void SetProjectTitle(string text) { }
        public void OpenDiagrams() { }
        public void OpenProcess(string diagId, string processId, bool isEmbeddedSubProcess, string diagramName) { }
        public void CloseProcess() { }
        public void OpenElements() { }
        public void CloseElements() { }
        public void OpenProcesses() { }
        public void CloseProcesses() { }
        public void OpenElement(string diagId, string subprocId) { }
        public void CloseElement() { }
        public void CloseParticipants() { }
        public void OpenParticipant() { }
        public void CloseParticipant() { }
        public void OpenDocumentationElements() { }
        public void CloseDocumentationElements() { }
        public void OpenDocumentationElement() { }
        public void CloseDocumentationElement() { }
        public void OpenDescription() { }
        public void CloseDescription() { }
        public void OpenPerformers() { }
        public void ClosePerformers() { }
        public void OpenTitle() { }
        public void CloseTitle() { }
        public void OpenIndentText() { }
        public void CloseIndentText() { }
        public void OpenEmbeddedSubprocesses() { }
        public void CloseEmbeddedSubprocesses() { }
        public void UpdateTOC() { }
        public void SetTextWithTab(string text, int bold, int numberTabs) { }
        public void SetGraphicalProperties(double x1, double y1, double x2, double y2, string name, string type, string elementId) { }
        public void SetGraphicalProperties(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, string name, string type, string elementId) { }
        public void SetGraphicalProperties(double x1, double y1, double r, string name, string type, string elementId) { }
        /// <summary>
        /// Writes an internal wiki link to another page: with namespace 'PM', project 'Sales' and
        /// destLink 'Orders', inserting at position 0 in reverse order builds
        /// '[[PM:Sales-Orders]]'.
        /// </summary>
        public void SetGraphicalProperties(double x1, double y1, double x2, double y2, string name, string type, string elementId, string destLink, string Namespace)
        {
            StringBuilder destination = new StringBuilder(destLink);
            destination.Insert(0, "-");
            destination.Insert(0, project.Name);
            if (Namespace != null && Namespace.Length > 0)
            {
                destination.Insert(0, Namespace + ":");
            }
            this.currentDiagramContent.AppendFormat("[[{0}]]\r\n\r\n", destination.ToString());
        }

        /// <summary>
        /// Empty and virtual; SetDiagramDocumentation computes the logo rectangle and passes it
        /// here, so a subclass can place the logo.
        /// </summary>
        public virtual void SetPrireNorLogoGraphicalProperties(double x1, double y1, double x2, double y2, string link) { }
        #endregion
    }
}
