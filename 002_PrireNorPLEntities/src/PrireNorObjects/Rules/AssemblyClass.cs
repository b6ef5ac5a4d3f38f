/*
 * Persistence mapping for a class inside a registered assembly. Each row must reference its
 * Assembly and a ClassType constant, and carries the class name, display name, full name,
 * description, guid and a deployment state. The ClassType reference points into the fixed constant
 * set defined in the Constant namespace, so only ids 1 to 3 have a matching instance there.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
    [Table("AssemblyClass", TableContentType.Metadata)]
    public abstract class AssemblyClass
    {
        #region Attributes
        [Column("idClass", CanBeNull = false),
        TypeColumn("Id")]
        public abstract int idClass { get; set; }

        /// <summary>
        /// Required; the column stores the id of the owning Assembly row.
        /// </summary>
        [ReferenceRelationUsed(true),
        Column("idAssembly", CanBeNull = false)]
        public abstract Assembly idAssembly { get; set; }

        [TypeColumn("Name"),
        Column("ClassName", CanBeNull = false)]
        public abstract string ClassName { get; set; }

        [Column("ClassDisplayName", CanBeNull = false)]
        public abstract string ClassDisplayName { get; set; }

        [Column("ClassDescription")]
        public abstract string ClassDescription { get; set; }

        /// <summary>
        /// Kept separately from ClassName and also required.
        /// </summary>
        [Column("FullClassName", CanBeNull = false)]
        public abstract string FullClassName { get; set; }

        [TypeColumn("Guid"),
        Column("guidClass", CanBeNull = false)]
        public abstract Guid guidClass { get; set; }

        /// <summary>
        /// Resolves to one of the ClassType constants through the stored id; for example 2 gives
        /// Entity_Class.
        /// </summary>
        [ReferenceRelationUsed(true),
        Column("idClassType", CanBeNull = false)]
        public abstract ClassType idClassType { get; set; }
        /// <summary>
        /// Deployment state as a plain int.
        /// </summary>
        [Column("dplyClass", CanBeNull = false)]
        public abstract int dplyClass { get; set; }
        #endregion Attributes
    }
}
