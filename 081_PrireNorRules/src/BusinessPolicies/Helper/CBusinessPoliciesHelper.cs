/*
 * Decides whether a value is numeric by looking up the full name of its runtime type in a fixed
 * table. The comparison operators use this to decide whether to compare two values as doubles.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Rules.BusinessPolicies.Helper
{
    public class CBusinessPoliciesHelper
    {
        /// <summary>
        /// Filled once when the class is first used. InitializeNumericTypes assigns this field
        /// itself and also returns the same table.
        /// </summary>
        private static Dictionary<string, System.Type> _htNumericTypes = InitializeNumericTypes();

        private static Dictionary<string, System.Type> InitializeNumericTypes()
        {
            _htNumericTypes = new Dictionary<string, System.Type>();

            _htNumericTypes.Add("System.Byte", typeof(byte));
            _htNumericTypes.Add("System.SByte", typeof(sbyte));
            _htNumericTypes.Add("System.Int16", typeof(Int16));
            _htNumericTypes.Add("System.UInt16", typeof(UInt16));
            _htNumericTypes.Add("System.Int32", typeof(Int32));
            _htNumericTypes.Add("System.UInt32", typeof(UInt32));
            _htNumericTypes.Add("System.Int64", typeof(Int64));
            _htNumericTypes.Add("System.UInt64", typeof(UInt64));
            _htNumericTypes.Add("System.Single", typeof(float));
            _htNumericTypes.Add("System.Double", typeof(System.Double));
            _htNumericTypes.Add("System.Double?", typeof(Nullable<Double>));
            _htNumericTypes.Add("System.Decimal", typeof(System.Decimal));
            _htNumericTypes.Add("System.Decimal?", typeof(Nullable<Decimal>));

            return _htNumericTypes;
        }

        public static bool isNumericType(object argument)
        {
            if (argument == null)
            {
                return false;
            }
            // A boxed value reports its underlying type, so a boxed int gives "System.Int32" and
            // counts as numeric. The string "5", a char and a bool do not count; null is never
            // numeric.
            return _htNumericTypes.ContainsKey(argument.GetType().FullName);
        }
    }
}
