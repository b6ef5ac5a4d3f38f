/*
 * Shows a wizard page where the user picks a destination folder from a tree of document libraries
 * and their folder paths, and can ask for new folders. DocumentLibraries must be assigned before
 * List, because only the List setter builds the tree and it does nothing until both are set. Each
 * node's Tag holds the slash-joined path that Path and the folder events hand out, while node keys
 * hold a separate normalized path that the Path setter expects. Right-clicking the selected node
 * opens a one-item menu whose dialog raises CreateFolder. OnValidateFinish blocks finishing
 * without a selection and asks before finishing when List already holds the selected path plus the
 * model name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessLogic.Util;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.Misc;
using PrireNor.PM.Resources;
using Infragistics.Win.UltraWinEditors;
using PrireNor.PM.BusinessEntities;

namespace PrireNor.PM.UI.Controls.Property.Wizards.SharePoint.Steps
{
	/// <summary>
	/// Summary description for DocumentLibrary.
	/// </summary>
	public class DocumentLibrary : Vision.Forms.Wizard.SequentialWizard.CtrlSequentialWizardPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#region Controls
		private Infragistics.Win.UltraWinTree.UltraTree ultraTree;
		#endregion

		#region Attributes
		private static string ROOTNAME = Resources.UI.Controls.Messages.DocumentLibrary_Documents;
		/// <summary>
		/// Key of the root node; fillTree also strips this key plus "/" from folder keys, and
		/// BeforeSelect refuses to select the node with this key.
		/// </summary>
		private static string ROOTID = "DocLibrariesPrireNorProcessModeler";
		private static string MENU = "menu";
		/// <summary>
		/// Folder paths with '/'-separated segments; a path is placed under every library whose
		/// title text it contains.
		/// </summary>
		private List<string> list;
		private List<DocLibraryItem> documentLibraries;
		private UltraToolbarsManager contextMenuManager;
		private DiagramModel _model;		
		#endregion
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Web Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentLibrary));
			this.ultraTree = new Infragistics.Win.UltraWinTree.UltraTree();
			((System.ComponentModel.ISupportInitialize)(this.pnlPageContents)).BeginInit();
			this.pnlPageContents.SuspendLayout();
			this.tpPageContents.SuspendLayout();
			this.tpMoreInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTree)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlPageContents
			// 
			this.pnlPageContents.Controls.Add(this.ultraTree);
			this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.pnlPageContents.Style.BackColorGradientAngle = 90;
			this.pnlPageContents.Style.BorderBottomWidth = 1;
			this.pnlPageContents.Style.BorderLeftWidth = 1;
			this.pnlPageContents.Style.BorderRightWidth = 1;
			this.pnlPageContents.Style.BorderTopWidth = 1;
			this.pnlPageContents.Style.CornerDiameter = 4;
			this.pnlPageContents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.pnlPageContents.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
			this.pnlPageContents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.pnlPageContents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;

			pnlMoreInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
			pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
			pnlMoreInfo.Style.BackColor1.Color = System.Drawing.Color.Transparent;
			pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
			pnlMoreInfo.Style.BackColor2.Color = System.Drawing.Color.Transparent;
			pnlMoreInfo.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.MiddleCenter;
			pnlMoreInfo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			pnlMoreInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			pnlMoreInfo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			pnlMoreInfo.Style.GradientAngle = 90;
			// 
			// ultraTree
			// 
			resources.ApplyResources(this.ultraTree, "ultraTree");
			this.ultraTree.Name = "ultraTree";
			this.ultraTree.BeforeSelect += new Infragistics.Win.UltraWinTree.BeforeNodeSelectEventHandler(this.ultraTree_BeforeSelect);
			// 
			// DocumentLibrary
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.EnabledBack = true;
			this.EnabledCancel = true;
			this.EnabledFinish = true;
			this.Name = "DocumentLibrary";
			((System.ComponentModel.ISupportInitialize)(this.pnlPageContents)).EndInit();
			this.pnlPageContents.ResumeLayout(false);
			this.tpPageContents.ResumeLayout(false);
			this.tpMoreInfo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTree)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the document libraries shown in the tree
		/// </summary>
		public List<DocLibraryItem> DocumentLibraries
		{
			get{return this.documentLibraries;}
			set{this.documentLibraries = value;}
		}
		/// <summary>
		/// Gets or sets the folder paths and fills the tree with them
		/// </summary>
		public List<string> List
		{
			get{return this.list;}
			set{
				// A null value is ignored, so the previous list and tree stay; any other value
				// rebuilds the whole tree, which drops the current selection.
				if (value != null)
				{
					list = value;
					fillTree();
				}
			}
		}
		/// <summary>
		/// Path selected on Tree
		/// </summary>
		public string Path
		{
			get
			{
				if (ultraTree.SelectedNodes != null && ultraTree.SelectedNodes.Count > 0)
				{
					// Appends a slash to the Tag: a folder node tagged "Docs/A" yields "Docs/A/",
					// and a library node yields its title plus "/".
					return (ultraTree.SelectedNodes[0].Tag + "/");
				}
				else
				{
					return null;
				}
			}
			set
			{
				// The value must be a node key as built in fillTree (ending with "/"), not a Tag;
				// an unknown key leaves the selection as it is.
				if (ultraTree.Nodes.Count > 0 && existNode(ultraTree.Nodes[ROOTID], value))
				{
					UltraTreeNode snode = ultraTree.GetNodeByKey(value);
					// Expands every ancestor so the node is visible before it is selected and
					// focused.
					this.expandNode(snode);
					snode.Selected = true;
					ultraTree.Focus();
				}
			}
		}
		/// <summary>
		/// Gets or sets the diagram model to publish
		/// </summary>
		public DiagramModel DiagramModel
		{
			get{return this._model;}
			set{this._model = value;}
		}
		#endregion

		#region DocumentLibrary
		/// <summary>
		/// DocumentLibrary page
		/// </summary>
		public DocumentLibrary():base()
		{
			InitializeComponent();
			this.contextMenuManager = new UltraToolbarsManager();			
			this.contextMenuManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.WindowsXP;
			// OnToolClick does not check which tool was clicked; the menu holds only the
			// create-folder button.
			this.contextMenuManager.ToolClick += new ToolClickEventHandler(OnToolClick);
			PopupMenuTool pmenuTool = new PopupMenuTool(MENU);
			pmenuTool.AllowTearaway = false;
			this.contextMenuManager.Tools.Add(pmenuTool);
			ButtonTool but = new ButtonTool(Resources.UI.Controls.CaptionStrings.DocumentLibrary_CreateFolder);
			but.SharedProps.Caption = Resources.UI.Controls.CaptionStrings.DocumentLibrary_CreateFolder;
			but.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.Open_24x24;
			this.contextMenuManager.Tools.Add(but);
			// The button, keyed by its caption resource string, is registered with the manager
			// before the popup refers to it by that key.
			pmenuTool.Tools.AddTool(Resources.UI.Controls.CaptionStrings.DocumentLibrary_CreateFolder);
			this.ultraTree.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.ultraTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ultraTree_MouseUp);
		}
		#endregion

		#region expandNode
		/// <summary>
		/// expandNode
		/// </summary>
		private void expandNode(UltraTreeNode nodeP)
		{
			// Expands the node, then walks up through its parents and stops at a child of the
			// root, which fillTree already expands; for the root itself Parent is null, so the
			// next call does nothing.
			if (nodeP != null && ultraTree.Nodes.Count > 0)
			{
				nodeP.Expanded = true;
				if (nodeP.Parent != ultraTree.Nodes[0])
				{
					expandNode(nodeP.Parent);
				}
			}
		}
		#endregion

		#region fillTree
		/// <summary>
		/// fillTree
		/// </summary>
		private void fillTree()
		{
			// Does nothing until both lists are set, so DocumentLibraries must be assigned before
			// List.
			if (list != null && documentLibraries != null)
			{
				this.Cursor = Cursors.WaitCursor;
				this.ultraTree.Nodes.Clear();
				this.ultraTree.Nodes.Add(ROOTID, ROOTNAME);
				this.ultraTree.Nodes[ROOTID].Expanded = true;
				this.ultraTree.Nodes.Override.NodeStyle = NodeStyle.OptionSet;
				this.ultraTree.Nodes[ROOTID].LeftImages.Add(Resources.UI.Images.Examples);
				foreach (DocLibraryItem docLibraryItem in documentLibraries)
				{
					this.ultraTree.Nodes[0].Nodes.Add(docLibraryItem.Title, docLibraryItem.Title).Tag = docLibraryItem.Title;
					ultraTree.Nodes[0].Nodes[docLibraryItem.Title].Expanded = false;
					ultraTree.Nodes[0].Nodes.Override.NodeStyle = NodeStyle.OptionSet;
					this.ultraTree.Nodes[0].Nodes[docLibraryItem.Title].LeftImages.Add(Resources.UI.Images.Examples);
					foreach (string nodeName in list)
					{
						// Example: library "Docs" and path "Docs/A/B" split into "Docs", "A", "B";
						// segments equal to the title are skipped, "A" gets Tag "Docs/A", and its
						// child "B" gets Tag "Docs/A/B". The match is by substring, not by first
						// segment.
						if (nodeName.Contains(docLibraryItem.Title))
						{
							string[] nodeNames = nodeName.Split('/');
							UltraTreeNode parentNode = this.ultraTree.Nodes[0].Nodes[docLibraryItem.Title];
							for (int i = 0; i < nodeNames.Length; i++)
							{
								if (nodeNames[i] != docLibraryItem.Title)
								{
									// The key is the parent's FullPath plus the segment and a
									// slash, with backslashes turned into slashes and the root key
									// prefix removed.
									string fullPath = parentNode.FullPath + "/" + nodeNames[i] + "/";

									if (fullPath.Contains("\\"))
									{
										fullPath = fullPath.Replace("\\", "/");
									}

									if (fullPath.Contains(ROOTID + "/"))
									{
										fullPath = fullPath.Replace(ROOTID + "/", "");
									}

									// A folder shared by several paths, such as "A" in "Docs/A/B"
									// and "Docs/A/C", is added once, and the same key is never
									// added twice to one collection.
									if (!parentNode.Nodes.Exists(fullPath))
									{
										// The Tag holds the server path up to this folder, taken
										// from the path the node was first built from. Path and
										// CreateFolderSP read this Tag, not the key.
										parentNode.Nodes.Add(fullPath, nodeNames[i]).Tag = string.Join("/", nodeNames, 0, i + 1);
										parentNode.Nodes.Override.NodeStyle = NodeStyle.OptionSet;
										parentNode.Nodes[fullPath].LeftImages.Add(Resources.UI.Images.Examples);
									}
									// Descends into the node whether it was just added or already
									// existed, so later segments nest under it.
									parentNode = parentNode.Nodes[fullPath];
								}
							}
						}
					}
				}
				this.Cursor = Cursors.Default;
			}
		}
		#endregion

		#region ultraTree_MouseUp
		/// <summary>
		/// Opens the popup
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ultraTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The menu opens only on a right-button release over the node that is already
			// selected; a right-click anywhere else shows nothing.
			if (this.ultraTree.SelectedNodes != null && this.ultraTree.SelectedNodes.Count > 0 && e.Button == MouseButtons.Right)
			{
				if (this.ultraTree.SelectedNodes[0].UIElement != null)
				{
					Rectangle rect = this.ultraTree.SelectedNodes[0].UIElement.Rect;
					if (rect.Contains(new Point(e.X, e.Y)) == true)
					{
						this.contextMenuManager.ShowPopup(MENU, this);
					}
				}
			}
		}
		#endregion

		#region OnToolClick
		/// <summary>
		/// Asks for a folder name and creates the folder under the selected node.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			// Builds the name dialog from scratch on every click.
			DevComponents.DotNetBar.PanelEx pnlPanel = new DevComponents.DotNetBar.PanelEx();
			pnlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			pnlPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Windows2000;
			UltraLabel ulName = new UltraLabel();
			ulName.Location = new System.Drawing.Point(15, 25);
			ulName.Size = new System.Drawing.Size(55, 23);
			ulName.Text = Resources.UI.Controls.CaptionStrings.DocumentLibrary_Name;
			UltraTextEditor uteName = new UltraTextEditor();
			uteName.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
			uteName.Location = new System.Drawing.Point(70, 22);
			uteName.Size = new System.Drawing.Size(200, 100);
			uteName.MaximumSize = new System.Drawing.Size(200, 100);
			pnlPanel.Size = new System.Drawing.Size(280, 40);
			pnlPanel.Controls.Add(ulName);
			pnlPanel.Controls.Add(uteName);			
			ControlDialog ctrlDialog = new ControlDialog();
			ctrlDialog.Text = Resources.UI.Controls.CaptionStrings.DocumentLibrary_CreateFolder;
			ctrlDialog.Control = pnlPanel;
			ctrlDialog.MaximizeBox = false;
			ctrlDialog.MinimizeBox = false;
			ctrlDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
			if (ctrlDialog.ShowDialog() == DialogResult.OK)
			{
				// An empty name, a cancelled dialog or no selection ends here with no message.
				if (!string.IsNullOrEmpty(uteName.Text))
				{
					if (ultraTree.SelectedNodes != null && ultraTree.SelectedNodes.Count > 0)
					{
						CreateFolderSP(uteName.Text);
					}
				}
			}
		}
		#endregion

		#region OnValidateFinish
		/// <summary>
		/// Validates the selected folder before finishing
		/// </summary>
		public override void OnValidateFinish(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancels when nothing is selected; the folder check below still runs, and with Path
			// null the compared path is just the model name.
			if (ultraTree.SelectedNodes == null || ultraTree.SelectedNodes.Count == 0)
			{
				FrmMessageBox fmb = new FrmMessageBox(this, Resources.UI.Controls.CaptionStrings.DocumentLibrary_EmptyFolder,
					Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
					MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				fmb.ShowDialog();
				e.Cancel = true;
			}

			if (this._model != null && list != null)
			{
				// Example: Path "Docs/A/" and model name "Plan" give "Docs/A/Plan", compared with
				// each List entry through string.CompareTo.
				string folderModel = this.Path + this._model.Name;
				foreach (string sFolder in this.List)
				{
					if (sFolder.CompareTo(folderModel) == 0)
					{
						string msg = string.Format(Resources.UI.Messages.Step3_Path_FolderExists, folderModel);
						FrmMessageBox fmb = new FrmMessageBox(this, msg,
							Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk,
							MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
						// Answering Yes keeps finishing allowed and goes on checking; any other
						// answer cancels and stops the loop.
						if (fmb.ShowDialog() != DialogResult.Yes)
						{
							e.Cancel = true;
							break;
						}
					}
				}
			}
		}
		#endregion

		#region existNode
		/// <summary>
		/// existNode
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nodeName"></param>
		/// <returns></returns>
		private bool existNode(UltraTreeNode node, string nodeName)
		{
			// Depth-first search of the keys of the node and everything below it, returning true
			// at the first match.
			bool result = false;
			if (node.Key == nodeName)
			{
				return true;
			}
			else
			{
				foreach (UltraTreeNode tmpNode in node.Nodes)
				{
					if (tmpNode.Key == nodeName)
					{
						return true;
					}
					result = existNode(tmpNode, nodeName);
					if (result)
					{
						return true;
					}
				}
			}
			return result;
		}
		#endregion

		#region Methods and events for create and delete folder
		#region ultraTree_BeforeSelect
		/// <summary>
		/// ultraTree_BeforeSelect
		/// </summary>
		private void ultraTree_BeforeSelect(object sender, BeforeSelectEventArgs e)
		{
			// Cancels the whole selection when the root is among the new selections and clears its
			// option mark, so the root, which has no Tag, never becomes the target.
			foreach (Object o in e.NewSelections.All)
			{
				UltraTreeNode node = o as UltraTreeNode;
				if (node != null && node.Key == ROOTID)
				{
					node.CheckedState = System.Windows.Forms.CheckState.Unchecked;
					e.Cancel = true;
					return;
				}
			}
		}
		#endregion

		#region CreateFolderSP
		/// <summary>
		/// CreateFolderSP
		/// </summary>
		/// <param name="pathFolder"></param>
		/// <returns></returns>
		private bool CreateFolderSP(string pathFolder)
		{
			// Example: selected Tag "Docs/A" and name "New" give "Docs/A/New"; the tree is not
			// changed here and only rebuilds when List is set again.
			string libraryName = this.ultraTree.SelectedNodes[0].Tag + "/" + pathFolder;
			try
			{
				CreateFolderEventArgs createArgs = new CreateFolderEventArgs(libraryName);
				OnCreateFolder(this.ultraTree, createArgs);
			}
			catch (Exception ex)
			{
				// Shows the handler's exception message followed by the help text from resources,
				// then reports failure with false.
				string hlp = "<br/>" + string.Format(Resources.UI.Controls.Messages.SP_Help, Resources.UI.Links.SP_HelpLink);
				FrmMessageBox fmb = new FrmMessageBox(this, ex.Message + hlp,
					Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
					MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				fmb.ShowDialog();
				return false;
			}
			return true;
		}
		#endregion

		#region DeleteFolderSP
		/// <summary>
		/// DeleteFolderSP
		/// </summary>
		/// <param name="pathFolder"></param>
		/// <returns></returns>
		private bool DeleteFolderSP(string pathFolder)
		{
			// Unlike CreateFolderSP, exceptions from handlers are not caught here.
			if (this.ultraTree.SelectedNodes.Count > 0)
			{
				string libraryName = this.ultraTree.SelectedNodes[0].Tag + "/" + pathFolder;
				CreateFolderEventArgs createArgs = new CreateFolderEventArgs(libraryName);
				OnDeleteFolder(this.ultraTree, createArgs);
			}
			return true;
		}
		#endregion

		#region CreateFolder

		/// <summary>
		/// Create Folder
		/// </summary>
		public event System.EventHandler<CreateFolderEventArgs> CreateFolder;
		/// <summary>
		/// Create Folder
		/// </summary>
		protected virtual void OnCreateFolder(object sender, CreateFolderEventArgs e)
		{
			// Raises the event with this page as sender, whatever sender is passed in; with no
			// subscribers nothing happens.
			if (this.CreateFolder != null)
			{
				this.CreateFolder(this, e);
			}
		}
		#endregion

		#region DeleteFolder
		/// <summary>
		/// Delete Folder
		/// </summary>
		public event System.EventHandler<CreateFolderEventArgs> DeleteFolder;
		/// <summary>
		/// DeleteFolder
		/// </summary>
		protected virtual void OnDeleteFolder(object sender, CreateFolderEventArgs e)
		{
			// Raised with this page as sender and the same CreateFolderEventArgs type as
			// CreateFolder; with no subscribers nothing happens.
			if (this.DeleteFolder != null)
			{
				this.DeleteFolder(this, e);
			}
		}
		#endregion
		#endregion
	}
}
