using Prirenor.DA;
using PrireNor.Defs;

namespace PrireNor.WFES.Query.GraphicAnalysis
{
    /// <summary>
    /// Base class for exceptions in Graphic analysis
    /// </summary>
    public class CGraphicAnalysisException : BaseApplicationException
    {
        /// <summary>
        /// Has no Prefix assignment and no event log write, unlike the query exceptions, and
        /// carries no [Serializable] attribute.
        /// </summary>
        public CGraphicAnalysisException(){}
				
        public CGraphicAnalysisException(BaseApplicationException.ENumberError idError, string message) : base(idError, message)
        {}

    }
}
