using Vision.Expression.Util;
using Vision.Expression.Interface;

namespace PrireNor.PL.PersistenceEngine.Format
{
    /// <summary>
    /// Alias for mathematical operators for the query engine.
    /// </summary>
    public class VisionAliasProvider: DefaultAliasProvider
    {
        /// <summary>
        /// One shared provider. The setter replaces it for every caller in the process.
        /// </summary>
        private static IAliasProvider instance;

        static VisionAliasProvider()
        {
            instance = new VisionAliasProvider();
        }

        /// <summary>
        /// Gets or sets the instance of the aliases of the mathematical operators..
        /// </summary>
        public static IAliasProvider Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        /// <summary>
        /// Alias for AND operator.
        /// </summary>
        public override string And
        {
            get { return "AND"; }
        }

        /// <summary>
        /// Alias for OR operator.
        /// </summary>
        public override string Or
        {
            get { return "OR"; }
        }

        /// <summary>
        /// Alias for != operator.
        /// </summary>
        public override string NotEquals
        {
            // SQL writes inequality as <>. AND and OR above are the SQL keywords.
            get { return "<>"; }
        }
    }
}
