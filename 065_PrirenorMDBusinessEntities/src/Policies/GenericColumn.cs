/*
 * Base column with an index and a width. Column extends it, and RuleTable lists it directly.
 */
namespace Prirenor.MD.BusinessEntities.Policies
{
    public class GenericColumn
    {
        public int Index { get; set; }
        public int Width { get; set; }
    }
}
