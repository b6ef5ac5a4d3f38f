using System;
using PrireNor.Render.Controls;

namespace PrireNor.Render.View
{
    /// <summary>
    /// Base of all renderers. Each one wraps a single model control, fixed at construction, and
    /// writes it to a render context.
    /// </summary>
    [Serializable]
    public abstract class ControlRender
    {
        #region Fields

        /// <summary>
        /// Set only by the constructor and exposed without a setter, so a renderer stays bound to
        /// one control.
        /// </summary>
        private GenericControl _control;
        private string _controlName;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <value>The control.</value>
        public GenericControl Control
        {
            get { return this._control; }
        }

        /// <summary>
        /// Gets or sets the name of the control.
        /// </summary>
        /// <value>The name of the control.</value>
        public String ControlName
        {
            get { return this._controlName; }
            set { this._controlName = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlRender"/> class.
        /// </summary>
        /// <param name="control">The control.</param>
        public ControlRender(GenericControl control)
        {
            this._control = control;
        }

        /// <summary>
        /// Renders the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public abstract void Render(RenderContext context);

        /// <summary>
        /// Determines whether this instance has line break.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance has line break; otherwise, <c>false</c>.
        /// </returns>
        public bool HasLineBreak()
        {
            // Containers and other non-Control items always count as breaking the line. Only leaf
            // controls carry their own LineBreak setting.
            return ((this._control is Control) ? ((Control)this._control).LineBreak : true);
        }
        #endregion
    }
}
