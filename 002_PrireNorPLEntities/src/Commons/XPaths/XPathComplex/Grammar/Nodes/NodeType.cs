namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes
{
    /// <summary>
    /// Represents the different node types
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// The node is a main node
        /// </summary>
        Main,
        
        /// <summary>
        /// The node is for handling data (text -string- , numbers, boolean)
        /// </summary>
        SimpleData,
        
        /// <summary>
        /// The node is for handling unary operators
        /// </summary>
        UnaryOperator,
        
        /// <summary>
        /// The node is for handling binary operators
        /// </summary>
        BinaryOperator,
        
        /// <summary>
        /// The node is for handling n-ary operators (n greater or equal than one)
        /// </summary>
        NAryOperator,
        
        /// <summary>
        /// The node is for representing elements from the SystemEntities enumeration.
        /// </summary>
        SystemEntityId,
        
        /// <summary>
        /// The node is a rule that wraps the result.
        /// </summary>
        Rule,
        
        /// <summary>
        /// The node is a valid xpath element for entity, files or scope variables.
        /// </summary>
        XPath,
        
        /// <summary>
        /// The node is a xpath function.
        /// </summary>
        XPathFunction,
        
        /// <summary>
        /// The node is a filter strucuture.
        /// </summary>
        Filter,

        /// <summary>
        /// The node has no children and no functionality, it's only for grouping operators and expressions by mean of parentheses
        /// </summary>
        Parentheses,

        /// <summary>
        /// Indicates the type of node is name space
        /// </summary>
        Name
    }
}
