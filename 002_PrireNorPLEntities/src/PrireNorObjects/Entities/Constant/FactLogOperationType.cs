namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Constant
{
    using PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    /// <summary>
    /// Defines the valid operations for Fact Log
    /// </summary>
    [Table("FactLogOpType", TableContentType.Constant)]
    public class FactLogOperationType
    {
        /// <summary>
        /// Lazily built lookup with no locking, keyed by operation id.
        /// </summary>
        private static CDictionary<int, FactLogOperationType> _constants;
        private int _id;
        private string _factLogOpTypeName;
        private FactLogOperationTypeDefinition _type;

        /// <summary>
        /// Gets the constants
        /// </summary>
        public static CDictionary<int, FactLogOperationType> Constants
        {
            get
            {
                if (_constants == null)
                {
                    _constants = new CDictionary<int, FactLogOperationType>();
                    _constants.Add(Add.Id, Add);
                    // Only Add and Delete exist; id 2 is left unused, so lookups for 2 find
                    // nothing.
                    _constants.Add(Delete.Id, Delete);
                }
                return _constants;
            }
        }

        /// <summary>
        /// The add operation.
        /// </summary>
        public static readonly FactLogOperationType Add = new FactLogOperationType(1, "Add", FactLogOperationTypeDefinition.Add);

        /// <summary>
        /// The delete operation
        /// </summary>
        public static readonly FactLogOperationType Delete = new FactLogOperationType(3, "Delete", FactLogOperationTypeDefinition.Delete);

        /// <summary>
        /// Private so only the fixed instances exist; ids must match FactLogOpType rows.
        /// </summary>
        private FactLogOperationType(int idFactLogOpType, string factLogOpTypeName, FactLogOperationTypeDefinition type)
        {
            this._id = idFactLogOpType;
            this._factLogOpTypeName = factLogOpTypeName;
            this._type = type;
        }

        /// <summary>
        /// Gets the identification
        /// </summary>
        [Column("idFactLogOpType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the display name of the operation
        /// </summary>
        [Column("factLogOpTypeName", CanBeNull = false)]
        public string FactLogOpTypeName
        {
            get { return _factLogOpTypeName; }
        }

        /// <summary>
        /// Gets the type of the operation
        /// </summary>
        public FactLogOperationTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
