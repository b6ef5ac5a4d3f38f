/*
 * Maps the BAWFCLASS_ENTITY table, whose rows link a workflow class to an entity by their ids,
 * with an optional attribute id, a guid and a deployment state. Two Associations expose the linked
 * WorkflowClass and Entity objects alongside the raw ids.
 */
using System;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Entities;


namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "BAWFCLASS_ENTITY")]
    public class WorkflowClassEntity
    {
        #region Variables

        private int _id;
        private int _idWfClass;
        private int _idEnt;
        /// <summary>
        /// Not initialized, so a new link keeps the Guid default until a value is assigned or
        /// loaded.
        /// </summary>
        private Guid _guid;
        private MetadataState _deploymentState;
        private int? _idAttrib;
        private WorkflowClass _workflowClass;
        private Entity _processEntity;
        #endregion
        #region Properties
        [Column(Name = "idWfClassEntity", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "idWfClass")]
        public int IdWfClass
        {
            get { return _idWfClass; }
            set { _idWfClass = value; }
        }

        [Column(Name = "idEnt")]
        public int IdEnt
        {
            get { return _idEnt; }
            set { _idEnt = value; }
        }

        [Column(Name = "guidWfClassEntity")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "dplyWfClassEntity")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
        /// <summary>
        /// Nullable, so a link row may carry no attribute id.
        /// </summary>
        [Column(Name = "idAttrib")]
        public int? IdAttrib
        {
            get { return _idAttrib; }
            set { _idAttrib = value; }
        }
        /// <summary>
        /// The association object and the IdWfClass value are separate fields, and assigning one
        /// does not update the other. The same holds for ProcessEntity and IdEnt.
        /// </summary>
        [Association(ThisKey = "idWfClass", OtherKey = "Id")]
        public WorkflowClass WorkflowClass
        {
            get { return _workflowClass; }
            set { _workflowClass = value; }
        }

        [Association(ThisKey = "idEnt", OtherKey = "Id")]
        public Entity ProcessEntity
        {
            get { return _processEntity; }
            set { _processEntity = value; }
        }
        #endregion

    }
}
