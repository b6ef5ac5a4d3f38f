/*
 * Holds the stored fields of a metadata record linking a primary-key table and column to a
 * foreign-key table and column, mapped by the Table attribute to BAStrongDependRel.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant
{
    [Table("BAStrongDependRel", TableContentType.Metadata)]
    public partial class PrireNorForeignKey
    {
        private int _id;
        private string _startTable;
        private bool _IncludeDependency;
        private bool _DeleteDependency;
        private bool _IgnoreIncludeDependency;
        private bool _IgnoreDeleteDependency;
        private string _TablePrimaryKey;
        private string _ColumnPrimaryKey;
        private string _TableForeignKey;
        private string _ColumnForeignKey;
        private string _NameForeignKey;
        private string _NamePrimaryKey;
        /// <summary>
        /// These three ids are nullable, so a record may leave association type, cardinality and
        /// parent-child key type unset.
        /// </summary>
        private int? _idAssociationType;
        private int? _idAssociationCardinality;
        private int? _idParentChildKeyType;
        private PrireNorForeignKeyDefinition _type;
    }
}
