/*
 * Edits one file attachment of a diagram element, kept as a single AttachmentAttributeValue and
 * shown as at most one item in the list view. When files are not linked, a chosen file is copied
 * into the model's attachments folder under the element id. When they are linked, only its path is
 * stored, and the checkbox can turn that path into one relative to the model file's folder.
 * Callers set Model, ElementId, Diagram and IsFileLinked before calling SetValue or adding a file,
 * because path building reads them. GetValue reads the item's tag back, and OpenFile, reached by
 * double click or the context menu, passes the resolved path to the OS.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinToolbars;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    public partial class AttachmentProperty : UserControl
    {
        #region Class Variables

        /// <summary>
        /// Current value shared by SetValue, GetValue, OpenFile, the add and delete handlers and
        /// the relative/absolute conversion; it may be null after a delete or a failed load.
        /// </summary>
        private AttachmentAttributeValue _attachment;
        private string _elementId;
        private DiagramModel _model;
        private UltraToolbarsManager _contextMenuManager;
        /// <summary>
        /// Chooses between copying the file into the repository (false) and storing a path to it
        /// (true); it changes path building in SetValue, OpenFile, the delete handler and the
        /// checkbox logic.
        /// </summary>
        private bool _isFileLinked;
        /// <summary>
        /// Only its Id is used, to locate the attachments folder; repository copies, deletes and
        /// the OpenFile fallback dereference it, so it must be set first.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN20.Collaboration _diagram;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the control and its context menu
        /// </summary>
        public AttachmentProperty()
        {
            InitializeComponent();

            // The toolbars manager exists only to host the right-click popup; any tool click is
            // routed to OpenFile.
            _contextMenuManager = new UltraToolbarsManager();
            _contextMenuManager.Style = ToolbarStyle.Office2007;
            _contextMenuManager.ToolClick += new ToolClickEventHandler(OnToolClick);

            PopupMenuTool menuTool = new PopupMenuTool("Menu");
            menuTool.AllowTearaway = false;
            _contextMenuManager.Tools.Add(menuTool);

            ButtonTool openTool = new ButtonTool("Open");
            openTool.SharedProps.Caption = Resources.UI.Controls.CaptionStrings.Attachments_OpenFile;
            openTool.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.Open_24x24;
            // A tool has to be registered with the manager before the popup can reference it by
            // its "Open" key.
            _contextMenuManager.Tools.Add(openTool);
            menuTool.Tools.AddTool("Open");

            this.ulvFiles.Items.Clear();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the diagram model
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DiagramModel Model
        {
            get { return _model; }
            set { this._model = value; }
        }

        /// <summary>
        /// Gets or sets the Element Id
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string ElementId
        {
            set { _elementId = value; }
        }

        /// <summary>
        /// Sets value for UI tooltip
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Message
        {
            set
            {
                // Null or empty text leaves any earlier tooltip in place; each non-empty value
                // creates another tooltip bound to the list.
                if (!String.IsNullOrEmpty(value))
                {
                    ControlTooltip toolTip = new ControlTooltip();
                    toolTip.Text = value;
                    toolTip.Control = this.ulvFiles;
                }
            }
        }

        /// <summary>
        /// Sets the filter for the file open dialog
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Filter
        {
            // Null or empty keeps the dialog's current filter.
            set { if (!String.IsNullOrEmpty(value)) openFile.Filter = value; }
        }

        /// <summary>
        /// Sets if the file will be linked instead of stored in a file repository
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsFileLinked
        {
            set
            {
                _isFileLinked = value;
                // In linked mode the control is given 44 pixels of height; otherwise it goes back
                // to the 22-pixel minimum also set in the designer.
                if (_isFileLinked)
                {
                    this.MinimumSize = new System.Drawing.Size(0, 44);
                    this.Height = 44;
                }
                else
                {
                    this.MinimumSize = new System.Drawing.Size(0, 22);
                    this.Height = 22;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public PrireNor.PM.BusinessEntities.BPMN20.Collaboration Diagram
        {
            set
            {
                _diagram = value;
            }
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Clones a file into the file repository
        /// </summary>
        /// <param name="fileName">fileName</param>
        /// <returns>AttachmentAttributeValue</returns>
        public AttachmentAttributeValue GetAttachedFile(string fileName)
        {
            AttachmentAttributeValue retValue = null;
            // Returns null, copying nothing, when the name is empty, ElementId or Model is unset,
            // or the source file does not exist.
            if (!string.IsNullOrEmpty(fileName) && _elementId != null && _model != null)
            {
                FileInfo fi = new FileInfo(fileName);
                if (fi.Exists)
                {
                    //Creating the directory
                    string directoryFullName = PersistenceUtil.GetFolderPath(_model, _diagram.Id, ModelerSpecialFolder.Attachments) + Path.DirectorySeparatorChar + _elementId + Path.DirectorySeparatorChar;
                    if (!Directory.Exists(directoryFullName))
                    {
                        //If the directory doesnt exist we create a new one
                        Directory.CreateDirectory(directoryFullName);
                    }
                    // Characters from GetValidatedName's list become spaces before the name is
                    // appended, e.g. "plan#2.pdf" is stored as "plan 2.pdf".
                    string name = GetValidatedName(fi.Name);
                    directoryFullName += name;

                    if (File.Exists(directoryFullName))
                    {
                        // An existing file is never overwritten; a numbered name such as "plan 2
                        // (1).pdf" is chosen instead.
                        directoryFullName = GetFileName(directoryFullName, 1);
                    }

                    retValue = new AttachmentAttributeValue();
                    // Content holds the full destination path and DisplayName only the final file
                    // name, which may differ from the source name after cleaning and numbering.
                    retValue.Content = directoryFullName;
                    FileInfo newFi = new FileInfo(directoryFullName);
                    retValue.DisplayName = newFi.Name;
                    File.Copy(fi.FullName, newFi.FullName);

                }
            }

            return retValue;
        }

        /// <summary>
        /// Gets the attachment value
        /// </summary>
        /// <returns></returns>
        public AttachmentAttributeValue GetValue()
        {
            if (_attachment == null)
            {
                _attachment = new AttachmentAttributeValue();
            }

            // A list item, when present, overrides the field, so the returned value is whatever
            // tag the item carries; with no item and no stored value a new empty value is
            // returned.
            if (this.ulvFiles.Items != null && ulvFiles.Items.Count > 0)
            {
                _attachment = (AttachmentAttributeValue)this.ulvFiles.Items[0].Tag;
            }

            return _attachment;
        }

        /// <summary>
        /// Called when the Open Tool is clicked on toolbar associated to the attachment property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnToolClick(object sender, ToolClickEventArgs e)
        {            
            OpenFile();
        }

        /// <summary>
        /// Open the file through the assigned application in the OS
        /// </summary>
        public void OpenFile()
        {
            string fileFullName = string.Empty;
            if (_attachment != null && !string.IsNullOrEmpty(_attachment.Content))
            {
                // The model folder is prepended only when the checkbox says Content is relative;
                // an absolute Content is used unchanged.
                if (_isFileLinked && chkRelativeUrl.Checked && _model != null && !string.IsNullOrEmpty(_model.Path))
                {
                    fileFullName = Path.Combine(Path.GetDirectoryName(_model.Path), _attachment.Content);
                }
                else
                {
                    fileFullName = _attachment.Content;
                }
            }
            else
            {
                // With no stored content the path is rebuilt from the attachments folder, element
                // id and active item, so this branch needs Diagram set and an active list item.
                fileFullName = PersistenceUtil.GetFolderPath(_model, _diagram.Id, ModelerSpecialFolder.Attachments) + Path.DirectorySeparatorChar + _elementId + Path.DirectorySeparatorChar + this.ulvFiles.ActiveItem.Value;
            }

            if (File.Exists(fileFullName))
            {
                try
                {
                    PrireNor.PM.BusinessLogic.Util.OS.OpenUrl(fileFullName);
                }
                catch (Exception ex)
                {
                    //Show the message in this way if the control isn't running inside the exe like in the uploader process.
                    MessageBoxPrireNor.Show(this, ex.Message, Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                //Show the message in this way if the control isn't running inside the exe like in the uploader process.

                MessageBoxPrireNor.Show(this, Resources.CustomProperties.Messages.ErrorFile, Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        /// <summary>
        /// Sets the the controls variables for enabling, disable or make it read only
        /// </summary>
        /// <param name="isReadOnly"></param>
        /// <param name="allowOpenFile"></param>
        public void SetIsReadOnly(bool isReadOnly, bool allowOpenFile)
        {
            this.btnAddAttach.Enabled = !isReadOnly;
            this.btnDeleteAttach.Enabled = !isReadOnly;

            // Read-only with opening allowed keeps the list enabled, so double click and the
            // context menu still open the file while add and delete stay disabled.
            if (isReadOnly && allowOpenFile)
            {
                this.ulvFiles.Enabled = true;
            }
            else
            {
                this.ulvFiles.Enabled = !isReadOnly;
            }
        }

        /// <summary>
        /// Sets the attachment value
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(AttachmentAttributeValue value)
        {
            // The list is cleared and the field replaced even when the new value is null, so null
            // empties the control.
            this.ulvFiles.Items.Clear();
            _attachment = value;

            if (value != null && !string.IsNullOrEmpty(value.Content) && _model != null && _elementId != null)
            {
                string folder = "";
                if (!_isFileLinked)
                {
                    // Repository files are looked up under "Files", the element id and the display
                    // name; in linked mode the full Content is shown as the name instead.
                    folder = "Files" + Path.DirectorySeparatorChar + _elementId + Path.DirectorySeparatorChar;
                }
                else
                {
                    _attachment.DisplayName = _attachment.Content;
                }                
                UltraListViewItem item = new UltraListViewItem(_attachment.DisplayName);

                FileInfo fi = null;
                try
                {
                    // The FileInfo is used only for its extension, to pick an icon; if the name
                    // cannot form a path, the value is dropped and no item is added.
                    fi = new FileInfo(folder + _attachment.DisplayName);
                }
                catch (Exception)
                {
                    fi = null;
                    _attachment = null;
                }

                if (fi != null)
                {
                    item.Value = _attachment.DisplayName;
                    item.Appearance.Image = GetImage(fi.Extension);
                    item.Tag = _attachment;
                    this.ulvFiles.Items.Add(item);

                    if (_isFileLinked && !String.IsNullOrEmpty(_model.Path))
                    {
                        string absoluteFileName = Path.Combine(Path.GetDirectoryName(_model.Path), _attachment.Content);
                        // The current directory is set to the executable's folder, so the
                        // File.Exists check on a relative Content below resolves against that
                        // folder.
                        System.IO.Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.ExecutablePath));
                        // The handler is detached so that setting the checkbox while loading does
                        // not rewrite Content through SetAbsoluteRelativeValue.
                        this.chkRelativeUrl.CheckedChanged -= chkRelativeUrl_CheckedChanged;
                        // The box is checked only when Content is not found as given but is found
                        // under the model folder, e.g. "docs\a.pdf" existing beside the model
                        // file.
                        chkRelativeUrl.Checked = File.Exists(_attachment.Content) ? false : File.Exists(absoluteFileName);
                        this.chkRelativeUrl.CheckedChanged += chkRelativeUrl_CheckedChanged;
                    }
                }



            }
            
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the file name of the file to be stored
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="cont"></param>
        /// <returns></returns>
        private string GetFileName(string fileName, int cont)
        {
            // The numbered name is always built from the original path, so each recursion only
            // changes cont: with "a.txt" and "a (1).txt" present, cont 1 gives "a (1).txt", which
            // exists, and the call with 2 returns "a (2).txt".
            FileInfo fi = new FileInfo(fileName);

            if (fi.Exists)
            {
                string directory = fi.DirectoryName;
                string newFilenameFormat = "{0} ({1}){2}";
                string filename = Path.GetFileNameWithoutExtension(fi.Name);

                string file = Path.Combine(directory, String.Format(newFilenameFormat, filename, cont++, fi.Extension));
                FileInfo newNameFi = new FileInfo(file);
                if (newNameFi.Exists)
                {
                    return GetFileName(fileName, cont);
                }
                return file;
            }

            return fileName;
        }

        /// <summary>
        /// Retrieves the correct image given the file extension
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        private System.Drawing.Image GetImage(string extension)
        {
            System.Drawing.Image retValue = null;

            // Unlisted extensions return null, leaving the item without an icon.
            if ((extension.ToLower()) == ".doc" || (extension.ToLower()) == ".docx")
            {
                retValue = Resources.UI.Controls.Images.DOC_16x16;
            }
            else if ((extension.ToLower()) == ".ppt" || (extension.ToLower()) == ".pptx")
            {
                retValue = Resources.UI.Controls.Images.PPT_16x16;
            }
            else if ((extension.ToLower()) == ".xls" || (extension.ToLower()) == ".xlsx")
            {
                retValue = Resources.UI.Controls.Images.XLS_16x16;
            }
            else if ((extension.ToLower()) == ".pdf")
            {
                retValue = Resources.UI.Controls.Images.PDF_16x16;
            }
            else if ((extension.ToLower()) == ".jpg" || (extension.ToLower()) == ".jpeg")
            {
                retValue = Resources.UI.Controls.Images.JPEG_16x16;
            }
            else if ((extension.ToLower()) == ".bmp")
            {
                retValue = Resources.UI.Controls.Images.BMP_16x16;
            }
            else if ((extension.ToLower()) == ".png")
            {
                retValue = Resources.UI.Controls.Images.PNG_16x16;
            }
            else if ((extension.ToLower()) == ".gif")
            {
                // GIF files are shown with the PNG icon.
                retValue = Resources.UI.Controls.Images.PNG_16x16;
            }
            else if ((extension.ToLower()) == ".txt")
            {
                retValue = Resources.UI.Controls.Images.TXT_16x16;
            }

            return retValue;
        }

        /// <summary>
        /// Replace illegal characters for windows name ending
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetValidatedName(string name)
        {
            // The loop walks a copy of the original characters while Replace changes every
            // occurrence of a matched character at once, e.g. "a+b(1).txt" becomes "a b 1 .txt".
            char[] charArray = name.ToCharArray();

            foreach (char cadena in charArray)
            {
                switch (cadena)
                {
                    case '+': 
                    case '\\': 
                    case '/': 
                    case ':': 
                    case '*': 
                    case '?': 
                    case '\"': 
                    case '<': 
                    case '>': 
                    case '#': 
                    case '%': 
                    case '(': 
                    case ')': 
                    case '&': 
                        name = name.Replace(cadena, char.Parse(" ")); 
                        break;
                    default:
                        break;
                }
            }

            return name;
        }

        /// <summary>
        /// Sets the absolute o relative url value in the property
        /// </summary>
        private void SetAbsoluteRelativeValue()
        {
            // Conversion applies only to linked files with a saved model and non-empty content;
            // otherwise the value is left untouched.
            if (!_isFileLinked || _model == null || String.IsNullOrEmpty(_model.Path) || _attachment == null || String.IsNullOrEmpty(_attachment.Content))
            {
                return;
            }

            string modelPath = Path.GetDirectoryName(_model.Path);
            if (chkRelativeUrl.Checked)
            {
                //make relative
                string modelPrefix = modelPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? modelPath : modelPath + Path.DirectorySeparatorChar;
                // The comparison is case-sensitive; a path outside the model folder stays
                // absolute. Example: model "C:\m\x.bpm" and Content "C:\m\docs\a.pdf" give
                // "docs\a.pdf".
                if (_attachment.Content.StartsWith(modelPrefix))
                {
                    _attachment.Content = _attachment.Content.Substring(modelPrefix.Length);

                    if (ulvFiles.Items.Count > 0)
                    {
                        UltraListViewItem item = ulvFiles.Items[0];
                        item.Value = _attachment.Content;
                    }
                }
            }
            else
            {
                //make absolute
                string fileAbsolute = Path.Combine(modelPath, _attachment.Content);
                // Converting back happens only if the combined path exists, so a relative Content
                // that cannot be resolved stays relative.
                if (File.Exists(fileAbsolute))
                {
                    _attachment.Content = fileAbsolute;

                    if (ulvFiles.Items.Count > 0)
                    {
                        UltraListViewItem item = ulvFiles.Items[0];
                        item.Value = _attachment.Content;
                    }
                }
            }
        }

        #endregion

        #region Events

        private void btnAddAttach_Click(object sender, EventArgs e)
        {
            // The chosen file is processed in the FileOk handler, not here.
            openFile.ShowDialog();
        }

        private void btnDeleteAttach_Click(object sender, EventArgs e)
        {
            // With no list item, nothing is deleted and the stored value is kept.
            if (this.ulvFiles.Items != null && ulvFiles.Items.Count > 0)
            {
                //Remove from file repository
                if (!_isFileLinked)
                {
                    // Only repository copies are deleted from disk; a linked file is merely
                    // forgotten.
                    string fileFullName = PersistenceUtil.GetFolderPath(_model, _diagram.Id, ModelerSpecialFolder.Attachments) + Path.DirectorySeparatorChar + _elementId + Path.DirectorySeparatorChar;

                    try
                    {
                        FileInfo fi = new FileInfo(fileFullName + ulvFiles.Items[0].Value);
                        if (fi.Exists)
                        {
                            fi.Delete();
                        }
                    }
                    catch (Exception)
                    {
                        
                    }
                }

                // The value is cleared even if the file could not be deleted.
                _attachment = null;
                this.ulvFiles.Items.Clear();
            }
        }

        private void chkRelativeUrl_CheckedChanged(object sender, EventArgs e)
        {
            SetAbsoluteRelativeValue();
        }

        private void openFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            if (_model != null)
            {
                // This check passes for any non-null name.
                if (openFile.FileName != null || !String.IsNullOrEmpty(openFile.FileName))
                {
                    // The new file replaces the single existing item; with repository storage a
                    // failed copy leaves the list empty and the value null.
                    this.ulvFiles.Items.Clear();
                    FileInfo fi = new FileInfo(openFile.FileName);

                    //Adding the selected file
                    if (!_isFileLinked)
                    {
                        _attachment = GetAttachedFile(openFile.FileName);
                    }                    
                    else
                    {
                        _attachment = new AttachmentAttributeValue();
                        _attachment.Content = fi.FullName;
                        _attachment.DisplayName = fi.FullName;
                    }
                    

                    if (_attachment != null)
                    {
                        UltraListViewItem item = new UltraListViewItem(_attachment.DisplayName);
                        item.Value = _attachment.DisplayName;
                        item.Appearance.Image = GetImage(fi.Extension);
                        item.Tag = _attachment;
                        ulvFiles.Items.Add(item);

                        if (_isFileLinked && !String.IsNullOrEmpty(_model.Path) && !String.IsNullOrEmpty(_attachment.Content))
                        {
                            string modelFolder = Path.GetDirectoryName(_model.Path).ToLower();
                            // The prefix test ignores case and adds one trailing separator, e.g.
                            // "C:\M\Docs\a.pdf" counts as inside "c:\m".
                            chkRelativeUrl.Checked = _attachment.Content.ToLower().StartsWith(modelFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
                        }
                    }

                    // Setting Checked raises CheckedChanged only when the state actually changes,
                    // so the conversion is also called directly here; a second run finds nothing
                    // left to change.
                    SetAbsoluteRelativeValue();
                }
            }
        }

        private void ulvFiles_ItemDoubleClick(object sender, ItemDoubleClickEventArgs e)
        {
            OpenFile();
        }

        private void ulvFiles_MouseUp(object sender, MouseEventArgs e)
        {
            // The menu opens only on a right-click inside the rectangle of a single selected item.
            if (this.ulvFiles.SelectedItems.Count == 1 && e.Button == MouseButtons.Right)
            {
                System.Drawing.Rectangle itemRect = ulvFiles.SelectedItems[0].UIElement.Rect;
                if (itemRect.Contains(new System.Drawing.Point(e.X, e.Y)))
                {
                    _contextMenuManager.ShowPopup("Menu", this);
                }
            }
        }

        #endregion
    }
}
