/*
 * Immutable description of a comparison operator: a numeric id, a display name and the expression
 * token written into the table's XML. The values are fixed at construction because the properties
 * have no setters.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    using System;

    [Serializable]
    public class OperatorItem 
	{
        private int id;
		private string name;
		private string expression;

		public OperatorItem()
		{
			id = 0;
			name = "";
			expression = "";
		}

		public OperatorItem(int id, string name, string expression)
		{
			this.id = id;
			this.name = name;
			this.expression = expression;
		}
        #region Properties

		public int Id
		{get{ return id;}}
        	
		public string Name
		{get{ return name;}}

		public string Expression
		{get{ return expression;}}


        #endregion
    }
}
