/*
 * Persistence mapping for a component library in the metadata table. It keeps a required name and
 * guid, optional display name and description, an optional Assembly reference and an integer
 * deployment state.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
    [Table("ComponentLibrary", TableContentType.Metadata)]
    public abstract class ComponentLibrary
    {
        #region Atributos
        [TypeColumn("Id"),
        Column("idComponentLibrary", CanBeNull = false)]
        public abstract int idComponentLibrary { get; set; }

        [Column("componentLibraryName", CanBeNull = false),
        TypeColumn("Name")]
        public abstract string componentLibraryName { get; set; }

        [Column("componentLibraryDisplayName")]
        public abstract string componentLibraryDisplayName { get; set; }

        [Column("componentLibraryDescription")]
        public abstract string componentLibraryDescription { get; set; }

        /// <summary>
        /// Optional, unlike AssemblyClass, where the assembly column cannot be null; a library row
        /// may exist without an assembly.
        /// </summary>
        [Column("idAssembly"),
        ReferenceRelationUsed(true)]
        public abstract Assembly idAssembly { get; set; }

        /// <summary>
        /// Required guid, marked as the Guid type column.
        /// </summary>
        [Column("guidComponentLibrary", CanBeNull = false),
        TypeColumn("Guid")]
        public abstract Guid guidComponentLibrary { get; set; }
        /// <summary>
        /// Deployment state as a plain int.
        /// </summary>
        [Column("dplyComponentLibrary", CanBeNull = false)]
        public abstract int dplyComponentLibrary { get; set; }
        #endregion Atributos
    }
}
