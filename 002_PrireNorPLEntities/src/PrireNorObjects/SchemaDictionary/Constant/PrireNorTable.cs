/*
 * Keeps table metadata in private fields of a partial class. The Table attribute maps that class
 * to BAPrirenorTables as data content.
 */
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant
{
/// <summary>
/// Mapeador del objeto prireNor que alamcena la información de las tablas prirenor
/// </summary>
    [Table("BAPrirenorTables", TableContentType.Data)]
    public partial class PrireNorTable
    {
        private int _id;
        private string _TableName;
        /// <summary>
        /// These shift flags are nullable, so each can be unset as well as true or false, unlike
        /// plain bool fields such as _IsUserTable.
        /// </summary>
        private bool? _ShiftIdWhenGenerateNewVersion;
        private bool? _ShiftIdWhenCopyWfClass;
        private bool? _ShiftGuidWhenCopyNewWfClass;
        private int _PrireNorType;
        private string _GuidColumnName;
        private bool _IsUserTable;
        private string _DisplayName;
        private bool _HasIdentity;
        private bool? _IsDeploymentTable;
        private bool _IsRoot;
        private string _caseTableName;
        private string _columnName;
        /// <summary>
        /// Holds a PrireNorTableDefinition object, not a primitive column value.
        /// </summary>
        private PrireNorTableDefinition _type;
    }
}
