namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    /// <summary>
    /// Abstract Node definition
    /// </summary>
    public abstract class AbstractNode
    {       
        InvalidNode _nodeError;  // Represents the error node
 
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractNode"/> class.
        /// </summary>
        public AbstractNode()
        {        
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractNode"/> class.
        /// </summary>
        /// <param name="nodeError">The node error.</param>
        public AbstractNode(InvalidNode nodeError)
        {
            this._nodeError = nodeError;
        }

        /// <summary>
        /// Gets or sets the node error.
        /// </summary>
        /// <value>The node error.</value>
        public InvalidNode NodeError
        {
            get
            {
                return _nodeError;
            }
            set
            {
                _nodeError = value;
            }
        }
    }
}
