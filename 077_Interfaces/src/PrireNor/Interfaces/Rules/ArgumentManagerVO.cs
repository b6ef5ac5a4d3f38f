/*
 * Immutable argument description with a display name, data type, description and order. The
 * two-argument constructor sets only the name and type, leaving Description null and Order zero.
 * The four-argument constructor fills all four.
 */
namespace Prirenor.Interfaces.Rules
{
    public class ArgumentManagerVO
    {
        public RuleDataType RuleType { get; }
        public string DisplayName { get; }
        public string Description { get; }
        public int Order { get; }

        public ArgumentManagerVO(string displayName, RuleDataType dataType)
        {
            DisplayName = displayName;
            RuleType = dataType;
        }

        public ArgumentManagerVO(string name, string description, RuleDataType type, int order)
        {
            DisplayName = name;
            Description = description;
            RuleType = type;
            Order = order;
        }
    }
}
