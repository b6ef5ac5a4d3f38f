/*
 * Holds a condition's argument list, operator and condition type. RuleCode and Precondition keep
 * lists of these.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Condition
    {
        private List<Argument> _arguments;
        public List<Argument> Arguments
        {
            get
            {
                // The list is created on first read, so the getter never returns null. Setting
                // null makes the next read create a fresh empty list.
                if (_arguments == null)
		        {
			        _arguments = new List<Argument>();
		        }
		        return _arguments;
            }
            set
            {
                _arguments = value;
            }
        }
        public Operator Operator { get; set; }
        public EConditionType ConditionType { get; set; }
    }
}
