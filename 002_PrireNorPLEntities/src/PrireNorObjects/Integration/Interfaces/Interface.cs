using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Systems;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces
{
    /// <summary>
    /// Final class that represents an interface with Prirenor
    /// </summary>
    [Table("BAInterface", TableContentType.Data)]
    public abstract class Interface
    {
        /// <summary>
        /// Interface id
        /// </summary>
        [Column("idInterface", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Interface name
        /// </summary>
        [Column("intName")]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        /// <summary>
        /// Interface display name
        /// </summary>
        [Column("intDisplayName")]
        public abstract string IntDisplayName { get; set; }

        /// <summary>
        /// Interface description
        /// </summary>
        [Column("intDescription", CanBeNull = false)]
        public abstract string IntDescription { get; set; }

        /// <summary>
        /// Gets or sets the System (One interface is linked with only one System)
        /// </summary>
        [Column("idSystem")]
        [ReferenceRelationUsed(true)]
        public abstract PrireNorSystem System { get; set; }

        /// <summary>
        /// Interface type
        /// </summary>
        [Column("idInterfaceType")]
        [ReferenceRelationUsed(true)]
        public abstract Integration.Interfaces.Constant.InterfaceType InterfaceType { get; set; }

        /// <summary>
        /// Interface guid
        /// </summary>
        [Column("guidBAInterface", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Interface deployment state
        /// </summary>
        [Column("dplyBAInterface", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }

        /// <summary>
        /// Interface XML as string
        /// </summary>
        [Column("intXMLAsString", CanBeNull = false)]
        public abstract bool IntXMLAsString { get; set; }

        /// <summary>
        /// Interface proper objects
        /// </summary>
        [Column("intPropperObjs", CanBeNull = false)]
        public abstract int IntPropperObjs { get; set; }

        /// <summary>
        /// WSType
        /// </summary>
        [Column("WSType", CanBeNull = false)]
        public abstract int WSType { get; set; }

        /// <summary>
        /// Gets or sets the list of BAEnvParamIntFlags
        /// </summary>
        [CompositionMultipleRelationParts(true, "idInterface")]
        public abstract List<InterfaceEnvParameterFlags> InterfaceEnvParameterFlagsList { get; set; }

        /// <summary>
        /// Gets or sets the list of BAEnvParamValueInt 
        /// </summary>
        [CompositionMultipleRelationParts(true, "idInterface")]
        public abstract List<InterfaceEnvParameterValue> InterfaceEnvParameterValueList { get; set; }
    }
}
