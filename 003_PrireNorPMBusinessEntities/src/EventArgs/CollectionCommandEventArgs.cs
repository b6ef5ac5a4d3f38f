using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// Arguments of a command made of several sub-commands, executed and undone as one step.
    /// </summary>
    [Serializable]
    public class CollectionCommandEventArgs : BaseElementEventArgs
    {
        public CollectionCommandEventArgs()
        {
            SubCommandEventArgs = new List<BaseCommandEventArgs>();
        }

        public CollectionCommandEventArgs(string commandName)
            : base(commandName)
        {
            SubCommandEventArgs = new List<BaseCommandEventArgs>();
        }

        public CollectionCommandEventArgs(string commandName, Guid diagramId)
            : base(commandName, diagramId)
        {
            SubCommandEventArgs = new List<BaseCommandEventArgs>();
        }

        /// <summary>
        /// Arguments of the sub-commands, in execution order.
        /// </summary>
        public List<BaseCommandEventArgs> SubCommandEventArgs { get; set; }

        /// <summary>
        /// True to undo the sub-commands from the last to the first.
        /// </summary>
        public bool BackwardUndo { get; set; }
    }
}
