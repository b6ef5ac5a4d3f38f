/*
 * A column read from a table: prefix "src" with Value "ID" yields "src.ID".
 */
namespace PrireNor.EntityManager.Replication.DA
{
    internal class RelatedColumn : IColumn
    {
        public string Value { get; set; }

        public string GetFormattedValue(string prefix)
        {
            return prefix + "." + Value;
        }
    }
}
