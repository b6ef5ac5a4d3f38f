using System;

namespace PrireNor.BusinessEntities.Mapping
{
	//Type of node
	//The type shows how the node is represented in the xml
	public enum NodeType
	{
		//Undefined node
		None = 0,

		//Root node
		Root = 1,

		//Complex node; there can be more than one subnode
		Complex = 2,

		//Simple node; only one subnode permitted
		Simple = 3
	}
}
