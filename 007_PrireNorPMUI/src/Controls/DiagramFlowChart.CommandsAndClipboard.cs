using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.UI.Common;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;
using Infragistics.Win.UltraWinToolbars;
using BaseShape = PrireNor.PM.UI.Shapes20.BaseShape;
using Group = PrireNor.PM.BusinessEntities.BPMN20.Group;
using LoopType = PrireNor.PM.BusinessEntities.BPMN20.LoopType;
using TaskType = PrireNor.PM.BusinessEntities.BPMN20.TaskType;
using TextShape = PrireNor.PM.UI.Shapes20.TextShape;
using Rectangle = System.Drawing.Rectangle;
using MessageFlow = PrireNor.PM.BusinessEntities.BPMN20.MessageFlow;

using Message = PrireNor.PM.BusinessEntities.BPMN20.Message;
using PrireNor.PM.Resources;

using ActivityShape = PrireNor.PM.UI.Shapes20.ActivityShape;
using PrireNor.PM.BusinessEntities.Common;
using Image = System.Drawing.Image;
using DataObject = PrireNor.PM.BusinessEntities.BPMN20.DataObject;

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Represents a diagram containing shapes.
    /// </summary>
    public partial class DiagramFlowChart : ModelFlowChart, IView, IMenuListener
    {
        #region Methods

        #region IElementManager members

        /// <summary>
        /// Event fired whenever a command is trying to change the diagram.
        /// </summary>
        public event EventHandler<BaseCommandEventArgs> ExecutingCommand;

        /// <summary>
        /// Event trigered when the edited milestone text has changed
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        void OnMilestoneTextChanged(object sender, MilestoneShapeEventArgs e)
        {
            // Only milestone edits raised by a pool are relayed; events from any other sender are
            // ignored.
            ParticipantShape pool = sender as ParticipantShape;

            if (pool == null)
            {
                return;
            }

            MilestoneShape milestoneShape = e.MilestoneShape;

            if (milestoneShape == null || milestoneShape.BpmnElement == null)
            {
                return;
            }

            // The edit is made on a clone so the shape's element stays unchanged until the relayed
            // command is executed and reports back.
            Milestone oldMilestone = (Milestone)milestoneShape.BpmnElement.Clone();

            // Ordinal, case-sensitive comparison: a change of case alone still counts as an edit,
            // while unchanged text sends no command.
            if (string.Compare(milestoneShape.Text, oldMilestone.DisplayName) == 0)
            {
                return;
            }

            oldMilestone.DisplayName = milestoneShape.Text;
            
            // The new name travels as a ChangeElementProperties command on the cloned milestone;
            // listeners of ExecutingCommand decide whether it is applied.
            GraphicalElementEventArgs args = this.CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
            args.GraphicalElement = oldMilestone;

            this.OnExecutingCommand(args);
        }

        /// <summary>
        /// Fires the ExecutingCommand event.
        /// </summary>
        /// <param name="args">The command event arguments.</param>
        protected virtual void OnExecutingCommand(BaseCommandEventArgs args)
        {
            // Raising the event here does not change the diagram by itself; the change is drawn
            // only when OnCommandExecuted is called back.
            if (ExecutingCommand != null)
            {
                ExecutingCommand(this, args);
            }
        }

        /// <summary>
        /// Listens the command execution.
        /// </summary>
        public virtual void OnCommandExecuted(BaseCommandEventArgs args)
        {
            // Command names that are not members of CommandType come from other listeners and are
            // skipped, so Enum.Parse below cannot throw.
            if (!Enum.IsDefined(typeof(CommandType), args.CommandName))
            {
                return;
            }

            CommandType type = (CommandType)Enum.Parse(typeof(CommandType), args.CommandName);

            // Each case casts the arguments to the type its command is known to carry; an args
            // object of another type throws InvalidCastException. Command types without a case are
            // ignored.
            switch (type)
            {
                case CommandType.AddElement:
                    DoElementAdded((GraphicalElementEventArgs)args);
                    break;
                case CommandType.AttachEvent:
                    DoEventAttached((AttachedEventEventArgs)args);
                    break;
                case CommandType.ChangeConnector:
                    DoConnectorChanged((ConnectingObjectEventArgs)args);
                    break;
                case CommandType.ChangeElementColor:
                    DoElementColorChanged((GraphicalElementEventArgs)args);
                    break;
                case CommandType.ChangeElementFont:
                    DoElementFontChanged((GraphicalElementEventArgs)args);
                    break;
                case CommandType.ChangeElementLocation:
                    DoElementLocationChanged((GraphicalElementEventArgs)args);
                    break;
                case CommandType.ChangeElementProperties:
                    DoElementPropertiesChanged((GraphicalElementEventArgs)args);
                    break;
                case CommandType.ChangeElementSize:
                    DoElementSizeChanged((GraphicalElementEventArgs)args);
                    break;
                case CommandType.ChangeElementType:
                    DoElementTypeChanged((GraphicalElementEventArgs)args);
                    break;
                case CommandType.ChangeImageBorderVisible:
                    DoImageBorderVisible((GraphicalElementEventArgs)args);
                    break;
                case CommandType.PasteElements:
                    DoPasteElements((ElementCollectionEventArgs)args);
                    break;
                case CommandType.RemoveElement:
                    DoElementRemoved((GraphicalElementEventArgs)args);
                    break;
                case CommandType.TranslateElements:
                    DoElementsTranslated((TranslateElementsEventArgs)args);
                    break;
            }
        }

        /// <summary>
        /// Fires the OnControlClick
        /// </summary>
        public void OnMenuItemClick(ContextMenuItemType contextMenuItemType, System.EventArgs args)
        {
            // A null argument is dropped before dispatch; an argument of the wrong type for its
            // menu item is dropped by the "as" checks below.
            if (args == null)
            {
                return;
            }

            switch (contextMenuItemType)
            {
                case ContextMenuItemType.ActivityType:
                    ActivityTypeEventArgs subProcessTypeEventArgs = args as ActivityTypeEventArgs;
                    if (subProcessTypeEventArgs != null)
                    {
                        OnMenuManagerSubProcessTypeToolClick(subProcessTypeEventArgs);
                    }
                    break;
                case ContextMenuItemType.AttachEvent:
                    EventDefinitionEventArgs eventDefinition = args as EventDefinitionEventArgs;
                    if (eventDefinition != null)
                    {
                        OnMenuManagerAttachEventToolClick(eventDefinition);
                    }
                    break;
                case ContextMenuItemType.EventDetail:
                    EventDefinitionEventArgs eventDefinitionEventArgs = args as EventDefinitionEventArgs;
                    
                    if (eventDefinitionEventArgs != null)
                    {
                        OnMenuManagerEventDetailToolClick(eventDefinitionEventArgs);
                    }
                    break;
                case ContextMenuItemType.GatewayType:
                    GatewayTypeEventArgs gatewayType = args as GatewayTypeEventArgs;
                    if (gatewayType != null)
                    {
                        OnMenuManagerGatewayTypeToolClick(gatewayType);
                    }
                    break;
                case ContextMenuItemType.GoToParent:
                    GraphicalElementEventArgs graphicalElementEventArgs =
                        args as GraphicalElementEventArgs;
                    if (graphicalElementEventArgs != null)
                    {
                        OnMenuManagerGoToParentToolClick(graphicalElementEventArgs);
                    }
                    break;
                case ContextMenuItemType.GoToReference:
                    ShapeEventArgs shapeEventArgs = args as ShapeEventArgs;

                    if (shapeEventArgs != null)
                    {
                        OnMenuManagerGoToReferenceToolClick(shapeEventArgs);
                    }
                    break;
                case ContextMenuItemType.LoopType:
                    LoopTypeEventArgs loopTypeEventArgs = args as LoopTypeEventArgs;
                    if (loopTypeEventArgs != null)
                    {
                        OnMenuManagerLoopTypeToolClick(loopTypeEventArgs);
                    }
                    break;
                case ContextMenuItemType.TaskType:
                    TaskTypeEventArgs taskType = args as TaskTypeEventArgs;
                    
                    if (taskType != null)
                    {
                        OnMenuManagerTaskTypeToolClick(taskType);
                    }
                    break;
                case ContextMenuItemType.ToolType:
                    ToolClickEventArgs toolToolClickEventArgs = args as ToolClickEventArgs;
                    if (toolToolClickEventArgs != null)
                    {
                        OnMenuManagerToolClick(toolToolClickEventArgs);
                    }
                    break;
            }
        }

        /// <summary>
        /// Determines shape position according to Text Shape
        /// </summary>
        /// <param name="textShape">Related text shape</param>
        /// <returns>Default size(X, Y) </returns>
        static PointF GetDefaultLocation(TextShape textShape)
        {
            // For a label under a node, the label is centred horizontally on the node and placed 6
            // units below its bottom edge. Example: node X=100, width 80, label width 120 gives x
            // = 100 - 20 = 80.
            BaseShape relatedBaseShape = textShape.RelatedElement as BaseShape;
            if (relatedBaseShape != null)
            {
                int x = Convert.ToInt32(relatedBaseShape.X - (textShape.Width - relatedBaseShape.Width) / 2);
                return new PointF(Convert.ToInt32(x), Convert.ToInt32(relatedBaseShape.Y + relatedBaseShape.Height) + 6);
            }

            // For a connector label, GetLabelLocation is relative to the connector's rectangle, so
            // the rectangle's origin is added to reach diagram coordinates.
            ConnectingShape relatedParent = textShape.RelatedElement as ConnectingShape;
            if (relatedParent != null)
            {
                PointF textLocation = relatedParent.GetLabelLocation();
                RectangleF relatedParentRect = relatedParent.Rectangle;

                return new PointF(Convert.ToInt32(textLocation.X + relatedParentRect.X), Convert.ToInt32(textLocation.Y + relatedParentRect.Y));
            }

            // A label related to neither a shape nor a connector gets the origin (0, 0).
            return new PointF();
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first; the references below are then cleared so that this
            // control does not keep the model, project and persistence objects reachable.
            base.Dispose(disposing);

            this._model = null;
            this._editedDiagram = null;

            this._editedSubProcess = null;
            this._projectManager = null;
            this._elementsFont = null;

            this._persistenceManager = null;

            // The diagram context may already be null here, so it is checked before its links are
            // cleared.
            if (_diagramContext == null)
            {
                return;
            }

            _diagramContext.Diagram = null;
            _diagramContext.SubProcess = null;
            _diagramContext = null;
        }

        #endregion

        #region Clipboard

        /// <summary>
        /// Returns true, if there is an element in the clipboard, otherwise false.
        /// </summary>
        public static bool IsPasteDataPresent
        {
            get
            {
                // The format name is the full type name of List<Object>, the same key that
                // WriteToClipBoard uses when it stores the list. Mono answers no data object at
                // all for an empty clipboard (.NET an empty one).
                DataFormats.Format format = DataFormats.GetFormat(typeof(List<Object>).FullName);
                IDataObject dataObj = Clipboard.GetDataObject();
                return dataObj != null && dataObj.GetDataPresent(format.Name);
            }
        }

        /// <summary>
        /// Reads the elements from the clip board.
        /// </summary>
        /// <returns>The list of elements in the clipboard. Returns a null value if there are no elements.</returns>
        static List<GraphicalElementBase> ReadFromClipboard()
        {
            List<GraphicalElementBase> returnElements = null;

            // Only a List<Object> stored by this application is read. Items that are not
            // GraphicalElementBase are skipped, so the result can be an empty list; null means
            // nothing was found.
            List<Object> objectList = Clipboard.GetDataObject().GetData(typeof(List<Object>)) as List<Object>;
            if (objectList == null)
            {
                return null;
            }

            returnElements = new List<GraphicalElementBase>();

            foreach (Object objElement in objectList)
            {
                GraphicalElementBase representation = objElement as GraphicalElementBase;

                if (representation != null)
                {
                    returnElements.Add(representation);
                }
            }
            return returnElements;
        }

        /// <summary>
        /// Writes the elements to the clipboard.
        /// </summary>
        /// <param name="elements">The elements to write.</param>
        /// <param name="selectedElementsImage">Image of selected Elements </param>
        static void WriteToClipBoard(List<GraphicalElementBase> elements, Image selectedElementsImage)
        {
            List<Object> clipboardData = new List<Object>();
            clipboardData.AddRange(elements);

            IDataObject dataObject = new System.Windows.Forms.DataObject();
            // Stored under the type's own name so other instances of the application can read the
            // elements back; the bitmap copy lets other programs paste a picture. There is none
            // when the selection's image could not be made, and Mono's clipboard takes a null
            // entry for a clear of the whole clipboard, elements too, so it is then left out.
            dataObject.SetData(clipboardData);
            if (selectedElementsImage != null)
            {
                dataObject.SetData(DataFormats.Bitmap, selectedElementsImage);
            }
            // The true argument keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(dataObject, true);
        }
        #endregion

        #region Command names

        /// <summary>
        /// Clase que expone los nombres de los comandos que utiliza el ProcessWorkspaceContainer en la generación
        /// del menú contextual
        /// </summary>
        public sealed class CommandNames
        {
            /// <summary>
            /// Nombre del comando que copia información al clipboard
            /// </summary>
            public const string Copy = "copy";

            /// <summary>
            /// Nombre del comando que corta información
            /// </summary>
            public const string Cut = "cut";

            /// <summary>
            /// Nombre del comando que pega información
            /// </summary>
            public const string Paste = "paste";

            /// <summary>
            /// Nombre del comando que selecciona todo
            /// </summary>
            public const string SelectAll = "select all";

            /// <summary>
            /// Nombre del comando que selecciona todo excepto los carriles
            /// </summary>
            public const string SelectAllButSwimlanes = "select all but swimlanes";

            /// <summary>
            /// Nombre del comando para selecionar lo inverso
            /// </summary>
            public const string InvertSelection = "invert selection";

            /// <summary>
            /// Nombre del comando para selecionar lo inverso dejando los carriles
            /// </summary>
            public const string InvertSelectionButSwimlanes = "invert selection but swimlanes";

            /// <summary>
            /// Nombre del comando para eliminar
            /// </summary>
            public const string Delete = "delete";

            /// <summary>
            /// Prevents a default instance of the CommandNames class from being created.
            /// </summary>
            CommandNames()
            {
            }
        }

        #endregion

        /// <summary>
        /// Possible movement directions; None means no direction.
        /// </summary>
        enum Direction
        {
            None,
            Up,
            Down,
            Left,
            Right
        }

        #endregion
    }
}
