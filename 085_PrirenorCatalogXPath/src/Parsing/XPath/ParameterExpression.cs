using PrireNor.PAL.XPath.Parser;

namespace Prirenor.Catalog.XPath.Parsing.XPath
{
    /// <summary>
    /// Parameter Expression
    /// </summary>
    public class ParameterExpression : AbstractXPathExpression
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        /// <value>The name of the parameter.</value>
        public string ParameterName
        {
            get
            {
                return parametername;
            }
            set
            {
                parametername = value;
            }
        }

        #endregion

        #region Variables
        string parametername = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a parameter expression
        /// </summary>
        /// <param name="paramName"></param>
        public ParameterExpression(string paramName)
        {
            parametername = paramName;
        }
        #endregion

        #region AbstractXPathExpression Members
        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        public override object eval()
        {
            // The name is prefixed with "@" and nothing is escaped; "id" renders "@id", and a null
            // name renders just "@".
            return "@" + parametername;
        }
        #endregion
    }
}
