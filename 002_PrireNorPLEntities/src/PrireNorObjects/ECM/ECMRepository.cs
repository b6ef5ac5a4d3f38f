/*
 * Describes an ECM repository row as a persistence-mapped abstract class: each property carries a
 * column attribute naming where its value is stored, the owning system is held by reference, and
 * folders and per-environment parameter values are composed parts of the repository.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.ECM {
    using System;
    using System.Collections.Generic;
    using PersistenceEngine.Attributes;
    using PrireNorObjects.Integration.Systems;

    [Table("BAECMRepository", TableContentType.Metadata)]
    public abstract class ECMRepository {
        #region Properties

        [Column("idBAECMRepository", CanBeNull = false), TypeColumn("Id")]
        public abstract int Id { get; set; }

        [ReferenceRelationUsed(true), Column("idSystem", CanBeNull = false)]
        public abstract PrireNorSystem System { get; set; }

        [Column("repositoryName", CanBeNull = false), TypeColumn("Name")]
        public abstract string Name { get; set; }

        [Column("repositoryDisplayName")]
        public abstract string RepositoryDisplayName { get; set; }

        [Column("repositoryDescription")]
        public abstract string RepositoryDescription { get; set; }

        [Column("guidBAECMRepository", CanBeNull = false), TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        [Column("dplyBAECMRepository", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }

        /// <summary>
        /// Folders are parts of this repository, linked back through the idBAECMRepository column;
        /// ECMRepositoryParameterValue declares the matching owner side on that same column.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idBAECMRepository")]
        public abstract List<ECMFolder> ECMFolderList { get; set; }

        [CompositionMultipleRelationParts(true, "idBAECMRepository")]
        public abstract List<ECMRepositoryParameterValue> ECMRepositoryParameterValueList { get; set; }
        #endregion
    }
}
