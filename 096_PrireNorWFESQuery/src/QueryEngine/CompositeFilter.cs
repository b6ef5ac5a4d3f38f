using System.Collections;

namespace PrireNor.Web.Interfaces.QueryEngine.Model
{
    /// <summary>
    /// A smart folder filter on a pair of columns: Attribute is the first column, each value a
    /// pair (Tuple of two strings) compared with it and with the query parameter's customized
    /// filter attribute.
    /// </summary>
    public class CompositeFilter
    {
        public string Attribute { get; set; }

        public ArrayList Value { get; set; }
    }
}
