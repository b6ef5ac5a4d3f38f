using System.Drawing;

namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    /// <summary>
    /// Represents all possible states for the buttons available
    /// when animating the simulation.
    /// </summary>
    internal class ButtonState
    {
        /// <summary>
        /// Gets or sets a value indicating whether the button should be in selected state or not.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the button should be selected; otherwise, <c>false</c>.
        /// </value>
        public bool Selected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the button is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the button is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets or sets the color of the text displayed in the button.
        /// </summary>
        /// <value>The color of the text.</value>
        public Color TextColor { get; set; }

        /// <summary>
        /// Gets or sets the orientation of the button's content.
        /// </summary>
        /// <value>The orientation.</value>
        public ContentAlignment Orientation { get; set; }
    }
}
