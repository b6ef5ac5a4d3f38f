/*
 * Converts between operator entities and operator value objects. Loading resolves a value object
 * through the shared OperatorManager instance, either by id or by name. The reverse direction
 * copies four fields into a new Operator.
 */
using Prirenor.BusinessEntities.Rules;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    public class OperatorMapper
    {
         public  OperatorVO LoadOperatorVO(Operator operatorBE)
        {
            int idOperator = operatorBE.Id;
            // An Id of 0 is treated as unset, so the lookup goes by Name instead. Any other Id,
            // negative ones included, is looked up by id.
            if (idOperator == 0)
            {
                string name = operatorBE.Name;
                return OperatorManager.getInstance().getOperatorByName(name);
            }
            return OperatorManager.getInstance().getOperator(idOperator);
        }

         /// <summary>
         /// Only DisplayName, Expression, Id and Name are copied. Any other Operator property keeps
         /// its default.
         /// </summary>
         public  Operator GetOperator(OperatorVO operatorVO)
         {
             return new Operator
             {
                 DisplayName = operatorVO.DisplayName,
                 Expression = operatorVO.Expression,
                 Id = operatorVO.Id,
                 Name = operatorVO.Name
             };
         }
    }
}
