namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;

    /// <summary>
    /// Contains information that defines a business policy
    /// </summary>
    [Serializable()]
    public class PolicyVO
    {
        /// <summary>
        /// The integer fields can only be set through the constructor; only the guid fields and
        /// InOverride have setters.
        /// </summary>
        private int id;
        private string name;
        private string displayName;
        private string description;
        private int idApplication;
        private int idWfClass;
        private int idWorkflow;
        private int idPolicyDocumentation;

        private Guid _guid;
        private Guid? _guidPolicyDocumentation;
        private bool _inOverride;


        /// <summary>
        /// Property Guid
        /// </summary>
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Property GuidParent
        /// </summary>
        public Guid? GuidParent { get; set; }


        /// <summary>
        /// Property GuidPolicyDocumentation
        /// </summary>
        public Guid? GuidPolicyDocumentation
        {
            get { return _guidPolicyDocumentation; }
            set { _guidPolicyDocumentation = value; }
        }


        /// <summary>
        /// Property Id
        /// </summary>
        public int Id
        {
            get
            {
                return this.id;
            }
        }
        /// <summary>
        /// Property Name
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Property DisplayName
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
        }
        /// <summary>
        /// Property Description
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }
        }
        /// <summary>
        /// Property IdApplication
        /// </summary>
        public int IdApplication
        {
            get
            {
                return this.idApplication;
            }
        }
        /// <summary>
        /// Property IdWfClass
        /// </summary>
        public int IdWfClass
        {
            get
            {
                return this.idWfClass;
            }
        }

        /// <summary>
        /// Property IdWorkflow
        /// </summary>
        public int IdWorkflow
        {
            get
            {
                return this.idWorkflow;
            }
        }
        /// <summary>
        /// Property IdPolicyDocumentation
        /// </summary>
        public int IdPolicyDocumentation
        {
            get
            {
                return this.idPolicyDocumentation;
            }
        }


        /// <summary>
        /// Property InOverride
        /// </summary>
        public bool InOverride
        {
            get { return _inOverride; }
            set { _inOverride = value; }
        }


        /// <summary>
        /// Constructor that initializes the instance
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        /// <param name="description"></param>
        /// <param name="idApplication"></param>
        /// <param name="idWfClass"></param>
        /// <param name="idWorkflow"></param>
        /// <param name="idPolicyDocumentation"></param>
        public PolicyVO(int id, string name, string displayName, string description, int idApplication,
            int idWfClass, int idWorkflow, int idPolicyDocumentation)
        {
            // Guid, GuidParent and GuidPolicyDocumentation are not set by this constructor, so
            // they stay empty or null until they are assigned.
            this.id = id;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.idApplication = idApplication;
            this.idWfClass = idWfClass;
            this.idWorkflow = idWorkflow;
            this.idPolicyDocumentation = idPolicyDocumentation;
        }
    }
}
