using System;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// Event data naming a graphical element and a parameter type. When the args are cloned, both
    /// keep the same reference, so the element is shared and not duplicated.
    /// </summary>
    public class BaseShapeIconEventArgs : EventArgsBase
    {
        /// <summary>
        /// The parameterless constructor leaves GraphicalElement null, so handlers must check it
        /// before use.
        /// </summary>
        public BaseShapeIconEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseShapeIconEventArgs"/> class.
        /// </summary>
        /// <param name="graphicalElement">The graphical element.</param>
        /// <param name="parameterType">Type of the parameter.</param>
        public BaseShapeIconEventArgs(GraphicalElementBase graphicalElement, ElementParameterType parameterType)
        {
            GraphicalElement = graphicalElement;
            ParameterType = parameterType;
        }

        /// <summary>
        /// Gets or sets the graphical element.
        /// </summary>
        /// <value>The graphical element.</value>
        [Cloneable(CloneType.CopyReference)]
        public GraphicalElementBase GraphicalElement { get; set; }

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        /// <value>The type of the parameter.</value>
        [Cloneable(CloneType.CopyReference)]
        public ElementParameterType ParameterType { get; set; }
    }
}
