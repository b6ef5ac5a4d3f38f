/*
 * Fixed set of rule categories for the constant table BARuleCategory. There are four static
 * readonly instances, Scripting, Boolean, Radication_Number and User_Set, with ids 1 to 4. The
 * Constants getter builds a dictionary keyed by those ids on its first call and returns the same
 * one afterwards. Each instance pairs its stored id and name with a RuleCategoryDefinition value
 * that is not mapped to a column.
 */
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Constant
{
    [Table("BARuleCategory", TableContentType.Constant)]
    public class RuleCategory
    {
        /// <summary>
        /// Stays null until the first read of Constants fills it.
        /// </summary>
        private static CDictionary<int, RuleCategory> _constants;

        private int _id;
        private string _ruleCategoryName;
        private RuleCategoryDefinition _type;

        public static CDictionary<int, RuleCategory> Constants
        {
            get
            {
                if (_constants == null)
                {
                    _constants = new CDictionary<int, RuleCategory>();
                    _constants.Add(Scripting.Id, Scripting);
                    // Inside this class the name Boolean refers to the static field, not to
                    // System.Boolean.
                    _constants.Add(Boolean.Id, Boolean);
                    // Key 3 maps to Radication_Number; each key is the Id that the instance was
                    // built with.
                    _constants.Add(Radication_Number.Id, Radication_Number);
                    _constants.Add(User_Set.Id, User_Set);
                }
                return _constants;
            }
        }

        public static readonly RuleCategory Scripting = new RuleCategory(1, "Scripting", RuleCategoryDefinition.Scripting);
        public static readonly RuleCategory Boolean = new RuleCategory(2, "Boolean", RuleCategoryDefinition.Boolean);
        public static readonly RuleCategory Radication_Number = new RuleCategory(3, "Radication_Number", RuleCategoryDefinition.Radication_Number);
        public static readonly RuleCategory User_Set = new RuleCategory(4, "User_Set", RuleCategoryDefinition.User_Set);

        /// <summary>
        /// Private constructor: no category exists beyond the four fields below.
        /// </summary>
        private RuleCategory(int idRuleCategory, string ruleCategoryName, RuleCategoryDefinition type)
        {
            _id = idRuleCategory;
            _ruleCategoryName = ruleCategoryName;
            _type = type;
        }

        [Column("idRuleCategory", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }
        /// <summary>
        /// Mapped name column; the same text is passed as the second constructor argument.
        /// </summary>
        [Column("ruleCategoryName", CanBeNull = false)]
        public string RuleCategoryName
        {
            get { return _ruleCategoryName; }
        }
        /// <summary>
        /// Enum counterpart of the row; it has no Column attribute, so it is not stored.
        /// </summary>
        public RuleCategoryDefinition Type
        {
            get { return _type; }
        }
    }
}
