/*
 * Lets the user pick one parameter category to add to a diagram element. SetModel stores the
 * element, its ElementParameters and a DiagramContext, then fills the list with the categories the
 * element does not have yet and that the context accepts for it. Through IValidable, Validate
 * warns and returns false while nothing is selected. GetSelectedType returns the
 * ElementParameterType kept in the selected item's Tag and throws when there is none, so it is
 * meant to be read after validation passes.
 */
using System;
using Infragistics.Win.UltraWinListView;
using Prirenor.PM.BusinessEntities.PAF;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessLogic.Runtime;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class ElementParameterTypeSelector : System.Windows.Forms.UserControl, PrireNor.PM.UI.Controls.Common.IValidable
    {
        #region members

        private GraphicalElementBase _element;
        private ElementParameters _elementParameters;
        private DiagramContext _context;

        #endregion members

        #region constructor
        public ElementParameterTypeSelector()
        {
            InitializeComponent();
        }

        #endregion constructor

        #region methods

        public ElementParameterType GetSelectedType()
        {
            // The list allows only single selection, so item 0 is the chosen one.
            if (_ulvTypes.SelectedItems.Count > 0)
            {
                return (ElementParameterType)(_ulvTypes.SelectedItems[0].Tag);
            }
            else
            {
                throw new System.ApplicationException("Not selected value");
            }
        }

        /// <summary>
        /// elementParameters and context must not be null, since UpdateView reads both right away.
        /// </summary>
        public void SetModel(GraphicalElementBase element, ElementParameters elementParameters, DiagramContext context)
        {
            _element = element;
            _elementParameters = elementParameters;
            _context = context;
            this.UpdateView();
        }

        private void UpdateView()
        {
            // The list is rebuilt on each call, so categories the element has gained since the
            // last call drop out.
            _ulvTypes.Items.Clear();

            // A category is offered only if it is not set yet and the context considers it valid
            // for this element; the Tag carries the enum value that GetSelectedType returns, while
            // the visible text comes from resources.
            if (_elementParameters.TimeParameters == null && _context.IsValid(ElementParameterType.Time,_element))
            {
                _ulvTypes.Items.Add("Time", PrireNor.PM.Resources.PAF.ParameterFields.ElementParameterType_Time).Tag = ElementParameterType.Time;
            }

            if (_elementParameters.ControlParameters == null && _context.IsValid(ElementParameterType.Control, _element))
            {
                _ulvTypes.Items.Add("Control", PrireNor.PM.Resources.PAF.ParameterFields.ElementParameterType_Control).Tag = ElementParameterType.Control;
            }

            if (_elementParameters.ResourceParameters == null && _context.IsValid(ElementParameterType.Resource, _element))
            {
                _ulvTypes.Items.Add("Resource", PrireNor.PM.Resources.PAF.ParameterFields.ElementParameterType_Resource).Tag = ElementParameterType.Resource;
            }

            if (_elementParameters.CostParameters == null && _context.IsValid(ElementParameterType.Cost, _element))
            {
                _ulvTypes.Items.Add("Cost", PrireNor.PM.Resources.PAF.ParameterFields.ElementParameterType_Cost).Tag = ElementParameterType.Cost;
            }

            if (_elementParameters.PriorityParameters == null && _context.IsValid(ElementParameterType.Priority, _element))
            {
                _ulvTypes.Items.Add("Priority", PrireNor.PM.Resources.PAF.ParameterFields.ElementParameterType_Priority).Tag = ElementParameterType.Priority;
            }
        }

        #endregion methods

        #region IValidable Members

        /// <summary>
        /// The selection can always be cancelled.
        /// </summary>
        public bool CanCancel()
        {
            return true;
        }

        /// <summary>
        /// Explicit implementation, so it is reachable only through an IValidable reference; when
        /// nothing is selected it shows a warning box, where GetSelectedType would throw.
        /// </summary>
        bool PrireNor.PM.UI.Controls.Common.IValidable.Validate()
        {
            if (_ulvTypes.SelectedItems.Count == 0)
            {
                PrireNor.PM.UI.Controls.Common.MessageBoxPrireNor.Show(PrireNor.PM.Resources.PAF.ParameterFields.ElementParameterType_SelectOne,
                    PrireNor.PM.Resources.UI.Messages.ApplicationTitle
                    , System.Windows.Forms.MessageBoxButtons.OK
                    , System.Windows.Forms.MessageBoxIcon.Warning);

                return false;
            }

            return true;
        }

        #endregion
    }
}
