/*
 * Supplies SQL operator words by overriding And, Or and NotEquals on the inherited alias provider,
 * and keeps one shared instance that callers can replace.
 */
using Prirenor.Expression.Util;
using Prirenor.Expression.Elements;
using Prirenor.Expression.Interface;

using Prirenor.Persistence.Exceptions;

namespace Prirenor.Persistence.Format
{
	/// <summary>
	/// Prirenor's alias provider extending Expression Language's alias provider
	/// </summary>
    public class VisionAliasProvider : DefaultAliasProvider
    {
        /// <summary>
        /// Starts as a new VisionAliasProvider, but any IAliasProvider can be assigned through
        /// Instance.
        /// </summary>
        private static IAliasProvider instance = new VisionAliasProvider();

        public static IAliasProvider Instance
        {
            get { return VisionAliasProvider.instance; }
            set { VisionAliasProvider.instance = value; }
        }

        public override string And { get { return "AND"; } }

        public override string Or { get { return "OR"; } }

        /// <summary>
        /// Uses the SQL inequality operator.
        /// </summary>
        public override string NotEquals { get { return "<>"; } }
    }
}
