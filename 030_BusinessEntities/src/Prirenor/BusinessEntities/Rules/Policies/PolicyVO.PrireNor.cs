using System;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value Object that contains the policy information
    /// </summary>
    [Serializable]
    public class PolicyVO
    {
        private int id;
        private string name;
        private string displayName;        
        private string description;
        private int idApplication;
        private int idWfClass;
        private int idWorkflow;
        private int idPolicyDocumentation;
        private Guid _guid;
        private Nullable<Guid> _guidPolicyDocumentation;
        private bool _inOverride;

        /// <summary>
        /// Identifier of policy.
        /// </summary>
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Identifier of policy documentation 
        /// </summary>
        public Nullable<Guid> GuidPolicyDocumentation
        {
            get { return _guidPolicyDocumentation; }
            set { _guidPolicyDocumentation = value; }
        }

        /// <summary>
        /// id.
        /// </summary>
        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// DisplayName.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
        }      

        /// <summary>
        /// Description.
        /// </summary>
        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// IdApplication.
        /// </summary>
        public int IdApplication
        {
            get { return idApplication; }
        }

        /// <summary>
        /// IdWfClass.
        /// </summary>
        public int IdWfClass
        {
            get { return idWfClass; }
        }

        /// <summary>
        /// IdWorkflow.
        /// </summary>
        public int IdWorkflow
        {
            get { return idWorkflow; }
        }

        /// <summary>
        /// IdPolicyDocumentation.
        /// </summary>
        public int IdPolicyDocumentation
        {
            get { return idPolicyDocumentation; }
        }

        /// <summary>
        /// InOverride.
        /// </summary>
        public bool InOverride
        {
            get { return _inOverride; }
            set { _inOverride = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        /// <param name="description"></param>
        /// <param name="idApplication"></param>
        /// <param name="idWfClass"></param>
        /// <param name="idWorkflow"></param>
        /// <param name="idPolicyDocumentation"></param>
        public PolicyVO( int id, string name, string displayName, string description,
            int idApplication, int idWfClass, int idWorkflow, int idPolicyDocumentation )
        {
            // All integer fields are read-only after construction; only Guid,
            // GuidPolicyDocumentation and InOverride can change later.
            this.id = id;
            this.name = name;
            this.displayName = displayName;            
            this.description = description;
            this.idApplication = idApplication;
            this.idWfClass = idWfClass;
            this.idWorkflow = idWorkflow;
            // IdPolicyDocumentation and GuidPolicyDocumentation are set separately, and neither is
            // kept in step with the other.
            this.idPolicyDocumentation = idPolicyDocumentation;
        }
    }
}
