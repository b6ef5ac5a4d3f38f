/*
 * Persistence mapping for an assembly registered as metadata. The row keeps its name, display
 * name, description and file name, a guid, an optional namespace, the assembly binary itself and
 * an integer deployment state. AssemblyClass and ComponentLibrary refer to rows of this table.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
    [Table("Assembly", TableContentType.Metadata)]
    public abstract class Assembly
    {
        #region Attributes
        [Column("idAssembly", CanBeNull = false),
        TypeColumn("Id")]
        public abstract int idAssembly { get; set; }

        /// <summary>
        /// Marked as the Name type column, like ClassName and componentLibraryName in the related
        /// entities.
        /// </summary>
        [TypeColumn("Name"),
        Column("AssemblyName", CanBeNull = false)]
        public abstract string AssemblyName { get; set; }

        [Column("AssemblyDisplayName", CanBeNull = false)]
        public abstract string AssemblyDisplayName { get; set; }

        [Column("AssemblyDescription")]
        public abstract string AssemblyDescription { get; set; }

        [Column("AssemblyFile", CanBeNull = false)]
        public abstract string AssemblyFile { get; set; }

        [TypeColumn("Guid"),
        Column("guidAssembly", CanBeNull = false)]
        public abstract Guid guidAssembly { get; set; }

        /// <summary>
        /// Optional byte array holding the assembly binary; AssemblyFile above is the required file
        /// name.
        /// </summary>
        [Column("AssemblyBinaryFile")]
        public abstract byte[] AssemblyBinaryFile { get; set; }

        [Column("AssemblyNamespace")]
        public abstract string AssemblyNamespace { get; set; }
        /// <summary>
        /// Deployment state stored as a plain int.
        /// </summary>
        [Column("dplyAssembly", CanBeNull = false)]
        public abstract int dplyAssembly { get; set; }
        #endregion Atributos
    }
}
