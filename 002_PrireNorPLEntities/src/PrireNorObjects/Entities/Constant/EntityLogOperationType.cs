namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Constant
{
    using PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    /// <summary>
    /// Defines the valid operations for Entity Log
    /// </summary>
    [Table("EntLogOpType", TableContentType.Constant)]
    public class EntityLogOperationType
    {
        /// <summary>
        /// Built lazily on first read, without locking, so concurrent first reads may each build a
        /// dictionary.
        /// </summary>
        private static CDictionary<int, EntityLogOperationType> _constants;
        private int _id;
        private string _EntLogOpTypeName;
        private EntityLogOperationTypeDefinition _type;

        /// <summary>
        /// Gets the constants
        /// </summary>
        public static CDictionary<int, EntityLogOperationType> Constants
        {
            get
            {
                // Static readonly fields run before any static member read, so Add, Update and
                // Delete are set here.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, EntityLogOperationType>();
                    // Ids must stay unique, as a repeated key would make Add fail if it behaves
                    // like a standard dictionary.
                    _constants.Add(Add.Id, Add);
                    _constants.Add(Update.Id, Update);
                    _constants.Add(Delete.Id, Delete);
                }
                return _constants;
            }
        }

        /// <summary>
        /// The add operation.
        /// </summary>
        public static readonly EntityLogOperationType Add = new EntityLogOperationType(1, "Add", EntityLogOperationTypeDefinition.Add);

        /// <summary>
        /// The update operation.
        /// </summary>
        public static readonly EntityLogOperationType Update = new EntityLogOperationType(2, "Update", EntityLogOperationTypeDefinition.Update);

        /// <summary>
        /// The delete operation
        /// </summary>
        public static readonly EntityLogOperationType Delete = new EntityLogOperationType(3, "Delete", EntityLogOperationTypeDefinition.Delete);

        /// <summary>
        /// Private so only the three fixed instances exist; ids must match the rows of
        /// EntLogOpType.
        /// </summary>
        private EntityLogOperationType(int idEntLogOpType, string EntLogOpTypeName, EntityLogOperationTypeDefinition type)
        {
            this._id = idEntLogOpType;
            this._EntLogOpTypeName = EntLogOpTypeName;
            this._type = type;
        }

        /// <summary>
        /// Gets the identification
        /// </summary>
        [Column("idEntLogOpType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the display name of the operation
        /// </summary>
        [Column("EntLogOpTypeName", CanBeNull = false)]
        public string EntLogOpTypeName
        {
            get { return _EntLogOpTypeName; }
        }

        /// <summary>
        /// Gets the type of the operation
        /// </summary>
        public EntityLogOperationTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
