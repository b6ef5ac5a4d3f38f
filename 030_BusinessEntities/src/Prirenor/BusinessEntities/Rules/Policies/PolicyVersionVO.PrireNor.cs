using System;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value Object that contains the policy version information
    /// </summary>
    [Serializable]
    public class PolicyVersionVO
    {
        private int id;
        private int version;
        private int idPolicy;
        private Guid _guid;
        private Nullable<Guid> _guidPolicy;
        private bool _inOverride;

        /// <summary>
        /// Identifier of policy
        /// </summary>
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Identifier of policy 
        /// </summary>
        public Nullable<Guid> GuidPolicy
        {
            get { return _guidPolicy; }
            set { _guidPolicy = value; }
        }
        /// <summary>
        /// id.
        /// </summary>
        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// Version.
        /// </summary>
        public int Version
        {
            get { return version; }
        }

        /// <summary>
        /// idPolicy.
        /// </summary>
        public int IdPolicy
        {
            get { return idPolicy; }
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
        /// <param name="version"></param>
        /// <param name="idPolicy"></param>
        public PolicyVersionVO(int id, int version, int idPolicy)
        {
            // Id, Version and IdPolicy can only be set through this constructor; the Guid values
            // and InOverride are set later through their setters.
            this.id = id;
            this.version = version;
            this.idPolicy = idPolicy;
        }

       
    }
}
