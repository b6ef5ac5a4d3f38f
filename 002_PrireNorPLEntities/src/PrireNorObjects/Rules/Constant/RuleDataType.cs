/*
 * Fixed set of rule data types for the constant table RuleDataType. There are six static readonly
 * instances, Object, Int, String, Double, DateTime and Boolean, with ids 1 to 6. On its first
 * call, Constants fills a dictionary keyed by id and then keeps returning it. Each instance
 * carries a stored id and name plus an unmapped RuleDataTypeDefinition value.
 */
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Constant
{
    [Table("RuleDataType", TableContentType.Constant)]
    public class RuleDataType
    {
        /// <summary>
        /// Null until Constants first runs.
        /// </summary>
        private static CDictionary<int, RuleDataType> _constants;

        private int _id;
        private string _rdtName;
        private RuleDataTypeDefinition _type;

        public static CDictionary<int, RuleDataType> Constants
        {
            get
            {
                if (_constants == null)
                {
                    _constants = new CDictionary<int, RuleDataType>();
                    // These names are the static fields of this class, which hide the System types
                    // of the same names inside it.
                    _constants.Add(Object.Id, Object);
                    _constants.Add(Int.Id, Int);
                    _constants.Add(String.Id, String);
                    _constants.Add(Double.Id, Double);
                    // For example, key 5 maps to the DateTime field, whose name column holds
                    // "DateTime".
                    _constants.Add(DateTime.Id, DateTime);
                    _constants.Add(Boolean.Id, Boolean);
                }
                return _constants;
            }
        }

        public static readonly RuleDataType Object = new RuleDataType(1, "Object", RuleDataTypeDefinition.Object);
        public static readonly RuleDataType Int = new RuleDataType(2, "Int", RuleDataTypeDefinition.Int);
        public static readonly RuleDataType String = new RuleDataType(3, "String", RuleDataTypeDefinition.String);
        public static readonly RuleDataType Double = new RuleDataType(4, "Double", RuleDataTypeDefinition.Double);
        public static readonly RuleDataType DateTime = new RuleDataType(5, "DateTime", RuleDataTypeDefinition.DateTime);
        public static readonly RuleDataType Boolean = new RuleDataType(6, "Boolean", RuleDataTypeDefinition.Boolean);

        /// <summary>
        /// Private, so these six fields are the only instances of the type.
        /// </summary>
        private RuleDataType(int idRuleDataType, string rdtName, RuleDataTypeDefinition type)
        {
            _id = idRuleDataType;
            _rdtName = rdtName;
            _type = type;
        }

        [Column("idRuleDataType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }
        /// <summary>
        /// Stored name of the data type; it matches the field name in each case above.
        /// </summary>
        [Column("rdtName", CanBeNull = false)]
        public string RdtName
        {
            get { return _rdtName; }
        }
        /// <summary>
        /// Not mapped to a column; it links the row to its RuleDataTypeDefinition value.
        /// </summary>
        public RuleDataTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
