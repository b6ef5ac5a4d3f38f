/*
 * Holds one process-wide list of the ten condition operators, created the first time getInstance
 * is called. Operators carry ids 1 to 10, an internal name, an expression symbol, a display name
 * read from the resources and a condition type. Lookups scan that list by id or by name. Two
 * filters return subsets by fixed id ranges.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System.Collections;
    using Prirenor.BusinessEntities;
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.UtilCommon;

    /// <summary>
    /// OperatorManager defines a singleton that load the all the operators available at the moment
    /// </summary>
    public class OperatorManager
    {
        private ArrayList operators;
        /// <summary>
        /// Created lazily by getInstance; the same instance is returned on every later call.
        /// </summary>
        private static OperatorManager instance;

        /// <summary>
        /// Returns the singleton instance
        /// </summary>
        /// <returns></returns>
        public static OperatorManager getInstance()
        {
            // The first call runs the private constructor, which fills the operator list.
            if (OperatorManager.instance == null)
            {
                instance = new OperatorManager();
            }

            return OperatorManager.instance;
        }

        /// <summary>
        /// Returns the operators
        /// </summary>
        /// <returns></returns>
        public ArrayList getOperators()
        {
            // Returns the shared list itself, not a copy, so adding or removing items here changes
            // what every later lookup sees.
            return this.operators;
        }

        public OperatorVO getOperator(int id)
        {
            // Linear scan in insertion order. It returns the first operator with a matching id, or
            // null when none matches; for example, id 0 or 11 returns null.
            for (int i = 0; i < this.operators.Count; i++)
            {
                OperatorVO opVO = (OperatorVO)this.operators[i];
                if (opVO.Id == id)
                {
                    return opVO;
                }
            }

            return null;
        }

        public OperatorVO getOperatorByName(string name)
        {
            for (int i = 0; i < this.operators.Count; i++)
            {
                OperatorVO opVO = (OperatorVO)this.operators[i];
                // Compares against the internal English name, such as "is equal to", not against
                // the localized display name. The comparison is exact and case-sensitive.
                if (opVO.Name == name)
                {
                    return opVO;
                }
            }

            return null;
        }

        public ArrayList getOperatorBool()
        {
            ArrayList al = new ArrayList();

            for (int i = 0; i < this.operators.Count; i++)
            {
                OperatorVO opVO = (OperatorVO)this.operators[i];
                // Selects ids 1, 2 and 7 to 10, that is equality, difference and the four
                // one-parameter null/empty checks, and leaves out the ordering comparisons 3 to 6.
                // The result keeps ascending id order because the source list is built in that
                // order.
                if (opVO.Id == 1 || opVO.Id == 2
                    || (opVO.Id >= 7 && opVO.Id <= 10))
                {
                    al.Add(opVO);
                }
            }

            return al;
        }

        public ArrayList getOperatorFile()
        {
            ArrayList al = new ArrayList();

            for (int i = 0; i < this.operators.Count; i++)
            {
                OperatorVO opVO = (OperatorVO)this.operators[i];
                // Selects only ids 7 to 10, the one-parameter null and empty checks.
                if (opVO.Id >= 7 && opVO.Id <= 10)
                {
                    al.Add(opVO);
                }
            }

            return al;
        }
        //-------------------------------------------------//

        /// <summary>
        /// Define the OperatorManager constructor
        /// </summary>
        private OperatorManager()
        {
            // Operators are added in ascending id order, which the lookups and filters rely on for
            // their result order. Each display name is read from the resources, with the English
            // name passed as the second argument. Ids 1 to 6 are Normal conditions and ids 7 to 10
            // are OneParameter conditions.
            this.operators = new ArrayList();

            //General Operators
            OperatorVO ovo = new OperatorVO(1, "is equal to", "=", CResources.GetResourceString("BusinessPolicyOperator_IsEqualThan", "is equal to"), EConditionType.Normal);
            this.operators.Add(ovo);
            ovo = new OperatorVO(2, "is different to", "<>", CResources.GetResourceString("BusinessPolicyOperator_IsDifferentThan", "is different to"), EConditionType.Normal);
            this.operators.Add(ovo);

            //Only Numeric Operators
            ovo = new OperatorVO(3, "is greater than", ">", CResources.GetResourceString("BusinessPolicyOperator_IsGreaterThan", "is greater than"), EConditionType.Normal);
            this.operators.Add(ovo);
            ovo = new OperatorVO(4, "is greater than or equal to", ">=", CResources.GetResourceString("BusinessPolicyOperator_IsGreaterOrEqualThan", "is greater than or equal to"), EConditionType.Normal);
            this.operators.Add(ovo);
            ovo = new OperatorVO(5, "is less than", "<", CResources.GetResourceString("BusinessPolicyOperator_IsLesserThan", "is less than"), EConditionType.Normal);
            this.operators.Add(ovo);
            ovo = new OperatorVO(6, "is less than or equal to", "<=", CResources.GetResourceString("BusinessPolicyOperator_IsLesserOrEqualThan", "is less than or equal to"), EConditionType.Normal);
            this.operators.Add(ovo);

            //Only File Operators
            ovo = new OperatorVO(7, "is null", "isnull", CResources.GetResourceString("OperatorManager_IsNull", "is null"), EConditionType.OneParameter);
            this.operators.Add(ovo);
            ovo = new OperatorVO(8, "is empty", "isempty", CResources.GetResourceString("OperatorManager_IsEmpty", "is empty"), EConditionType.OneParameter);
            this.operators.Add(ovo);
            ovo = new OperatorVO(9, "is not null", "isnotnull", CResources.GetResourceString("OperatorManager_IsNotNull", "is not null"), EConditionType.OneParameter);
            this.operators.Add(ovo);
            ovo = new OperatorVO(10, "is not empty", "isnotempty", CResources.GetResourceString("OperatorManager_IsNotEmpty", "is not empty"), EConditionType.OneParameter);
            this.operators.Add(ovo);
        }
    }
}
