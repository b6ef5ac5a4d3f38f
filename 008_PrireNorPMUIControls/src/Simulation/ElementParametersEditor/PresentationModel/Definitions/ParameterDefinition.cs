using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    /// <summary>
    /// Defines the metadata of a parameter
    /// </summary>
    public class ParameterDefinition
    {
        #region Properties

        #region ParameterInternalName
        /// <summary>
        /// Gets the property´s internal name
        /// </summary>
        [JsonProperty(PropertyName = "parameterInternalName")]
        public string ParameterInternalName
        {
            // Key linking this definition to the element's parameter; always written, even when
            // null.
            get;
            set;
        }
        #endregion

        #region DisplayName
        /// <summary>
        /// Indicates the name to show in the editor
        /// </summary>
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName
        {
            get;
            set;
        }
        #endregion

        #region Description
        /// <summary>
        /// Gets the description of the parameter
        /// </summary>
        [JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description
        {
            // Omitted from the JSON when null; other string members here are written as null.
            get;
            set;
        }
        #endregion

        #region DefaultDataType
        /// <summary>
        /// Gets the deefault data type, this means, the data type that will be show when 
        /// the control is loaded
        /// </summary>
        [JsonProperty(PropertyName = "defaultDataType")]
        public string DefaultDataType
        {
            // Selects which data type the editor shows first when it loads.
            get;
            set;
        }
        #endregion

        #region HelpText
        /// <summary>
        /// Gets the help text of the vontrol
        /// </summary>
        [JsonProperty(PropertyName = "helpText")]
        public string HelpText
        {
            get;
            set;
        }
        #endregion

        #region ValidDataTypes
        /// <summary>
        /// Indices a list of the valid data types that this parameter could contain
        /// </summary>
        [JsonProperty (PropertyName = "validDataTypes")]
        public List<ParameterGroupTexts> ValidDataTypes
        {
            // Written as null when unset; code reading it must handle null as well as an empty
            // list.
            get;
            set;
        }
        #endregion

        #region AllResultTypesText
        [JsonProperty(PropertyName = "allResultTypesText")]
        public string AllResultTypesText
        {
            get;
            set;
        }
        #endregion

        #region ValidResultTypes
        /// <summary>
        /// Gets the reference of the valid result selectors
        /// </summary>
        [JsonProperty (PropertyName = "validResultTypes", NullValueHandling = NullValueHandling.Ignore)]
        public List<ExpectedResultDefinition> ValidResultTypes
        {
            // Omitted when null, so a missing key and an unset list read back the same.
            get;
            set;
        }
        #endregion

        #region ExpressionDefinition
        /// <summary>
        /// Gets the referente of the valid Expressions
        /// </summary>
        [JsonProperty(PropertyName = "expressionDefinition", NullValueHandling = NullValueHandling.Ignore)]
        public ExpressionDefinition ExpressionDefinition
        {
            // Optional; omitted from the JSON when null.
            get;
            set;
        }
        #endregion

        #endregion
    }
}
