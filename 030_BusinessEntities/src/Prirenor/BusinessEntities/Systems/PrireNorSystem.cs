/*
 * Maps a row of the SYSTEM table for LINQ to SQL. The row holds a name, a display name, a
 * description, an identifying Guid, deployment flags and two enable switches. Every property
 * passes straight through to its field, so nothing is validated or derived here.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Systems
{
    [Table(Name = "SYSTEM")]
    public class PrireNorSystem
    {
        /// <summary>
        /// Contructor clase
        /// </summary>
        public PrireNorSystem()
        {
        }

        #region Attributes
        private int _id;
        private string _systemName;
        private string _systemDisplayName;
        private string _systemDescription;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        private bool _enableInt;
        private bool _enableVirt;
        #endregion

        #region Properties
        /// <summary>
        /// The database fills this key on insert through IsDbGenerated. It stays zero on a new
        /// object until SubmitChanges reads the generated value back.
        /// </summary>
        [Column(Name = "idSystem", IsPrimaryKey=true, IsDbGenerated=true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// CanBeNull = false marks the column as non-nullable in the mapping only. The setter still
        /// accepts null, so nothing in this class stops a missing name from reaching the database.
        /// </summary>
        [Column(Name = "SystemName", CanBeNull = false)]
        public string SystemName
        {
            get { return _systemName; }
            set { _systemName = value; }
        }

        [Column(Name = "SystemDisplayName", CanBeNull = false)]
        public string SystemDisplayName
        {
            get { return _systemDisplayName; }
            set { _systemDisplayName = value; }
        }

        [Column(Name = "SystemDescription")]
        public string SystemDescription
        {
            get { return _systemDescription; }
            set { _systemDescription = value; }
        }

        [Column(Name = "guidSystem")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Presence and current environment combine in one value. For example, CurrEnvIsProd |
        /// ExistsInProd is 16 + 2 = 18.
        /// </summary>
        [Column(Name = "dplySystem")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Both switches are plain bools that default to false. Either, both or neither can be on.
        /// </summary>
        [Column(Name = "enableInt")]
        public bool EnableInt
        {
            get { return _enableInt; }
            set { _enableInt = value; }
        }

        [Column(Name = "enableVirt")]
        public bool EnableVirt
        {
            get { return _enableVirt; }
            set { _enableVirt = value; }
        }
        #endregion
    }
}
