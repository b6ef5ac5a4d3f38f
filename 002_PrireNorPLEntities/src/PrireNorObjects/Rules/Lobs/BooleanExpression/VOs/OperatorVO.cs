/*
 * Value object describing one comparison operator: a numeric id, a name, the expression text, a
 * display name and an EConditionType.
 */
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class OperatorVO : IValueObject
    {
        private int _id;
        private string _name;
        private string _expression;
        private string _displayName;
        private EConditionType _conditionType;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public EConditionType ConditionType
        {
            get { return _conditionType; }
            set { _conditionType = value; }
        }

        /// <summary>
        /// The default instance has id 0, empty strings and EConditionType.Normal. Id 0 is not
        /// among the ids OperatorManager creates, so it never matches a lookup there.
        /// </summary>
        public OperatorVO()
        {
            _id = 0;
            _name = string.Empty;
            _expression = string.Empty;
            _displayName = string.Empty;
            _conditionType = EConditionType.Normal;
        }

        /// <summary>
        /// Stores the values as given, with no checks. OperatorManager builds every entry of its
        /// list through this constructor.
        /// </summary>
        public OperatorVO(int id, string name, string expression, string displayName, EConditionType conditionType)
        {
            _id = id;
            _name = name;
            _expression = expression;
            _displayName = displayName;
            _conditionType = conditionType;
        }
    }
}
