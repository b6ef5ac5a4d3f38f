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
    /// Represents the input parameter of a a decision table
    /// </summary>
    public class DecisionTableParameter
    {
        #region Attributes
        /// <summary>
        /// The escape character is empty when "escape-char" is not given, and SolveOutput then
        /// skips that escaping.
        /// </summary>
        string name = string.Empty;
        string escapeChar = string.Empty;
        #endregion Attributes

        #region Properties
        /// <summary>
        /// Returns the name of the parameter
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Gets the escape char used by the parameter
        /// </summary>
        public string EscapeChar
        {
            get
            {
                return this.escapeChar;
            }
        }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Creates an instance of a decision table parameter
        /// </summary>
        /// <param name="parameterName"></param>
        public DecisionTableParameter(string parameterName)
        {
            // Builds a parameter without an escape character.
            this.name = parameterName;
        }

        /// <summary>
        /// Creates an instance of a decision table parameter
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="escapeChar"></param>
        public DecisionTableParameter(string parameterName, string escapeChar)
        {
            this.name = parameterName;
            this.escapeChar = escapeChar;
        }
        #endregion Constructors
    }
}
