/*
 * Maps one BAPOLICY row to an object through LINQ to SQL attributes. Each scalar property is a
 * column, and the Association properties link the policy to its application, workflow class,
 * documentation and versions through the id columns beside them. The alias makes Application in
 * this file mean the Processes type. Versions is created on first read, so callers can add to it
 * without a null check, while the other references stay null until assigned or loaded.
 */
using Application = Prirenor.BusinessEntities.Processes.Application;
namespace PrireNor.BusinessEntities.Rules
{
    using System;
    using System.Collections.Generic;
    using System.Data.Linq.Mapping;
    using PrireNor.BusinessEntities.Entities;
    using PrireNor.BusinessEntities.Processes;

    [Table(Name="BAPOLICY")]
    public class Policy
    {

        private Int32 _id;
        private String _name;
        private String _displayName;
        private Int32 _idApplication;
        private Int32? _idWorkflowClass;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        private String _description;
        private Int32? _idPolicyDocumentation;
        private Int32? _idApplicationOwner;
        private Nullable<Int32> _idWorkflow;
        private Application _application;
        private WorkflowClass _workflowClass;
        private PolicyDocumentation _policyDocumentation;
        private List<PolicyVersion> _versions;

        public Policy()
        {
        }




        #region DataMapping

        /// <summary>
        /// The database generates this key on insert and LINQ to SQL reads it back; a value set
        /// before the insert is not sent.
        /// </summary>
        [Column(Name = "idBAPolicy", IsPrimaryKey = true, IsDbGenerated = true)]
        public Int32 Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Declared not nullable, unlike DisplayName and Description.
        /// </summary>
        [Column(Name = "policyName", CanBeNull = false)]
        public String Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        [Column(Name = "policyDisplayName")]
        public String DisplayName
        {
            get { return this._displayName; }
            set { this._displayName = value; }
        }
        
        [Column(Name = "idApplication")]
        public Int32 IdApplication
        {
            get { return this._idApplication; }
            set { this._idApplication = value; }
        }

        /// <summary>
        /// Nullable id columns, here and below: null means the row holds no value for that link.
        /// </summary>
        [Column(Name = "idWFClass")]
        public Nullable<Int32> IdWorkflowClass
        {
            get { return this._idWorkflowClass; }
            set { this._idWorkflowClass = value; }
        }

        [Column(Name = "guidBAPolicy")]
        public Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        [Column(Name = "dplyBAPolicy")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        [Column(Name = "policyDescription")]
        public String Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        [Column(Name = "idBAPDocumentation")]
        public Nullable<Int32> IdPolicyDocumentation
        {
            get { return this._idPolicyDocumentation; }
            set { this._idPolicyDocumentation = value; }
        }

        /// <summary>
        /// IdApplicationOwner and IdWorkflow are plain columns with no association property on this
        /// class.
        /// </summary>
        [Column(Name = "idApplicationOwner")]
        public Nullable<Int32> IdApplicationOwner
        {
            get { return this._idApplicationOwner; }
            set { this._idApplicationOwner = value; }
        }

        [Column(Name = "idWorkflow")]
        public Nullable<Int32> IdWorkflow
        {
            get { return this._idWorkflow; }
            set { this._idWorkflow = value; }
        }

        /// <summary>
        /// Joins IdApplication to Application.Id. IdApplication is not nullable, so every policy
        /// carries an application id, which is 0 if never set.
        /// </summary>
        [Association(ThisKey="IdApplication", OtherKey="Id")]
        public Application Application
        {
            get { return this._application; }
            set { this._application = value; }
        }

        [Association(ThisKey="IdWorkflowClass", OtherKey="Id")]
        public WorkflowClass WorkflowClass
        {
            get { return this._workflowClass; }
            set { this._workflowClass = value; }
        }

        [Association(ThisKey = "IdPolicyDocumentation", OtherKey = "Id")]
        public PolicyDocumentation PolicyDocumentation
        {
            get { return this._policyDocumentation; }
            set { this._policyDocumentation = value; }
        }

        /// <summary>
        /// No ThisKey is given, so the policy's primary key Id is matched against
        /// PolicyVersion.IdPolicy.
        /// </summary>
        [Association(OtherKey = "IdPolicy")]
        public List<PolicyVersion> Versions
        {
            get
            {
                // Assigning null through the setter is undone on the next read, which returns a
                // new empty list.
                if (this._versions == null)
                {
                    this._versions = new List<PolicyVersion>();
                }

                return this._versions;
            }

            set { this._versions = value; }
        }

        #endregion
    }
}
