/*
 * Provides one shared marker instance through NullValue, created when the type is initialized.
 */
namespace PrireNor.Defs.QueryEngine
{
    public sealed class NullRangeSearchParameter
    {
        private static readonly NullRangeSearchParameter _nullValue = new NullRangeSearchParameter();
        public static NullRangeSearchParameter NullValue
        {
            get
            {
                return _nullValue;
            }
        }
    }
}
