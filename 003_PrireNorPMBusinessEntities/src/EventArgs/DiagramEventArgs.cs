/*
 * Event arguments for a diagram command, carrying the command name, an optional Collaboration
 * diagram and a ShowSelected flag.
 */
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using System;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    [Serializable]
    public class DiagramEventArgs : BaseCommandEventArgs
    {
        public DiagramEventArgs()
        {
        }
        public DiagramEventArgs(string commandName) : base(commandName)
        {
        }
        public DiagramEventArgs(string commandName, Collaboration diagram) : base(commandName)
        {
            Diagram = diagram;
        }

        [Cloneable(CloneType.CopyReference)]
        public Collaboration Diagram { get; set; }

        public bool ShowSelected { get; set; }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The base disposal runs first, and only a disposing call drops the diagram reference.
            if (disposing)
            {
                this.Diagram = null;
            }
        }
    }
}
