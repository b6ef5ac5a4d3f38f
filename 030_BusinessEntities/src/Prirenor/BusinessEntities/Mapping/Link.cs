/*
 * Joins a right and a left TableNode under an Id; each TableNode also keeps its links separately.
 */
namespace Prirenor.BusinessEntities.Mapping
{
	public class Link
	{
		private int _id;
		private TableNode _rightNode;
		private TableNode _leftNode;

		public int Id { get => _id; set => _id = value; }
		public TableNode RightNode { get => _rightNode; set => _rightNode = value; }
		public TableNode LeftNode { get => _leftNode; set => _leftNode = value; }
	}
}
