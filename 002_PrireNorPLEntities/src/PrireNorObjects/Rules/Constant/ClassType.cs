/*
 * Fixed set of class types backed by a constant table. There are exactly three instances, each a
 * static readonly field built through the private constructor with an id, a name and a
 * ClassTypeDefinition value. The Constants property builds a dictionary keyed by id on first use
 * and returns the same dictionary afterwards. Id and ClassTypeName are mapped to columns, while
 * Type is not.
 */
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Constant
{
    [Table("ClassType", TableContentType.Constant)]
    public class ClassType
    {
        /// <summary>
        /// Stays null until Constants is first read.
        /// </summary>
        private static CDictionary<int, ClassType> _constants;

        private int _id;
        private string _ClassTypeName;
        private ClassTypeDefinition _type;

        public static CDictionary<int, ClassType> Constants
        {
            get
            {
                // The static readonly fields below are already set here, because static field
                // initializers finish before any static member of the type is used.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, ClassType>();
                    // Keys are taken from each instance's Id, so key 1 maps to Provider_Class, key
                    // 2 to Entity_Class and key 3 to Replication_Class.
                    _constants.Add(Provider_Class.Id, Provider_Class);
                    _constants.Add(Entity_Class.Id, Entity_Class);
                    _constants.Add(Replication_Class.Id, Replication_Class);
                }
                return _constants;
            }
        }

        public static readonly ClassType Provider_Class = new ClassType(1, "Provider_Class", ClassTypeDefinition.Provider_Class);
        public static readonly ClassType Entity_Class = new ClassType(2, "Entity_Class", ClassTypeDefinition.Entity_Class);
        public static readonly ClassType Replication_Class = new ClassType(3, "Replication_Class", ClassTypeDefinition.Replication_Class);

        /// <summary>
        /// Private, so the three fields below are the only instances.
        /// </summary>
        private ClassType(int idClassType, string ClassTypeName, ClassTypeDefinition type)
        {
            _id = idClassType;
            _ClassTypeName = ClassTypeName;
            _type = type;
        }
        [Column("idClassType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }
        [Column("ClassTypeName", CanBeNull = false)]
        public string ClassTypeName
        {
            get { return _ClassTypeName; }
        }
        /// <summary>
        /// This has no Column attribute, so it is a code-side enum value, not a stored column.
        /// </summary>
        public ClassTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
