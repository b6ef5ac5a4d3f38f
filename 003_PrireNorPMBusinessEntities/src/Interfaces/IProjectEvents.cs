using System;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    /// <summary>
    /// Interface for handling project events
    /// </summary>
    public interface IProjectEvents
    {
        /// <summary>
        /// Event to fire when adding a new diagram
        /// </summary>
        event EventHandler<DiagramEventArgs> AddingDiagram;

        /// <summary>
        /// Event to fire when adding a new diagram it will be added elements for every process from processes supported
        /// </summary>
        event EventHandler<DiagramListEventArgs> AddingDiagramFromProcesses;

        /// <summary>
        /// Event to fire when adding a new process to the diagram
        /// </summary>
        event EventHandler<DiagramEventArgs> AddingProcess;

        /// <summary>
        /// Event to fire when creating a new project
        /// </summary>
        event EventHandler<ProjectEventArgs> CreatingProject;

        /// <summary>
        /// Event to fire when removing a diagram from the project
        /// </summary>
        event EventHandler<DiagramEventArgs> RemovingDiagram;

        /// <summary>
        /// Event to fire when in process the text of and activity must be replaced
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ReplacingText;
    }
}
