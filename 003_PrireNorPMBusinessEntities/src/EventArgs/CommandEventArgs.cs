/*
 * Defines the arguments passed with editing commands, with each layer adding context: a command
 * name, then the diagram and an optional sub-process, then elements, paste placement or connector
 * details. The overloaded constructors chain down to the base, so one call sets every layer's
 * fields. Each class that holds a list creates it in every constructor, so the list starts empty
 * rather than null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// Arguments of a command: the command's name.
    /// </summary>
    [Serializable]
    public class BaseCommandEventArgs : EventArgsBase
    {
        public BaseCommandEventArgs()
        {
        }

        public BaseCommandEventArgs(string commandName)
        {
            CommandName = commandName;
        }

        public string CommandName { get; set; }
    }

    /// <summary>
    /// Arguments of a command on the elements of a diagram (or of a sub-process of it).
    /// </summary>
    [Serializable]
    public class BaseElementEventArgs : BaseCommandEventArgs
    {
        public BaseElementEventArgs()
        {
        }

        public BaseElementEventArgs(string commandName)
            : base(commandName)
        {
        }

        /// <summary>
        /// Sets DiagramId after the base has stored the name, and SubProcessId stays null.
        /// </summary>
        public BaseElementEventArgs(string commandName, Guid diagramId)
            : base(commandName)
        {
            DiagramId = diagramId;
        }

        /// <summary>
        /// Chains through the two-argument constructor, so the name and diagram are set before
        /// SubProcessId.
        /// </summary>
        public BaseElementEventArgs(string commandName, Guid diagramId, Guid subProcessId)
            : this(commandName, diagramId)
        {
            SubProcessId = subProcessId;
        }

        public Guid DiagramId { get; set; }

        /// <summary>
        /// Nullable, and it stays null unless the three-argument constructor is used or it is
        /// assigned.
        /// </summary>
        [Cloneable(CloneType.CopyReference)]
        public Guid? SubProcessId { get; set; }
    }

    /// <summary>
    /// Arguments of a command on several elements.
    /// </summary>
    [Serializable]
    public class ElementCollectionEventArgs : GraphicalElementEventArgs
    {
        /// <summary>
        /// Every constructor creates Elements, so it is empty rather than null until filled.
        /// </summary>
        public ElementCollectionEventArgs()
        {
            Elements = new List<GraphicalElementBase>();
        }

        public ElementCollectionEventArgs(string commandName)
            : base(commandName)
        {
            Elements = new List<GraphicalElementBase>();
        }

        public ElementCollectionEventArgs(string commandName, Guid diagramId)
            : base(commandName, diagramId)
        {
            Elements = new List<GraphicalElementBase>();
        }

        /// <summary>
        /// Passes the sub-process id on to the base, so SubProcessId is already set when Elements
        /// is created.
        /// </summary>
        public ElementCollectionEventArgs(string commandName, Guid diagramId, Guid subProcessId)
            : base(commandName, diagramId, subProcessId)
        {
            Elements = new List<GraphicalElementBase>();
        }

        [Cloneable(CloneType.CopyReference)]
        public List<GraphicalElementBase> Elements { get; set; }
    }

    /// <summary>
    /// Arguments of a paste: where and how the copied elements go.
    /// </summary>
    [Serializable]
    public class PasteEventArgs : ElementCollectionEventArgs
    {
        /// <summary>
        /// Still gets an empty Elements list, through the implicit call to the base parameterless
        /// constructor.
        /// </summary>
        public PasteEventArgs()
        {
        }

        public PasteEventArgs(string commandName, Guid diagramId)
            : base(commandName, diagramId)
        {
        }

        /// <summary>
        /// The PointF and SizeF values are zero until assigned.
        /// </summary>
        public PointF PasteLocation { get; set; }

        public SizeF PasteOffset { get; set; }

        public bool PasteInPlace { get; set; }
    }

    /// <summary>
    /// Arguments of a command on a connector: its ends, ports and points.
    /// </summary>
    [Serializable]
    public class ConnectingObjectEventArgs : GraphicalElementEventArgs
    {
        /// <summary>
        /// ConnectorPoints is created in every constructor, so it is empty rather than null.
        /// </summary>
        public ConnectingObjectEventArgs()
        {
            ConnectorPoints = new List<PointF>();
        }

        public ConnectingObjectEventArgs(string commandName)
            : base(commandName)
        {
            ConnectorPoints = new List<PointF>();
        }

        public ConnectingObjectEventArgs(string commandName, Guid diagramId)
            : base(commandName, diagramId)
        {
            ConnectorPoints = new List<PointF>();
        }

        public ConnectingObjectEventArgs(string commandName, Guid diagramId, Guid subProcessId)
            : base(commandName, diagramId, subProcessId)
        {
            ConnectorPoints = new List<PointF>();
        }

        [Cloneable(CloneType.CopyReference)]
        public IConnectingObject ConnectingObject { get; set; }

        /// <summary>
        /// The start and end ids stay null until assigned.
        /// </summary>
        [Cloneable(CloneType.CopyReference)]
        public Guid? StartElementId { get; set; }

        [Cloneable(CloneType.CopyReference)]
        public Guid? EndElementId { get; set; }

        public string StartPort { get; set; }

        public string EndPort { get; set; }

        [Cloneable(CloneType.CopyReference)]
        public List<PointF> ConnectorPoints { get; set; }
    }

    /// <summary>
    /// Arguments of attaching an event to the boundary of an activity.
    /// </summary>
    [Serializable]
    public class AttachedEventEventArgs : ConnectingObjectEventArgs
    {
        /// <summary>
        /// No overload takes a sub-process id, so SubProcessId has to be set directly when needed.
        /// </summary>
        public AttachedEventEventArgs()
        {
        }

        public AttachedEventEventArgs(string commandName)
            : base(commandName)
        {
        }

        public AttachedEventEventArgs(string commandName, Guid diagramId)
            : base(commandName, diagramId)
        {
        }

        [Cloneable(CloneType.CopyReference)]
        public GraphicalElementBase AttachedEvent { get; set; }

        [Cloneable(CloneType.CopyReference)]
        public GraphicalElementBase Target { get; set; }
    }

    /// <summary>
    /// Which text a replace command changes.
    /// </summary>
    public enum ReplaceType
    {
        /// <summary>
        /// Members take implicit values in declaration order, with ChangeDisplayName as 0 and
        /// ExtendedAttribute as 6, so inserting or reordering a member changes the numbers of every
        /// member after it.
        /// </summary>
        ChangeDisplayName,
        ChangeDocumentation,
        XQPLExtendedAttribute,
        XQPLPresentaions,

        // Added: the replace targets the spelling form of PrireNor.PM.UI.Controls names.
        Description,
        PresentationActions,
        ExtendedAttribute
    }
}
