using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.UI.Controls.Common;

using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinToolbars;
using DevComponents.DotNetBar;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;


namespace PrireNor.PM.UI.Controls.Explorer
{
	/// <summary>
	/// Summary description for ProjectExplorer.
	/// </summary>
	public class ProjectExplorer : System.Windows.Forms.UserControl, IDiagramView, IDiagramEvents
	{
		#region Attributes

		private UltraTree projectTree;
		private DevComponents.DotNetBar.PanelEx panContent;
		private System.ComponentModel.Container components = null;
		private Project project;
        
		private UltraToolbarsManager contextMenuManager;

		#endregion
		
		#region Disposing

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are disposed; contextMenuManager is created in the
			// constructor and not added to components.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
            this.panContent = new DevComponents.DotNetBar.PanelEx();
            this.projectTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.panContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectTree)).BeginInit();
            this.SuspendLayout();
            // 
            // panContent
            // 
            this.panContent.CanvasColor = System.Drawing.SystemColors.Control;
            this.panContent.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.panContent.ColorScheme.ItemDesignTimeBorder = System.Drawing.Color.Black;
            this.panContent.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panContent.Controls.Add(this.projectTree);
            this.panContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panContent.Location = new System.Drawing.Point(0, 0);
            this.panContent.Name = "panContent";
            this.panContent.Size = new System.Drawing.Size(288, 432);
            this.panContent.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panContent.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panContent.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panContent.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panContent.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panContent.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panContent.Style.GradientAngle = 90;
            this.panContent.TabIndex = 0;
            // 
            // projectTree
            // 
            this.projectTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projectTree.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.projectTree.Location = new System.Drawing.Point(0, 0);
            this.projectTree.Name = "projectTree";
            this.projectTree.NodeConnectorColor = System.Drawing.SystemColors.ControlDark;
            this.projectTree.Size = new System.Drawing.Size(288, 432);
            this.projectTree.TabIndex = 0;
            this.projectTree.ValidateLabelEdit += new Infragistics.Win.UltraWinTree.ValidateLabelEditEventHandler(this.projectTree_ValidateLabelEdit);
            this.projectTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.projectTree_MouseUp);
            this.projectTree.DoubleClick += new System.EventHandler(this.ProjectTree_DoubleClick);
            // 
            // ProjectExplorer
            // 
            this.Controls.Add(this.panContent);
            this.Name = "ProjectExplorer";
            this.Size = new System.Drawing.Size(288, 432);
            this.panContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.projectTree)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		
		public ProjectExplorer()
		{
			InitializeComponent();

			// The context menu is built in code: the popup "Menu" and its buttons must be
			// registered with the manager before being referenced by key in
			// contextMenu.Tools.AddTool.
			contextMenuManager = new UltraToolbarsManager();
			contextMenuManager.Style = ToolbarStyle.ExplorerBarToolbar;
			contextMenuManager.ToolClick += new ToolClickEventHandler(OnToolClick);

			PopupMenuTool contextMenu = new PopupMenuTool("Menu");
			contextMenu.AllowTearaway = false;

			contextMenuManager.Tools.Add(contextMenu);

			// Tool keys "Edit" and "Remove" must match the keys tested in OnToolClick.
			ButtonTool butEdit = new ButtonTool("Edit");
			ButtonTool butRemove = new ButtonTool("Remove");

			butEdit.SharedProps.Caption = PrireNor.PM.Resources.UI.Controls.CaptionStrings.ProjectExplorer_EditMenu;
			butEdit.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.document_edit;

			butRemove.SharedProps.Caption = PrireNor.PM.Resources.UI.Controls.CaptionStrings.ProjectExplorer_RemoveMenu;
			butRemove.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.document_delete;

			contextMenuManager.Tools.Add(butEdit);
			contextMenuManager.Tools.Add(butRemove);

			contextMenu.Tools.AddTool("Edit");
			contextMenu.Tools.AddTool("Remove");
		}

		#region Events

		#region Explorer events
		/// <summary>
		/// Diagram Double-Click
		/// </summary>
		[Category("Project Explorer")]
		public event EventHandler<DiagramEventArgs> DiagramDoubleClick;

		#endregion

		#region Modelling events
		/// <summary>
		/// Adding an element to the diagram event
		/// </summary>
		public event EventHandler<GraphicalElementEventArgs> AddingElement;
		/// <summary>
		/// Attaching an event to an activity event
		/// </summary>
		public event EventHandler<AttachedEventEventArgs> AttachingEvent;
		/// <summary>
		/// Change a diagram connector event
		/// </summary>
		public event EventHandler<ConnectingObjectEventArgs> ChangingConnector;
		/// <summary>
		/// Change a diagram properties event
		/// </summary>
		public event EventHandler<DiagramEventArgs> ChangingDiagramProperties;
		/// <summary>
		/// Change an element font event
		/// </summary>
		public event EventHandler<GraphicalElementEventArgs> ChangingElementFont;
		/// <summary>
		/// Change an element location event
		/// </summary>
		public event EventHandler<GraphicalElementEventArgs> ChangingElementLocation;
		/// <summary>
		/// Change an element color event
		/// </summary>
		public event EventHandler<GraphicalElementEventArgs> ChangingElementColor;
		/// <summary>
		/// Change an element size event
		/// </summary>
		public event EventHandler<GraphicalElementEventArgs> ChangingElementSize;
		/// <summary>
		/// Change an element type event
		/// </summary>
		public event EventHandler<GraphicalElementEventArgs> ChangingElementType;
		/// <summary>
		/// Cut and delete the elements preserving the relations between them
		/// </summary>
		public event EventHandler<ElementCollectionEventArgs> DoingCut;
		/// <summary>
		/// Paste event. Validate any paste option
		/// </summary>
		public event EventHandler<PasteEventArgs> DoingPaste;
		/// <summary>
		/// Refactor an element into another type
		/// </summary>
		public event EventHandler<RefactorEventArgs> DoingRefactor;
		/// <summary>
		/// Moving a process through lanes
		/// </summary>
		public event EventHandler<GraphicalElementEventArgs> MovingProcess;
		/// <summary>
		/// Removing an element from the diagram event
		/// </summary>
		public event EventHandler<GraphicalElementEventArgs> RemovingElement;
		/// <summary>
		/// Removing a process from the diagram event 
		/// (not from lane)
		/// </summary>
		public event EventHandler<GraphicalElementEventArgs> RemovingProcess;
		
		#endregion

		#endregion

		#region Event Handling

		#region Explorer events
		/// <summary>
		/// Raise diagram double-click event
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDiagramDoubleClick(DiagramEventArgs e)
		{
			// Raises DiagramDoubleClick only when a handler is attached.
			if (DiagramDoubleClick != null)
				DiagramDoubleClick(this, e);
		}
		#endregion

		#region Modelling events
		/// <summary>
		/// Raise adding element event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnAddingElement(GraphicalElementEventArgs args)
		{
			if(AddingElement != null)
				AddingElement(this, args);
		}
		/// <summary>
		/// Raise attaching event event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnAttachingEvent(AttachedEventEventArgs args)
		{
			if(AttachingEvent != null)
				AttachingEvent(this, args);
		}
		/// <summary>
		/// Raise change diagram properties event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnChangingDiagramProperties(DiagramEventArgs args)
		{
			if(ChangingDiagramProperties != null)
				ChangingDiagramProperties(this, args);
		}
		/// <summary>
		/// Raise changing element font event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnChangingElementFontName(GraphicalElementEventArgs args)
		{
			if(ChangingElementFont != null)
				ChangingElementFont(this, args);
		}
		/// <summary>
		/// Raise changing element location event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnChangingElementLocation(GraphicalElementEventArgs args)
		{
			if(ChangingElementLocation != null)
				ChangingElementLocation(this, args);
		}
		/// <summary>
		/// Raises changing connector event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnChangingConnector(ConnectingObjectEventArgs args)
		{
			if(ChangingConnector != null)
				ChangingConnector(this, args);
		}
		/// <summary>
		/// Raises changing element color event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnChangingElementColor(GraphicalElementEventArgs args)
		{
			if(ChangingElementColor != null)
				ChangingElementColor(this, args);
		}
		/// <summary>
		/// Raise changing element size event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnChangingElementSize(GraphicalElementEventArgs args)
		{
			if(ChangingElementSize != null)
				ChangingElementSize(this, args);
		}
		/// <summary>
		/// Raise changing elment type event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnChangingElementType(GraphicalElementEventArgs args)
		{
			if(ChangingElementType != null)
				ChangingElementType(this, args);
		}
		/// <summary>
		/// Raise doing cut event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnDoingCut(ElementCollectionEventArgs args)
		{
			if (DoingCut != null)
				DoingCut(this, args);
		}
		/// <summary>
		/// Raise doing paste event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnDoingPaste(PasteEventArgs args)
		{
			if(DoingPaste != null)
				DoingPaste(this, args);
		}
		/// <summary>
		/// Raise doing refactor event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnDoingRefactor(RefactorEventArgs args)
		{
			if(DoingRefactor != null)
				DoingRefactor(this, args);
		}
		/// <summary>
		/// Moving a process through lanes
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnMovingProcess(GraphicalElementEventArgs args)
		{
			if(MovingProcess != null)
				MovingProcess(this, args);
		}
		/// <summary>
		/// Raise removing element event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnRemovingElement(GraphicalElementEventArgs args)
		{
			if(RemovingElement != null)
				RemovingElement(this, args);
		}
		/// <summary>
		/// Raise removing process event
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnRemovingProcess(GraphicalElementEventArgs args)
		{
			if(RemovingProcess != null)
				RemovingProcess(this, args);
		}
		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// Explorer project
		/// </summary>
		public Project Project
		{
			// Assigning the project always rebuilds the whole tree, even when the same project is
			// set again.
			set
			{
				project = value;
				loadProject();
			}
			get{return project;}
		}

		#endregion
		
		#region Methods

		#region Private methods
		
		/// <summary>
		/// Clear project tree
		/// </summary>
		private void clear()
		{
			//Clear project tree
			projectTree.Nodes.Clear();
		}

		/// <summary>
		/// Load the project
		/// </summary>
		private void loadProject()
		{
			//Clear
			clear();

			// Setting a null project leaves the tree empty.
			if(project != null)
			{
				//Add the project node as the root node
				UltraTreeNode projectNode = new UltraTreeNode("root", project.Name);
				projectNode.LeftImages.Add(Resources.UI.Controls.Images.Project_16);

				//Add the rest of nodes as children
				foreach (BusinessProcessDiagram diagram in project.Diagrams)
				{
					// The node key is the diagram Id so OnDiagramAdded and OnDiagramRemoved can
					// find the node later by key.
					UltraTreeNode diagramNode = new UltraTreeNode(diagram.Id.ToString(), diagram.Name);
					diagramNode.LeftImages.Add(Resources.UI.Controls.Images.Diagram_16);

					//The node hold the diagram
					diagramNode.Tag = diagram;

					projectNode.Nodes.AddRange(new UltraTreeNode[] {diagramNode});
				}

				//Add root node to the tree
				projectTree.Nodes.AddRange(new UltraTreeNode[] {projectNode});
				// Expanding after the root is added to the tree shows all diagrams at once.
				projectNode.Expanded = true;
			}
		}
		
		#endregion
		
		#region Public methods

		#region Events

		#region Event Handling

		#region Project Explorer Events
		
		/// <summary>
		/// User wants to execute an action in the explorer
		/// </summary>
		protected virtual void OnToolClick(object sender, ToolClickEventArgs e)
		{
			try
			{
				// Acts on the first selected node; "Edit" starts label editing, whose result is
				// checked in projectTree_ValidateLabelEdit.
				SelectedNodesCollection selectedNodes = projectTree.SelectedNodes;

				if (selectedNodes != null && selectedNodes.Count > 0)
				{
					UltraTreeNode n = selectedNodes[0];

					if (n != null)
					{
						if(e.Tool.Key == "Edit")
						{
							n.BeginEdit();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure is shown to the user instead of propagating out of the menu click.
				MessageBoxPrireNor.Show(this, ex.Message,
					"PrireNor Process Modeler",
					MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}
		
		/// <summary>
		/// Mouse up event to show the context menu
		/// </summary>
		private void projectTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Uses the current cursor position rather than e.Location, converted to tree client
			// coordinates.
			UltraTreeNode node = projectTree.GetNodeFromPoint(projectTree.PointToClient(Cursor.Position));
			//Show dialog box
			if(node != null && !node.IsRootLevelNode 
				&& (e.Button == MouseButtons.Right))
			{
				contextMenuManager.ShowPopup("Menu", this);
			}
		}

		/// <summary>
		/// Show diagram properties
		/// </summary>
		private void ProjectTree_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking the root raises nothing because its Tag is not a diagram.
			UltraTreeNode node = projectTree.GetNodeFromPoint(projectTree.PointToClient(Cursor.Position));
			//Show dialog box
			if(node != null)
			{
				BusinessProcessDiagram diagram = node.Tag as BusinessProcessDiagram;
				if (diagram != null)
					OnDiagramDoubleClick(new DiagramEventArgs(diagram));
			}
		}

		/// <summary>
		/// Validate the new name of a diagram
		/// </summary>
		private void projectTree_ValidateLabelEdit(object sender, Infragistics.Win.UltraWinTree.ValidateLabelEditEventArgs e)
		{
			SelectedNodesCollection selectedNodes = projectTree.SelectedNodes;

			BusinessProcessDiagram diagram;
			if (selectedNodes != null && selectedNodes.Count > 0 && selectedNodes[0].Tag is BusinessProcessDiagram)
			{
				// Rename is accepted only when the text is non-empty, unique among diagram nodes
				// and passes validateName; any failure shows one message and cancels the edit, so
				// the node keeps its old label.
				if (e.LabelEditText != "" && !existNameDiagram(e.LabelEditText) && validateName(e.LabelEditText))
				{
					diagram = selectedNodes[0].Tag as BusinessProcessDiagram;
					// The change is sent as a clone carrying the old Id and the new name; the tree
					// node's Tag and label are not rewritten here, so listeners of
					// ChangingDiagramProperties decide whether the rename takes effect.
					BusinessProcessDiagram clonedDiagram = (BusinessProcessDiagram)diagram.Clone();
					clonedDiagram.Id = diagram.Id;
					clonedDiagram.Name = e.LabelEditText;

					DiagramEventArgs args = new DiagramEventArgs(clonedDiagram);
					OnChangingDiagramProperties(args);
				} 
				else
				{
					MessageBoxPrireNor.Show(this, Resources.UI.Controls.Messages.ElementProperties_EmptyNameError,
						"Error",MessageBoxButtons.OK,MessageBoxIcon.Information);

					// Cancelling keeps the tree in edit mode rejected, leaving the previous label
					// in place.
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Validate the diagram name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private bool validateName(string name)
		{
			// An empty string passes this check, so the caller tests for "" separately.
			char [] chars = name.ToCharArray();

			//Verify that the characters of the name are valid
			foreach (char c in chars)
			{
				// Only digits 0-9, letters A-Z and a-z, the space (32) and the null char (0) pass;
				// for example "Order 2" is accepted while "Order-2" fails on '-' (45) and "Café"
				// fails on 'é' (above 122).
				if ((c > 0 && c < 32)
					|| (c > 32 && c < 48)
					|| (c > 57 && c < 65)
					|| (c > 90 && c < 97)
					|| (c > 122))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Existe el nombre de la Diagrama
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private bool existNameDiagram(string name)
		{
			// Compares against the text of every node one level under each root node, i.e. all
			// diagram names shown; the comparison is case-sensitive, so "Sales" and "sales" count
			// as different.
			foreach(UltraTreeNode n in projectTree.Nodes)
			{
				foreach(UltraTreeNode sn in n.Nodes)
				{
					// The node being renamed still holds its old text, so re-entering the
					// unchanged name is reported as already existing and the edit is cancelled.
					if(sn.Text == name)
						return true;
				}
			}
			return false;
		}
		#endregion

		#region Modelling events
		/// <summary>
		/// Validate changing a connector
		/// </summary>
		/// <param name="args"></param>
		public void OnConnectorChanged(ConnectingObjectEventArgs args)
		{
			
		}
		/// <summary>
		/// A new diagram has been recently added
		/// </summary>
		/// <param name="args"></param>
		public void OnDiagramAdded(DiagramEventArgs args)
		{
			// Nothing is added when no project is loaded, because the root node keyed "root" only
			// exists after loadProject ran with a non-null project.
			if(projectTree.Nodes.IndexOf("root") >= 0)
			{
				UltraTreeNode unodeProject = projectTree.Nodes["root"];

				// Node keys are diagram Ids, so a diagram already shown is not added twice when
				// the event arrives more than once.
				if(! unodeProject.Nodes.Exists(args.Diagram.Id.ToString()))
				{
					UltraTreeNode unode = new UltraTreeNode(args.Diagram.Id.ToString(), args.Diagram.Name);
					unode.LeftImages.Add(Resources.UI.Controls.Images.Diagram_16);

					unode.Tag = args.Diagram;

					unodeProject.Nodes.AddRange(new UltraTreeNode[] {unode});
				}
			}
		}
		/// <summary>
		/// A diagram has been recently modified
		/// </summary>
		/// <param name="args"></param>
		public void OnDiagramPropertiesChanged(DiagramEventArgs args)
		{
			
		}
		/// <summary>
		/// A diagram has been recently removed
		/// </summary>
		/// <param name="args"></param>
		public void OnDiagramRemoved(DiagramEventArgs args)
		{
			// Looks the node up by the diagram Id key used when nodes are created; an unknown Id
			// is ignored.
			UltraTreeNode unode = projectTree.GetNodeByKey(args.Diagram.Id.ToString());
				
			if(unode != null)
			{
				unode.Remove();
			}
		}
		/// <summary>
		/// A new element has been recently added
		/// </summary>
		/// <param name="args"></param>
		public void OnElementAdded(GraphicalElementEventArgs args)
		{
			
		}
		/// <summary>
		/// An element has recently changed its container
		/// </summary>
		/// <param name="args"></param>
		public void OnElementContainerChanged(GraphicalElementEventArgs args)
		{
			
		}
		/// <summary>
		/// An element has recently changed its font name
		/// </summary>
		/// <param name="args"></param>
		public void OnElementFontChanged(GraphicalElementEventArgs args)
		{
			
		}
		/// <summary>
		/// An element has been recently moved
		/// </summary>
		/// <param name="args"></param>
		public void OnElementLocationChanged(GraphicalElementEventArgs args)
		{
			
		}
		/// <summary>
		/// An element's properties have recently been modified
		/// </summary>
		/// <param name="args"></param>
		public void OnElementPropertiesChanged(GraphicalElementEventArgs args)
		{
			
		}
		/// <summary>
		/// An element has been recently removed
		/// </summary>
		/// <param name="args"></param>
		public void OnElementRemoved(GraphicalElementEventArgs args)
		{
			
		}
		/// <summary>
		/// An element has recently changed its color
		/// </summary>
		/// <param name="args"></param>
		public void OnElementColorChanged(GraphicalElementEventArgs args)
		{
		
		}
		/// <summary>
		/// An element has been recently resized
		/// </summary>
		/// <param name="args"></param>
		public void OnElementSizeChanged(GraphicalElementEventArgs args)
		{
			
		}
		/// <summary>
		/// Elements have just been translated
		/// </summary>
		/// <param name="args"></param>
		public void OnElementsTranslated(TranslateElementsEventArgs args)
		{
			
		}
		/// <summary>
		/// An element has recently changed its type
		/// </summary>
		/// <param name="args"></param>
		public void OnElementTypeChanged(GraphicalElementEventArgs args)
		{
			
		}
		/// <summary>
		/// An event has just been attached
		/// </summary>
		/// <param name="args"></param>
		public void OnEventAttached(AttachedEventEventArgs args)
		{
			
		}
		/// <summary>
		/// A lane has been recently added
		/// </summary>
		/// <param name="args"></param>
		public void OnLaneAdded(GraphicalElementEventArgs args)
		{
			
		}
		/// <summary>
		/// A paste operation has been completed
		/// </summary>
		/// <param name="args"></param>
		public void OnPasteDone(ElementCollectionEventArgs args)
		{
			
		}
		/// <summary>
		/// A pool has been recently added
		/// </summary>
		/// <param name="args"></param>
		public void OnPoolAdded(GraphicalElementEventArgs args)
		{
			
		}
		/// <summary>
		/// A new project has been recently created
		/// </summary>
		/// <param name="args"></param>
		public void OnProjectCreated(ProjectEventArgs args)
		{
			
		}
		#endregion

		#endregion
		#endregion
		#endregion
		#endregion
	}
}
