/*
 * Holds one connection between two TableNode endpoints, a left and a right, plus an integer Id.
 * All three are plain settable fields with no checks, and MapData.AddLink reads only RightNode.
 */
namespace PrireNor.PL.Entities.Util.Mapping
{
	public class Link
	{
        private int _id;
        private TableNode _rightNode;
        private TableNode _leftNode;
        #region Properties
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public TableNode RightNode
        {
            get { return _rightNode; }
            set { _rightNode = value; }
        }
        public TableNode LeftNode
        {
            get { return _leftNode; }
            set { _leftNode = value; }
        }
        #endregion Properties

        public Link()
        {
        }
	}
}
