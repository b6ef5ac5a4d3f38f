/*
 * Groups controls so a whole form can be built and rendered as one unit. Children are kept in
 * insertion order, and ToString concatenates their HTML with no wrapper of its own. The xml passed
 * to the base constructor is parsed for properties like any other control, so an empty root such
 * as <form></form> yields none.
 */
using System.Collections.Generic;
using System.Text;

namespace PrireNor.Render.Old.Metadata
{
    /// <summary>
    /// Represents a group of controls
    /// </summary>
    public class Container : Control
    {

        private List<Control> _innerControls;

        /// <summary>
        /// Create a new container with the specified xml
        /// </summary>
        /// <param name="xml">xml associated with this container</param>
        public Container(string xml) : base(xml)
        {
            _innerControls = new List<Control>();
        }
        /// <summary>
        /// Adds a new control to this container
        /// </summary>
        /// <param name="control">control to be added</param>
        public void add(Control control)
        {
            _innerControls.Add(control);
        }

        /// <summary>
        /// Get all controls inside this container
        /// </summary>
        public List<Control> Controls
        {
            // Returns the live list, so callers can add or remove children directly.
            get { return _innerControls; }
        }

        public override string ToString()
        {
            StringBuilder retValue = new StringBuilder();

            foreach (Control control in _innerControls)
            {
                retValue.Append(control.ToString());
            }

            return retValue.ToString();
        }
    }
}
