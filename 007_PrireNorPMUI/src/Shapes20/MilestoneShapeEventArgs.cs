using System;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Event Arguments for milestone shape
    /// </summary>
    public class MilestoneShapeEventArgs : EventArgs
    {        
        /// <summary>
        /// Null when the parameterless constructor is used until the property is set; handlers
        /// should check before use.
        /// </summary>
        MilestoneShape _milestoneShape;

        /// <summary>
        /// Constructor
        /// </summary>
        public MilestoneShapeEventArgs()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        public MilestoneShapeEventArgs(MilestoneShape milestoneShape)
        {
            // The reference is stored as given; no null check is made here.
            _milestoneShape = milestoneShape;
        }

        /// <summary>
        /// Gets or sets the milestone shape
        /// </summary>
        public MilestoneShape MilestoneShape
        {
            get { return _milestoneShape; }
            set { _milestoneShape = value; }
        }
    }
}
