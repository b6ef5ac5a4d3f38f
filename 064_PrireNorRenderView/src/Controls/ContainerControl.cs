using System;
using System.Collections.Generic;

namespace PrireNor.Render.Controls
{
    /// <summary>
    /// Control holding other controls, in the order they are shown.
    /// </summary>
    [Serializable]
    public abstract class ContainerControl : GenericControl
    {
        private List<GenericControl> _controls = new List<GenericControl>();

        public int Id { get; set; }
        public string DisplayName { get; set; }

        public List<GenericControl> Controls
        {
            get { return this._controls; }
        }
    }

    /// <summary>
    /// The page sent for a case and work item; its first child is the form.
    /// </summary>
    [Serializable]
    public class BasicPage : ContainerControl
    {
        public int IdCase { get; set; }
        public long IdWorkitem { get; set; }
    }

    /// <summary>
    /// A form of the page.
    /// </summary>
    [Serializable]
    public class FormControl : ContainerControl
    {
        public bool Editable { get; set; }
        public bool ConfirmationRequired { get; set; }
    }

    /// <summary>
    /// Kind of a container inside a form.
    /// </summary>
    public enum EContainerType
    {
        Group,
        Tab
    }

    /// <summary>
    /// A group or tab inside a form.
    /// </summary>
    [Serializable]
    public class Container : ContainerControl
    {
        public EContainerType ContainerType { get; set; }
    }
}
