/*
 * Column emitted as its raw Value; the alias prefix is ignored.
 */
namespace PrireNor.EntityManager.Replication.DA
{
    internal class ValueColumn : IColumn
    {
        public string Value { get; set; }

        public string GetFormattedValue(string prefix)
        {
            return Value;
        }
    }
}
