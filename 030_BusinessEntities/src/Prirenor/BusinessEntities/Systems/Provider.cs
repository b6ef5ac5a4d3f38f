/*
 * Maps a row of PROVIDER for LINQ to SQL. The row holds names, a description, three source ids,
 * two enable switches, a Guid and deployment flags. The source ids are plain ints with no
 * association objects, so finding the class, assembly or system they name is left to callers.
 * Every property passes straight through to its field.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Systems
{
    [Table(Name = "PROVIDER")]
    public class Provider
    {

        #region Attributes
        private int _id;
        private string _providerName;
        private string _providerDisplayName;
        private string _providerDescription;
        private int _idSrcClass;
        private int _idSrcAssembly;
        private int _idSrcSystem;
        private bool _enableVirt;
        private bool _enableRep;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        #endregion

        #region Properties
        /// <summary>
        /// The database fills this key on insert through IsDbGenerated. It reads zero on a new
        /// object until SubmitChanges returns the generated value.
        /// </summary>
        [Column(Name = "idProvider", IsPrimaryKey=true, IsDbGenerated=true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// CanBeNull = false constrains the mapping only. The setter accepts null, so this class
        /// does not check the name or the display name.
        /// </summary>
        [Column(Name = "ProviderName", CanBeNull = false)]
        public string ProviderName
        {
            get { return _providerName; }
            set { _providerName = value; }
        }

        [Column(Name = "ProviderDisplayName", CanBeNull = false)]
        public string ProviderDisplayName
        {
            get { return _providerDisplayName; }
            set { _providerDisplayName = value; }
        }

        [Column(Name = "ProviderDescription")]
        public string ProviderDescription
        {
            get { return _providerDescription; }
            set { _providerDescription = value; }
        }

        /// <summary>
        /// IdSrcClass and IdSrcAssembly are non-nullable too, so an unset value reads 0 rather than
        /// null.
        /// </summary>
        [Column(Name = "idSrcClass")]
        public int IdSrcClass
        {
            get { return _idSrcClass; }
            set { _idSrcClass = value; }
        }

        [Column(Name = "idSrcAssembly")]
        public int IdSrcAssembly
        {
            get { return _idSrcAssembly; }
            set { _idSrcAssembly = value; }
        }


        /// <summary>
        /// IdSrcSystem is a non-nullable int, so a missing reference reads as zero instead of null.
        /// Compare it with PrireNorSystem.Id by hand.
        /// </summary>
        [Column(Name = "idSrcSystem")]
        public int IdSrcSystem
        {
            get { return _idSrcSystem; }
            set { _idSrcSystem = value; }
        }


        [Column(Name = "enableVirt")]
        public bool EnableVirt
        {
            get { return _enableVirt; }
            set { _enableVirt = value; }
        }

        /// <summary>
        /// EnableVirt and EnableRep are independent bools that default to false, so any combination
        /// of the two can be stored.
        /// </summary>
        [Column(Name = "enableRep")]
        public bool EnableRep
        {
            get { return _enableRep; }
            set { _enableRep = value; }
        }

        [Column(Name = "guidProvider")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Stored as combined flags. A provider that exists only in testing while the current
        /// environment is testing reads ExistsInTest | CurrEnvIsTest, 32 + 128 = 160.
        /// </summary>
        [Column(Name = "dplyProvider")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        #endregion
    }
}
