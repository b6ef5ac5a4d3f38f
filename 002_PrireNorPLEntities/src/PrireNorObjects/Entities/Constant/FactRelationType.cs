namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Constant
{
    using PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    /// <summary>
    /// Defines the valid relation types for facts
    /// </summary>
    [Table("FactRelationType", TableContentType.Constant)]
    public class FactRelationType
    {
        /// <summary>
        /// Lazily built lookup with no locking; ids 1 to 3 map to the relation kinds.
        /// </summary>
        private static CDictionary<int, FactRelationType> _constants;
        private int _id;
        private string _FactRelationTypeName;
        private FactRelationTypeDefinition _type;

        /// <summary>
        /// Gets the constants
        /// </summary>
        public static CDictionary<int, FactRelationType> Constants
        {
            get
            {
                if (_constants == null)
                {
                    _constants = new CDictionary<int, FactRelationType>();
                    // Insertion order differs from id order and has no effect on keyed lookups.
                    _constants.Add(Single_Multiple.Id, Single_Multiple);
                    _constants.Add(Multiple_Multiple.Id, Multiple_Multiple);
                    _constants.Add(Single_Single.Id, Single_Single);
                }
                return _constants;
            }
        }

        /// <summary>
        /// Single to multple.
        /// </summary>
        public static readonly FactRelationType Single_Multiple = new FactRelationType(1, "Single_Multiple", FactRelationTypeDefinition.Single_Multiple);

        /// <summary>
        /// Multiple to multiple.
        /// </summary>
        public static readonly FactRelationType Multiple_Multiple = new FactRelationType(2, "Multiple_Multiple", FactRelationTypeDefinition.Multiple_Multiple);

        /// <summary>
        /// Single to single
        /// </summary>
        public static readonly FactRelationType Single_Single = new FactRelationType(3, "Single_Single", FactRelationTypeDefinition.Single_Single);

        /// <summary>
        /// Private so only the three fixed instances exist; names match the definition enum
        /// members.
        /// </summary>
        private FactRelationType(int idFactRelationType, string FactRelationTypeName, FactRelationTypeDefinition type)
        {
            this._id = idFactRelationType;
            this._FactRelationTypeName = FactRelationTypeName;
            this._type = type;
        }

        /// <summary>
        /// Gets the identification
        /// </summary>
        [Column("idFactRelationType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the display name of the relation
        /// </summary>
        [Column("FactRelationTypeName", CanBeNull = false)]
        public string FactRelationTypeName
        {
            get { return _FactRelationTypeName; }
        }

        /// <summary>
        /// Gets the type of the relation
        /// </summary>
        public FactRelationTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
