namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    /// <summary>
    /// Represents the InvalidNode 
    /// </summary>
    public class InvalidNode
    {
        int _id;
        string _nodeName;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidNode"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="nodeName">Name of the node.</param>
        public InvalidNode(int id, string nodeName)
        {
            _id = id;
            _nodeName = nodeName;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the node.
        /// </summary>
        /// <value>The name of the node.</value>
        public string NodeName
        {
            get
            {
                return _nodeName;
            }
            set
            {
                _nodeName = value;
            }
        }
    }
}
