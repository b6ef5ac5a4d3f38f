namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    /// <summary>
    /// Definition for an abstract atribute node
    /// </summary>
    public abstract class AbstractAtributeNode : AbstractNode
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public AbstractAtributeNode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractAtributeNode"/> class.
        /// </summary>
        /// <param name="nodeError">The node error.</param>
        public AbstractAtributeNode(InvalidNode nodeError)
            : base(nodeError)
        { }
    }
}
