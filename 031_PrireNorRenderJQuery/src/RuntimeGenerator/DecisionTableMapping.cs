using System;


using PrireNor.EntityManager;

using PrireNor.Resources;
using PrireNor.WFES;
using PrireNor.Cache;
using Prirenor.Settings;
using PrireNor.Util;
using Prirenor.Metadata;

using System.Web.UI.WebControls;
using System.Web;

using Prirenor.Trace;


namespace PrireNor.Render.JQuery.RuntimeGenerator
{
    /// <summary>
    /// Represents a Decision table mapping in a control
    /// </summary>
    public class DecisionTableMapping
    {
        #region Properties
        /// <summary>
        /// Returns the name of the current property
        /// </summary>
        public string Name
        {
            // Name of this mapping, used in error messages.
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The reference to the current control
        /// </summary>
        public ControlDefinition OwnerControl
        {
            get { return ownercontrol; }
            set { ownercontrol = value; }
        }

        /// <summary>
        /// The design property whose own decision table is used. When it is set, DecisionTable is
        /// ignored.
        /// </summary>
        public string Property
        {
            get { return property; }
            set { property = value; }
        }

        /// <summary>
        /// The name of the decision table
        /// </summary>
        public string DecisionTable
        {
            get;
            set;
        }

        /// <summary>
        /// The JSON defintion of the given parameters
        /// </summary>
        public Prirenor.UtilCommon.JSON.JSONObject Parameters
        {
            get { return parameters; }
        }

        #endregion Properties

        #region Attributes
        string name = string.Empty;
        Prirenor.UtilCommon.JSON.JSONObject parameters;

        ControlDefinition ownercontrol;
        string property = string.Empty;
        #endregion Attributes

        #region Constructors
        /// <summary>
        /// Creates a new Decision Table mapping within the JSON render
        /// </summary>
        /// <param name="ownerControl">The reference to the current control</param>
        /// <param name="mappingName">The name of the mapping</param>
        /// <param name="hasProperty">Flag that determines if we are using a global DT, very needed to solve the DT</param>
        /// <param name="solutionProperty">The name of the decision table</param>
        /// <param name="inputParameters">JSON with the parameters for the decision table</param>
        public DecisionTableMapping(ControlDefinition ownerControl, string mappingName, bool hasProperty, string solutionProperty, Prirenor.UtilCommon.JSON.JSONObject inputParameters)
        {
            // Exactly one of Property or DecisionTable is set, depending on hasProperty.
            ownercontrol = ownerControl;
            this.name = mappingName;
            if (hasProperty)
            {
                property = solutionProperty;
            }
            else
            {
                this.DecisionTable = solutionProperty;
            }
            parameters = inputParameters;
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Every declared parameter starts as an empty string. Each one is then replaced with the
        /// value the owner control resolves from the parameter's metavalue.
        /// </summary>
        internal Prirenor.UtilCommon.JSON.JSONObject GetMappingData(Prirenor.UtilCommon.JSON.JSONObject jsonRender, RenderSolution renderSolution)
        {
            Prirenor.UtilCommon.JSON.JSONObject properties = new Prirenor.UtilCommon.JSON.JSONObject();

            Prirenor.UtilCommon.JSON.JSONObject dataTableProperties = jsonRender.getJSONObject("properties");

            Prirenor.UtilCommon.JSON.JSONArray parameterNames = this.parameters.names();

            for (int i = 0; i < parameterNames.length(); i++)
            {
                string parameterName = parameterNames.getString(i);
                properties.put(parameterName, string.Empty); // default value
            }


            for (int i = 0; i < parameterNames.length(); i++)
            {
                string parameterName = parameterNames.getString(i);
                string parameterValue = this.parameters.getString(parameterName);
                string metavalue = this.ownercontrol.SolveMetavalue(jsonRender, renderSolution, parameterValue);
                properties.put(parameterName, metavalue);
            }
            return properties;
        }

        /// <summary>
        /// Solves the decision table mapping reference, it creates a @JSON object with the properties
        /// that were established as parameters in the decision table definition and its final value
        /// </summary>
        /// <param name="jsonRender"></param>
        /// <param name="renderSolution"></param>
        /// <returns></returns>
        public Prirenor.UtilCommon.JSON.JSONObject SolveMapping(Prirenor.UtilCommon.JSON.JSONObject jsonRender, RenderSolution renderSolution)
        {
            Prirenor.UtilCommon.JSON.JSONObject properties = this.GetMappingData(jsonRender, renderSolution);
            DecisionTableDefinition def = null;
            // The lookup order is: the property's table, then a control override, then a global
            // table. A property-based lookup never falls back to the other two.
            if (!string.IsNullOrEmpty(Property))
            {
                def = ownercontrol.GetDecisionTableForDesignProperty(Property);
                if (def == null)
                {
                    throw new Exception("The decision table mapping with name '" + name + "' in the control definition '" + this.ownercontrol.Name + "' is referencing a decision table definition associated with the BAS-Type for the property '" + property + "' but this BAS-Type has no definitions with that name. If you are trying to overload a definition or using a pre-defined global table use the 'decision-table' key instead");
                }
            }
            else
            {
                if (ownercontrol.DecisionTableOverrides.ContainsKey(DecisionTable))
                {
                    def = ownercontrol.DecisionTableOverrides[DecisionTable];
                }
                else
                {
                    def = BASTypeManager.DefaultInstance.TryGetGlobalDecisionTable(this.DecisionTable);
                }
            }
            // This is also reached when an override key maps to null or the global table is
            // missing.
            if (def == null)
                throw new Exception("Decision table not found. Table name:" + this.DecisionTable);
            return def.Solve(properties);
        }
        #endregion Methods
    }
}
