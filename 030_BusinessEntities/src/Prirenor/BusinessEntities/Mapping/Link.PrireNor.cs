/*
 * Holds one mapping line between two TableNode ends plus an id, with plain get/set access and no
 * checks, so either end may be null.
 */
namespace PrireNor.BusinessEntities.Mapping {
    /// <summary>
    /// Representa una línea de interacción entre dos tablas
    /// </summary>
    public class Link {
        private int _id;
        private TableNode _rightNode;
        private TableNode _leftNode;

        public int Id {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// MapData.AddLink reads this node when the link is added, so set it before adding the
        /// link.
        /// </summary>
        public TableNode RightNode {
            get { return _rightNode; }
            set { _rightNode = value; }
        }
        public TableNode LeftNode {
            get { return _leftNode; }
            set { _leftNode = value; }
        }
    }
}
