using System;

using System.Drawing;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Actions;

namespace PrireNor.PM.UI.Pie
{
    /// <summary>
    /// Represents a PieMenuIcon that manage PresentationActions
    /// </summary>
    public class PresentationActionPieMenuIcon : PieMenuIcon
    {
        /// <summary>
        /// Constructor.
        /// Initialize the pie menu icon with the specific action type
        /// </summary>
        /// <param name="actionType">Action type</param>
        public PresentationActionPieMenuIcon(ActionType actionType)
            : this(actionType, null)
        {
        }

        /// <summary>
        /// Constructor
        /// Initializes the pie menu icon with the specific action type
        /// and image to display
        /// </summary>
        /// <param name="actionType">Action type</param>
        /// <param name="image">Image to display in the pie menu icon when the action will be shown</param>
       public PresentationActionPieMenuIcon(ActionType actionType, Image image)
            : base(image)
        {
            //Sets the action type
            this.IconType = actionType;
        }

        /// <summary>
        /// Gets/Sets the action type of the icon
        /// </summary>
        public virtual ActionType IconType { get; set; }

        /// <summary>
        /// Gets/Sets the presentation action to call
        /// </summary>
        public virtual PresentationAction PresentationAction { get; set; }
    }
}
