namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;

    /// <summary>
    /// A policy version VO holds the references to the relationship between a policy and a version number
    /// </summary>
    [Serializable()]
    public class PolicyVersionVO
    {
        /// <summary>
        /// The integer id, version and policy id are fixed at construction; only the guid
        /// references and the override flag can change afterwards.
        /// </summary>
        private int id;
        private int version;
        private int idPolicy;

        private Guid _guid;
        private Guid? _guidPolicy;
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
        /// Property GuidPolicy
        /// </summary>
        public Guid? GuidPolicy
        {
            get { return _guidPolicy; }
            set { _guidPolicy = value; }
        }


        /// <summary>
        /// Returns the Policy version ID
        /// </summary>
        public int Id
        {
            get
            {
                return this.id;
            }
        }
        /// <summary>
        /// Property Version
        /// </summary>
        public int Version
        {
            get
            {
                return this.version;
            }
        }

        /// <summary>
        /// Property IdPolicy
        /// </summary>
        public int IdPolicy
        {
            get
            {
                return this.idPolicy;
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
        /// The guid fields are not set here and must be assigned separately; GuidPolicy stays null
        /// until then.
        /// </summary>
        public PolicyVersionVO(int id, int version, int idPolicy)
        {
            this.id = id;
            this.version = version;
            this.idPolicy = idPolicy;
        }
    }
}
