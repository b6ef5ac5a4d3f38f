/*
 * A list of groups, each pairing the map of xpath to value that defines the group with the
 * PrirenorArrayList of its elements.
 */
namespace PrireNor.PAL
{
    using System.Collections.Generic;

    public class PrireNorGroupedCollection : List<PrireNorGroupingElement>
    {
        public PrireNorGroupedCollection() : base()
        {
           
        }
    }

    public class PrireNorGroupingElement {

        public Dictionary<string, object> GroupedBy { get; set; } //  BY XPATH,VALUE
        public PrirenorArrayList Elements { get; set; }
    }
}
