/*
 * Maps a ResourceParameters object onto an availability editor and a quantity editor, and back
 * again. SetResourceParameters stores the object and copies the first availability item and the
 * first quantity item into the editors. GetResourceParameters writes the editors' current values
 * into that same stored object, creating it and its two parameters if they are missing, so that
 * its other members are kept.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    /// <summary>
    /// Represents the control to modify resource's parameters
    /// </summary>
    public partial class ResourceParametersControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Holds the object last passed to SetResourceParameters, or one created on the first read,
        /// so both methods work on the same instance.
        /// </summary>
        private ResourceParameters _resourceParameters;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ResourceParametersControl()
        {
            InitializeComponent();

            //Set text
            this.lbBoolean.Text = PrireNor.PM.Resources.PAF.ParameterFields.ResourceParameters_Availability;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the resource's parameters
        /// </summary>
        /// <returns></returns>
        private ResourceParameters GetResourceParameters()
        {
            if (_resourceParameters == null)
                _resourceParameters = new ResourceParameters();
            if (_resourceParameters.Availability == null)
                _resourceParameters.Availability = new Parameter();
            var availability = this.availabilityControl.GetParameterValue();
            // Replaces the whole Items list with one entry on every read, so any earlier
            // availability items are dropped.
            _resourceParameters.Availability.Items = new List<ParameterValue>(new ParameterValue[] { availability });

            if (_resourceParameters.Quantity == null)
                _resourceParameters.Quantity = new Parameter();
            NumericParameter quantity = new NumericParameter();
            quantity.Value = Convert.ToInt64(this.uneQuantity.Value);
            // The quantity is always stored as a single NumericParameter whose value is a long,
            // replacing any earlier items.
            _resourceParameters.Quantity.Items = new List<ParameterValue>(new ParameterValue[] { quantity });

            return _resourceParameters;
        }

        /// <summary>
        /// Sets the resource's parameters
        /// </summary>
        /// <param name="resourcesParameters"></param>
        private void SetResourceParameters(ResourceParameters resourcesParameters)
        {
            // A null argument is stored too, but the editors then keep their previous values, and
            // a later read builds a fresh object from them.
            _resourceParameters = resourcesParameters;

            if (_resourceParameters != null)
            {
                if (_resourceParameters.Availability != null &&
                    _resourceParameters.Availability.Items != null && _resourceParameters.Availability.Items.Count > 0)
                {
                    this.availabilityControl.SetParameterValue(_resourceParameters.Availability.Items[0]);
                }
                if (_resourceParameters.Quantity != null &&
                    _resourceParameters.Quantity.Items != null && _resourceParameters.Quantity.Items.Count > 0)
                {
                    // An item of any other type is ignored, leaving the quantity editor unchanged.
                    var quantity = _resourceParameters.Quantity.Items[0] as NumericParameter;
                    if (quantity != null)
                        this.uneQuantity.Value = quantity.Value;
                }
            }
        }

        #endregion
    }
}
