/*
 * Fixed set of rule types for the constant table RuleType. The three instances, Library, Execution
 * and BooleanExpression, have ids 1 to 3 and are built only through the private constructor.
 * Constants creates a dictionary keyed by id on its first call and returns that dictionary from
 * then on. Type gives the matching RuleTypeDefinition value and has no column.
 */
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Constant
{
    [Table("RuleType", TableContentType.Constant)]
    public class RuleType
    {
        /// <summary>
        /// Null until the first read of Constants.
        /// </summary>
        private static CDictionary<int, RuleType> _constants;

        private int _id;
        private string _ruleTypeName;
        private RuleTypeDefinition _type;

        public static CDictionary<int, RuleType> Constants
        {
            get
            {
                if (_constants == null)
                {
                    _constants = new CDictionary<int, RuleType>();
                    // The key is each instance's Id, so 1 maps to Library, 2 to Execution and 3 to
                    // BooleanExpression.
                    _constants.Add(Library.Id, Library);
                    _constants.Add(Execution.Id, Execution);
                    _constants.Add(BooleanExpression.Id, BooleanExpression);
                }
                return _constants;
            }
        }

        public static readonly RuleType Library = new RuleType(1, "Library", RuleTypeDefinition.Library);
        public static readonly RuleType Execution = new RuleType(2, "Execution", RuleTypeDefinition.Execution);
        public static readonly RuleType BooleanExpression = new RuleType(3, "BooleanExpression", RuleTypeDefinition.BooleanExpression);

        /// <summary>
        /// Private; no other RuleType can be created.
        /// </summary>
        private RuleType(int idRuleType, string ruleTypeName, RuleTypeDefinition type)
        {
            _id = idRuleType;
            _ruleTypeName = ruleTypeName;
            _type = type;
        }
        [Column("idRuleType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }
        [Column("ruleTypeName", CanBeNull = false)]
        public string RuleTypeName
        {
            get { return _ruleTypeName; }
        }
        /// <summary>
        /// Unmapped enum value paired with the stored id and name.
        /// </summary>
        public RuleTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
