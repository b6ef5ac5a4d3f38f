/*
 * Copies business-key values between the rule value object and the business-key model in both
 * directions, building new objects and new column lists rather than sharing them. ContextEntity,
 * DataText and EntityvalueGuid are assigned directly, while each column value is copied as a fresh
 * Name/Value pair in the same order.
 */
namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    using System.Collections.Generic;

    public class BusinessKeyMapper
    {
        /// <summary>
        /// The input and its ColumnValues list must be non-null; a null list makes the foreach in
        /// GetColumnValuesFromVo throw.
        /// </summary>
        public Interfaces.BusinessKey.Model.BusinessKeyValues GetBusinessKeyValueFromVO(Prirenor.BusinessEntities.Rules.Policies.BusinessKeyValuesVO businessKeyVo)
        {
            return new Interfaces.BusinessKey.Model.BusinessKeyValues
            {
                ColumnValues = GetColumnValuesFromVo(businessKeyVo.ColumnValues),
                ContextEntity = businessKeyVo.ContextEntity,
                DataText = businessKeyVo.DataText,
                EntityvalueGuid = businessKeyVo.EntityvalueGuid,
            };
        }

        /// <summary>
        /// The same copy runs in reverse; the overload of GetColumnValuesFromVo is chosen by the
        /// list's element type.
        /// </summary>
        public Prirenor.BusinessEntities.Rules.Policies.BusinessKeyValuesVO GetVOFromBusinessKeyValue(Interfaces.BusinessKey.Model.BusinessKeyValues businessKey)
        {
            return new Prirenor.BusinessEntities.Rules.Policies.BusinessKeyValuesVO
            {
                ColumnValues = GetColumnValuesFromVo(businessKey.ColumnValues),
                ContextEntity = businessKey.ContextEntity,
                DataText = businessKey.DataText,
                EntityvalueGuid = businessKey.EntityvalueGuid,
            };
        }

        /// <summary>
        /// The two GetColumnValuesFromVo overloads share a name and differ only in parameter type;
        /// an empty list yields an empty list.
        /// </summary>
        private List<Interfaces.BusinessKey.Model.ColumnValue> GetColumnValuesFromVo(List<Prirenor.BusinessEntities.Rules.Policies.ColumnValueVO> columnValuesVo)
        {
            var columnValues = new List<Interfaces.BusinessKey.Model.ColumnValue>();

            foreach (var columnValueVo in columnValuesVo)
            {
                var columnValue = new Interfaces.BusinessKey.Model.ColumnValue
                {
                    Name = columnValueVo.Name,
                    Value = columnValueVo.Value,
                };
                columnValues.Add(columnValue);
            }

            return columnValues;
        }

        private List<Prirenor.BusinessEntities.Rules.Policies.ColumnValueVO> GetColumnValuesFromVo(List<Interfaces.BusinessKey.Model.ColumnValue> columnValues)
        {
            var columnValuesVo = new List<Prirenor.BusinessEntities.Rules.Policies.ColumnValueVO>();

            foreach (var columnValue in columnValues)
            {
                var columnValueVo = new Prirenor.BusinessEntities.Rules.Policies.ColumnValueVO
                {
                    Name = columnValue.Name,
                    Value = columnValue.Value,
                };
                columnValuesVo.Add(columnValueVo);
            }

            return columnValuesVo;
        }
    }
}
