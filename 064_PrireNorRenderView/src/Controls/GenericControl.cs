using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Forms;

namespace PrireNor.Render.Controls
{
    /// <summary>
    /// Base of every element of a rendered page: pages, forms, containers and leaf controls.
    /// </summary>
    [Serializable]
    public abstract class GenericControl
    {
    }

    /// <summary>
    /// A control shown or hidden by a rule.
    /// </summary>
    [Serializable]
    public abstract class SimpleControl : GenericControl
    {
        /// <summary>
        /// Rule deciding whether the control is visible.
        /// </summary>
        public Guid VisibleRule { get; set; }
    }

    /// <summary>
    /// Leaf control bound to an xpath of the case data, with its display settings and rule blocks.
    /// </summary>
    [Serializable]
    public abstract class Control : SimpleControl
    {
        #region Fields

        private List<ValidationExpression> _clientValidations = new List<ValidationExpression>();
        private List<BehaviourExpression> _renderBehaviours = new List<BehaviourExpression>();
        private List<ActionExpression> _renderActions = new List<ActionExpression>();

        #endregion

        #region Properties

        public int Id { get; set; }
        public string DisplayName { get; set; }
        public bool Required { get; set; }
        public bool Editable { get; set; }
        public string Xpath { get; set; }
        public string Description { get; set; }
        public string HelpText { get; set; }
        public DisplayAlign LabelAlign { get; set; }
        public string LabelWidth { get; set; }
        public bool LineBreak { get; set; }
        public DisplayAlign ValueAlign { get; set; }
        public int ValueWidth { get; set; }
        public DisplayType DisplayType { get; set; }
        public int ColSpan { get; set; }

        /// <summary>
        /// Data type of the value (a Prirenor.DA.Defs.EDataType value).
        /// </summary>
        public int DataType { get; set; }

        /// <summary>
        /// Rules deciding whether the control is editable and required.
        /// </summary>
        public Guid EditableRule { get; set; }
        public Guid RequiredRule { get; set; }

        public List<ValidationExpression> ClientValidations
        {
            get { return this._clientValidations; }
        }

        public List<BehaviourExpression> RenderBehaviours
        {
            get { return this._renderBehaviours; }
        }

        public List<ActionExpression> RenderActions
        {
            get { return this._renderActions; }
        }

        #endregion
    }
}
