/*
 * Shows a threaded comment list inside an embedded web page and lets the user write new comments
 * in a text box above it. The public Show methods prepare each comment (HTML encoding, emoticon
 * images, category, related element icon, time ago), serialize the collection to JSON and pass it
 * to script functions in the page. The page calls back through a CommentEventHandler set as
 * ObjectForScripting, and its events either become this control's public events or run local
 * actions such as opening the reply panel or a category menu. Three optional panels (related
 * element, reply, link) stack above the text box, and each open or close moves the outer splitter
 * by a fixed height, so opens and closes must stay paired. Pressing Return builds a Comment and
 * raises CreateComment, while pasting a link starts a worker thread that fetches the page title
 * and shows it in the link panel on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;

using PrireNor.PM.Resources;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;

using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.UI.Controls.Collaboration.Comments
{
    public class CommentsControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer;
        private DevComponents.DotNetBar.PanelEx panelReplyComment;
        private DevComponents.DotNetBar.LabelX lbText;
        private DevComponents.DotNetBar.LabelX lbUserName;
        private DevComponents.DotNetBar.ButtonX btnCloseReplyPanel;
        private DevComponents.DotNetBar.Controls.TextBoxX tbComment;
        private System.Windows.Forms.WebBrowser webBrowser;
        private DevComponents.DotNetBar.ButtonX btnNewComments;
        private System.Windows.Forms.SplitContainer splitContainerWB;
        private DevComponents.DotNetBar.PanelEx panelRelatedElement;
        private DevComponents.DotNetBar.LabelX lbRelatedElement;
        private DevComponents.DotNetBar.ButtonX btnCloseRelatedElementPanel;
        private DevComponents.DotNetBar.PanelEx panelLink;
        private DevComponents.DotNetBar.ButtonX btnCloseLink;
        private System.Windows.Forms.LinkLabel linkLabel;
        private System.Windows.Forms.PictureBox pictureBox;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.LabelX lbShareLink;

        /// <summary>
        /// Guards InitializeWebBrowser so the page is loaded and the script handler is wired only
        /// once per control.
        /// </summary>
        private bool _isBrowserInitialized;
        /// <summary>
        /// Object exposed to the page's script; its events are subscribed once in
        /// InitializeWebBrowser.
        /// </summary>
        private CommentEventHandler _commentHandler;
        /// <summary>
        /// Collection last shown. Reply and category lookups find comments here by Guid.
        /// CloseRelatedElementPanel sets it to null, and ShowComments stores it again afterwards.
        /// </summary>
        private CommentCollection _comments;
        /// <summary>
        /// When set, new comments get its Id as RelatedElementId. When null while the element panel
        /// is visible, ShowComments closes that panel.
        /// </summary>
        private GraphicalElementBase _relatedElement;
        /// <summary>
        /// Used on the title worker thread to download the linked page's HTML.
        /// </summary>
        private WebClient web;
        /// <summary>
        /// First http link found in the text box. It is written on the UI thread when a paste is
        /// detected and read by GetWebPageTitle on the worker thread.
        /// </summary>
        private string _link;
        /// <summary>
        /// Worker that fetches a link title. Only the latest one is kept, and it is aborted when
        /// Enter is released or another paste starts a new fetch.
        /// </summary>
        private Thread _loadThread;

        /// <summary>
        /// Folder for the 16 pixel element icons that GetElementImage writes as PNG files; the
        /// trailing backslash lets a file name be appended directly.
        /// </summary>
        private string _relatedElementImagesDirectory;

        private DiagramModel _diagramModel;
        public CommentCollection Comments
        {
            get { return _comments; }
            set { _comments = value; }
        }

        public GraphicalElementBase RelatedElement
        {
            get { return _relatedElement; }
            set { _relatedElement = value; }
        }

        /// <summary>
        /// Write-only switch. Setting it to true drops the related element, so the next
        /// ShowComments call closes the element panel. Setting it to false changes nothing.
        /// </summary>
        public bool DisplayAllComments
        {
            set 
            {
                if (value)
                {
                    _relatedElement = null;
                }
            }
        }

        public DiagramModel DiagramModel
        {
            get { return _diagramModel; }
            set { _diagramModel = value; }
        }
        
        private string _currentUser;
        /// <summary>
        /// Compared with a comment author's name in OnAssignCategoryEvent, so only the author of a
        /// comment gets the assign-category menu.
        /// </summary>
        public string CurrentUser
        {
 	        get { return _currentUser; }
 	        set { _currentUser = value; }
        }

        /// <summary>
        /// Replaced by a new menu each time one is opened; assignCategoryClick reads CommentId from
        /// the current instance.
        /// </summary>
        private CategoryMenu _menuManager;

        /// <summary>
        /// Each height is added to splitContainer.SplitterDistance when its panel opens and
        /// subtracted when it closes. For example, a distance of 60 becomes 83 with the element
        /// panel open and then 126 with the reply panel also open.
        /// </summary>
        private const int PANEL_RELATED_ELEMENT_HEIGHT = 23;
        private const int PANEL_LINK_HEIGHT = 43;
        private const int PANEL_REPLY_COMMENT_HEIGHT = 43;
        /// <summary>
        /// Folder prefix written into emoticon img src attributes; it is resolved relative to the
        /// loaded page.
        /// </summary>
        private const string icons = "icons";

        /// <summary>
        /// The web page is not loaded here; the first Show, SetCategory or ShowNewComments call
        /// loads it through InitializeWebBrowser.
        /// </summary>
        public CommentsControl()
        {
            InitializeComponent();

            _menuManager = new CategoryMenu();

            web = new WebClient();

            // The new-comments button starts hidden and its splitter panel is collapsed to zero
            // height.
            btnNewComments.Visible = false;
            splitContainerWB.SplitterDistance = 0;
            panelRelatedElement.Visible = false;

            _relatedElementImagesDirectory = DiagramModel.TEMP_PATH + @"\Web\shapes\";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Texts, sizes and positions come from the resource file through
        /// ApplyResources. Panel1 of both split containers is fixed, so resizing the control
        /// resizes the browser instead of the input area.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommentsControl));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.panelLink = new DevComponents.DotNetBar.PanelEx();
            this.lbShareLink = new DevComponents.DotNetBar.LabelX();
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.btnCloseLink = new DevComponents.DotNetBar.ButtonX();
            this.panelReplyComment = new DevComponents.DotNetBar.PanelEx();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.btnCloseReplyPanel = new DevComponents.DotNetBar.ButtonX();
            this.lbText = new DevComponents.DotNetBar.LabelX();
            this.lbUserName = new DevComponents.DotNetBar.LabelX();
            this.panelRelatedElement = new DevComponents.DotNetBar.PanelEx();
            this.btnCloseRelatedElementPanel = new DevComponents.DotNetBar.ButtonX();
            this.lbRelatedElement = new DevComponents.DotNetBar.LabelX();
            this.tbComment = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.splitContainerWB = new System.Windows.Forms.SplitContainer();
            this.btnNewComments = new DevComponents.DotNetBar.ButtonX();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.panelLink.SuspendLayout();
            this.panelReplyComment.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panelRelatedElement.SuspendLayout();
            this.splitContainerWB.Panel1.SuspendLayout();
            this.splitContainerWB.Panel2.SuspendLayout();
            this.splitContainerWB.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.panelEx1);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.splitContainerWB);
            // 
            // panelEx1
            // 
            resources.ApplyResources(this.panelEx1, "panelEx1");
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.panelLink);
            this.panelEx1.Controls.Add(this.panelReplyComment);
            this.panelEx1.Controls.Add(this.panelRelatedElement);
            this.panelEx1.Controls.Add(this.tbComment);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            // 
            // panelLink
            // 
            resources.ApplyResources(this.panelLink, "panelLink");
            this.panelLink.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelLink.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelLink.Controls.Add(this.lbShareLink);
            this.panelLink.Controls.Add(this.linkLabel);
            this.panelLink.Controls.Add(this.btnCloseLink);
            this.panelLink.Name = "panelLink";
            this.panelLink.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelLink.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelLink.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelLink.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelLink.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelLink.Style.GradientAngle = 90;
            // 
            // lbShareLink
            // 
            this.lbShareLink.BackgroundStyle.Class = "";
            this.lbShareLink.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lbShareLink, "lbShareLink");
            this.lbShareLink.Name = "lbShareLink";
            this.lbShareLink.TextLineAlignment = System.Drawing.StringAlignment.Near;
            // 
            // linkLabel
            // 
            this.linkLabel.ActiveLinkColor = System.Drawing.Color.DodgerBlue;
            resources.ApplyResources(this.linkLabel, "linkLabel");
            this.linkLabel.LinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.TabStop = true;
            this.linkLabel.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // btnCloseLink
            // 
            this.btnCloseLink.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnCloseLink, "btnCloseLink");
            this.btnCloseLink.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCloseLink.Image = ((System.Drawing.Image)(resources.GetObject("btnCloseLink.Image")));
            this.btnCloseLink.Name = "btnCloseLink";
            this.btnCloseLink.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCloseLink.Click += new System.EventHandler(this.btnCloseLink_Click);
            // 
            // panelReplyComment
            // 
            resources.ApplyResources(this.panelReplyComment, "panelReplyComment");
            this.panelReplyComment.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelReplyComment.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelReplyComment.Controls.Add(this.pictureBox);
            this.panelReplyComment.Controls.Add(this.btnCloseReplyPanel);
            this.panelReplyComment.Controls.Add(this.lbText);
            this.panelReplyComment.Controls.Add(this.lbUserName);
            this.panelReplyComment.Name = "panelReplyComment";
            this.panelReplyComment.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelReplyComment.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelReplyComment.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelReplyComment.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelReplyComment.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelReplyComment.Style.GradientAngle = 90;
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // btnCloseReplyPanel
            // 
            this.btnCloseReplyPanel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnCloseReplyPanel, "btnCloseReplyPanel");
            this.btnCloseReplyPanel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCloseReplyPanel.Image = ((System.Drawing.Image)(resources.GetObject("btnCloseReplyPanel.Image")));
            this.btnCloseReplyPanel.Name = "btnCloseReplyPanel";
            this.btnCloseReplyPanel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCloseReplyPanel.Click += new System.EventHandler(this.btnCloseReplyPanel_Click);
            // 
            // lbText
            // 
            resources.ApplyResources(this.lbText, "lbText");
            this.lbText.BackgroundStyle.Class = "";
            this.lbText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbText.Name = "lbText";
            this.lbText.TextLineAlignment = System.Drawing.StringAlignment.Near;
            // 
            // lbUserName
            // 
            this.lbUserName.BackgroundStyle.Class = "";
            this.lbUserName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lbUserName, "lbUserName");
            this.lbUserName.Name = "lbUserName";
            // 
            // panelRelatedElement
            // 
            resources.ApplyResources(this.panelRelatedElement, "panelRelatedElement");
            this.panelRelatedElement.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelRelatedElement.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelRelatedElement.Controls.Add(this.btnCloseRelatedElementPanel);
            this.panelRelatedElement.Controls.Add(this.lbRelatedElement);
            this.panelRelatedElement.Name = "panelRelatedElement";
            this.panelRelatedElement.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelRelatedElement.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelRelatedElement.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelRelatedElement.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelRelatedElement.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelRelatedElement.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelRelatedElement.Style.GradientAngle = 90;
            // 
            // btnCloseRelatedElementPanel
            // 
            this.btnCloseRelatedElementPanel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnCloseRelatedElementPanel, "btnCloseRelatedElementPanel");
            this.btnCloseRelatedElementPanel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCloseRelatedElementPanel.Image = ((System.Drawing.Image)(resources.GetObject("btnCloseRelatedElementPanel.Image")));
            this.btnCloseRelatedElementPanel.Name = "btnCloseRelatedElementPanel";
            this.btnCloseRelatedElementPanel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCloseRelatedElementPanel.Click += new System.EventHandler(this.btnCloseRelatedElementPanel_Click);
            // 
            // lbRelatedElement
            // 
            resources.ApplyResources(this.lbRelatedElement, "lbRelatedElement");
            this.lbRelatedElement.BackgroundStyle.Class = "";
            this.lbRelatedElement.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbRelatedElement.Name = "lbRelatedElement";
            this.lbRelatedElement.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // tbComment
            // 
            resources.ApplyResources(this.tbComment, "tbComment");
            this.tbComment.Border.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.tbComment.Border.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.tbComment.Border.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.tbComment.Border.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.tbComment.Border.Class = "TextBoxBorder";
            this.tbComment.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tbComment.Name = "tbComment";
            this.tbComment.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbComment_KeyUp);
            // 
            // splitContainerWB
            // 
            resources.ApplyResources(this.splitContainerWB, "splitContainerWB");
            this.splitContainerWB.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerWB.Name = "splitContainerWB";
            // 
            // splitContainerWB.Panel1
            // 
            this.splitContainerWB.Panel1.Controls.Add(this.btnNewComments);
            // 
            // splitContainerWB.Panel2
            // 
            this.splitContainerWB.Panel2.Controls.Add(this.webBrowser);
            // 
            // btnNewComments
            // 
            this.btnNewComments.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNewComments.BackColor = System.Drawing.Color.AliceBlue;
            this.btnNewComments.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            resources.ApplyResources(this.btnNewComments, "btnNewComments");
            this.btnNewComments.Name = "btnNewComments";
            this.btnNewComments.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNewComments.Click += new System.EventHandler(this.btnNewComments_Click);
            // 
            // webBrowser
            // 
            resources.ApplyResources(this.webBrowser, "webBrowser");
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // CommentsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.DoubleBuffered = true;
            this.Name = "CommentsControl";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.panelLink.ResumeLayout(false);
            this.panelReplyComment.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panelRelatedElement.ResumeLayout(false);
            this.splitContainerWB.Panel1.ResumeLayout(false);
            this.splitContainerWB.Panel2.ResumeLayout(false);
            this.splitContainerWB.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Prepares and displays a collection. UpdateCommentsInfo changes the comments in place
        /// before they are stored, so _comments holds the encoded text and image markup that
        /// ShowReplyComment later turns back into plain text.
        /// </summary>
        public void ShowComments(CommentCollection comments)
        {
            InitializeWebBrowser();

            try
            {
                UpdateCommentsInfo(comments);
                _comments = comments;

                if (btnNewComments.Visible)
                {
                    CloseNewCommentsButton();
                }

                // The element panel is still visible even though no element is set, so the control
                // returns to the all-comments view. Closing the panel nulls _comments, which is
                // why the collection is stored again.
                if (panelRelatedElement.Visible && _relatedElement == null)
                {
                    CloseRelatedElementPanel();
                    _comments = comments;
                }

                // The whole tree, replies included, goes to the page's showComments function as
                // one indented JSON string.
                string commentsJson = Newtonsoft.Json.JsonConvert.SerializeObject(comments, Newtonsoft.Json.Formatting.Indented);

                // If the browser has no document yet, the comments are prepared and stored but not
                // displayed.
                if (webBrowser.Document != null)
                {
                    webBrowser.Document.InvokeScript("showComments", new object[] { commentsJson });
                }
            }
            catch (Exception ex)
            {
                // Any failure in preparing, serializing or calling the script is shown in a
                // message box and not rethrown.
                MessageBox.Show(CaptionStrings.Comments_ErrorFile + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Switches to the comments of a single element. It closes the reply and link panels, opens
        /// the element panel once, and then goes through ShowComments, which keeps the panel
        /// because _relatedElement is now set. relatedElement must not be null, because its
        /// DisplayName is read.
        /// </summary>
        public void ShowElementComments(GraphicalElementBase relatedElement, CommentCollection comments)
        {
            InitializeWebBrowser();
            _relatedElement = relatedElement;
            _comments = comments;

            if (panelReplyComment.Visible)
            {
                CloseReplyPanel();
            }
            
            if (panelLink.Visible)
            {
                CloseLinkPanel();
            }

            // The height is added only on the first open, so calling this for several elements in
            // a row does not keep growing the splitter.
            if (!panelRelatedElement.Visible)
            {
                panelRelatedElement.Height = PANEL_RELATED_ELEMENT_HEIGHT;
                splitContainer.SplitterDistance += PANEL_RELATED_ELEMENT_HEIGHT;
                panelRelatedElement.Visible = true;
            }

            // An element with a null or empty DisplayName is labeled with the default element
            // name.
            string _relatedElementName = string.IsNullOrEmpty(relatedElement.DisplayName) 
                ? Resources.Documentation.Generation.Messages.DefaultElementName 
                : relatedElement.DisplayName;
            
            lbRelatedElement.Text = string.Format(CaptionStrings.Comments_For, _relatedElementName);

            ShowComments(_comments);
        }

        /// <summary>
        /// Resets the page's filter button to its no-category look (color -1, empty text), then
        /// raises an alert only when there is text to show.
        /// </summary>
        public void ShowNewComments(string text)
        {
            InitializeWebBrowser();

            if (webBrowser.Document == null)
            {
                return;
            }

            webBrowser.Document.InvokeScript("changeFilterButtonColor", new object[] { -1, "" });

            if (!string.IsNullOrEmpty(text))
            {
                webBrowser.Document.InvokeScript("newCommentAlert", new object[] { text });
            }
        }

        /// <summary>
        /// Does not load the page, so it has no effect before any Show method has run.
        /// </summary>
        public void ClearComments()
        {
            if (webBrowser.Document != null)
            {
                webBrowser.Document.InvokeScript("clearComments");
            }
        }

        /// <summary>
        /// A null category sends color -1 and empty text, which is the same reset used by
        /// ShowNewComments and CloseRelatedElementPanel. Otherwise the category's own Text is
        /// preferred over ResourceText, and its Color enum is sent as an int.
        /// </summary>
        public void SetCategory(Category category)
        {
            string text = string.Empty;
            int color = -1;

            if (category != null)
            {
                text = !string.IsNullOrEmpty(category.Text) ? category.Text : category.ResourceText;
                color = (int)category.Color;
            }

            InitializeWebBrowser();

            if (webBrowser.Document != null)
            {
                webBrowser.Document.InvokeScript("changeFilterButtonColor", new object[] { color, text });
            }
        }

        #region Events

        public event EventHandler ShowAllComments;
        /// <summary>
        /// Each On helper raises its event only when a subscriber exists.
        /// </summary>
        private void OnShowAllComments(object sender, EventArgs e)
        {
            if (ShowAllComments != null)
            {
                ShowAllComments(sender, e);
            }
        }

        public event EventHandler RefreshComments;
        private void OnRefreshComments(object sender, EventArgs e)
        {
            if (RefreshComments != null)
            {
                RefreshComments(sender, e);
            }
        }

        public event EventHandler EditCategories;
        private void OnEditCategories(object sender, EventArgs e)
        {
            if (EditCategories != null)
            {
                EditCategories(sender, e);
            }
        }

        public event EventHandler<CommentEventArgs> CreateComment;
        private void OnCreateComment(object sender, CommentEventArgs e)
        {
            if (CreateComment != null)
            {
                CreateComment(sender, e);
            }
        }

        public event EventHandler<CategoryEventArgs> FilterComments;
        private void OnFilterComments(object sender, CategoryEventArgs e)
        {
            if (FilterComments != null)
            {
                FilterComments(sender, e);
            }
        }

        public event EventHandler<CategoryEventArgs> AssignCategory;
        private void OnAssignCategory(object sender, CategoryEventArgs e)
        {
            if (AssignCategory != null)
            {
                AssignCategory(sender, e);
            }
        }

        public event EventHandler<ItemEventArgs<Guid>> DeleteComment;
        
        public event EventHandler<ItemEventArgs<Guid>> GoToElement;
        private void OnGoToElement(object sender, ItemEventArgs<Guid> e)
        {
            if (GoToElement != null)
            {
                GoToElement(sender, e);
            }
        }

        public event EventHandler<ItemEventArgs<string>> ShowUserInfo;
        private void OnShowUserInfo(object sender, ItemEventArgs<string> e)
        {
            if (ShowUserInfo != null)
            {
                ShowUserInfo(sender, e);
            }
        }

        /// <summary>
        /// Called from the page script. An empty Guid is ignored; otherwise the comment is looked
        /// up in the current collection, and the reply panel opens only if the lookup returns one.
        /// </summary>
        private void OnReplyComment(object sender, ItemEventArgs<Guid> args)
        {
            if (args.Item != Guid.Empty)
            {
                Comment replyComment = _comments[args.Item];
                if (replyComment != null)
                {
                    ShowReplyComment(replyComment);
                }
            }
        }

        /// <summary>
        /// Only forwards the request to DeleteComment; the local collection and the page stay as
        /// they are.
        /// </summary>
        private void OnDeleteComment(object sender, ItemEventArgs<Guid> args)
        {
            if (DeleteComment != null)
            {
                DeleteComment(sender, args);
            }
        }

        /// <summary>
        /// Also wired as the page's ShowAllCommentsEvent handler. It hides the new-comments button,
        /// leaves element mode if active, and then asks the host for all comments.
        /// </summary>
        private void btnNewComments_Click(object sender, EventArgs e)
        {
            CloseNewCommentsButton();
            if (panelRelatedElement.Visible)
            {
                CloseRelatedElementPanel();
            }

            OnShowAllComments(this, e);
        }

        private void RefreshComments_Click(object sender, EventArgs e)
        {
            OnRefreshComments(this, e);
        }

        /// <summary>
        /// Opens a fresh category menu in filter mode: an empty CommentId and the no-filter label
        /// for the empty entry. A pick goes to filterCategoryClick and edits to EditCategories.
        /// DiagramModel must be set, because its categories fill the menu.
        /// </summary>
        void OnFilterCategoriesEvent(object sender, EventArgs e)
        {
            _menuManager = new CategoryMenu();
            _menuManager.CommentId = Guid.Empty;
            _menuManager.NoneCategoryText = CaptionStrings.NoFilter;
            _menuManager.CategoryMenuClick += new EventHandler<CategoryEventArgs>(filterCategoryClick);
            _menuManager.EditMenuClick += new EventHandler(_menuManager_EditMenuClick);
            _menuManager.SetCategories(DiagramModel.CommentCategories);
            _menuManager.ShowContextMenu(this);
        }

        /// <summary>
        /// The menu opens only when the clicked comment is in the current collection and its
        /// author's name compares equal to CurrentUser; otherwise the request is silently ignored.
        /// </summary>
        void OnAssignCategoryEvent(object sender, ItemEventArgs<Guid> args)
        {
            if (_comments.Contains(args.Item) &&
                _comments[args.Item].User.Name.CompareTo(_currentUser) == 0)
            {
                _menuManager = new CategoryMenu();
                // The comment id is kept on the menu so assignCategoryClick can attach it to the
                // chosen category.
                _menuManager.CommentId = args.Item;
                _menuManager.NoneCategoryText = CaptionStrings.NoneCategory;
                _menuManager.CategoryMenuClick += new EventHandler<CategoryEventArgs>(assignCategoryClick);
                _menuManager.EditMenuClick += new EventHandler(_menuManager_EditMenuClick);
                _menuManager.SetCategories(DiagramModel.CommentCategories);
                _menuManager.ShowContextMenu(this);
            }
        }

        /// <summary>
        /// Clears the filter by raising FilterComments with a null category, then resets the page
        /// button through SetCategory(null).
        /// </summary>
        void ClearFilter_Click(object sender, EventArgs e)
        {
            CategoryEventArgs args = new CategoryEventArgs();
            args.Category = null;
            OnFilterComments(sender, args);
            SetCategory(null);
        }

        /// <summary>
        /// The host is told about the filter first; the page button color is updated afterwards.
        /// </summary>
        private void filterCategoryClick(object sender, CategoryEventArgs e)
        {
            OnFilterComments(sender, e);
            SetCategory(e.Category);
        }

        /// <summary>
        /// Copies the comment id stored when the menu was opened into the args before raising
        /// AssignCategory.
        /// </summary>
        private void assignCategoryClick(object sender, CategoryEventArgs e)
        {
            e.CommentId = _menuManager.CommentId;
            OnAssignCategory(sender, e);
        }

        private void _menuManager_EditMenuClick(object sender, EventArgs e)
        {
            OnEditCategories(sender, e);
        }

        #endregion

        #region UI Events

        /// <summary>
        /// Closing the element panel also asks the host to show all comments again.
        /// </summary>
        private void btnCloseRelatedElementPanel_Click(object sender, EventArgs e)
        {
            CloseRelatedElementPanel();
            OnShowAllComments(this, e);
        }

        private void btnCloseReplyPanel_Click(object sender, EventArgs e)
        {
            CloseReplyPanel();
        }

        private void btnCloseLink_Click(object sender, EventArgs e)
        {
            CloseLinkPanel();
        }

        /// <summary>
        /// On Enter release, a pending title fetch is aborted. ProcessCmdKey has already sent the
        /// comment on Return, so a late title cannot open the link panel for text that is gone.
        /// </summary>
        private void tbComment_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                if (_loadThread != null &&
                    _loadThread.IsAlive)
                {
                    _loadThread.Abort();
                    _loadThread = null;
                }
            }

            // The paste test matches either the modifier combination or the raw key value alone.
            // Each match rescans the entire text box, not only the pasted part.
            if (e.KeyData == (Keys.Control | Keys.V) || e.KeyValue == 86)
            {
                _link = GetValidLink(tbComment.Text);
                if (_link != null)
                {
                    if (_loadThread != null &&
                        _loadThread.IsAlive)
                    {
                        _loadThread.Abort();
                    }

                    // The worker is created as an STA thread. It reads _link, which was set just
                    // above.
                    _loadThread = new Thread(new ThreadStart(GetWebPageTitle));
                    _loadThread.SetApartmentState(ApartmentState.STA);
                    _loadThread.Start();
                }
            }
        }

        /// <summary>
        /// Tag holds the URL and Text holds the page title; an empty or missing Tag does nothing.
        /// </summary>
        void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (linkLabel.Tag != null && !String.IsNullOrEmpty(linkLabel.Tag.ToString()))
            {
                OS.OpenUrl(linkLabel.Tag.ToString());
            }
        }
        #endregion

        /// <summary>
        /// The flag is set before navigation, so a Show call that runs during the DoEvents loop
        /// cannot navigate a second time. The loop waits only when a document already exists,
        /// pumping messages until its body is created.
        /// </summary>
        private void InitializeWebBrowser()
        {
            if (!_isBrowserInitialized)
            {
                _isBrowserInitialized = true;
                string path = System.IO.Path.Combine(DiagramModel.TEMP_PATH, @"Web\Comments.htm");
                webBrowser.Navigate(new Uri(path));

                if (webBrowser.Document != null)
                {
                    while (webBrowser.Document.Body == null)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                }

                _commentHandler = new CommentEventHandler();
                _commentHandler.ReplyCommentEvent += new EventHandler<ItemEventArgs<Guid>>(OnReplyComment);
                _commentHandler.GoToElementEvent += new EventHandler<ItemEventArgs<Guid>>(OnGoToElement);
                _commentHandler.ShowUserInfoEvent += new EventHandler<ItemEventArgs<string>>(OnShowUserInfo);
                _commentHandler.DeleteCommentEvent += new EventHandler<ItemEventArgs<Guid>>(OnDeleteComment);
                _commentHandler.ShowAllCommentsEvent += new EventHandler(btnNewComments_Click);
                _commentHandler.FilterCategoriesEvent += new EventHandler(OnFilterCategoriesEvent);
                _commentHandler.AssignCategoryEvent += new EventHandler<ItemEventArgs<Guid>>(OnAssignCategoryEvent);
                _commentHandler.RefreshEvent += new EventHandler(RefreshComments_Click);
                _commentHandler.ClearFilterEvent += new EventHandler(ClearFilter_Click);
                // Assigning the handler lets the page's script call it through window.external;
                // all its events are subscribed before it is exposed.
                webBrowser.ObjectForScripting = _commentHandler;
            }
        }

        /// <summary>
        /// Nothing is sent when both the text box and the link are empty. A comment with only a
        /// link is sent with empty text.
        /// </summary>
        private void CreateNewComment()
        {
            if (string.IsNullOrEmpty(tbComment.Text) &&
                (linkLabel.Tag == null || string.IsNullOrEmpty(linkLabel.Tag.ToString())))
            {
                return;
            }

            Comment comment = new Comment();
            comment.Time = DateTime.Now;
            // The text is trimmed, but the emptiness check above uses the untrimmed text, so text
            // of only spaces still creates a comment.
            comment.Text = tbComment.Text.Trim();

            if (_relatedElement != null)
            {
                comment.RelatedElementId = _relatedElement.Id;
            }

            if (panelReplyComment.Tag != null)
            {
                Comment replyComment = panelReplyComment.Tag as Comment;
                if (replyComment != null)
                {
                    comment.ReplyTo = replyComment.Id;
                }
            }

            // LinkText is copied whenever the link panel is visible, even if the link URL is
            // empty.
            if (panelLink.Visible)
            {
                if (linkLabel.Tag != null && !string.IsNullOrEmpty(linkLabel.Tag.ToString()))
                {
                    comment.Link = linkLabel.Tag.ToString();
                }
                comment.LinkText = linkLabel.Text;
            }

            // The panels are closed only after their data has been read, because closing them
            // clears linkLabel and panelReplyComment.Tag.
            if (panelLink.Visible)
            {
                CloseLinkPanel();
            }

            if (panelReplyComment.Visible)
            {
                CloseReplyPanel();
            }

            CommentEventArgs args = new CommentEventArgs();
            args.Comment = comment;
            // The box is cleared before the event is raised, so a handler sees an empty text box.
            tbComment.Text = string.Empty;

            OnCreateComment(this, args);
        }

        /// <summary>
        /// Collapsing the splitter panel to zero hides the strip that held the button above the
        /// browser.
        /// </summary>
        private void CloseNewCommentsButton()
        {
            btnNewComments.Visible = false;
            btnNewComments.Text = string.Empty;
            splitContainerWB.SplitterDistance = 0;
        }

        /// <summary>
        /// Leaves element mode. It clears the element and the collection, subtracts 23 from the
        /// splitter, closes any open reply or link panel, and resets the page filter button.
        /// Callers check that the panel is visible, because the subtraction happens regardless.
        /// </summary>
        private void CloseRelatedElementPanel()
        {
            _relatedElement = null;
            _comments = null;
            panelRelatedElement.Visible = false;
            splitContainer.SplitterDistance -= PANEL_RELATED_ELEMENT_HEIGHT;

            if (panelReplyComment.Visible)
            {
                CloseReplyPanel();
            }

            if (panelLink.Visible)
            {
                CloseLinkPanel();
            }

            if (webBrowser.Document != null)
            {
                webBrowser.Document.InvokeScript("changeFilterButtonColor", new object[] { -1, "" });
            }
        }

        /// <summary>
        /// Undoes exactly the shifts made by ShowReplyComment. For example, a text box at X 75 with
        /// a size of 160 by 24 goes back to X 40 with a size of 200 by 30. The link panel is closed
        /// too, because its position depends on the reply panel.
        /// </summary>
        private void CloseReplyPanel()
        {
            panelReplyComment.Visible = false;
            panelReplyComment.Tag = null;
            lbText.Text = string.Empty;
            lbUserName.Text = string.Empty;
            // Closing the reply panel also clears whatever text was typed.
            tbComment.Text = string.Empty;

            splitContainer.SplitterDistance -= PANEL_REPLY_COMMENT_HEIGHT;
            tbComment.Location = new System.Drawing.Point(tbComment.Location.X - 35, tbComment.Location.Y);
            tbComment.Size = new System.Drawing.Size(tbComment.Width + 40, tbComment.Height + 6);
            panelReplyComment.Location = new System.Drawing.Point(1, 1);

            if (panelLink.Visible)
            {
                CloseLinkPanel();
            }
        }

        /// <summary>
        /// Hides the link panel, clears its data, removes its 43 from the splitter, resets the
        /// panel to the top-left corner and widens it by 35.
        /// </summary>
        private void CloseLinkPanel()
        {
            panelLink.Visible = false;
            linkLabel.Tag = null;
            linkLabel.Text = string.Empty;

            splitContainer.SplitterDistance -= PANEL_LINK_HEIGHT;
            panelLink.Location = new System.Drawing.Point(0, 0);
            panelLink.Size = new System.Drawing.Size(panelLink.Width + 35, panelLink.Height);
        }

        /// <summary>
        /// Returns true only when a GET request to the URL answers with status 200; any exception
        /// gives false.
        /// </summary>
        private bool ExistPage(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
                else
                {
                    response.Close();
                }
            }
            catch (WebException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        private string GetValidLink(string txt)
        {
            Regex exp = new Regex(@"http://([\w+?\.\w+])+([a-zA-Z0-9\~\!\@\#\$\%\^\&amp;\*\(\)_\-\=\+\\\/\?\.\:\;\'\,]*)?", RegexOptions.IgnoreCase);
            MatchCollection matches = exp.Matches(txt);
            if (matches != null && matches.Count > 0)
            {
                return matches[0].Value;
            }

            return null;
        }

        /// <summary>
        /// Runs on the worker thread. A first GET request checks that the response is HTML, and
        /// then WebClient downloads the page to read its title. A failed request returns quietly,
        /// and any other exception is swallowed, so nothing appears when the title cannot be read.
        /// </summary>
        private void GetWebPageTitle()
        {
            try
            {
                HttpWebRequest request = WebRequest.Create(_link) as HttpWebRequest;
                if (request != null)
                {
                    // Sends no Windows credentials with the request.
                    request.UseDefaultCredentials = false;

                    HttpWebResponse response = null;
                    try
                    {
                        response = request.GetResponse() as HttpWebResponse;
                    }
                    catch (WebException)
                    {
                        return;
                    }

                    // AllKeys is checked first, so the indexer is read only when the header
                    // exists. Only content types starting with text/html go on to the download.
                    if (new List<string>(response.Headers.AllKeys).Contains("Content-Type") &&
                        response.Headers["Content-Type"].StartsWith(@"text/html"))
                    {
                        Uri url = new Uri(_link);

                        web.UseDefaultCredentials = false;
                        string title = web.DownloadString(_link);

                        // The lookbehind accepts a title tag with attributes, and the greedy
                        // middle runs to the last closing tag. For example, "<title>Home</title>"
                        // gives "Home". A missing or blank title gives an empty string, and
                        // nothing is shown.
                        string regString = @"(?<=<title.*>)([\s\S]*)(?=</title>)";
                        var regex = new Regex(regString, RegexOptions.IgnoreCase);
                        title = regex.Match(title).Value.Trim();
                        if (!String.IsNullOrEmpty(title))
                        {
                            // The panel is changed through Invoke because its controls belong to
                            // the UI thread; the worker waits until the update has finished.
                            this.Invoke((MethodInvoker)delegate()
                            {
                                ShowLinkInfo(title, _link);
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Nothing
            }
        }

        /// <summary>
        /// Opens the reply panel for a comment and remembers it in Tag, so CreateNewComment can set
        /// ReplyTo. Text that is empty falls back to LinkText. The stored text is HTML-encoded with
        /// emoticon img tags, so it is turned back into plain emoticon codes and decoded before it
        /// goes into the label.
        /// </summary>
        private void ShowReplyComment(Comment comment)
        {
            panelReplyComment.Tag = comment;
            string text = comment.Text;
            if (string.IsNullOrEmpty(text))
            {
                text = comment.LinkText;
            }
            lbText.Text = ReplaceEmoticonsByText(text);
            lbUserName.Text = comment.User.DisplayName;

            // The layout shifts happen only when the panel opens, so replying to another comment
            // only replaces the shown content. For example, a distance of 60 becomes 103, and the
            // text box moves from X 40 with width 200 to X 75 with width 160.
            if (!panelReplyComment.Visible)
            {
                splitContainer.SplitterDistance += PANEL_REPLY_COMMENT_HEIGHT;
                tbComment.Location = new System.Drawing.Point(tbComment.Location.X + 35, tbComment.Location.Y);
                tbComment.Size = new System.Drawing.Size(tbComment.Width - 40, tbComment.Height - 6);

                // With the element panel open, the reply panel is pushed down by that panel's
                // height; otherwise it sits at the top-left corner.
                if (panelRelatedElement.Visible)
                {
                    panelReplyComment.Location = new System.Drawing.Point(panelReplyComment.Location.X,
                        panelReplyComment.Location.Y + panelRelatedElement.Height);
                }
                else
                {
                    panelReplyComment.Location = new System.Drawing.Point(1, 1);
                }
            }
            panelReplyComment.Visible = true;
            pictureBox.Image = comment.User.Picture;

            // If a link is already shown, it is moved below the new reply panel.
            if (panelLink.Visible)
            {
                ShowLinkInfo();
            }

            tbComment.Focus();
        }

        /// <summary>
        /// Shows a fetched link title. The splitter grows only when the panel was hidden, but the
        /// label text and the Tag URL are replaced every time.
        /// </summary>
        private void ShowLinkInfo(string title, string url)
        {
            if (!panelLink.Visible)
            {
                splitContainer.SplitterDistance += PANEL_LINK_HEIGHT;
            }

            linkLabel.Size = new System.Drawing.Size(panelLink.Width - 3, linkLabel.Size.Height);
            linkLabel.Text = title;
            linkLabel.Tag = url;
            btnCloseLink.Visible = true;

            // Without a reply panel, the link panel goes to the corner at offset 3 and narrows by
            // 3. With a reply panel open and the link panel hidden, it goes below the reply panel,
            // indented by 35, without its close button. When both are already visible, its
            // position is kept.
            if (!panelReplyComment.Visible)
            {
                panelLink.Location = new System.Drawing.Point(0, 0);
                panelLink.Location = new System.Drawing.Point(panelLink.Location.X + 3, panelLink.Location.Y + 3);
                panelLink.Size = new System.Drawing.Size(panelLink.Width - 3, panelLink.Height);
            }
            else if (!panelLink.Visible)
            {
                btnCloseLink.Visible = false;
                panelLink.Location = new System.Drawing.Point(panelLink.Location.X + 35, panelReplyComment.Height);
                panelLink.Size = new System.Drawing.Size(panelLink.Width - 35, panelLink.Height);
            }

            // This step runs on every call while the element panel is visible, adding that panel's
            // height to Y.
            if (panelRelatedElement.Visible)
            {
                panelLink.Location = new System.Drawing.Point(panelLink.Location.X,
                    panelLink.Location.Y + panelRelatedElement.Height);
            }
            panelLink.Visible = true;
        }

        /// <summary>
        /// Used when a reply panel opens while a link is already shown. It moves the link panel 35
        /// to the right, places it at the reply panel's height and narrows it by 35.
        /// </summary>
        private void ShowLinkInfo()
        {
            btnCloseLink.Visible = true;
            panelLink.Location = new System.Drawing.Point(panelLink.Location.X + 35, panelReplyComment.Height);
            panelLink.Size = new System.Drawing.Size(panelLink.Width - 35, panelLink.Height);
        }

        /// <summary>
        /// Prepares a collection in place and recurses into Replies, so nested replies of any depth
        /// are prepared too. _diagramModel must be set, because its categories are read for every
        /// comment.
        /// </summary>
        private void UpdateCommentsInfo(CommentCollection collection)
        {
            foreach (var comment in collection)
            {
                // Text must not be null, because EncodeWithEmoticons splits it with Regex.
                comment.Text = EncodeWithEmoticons(comment.Text);
                if (comment.LinkText != null)
                {
                    // Decoding before encoding keeps text that was already encoded from being
                    // encoded twice. For example, both "a & b" and "a &amp; b" become "a &amp; b".
                    comment.LinkText = WebUtility.HtmlEncode(WebUtility.HtmlDecode(comment.LinkText));
                }
                // A category is matched by turning its Color into an int string and comparing it
                // with the comment's CategoryColor. For example, CategoryColor "5" selects the
                // category whose Color casts to 5.
                comment.Category = _diagramModel.CommentCategories.Find(value =>
                {
                    return ((int)value.Color).ToString().CompareTo(comment.CategoryColor) == 0;
                });

                // Only a non-empty element id gets an icon path; other comments keep whatever
                // RelatedElementImage they already had.
                if (comment.RelatedElementId != null && comment.RelatedElementId.Value.CompareTo(Guid.Empty) != 0)
                {
                    comment.RelatedElementImage = GetRelatedElementImage(comment.RelatedElementId.Value);
                }

                // The relative time is recomputed each time comments are shown, so it reflects the
                // moment of display.
                comment.TimeAgo = BusinessLogic.Util.DateTimeUtil.TimeAgo(comment.Time);

                if (comment.Replies != null && comment.Replies.Count > 0)
                {
                    UpdateCommentsInfo(comment.Replies);
                }
            }
        }

        private string EncodeWithEmoticons(string messageText)
        {
            // Because the pattern is a single capturing group, Regex.Split keeps each matched
            // emoticon in the result. Even indexes hold plain text and odd indexes hold one
            // emoticon. Example: "a<b :) c" splits to ["a<b ", ":)", " c"] and becomes "a&lt;b " +
            // an img tag + " c". Text must not be null, because Regex.Split throws on null.
            string[] parts = Regex.Split(messageText, @"(:'\(|:-O|:-o|:\)|:D|:d|;\)|:O|:o|:\$|:S|:s|:\(|:\||:p|:P|\([yYnN]\))");
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = (i % 2 == 0) ? WebUtility.HtmlEncode(parts[i]) : ReplaceEmoticons(parts[i]);
            }
            return string.Concat(parts);
        }

        /// <summary>
        /// Receives one emoticon token from EncodeWithEmoticons and returns a 16 by 16 img tag that
        /// points into the icons folder. Several codes share one image, for example :D and :d.
        /// </summary>
        private string ReplaceEmoticons(string messageText)
        {
            messageText = messageText.Replace(":)", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-).png"" />");
            messageText = messageText.Replace(":D", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-D.png"" />");
            messageText = messageText.Replace(":d", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-D.png"" />");
            messageText = messageText.Replace(";)", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\)).png"" />");
            messageText = messageText.Replace(":-O", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-O.png"" />");
            messageText = messageText.Replace(":-o", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-O.png"" />");
            messageText = messageText.Replace(":O", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-O.png"" />");
            messageText = messageText.Replace(":o", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-O.png"" />");
            messageText = messageText.Replace(":$", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-$.png"" />");
            messageText = messageText.Replace(":S", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-S.png"" />");
            messageText = messageText.Replace(":s", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-S.png"" />");
            messageText = messageText.Replace(":(", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-(.png"" />");
            messageText = messageText.Replace(":'(", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-'(.png"" />");
            messageText = messageText.Replace(":|", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-_.png"" />");
            messageText = messageText.Replace(":p", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-P.png"" />");
            messageText = messageText.Replace(":P", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-P.png"" />");
            messageText = messageText.Replace("(y)", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\Y.png"" />");
            messageText = messageText.Replace("(Y)", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\Y.png"" />");
            messageText = messageText.Replace("(n)", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\N.png"" />");
            messageText = messageText.Replace("(N)", "<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\N.png"" />");

            return messageText;
        }

        /// <summary>
        /// Reverses ReplaceEmoticons on already-encoded text and then HTML-decodes it, so the reply
        /// label shows plain text with emoticon codes.
        /// </summary>
        private string ReplaceEmoticonsByText(string messageText)
        {
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-).png"" />", ":)");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-D.png"" />", ":D");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-D.png"" />", ":d");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\)).png"" />", ";)");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-O.png"" />", ":-O");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-O.png"" />", ":-o");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-O.png"" />", ":O");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-O.png"" />", ":o");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-$.png"" />", ":$");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-S.png"" />", ":S");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-S.png"" />", ":s");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-(.png"" />", ":(");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-'(.png"" />", ":'(");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-_.png"" />", ":|");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-P.png"" />", ":p");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\-P.png"" />", ":P");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\Y.png"" />", "(y)");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\Y.png"" />", "(Y)");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\N.png"" />", "(n)");
            messageText = messageText.Replace("<img height=\"16\" width=\"16\" border=\"0\" src=\"" + icons + @"\N.png"" />", "(N)");

            return WebUtility.HtmlDecode(messageText);
        }

        /// <summary>
        /// Searches the diagrams in order and stops at the first one that contains the element. It
        /// returns an empty string when there is no model or the element is not found.
        /// </summary>
        private string GetRelatedElementImage(Guid relatedElementId)
        {
            if (_diagramModel == null)
            {
                return string.Empty;
            }

            GraphicalElementBase relatedElement = null;
            foreach (var diagram in this._diagramModel.Diagrams)
            {
                relatedElement = BPMN20ModelUtil.GetElementRecursive(diagram, relatedElementId);
                if (relatedElement != null)
                {
                    break;
                }
            }

            if (relatedElement != null)
            {
                return GetElementImage(relatedElement);
            }

            return string.Empty;
        }

        /// <summary>
        /// Return pressed anywhere in this control sends a comment, and the key is swallowed so the
        /// text box gets no line break. Combinations such as Shift+Return produce a different
        /// keyData and pass through to the base.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                CreateNewComment();
                return true;
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Picks a 16 pixel icon and returns its PNG path. Image and custom artifacts get their own
        /// picture, resized and named by element Id. Every other element uses the shape icon for
        /// its descriptor, so all elements of one type share a file.
        /// </summary>
        protected string GetElementImage(GraphicalElementBase element)
        {
            string fileName = string.Empty;
            System.Drawing.Image image = null;

            if (element.ElementType == ElementType.ImageArtifact)
            {
                ImageArtifact imageArtifact = (ImageArtifact)element;
                image = BitmapUtil.ResizeImage(imageArtifact.Picture, new System.Drawing.SizeF(16.0f, 16.0f));
                fileName = imageArtifact.Id.ToString();
            }
            else if (element.ElementType == ElementType.CustomArtifact)
            {
                CustomArtifact customArtifact = (CustomArtifact)element;
                image = BitmapUtil.ResizeImage(customArtifact.CustomArtifactType.Image, new System.Drawing.SizeF(16.0f, 16.0f));
                fileName = customArtifact.Id.ToString();
            }
            else
            {
                ElementDescriptor descriptor = BusinessLogic.ElementFactory.GetElementFactory().GetElementType(element);
                image = Resources.General.ShapeTypeUtil.Load16(descriptor);
                fileName = descriptor.ToString();
            }
            
            string imageFileName = _relatedElementImagesDirectory + fileName + ".png";

            // An existing file is reused as is. The path is returned even when no image was
            // available and nothing was written.
            if (!File.Exists(imageFileName))
            {
                if (image != null)
                {
                    if (!Directory.Exists(_relatedElementImagesDirectory))
                    {
                        Directory.CreateDirectory(_relatedElementImagesDirectory);
                    }

                    image.Save(imageFileName, System.Drawing.Imaging.ImageFormat.Png);
                }
            }

            return imageFileName;
        }
    }
}
