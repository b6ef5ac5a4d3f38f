/*
 * Keeps one shared list of the ten condition operators and looks them up by id or name. The first
 * call to getInstance runs the private constructor, which gives each operator a fixed id, an
 * English name, an expression symbol, a display name read from resources and a condition kind.
 * Every later call returns that same object. Ids 1 to 6 compare two arguments; ids 7 to 10 test a
 * single argument.
 */
using System.Collections;
using Prirenor.UtilCommon;

namespace PrireNor.BusinessEntities.Rules.Policies 
{
    public class OperatorManager
    {
        private ArrayList operators;
        /// <summary>
        /// Created by getInstance on first use; the private constructor leaves no other way to
        /// obtain an instance.
        /// </summary>
        private static OperatorManager instance;
        //------------------------------------------
        
        #region Public Methods
        public static OperatorManager getInstance()
        {
            // The list is built only on the first call, so display names are read from resources
            // once and then reused.
            if (instance == null)
            {
                instance = new OperatorManager();
            }
            return instance;
        }
        #endregion

        //------------------------------------------            

        #region Public Methods
        public ArrayList getOperators()
        {
            // Returns the shared list itself, not a copy, so a caller that adds or removes items
            // changes what every later lookup sees.
            return operators;
        }

        public OperatorVO getOperator(int id)
        {
            foreach (OperatorVO o in operators)
            {
                // Ids are unique in the list, so the first match is the only one; an unknown id
                // returns null.
                if (o.Id == id)
                {
                    return o;
                }
            }
            return null;
        }

        public OperatorVO getOperatorByName(string name)
        {
            foreach (OperatorVO o in operators)
            {
                // Compares against the English name, such as "is not null", not the symbol or the
                // display name; the comparison is exact and case-sensitive, and no match returns
                // null.
                if (o.Name == name)
                {
                    return o;
                }
            }
            return null;
        }

        public ArrayList getOperatorBool()
        {
            ArrayList list = new ArrayList();
            foreach (OperatorVO o in operators)
            {
                // Keeps equality, inequality and the four null and empty tests, and leaves out the
                // ordering comparisons 3 to 6 such as "is greater than".
                if (o.Id == 1 || o.Id == 2 || (o.Id >= 7 && o.Id <= 10))
                    list.Add(o);
            }
            return list;
        }
        #endregion

        //------------------------------------------            

        #region Private Methods
        private OperatorManager()
        {
            // Items are added in id order, and getOperators returns them in that order.
            operators = new ArrayList();
            //Normal condition operators
            OperatorVO eq = new OperatorVO(1, "is equal to", "=", CResources.GetResourceString("BusinessPolicyOperator_IsEqualThan", "is equal to"), EConditionType.Normal);
            operators.Add(eq);
            
            OperatorVO ne = new OperatorVO(2, "is different to", "<>", CResources.GetResourceString("BusinessPolicyOperator_IsDifferentThan", "is different to"), EConditionType.Normal);
            operators.Add(ne);
            
            OperatorVO gt = new OperatorVO(3, "is greater than", ">", CResources.GetResourceString("BusinessPolicyOperator_IsGreaterThan", "is greater than"), EConditionType.Normal);
            operators.Add(gt);
            
            OperatorVO gte = new OperatorVO(4, "is greater than or equal to", ">=", CResources.GetResourceString("BusinessPolicyOperator_IsGreaterOrEqualThan", "is greater than or equal to"), EConditionType.Normal);
            operators.Add(gte);
            
            OperatorVO lt = new OperatorVO(5, "is less than", "<", CResources.GetResourceString("BusinessPolicyOperator_IsLesserThan", "is less than"), EConditionType.Normal);
            operators.Add(lt);
            
            OperatorVO lte = new OperatorVO(6, "is less than or equal to", "<=", CResources.GetResourceString("BusinessPolicyOperator_IsLesserOrEqualThan", "is less than or equal to"), EConditionType.Normal);
            operators.Add(lte);
            
            //One Parameter Condition operators
            OperatorVO ison = new OperatorVO(7, "is null", "isnull", CResources.GetResourceString("OperatorManager_IsNull", "is null"), EConditionType.OneParameter);
            operators.Add(ison);

            OperatorVO isem = new OperatorVO(8, "is empty", "isempty", CResources.GetResourceString("OperatorManager_IsEmpty", "is empty"), EConditionType.OneParameter);
            operators.Add(isem);
            
            OperatorVO isnot = new OperatorVO(9, "is not null", "isnotnull", CResources.GetResourceString("OperatorManager_IsNotNull", "is not null"), EConditionType.OneParameter);
            operators.Add(isnot);
            
            OperatorVO isnem = new OperatorVO(10, "is not empty", "isnotempty", CResources.GetResourceString("OperatorManager_IsNotEmpty", "is not empty"), EConditionType.OneParameter);
            operators.Add(isnem);
        }
        #endregion
    }
}
