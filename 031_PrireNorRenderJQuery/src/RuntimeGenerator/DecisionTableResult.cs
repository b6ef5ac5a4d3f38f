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
    /// Represents the output parameter of a a decision table
    /// </summary>
    public class DecisionTableResult
    {
        #region Attributes
        /// <summary>
        /// An output column name. Rule result pairs are matched against it exactly, so the case
        /// must match.
        /// </summary>
        string name = string.Empty;
        #endregion Attributes

        #region Properties
        /// <summary>
        /// Returns the name of the result
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Creates an instance of a decision table result
        /// </summary>
        /// <param name="resultName"></param>
        public DecisionTableResult(string resultName)
        {
            // The name is compared with == in SolveOutput and SolveDefault.
            this.name = resultName;
        }
        #endregion Constructors
    }
}
