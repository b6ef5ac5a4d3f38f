/*
 * Turns the documentation that the base generator collects as XML in xmlContent into a set of
 * static HTML pages with shared scripts and styles. BuildFrontPage must run first: it appends a
 * backslash to ExportPath and fills the mosaic and cover-flow front-page templates. OpenDiagram
 * and SetEmbeddedSubProcessImage save each diagram or subprocess image as a PNG and record its
 * preview size, while the overridden Set* methods write tables, lists and image references into
 * xmlContent. Close then parses that XML and registers every diagram and embedded subprocess in
 * the shared tabs list. It writes one page per diagram or subprocess plus performers.htm, fills
 * default.htm and default_cf.htm, and writes the support files. Every page is built by replacing
 * placeholder tokens in embedded templates, and Publish only opens the mosaic page that Close
 * wrote.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Xml;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Properties;
using PrireNor.PM.Resources.HTML;
using PrireNor.PM.Resources.Documentation.Generation;

namespace PrireNor.PM.BusinessLogic.Documentation
{
    /// <summary>
    /// Summary description for HTMLGenerator.
    /// </summary>
    public class HTMLGenerator : XMLGenerator
    {
        #region Constants

        #region Main Tokens

        /// <summary>
        /// Placeholder tokens that StringBuilder.Replace swaps out of the embedded templates; this
        /// one becomes the XML-escaped model name on the front pages, every diagram page and the
        /// performers page.
        /// </summary>
        public const string HTML_TITLE_TOKEN = "|#bpm_model_title#|";

        /// <summary>
        /// Replaced with an empty string on every diagram page, and on the performers page only
        /// when a Participants node exists.
        /// </summary>
        public const string HTML_DIAGRAM_PRIRENOR_TITLE_TOKEN = "|#PrireNor_Process_Modeler#|";
        /// <summary>
        /// Marks where Close inserts the mosaic entries that AddToMosaicAndCoverFlow accumulated
        /// for all opened diagrams.
        /// </summary>
        public const string HTML_MOSAIC_CONTENT_TOKEN = "<!--|#bpm_mosaic_content#|-->";
        /// <summary>
        /// Marks where Close inserts the cover-flow entries accumulated in coverFlowDiagramHtml, in
        /// the same order as the mosaic entries.
        /// </summary>
        public const string HTML_COVER_FLOW_CONTENT_TOKEN = "<!--|#bpm_cover_flow_content#|-->";
        /// <summary>
        /// Filled on diagram pages with the escaped diagram title and on process pages with the
        /// text of the node's second child; HTML_DIAGRAM_CURR_TAB_CONTENT also carries this token,
        /// and GenerateTabs fills that copy with the current tab's title.
        /// </summary>
        public const string HTML_DIAGRAM_TITLE_TOKEN = "|#bpm_diagram_title#|";
        /// <summary>
        /// Receives a heading link to the diagram's own anchor on diagram pages, or the escaped
        /// parent diagram name on a subprocess page whose node has a diagName attribute; otherwise
        /// it stays an HTML comment.
        /// </summary>
        public const string HTML_DIAGRAM_TITLE_IN_DOC_TOKEN = "<!--|#bpm_diagram_doc#|-->";
        /// <summary>
        /// Filled only on subprocess pages that have diagName, with a link back to the page of that
        /// diagram; elsewhere it stays an HTML comment and shows nothing.
        /// </summary>
        public const string HTML_DIAGRAM_BACK_TO_PARENT_TOKEN = "<!--|#bpm_back_to_parent#|-->";
        /// <summary>
        /// Always replaced with "ui-darkness", the same folder name PublishCSS creates under css
        /// for the theme stylesheet and its images.
        /// </summary>
        public const string HTML_JQUERYUITHEME_TOKEN = "|#bpm_jqueryui_theme#|";
        public const string HTML_DIAGRAM_FOOTER_LOGO_TOKEN = "<!--|#bpm_prirenor_footer_logo#|-->";
        /// <summary>
        /// Width and height tokens receive the preview size stored in diagramImagePZSizes for the
        /// page's id, or "0" for both when no size was recorded.
        /// </summary>
        public const string HTML_DIAGRAM_W_TOKEN = "|#bpm_diag_w#|";
        /// <summary>
        /// Paired with the width token; both come from one "width|height" entry, so they always
        /// describe the same image.
        /// </summary>
        public const string HTML_DIAGRAM_H_TOKEN = "|#bpm_diag_h#|";
        /// <summary>
        /// Receives the pipe-separated, de-duplicated list of diagram, pool and element names built
        /// by GenerateSuggestions, without a trailing pipe.
        /// </summary>
        public const string HTML_DIAGRAM_ELEMENTS_NAMES_TOKEN = "|#bpm_diagram_element_names#|";
        /// <summary>
        /// Receives EscapeNameForFile of the page's base name: the diagram title for diagram pages,
        /// the process id for subprocess pages.
        /// </summary>
        public const string HTML_DIAGRAM_ESCAPED_TOKEN = "|#bpm_diagram_escaped_title#|";
        /// <summary>
        /// Receives the tab list items GenerateTabs builds from every registered diagram and
        /// subprocess.
        /// </summary>
        public const string HTML_DIAGRAM_TABS_TOKEN = "<!--|#bpm_diagram_tabs#|-->";
        /// <summary>
        /// Receives the area elements from GenerateImageMap for the page's pools, elements and,
        /// with the default logo type, the logo.
        /// </summary>
        public const string HTML_DIAGRAM_IMAGEMAP_TOKEN = "<!--|#bpm_diagram_imagemap#|-->";
        /// <summary>
        /// Receives the per-element documentation blocks from GenerateDocumentation.
        /// </summary>
        public const string HTML_DIAGRAM_ELEMENT_DOCUMENTATION_TOKEN = "<!--|#bpm_diagram_elements_documentation#|-->";
        /// <summary>
        /// Receives the zero-based position of the current page's tab among all tabs, as computed
        /// by GenerateTabs.
        /// </summary>
        public const string HTML_DIAGRAM_CURR_TAB_INDEX_TOKEN = "|#bpm_curr_tab_index#|";
        /// <summary>
        /// Begins with // so that, when GenerateSuggestions finds no names and leaves it in place,
        /// it reads as a line comment in the page script; otherwise it becomes a run of
        /// ht.add(name, id) lines.
        /// </summary>
        public const string HTML_DIAGRAM_ELEMENT_ADD_KEYS = "//|#bpm_diagram_element_add_keys#|";

        //Performers
        public const string HTML_DIAGRAM_PERFORMERS_TITLE_TOKEN = "|#bpm_model_performers#|";
        /// <summary>
        /// Receives the anchor, heading and paragraph built for each Participant node in
        /// GeneratePerformersPage.
        /// </summary>
        public const string HTML_DIAGRAM_PERFORMERS_CONTENT_TOKEN = "<!--|#bpm_performers_content#|-->";
        /// <summary>
        /// Replaced on every generated page by the home list item from CreateLocalizedHomeString,
        /// which points at default.htm.
        /// </summary>
        public const string HTML_DIAGRAM_PERFORMERS_HOME_TOKEN = "<!--|#bpm_res_home#|-->";

        #endregion

        #region Constants For Building Text
        /// <summary>
        /// Text pieces used when normalising names; ENTER is the CRLF pair, and GenerateSuggestions
        /// replaces it before CARRIAGE and NEWLINE so "a\r\nb" becomes "a b" rather than "a  b".
        /// </summary>
        public const string SPACE = " ";
        public const string ENTER = "\r\n";
        public const string CARRIAGE = "\r";
        public const string NEWLINE = "\n";
        #endregion Constants For Building Text

        #region HTML Messages Text

        //Tabs
        public const string HTML_DIAGRAM_CURR_TAB_CONTENT = @"<li><a href=""#tabs-0"" title=""tabs-0"">|#bpm_diagram_title#|</a></li>" + ENTER;
        /// <summary>
        /// Template for a tab that is not the current page: {0} is the escaped page base name, {1}
        /// a running number counting only the non-current tabs, {2} the escaped title.
        /// </summary>
        public const string HTML_DIAGRAM_TABS_CONTENT = @"<li><a href=""{0}.htm"" title=""tabs-{1}"">{2}</a></li>" + ENTER;

        //Imagemap
        public const string HTML_DIAGRAM_IMAGEMAP_CONTENT = @"<area shape=""{0}"" class=""diagelem"" coords=""{1}"" title=""{3}"" href=""{2}"" />" + ENTER;
        /// <summary>
        /// Logo area that opens its link in a new window, with {0} shape, {1} coords and {2} link;
        /// GenerateImageMap adds it only for the default logo type. In the element area template
        /// above, {3} (the title) comes before {2} (the href) in the text.
        /// </summary>
        public const string HTML_DIAGRAM_BIZAGILOGO_IMAGEMAP_CONTENT = @"<area shape=""{0}"" coords=""{1}"" href=""{2}"" title=""Visit Prirenor.com"" target=""_blank"" />" + ENTER;

        //Element documentation
        public const string HTML_DIAGRAM_ELEMENT_DOCUMENTATION_CONTENT = "<div id=\"{0}_doc\" class=\"docelem\" title=\"{2}\">\r\n" +
                                                            "<a name=\"{0}\" id=\"{0}\"></a>\r\n{1}\r\n<!-- |#bpm_diagram_doc_box#| -->\r\n" +
                                                            "<!-- |#bpm_diagram_element_desc#| -->\r\n" +
                                                            "<!-- |#bpm_diagram_element_doc#| -->\r\n" +
                                                            "</div>\r\n";

        //End Navigation
        public const string HTML_DIAGRAM_FOOTER_LOGO = @"<div id=""footer""><div class=""modelerLogo""></div></div>";
        #endregion HTML Messages Text

        #endregion Constants

        /// <summary>
        /// Path of the published mosaic page
        /// </summary>
        private string mosaicHtmlPath;

        /// <summary>
        /// Path of the published cover flow page
        /// </summary>
        private string coverFlowHtmlPath;

        /// <summary>
        /// Hold the html content to mosaic
        /// </summary> 
        StringBuilder mosaicHtml = new StringBuilder();

        /// <summary>
        /// Hold the html content of each diagram to mosaic
        /// </summary> 
        StringBuilder mosaicDiagramHtml = new StringBuilder();

        /// <summary>
        /// Hold the html content to cover flow
        /// </summary> 
        StringBuilder coverFlowHtml = new StringBuilder();

        /// <summary>
        /// Hold the html content of each diagram to cover flow
        /// </summary> 
        StringBuilder coverFlowDiagramHtml = new StringBuilder();

        /// <summary>
        /// Image preview sizes in pixels
        /// </summary>
        Dictionary<string, string> diagramImagePZSizes = new Dictionary<string, string>();

        /// <summary>
        /// Tabs for page to add the diagram
        /// </summary>
        List<string> tabs = new List<string>();

        /// <summary>
        /// Index file name
        /// </summary>
        protected string indexFileName = string.Empty;

        #region Private Methods

        /// <summary>
        /// Remove link to 'PrireNor.com` in HTML file
        /// </summary>
        /// <param name="htmlCode"></param>
        private void DeletePrireNorLink(StringBuilder htmlCode)
        {
            // Finds the exact fixed link block the templates contain and removes that first
            // occurrence, limiting Replace to its index and length; callers use it instead of
            // filling the visit-link text when there is no logo manager or the logo type is not
            // Default.
            string htmlCodeStr = htmlCode.ToString();
            string strTagBegining = "<div class=\"PrireNor\"><ul><li><a href=\"http://www.prirenor.com\" target=\"_blank\"><!--|#bpm_res_visitbizagicom#|--></a></li></ul></div>";
            int index = htmlCodeStr.IndexOf(strTagBegining);
            if (index > -1)
            {
                htmlCode.Replace(strTagBegining, string.Empty, index, strTagBegining.Length);
            }
        }

        /// <summary>
        /// Add to mosaic and cover flow
        /// </summary> 
        /// <param name="diagram"></param>
        private void AddToMosaicAndCoverFlow(Collaboration diagram)
        {
            // Runs once per opened diagram; a PNG is saved and a preview size recorded only when
            // htImages holds an Image under the diagram id, otherwise the diagram page later gets
            // 0 for width and height.
            int imgWidth = 0;
            int imgHeight = 0;

            //Original Size
            int sizeWidth = 0;
            int sizeHeight = 0;
            // The escaped display name names the saved PNG and is passed as {0} to both front-page
            // templates, next to the PNG file name as {1}.
            string title = XMLGenerator.EscapeNameForFile(diagram.DisplayName);
            string fileName = string.Format("{0}.png", title);

            Image img = htImages[diagram.Id.ToString()] as Image;
            if (img != null)
            {
                // ExportPath already ends with the backslash BuildFrontPage appended, so this
                // becomes ExportPath\diagrams and then ExportPath\diagrams\Title.png.
                string filePath = string.Format("{0}diagrams", ExportPath);
                CreateDirIfNotExist(filePath);
                filePath = string.Format("{0}\\{1}", filePath, fileName);
                SaveImage(img, filePath, ImageFormat.Png);
                imgWidth = img.Width;
                imgHeight = img.Height;

                // A zero-sized image is saved but records no preview size.
                if (imgWidth > 0 && imgHeight > 0)
                {
                    float descale = 1.0f;

                    // Previews are capped at 800 pixels wide and keep the aspect ratio, with
                    // truncating casts: 1600×900 gives descale 0.5 and 800×450, 1000×333 gives 0.8
                    // and 800×266, and 640×480 is kept as it is.
                    if (imgWidth > 800)
                    {
                        descale = (800.0f / (float)imgWidth);
                        sizeWidth = (int)(imgWidth * descale);
                        sizeHeight = (int)(imgHeight * descale);
                    }
                    else
                    {
                        sizeWidth = imgWidth;
                        sizeHeight = imgHeight;
                    }

                    // Stored as "width|height" under the diagram id for GeneratePages to split on
                    // '|'; Dictionary.Add throws if the same id is recorded a second time.
                    diagramImagePZSizes.Add(diagram.Id.ToString(), string.Format("{0}|{1}", sizeWidth, sizeHeight));
                }
            }

            // Reduces the diagram's documentation to plain text before it is shortened for the
            // front-page card.
            string processDescription = XHTMLUtil.GetDecodedPlainText(diagram.Documentation);
            // Texts longer than 147 characters are cut to their first 148 characters plus "... ",
            // so a 200-character description becomes 152 characters.
            if (!string.IsNullOrEmpty(processDescription) && processDescription.Length > 147)
            {
                processDescription = processDescription.Substring(0, 148) + "... ";
            }

            // Escaping happens before line breaks are turned into <br>, so the inserted tags are
            // not themselves escaped.
            processDescription = SecurityElement.Escape(processDescription);

            if (!string.IsNullOrEmpty(processDescription) && processDescription.Contains(HTMLGenerator.ENTER))
            {
                processDescription = processDescription.Replace(HTMLGenerator.ENTER, " <br> ");
            }

            // The visible name is XML-escaped separately from the file-safe title used in {0}.
            string displayName = SecurityElement.Escape(diagram.DisplayName);

            // Template arguments are {0} file-safe title, {1} PNG file name, {2} escaped display
            // name and {3} shortened description; the entries accumulate here and are inserted
            // into the front pages only in Close.
            mosaicDiagramHtml.AppendFormat(PrireNor.PM.Resources.HTML.Templates.mosaic_content_token_htm,
                                           title, fileName, displayName, processDescription);
            coverFlowDiagramHtml.AppendFormat(PrireNor.PM.Resources.HTML.Templates.coverflow_content_token_htm,
                                           title, fileName, displayName, processDescription);
        }

        /// <summary>
        /// Runs from Close; it parses the whole of xmlContent, registers all tabs, then writes the
        /// diagram pages, the subprocess pages and the performers page in that order.
        /// </summary>
        private void GeneratePages()
        {
           // &nbsp; is an HTML entity that XML does not define, so LoadXml would reject it; &#160;
           // is the same character. This edits xmlContent itself.
           xmlContent.Replace("&nbsp;","&#160;");

           XmlDocument document = new XmlDocument();
           // With no resolver, loading resolves no external DTDs or entities.
           document.XmlResolver = null;

           document.LoadXml(xmlContent.ToString());

           // Top-level diagrams keep their titles in Title2; embedded subprocesses are found at
           // any depth by their isEmbeddedSubProcess flag and keep their titles in Title3.
           XmlNodeList search = document.SelectNodes("Document/Diagrams/Diagram");
           XmlNodeList list = document.SelectNodes("//Process[@isEmbeddedSubProcess='1']");
           
           // Both lists go into tabs before any page is written, because every page lists every
           // tab and GenerateDocForElement checks its link targets against the complete list.
           AddToTabs(search, "Title2");
           AddToTabs(list, "Title3");

           GeneratePages(document, search, "Title2");
           GeneratePages(document, list, "Title3");
           // The performers page comes last, after all diagram and subprocess pages have been
           // written.
           GeneratePerformersPage(document);
        }

        /// <summary>
        /// Writes performers.htm with one anchored heading per participant; the home link, language
        /// and model title are always filled, but the section title, content, title token and
        /// footer only when a Participants node exists, and the file is written in either case.
        /// </summary>
        private void GeneratePerformersPage(XmlDocument xmlDoc)
        {
            StringBuilder perfomersHTML = new StringBuilder(PrireNor.PM.Resources.HTML.Templates.performers_htm);

            //Replace Links
            if (DocLogoManager != null &&
                DocLogoManager.DocLogoType == DocumentationLogoType.Default)
                perfomersHTML.Replace("<!--|#bpm_res_visitbizagicom#|-->", PrireNor.PM.Resources.HTML.Messages.VisitPrireNorCom);
            else
                DeletePrireNorLink(perfomersHTML);

            // The home item links to default.htm, which Close writes after the pages.
            perfomersHTML.Replace(HTML_DIAGRAM_PERFORMERS_HOME_TOKEN, this.CreateLocalizedHomeString());
            perfomersHTML.Replace("|#bpm_lang#|", Settings.Default.Language);
            perfomersHTML.Replace(HTML_TITLE_TOKEN, SecurityElement.Escape(model.Name));

            XmlNode node = xmlDoc.SelectSingleNode("Document/Diagrams/Participants");

            if (node != null)
            {
                // The section heading comes from Title4, or is empty when that child is missing.
                perfomersHTML.Replace(HTML_DIAGRAM_PERFORMERS_TITLE_TOKEN, node.SelectSingleNode("Title4") == null ? string.Empty : SecurityElement.Escape(node.SelectSingleNode("Title4").InnerText));

                //Loading performers
                StringBuilder perfomers = new StringBuilder();
                XmlNodeList participantNodes = node.SelectNodes("Participant");
                foreach (XmlNode participantNode in participantNodes)
                {
                    // A participant's description joins each escaped Contents/Content text
                    // followed by " <br> ", so two contents "a" and "b" give "a <br> b <br> ".
                    string participantDescription = string.Empty;
                    if (participantNode.SelectSingleNode("Contents/Content") != null)
                    {
                        XmlNodeList descriptionNodes = participantNode.SelectNodes("Contents/Content");
                        foreach (XmlNode descriptionNode in descriptionNodes)
                        {
                            participantDescription += EscapeXmlString(descriptionNode.InnerText) + " <br> ";
                        }
                    }
                    // The escaped Title6 serves as both the anchor name and the heading; element
                    // pages link to performers.htm from their Performers section.
                    perfomers.AppendFormat("<a name=\"{0}\" /><h4>{0}</h4><p>{1}</p>",
                        participantNode.SelectSingleNode("Title6") == null ? string.Empty : SecurityElement.Escape(participantNode.SelectSingleNode("Title6").InnerText),
                        participantNode.SelectSingleNode("Contents") == null ? string.Empty : participantDescription);
                }
                perfomersHTML.Replace(HTML_DIAGRAM_PERFORMERS_CONTENT_TOKEN, perfomers.ToString());
                perfomersHTML.Replace(HTML_DIAGRAM_PRIRENOR_TITLE_TOKEN, string.Empty);
                perfomersHTML.Replace(HTML_DIAGRAM_FOOTER_LOGO_TOKEN, HTML_DIAGRAM_FOOTER_LOGO);
            }

            // The page is written to ExportPath\performers.htm.
            CreateFileFromText(ExportPath + "performers.htm", perfomersHTML.ToString());
        }

        /// <summary>
        /// Writes one page per node from the diagram template; the node's name ("Diagram" or
        /// "Process") decides the title, the file name, the XPath set and the image-map content.
        /// </summary>
        private void GeneratePages(XmlDocument xmlDoc, XmlNodeList nodes, string nameXPath)
        {
            foreach (XmlNode node in nodes)
            {
                //Reading node info
                var containerType = node.Name;
                // Every node must have an id attribute; its value keys the preview size, fills {0}
                // in the XPaths and names process pages.
                string containerId = node.Attributes["id"].Value;
                // The title child named by nameXPath must exist (Title2 for diagrams, Title3 for
                // subprocesses).
                string containerName = node.SelectSingleNode(nameXPath).InnerText;

                //Create main page header
                StringBuilder diagramHtml = new StringBuilder(PrireNor.PM.Resources.HTML.Templates.diagram_htm);
                diagramHtml.Replace("/*|#bpm_res_search#|*/", PrireNor.PM.Resources.HTML.Messages.Search);
                diagramHtml.Replace("/*|#bpm_res_normalview#|*/", PrireNor.PM.Resources.HTML.Messages.NormalView);
                diagramHtml.Replace("/*|#bpm_res_panzoomview#|*/", PrireNor.PM.Resources.HTML.Messages.PanZoomView);

                // Only the default logo type keeps the visit link, filled with its localized text;
                // any other type, or no logo manager, removes the link block.
                if (DocLogoManager != null &&
                DocLogoManager.DocLogoType == DocumentationLogoType.Default)
                    diagramHtml.Replace("<!--|#bpm_res_visitbizagicom#|-->", PrireNor.PM.Resources.HTML.Messages.VisitPrireNorCom);
                else
                    DeletePrireNorLink(diagramHtml);

                // Localised home link, page language and fixed footer are filled the same way on
                // every page.
                diagramHtml.Replace(HTML_DIAGRAM_PERFORMERS_HOME_TOKEN, this.CreateLocalizedHomeString());
                diagramHtml.Replace("|#bpm_lang#|", Settings.Default.Language);
                diagramHtml.Replace(HTML_DIAGRAM_PRIRENOR_TITLE_TOKEN, string.Empty);
                diagramHtml.Replace(HTML_DIAGRAM_FOOTER_LOGO_TOKEN, HTML_DIAGRAM_FOOTER_LOGO);

                // A subprocess page that knows its parent diagram name shows that name and links
                // back to the parent's page.
                if (containerType == "Process")
                {
                    //IF the process has a diagram, place the title of the diagram.
                    //If not, place the process name.
                    if (node.Attributes["diagName"] != null)
                    {
                        diagramHtml.Replace(HTML_DIAGRAM_TITLE_IN_DOC_TOKEN, SecurityElement.Escape(node.Attributes["diagName"].Value));
                        // The back link uses EscapeNameForFile of diagName, the same transform
                        // that names diagram pages from their titles.
                        diagramHtml.Replace(HTML_DIAGRAM_BACK_TO_PARENT_TOKEN, string.Format("<a href=\"{0}.htm\">{1}</a>", EscapeNameForFile(node.Attributes["diagName"].Value), PrireNor.PM.Resources.HTML.Messages.BackToParentProcess));
                    }
                }
                else if (containerType == "Diagram")
                {
                    // A diagram page's heading links to the anchor carrying the diagram id, which
                    // the documentation block for the diagram node provides.
                    diagramHtml.Replace(HTML_DIAGRAM_TITLE_IN_DOC_TOKEN, string.Format("<a href=\"#{0}\" class=\"diagelem\"><h2>{1}</h2></a>", containerId, SecurityElement.Escape(containerName)));
                }
           
                // Must match the theme folder PublishCSS creates.
                diagramHtml.Replace(HTML_JQUERYUITHEME_TOKEN, "ui-darkness");

                // From here containerName is the page's base name: the title for diagrams, the id
                // for subprocesses; for example subprocess "sp1" is written as sp1.htm and matches
                // its tab entry "Title|sp1" in GenerateTabs.
                if (containerType != "Diagram")
                    containerName = node.Attributes["id"].Value;

                diagramHtml.Replace(HTML_DIAGRAM_ESCAPED_TOKEN, EscapeNameForFile(containerName));

                if (containerType.ToLower().Equals("diagram"))
                    diagramHtml.Replace(HTML_DIAGRAM_TITLE_TOKEN, SecurityElement.Escape(containerName));
                else if (containerType.ToLower().Equals("process") && node.ChildNodes.Count > 0)
                    diagramHtml.Replace(HTML_DIAGRAM_TITLE_TOKEN, SecurityElement.Escape(node.ChildNodes[1].InnerText));

                diagramHtml.Replace(HTML_TITLE_TOKEN, SecurityElement.Escape(model.Name));

                //Diagram size
                if (diagramImagePZSizes.ContainsKey(containerId))
                {
                    // The stored "800|450" splits into "800" for the width and "450" for the
                    // height.
                    string[] szdiag = diagramImagePZSizes[containerId].Split('|');
                    diagramHtml.Replace(HTML_DIAGRAM_W_TOKEN, szdiag[0]);
                    diagramHtml.Replace(HTML_DIAGRAM_H_TOKEN, szdiag[1]);
                }
                else
                {
                    diagramHtml.Replace(HTML_DIAGRAM_W_TOKEN, "0");
                    diagramHtml.Replace(HTML_DIAGRAM_H_TOKEN, "0");
                }


                /* General Tabs */

                StringBuilder localDiagramHtml = new StringBuilder(diagramHtml.ToString());

                // Tabs are filled in a copy of the template, which the image map, suggestions and
                // documentation steps then keep editing.
                GenerateTabs(xmlDoc, localDiagramHtml, containerName);

                #region Prepare xPath expers

                string processGraphicalPropertiesPath;
                string elementGraphicalPropertiesPath;
                string prirenorLogoGraphicalPropertiesPath;
                string diagramPath;
                string processPath;
                string elementPath;

                // For a diagram, pools are the Process nodes whose diagId is the diagram id,
                // elements are matched the same way, and the logo sits under the Diagram node. For
                // a subprocess, only elements tagged with its subprocId and the logo under its
                // Process are used; the empty strings tell the helpers to skip pools and the
                // diagram-level documentation.
                if (containerType == "Diagram")
                {
                    processGraphicalPropertiesPath = "Document/Diagrams/Processes/Process[@diagId='{0}']/GraphicalProperties";
                    elementGraphicalPropertiesPath = "Document/Diagrams/Processes/Elements/Element[@diagId='{0}']/GraphicalProperties";
                    prirenorLogoGraphicalPropertiesPath = "Document/Diagrams/Diagram[@id='{0}']/PrireNorLogo/GraphicalProperties";
                    diagramPath = "Document/Diagrams/Processes/Process[@diagId='{0}']";
                    processPath = "Document/Diagrams/Diagram[@id='{0}']";
                    elementPath = "Document/Diagrams/Processes/Elements/Element[@diagId='{0}']";
                }
                else
                {
                    processGraphicalPropertiesPath = string.Empty;
                    elementGraphicalPropertiesPath = "//Element[@subprocId='{0}']/GraphicalProperties";
                    prirenorLogoGraphicalPropertiesPath = "//Process[@id='{0}']/PrireNorLogo/GraphicalProperties";
                    diagramPath = string.Empty;
                    processPath = string.Empty;
                    elementPath = "//Element[@subprocId='{0}']";
                }
                #endregion

                /* Image Map */

                StringBuilder imageMap = GenerateImageMap(containerId, xmlDoc, processGraphicalPropertiesPath, elementGraphicalPropertiesPath, prirenorLogoGraphicalPropertiesPath);

                // The map's href values are "#" plus escaped GraphicalProperties ids, the same ids
                // GenerateDocForElement uses for its anchors.
                localDiagramHtml.Replace(HTML_DIAGRAM_IMAGEMAP_TOKEN, imageMap.ToString());


                /* Suggestions */

                StringBuilder suggestions = GenerateSuggestions(containerId, xmlDoc, diagramPath, elementPath, localDiagramHtml);

                // GenerateSuggestions has also already replaced the ht.add key token in
                // localDiagramHtml.
                localDiagramHtml.Replace(HTML_DIAGRAM_ELEMENTS_NAMES_TOKEN, suggestions.ToString());


                /* Documentation */

                StringBuilder documentation = GenerateDocumentation(containerId, xmlDoc, processPath, diagramPath, elementPath);

                // The Diagram node path is passed in the diagram-documentation position and the
                // Process path in the pool position, so the version and author box comes from the
                // Diagram node and pool blocks come from the Process nodes.
                localDiagramHtml.Replace(HTML_DIAGRAM_ELEMENT_DOCUMENTATION_TOKEN, documentation.ToString());

                //Save diagram to html
                CreateFileFromText(ExportPath + EscapeNameForFile(containerName) + ".htm", localDiagramHtml.ToString());
            }
        }

        /// <summary>
        /// Registers each node as a tab entry: a diagram as its title alone, anything else as
        /// "title|id", and an empty title becomes the default element name; for example a
        /// subprocess titled "Approve" with id "p7" becomes "Approve|p7".
        /// </summary>
        private void AddToTabs(XmlNodeList nodes, string titleXPath)
        {
            foreach (XmlNode node in nodes)
            {
                // The title child is required; a missing one throws a null reference exception
                // here.
                string diagramTitle = node.SelectSingleNode(titleXPath).InnerText;
                if (string.IsNullOrEmpty(diagramTitle))
                {
                    diagramTitle = PrireNor.PM.Resources.Documentation.Generation.Messages.DefaultElementName;
                }

                if (node.Name != "Diagram")
                {
                    diagramTitle += "|" + node.Attributes["id"].Value;
                }

                tabs.Add(diagramTitle);
            }
        }

        /// <summary>
        /// Generate the tabs html code
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="diagramHtml"></param>
        /// <param name="containerName"></param>
        private void GenerateTabs(XmlDocument xmlDoc, StringBuilder diagramHtml, string containerName)
        {
            // Walks every tab in registration order and marks the one whose id part equals
            // containerName as current.
            StringBuilder tabsContent = new StringBuilder();

            int currTabIndex = 0;

            string curTab = string.Empty;

            int i = 1;

            foreach (string title in tabs)
            {
                string tabtitle = title;
                string tabdiagramId = title;
                // An entry with exactly one '|' splits into title and id; any other entry serves
                // whole as both title and id, as diagram entries do.
                string[] tabnames = title.Split('|');
                if (tabnames.Length == 2)
                {
                    tabtitle = tabnames[0];
                    tabdiagramId = tabnames[1];
                }

                // With tabs [A, B, C] and B current: A becomes tabs-1 and i becomes 2, B uses the
                // fixed #tabs-0 item and sets currTabIndex to 1, and C becomes tabs-2.
                if (tabdiagramId == containerName)
                {
                    if (string.IsNullOrEmpty(tabtitle))
                    {
                        tabtitle = PrireNor.PM.Resources.Documentation.Generation.Messages.DefaultElementName;
                    }

                    curTab = HTML_DIAGRAM_CURR_TAB_CONTENT.Replace(HTML_DIAGRAM_TITLE_TOKEN, SecurityElement.Escape(tabtitle));
                    tabsContent.Append(curTab);
                    // i counts only the non-current tabs, so i - 1 equals the number of tabs
                    // before the current one.
                    currTabIndex = i - 1;
                }
                else
                {
                    tabsContent.AppendFormat(HTML_DIAGRAM_TABS_CONTENT, EscapeNameForFile(tabdiagramId), i, SecurityElement.Escape(tabtitle));
                    i++;
                }
            }

            // Both tokens are always replaced; with no match the list has no current item and the
            // index stays 0.
            diagramHtml.Replace(HTML_DIAGRAM_TABS_TOKEN, tabsContent.ToString());
            diagramHtml.Replace(HTML_DIAGRAM_CURR_TAB_INDEX_TOKEN, currTabIndex.ToString());
        }

        /// <summary>
        /// Generate the image map html
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        private StringBuilder GenerateImageMap(string containerId, XmlDocument xmlDoc, string poolsImageXPath, string elementsImageXPath, string prirenorLogoXPath)
        {
            // Builds the image map for one page: an area for each pool and element that has
            // GraphicalProperties, then an optional logo area.
            StringBuilder imagemap = new StringBuilder();

            // An empty XPath yields null and skips that group; otherwise {0} in the XPath becomes
            // containerId.
            XmlNodeList poolImageNodes = String.IsNullOrEmpty(poolsImageXPath) ? null : xmlDoc.SelectNodes(string.Format(poolsImageXPath, containerId));
            XmlNodeList elementImageNodes = String.IsNullOrEmpty(elementsImageXPath) ? null : xmlDoc.SelectNodes(string.Format(elementsImageXPath, containerId));
            XmlNode prirenorLogoImageNode = String.IsNullOrEmpty(prirenorLogoXPath) ? null : xmlDoc.SelectSingleNode(string.Format(prirenorLogoXPath, containerId));

            if (poolImageNodes != null)
            {
                foreach (XmlNode poolImageNode in poolImageNodes)
                {
                    string poolDescription = string.Empty;
                    // The tooltip is each escaped Content of the parent's Description/Contents
                    // followed by CRLF, so two contents give "a\r\nb\r\n".
                    if (poolImageNode.ParentNode.SelectSingleNode("Description/Contents") != null)
                    {
                        XmlNodeList descriptionNodes = poolImageNode.ParentNode.SelectSingleNode("Description/Contents").SelectNodes("Content");
                        foreach (XmlNode descriptionNode in descriptionNodes)
                        {
                            poolDescription += EscapeXmlString(descriptionNode.InnerText) + ENTER;
                        }
                    }

                    // The shape attribute, the coordinate text and the id attribute of
                    // GraphicalProperties are all required; the href points at the matching
                    // documentation anchor on the same page.
                    imagemap.AppendFormat(HTML_DIAGRAM_IMAGEMAP_CONTENT,
                        new object[]{poolImageNode.Attributes["shape"].Value,
                                    poolImageNode.InnerText,
                                    "#" + EscapeNameForFile(poolImageNode.Attributes["id"].Value),
                                    poolDescription});
                }
            }

            if (elementImageNodes != null)
            {
                foreach (XmlNode elementImageNode in elementImageNodes)
                {
                    string elementDescription = string.Empty;
                    if (elementImageNode.ParentNode.SelectSingleNode("Description/Contents") != null)
                    {
                        // Elements build their tooltips the same way as pools.
                        XmlNodeList descriptionNodes = elementImageNode.ParentNode.SelectSingleNode("Description/Contents").SelectNodes("Content");

                        foreach (XmlNode descriptionNode in descriptionNodes)
                        {
                            elementDescription += EscapeXmlString(descriptionNode.InnerText) + ENTER;
                        }
                    }

                    imagemap.AppendFormat(HTML_DIAGRAM_IMAGEMAP_CONTENT,
                                                new object[]{elementImageNode.Attributes["shape"].Value,
                                                            elementImageNode.InnerText,
                                                            "#" + EscapeNameForFile(elementImageNode.Attributes["id"].Value),
                                                            elementDescription});
                }
            }

            // The logo area is added only for the default logo type and only when the page's XML
            // has a logo node; its shape and link attributes are required.
            if (DocLogoManager != null &&
               DocLogoManager.DocLogoType == DocumentationLogoType.Default)
            {

                if (prirenorLogoImageNode != null)
                {
                    imagemap.AppendFormat(HTML_DIAGRAM_BIZAGILOGO_IMAGEMAP_CONTENT,
                                       prirenorLogoImageNode.Attributes["shape"].Value,
                                       prirenorLogoImageNode.InnerText,
                                       EscapeNameForFile(prirenorLogoImageNode.Attributes["link"].Value));
                }
            }

            return imagemap;
        }

        /// <summary>
        /// Generate the suggestions html
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        private StringBuilder GenerateSuggestions(string containerId, XmlDocument xmlDoc, string poolsNameXPath, string elementsXPath, StringBuilder diagramHtml)
        {
            // normalizedText removes duplicate names across the diagram, pool and element groups
            // in that order, so the first id wins: if a pool and a task are both "Review", only
            // the pool's id is registered.
            List<string> normalizedText = new List<string>();

            StringBuilder suggestions = new StringBuilder();
            StringBuilder elementKeys = new StringBuilder();

            //For diagram
            XmlNode diagram = xmlDoc.SelectSingleNode(string.Format("Document/Diagrams/Diagram[@id='{0}']", containerId));

            XmlNodeList poolNodes = String.IsNullOrEmpty(poolsNameXPath) ? null : xmlDoc.SelectNodes(string.Format(poolsNameXPath, containerId));
            XmlNodeList elementNodes = String.IsNullOrEmpty(elementsXPath) ? null : xmlDoc.SelectNodes(string.Format(elementsXPath, containerId));

            if (diagram != null)
            {
                string diagramId = diagram.Attributes["id"].Value;
                string diagramName = diagram.SelectSingleNode("Title2").InnerText;

                // Line breaks become spaces so each name stays on one line of the list and of the
                // generated script.
                diagramName = diagramName.Replace(ENTER, " ");
                diagramName = diagramName.Replace(CARRIAGE, " ");
                diagramName = diagramName.Replace(NEWLINE, " ");
                diagramName = EscapeXmlString(diagramName);

                if (!normalizedText.Contains(diagramName))
                {
                    // Each name is followed by '|', and an ht.add line maps the name to the id it
                    // should jump to.
                    suggestions.AppendFormat("{0}|", diagramName);
                    elementKeys.AppendFormat("ht.add(\"{0}\",\"{1}\");\r\n", diagramName, diagramId);
                    normalizedText.Add(diagramName);
                }
            }

            //For pools
            if (poolNodes != null)
            {
                foreach (XmlNode poolNode in poolNodes)
                {
                    if (poolNode.SelectSingleNode("GraphicalProperties") != null)
                    {
                        // Pools are keyed by their GraphicalProperties id, the same id the image
                        // map and the documentation anchors use; pools without GraphicalProperties
                        // are left out.
                        string poolId = poolNode.SelectSingleNode("GraphicalProperties").Attributes["id"].Value;
                        string poolName = poolNode.SelectSingleNode("Title3").InnerText;

                        poolName = poolName.Replace(ENTER, " ");
                        poolName = poolName.Replace(CARRIAGE, " ");
                        poolName = poolName.Replace(NEWLINE, " ");
                        poolName = EscapeXmlString(poolName);

                        if (!normalizedText.Contains(poolName))
                        {
                            suggestions.AppendFormat("{0}|", poolName);
                            elementKeys.AppendFormat("ht.add(\"{0}\",\"{1}\");\r\n", poolName, poolId);
                            normalizedText.Add(poolName);
                        }
                    }
                }
            }

            //For elements
            if (elementNodes != null)
            {
                foreach (XmlNode elementNode in elementNodes)
                {
                    if (elementNode.SelectSingleNode("GraphicalProperties") != null)
                    {
                        string elementId = elementNode.SelectSingleNode("GraphicalProperties").Attributes["id"].Value;
                        // Elements take their names from Title5, which must exist once
                        // GraphicalProperties is present.
                        string elementName = elementNode.SelectSingleNode("Title5").InnerText;

                        elementName = elementName.Replace(ENTER, " ");
                        elementName = elementName.Replace(CARRIAGE, " ");
                        elementName = elementName.Replace(NEWLINE, " ");
                        elementName = EscapeXmlString(elementName);

                        if (!normalizedText.Contains(elementName))
                        {
                            suggestions.AppendFormat("{0}|", elementName);
                            elementKeys.AppendFormat("ht.add(\"{0}\",\"{1}\");\r\n", elementName, elementId);
                            normalizedText.Add(elementName);
                        }
                    }
                }
            }

            if (suggestions.Length > 0)
            {
                // Drops the trailing separator, so "A|B|" becomes "A|B"; an empty list stays
                // empty.
                suggestions.Remove(suggestions.Length - 1, 1);
            }

            if (elementKeys.Length > 0)
            {
                // The keys go straight into the page passed in; only the name list is returned.
                diagramHtml.Replace(HTML_DIAGRAM_ELEMENT_ADD_KEYS, elementKeys.ToString());
            }

            return suggestions;
        }

        /// <summary>
        /// Generate the elements documentation
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        private StringBuilder GenerateDocumentation(string containerId, XmlDocument xmlDoc, string diagramDocXPath, string poolsDocXPath, string elementsDocXPath)
        {
            // Concatenates documentation blocks in a fixed order: the diagram-level block (with
            // the version and author box), then pool blocks, then element blocks.
            StringBuilder documentation = new StringBuilder();

            // Empty XPaths, as on subprocess pages, skip the diagram-level and pool blocks.
            XmlNodeList diagramDocNode = String.IsNullOrEmpty(diagramDocXPath) ? null : xmlDoc.SelectNodes(string.Format(diagramDocXPath, containerId));

            if (diagramDocNode != null)
            {
                string diagdocBox = GenerateDiagramDocBox(diagramDocNode);
                // The diagram-level block takes its heading from Title2 and has no icon.
                documentation.Append(GenerateDocForElement(diagramDocNode, "Title2", diagdocBox, string.Empty, "Description"));
            }

            XmlNodeList poolDocNodes = String.IsNullOrEmpty(poolsDocXPath) ? null : xmlDoc.SelectNodes(string.Format(poolsDocXPath, containerId));

            if (poolDocNodes != null)
            {
                // Pools and elements take icons from their Image child, which is copied into
                // diagrams/bpmnimg.
                documentation.Append(GenerateDocForElement(poolDocNodes, "Title3", string.Empty, "Image", "Description"));
            }

            // The element XPath is formatted with containerId without an emptiness check; both
            // XPath sets supply one.
            XmlNodeList elementDocNodes = xmlDoc.SelectNodes(string.Format(elementsDocXPath, containerId));

            if (elementDocNodes != null)
            {
                documentation.Append(GenerateDocForElement(elementDocNodes, "Title5", string.Empty, "Image", "Description"));
            }

            return documentation;
        }

        /// <summary>
        /// Generate the diagram doc box
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private string GenerateDiagramDocBox(XmlNodeList nodes)
        {
            // Emits a version heading and paragraph and an author heading and paragraph per node;
            // all four children must exist, or a null reference exception is thrown.
            StringBuilder sb = new StringBuilder();
            foreach (XmlNode diagramDocNode in nodes)
            {
                sb.AppendFormat("<h4>{0}</h4><p>{1}</p>" +
                   "<h4>{2}</h4><p>{3}</p>",
                   SecurityElement.Escape(diagramDocNode.SelectSingleNode("VersionLabel").InnerText),
                   SecurityElement.Escape(diagramDocNode.SelectSingleNode("Version").InnerText),
                   SecurityElement.Escape(diagramDocNode.SelectSingleNode("AuthorLabel").InnerText),
                   SecurityElement.Escape(diagramDocNode.SelectSingleNode("Author").InnerText));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Generate the elements documentation
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="titleXpath"></param>
        /// <param name="diagramDocBox"></param>
        /// <param name="imageXpath"></param>
        /// <param name="descriptionXpath"></param>
        /// <returns></returns>
        private StringBuilder GenerateDocForElement(XmlNodeList nodes, string titleXpath, string diagramDocBox, string imageXpath, string descriptionXpath)
        {
            // Each node's block is appended with placeholder comments that are then replaced
            // across the whole builder; earlier blocks have already lost their placeholders, so
            // each Replace only reaches the block just added, which keeps the per-node order
            // essential.
            StringBuilder documentation = new StringBuilder();

            foreach (XmlNode node in nodes)
            {
                //Reading
                var elementId = string.Empty;
                // elementId comes from Title5's elementId attribute and later decides whether an
                // attachment is copied into the export.
                if (node.SelectSingleNode("Title5") != null)
                    elementId = node.SelectSingleNode("Title5").Attributes["elementId"].Value;

                var elementImg = string.Empty;
                // The icon path is copied into the export and replaced by its relative path.
                if (!String.IsNullOrEmpty(imageXpath) && node.SelectSingleNode(imageXpath) != null)
                    elementImg = AddToBPMNImages(node.SelectSingleNode(imageXpath).InnerText);

                // The anchor id prefers the GraphicalProperties id, then the node's own id, else
                // empty. A node without the title child gets no block, and the Replace calls below
                // then find no placeholder, so its link, images and texts are dropped.
                if (node.SelectSingleNode(titleXpath) != null)
                    documentation.AppendFormat(HTML_DIAGRAM_ELEMENT_DOCUMENTATION_CONTENT,
                        EscapeNameForFile(node.SelectSingleNode("GraphicalProperties") != null ? node.SelectSingleNode("GraphicalProperties").Attributes["id"].Value :
                                           node.Attributes["id"] != null ? node.Attributes["id"].Value : string.Empty),
                        string.IsNullOrEmpty(elementImg) ? string.Empty : string.Format("<img class=\"icon\" src=\"{0}\" border=\"0\" />", elementImg),
                        EscapeXmlString(node.SelectSingleNode(titleXpath).InnerText));

                //Replacing
                documentation.Replace("<!-- |#bpm_diagram_doc_box#| -->", diagramDocBox);

                //diagram type has link
                string hrefLink = string.Empty;
                // Link buttons only for nodes with a title and a GraphicalProperties type.
                if (node.SelectSingleNode(titleXpath) != null && 
                    node.SelectSingleNode("GraphicalProperties") != null &&
                    node.SelectSingleNode("GraphicalProperties").Attributes["type"] != null &&
                    node.SelectSingleNode("GraphicalProperties").Attributes["type"].Value != null)
                {
                    // Subprocess-like elements link to a page named after the title's elementId
                    // attribute, and only when some tab entry contains that id as a substring,
                    // which holds for a subprocess registered as "title|id".
                    if (node.SelectSingleNode("GraphicalProperties").Attributes["type"].Value == "PrireNor.PM.BusinessEntities.BPMN20.SubProcess" ||
                        node.SelectSingleNode("GraphicalProperties").Attributes["type"].Value == "PrireNor.PM.BusinessEntities.BPMN20.Transaction" ||
                        node.SelectSingleNode("GraphicalProperties").Attributes["type"].Value == "PrireNor.PM.BusinessEntities.BPMN20.AdHocSubProcess")
                    {
                        string linkToExternalDiagram = node.SelectSingleNode(titleXpath).Attributes["elementId"].Value;

                        // A substring match is enough, so any tab entry that contains the id
                        // counts as existing.
                        bool linkDefaultHyperLink = false;
                        foreach (string tabTitle in tabs)
                        {
                            if (tabTitle.Contains(linkToExternalDiagram))
                            {
                                linkDefaultHyperLink = true;
                                break;
                            }
                        }

                        //if subprocess exists in HTML gereration 
                        if (linkDefaultHyperLink == true)
                        {
                            // The href uses the id unescaped, while the button text is the escaped
                            // title.
                            hrefLink = string.Format("<p><span class=\"InLinkBtn\"><a href=\"{0}.htm\">{1}</a></span></p>",
                                                         linkToExternalDiagram,
                                                         SecurityElement.Escape(node.SelectSingleNode(titleXpath).InnerText));
                        }

                    }
                    else if (node.SelectSingleNode("GraphicalProperties").Attributes["type"].Value == "PrireNor.PM.BusinessEntities.BPMN20.CallActivity")
                    {
                        // A call activity links to the page of its destinationLink, provided a tab
                        // entry contains that value.
                        if (node.SelectSingleNode("GraphicalProperties").Attributes["destinationLink"] != null)
                        {
                            string linkExternalProcess = node.SelectSingleNode("GraphicalProperties").Attributes["destinationLink"].Value;

                            bool linkFileExist = false;
                            foreach (string tabTitle in tabs)
                            {
                                if (tabTitle.Contains(linkExternalProcess))
                                {
                                    linkFileExist = true;
                                    break;
                                }
                            }

                            //if process called by call activity exists in HTML gereration 
                            if (linkFileExist == true)
                            {
                                // The target is EscapeNameForFile of the destination, the same
                                // transform that names diagram pages from their titles.
                                hrefLink = string.Format("<p><span class=\"InLinkBtn\"><a href=\"{0}.htm\">{1}</a></span></p>",
                                                                        XMLGenerator.EscapeNameForFile(linkExternalProcess),
                                                                        SecurityElement.Escape(linkExternalProcess));
                            }

                        }

                    }

                }

                // An image artifact's picture is copied into docimg and shown with its recorded
                // width, or with an empty width attribute when none was written.
                var imageFile = new StringBuilder();

                var imageElement = node.SelectSingleNode("ImageArtifactImage");
                if (imageElement != null)
                {
                    var imageBpmnPath = AddToDocImages(imageElement.InnerText);
                    var imageBpmnWidth = imageElement.Attributes["width"] != null ? imageElement.Attributes["width"].Value : string.Empty;

                    string img = string.Format("<img width=\"{1}\" class=\"imageform\" src=\"{0}\" />", imageBpmnPath, imageBpmnWidth);
                    imageFile.AppendFormat("<p>{0}</p>", img);
                }

                var documentationElement = new StringBuilder();

                // For each description, plain contents are escaped and joined with " <br> ", while
                // the first content flagged IsHTMLFormatted is inserted as raw inner XML and ends
                // that description's loop, so any later contents are skipped; for example ["a",
                // "b"] gives "a <br> b <br> ".
                var descriptions = node.SelectNodes(descriptionXpath);
                if (descriptions != null)
                {
                    foreach (XmlNode description in descriptions)
                    {
                        string infoDescription = string.Empty;
                        if (description.SelectSingleNode("Contents/Content") != null)
                        {
                            XmlNodeList descriptionNodes = description.SelectNodes("Contents/Content");

                            foreach (XmlNode descriptionNode in descriptionNodes)
                            {
                                XmlAttribute isXHTML = descriptionNode.Attributes["IsHTMLFormatted"];
                                if (isXHTML != null)
                                {
                                    infoDescription += descriptionNode.InnerXml + "<br> ";
                                    break;
                                }
                                else
                                    infoDescription += EscapeXmlString(descriptionNode.InnerText) + " <br> ";
                            }
                        }

                        // A description without Contents gets an empty paragraph under its Title6
                        // heading.
                        documentationElement.AppendFormat("<h4>{0}</h4><p>{1}</p>",
                                                description.SelectSingleNode("Title6") == null ? string.Empty : SecurityElement.Escape(description.SelectSingleNode("Title6").InnerText),
                                                description.SelectSingleNode("Contents") == null ? string.Empty : infoDescription);
                    }
                }

                var performersElement = new StringBuilder();

                // Performers show a heading and their escaped content as a link to performers.htm
                // in a new window.
                var performersNode = node.SelectSingleNode("Performers");
                if (performersNode != null)
                {
                    performersElement.AppendFormat("<h4>{0}</h4><p><a href=\"performers.htm\" target=\"_blank\">{1}</a></p>",
                                                performersNode.SelectSingleNode("Title6") == null ? string.Empty : SecurityElement.Escape(performersNode.SelectSingleNode("Title6").InnerText),
                                                performersNode.SelectSingleNode("Content") == null ? string.Empty : SecurityElement.Escape(performersNode.SelectSingleNode("Content").InnerText));
                }

                // Fills the description placeholder in the order: link button, artifact image,
                // descriptions, performers.
                documentation.Replace("<!-- |#bpm_diagram_element_desc#| -->",
                                     string.Format("{0}{1}{2}{3}",
                                     hrefLink, imageFile.ToString(), documentationElement.ToString(), performersElement.ToString()));

                var documentationElements = new StringBuilder();

                // Each DocumentationElement holds one of: text contents, an image, an attachment
                // under sec1/title, or a table or list written by SetTable or SetTableLikeList.
                var docElements = node.SelectNodes("DocumentationElements/DocumentationElement");

                if (docElements != null)
                {
                    foreach (XmlNode element in docElements)
                    {
                        string contents = string.Empty;

                        // Content is handled as in the description loop: the first HTML-formatted
                        // entry is inserted raw and stops the loop.
                        if (element.SelectSingleNode("Contents/Content") != null)
                        {
                            XmlNodeList contentContents = element.SelectNodes("Contents/Content");

                            foreach (XmlNode contentContent in contentContents)
                            {
                                XmlAttribute isXHTML = contentContent.Attributes["IsHTMLFormatted"];
                                if (isXHTML != null)
                                {
                                    contents += contentContent.InnerXml + "<br> ";
                                    break;
                                }
                                else
                                    contents += EscapeXmlString(contentContent.InnerText) + " <br> ";
                            }
                        }
                        else if (element.SelectSingleNode("Image") != null)
                        {
                            // The image is copied into docimg, and its width attribute is
                            // optional.
                            string img_path = AddToDocImages(element.SelectSingleNode("Image").InnerText);
                            string img_width = element.SelectSingleNode("Image").Attributes["width"] != null ? element.SelectSingleNode("Image").Attributes["width"].Value : string.Empty;

                            contents += string.Format("<img width=\"{1}\" class=\"imageform\" src=\"{0}\" />",
                                                       img_path, img_width);
                        }
                        else if (element.SelectSingleNode("sec1/title") != null)
                        {
                            // Attachment paths are written as links; the visible text depends on
                            // whether the file was copied.
                            string str_filename = string.Empty;
                            bool copy_attach = false;
                            string attachPath = element.SelectSingleNode("sec1/title").InnerText;

                            // The file is copied into the export only when its path contains the
                            // element's id.
                            if (attachPath.Contains(elementId))
                            {
                                copy_attach = true;
                            }

                            // Returns the original path when the file is missing or copying fails,
                            // and the relative path diagrams/attachments/<name> when copy is set
                            // and the file exists.
                            string attachFile = AddToAttachments(attachPath, copy_attach);

                            try
                            {
                                if (copy_attach)
                                {
                                    Uri uri = new Uri(attachFile);
                                    str_filename = uri.AbsoluteUri;
                                }
                                else
                                {
                                    str_filename = attachFile;
                                }

                            }
                            catch
                            {
                                str_filename = Path.GetFileName(attachFile);
                            }

                            // The href is the returned path as it is, not escaped.
                            contents += string.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>", attachFile, str_filename);
                        }

                        // Text, image and attachment contents appear only under a Title6 heading;
                        // without it they are dropped.
                        if (element.SelectSingleNode("Title6") != null)
                        {
                            documentationElements.AppendFormat("<h4>{0}</h4><p>{1}</p>",
                                                    SecurityElement.Escape(element.SelectSingleNode("Title6").InnerText),
                                                    contents);
                        }
                        // A TABLE child copies the element's whole inner XML; a TABLELIST child
                        // copies only the list's inner XML.
                        if (element.SelectSingleNode("TABLE") != null)
                        {
                            documentationElements.AppendFormat("{0}", element.InnerXml);
                        }
                        if (element.SelectSingleNode("TABLELIST") != null)
                        {
                            documentationElements.AppendFormat("{0}", element.SelectSingleNode("TABLELIST").InnerXml);
                        }
                    }
                }

                // A TextTitle starts an indented outline: its Title6 becomes a heading, and every
                // following sibling of the TextTitle is then visited to the end of the node.
                var documentionTextAndTextIndent = node.SelectSingleNode("TextTitle");
                var documentationTitleIndent = new StringBuilder();

                if (documentionTextAndTextIndent != null)
                {
                    // The first TextTitle must have a Title6 child, or a null reference exception
                    // is thrown.
                    documentationTitleIndent.AppendFormat("<h4>{0}</h4>", SecurityElement.Escape(documentionTextAndTextIndent.SelectSingleNode("Title6").InnerText));

                    // A later TextTitle gives a paragraph with one non-breaking space; a
                    // DescriptionIndent gives two with a Title6 or four with content, and other
                    // siblings add nothing.
                    for (XmlNode textIndentNode = documentionTextAndTextIndent.NextSibling; textIndentNode != null; textIndentNode = textIndentNode.NextSibling)
                    {
                        var htmltextIndent = string.Empty;

                        if (textIndentNode.Name == "TextTitle")
                        {
                            if (textIndentNode.SelectSingleNode("Title6") != null)
                            {
                                htmltextIndent = string.Format("<p>&nbsp;{0}</p>", SecurityElement.Escape(textIndentNode.SelectSingleNode("Title6").InnerText));
                            }

                        }
                        else if (textIndentNode.Name == "DescriptionIndent")
                        {
                            if (textIndentNode.SelectSingleNode("Title6") != null)
                            {
                                htmltextIndent = string.Format("<p>&nbsp;&nbsp;{0}</p>", SecurityElement.Escape(textIndentNode.SelectSingleNode("Title6").InnerText));
                            }
                            else if (textIndentNode.SelectSingleNode("Contents/Content") != null)
                            {
                                htmltextIndent = string.Format("<p>&nbsp;&nbsp;&nbsp;&nbsp;{0}</p>", SecurityElement.Escape(textIndentNode.SelectSingleNode("Contents/Content").InnerText));
                            }
                        }

                        documentationTitleIndent.AppendFormat("{0}", htmltextIndent);
                    }

                    if (documentationTitleIndent.Length > 0)
                    {
                        documentationElements.Append(documentationTitleIndent.ToString());
                    }
                }

                // The element-documentation placeholder of the block just appended receives the
                // assembled elements and the outline.
                documentation.Replace("<!-- |#bpm_diagram_element_doc#| -->", documentationElements.ToString());
            }
            

            // The builder holds every node's finished block in node order.
            return documentation;
        }

        /// <summary>
        /// Add file to attachments folder
        /// </summary>
        /// <remarks>
        /// If the file is on attachment.dat in process project file then copy it
        /// </remarks>
        /// <param name="path"></param>
        /// <param name="copy"></param>
        /// <returns></returns>
        private string AddToAttachments(string path, bool copy)
        {
            // Missing files are returned unchanged and never copied.
            if (!File.Exists(path))
                return path;

            try
            {
                FileInfo fInfo = new FileInfo(path);

                // Attachments go under ExportPath\diagrams\attachments, which is created if
                // needed.
                string attachFilePath = string.Format("{0}diagrams{1}attachments", ExportPath, Path.DirectorySeparatorChar);
                CreateDirIfNotExist(attachFilePath);


                string fileName = string.Format("{0}{1}{2}", attachFilePath, Path.DirectorySeparatorChar, Path.GetFileName(path));

                // An existing copy is not overwritten, so two attachments with the same file name
                // from different folders share the first copy.
                if (!File.Exists(fileName))
                {
                    if (copy)
                    {
                        File.Copy(path, fileName, true);
                    }
                }

                string tpath = path;

                if (copy)
                {
                    // Only copied files get the page-relative web path; otherwise the original
                    // path is returned even though the file exists.
                    tpath = string.Format("diagrams/attachments/{0}", Path.GetFileName(path));
                }

                return tpath;
            }
            catch
            {
                // Any error while creating the folder or copying falls back to the original path.
                return path;
            }
        }

        /// <summary>
        /// Create a copy of the BPMN image to be available for use in HTML
        /// </summary>
        /// <param name="path"></param>
        /// <returns>New path where you will find the image</returns>
        private string AddToBPMNImages(string path)
        {
            // Copies an element icon into ExportPath\diagrams\bpmnimg and returns the
            // page-relative path; File.Copy throws when the source is missing.
            string bpmnImgFilePath = string.Format("{0}diagrams{1}bpmnimg", ExportPath, Path.DirectorySeparatorChar);
            CreateDirIfNotExist(bpmnImgFilePath);

            string newFileName = string.Format("{0}{1}{2}", bpmnImgFilePath, Path.DirectorySeparatorChar, Path.GetFileName(path));

            // A file name already present is not copied again, so icons are matched by file name
            // only.
            if (!File.Exists(newFileName))
            {
                File.Copy(path, newFileName, true);
            }

            // Forward slashes because the value becomes an src attribute relative to the pages in
            // ExportPath.
            string tpath = string.Format("diagrams/bpmnimg/{0}", Path.GetFileName(path));

            return tpath;
        }

        /// <summary>
        /// Create a copy of the documentation image to be available for use in HTML
        /// </summary>
        /// <param name="path"></param>
        /// <returns>New path where you will find the image</returns>
        private string AddToDocImages(string path)
        {
            // Documentation images go into ExportPath\docimg, which is created if needed.
            string bpmnImgFilePath = string.Format("{0}docimg{1}", ExportPath, Path.DirectorySeparatorChar);
            CreateDirIfNotExist(bpmnImgFilePath);

            string newFileName = string.Format("{0}{1}{2}", bpmnImgFilePath, Path.DirectorySeparatorChar, Path.GetFileName(path));

            // As with icons, a file name already present keeps its first copy.
            if (!File.Exists(newFileName))
            {
                File.Copy(path, newFileName, true);
            }

            // The returned value is relative to the export folder where the pages live.
            string tpath = string.Format("docimg/{0}", Path.GetFileName(path));

            return tpath;
        }

        /// <summary>
        /// Saves an image through a file stream, so that its path goes through the framework's file
        /// API like the pages' paths (under Mono, MONO_IOMAP maps their backslashes; the native image
        /// encoder would take them as part of the file name).
        /// </summary>
        private static void SaveImage(Image image, string path, ImageFormat format)
        {
            using (FileStream file = File.Create(path))
            {
                // File.Create truncates an existing file, so a repeated export overwrites earlier
                // images.
                image.Save(file, format);
            }
        }

        private string CreateLocalizedHomeString()
        {
            string outputString = string.Empty;
          
            // default.htm is the mosaic page that Close writes, so every page's home link returns
            // to the front page.
            outputString = "<li class=\"home\"><a href=\"default.htm\">" + PrireNor.PM.Resources.HTML.Messages.Home + "</a></li>";

            return outputString;
        }


        #endregion

        #region Overridden methods

        /// <summary>
        /// Set cover
        /// </summary>
        public override void BuildFrontPage(string productName)
        {
            // Must run once before everything else that builds paths, because later code
            // concatenates ExportPath directly with folder and file names; a second call would add
            // another backslash.
            ExportPath += "\\";

            //Mosaic
            mosaicHtml.Append(PrireNor.PM.Resources.HTML.Templates.mosaic_htm);
            // Mosaic front page: the view names, section title, language and model title are
            // filled now, and the diagram entries are added later in Close.
            mosaicHtml.Replace("<!--|#bpm_res_mosaic#|-->", PrireNor.PM.Resources.HTML.Messages.Mosaic);
            mosaicHtml.Replace("<!--|#bpm_res_coverflow#|-->", PrireNor.PM.Resources.HTML.Messages.CoverFlow);
            mosaicHtml.Replace("<!--|#bpm_res_processdiagrams#|-->", PrireNor.PM.Resources.HTML.Messages.ProcessDiagrams);
            // The same logo rule as on the other pages: the visit link is kept only for the
            // default logo type.
            if (DocLogoManager != null &&
                DocLogoManager.DocLogoType == DocumentationLogoType.Default)
                mosaicHtml.Replace("<!--|#bpm_res_visitbizagicom#|-->", PrireNor.PM.Resources.HTML.Messages.VisitPrireNorCom);
            else
                DeletePrireNorLink(mosaicHtml);
            mosaicHtml.Replace("|#bpm_lang#|", Settings.Default.Language);
            mosaicHtml.Replace(HTML_TITLE_TOKEN, SecurityElement.Escape(model.Name));

            //Cover Flow
            coverFlowHtml.Append(PrireNor.PM.Resources.HTML.Templates.coverflow_htm);
            // The cover-flow page gets the same localised labels so the two front pages can link
            // to each other.
            coverFlowHtml.Replace("<!--|#bpm_res_mosaic#|-->", PrireNor.PM.Resources.HTML.Messages.Mosaic);

            coverFlowHtml.Replace("<!--|#bpm_res_coverflow#|-->", PrireNor.PM.Resources.HTML.Messages.CoverFlow);

            coverFlowHtml.Replace("<!--|#bpm_res_processdiagrams#|-->", PrireNor.PM.Resources.HTML.Messages.ProcessDiagrams);
            if (DocLogoManager != null &&
                DocLogoManager.DocLogoType == DocumentationLogoType.Default)
                coverFlowHtml.Replace("<!--|#bpm_res_visitbizagicom#|-->", PrireNor.PM.Resources.HTML.Messages.VisitPrireNorCom);
            else
                DeletePrireNorLink(coverFlowHtml);
            coverFlowHtml.Replace("|#bpm_lang#|", Settings.Default.Language);
            // The model name is escaped before insertion, as on every other page.
            coverFlowHtml.Replace(HTML_TITLE_TOKEN, SecurityElement.Escape(model.Name));
        }

        /// <summary>
        /// Open diagram and add it to mosaic and cover flow
        /// </summary>
        /// <param name="diagram"></param>
        public override void OpenDiagram(BusinessEntities.BPMN20.Collaboration diagram)
        {
            // The base class handles the diagram first, then the image and front-page entries are
            // produced from htImages.
            base.OpenDiagram(diagram);

            //Add to mosaic and cover flow
            AddToMosaicAndCoverFlow(diagram);
        }

        /// <summary>
        /// Set the image of the embedded subprocess with the specified id
        /// </summary>
        /// <param name="embSubProcId"></param>
        /// <param name="imgSubProcFilePath"></param>
        public override void SetEmbeddedSubProcessImage(string embSubProcId, string embSubProcName, string imgSubProcFilePath, int imgWidth)
        {
            // Works like AddToMosaicAndCoverFlow for an embedded subprocess, but adds no
            // front-page entry; imgWidth is passed only to the base class.
            int imgWidthSource = 0;
            int imgHeightSource = 0;

            //Original Size
            int imgWidthPreview = 0;
            int imgHeightPreview = 0;

            base.SetEmbeddedSubProcessImage(embSubProcId, embSubProcName, imgSubProcFilePath, imgWidth);

            // The escaped name names the PNG, while the size is stored under the subprocess id,
            // which is the containerId of its page.
            embSubProcName = XMLGenerator.EscapeNameForFile(embSubProcName);
            string fileName = string.Format("{0}.png", embSubProcName);

            Image img = htImages[embSubProcId] as Image;
            if (img != null)
            {
                string filePath = string.Format("{0}diagrams", ExportPath);
                CreateDirIfNotExist(filePath);
                filePath = string.Format("{0}\\{1}", filePath, fileName);
                SaveImage(img, filePath, ImageFormat.Png);
                imgWidthSource = img.Width;
                imgHeightSource = img.Height;

                if (imgWidthSource > 0 && imgHeightSource > 0)
                {
                    float descale = 1.0f;

                    // Same 800-pixel width cap and truncating scale as for diagrams.
                    if (imgWidthSource > 800)
                    {
                        descale = (800.0f / (float)imgWidthSource);
                        imgWidthPreview = (int)(imgWidthSource * descale);
                        imgHeightPreview = (int)(imgHeightSource * descale);
                    }
                    else
                    {
                        imgWidthPreview = imgWidthSource;
                        imgHeightPreview = imgHeightSource;
                    }

                    // Dictionary.Add throws if an image for this id was already recorded.
                    diagramImagePZSizes.Add(embSubProcId, string.Format("{0}|{1}", imgWidthPreview, imgHeightPreview));
                }
            }

        }

        /// <summary>
        /// Set element documentation with image
        /// </summary>        
        /// <param name="tfName"></param>
        /// <param name="tfDescription"></param>
        /// <param name="tfvContent"></param>
        public override void SetElementDocumentationWithImage(string tfName, string tfDescription, string tfvContent)
        {
            // Empty content adds nothing; otherwise the title goes into a CDATA section as given,
            // and an Image entry follows only when the file exists.
            if (tfvContent.Length > 0)
            {
                //Procesar imagen
                processImage(tfvContent);

                //Colocar título
                xmlContent.AppendFormat("<Title6><![CDATA[{0}]]></Title6>", tfName);

                //Colocar imagen
                if (File.Exists(tfvContent))
                {
                    int imageWidth = GetImageWidth(tfvContent);
                    // The width attribute is left out when GetImageWidth returns 0;
                    // GenerateDocForElement later reads this Image child and copies the file into
                    // docimg.
                    xmlContent.AppendFormat("<Image{1}>{0}</Image>", SecurityElement.Escape(tfvContent), imageWidth == 0 ? string.Empty : " width=\"" + imageWidth + "\"");
                }
            }
        }

        /// <summary>
        /// Close document
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public override void Close()
        {
            // GeneratePages parses xmlContent, so it runs only after base.Close.
            base.Close();

            //Generate html pages
            GeneratePages();

            //Publish main pages
            mosaicHtmlPath = ExportPath + "default.htm";

            // indexFileName becomes "default.htm".
            indexFileName = Path.GetFileName(mosaicHtmlPath);

            coverFlowHtmlPath = ExportPath + "default_cf.htm";


            // The accumulated diagram entries are inserted before each front page is written.
            mosaicHtml.Replace(HTML_MOSAIC_CONTENT_TOKEN, mosaicDiagramHtml.ToString());
            CreateFileFromText(mosaicHtmlPath, mosaicHtml.ToString());

            coverFlowHtml.Replace(HTML_COVER_FLOW_CONTENT_TOKEN, coverFlowDiagramHtml.ToString());
            CreateFileFromText(coverFlowHtmlPath, coverFlowHtml.ToString());

            //Publish pages
            PublishSupportFiles();
        }

        /// <summary>
        /// Publish generated information
        /// </summary>
        /// <param name="server"></param>
        /// <param name="user"></param>
        /// <param name="password"></param>
        /// <param name="Namespace"></param>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public override void Publish(string server, string user, string password, string Namespace)
        {
            // Ignores server, user, password and namespace, and opens the mosaic page; it needs
            // Close to have run first, since mosaicHtmlPath is set there.
            OpenFile(mosaicHtmlPath);
        }
        #endregion

        #region Other Methods

        #region Table Diagram Methods

        /// <summary>
        /// Add a table element to the logger
        /// </summary>
        /// <param name="title"></param>
        /// <param name="tableColumns"></param>
        /// <param name="values"></param>
        public override void SetTable(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values)
        {
            // The title is always written; the table only when there are columns, and
            // GenerateDocForElement later copies it verbatim into the page.
            xmlContent.AppendFormat("<Title6><![CDATA[{0}]]></Title6>", title);

            if (tableColumns != null && tableColumns.Count > 0)
            {
                int RowValuesCount = 0;
                int TableColumnsCount = tableColumns.Count;

                if (values != null)
                {
                    // Any non-null list gives at least 1, so an empty list still enters the row
                    // loop and adds no rows, while a null list skips it.
                    RowValuesCount = values.Count + 1;
                }

                xmlContent.AppendFormat("<TABLE BORDER='1' width=\"100%\">");
                xmlContent.AppendFormat("<TR ALIGN='center' style='background-color:#DADADA'>");
                // Header row with one cell per column name, passed through ReplaceCharToXml.
                for (int i = 0; i < TableColumnsCount; i++)
                {
                    string rTitle = tableColumns[i].Name;

                    xmlContent.AppendFormat("<TD>");
                    xmlContent.Append(ReplaceCharToXml(rTitle));
                    xmlContent.AppendFormat("</TD>");
                }
                xmlContent.AppendFormat("</TR>");

                if (RowValuesCount > 0)
                {
                    foreach (TableRowValues rowValues in values)
                    {
                        xmlContent.AppendFormat("<TR>");
                        foreach (ExtendedAttribute<ElementType> tableColumn in tableColumns)
                        {
                            // Each row is read by column id in column order, so every row has one
                            // cell per column; a missing or empty value gives an empty cell.
                            ExtendedAttributeValue valueTD = rowValues[tableColumn.Id];

                            if (valueTD != null && !string.IsNullOrEmpty(valueTD.Content))
                            {
                                // The value's own ExtendedAttributeId selects the column whose
                                // type decides how the cell is rendered.
                                ExtendedAttributeType TDType = tableColumns[valueTD.ExtendedAttributeId].AttributeType;
                                xmlContent.AppendFormat("<TD>");

                                string TDContent = valueTD.Content;

                                if (TDType == ExtendedAttributeType.File ||
                                    TDType == ExtendedAttributeType.File ||
                                    TDType == ExtendedAttributeType.File ||
                                    TDType == ExtendedAttributeType.Image)
                                {
                                    //It is attachment or image
                                    string str_filename = AddToAttachments(valueTD.Content, true);

                                    // The copied file's relative path makes the Uri constructor
                                    // throw, so the cell text becomes the bare file name:
                                    // "C:\docs\a.pdf" becomes a link to diagrams/attachments/a.pdf
                                    // showing "a.pdf".
                                    try
                                    {
                                        Uri uri = new Uri(str_filename);
                                        TDContent = uri.AbsoluteUri;
                                    }
                                    catch
                                    {
                                        TDContent = Path.GetFileName(str_filename);
                                    }

                                    // Image cells show a 128×128 picture; other file types show a
                                    // link that opens in a new window.
                                    if (TDType == ExtendedAttributeType.Image)
                                    {
                                        TDContent = string.Format("<center><img height=\"128px\" width=\"128px\" class=\"imageform\" src=\"{0}\" /></center>",
                                                                    ReplaceCharToXml(str_filename));
                                    }
                                    else
                                    {
                                        TDContent = string.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>",
                                                                    ReplaceCharToXml(str_filename), ReplaceCharToXml(TDContent));
                                    }

                                    xmlContent.Append(TDContent);
                                }
                                else
                                {
                                    // Text values are passed through ReplaceCharToXml before they
                                    // are written into the cell.
                                    if (TDType == ExtendedAttributeType.Text ||
                                       (TDType == ExtendedAttributeType.File && !XHTMLUtil.IsXHTML(TDContent)))
                                    {
                                        TDContent = ReplaceCharToXml(TDContent);
                                    }
                                    else if (TDType == ExtendedAttributeType.File && XHTMLUtil.IsXHTML(TDContent))
                                    {
                                        TDContent = XHTMLUtil.RemoveNotSupportedHtml(TDContent);
                                    }

                                    xmlContent.AppendFormat("{0}", string.IsNullOrEmpty(TDContent) ? string.Empty : TDContent);
                                }
                                xmlContent.AppendFormat("</TD>");
                            }
                            else
                            {
                                // Placeholder cell that keeps the columns aligned when a row has
                                // no content for this column.
                                xmlContent.AppendFormat("<TD>");
                                xmlContent.AppendFormat(string.Empty);
                                xmlContent.AppendFormat("</TD>");
                            }
                        }
                        xmlContent.AppendFormat("</TR>");
                    }
                }
                // The table closes even when no rows were written.
                xmlContent.AppendFormat("</TABLE>");
            }
        }

        /// <summary>
        /// Add table like list element to the logger
        /// </summary>
        /// <param name="title"></param>
        /// <param name="tableColumns"></param>
        /// <param name="values"></param>
        public override void SetTableLikeList(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values)
        {
            // Writes the title, then an ordered list with one item per row and one "name: value"
            // line per value, wrapped in TABLELIST so GenerateDocForElement copies just the list.
            xmlContent.AppendFormat("<Title6><![CDATA[{0}]]></Title6>", title);

            xmlContent.AppendFormat("<TABLELIST>");

            xmlContent.AppendFormat("<OL>");
            foreach (TableRowValues rowValues in values)
            {
                // indexVal counts the values already visited in the row, including those skipped
                // for having no column.
                int indexVal = 0;
                string TDcolumnSpace = string.Empty;

                xmlContent.AppendFormat("<LI>");

                foreach (ExtendedAttributeValue valueTD in rowValues)
                {
                    if (indexVal > 0)
                    {
                        // Values after the first get a three-space prefix, which is cleared again
                        // after each value.
                        TDcolumnSpace = "   ";
                    }

                    // A value whose column id is not in the collection is skipped.
                    ExtendedAttribute<ElementType> tableColumn = tableColumns[valueTD.ExtendedAttributeId];

                    if (tableColumn != null)
                    {
                        string TDcolumnName = ReplaceCharToXml(tableColumn.Name);

                        ExtendedAttributeType TDType = tableColumn.AttributeType;

                        string TDcontent = valueTD.Content;

                        if (TDType == ExtendedAttributeType.File ||
                             TDType == ExtendedAttributeType.Image ||
                             TDType == ExtendedAttributeType.File ||
                             TDType == ExtendedAttributeType.File)
                        {
                            // File and image values are copied into the attachments folder and
                            // turned into an image or a link, just as in SetTable.
                            string str_filename = AddToAttachments(TDcontent, true);

                            try
                            {
                                Uri uri = new Uri(str_filename);
                                TDcontent = uri.AbsoluteUri;
                            }
                            catch
                            {
                                TDcontent = Path.GetFileName(str_filename);
                            }

                            if (TDType == ExtendedAttributeType.Image)
                            {
                                TDcontent = string.Format("<center><img class=\"imageform\" src=\"{0}\" /></center>", ReplaceCharToXml(str_filename));
                            }
                            else
                            {
                                TDcontent = string.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>",
                                                        ReplaceCharToXml(str_filename), ReplaceCharToXml(TDcontent));
                            }
                        }

                        if (TDType == ExtendedAttributeType.Text ||
                            (TDType == ExtendedAttributeType.File && !XHTMLUtil.IsXHTML(TDcontent)))
                        {
                            TDcontent = ReplaceCharToXml(TDcontent);
                        }
                        else if (TDType == ExtendedAttributeType.File && XHTMLUtil.IsXHTML(TDcontent))
                        {
                            TDcontent = XHTMLUtil.RemoveNotSupportedHtml(TDcontent);
                        }

                        // Each value ends with a line break inside the list item.
                        xmlContent.AppendFormat("{0}<B>{1}: </B>{2}<BR/>", TDcolumnSpace, TDcolumnName, TDcontent);
                    }
                    TDcolumnSpace = string.Empty;
                    indexVal++;
                }

                xmlContent.AppendFormat("</LI>");
            }
            xmlContent.AppendFormat("</OL>");

            xmlContent.AppendFormat("</TABLELIST>");
        }

        /// <summary>
        /// Add image artifact image to the log.
        /// </summary>
        /// <param name="path"></param>
        public override void SetImageArtifactImage(string path)
        {
            // Only existing files are recorded; the width attribute is left out when GetImageWidth
            // gives 0, and GenerateDocForElement later copies the file into docimg.
            FileInfo fInfo = new FileInfo(path);

            if (fInfo.Exists)
            {
                //get image width
                int imageWidth = GetImageWidth(path);

                xmlContent.AppendFormat("<ImageArtifactImage{1}>{0}</ImageArtifactImage>", SecurityElement.Escape(path), imageWidth == 0 ? string.Empty : " width=\"" + imageWidth + "\"");
            }
        }

        #endregion

        #region Publish suport files

        /// <summary>
        /// Runs at the end of Close, after the pages and front pages have been written.
        /// </summary>
        private void PublishSupportFiles()
        {
            PublishJS();

            PublishCSS();
        }

        private void PublishJS()
        {
            // Each embedded script resource is written as a text file under ExportPath\js\,
            // created if needed.
            string jsFilePath = ExportPath + "js\\";
            CreateDirIfNotExist(jsFilePath);

            CreateFileFromText(jsFilePath + "imageflow.js", PrireNor.PM.Resources.HTML.Templates.imageflow_js);

            CreateFileFromText(jsFilePath + "jquery-1.3.2.min.js", PrireNor.PM.Resources.HTML.Templates.jquery_1_3_2_min_js);

            CreateFileFromText(jsFilePath + "jquery-ui-1.7.2.custom.min.js", PrireNor.PM.Resources.HTML.Templates.jquery_ui_1_7_2_custom_min_js);

            CreateFileFromText(jsFilePath + "jquery.autocomplete.js", PrireNor.PM.Resources.HTML.Templates.jquery_autocomplete_js);

            CreateFileFromText(jsFilePath + "jquery.maphilight.min.js", PrireNor.PM.Resources.HTML.Templates.jquery_maphilight_min_js);

            CreateFileFromText(jsFilePath + "jquery.watermarkinput.js", PrireNor.PM.Resources.HTML.Templates.jquery_watermarkinput_js);

            CreateFileFromText(jsFilePath + "jquery.hashtable-1.1.js", PrireNor.PM.Resources.HTML.Templates.jquery_hashtable_1_1_js);

            CreateFileFromText(jsFilePath + "ui.tabs.paging.js", PrireNor.PM.Resources.HTML.Templates.ui_tabs_paging_js);

            CreateFileFromText(jsFilePath + "Aller_400.font.js", PrireNor.PM.Resources.HTML.Templates.Aller_400_font_js);

            CreateFileFromText(jsFilePath + "cufon-yui.js", PrireNor.PM.Resources.HTML.Templates.cufon_yui_js);

            CreateFileFromText(jsFilePath + "BeauSansRegular.js", PrireNor.PM.Resources.HTML.Templates.BeauSansRegular_js);

        }

        private void PublishCSS()
        {
            // Style images and stylesheets go under ExportPath\css\; the images are saved through
            // SaveImage in their native formats.
            string cssFilePath = ExportPath + "css\\";
            CreateDirIfNotExist(cssFilePath);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.PrireNorProcessModeler, cssFilePath + "PrireNorProcessModeler.png", ImageFormat.Png);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.boxgridArrow, cssFilePath + "boxgridArrow.png", ImageFormat.Png);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.coverflow, cssFilePath + "coverflow.gif", ImageFormat.Gif);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.mosaic, cssFilePath + "mosaic.gif", ImageFormat.Gif);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.button_left, cssFilePath + "button_left.png", ImageFormat.Png);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.button_right, cssFilePath + "button_right.png", ImageFormat.Png);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.slider, cssFilePath + "slider.png", ImageFormat.Png);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.slider_dark, cssFilePath + "slider_dark.png", ImageFormat.Png);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.ac_resulttop, cssFilePath + "ac_resulttop.png", ImageFormat.Png);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.bgdes, cssFilePath + "bgdes.png", ImageFormat.Png);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.close, cssFilePath + "close.gif", ImageFormat.Gif);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.createProcess, cssFilePath + "createProcess.gif", ImageFormat.Gif);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.createProcessArrow, cssFilePath + "createProcessArrow.gif", ImageFormat.Gif);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.home, cssFilePath + "home.gif", ImageFormat.Gif);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.searchBar, cssFilePath + "searchBar.png", ImageFormat.Png);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.view, cssFilePath + "view.gif", ImageFormat.Gif);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.prevtab, cssFilePath + "prevtab.gif", ImageFormat.Gif);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.nexttab, cssFilePath + "nexttab.gif", ImageFormat.Gif);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.LinkBtn, cssFilePath + "LinkBtn.gif", ImageFormat.Gif);
            SaveImage(PrireNor.PM.Resources.HTML.Templates.LinkIcon, cssFilePath + "LinkIcon.gif", ImageFormat.Gif);



            // main.css passes through setLogoStyle first, which may also save a custom logo into
            // the css folder.
            string cont = setLogoStyle(PrireNor.PM.Resources.HTML.Templates.main_css, cssFilePath);
            CreateFileFromText(cssFilePath + "imageflow.css", PrireNor.PM.Resources.HTML.Templates.imageflow_css);

            CreateFileFromText(cssFilePath + "jquery.autocomplete.css", PrireNor.PM.Resources.HTML.Templates.jquery_autocomplete_css);

            CreateFileFromText(cssFilePath + @"main.css", cont);

            CreateFileFromText(cssFilePath + @"main_ie7.css", PrireNor.PM.Resources.HTML.Templates.main_ie7_css);

            // The theme folder and its images folder both have to exist before the theme
            // stylesheet and its images are written.
            string themeFilePath = cssFilePath + "ui-darkness\\";
            string imgFilePath = cssFilePath + "ui-darkness\\images\\";
            CreateDirIfNotExist(themeFilePath);
            CreateDirIfNotExist(imgFilePath);

            CreateFileFromText(themeFilePath + "jquery-ui-1.7.2.custom.css", PrireNor.PM.Resources.HTML.Templates.jquery_ui_1_7_2_custom_css);

            // The theme images are written under the file names the theme stylesheet is given.
            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_bg_flat_0_aaaaaa_40x100, imgFilePath + "ui-bg_flat_0_aaaaaa_40x100.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_bg_flat_55_fbec88_40x100, imgFilePath + "ui-bg_flat_55_fbec88_40x100.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_bg_glass_75_d0e5f5_1x400, imgFilePath + "ui-bg_glass_75_d0e5f5_1x400.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_bg_glass_85_dfeffc_1x400, imgFilePath + "ui-bg_glass_85_dfeffc_1x400.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_bg_glass_95_fef1ec_1x400, imgFilePath + "ui-bg_glass_95_fef1ec_1x400.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_bg_gloss_wave_55_5c9ccc_500x100, imgFilePath + "ui-bg_gloss-wave_55_5c9ccc_500x100.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_bg_inset_hard_100_f5f8f9_1x100, imgFilePath + "ui-bg_inset-hard_100_f5f8f9_1x100.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_bg_inset_hard_100_fcfdfd_1x100, imgFilePath + "ui-bg_inset-hard_100_fcfdfd_1x100.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_icons_217bc0_256x240, imgFilePath + "ui-icons_217bc0_256x240.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_icons_2e83ff_256x240, imgFilePath + "ui-icons_2e83ff_256x240.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_icons_469bdd_256x240, imgFilePath + "ui-icons_469bdd_256x240.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_icons_6da8d5_256x240, imgFilePath + "ui-icons_6da8d5_256x240.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_icons_cd0a0a_256x240, imgFilePath + "ui-icons_cd0a0a_256x240.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_icons_d8e7f3_256x240, imgFilePath + "ui-icons_d8e7f3_256x240.png", ImageFormat.Png);

            SaveImage(PrireNor.PM.Resources.HTML.Templates.ui_icons_f9bd01_256x240, imgFilePath + "ui-icons_f9bd01_256x240.png", ImageFormat.Png);
        }


        /// <summary>
        /// Set new style for logo in html  
        /// </summary>
        /// <param name="contentMainCSS">Content html of Main.css</param>
        /// <param name="cssPath">Path of the css folder</param>
        /// <returns>Main.css content with new logo style </returns>
        private string setLogoStyle(string contentMainCSS, string cssPath)
        {
            // Rewrites the .modelerLogo rule in main.css according to the logo type; without a
            // logo manager the content is returned unchanged.
            StringBuilder content = new StringBuilder(contentMainCSS);

            if (DocLogoManager != null)
            {
                int idxStartModelerLogo = 0;
                // For any non-default type the rule's body is emptied and its braces kept, so
                // ".modelerLogo { height:40px; }" becomes ".modelerLogo {}", and
                // idxStartModelerLogo is left at the '{'.
                if (DocLogoManager.DocLogoType != DocumentationLogoType.Default)
                {
                    idxStartModelerLogo = content.ToString().IndexOf(".modelerLogo");
                    if (idxStartModelerLogo > -1)
                    {
                        idxStartModelerLogo = content.ToString().IndexOf('{', idxStartModelerLogo);
                        if (idxStartModelerLogo > -1)
                        {
                            int endHeader = content.ToString().IndexOf('}', idxStartModelerLogo);
                            if (endHeader > -1)
                            {
                                // lenStr counts the characters strictly between the braces; "{}"
                                // gives 0 and nothing is removed.
                                int lenStr = endHeader - idxStartModelerLogo - 1;
                                if (lenStr > 0)
                                {
                                    content.Remove(idxStartModelerLogo + 1, lenStr);
                                }

                            }

                        }
                    }
                }


                // A custom logo is saved next to the stylesheet and its size and background are
                // written into the emptied rule.
                if (DocLogoManager.DocLogoType == DocumentationLogoType.Custom &&
                    DocLogoManager.CustomLogo != null &&
                    !string.IsNullOrEmpty(DocLogoManager.CustomLogoFileName))
                {

                    StringBuilder logo_ModelerStyle = new StringBuilder();

                    //save logo in folder css
                    StringBuilder imgLogoFilePath = new StringBuilder(DocLogoManager.CustomLogoFileName.Trim());
                    // Spaces and dots are stripped from the name and ".png" is appended, so "my
                    // logo.png" is saved as "mylogopng.png".
                    imgLogoFilePath.Replace(" ", string.Empty);
                    imgLogoFilePath.Replace(".", string.Empty);
                    imgLogoFilePath.Append(".png");
                    SaveImage(DocLogoManager.CustomLogo, cssPath + imgLogoFilePath.ToString(), ImageFormat.Png);

                    // Height and width come from the logo image's pixel size.
                    logo_ModelerStyle.Append("\n\t height:" + DocLogoManager.CustomLogo.Height.ToString() + "px;");
                    logo_ModelerStyle.Append("\n\t width:" + DocLogoManager.CustomLogo.Width.ToString() + "px;");
                    logo_ModelerStyle.Append("\n\t background:url(" + imgLogoFilePath.ToString() + ") no-repeat 0 0;");

                    logo_ModelerStyle.Append("\n\t margin:0 auto; \n");

                    // Inserted right after the '{' found in the emptying step; if .modelerLogo or
                    // its brace was not found, the logo file is saved but no style is added.
                    if (idxStartModelerLogo > 0)
                    {
                        content.Insert(idxStartModelerLogo + 1, logo_ModelerStyle.ToString());
                    }
                }
            }

            // The returned text becomes main.css.
            return content.ToString();
        }

        #endregion
        #endregion Other Methods

    }
}
