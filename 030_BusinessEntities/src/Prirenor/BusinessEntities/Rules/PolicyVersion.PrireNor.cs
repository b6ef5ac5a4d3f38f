/*
 * Maps one BAPOLICYVERSION row: a numbered version of a policy with its own Guid and deployment
 * state. IdPolicy is the key that both the Policy association here and Policy.Versions use to join
 * the two tables.
 */
namespace PrireNor.BusinessEntities.Rules
{
    using System;
    using System.Data.Linq.Mapping;

    [Table(Name="BAPOLICYVERSION")]
    public class PolicyVersion
    {
        private Int32 _id;
        private Int32 _idPolicy;
        private Int32 _version;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        private Policy _policy;

        public PolicyVersion()
        {
        }

        #region DataMapping

        /// <summary>
        /// Generated by the database on insert, like Policy.Id.
        /// </summary>
        [Column(Name = "idBAPolicyVersion", IsPrimaryKey = true, IsDbGenerated = true)]
        public Int32 Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        [Column(Name = "idBAPolicy")]
        public Int32 IdPolicy
        {
            get { return this._idPolicy; }
            set { this._idPolicy = value; }
        }

        /// <summary>
        /// An integer here, while Rule keeps its version as a string.
        /// </summary>
        [Column(Name = "version")]
        public Int32 Version
        {
            get { return this._version; }
            set { this._version = value; }
        }

        [Column(Name = "guidBAPolicyVersion")]
        public Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        [Column(Name = "dplyBAPolicyVersion")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }
                
        /// <summary>
        /// Joins IdPolicy to Policy.Id; stays null until assigned or loaded.
        /// </summary>
        [Association(ThisKey="IdPolicy", OtherKey="Id")]
        public Policy Policy
        {
            get { return this._policy; }
            set { this._policy = value; }
        }

        #endregion
    }
}
