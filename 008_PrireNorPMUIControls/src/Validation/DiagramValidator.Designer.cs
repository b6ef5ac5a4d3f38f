using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinListView;
using Infragistics.Shared;
using DevComponents.DotNetBar;

using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Property.BPMNProperties;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;

namespace PrireNor.PM.UI.Controls.Validation
{
	/// <summary>
	/// Control that validates process diagrams and lists the validation messages
	/// </summary>
    public class DiagramValidator : System.Windows.Forms.UserControl
    {
		#region Members

        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.PanelEx panMain;
        private Infragistics.Win.UltraWinListView.UltraListView ulvItems;

        private int[] numMessages = new int[3];

        #endregion

        #region Constructor

        public DiagramValidator()
        {
            InitializeComponent();

            this.ulvItems.SubItemColumns[0].Text = CaptionStrings.DiagramValidator_Description;
            this.ulvItems.SubItemColumns[1].Text = CaptionStrings.DiagramValidator_Diagram;
        }

        #endregion

        #region Component Designer generated code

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagramValidator));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn ultraListViewSubItemColumn1 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("columnDescription");
            Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn ultraListViewSubItemColumn2 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("columnDiagram");
            this.panMain = new DevComponents.DotNetBar.PanelEx();
            this.ulvItems = new Infragistics.Win.UltraWinListView.UltraListView();
            this.panMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ulvItems)).BeginInit();
            this.SuspendLayout();
            // 
            // panMain
            // 
            this.panMain.AccessibleDescription = null;
            this.panMain.AccessibleName = null;
            resources.ApplyResources(this.panMain, "panMain");
            this.panMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.panMain.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.panMain.ColorScheme.ItemDesignTimeBorder = System.Drawing.Color.Black;
            this.panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panMain.Controls.Add(this.ulvItems);
            this.panMain.Font = null;
            this.panMain.Name = "panMain";
            this.panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panMain.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panMain.Style.GradientAngle = 90;
            // 
            // ulvItems
            // 
            this.ulvItems.AccessibleDescription = null;
            this.ulvItems.AccessibleName = null;
            resources.ApplyResources(this.ulvItems, "ulvItems");
            this.ulvItems.BackgroundImage = null;
            this.ulvItems.Font = null;
            this.ulvItems.MainColumn.DataType = typeof(System.Drawing.Bitmap);
            resources.ApplyResources(appearance1, "appearance1");
            this.ulvItems.MainColumn.HeaderAppearance = appearance1;
            resources.ApplyResources(appearance2, "appearance2");
            this.ulvItems.MainColumn.ItemAppearance = appearance2;
            this.ulvItems.MainColumn.Key = "columnImage";
            this.ulvItems.MainColumn.Text = " ";
            this.ulvItems.MainColumn.Width = 20;
            this.ulvItems.Name = "ulvItems";
            ultraListViewSubItemColumn1.DataType = typeof(string);
            ultraListViewSubItemColumn1.Key = "columnDescription";
            ultraListViewSubItemColumn1.Text = "Descripción";
            ultraListViewSubItemColumn1.Width = 500;
            ultraListViewSubItemColumn2.Key = "columnDiagram";
            ultraListViewSubItemColumn2.Text = "Diagrama";
            ultraListViewSubItemColumn2.Width = 200;
            this.ulvItems.SubItemColumns.AddRange(new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn[] {
                ultraListViewSubItemColumn1,
                ultraListViewSubItemColumn2});
            this.ulvItems.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.ulvItems.ViewSettingsDetails.AllowColumnMoving = false;
            this.ulvItems.ViewSettingsDetails.AllowColumnSorting = false;
            this.ulvItems.ViewSettingsDetails.FullRowSelect = true;
            this.ulvItems.ViewSettingsDetails.ImageSize = new System.Drawing.Size(0, 0);
            this.ulvItems.ItemDoubleClick += new Infragistics.Win.UltraWinListView.ItemDoubleClickEventHandler(this.ulvItems_ItemDoubleClick);
            // 
            // DiagramValidator
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panMain);
            this.Font = null;
            this.Name = "DiagramValidator";
            this.panMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ulvItems)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Events

        #region OnMessageDoubleClick

        [Category("Message")]
        public event EventHandler<MessageEventArgs> MessageDoubleClick;

        protected virtual void OnMessageDoubleClick(MessageEventArgs e)
        {
            if (MessageDoubleClick != null)
            {
                MessageDoubleClick(this, e);
            }
        }

        #endregion

        #endregion

        #region Properties

        public int ErrorsCount
        {
            get { return this.getMessageCount(MessageType.Error); }
        }

        public int WarningsCount
        {
            get { return this.getMessageCount(MessageType.Warning); }
        }

        public int InfosCount
        {
            get { return this.getMessageCount(MessageType.Info); }
        }

        public int TotalMessages
        {
            get
            {
                return this.numMessages[(int)MessageType.Error] +
                       this.numMessages[(int)MessageType.Warning] +
                       this.numMessages[(int)MessageType.Info];
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clear all the validation messages
        /// </summary>
        public void Clear()
        {
            this.clear();
        }

        /// <summary>
        /// Process all the diagrams in the project and search for validation errors
        /// </summary>
        /// <param name="project">Project object where the diagram resides</param>
        public void Validate(Project project)
        {
            this.clear();

            foreach (PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram diagram in project.Diagrams)
            {
                this.validate(diagram);
            }
        }

        /// <summary>
        /// Process the diagram and search for validation errors
        /// </summary>
        /// <param name="diagram">Diagram to validate</param>
        public void Validate(BusinessProcessDiagram diagram)
        {
            this.clear();
            this.validate(diagram);
        }

        // BPMN 2.0 forms the modeler UI (007) calls. The BPMN 2.0 validation rules are not in the
        // tree, so these only clear the previous results; nothing is reported for such diagrams.
        public void Validate(PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
        {
            this.clear();
        }

        public void Validate(PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram, bool keepResults)
        {
            if (!keepResults)
                this.clear();
        }

        public void Validate(PrireNor.PM.BusinessEntities.DiagramModel model)
        {
            this.clear();
        }

        #endregion

        #region Auxiliar methods

        #region addMessage

        /// <summary>
        /// Add a new validation message into the result list
        /// </summary>
        /// <param name="message">Message to add</param>
        private void addMessage(Message message)
        {
            Bitmap image = null;

            switch (message.MessageType)
            {
                case MessageType.Error:
                    image = Images.Error_16;
                    break;
                case MessageType.Warning:
                    image = Images.Warning_16;
                    break;
                case MessageType.Info:
                    image = Images.Info_16;
                    break;
            }

            this.numMessages[(int)message.MessageType]++;

            //Detects if the diagram or a sub process
            string subprocess = string.Empty;
            if (message.SubProcess != null)
            {
                subprocess = "->" + (message.SubProcess.Name == null || message.SubProcess.Name == string.Empty ? "(SubProcess)" : message.SubProcess.Name);
            }

            UltraListViewItem item = new UltraListViewItem(image, new object[] { message.Description, message.Diagram.Name + subprocess });
            item.Tag = message;
            this.ulvItems.Items.Add(item);
        }

        #endregion

        #region clear

        private void clear()
        {
            this.ulvItems.Items.Clear();
            for (int i = 0; i < 3; i++)
            {
                this.numMessages[i] = 0;
            }
        }

        #endregion

        #region getConnectors

        private List<ConnectingObject> getConnectors(List<GraphicalElement> elements, GraphicalElement element, ConnectingObjectType connectorType, Boolean outConnectors)
        {
            List<ConnectingObject> list = new List<ConnectingObject>();
            foreach (GraphicalElement currentElement in elements)
            {
                if (currentElement != element && currentElement is ConnectingObject)
                {
                    ConnectingObject connector = (ConnectingObject)currentElement;

                    if (connector.ConnectingObjectType == connectorType)
                    {
                        if (outConnectors && connector.SourceRef == element)
                        {
                            list.Add(connector);
                        }
                        else if (!outConnectors && connector.TargetRef == element)
                        {
                            list.Add(connector);
                        }
                    }
                }
            }

            return list;
        }

        #endregion

        #region getMessageCount

        private int getMessageCount(MessageType messageType)
        {
            return this.numMessages[(int)messageType];
        }

        #endregion

        #region getNewList

        private List<GraphicalElement> getNewList(GraphicalElement element)
        {
            List<GraphicalElement> list = new List<GraphicalElement>();
            list.Add(element);
            return list;
        }

        #endregion

        #region validate

        private void validate(BusinessProcessDiagram diagram)
        {
            foreach (Pool pool in diagram.Pools)
            {
                this.validate(pool.ProcessRef, diagram, null);
            }
        }

        private void validate(IGraphicalElementContainer<GraphicalElement> container, BusinessProcessDiagram diagram, EmbeddedSubProcess subProcess)
        {
            List<GraphicalElement> startEventsNotConditionals = new List<GraphicalElement>();

            foreach (GraphicalElement element in container.GraphicalElements)
            {
                if (element is FlowObject)
                {
                    //Embedded subprocess
                    if (element is EmbeddedSubProcess)
                    {
                        EmbeddedSubProcess elementSubProcess = (EmbeddedSubProcess)element;
                        this.validate(elementSubProcess, diagram, elementSubProcess);
                    }
                    //Event
                    else if (element is Event)
                    {
                        Event evt = (Event)element;

                        if (evt.EventType == EventType.Start)
                        {
                            //Check the start events don´t have output sequence flow
                            List<ConnectingObject> outputSF = this.getConnectors(container.GraphicalElements, evt, ConnectingObjectType.SequenceFlow, true);
                            if (outputSF.Count == 0)
                            {
                                this.addMessage(new Message(diagram, subProcess, MessageType.Error, ValidationsStrings.StartElementOutputError, this.getNewList(evt)));
                            }

                            //Put the element into a check list
                            StartEvent startEvent = (StartEvent)evt;
                            if (startEvent.Trigger.Count == 0)
                            {
                                startEventsNotConditionals.Add(startEvent);
                            }
                        }
                        else if (evt.EventType == EventType.End)
                        {
                            //Check the end events don´t have input sequence flow
                            List<ConnectingObject> inputSF = this.getConnectors(container.GraphicalElements, evt, ConnectingObjectType.SequenceFlow, false);
                            if (inputSF.Count == 0)
                            {
                                this.addMessage(new Message(diagram, subProcess, MessageType.Error, ValidationsStrings.EndElementInputError, this.getNewList(evt)));
                            }
                        }
                    }
                }

                //Connecting Objects
                else if (element is ConnectingObject)
                {
                    ConnectingObject connector = (ConnectingObject)element;

                    if (connector.SourceRef == null || connector.TargetRef == null)
                    {
                        this.addMessage(new Message(diagram, subProcess, MessageType.Error, ValidationsStrings.UnconnectedTrasitionError, this.getNewList(connector)));
                    }
                    else
                    {
                        if (connector is SequenceFlow)
                        {
                            //Check sequence flow across the boundary of a subprocess
                            if (subProcess == null)
                            {
                                Pool sourceContainer = null;
                                Pool targetContainer = null;
                                diagram.GetElement(connector.SourceRef.Id, ref sourceContainer);
                                diagram.GetElement(connector.TargetRef.Id, ref targetContainer);

                                if (sourceContainer != targetContainer)
                                {
                                    this.addMessage(new Message(diagram, MessageType.Error, ValidationsStrings.SequenceFlowCrossError, this.getNewList(connector)));
                                }
                            }
                        }
                        else if (connector is MessageFlow)
                        {
                            //Check the message flow is conected between two differents pools
                            Pool sourcePool = null;
                            Pool targetPool = null;
                            if (connector.SourceRef is Pool)
                            {
                                sourcePool = (Pool)connector.SourceRef;
                            }
                            else
                            {
                                diagram.GetElement(connector.SourceRef.Id, ref sourcePool);
                            }
                            if (connector.TargetRef is Pool)
                            {
                                targetPool = (Pool)connector.TargetRef;
                            }
                            else
                            {
                                diagram.GetElement(connector.TargetRef.Id, ref targetPool);
                            }

                            if (sourcePool == targetPool)
                            {
                                this.addMessage(new Message(diagram, MessageType.Error, ValidationsStrings.MessageFlowUnconnectedError, this.getNewList(connector)));
                            }
                        }
                        else if (connector.SourceRef is IntermediateEvent &&
                            ((IntermediateEvent)connector.SourceRef).Target != null)
                        {
                            //Check the conpensate event has the source and target in the same boundary
                            GraphicalElement element1 = ((IntermediateEvent)connector.SourceRef).Target;
                            Pool container1 = null;
                            Pool container2 = null;
                            diagram.GetElement(element1.Id, ref container1);
                            diagram.GetElement(connector.TargetRef.Id, ref container2);

                            if (container1 != container2)
                            {
                                this.addMessage(new Message(diagram, MessageType.Error, ValidationsStrings.ConpensateEventUnsasociatedError, this.getNewList(connector)));
                            }
                        }
                    }
                }
            }

            //Check the process has only one 'none' start event that conect the connectors
            if (startEventsNotConditionals.Count > 1)
            {
                this.addMessage(new Message(diagram, subProcess, MessageType.Error, ValidationsStrings.NoneStartMultipleError, startEventsNotConditionals));
            }
        }

        #endregion

        #region Handlers

        private void ulvItems_ItemDoubleClick(object sender, ItemDoubleClickEventArgs e)
        {
            UltraListViewItem item = e.Item;
            if (item != null && item.Tag is Message)
            {
                Message message = (Message)item.Tag;
                this.OnMessageDoubleClick(new MessageEventArgs(message));
            }
        }

        #endregion

        #endregion
    }
}
