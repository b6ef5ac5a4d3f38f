/*
 * Holds the value one repository parameter takes in one environment for one repository; it is a
 * composed part of ECMRepository and refers to the parameter definition and the environment by
 * reference.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.ECM
{
    using System;
    using PersistenceEngine.Attributes;
    using PrireNorObjects.Environments;

    [Table("BAECMRepParameterValue", TableContentType.Metadata)]
    public abstract class ECMRepositoryParameterValue
    {
        #region Properties

        [Column("idBAECMRepParameterValue", CanBeNull = false), TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Owner side of the composition declared by ECMRepository.ECMRepositoryParameterValueList;
        /// both use the idBAECMRepository column, so the names on either side must stay in step.
        /// </summary>
        [Column("idBAECMRepository", CanBeNull = false), CompositionMultipleRelationOwner(true)]
        public abstract ECMRepository BAECMRepository { get; set; }

        [ReferenceRelationUsed(true), Column("idBARepParameter", CanBeNull = false)]
        public abstract ECMRepositoryParameter BARepParameter { get; set; }

        [ReferenceRelationUsed(true), Column("idBAEnvironment", CanBeNull = false)]
        public abstract Environments.Environment BAEnvironment { get; set; }

        [Column("parameterValue")]
        public abstract string ParameterValue { get; set; }

        [Column("guidBAECMRepParameterValue", CanBeNull = false), TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        [Column("dplyBAECMRepParameterValue", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
        #endregion
    }
}
