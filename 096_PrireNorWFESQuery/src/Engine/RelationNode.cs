namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// Edge of the table tree linking a parent table node to the child node reached through
    /// Relation.
    /// </summary>
    internal class RelationNode
    {
        public TableRelation Relation;
        public TableNode ChildNode;
        public string XPathItem;
        public bool IsFromFkToPk;
        public bool IsInnerJoin;	//Determines what kind of Join shoul use
        public bool Evaluate = true; //Determines if the search should take the contition of this relation to apply evaluate filters in the search (true for ordering and filtering)
    }
}
