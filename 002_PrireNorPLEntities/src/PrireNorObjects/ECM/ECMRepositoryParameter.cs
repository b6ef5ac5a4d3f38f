/*
 * Describes a parameter that ECM repositories can take, with its name, an optional default value
 * and whether it is required, mapped column by column onto the BAECMRepParameter metadata table.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.ECM
{
    using System;
    using PersistenceEngine.Attributes;

    [Table("BAECMRepParameter", TableContentType.Metadata)]
    public abstract class ECMRepositoryParameter
    {
        #region Properties

        [TypeColumn("Id"), Column("idBARepParameter", CanBeNull = false)]
        public abstract int Id { get; set; }

        [TypeColumn("Name"), Column("paramName", CanBeNull = false)]
        public abstract string Name { get; set; }

        [Column("defaultValue")]
        public abstract string DefaultValue { get; set; }

        [Column("paramRequired", CanBeNull = false)]
        public abstract bool ParamRequired { get; set; }

        /// <summary>
        /// Unlike the sibling ECM classes, the Guid and deployment-state properties here are named
        /// after their columns.
        /// </summary>
        [Column("guidEcmRepParameter", CanBeNull = false), TypeColumn("Guid")]
        public abstract Guid guidEcmRepParameter { get; set; }

        [Column("dplyEcmRepParameter", CanBeNull = false)]
        public abstract int dplyEcmRepParameter { get; set; }
        #endregion
    }
}
