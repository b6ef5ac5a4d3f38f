/*
 * A WinForms user control that shows each diagram of a DiagramModel as a thumbnail tile in a
 * flow-laid-out group panel, next to a fixed new-diagram tile and a search box that filters tiles
 * by display name. SetModel clears old tiles, builds one tile per diagram keyed by its Id, then
 * asks the ThumbnailManager to load images, which come back through DiagramImageLoaded and replace
 * the placeholder image. Clicks on tiles and on their Delete action become events carrying the
 * diagram, and the control never edits the model itself. As an IView it reacts to executed
 * commands by adding, removing or relabelling tiles, and it queues diagrams whose drawing changed
 * in _changedDiagrams until UpdateImages requests fresh images.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Microsoft.VisualBasic;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessLogic.General;
using PrireNor.PM.BusinessLogic.Command;
using Vision.Forms;
using System.Reflection;
using PrireNor.PM.BusinessEntities.EventArgs;
using DevExpress.XtraBars;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using Infragistics.Win.Misc;

namespace PrireNor.PM.UI.Controls
{
	public class DiagramBrowser : UserControl, IView
	{
		#region Component Designer generated code

		private System.ComponentModel.IContainer components = null;
		private DevComponents.DotNetBar.PanelEx panMain;
		private DevComponents.DotNetBar.Controls.TextBoxX SearchTextBox;
		private Infragistics.Win.Misc.UltraFlowLayoutManager LayoutManager;
		private DevComponents.DotNetBar.LabelX TitleLabel;
		private ThumbnailControl NewDiagramThumbnail;
		private DevComponents.DotNetBar.Controls.GroupPanel ItemsGroupBox;
		private System.Windows.Forms.PictureBox pbFind;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagramBrowser));
			this.panMain = new DevComponents.DotNetBar.PanelEx();
			this.pbFind = new System.Windows.Forms.PictureBox();
			this.TitleLabel = new DevComponents.DotNetBar.LabelX();
			this.ItemsGroupBox = new DevComponents.DotNetBar.Controls.GroupPanel();
			this.NewDiagramThumbnail = new ThumbnailControl();
			this.SearchTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.LayoutManager = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
			this.panMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbFind)).BeginInit();
			this.ItemsGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.LayoutManager)).BeginInit();
			this.SuspendLayout();
			// 
			// panMain
			// 
			this.panMain.CanvasColor = System.Drawing.SystemColors.Control;
			this.panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.panMain.Controls.Add(this.pbFind);
			this.panMain.Controls.Add(this.TitleLabel);
			this.panMain.Controls.Add(this.ItemsGroupBox);
			this.panMain.Controls.Add(this.SearchTextBox);
			resources.ApplyResources(this.panMain, "panMain");
			this.panMain.Name = "panMain";
			this.panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panMain.Style.BackColor1.Color = System.Drawing.Color.White;
			this.panMain.Style.BackColor2.Color = System.Drawing.Color.White;
			this.panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.panMain.Style.GradientAngle = 90;
			// 
			// pbFind
			// 
			resources.ApplyResources(this.pbFind, "pbFind");
			this.pbFind.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.Find16;
			this.pbFind.Name = "pbFind";
			this.pbFind.TabStop = false;
			// 
			// TitleLabel
			// 
			resources.ApplyResources(this.TitleLabel, "TitleLabel");
			this.TitleLabel.BackgroundStyle.BorderBottomColor = System.Drawing.SystemColors.ControlText;
			this.TitleLabel.BackgroundStyle.Class = "";
			this.TitleLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.TitleLabel.Name = "TitleLabel";
			this.TitleLabel.UseMnemonic = false;
			// 
			// ItemsGroupBox
			// 
			resources.ApplyResources(this.ItemsGroupBox, "ItemsGroupBox");
			this.ItemsGroupBox.CanvasColor = System.Drawing.SystemColors.Control;
			this.ItemsGroupBox.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.ItemsGroupBox.Controls.Add(this.NewDiagramThumbnail);
			this.ItemsGroupBox.MinimumSize = new System.Drawing.Size(742, 370);
			this.ItemsGroupBox.Name = "ItemsGroupBox";
			this.ItemsGroupBox.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.ItemsGroupBox.Style.BackColor2 = System.Drawing.Color.FromArgb(255, 255, 255);
			this.ItemsGroupBox.Style.BackColorGradientAngle = 90;
			this.ItemsGroupBox.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.ItemsGroupBox.Style.Class = "";
			this.ItemsGroupBox.Style.CornerDiameter = 2;
			this.ItemsGroupBox.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
			this.ItemsGroupBox.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
			this.ItemsGroupBox.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.ItemsGroupBox.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
			this.ItemsGroupBox.StyleMouseDown.Class = "";
			this.ItemsGroupBox.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ItemsGroupBox.StyleMouseOver.Class = "";
			this.ItemsGroupBox.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// NewDiagramThumbnail
			// 
			this.NewDiagramThumbnail.ActionButtonSize = new System.Drawing.Size(20, 20);
			this.NewDiagramThumbnail.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.NewDiagramThumbnail, "NewDiagramThumbnail");
			this.NewDiagramThumbnail.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.NewDiagramThumbnail;
			this.NewDiagramThumbnail.Name = "NewDiagramThumbnail";
			this.NewDiagramThumbnail.Click += new System.EventHandler(this.Thumbnail_Click);
			// 
			// SearchTextBox
			// 
			resources.ApplyResources(this.SearchTextBox, "SearchTextBox");
			this.SearchTextBox.Border.Class = "TextBoxBorder";
			this.SearchTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.SearchTextBox.Name = "SearchTextBox";
			this.SearchTextBox.WatermarkBehavior = DevComponents.DotNetBar.eWatermarkBehavior.HideNonEmpty;
			this.SearchTextBox.TextChanged += new System.EventHandler(this.SearchTextBox_TextChanged);
			// 
			// LayoutManager
			// 
			this.LayoutManager.ContainerControl = this.ItemsGroupBox;
			this.LayoutManager.HorizontalAlignment = Infragistics.Win.Layout.DefaultableFlowLayoutAlignment.Near;
			this.LayoutManager.HorizontalGap = 10;
			this.LayoutManager.VerticalAlignment = Infragistics.Win.Layout.DefaultableFlowLayoutAlignment.Near;
			this.LayoutManager.VerticalGap = 10;
			// 
			// DiagramBrowser
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panMain);
			this.Name = "DiagramBrowser";
			this.panMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbFind)).EndInit();
			this.ItemsGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.LayoutManager)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Event declarations

		/// <summary>
		/// Called when a diagram thumbnail is clicked
		/// </summary>
		[Category("Action"),
		Description("Called when the new diagram thumbnail is clicked")]
		public event EventHandler<DiagramEventArgs> DiagramThumbnailClick;

		/// <summary>
		/// Called when the new diagram thumbnail is clicked
		/// </summary>
		[Category("Action"),
		Description("Called when a diagram thumbnail is clicked")]
		public event EventHandler NewDiagramThumbnailClick;

		/// <summary>
		/// Called when the remove action of a diagram is clicked
		/// </summary>
		[Category("Action"),
		Description("Called when the remove action of a diagram is clicked")]
		public event EventHandler<DiagramEventArgs> RemoveDiagramActionClick;

		#endregion

		#region Constants

		/// <summary>
		/// The same name is used when the action is added to each tile and when it is matched in
		/// Thumbnail_ActionClick, so both places depend on this one value.
		/// </summary>
		private const string DeleteActionName = "Delete";

		#endregion

		#region Protected methods

		/// <summary>
		/// Raises the diagram thumbnail click event.
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected virtual void OnDiagramThumbnailClick(DiagramEventArgs e)
		{
			if (DiagramThumbnailClick != null)
			{
				DiagramThumbnailClick(this, e);
			}
		}

		/// <summary>
		/// Raises the new diagram thumbnail click event.
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected virtual void OnNewDiagramThumbnailClick(EventArgs e)
		{
			if (NewDiagramThumbnailClick != null)
			{
				NewDiagramThumbnailClick(this, e);
			}
		}

		/// <summary>
		/// Raises the remove diagram action click event.
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected virtual void OnRemoveDiagramActionClick(DiagramEventArgs e)
		{
			if (RemoveDiagramActionClick != null)
			{
				RemoveDiagramActionClick(this, e);
			}
		}
		#endregion

		#region Properties

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IProjectManager ProjectManager
		{
			get
			{
				return _projectManager;
			}
			set
			{
				_projectManager = value;
				// Forwarded on every set, so the thumbnail manager always holds the same project
				// manager as this control.
				_thumbnailManager.ProjectManager = _projectManager;
			}
		}
		#endregion

		#region Attributes

		/// <summary>
		/// Maps a diagram Id to its tile; it holds diagram tiles only, never the designer-made
		/// NewDiagramThumbnail, so clearing it leaves that tile in place.
		/// </summary>
		private Dictionary<Guid, ThumbnailControl> _thumbnails = new Dictionary<Guid, ThumbnailControl>();
		private DiagramModel _model;
		private ThumbnailManager _thumbnailManager = new ThumbnailManager();
		private IProjectManager _projectManager;
		/// <summary>
		/// Diagrams waiting for a fresh image; AddChangeDiagram and OnCommandExecuted keep at most
		/// one entry per Id, and UpdateImages drains it.
		/// </summary>
		private List<PrireNor.PM.BusinessEntities.BPMN20.Collaboration> _changedDiagrams = new List<PrireNor.PM.BusinessEntities.BPMN20.Collaboration>();

		#endregion

		#region Constructors

		public DiagramBrowser()
		{
			InitializeComponent();
			_thumbnailManager.DiagramImageLoaded +=
				new EventHandler<BusinessProcessDiagramEventArgs>(ThumbnailManager_DiagramImageLoaded);
		}

		#endregion

		#region Public methods

		public void Clear()
		{
			// Layout is suspended so the flow manager does not rearrange after each removal.
			LayoutManager.SuspendLayout();
			foreach (ThumbnailControl thumbnail in _thumbnails.Values)
			{
				DisposeThumbnail(thumbnail);
			}
			LayoutManager.ResumeLayout();
			// Emptied only after the loop, because changing a dictionary while enumerating its
			// Values throws.
			_thumbnails.Clear();
			_model = null;
			_changedDiagrams.Clear();
			// Set after _model is null, so any TextChanged filter it raises returns at once
			// instead of looking up tiles that were just disposed.
			SearchTextBox.Text = string.Empty;
		}

		public void SetModel(DiagramModel model)
		{
			// Clear must come first: it resets the map and search text, and ShowModel then builds
			// tiles from the new model, all visible.
			Clear();
			_model = model;
			ShowModel();
			// Image loading starts last, so each DiagramImageLoaded callback finds its tile
			// already in _thumbnails.
			_thumbnailManager.LoadProjectThumbnails(_model);
		}

		public void StopLoad()
		{
			_thumbnailManager.StopThread();
		}

		/// <summary>
		/// Each queued diagram's tile drops its image until DiagramImageLoaded supplies the new
		/// one; diagrams without a tile are still passed to the manager. Emptying the queue
		/// afterwards means each change triggers one reload.
		/// </summary>
		public void UpdateImages()
		{
			foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration element in _changedDiagrams)
			{
				if (_thumbnails.ContainsKey(element.Id))
				{
					_thumbnails[element.Id].Image = null;
				}
				_thumbnailManager.UpdateImage(element);
			}
			_changedDiagrams.Clear();
		}

		public void AddChangeDiagram(PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
		{
			// Null diagrams and ones already queued with the same Id are ignored; nothing reloads
			// until UpdateImages runs.
			if (diagram != null && !_changedDiagrams.Exists(diagramList => diagramList.Id.CompareTo(diagram.Id) == 0))
			{
				_changedDiagrams.Add(diagram);
			}
        }

        #endregion

        #region Support methods

        /// <summary>
        /// Shows a tile only if its display name contains every search term, ignoring case.
        /// Example: "sales, q1" splits into "sales" and "q1", so "Sales Q1 review" is shown and
        /// "Sales Q2" is hidden. A diagram with an empty display name is always hidden. Every
        /// diagram in the model needs a tile in _thumbnails, since the dictionary indexer throws
        /// for a missing key.
        /// </summary>
        protected void FilterThumbnails()
        {
            if (_model == null)
            {
                return;
            }
            LayoutManager.SuspendLayout();
            //Obtener los filtros
            string[] filters = SearchTextBox.Text.Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram in _model.Diagrams)
            {
                if (filters.Length == 0)
                {
                    //Mostrar todos
                    _thumbnails[diagram.Id].Visible = true;
                }
                if (string.IsNullOrEmpty(diagram.DisplayName))
                {
                    _thumbnails[diagram.Id].Visible = false;
                }
                else
                {
                    // With no terms the loop below never runs, so mostrar stays true and every
                    // named tile is shown.
                    bool mostrar = true;
                    string buscar = diagram.DisplayName.ToLower();
                    foreach (string item in filters)
                    {
                        if (!buscar.Contains(item.ToLower()))
                        {
                            mostrar = false;
                            break;
                        }
                    }
                    _thumbnails[diagram.Id].Visible = mostrar;
                }
            }            
            LayoutManager.ResumeLayout();
            // Forces the flow manager to place the tiles again now that their visibility has
            // changed.
            LayoutManager.PerformLayout(true);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutManager.SuspendLayout();
            // Centres the tile grid by splitting any group panel width beyond the 742-pixel
            // minimum between the left and right margins. Example: a width of 942 gives (942 -
            // 742) / 2 = 100 on each side; 700 or 742 gives 0.
            int width = (ItemsGroupBox.Width <= 742)? 0 : (ItemsGroupBox.Width - 742)/2;
            LayoutManager.Margins.Left = LayoutManager.Margins.Right = width;
            LayoutManager.ResumeLayout();
            LayoutManager.PerformLayout(true);
        }

        /// <summary>
        /// Displays the model
        /// </summary>
        protected void ShowModel()
        {
			LayoutManager.SuspendLayout();
			foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram in _model.Diagrams)
			{
				AddDiagramThumbnail(diagram);
			}
			
			LayoutManager.ResumeLayout();
			LayoutManager.PerformLayout(true);

			// Called after every tile exists, because it only visits tiles already in _thumbnails.
			UpdateThumbnailActions();
		}

		/// <summary>
		/// Adds an thumbnail for the specified diagram
		/// </summary>
		/// <param name="diagram">The diagram</param>
		private void AddDiagramThumbnail(PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
		{
			// A diagram whose Id already has a tile is skipped, so repeated adds never duplicate a
			// tile.
			if (!_thumbnails.ContainsKey(diagram.Id))
			{
				ThumbnailControl thumbnail = new ThumbnailControl();
				// Tag carries the diagram back to the click handlers; the stock image below is a
				// placeholder until the loaded thumbnail arrives.
				thumbnail.Tag = diagram;
				thumbnail.Caption = diagram.DisplayName;
				thumbnail.Description = diagram.Documentation;
				thumbnail.Image = Resources.UI.Controls.Images.DiagramThumbnail;
				thumbnail.ActionClick += new EventHandler<ThumbnailActionEventArgs>(Thumbnail_ActionClick);
				thumbnail.Click += new EventHandler(Thumbnail_Click);
				thumbnail.MouseEnter += new EventHandler(Thumbnail_MouseEnter);
				ItemsGroupBox.Controls.Add(thumbnail);
				_thumbnails.Add(diagram.Id, thumbnail);
			}
		}

		private void ChangeThumbnailProperties(PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
		{
			// Only existing tiles are refreshed; a diagram with no tile is ignored and no tile is
			// created. Tag is reassigned so the click handlers hand out the current diagram
			// object.
			if (_thumbnails.ContainsKey(diagram.Id))
			{
				ThumbnailControl thumbnail = _thumbnails[diagram.Id];
				thumbnail.Caption = diagram.DisplayName;
				thumbnail.Description = diagram.Documentation;
				thumbnail.Tag = diagram;
			}
		}

		private void DisposeThumbnail(ThumbnailControl thumbnail)
		{
			// Removing a newly created delegate works because delegates to the same method and
			// target compare equal, which unhooks the handlers added in AddDiagramThumbnail.
			thumbnail.ActionClick -= new EventHandler<ThumbnailActionEventArgs>(Thumbnail_ActionClick);
			thumbnail.Click -= new EventHandler(Thumbnail_Click);
			thumbnail.MouseEnter -= new EventHandler(Thumbnail_MouseEnter);
			if (ItemsGroupBox.Controls.Contains(thumbnail))
			{
				ItemsGroupBox.Controls.Remove(thumbnail);
			}
			thumbnail.Dispose();
		}

		private void RemoveDiagramThumbnail(PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
		{
			if (_thumbnails.ContainsKey(diagram.Id))
			{
				LayoutManager.SuspendLayout();
				ThumbnailControl thumbnail = _thumbnails[diagram.Id];
				DisposeThumbnail(thumbnail);
				// The entry is dropped after disposal so later lookups by Id never reach a
				// disposed control.
				_thumbnails.Remove(diagram.Id);
				LayoutManager.ResumeLayout();
			}
		}

		private void UpdateThumbnailActions()
		{
			// Each diagram's tile carries the Delete action that Thumbnail_ActionClick handles.
			foreach (ThumbnailControl thumbnail in _thumbnails.Values)
			{
				// Checked first so tiles that already carry Delete, as on later calls from
				// OnCommandExecuted, do not get it twice.
				if (thumbnail.GetAction(DeleteActionName) == null)
				{
					thumbnail.AddAction(new ThumbnailAction(DeleteActionName, Resources.UI.Controls.Images.Delete));
				}
			}
		}
		#endregion

		#region Event handlers

		private void SearchTextBox_TextChanged(object sender, EventArgs e)
		{
			FilterThumbnails();
		}

		private void Thumbnail_ActionClick(object sender, ThumbnailActionEventArgs e)
		{
			ThumbnailControl thumbnailController = sender as ThumbnailControl;
			if (thumbnailController != null)
			{
				// Only the Delete action is handled. The tile itself goes away only when
				// OnCommandExecuted later sees RemoveDiagram.
				switch (e.Action.Name)
				{
					case DeleteActionName:
						thumbnailController.SetMouseOver(false);
						PrireNor.PM.BusinessEntities.BPMN20.Collaboration element = thumbnailController.Tag as PrireNor.PM.BusinessEntities.BPMN20.Collaboration;
						if (element != null)
						{
							OnRemoveDiagramActionClick(new DiagramEventArgs(string.Empty, element));
						}
						break;
				}
			}
		}

		private void Thumbnail_Click(object sender, EventArgs e)
		{
			ThumbnailControl thumbnailController = sender as ThumbnailControl;
			if (thumbnailController != null)
			{
				// NewDiagramThumbnail is wired to this same handler in InitializeComponent; any
				// other tile reports the diagram in its Tag.
				if (thumbnailController == NewDiagramThumbnail)
				{
					OnNewDiagramThumbnailClick(EventArgs.Empty);
				}
				else
				{
					PrireNor.PM.BusinessEntities.BPMN20.Collaboration element = thumbnailController.Tag as PrireNor.PM.BusinessEntities.BPMN20.Collaboration;
					if (element != null)
					{
						OnDiagramThumbnailClick(new DiagramEventArgs(string.Empty, element));
					}
				}
				thumbnailController.SetMouseOver(false);
			}
		}

		private void Thumbnail_MouseEnter(object sender, EventArgs e)
		{
			ThumbnailControl thumbnailControl = sender as ThumbnailControl;
			if (thumbnailControl != null)
			{
				// Entering any tile clears hover on every other tile, including the new-diagram
				// tile unless it is the one entered.
				if (thumbnailControl != NewDiagramThumbnail)
				{
					NewDiagramThumbnail.SetMouseOver(false);
				}
                foreach (KeyValuePair<Guid, ThumbnailControl> item in _thumbnails)
                {
                    if (item.Value != thumbnailControl)
                    {
                        item.Value.SetMouseOver(false);
                    }
                }
			}
		}

        private void ThumbnailManager_DiagramImageLoaded(object sender, BusinessProcessDiagramEventArgs e)
        {
			PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram = e.Diagram;
			Image thumbnail = _thumbnailManager.GetDiagramThumbnail(diagram);
			// A tile that was removed or cleared while its image was loading is ignored here.
			if (_thumbnails.ContainsKey(diagram.Id))
			{
				ThumbnailControl control = _thumbnails[diagram.Id];
				control.Image = thumbnail;
			}
		}
        #endregion

        #region IView Members

        public event EventHandler<BaseCommandEventArgs> ExecutingCommand;

        protected virtual void OnExecutingCommand(BaseCommandEventArgs e)
        {
            if (ExecutingCommand != null)
            {
                ExecutingCommand(this, e);
            }
        }

        public void OnCommandExecuted(BaseCommandEventArgs args)
        {
			// Enum.IsDefined with a string matches member names exactly, case included, so
			// Enum.Parse below cannot fail. Nothing is done while no model is set.
			if (_model == null || !Enum.IsDefined(typeof(CommandType), args.CommandName))
			{
				return;
			}

			DiagramEventArgs diagramEventArgs = args as DiagramEventArgs;
			CommandType command = (CommandType)Enum.Parse(typeof(CommandType), args.CommandName);
			switch (command)
			{
				case CommandType.AddDiagram:
					if (diagramEventArgs != null)
					{
						AddDiagramThumbnail(diagramEventArgs.Diagram);
						// The new tile starts with the placeholder, so a fresh image is requested
						// right away instead of being queued.
						_thumbnailManager.UpdateImage(diagramEventArgs.Diagram);
						UpdateThumbnailActions();
					}
					break;
				// These commands leave tiles and images unchanged.
				case CommandType.MoveDiagramRootUpCommand:
				case CommandType.MoveDiagramRootDownCommand:
				case CommandType.MoveDiagramSubprocessUpCommand:
				case CommandType.MoveDiagramSubprocessDownCommand:
				case CommandType.ConnectItemDiagramCommand:
				case CommandType.DisconnectItemDiagramCommand:
				case CommandType.SelectDiagramCommand:
				case CommandType.AddSubprocessCommand:
					break;
				case CommandType.ChangeDiagramProperties:
					if (diagramEventArgs != null)
					{
						ChangeThumbnailProperties(diagramEventArgs.Diagram);
					}
					break;
				case CommandType.RemoveDiagram:
					if (diagramEventArgs != null)
					{
						RemoveDiagramThumbnail(diagramEventArgs.Diagram);
						UpdateThumbnailActions();
					}
					break;
				case CommandType.CutSubprocessCommand:
				case CommandType.MoveSubprocessDownCommand:
				case CommandType.MoveSubprocessUpCommand:
				case CommandType.AutoArrangeDiagramCommand:
				case CommandType.ClearAutoArrangeDiagramCommand:
				case CommandType.AddHandleDiagramCommand:
				case CommandType.RemoveHandleDiagramCommand:
				case CommandType.MoveTerminateCommand:
				case CommandType.RenameElementCommand:
					GraphicalElementEventArgs args2 = args as
						GraphicalElementEventArgs;
					if (args2 != null)
					{
						// The diagram is found in the model by the event's DiagramId; a null
						// result is skipped, and the Id check keeps the queue free of duplicates,
						// as AddChangeDiagram does.
						PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram = _model.Diagrams[args2.DiagramId];
						if (diagram != null && !_changedDiagrams.Exists(diagramList => diagramList.Id.CompareTo(diagram.Id) == 0))
						{
							_changedDiagrams.Add(diagram);
						}
					}
					break;
				default:
					break;
			}
		}
		#endregion
	}
}
