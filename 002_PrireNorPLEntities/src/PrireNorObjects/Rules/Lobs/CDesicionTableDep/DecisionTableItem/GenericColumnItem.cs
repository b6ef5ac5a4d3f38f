/*
 * Base column of a decision table, holding its order and width. Both can be set after construction
 * and are not checked; ColumnItem extends this class.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    public class GenericColumnItem
    {
        protected int _order;
        protected int _width;

        public GenericColumnItem(int order, int width)
        {
            _order = order;
            _width = width;
        }

        public int Order { get { return _order; } set { _order = value; } }

        public int Width { get { return _width; } set { _width = value; } }
    }
}
