using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces
{
    /// <summary>
    /// Final class that represents an InterfaceParameterFlags
    /// </summary>
    [Table("BAEnvParamIntFlags", TableContentType.Data)]
    public abstract class InterfaceEnvParameterFlags
    {
        /// <summary>
        /// Get and set the ID
        /// </summary>
        [Column("idEnvParamIntFlags", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idEnvParamIntFlags { get; set; }

        /// <summary>
        /// Get and set the Interface
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [Column("idInterface", CanBeNull = false)]
        public abstract Interface idInterface { get; set; }

        /// <summary>
        /// Get and set the idEnvParamInt
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idEnvParamInt", CanBeNull = false)]
        public abstract InterfaceEnvParameter idEnvParamInt { get; set; }

        /// <summary>
        /// Get and set CommonToAllEnvs
        /// </summary>
        [Column("CommonToAllEnvs", CanBeNull = false)]
        public abstract bool CommonToAllEnvs { get; set; }

        /// <summary>
        /// Get and set guidEnvParamIntFlags
        /// </summary>
        [Column("guidEnvParamIntFlags", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidEnvParamIntFlags { get; set; }

        /// <summary>
        /// Get and set dplyEnvParamIntFlags
        /// </summary>
        [Column("dplyEnvParamIntFlags", CanBeNull = false)]
        public abstract int dplyEnvParamIntFlags { get; set; }
    }
}
