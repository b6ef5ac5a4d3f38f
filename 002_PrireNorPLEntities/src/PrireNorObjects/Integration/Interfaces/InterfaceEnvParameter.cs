using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces
{
    /// <summary>
    /// Final class that represents an InterfaceParam
    /// </summary>
    [Table("BAEnvParamInt", TableContentType.Data)]
    public abstract class InterfaceEnvParameter
    {
        /// <summary>
        /// Get and set the ID
        /// </summary>
        [Column("idEnvParamInt", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idEnvParamInt { get; set; }

        /// <summary>
        /// Get and set the name of the InterfaceParameter
        /// </summary>
        [Column("paramName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string paramName { get; set; }

        /// <summary>
        /// Get and set the default value
        /// </summary>
        [Column("paramDefaultValue")]
        public abstract string paramDefaultValue { get; set; }

        /// <summary>
        /// CommonToAllEnvsDefault
        /// </summary>
        [Column("CommonToAllEnvsDefault", CanBeNull = false)]
        public abstract bool CommonToAllEnvsDefault { get; set; }

        /// <summary>
        /// Gets the guidenvparamint.
        /// </summary>
        /// <value>The guidenvparamint.</value>
        [Column("guidEnvParamInt", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidEnvParamInt { get; set; }

        /// <summary>
        /// Gets the dplyenvparamint.
        /// </summary>
        /// <value>The dplyenvparamint.</value>
        [Column("dplyEnvParamInt", CanBeNull = false)]
        public abstract int dplyEnvParamInt { get; set; }

        /// <summary>
        /// Gets the paramReqired
        /// </summary>
        /// <value>The paramRequired.</value>
        [Column("paramRequired", CanBeNull = false)]
        public abstract bool paramRequired { get; set; }

        /// <summary>
        /// Gets the displayOrder
        /// </summary>
        /// <value>The displayOrder.</value>
        [Column("displayOrder", CanBeNull = false)]
        public abstract int displayOrder { get; set; }
    }
}
