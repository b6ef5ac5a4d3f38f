/*
 * Maps a detail row of BADEPENDENCIESCACHEDETAIL, one entry under a DependencyCache. The row
 * records a parent table id, a parent key value, a ReferencingMethod value, an int type code and
 * free text. Id is generated by the database. Two associations hang off the row: Owner matches
 * IdDependencyCache to DependencyCache.Id, and ParentTable matches IdParentTable to
 * PrireNorTable.Id. IdParentKey, ReferencingType and ReferenceText are plain columns with no
 * mapped link.
 */
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment.Runtime {
    [Table(Name = "BADEPENDENCIESCACHEDETAIL")]
    public class DependencyCacheItem
    {
        private int _id;

        private int _idDependencyCache;

        private int _idParentTable;

        /// <summary>
        /// A bare int; unlike IdParentTable, no association in this class uses it.
        /// </summary>
        private int _idParentKey;

        /// <summary>
        /// Typed ReferencingMethod but stored in the column referencingReason. ReferencingType
        /// beside it is a plain int, so the two are held as different types.
        /// </summary>
        private ReferencingMethod _referencingReason;

        private int _referencingType;

        private string _referenceText;

        private DependencyCache _owner;

        private PrireNor.BusinessEntities.DatabaseDictionary.PrireNorTable _parentTable;

        public DependencyCacheItem()
        {
        }

        [Column(Name = "idDependenciesCacheDetail", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        [Column(Name = "idDependenciesCache")]
        public int IdDependencyCache
        {
            get
            {
                return this._idDependencyCache;
            }
            set
            {
                this._idDependencyCache = value;
            }
        }

        [Column(Name = "idParentTable")]
        public int IdParentTable
        {
            get
            {
                return this._idParentTable;
            }
            set
            {
                this._idParentTable = value;
            }
        }

        [Column(Name = "idParentKey")]
        public int IdParentKey
        {
            get
            {
                return this._idParentKey;
            }
            set
            {
                this._idParentKey = value;
            }
        }

        [Column(Name = "referencingReason")]
        public ReferencingMethod ReferencingReason
        {
            get
            {
                return this._referencingReason;
            }
            set
            {
                this._referencingReason = value;
            }
        }

        [Column(Name = "referencingType")]
        public int ReferencingType
        {
            get
            {
                return this._referencingType;
            }
            set
            {
                this._referencingType = value;
            }
        }

        /// <summary>
        /// The ReferenceText property reads the depenInfo column, so SQL written against the table
        /// must use that column name.
        /// </summary>
        [Column(Name = "depenInfo")]
        public string ReferenceText
        {
            get
            {
                return this._referenceText;
            }
            set
            {
                this._referenceText = value;
            }
        }

        /// <summary>
        /// IdDependencyCache is a non-nullable int, so each row names one cache, and Owner resolves
        /// it to the DependencyCache whose Id equals that value.
        /// </summary>
        [Association(ThisKey = "IdDependencyCache", OtherKey = "Id")]
        public DependencyCache Owner
        {
            get
            {
                return this._owner;
            }
            set
            {
                this._owner = value;
            }
        }

        /// <summary>
        /// Joins IdParentTable to PrireNorTable.Id, as ChildTable does on the owner.
        /// </summary>
        [Association(ThisKey = "IdParentTable", OtherKey = "Id")]
        public PrireNor.BusinessEntities.DatabaseDictionary.PrireNorTable ParentTable
        {
            get
            {
                return this._parentTable;
            }
            set
            {
                this._parentTable = value;
            }
        }
    }
}
