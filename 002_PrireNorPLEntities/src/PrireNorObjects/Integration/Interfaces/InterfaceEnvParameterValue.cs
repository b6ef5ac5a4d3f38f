using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces
{
    /// <summary>
    /// Final class that represents an InterfaceParameterValue
    /// </summary>
    [Table("BAEnvParamValueInt", TableContentType.Data)]
    public abstract class InterfaceEnvParameterValue
    {
        /// <summary>
        /// Get and set the ID
        /// </summary>
        [Column("idEnvParamValueInt", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idEnvParamValueInt { get; set; }

        /// <summary>
        /// Get and set the parameter that is linked with the InterfaceParameterValue
        /// </summary>
        [Column("idEnvParamInt", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract InterfaceEnvParameter idEnvParamInt { get; set; }

        /// <summary>
        /// Get and set the Environment that is linked with the InterfaceParameterValue
        /// </summary>
        [Column("idBAEnvironment", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Environments.Environment idBAEnvironment { get; set; }

        /// <summary>
        /// Get and set the Interface that is linked with the InterfaceParameterValue
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [Column("idInterface", CanBeNull = false)]
        public abstract Interface idInterface { get; set; }

        /// <summary>
        /// Get and set the Environment Parameter Value
        /// </summary>
        [Column("paramValue")]
        public abstract string paramValue { get; set; }

        /// <summary>
        /// Get and set guidBAEnvParamValueInt
        /// </summary>
        [Column("guidBAEnvParamValueInt", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidBAEnvParamValueInt { get; set; }

        /// <summary>
        /// Get and set dplyBAEnvParamValueInt
        /// </summary>
        [Column("dplyBAEnvParamValueInt", CanBeNull = false)]
        public abstract int dplyBAEnvParamValueInt { get; set; }
    }
}
