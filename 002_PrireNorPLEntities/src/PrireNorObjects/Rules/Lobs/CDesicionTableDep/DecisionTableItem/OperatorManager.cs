/*
 * Supplies the fixed set of ten comparison operators used by decision-table cells, created on
 * first access and shared by every caller. Lookups by id or by name scan the list in insertion
 * order and return null when nothing matches. getOperatorBool keeps equality, difference and the
 * null and empty checks, leaving out the four ordering comparisons.
 */
using System.Collections;
using System.Web;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
	using System.Collections;

    public class OperatorManager 
	{
        private ArrayList operators;

		private static OperatorManager instance;
		public static OperatorManager getInstance()
		{
			if (instance == null) 
			{
				instance = new OperatorManager();
			}
			return instance;	
		}

        /// <summary>
        /// Returns the shared list itself, so any change a caller makes is seen by all later
        /// callers.
        /// </summary>
        public ArrayList getOperators()
        {
            return this.operators;
        }

		public OperatorItem getOperator(int id)
		{
			foreach (OperatorItem op in operators)
			{
				if (op.Id == id)
				{
					return op;
				}
			}
			return null;
		}

        /// <summary>
        /// Matching is exact and case-sensitive against the display name, for example "is equal
        /// to".
        /// </summary>
        public OperatorItem getOperatorByName(string name)
        {
            foreach (OperatorItem op in operators)
            {
                if (op.Name == name)
                {
                    return op;
                }
            }
            return null;
        }
        
        public ArrayList getOperatorBool()
        {
            ArrayList operatorsBool = new ArrayList();
            foreach (OperatorItem op in this.operators)
            {
                // Ids 1, 2 and 7 to 10 pass; ids 3 to 6, the greater and lesser comparisons, are
                // left out.
                if ((op.Id == 1) || (op.Id == 2) || (op.Id >= 7 && op.Id <= 10))
                {
                    operatorsBool.Add(op);
                }
            }
            return operatorsBool;
        }


		/// <summary>
		/// Ids run from 1 to 10 in list order. getOperatorBool and Model's fallback to id 1 both
		/// rely on these ids.
		/// </summary>
		private OperatorManager()
		{
			operators = new ArrayList();
            OperatorItem op = new OperatorItem(1, "is equal to", "=");
			operators.Add(op);
			op = new OperatorItem(2, "is different to", "<>");
			operators.Add(op);
            op = new OperatorItem(3, "is greater than", ">");
			operators.Add(op);
			op = new OperatorItem(4, "is greater or equal than", ">=");
			operators.Add(op);
			op = new OperatorItem(5, "is lesser than", "<");
			operators.Add(op);
			op = new OperatorItem(6, "is lesser or equal than", "<=");
            operators.Add(op);
            op = new OperatorItem(7, "is null", "isnull");
            operators.Add(op);
            op = new OperatorItem(8, "is empty", "isempty");
            operators.Add(op);
            op = new OperatorItem(9, "is not null", "isnotnull");
            operators.Add(op);
            op = new OperatorItem(10, "is not empty", "isnotempty");
            operators.Add(op);		
		}
	}
}
