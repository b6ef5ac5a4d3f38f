/*
 * Base class for policy items such as boolean expressions and decision tables. It holds the shared
 * identity, text, priority, enable window, vocabulary, documentation and version fields as
 * protected members, which derived constructors set directly. PolicyItemId and
 * IdParentPrecondition have only getters, so only derived classes can set them. CompareTo defines
 * the sort order: preconditions first, then ascending priority, with the Guid breaking ties.
 */
using System;
using System.Collections;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Base class for policy items
    /// </summary>
    [Serializable]
    public abstract class PolicyItemVO : IComparable
    {
        // This flag indicates if the Policy item should be editable or not. 
        protected bool editable = true;

        #region PolicyItemVO members
        protected int id;
        public int Id
        {
            get {return this.id;}
            set {this.id = value;}
        }

        /// <summary>
        /// _guid and sGUID are separate fields, and CompareTo uses only _guid.
        /// </summary>
        protected Guid _guid;
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        protected int policyItemId;
        public int PolicyItemId
        {
            get { return policyItemId; }
        }

        protected string name;
        public string Name
        {
            get {return this.name;}
            set {this.name = value;}
        }

        protected string displayName;
        public string DisplayName
        {
            get {return this.displayName;}
            set {this.displayName = value;}
        }

        protected string description;
        public string Description
        {
            get {return this.description;}
            set {this.description = value;}
        }

        protected string xmlCode;
        public virtual string XmlCode
        {
            get {return this.xmlCode;}
            set {this.xmlCode = value;}
        }

        protected int priority;
        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        protected bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set { this.enabled = value; }
        }

        protected DateTime enabledFromDate;
        public DateTime EnabledFromDate
        {
            get {return this.enabledFromDate;}
            set {this.enabledFromDate = value;}
        }

        protected DateTime enabledToDate;
        public DateTime EnabledToDate
        {
            get { return enabledToDate; }
            set { enabledToDate = value; }
        }

        /// <summary>
        /// Contains the vocabulary data that this policy item makes usage of
        /// </summary>
        protected Hashtable usedVocabulary;
        /// <summary>
        /// Derived classes decide the starting value: DecisionTableVO sets an empty Hashtable,
        /// while BooleanExpressionVO leaves it null.
        /// </summary>
        public Hashtable UsedVocabulary
        {
            get { return this.usedVocabulary; }
            set { usedVocabulary = value; }
        }

        /// <summary>
        /// Defaults to true through the field initializer, which runs before any derived
        /// constructor body.
        /// </summary>
        public bool Editable
        {
            get { return editable; }
            set { editable = value; }
        }

        protected ArrayList alVocabularyContexts;
        public ArrayList VocabularyContexts
        {
            get { return this.alVocabularyContexts; }
            set { this.alVocabularyContexts = value; }
        }

        protected int idPolicyDocumentation;
        public int IdPolicyDocumentation
        {
            get { return idPolicyDocumentation; }
            set { idPolicyDocumentation = value; }
        }

        protected int idParentPrecondition;
        public int IdParentPrecondition
        {
            get { return this.idParentPrecondition; }
        }

        protected PolicyVersionVO policyVersion;
        public PolicyVersionVO PolicyVersion
        {
            get { return policyVersion; }
            set { policyVersion = value; }
        }
        #endregion

        protected string sGUID;
        public string GUID
        {
            get { return sGUID; }
            set { sGUID = value; }
        }

        protected bool _inOverride;
        public bool InOverride
        {
            get { return  _inOverride; }
            set { _inOverride = value; }
        }

        protected Guid? _guidParentPrecondition;
        public Guid? GuidParentPrecondition
        {
            get { return _guidParentPrecondition; }
            set { _guidParentPrecondition = value; }
        }

        public int CompareTo(object obj)
        {
            // An argument that is not a PolicyItemVO makes the cast throw InvalidCastException. A
            // null argument passes the cast and, unless this item is a PreconditionVO, fails when
            // p.priority is read.
            PolicyItemVO p = (PolicyItemVO)obj;
            // Any PreconditionVO sorts before any other item regardless of priority, and two items
            // of the same kind compare by priority. Example: a precondition with priority 5 comes
            // before a decision table with priority 1, while tables with priorities 1 and 2 sort 1
            // first.
            if ((this) is PreconditionVO && obj is PreconditionVO)
            {
                // Equal priorities fall back to Guid.CompareTo, so two items with the same
                // priority and the same Guid compare as 0.
                if (priority != p.priority) return priority.CompareTo(p.priority);
                else return _guid.CompareTo(p._guid);
            }
            else if ((this) is PreconditionVO)
                return -1;
            else if (obj is PreconditionVO)
                return 1;
            else if (priority != p.priority) return priority.CompareTo(p.priority);
            else return _guid.CompareTo(p._guid);

        }
    }
}
