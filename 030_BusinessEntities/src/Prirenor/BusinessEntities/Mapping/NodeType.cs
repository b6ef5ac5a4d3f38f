namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// Defines a Node type
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// None type
        /// </summary>
        None = 0,

        /// <summary>
        /// Define the process node
        /// </summary>
        Root = 1,

        /// <summary>
        /// Define a node that include a complex type
        /// </summary>
        Complex = 2,

        /// <summary>
        /// Define a node like property
        /// </summary>
        Simple = 3
    }
}
