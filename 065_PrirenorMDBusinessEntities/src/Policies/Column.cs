/*
 * Decision-table column that adds a Definition and a Function to GenericColumn's index and width.
 */
namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Column : GenericColumn
    {
        public Definition Definition { get; set; }
        public Function Function { get; set; }
    }
}
