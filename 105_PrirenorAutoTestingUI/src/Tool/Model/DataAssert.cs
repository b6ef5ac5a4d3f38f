/*
 * Pairs a data-assert expression with Ignore, which marks it as an exclusion.
 */
namespace Prirenor.AutoTesting.UI.Tool.Model
{
    public class DataAssert : IDataAssert
    {
        public string Expression { get; set; }

        public bool Ignore { get; set; }
    }
}
