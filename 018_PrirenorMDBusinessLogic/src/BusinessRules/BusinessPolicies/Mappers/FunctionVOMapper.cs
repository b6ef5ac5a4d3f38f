using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Rules;

namespace Prirenor.Metadata.Rules.Policies
{
    /// <summary>
    /// Converts a library function read from the metadata into the editor's function object.
    /// </summary>
    public static class FunctionVOMapper
    {
        /// <summary>
        /// Null in, null out; arguments keep their display name and data type, with no value.
        /// </summary>
        public static FunctionVO ConvertToFunctionVO(FunctionManagerVO function)
        {
            if (function == null)
                return null;

            var arguments = new List<ArgumentVO>();
            foreach (ArgumentManagerVO argument in function.Arguments)
            {
                arguments.Add(new ArgumentVO(argument.DisplayName, string.Empty, GetDataType(argument.RuleType)));
            }

            return new FunctionVO(function.Id, function.Name, function.DisplayName ?? string.Empty, GetDataType(function.DataType), arguments, function.IsLibraryRule);
        }

        /// <summary>
        /// Same codes as the rule data types stored in the catalog: int, string, double, date-time
        /// and boolean; anything else has no data type.
        /// </summary>
        public static EDataType GetDataType(RuleDataType ruleDataType)
        {
            switch (ruleDataType)
            {
                case RuleDataType.Int:
                    return EDataType.Int;
                case RuleDataType.String:
                    return EDataType.VarChar;
                case RuleDataType.Double:
                    return EDataType.Float;
                case RuleDataType.DateTime:
                    return EDataType.DateTime;
                case RuleDataType.Boolean:
                    return EDataType.Boolean;
                default:
                    return EDataType.None;
            }
        }
    }
}
