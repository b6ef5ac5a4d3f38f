namespace PrireNor.PL.Entities.Util.Mapping
{
	/// <summary>
	/// Indicates the type of the graph node.
	/// </summary>
	public enum NodeType
	{
		/// <summary>
		/// This enum shares its name with Grammar.Nodes.NodeType, so a file that imports both
		/// namespaces must qualify the name.
		/// </summary>
		None,
		Root,
		Complex,
		Simple
	}
}
