/*
 * Models a control that owns child controls and buttons, plus transitions, I18n strings and a
 * process path. addControl links a child to this container as its parent. Clone deep-copies
 * children and buttons and points each copy at the new container.
 */
using System;
using System.Collections.Generic;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Defs.Metadata;

namespace PrireNor.Render.JQuery.Model.Controls
{
    /// <summary>
    /// Class that represents a basic control 
    /// </summary>
    [Serializable]
    public class ContainerControl : RenderControl, ICloneable
    {
        #region Public properties

        static RenderTrace _log = new RenderTrace(typeof(ContainerControl));


        /// <summary>
        /// Children in insertion order; addControl is the way to add one so that its ParentControl
        /// is set.
        /// </summary>
        List<BasicControl> _childControls = new List<BasicControl>();
        /// <summary>
        /// Buttons have no add method here; callers edit the returned list directly, and nothing
        /// sets those buttons' parent at that point.
        /// </summary>
        List<BasicControl> _buttons = new List<BasicControl>();
        PrireNor.Defs.Metadata.I18n _i18n = new PrireNor.Defs.Metadata.I18n();
        List<Transitions> _transitions = new List<Transitions>();

        #endregion
        #region Constructors
        public ContainerControl(string idRender, Prirenor.BusinessEntities.Forms.RenderType renderType, PrireNor.Render.JQuery.Metadata.ControlDefinition xmlDefinition) : base(idRender, renderType, xmlDefinition)
        { }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the child controls of this container
        /// </summary>
        public List<BasicControl> ChildControls
        {
            get
            {
                return _childControls;
            }
        }

        /// <summary>
        /// Get the buttons for this control (only container for now)
        /// </summary>
        public List<BasicControl> Buttons
        {
            get { return _buttons; }
        }

        /// <summary>
        /// Gets or sets the transitions.
        /// </summary>
        public List<Transitions> Transitions
        {
            get
            {
                return _transitions;
            }
            set
            {
                _transitions = value;
            }
        }

        /// <summary>
        /// Gets the globalization resources
        /// </summary>
        public PrireNor.Defs.Metadata.I18n I18n
        {
            get
            {
                return _i18n;
            }
        }

        public string ProcessPath { get; set; }

        #endregion


        #region Public Methods

        /// <summary>
        /// Adds a child control to this container
        /// </summary>
        /// <param name="control">Control to add</param>
        public void addControl(BasicControl control)
        {
            _log.LogParameters("addControl", control);
            _childControls.Add(control);
            // Sets the back-reference after the add. A control added to a second container keeps
            // its entry in the first list but now points at the second as parent.
            control.ParentControl = this;
        }

        #endregion
        #region ICloneable Members

        public override object Clone()
        {
            // At this point the child and button lists are still the ones copied by reference from
            // the original, so the loops below read the original's entries.
            var containerControl = base.Clone() as ContainerControl;

            List<BasicControl> childs = new List<BasicControl>();
            foreach (var child in containerControl.ChildControls)
            {
                // Each child is cloned through its own virtual Clone, so nested containers copy
                // their subtrees recursively.
                BasicControl newChild = (BasicControl)child.Clone();
                childs.Add(newChild);
                // Select parent control
                newChild.ParentControl = containerControl;
            }
            containerControl._childControls = new List<BasicControl>(childs);

            List<BasicControl> buttons = new List<BasicControl>();
            foreach (var child in containerControl.Buttons)
            {
                BasicControl newChild = (BasicControl)child.Clone();
                buttons.Add(newChild);
                // Select parent control
                newChild.ParentControl = containerControl;
            }
            containerControl._buttons = new List<BasicControl>(buttons);

            // A new I18n object is built from the original's LStrings so the clone does not share
            // the I18n instance.
            containerControl._i18n = new PrireNor.Defs.Metadata.I18n(this.I18n.LStrings);

            return containerControl;
        }

        #endregion ICloneable Members
    }
}
