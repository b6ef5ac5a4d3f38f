/*
 * Supplies one shared alias provider whose And, Or and NotEquals tokens are the SQL keywords AND,
 * OR and <>, while every other token comes from DefaultAliasProvider.
 */
using Vision.Expression.Util;
using Vision.Expression.Interface;

namespace Vision.Persistence.Format
{
    /// <summary>
    /// Represents the default Alias Provider used in Vision's Query Builder
    /// </summary>
    public class VisionAliasProvider : DefaultAliasProvider
    {
        private static IAliasProvider instance;
        static VisionAliasProvider()
        {
            // The static constructor runs before Instance is first read, so Instance starts as a
            // VisionAliasProvider.
            instance = new VisionAliasProvider();
        }

        /// <summary>
        /// The singleton instance
        /// </summary>
        public static IAliasProvider Instance
        {
            get { return VisionAliasProvider.instance; }
            // Setting this replaces the provider for every later reader of Instance.
            set { VisionAliasProvider.instance = value; }
        }

        public override string And
        {
            get { return "AND"; }
        }

        public override string Or
        {
            get { return "OR"; }
        }

        public override string NotEquals
        {
            get { return "<>"; }
        }
    }
}
