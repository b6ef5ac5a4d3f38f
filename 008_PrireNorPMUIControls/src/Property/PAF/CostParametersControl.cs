/*
 * Edits a CostParameters object through two floating-parameter editors, one for fixed cost and one
 * for unit cost. SetCostParameters clears both editors, keeps the given object and shows the first
 * item of each cost list. GetCostParameters writes each editor's value back into that same kept
 * object. Because the object is shared between these calls, a get after a set changes the caller's
 * object in place.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF {
    public partial class CostParametersControl : UserControl {
        #region Attributes
        /// <summary>
        /// Object from the last SetCostParameters or GetCostParameters call; null after Clean or
        /// when neither editor holds a value.
        /// </summary>
        private CostParameters _costParameters;
        #endregion

        public CostParametersControl() {
            InitializeComponent();
        }

        #region Public

        /// <summary>
        /// Dropping the kept object makes the next GetCostParameters build a new CostParameters.
        /// </summary>
        public void Clean() {
            _costParameters = null;
            fpcFixedCost.Clean();
            fpcUnitCost.Clean();
        }
        /// <summary>
        /// Gets the cost parameters.
        /// </summary>
        /// <returns></returns>
        public CostParameters GetCostParameters() {
            if (_costParameters == null) {
                _costParameters = new CostParameters();
            }

            // Get fixed cost value
            ParameterValue fixedCostValue = fpcFixedCost.GetParameterValue();            
            if (fixedCostValue != null) {
                if (_costParameters.FixedCost == null) {
                    _costParameters.FixedCost = new Parameter();
                }
                // The list is replaced, not appended to, so extra items loaded by
                // SetCostParameters are lost: items [a, b] become [the editor's value].
                _costParameters.FixedCost.Items = new List<ParameterValue>(new ParameterValue[] { fixedCostValue });
            } else {
                _costParameters.FixedCost = null;
            }

            // Get unit cost value
            ParameterValue unitCostValue = fpcUnitCost.GetParameterValue();            
            if (unitCostValue != null) {
                if (_costParameters.UnitCost == null) {
                    _costParameters.UnitCost = new Parameter();
                }
                _costParameters.UnitCost.Items = new List<ParameterValue>(new ParameterValue[] { unitCostValue });
            } else {
                _costParameters.UnitCost = null;
            }

            // With both editors empty the method returns null rather than an empty object, and
            // forgets the kept reference too.
            if (fixedCostValue == null && unitCostValue == null) {
                _costParameters = null;
            }

            return _costParameters;
        }

        /// <summary>
        /// Sets the cost parameters.
        /// </summary>
        /// <param name="costParameters">The cost parameters.</param>
        public void SetCostParameters(CostParameters costParameters) {
            fpcFixedCost.Clean();
            fpcUnitCost.Clean();
            _costParameters = costParameters;
            if (_costParameters != null) {
                // Missing parts are created on the caller's object, so after this call FixedCost,
                // UnitCost and both Items lists are non-null.
                if (_costParameters.FixedCost == null) {
                    _costParameters.FixedCost = new Parameter();
                }
                if (_costParameters.FixedCost.Items == null) {
                    _costParameters.FixedCost.Items = new List<ParameterValue>();
                }
                // Only the first item is shown; any further items stay in the list until
                // GetCostParameters replaces it.
                if (_costParameters.FixedCost.Items.Count > 0) {
                    fpcFixedCost.SetParameterValue(_costParameters.FixedCost.Items[0]);
                }

                if (_costParameters.UnitCost == null) {
                    _costParameters.UnitCost = new Parameter();
                }
                if (_costParameters.UnitCost.Items == null) {
                    _costParameters.UnitCost.Items = new List<ParameterValue>();
                }
                if (_costParameters.UnitCost.Items.Count > 0) {
                    fpcUnitCost.SetParameterValue(_costParameters.UnitCost.Items[0]);
                }
            }
        }

        #endregion
    }
}
