/*
 * Holds the data shared by rules, rule tables and preconditions: identifiers, names, priority, an
 * enabled flag with a date window, XML code, vocabulary, documentation links and a policy version.
 * The constructors in the subclasses fill these fields. Some values are read-only outside the
 * class hierarchy, such as PolicyItemId, IdParentPrecondition and the used vocabulary. CompareTo
 * defines the sort order for mixed lists of items. Preconditions come before every other item, and
 * items of the same kind are ordered by ascending priority and then by Guid, so two distinct Guids
 * never compare as equal.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Base class for business policy items (rules, policy & preconditions)
    /// </summary>
    [Serializable()]
    public abstract class PolicyItemVO : IComparable
    {
        /// <summary>
        /// Integer identifier, kept next to the Guid and string GUID fields; the three are set
        /// independently.
        /// </summary>
        protected int id;
        protected int policyItemId;
        protected string name;
        protected string displayName;
        protected string description;
        protected int priority;
        protected bool enabled;
        protected DateTime enabledFromDate;
        protected DateTime enabledToDate;
        protected string xmlCode;
        /// <summary>
        /// Filled by each subclass's build method. It is exposed only as a read-only view, so it is
        /// changed through the subclass code alone.
        /// </summary>
        protected Dictionary<string, IVocabularyData> usedVocabulary;
        protected List<VocabularyContext> alVocabularyContexts;
        /// <summary>
        /// Defaults to true for every item, whatever constructor runs.
        /// </summary>
        protected bool editable = true;
        protected int idPolicyDocumentation;
        /// <summary>
        /// Settable only by subclasses, because the IdParentPrecondition property has no setter.
        /// </summary>
        protected int idParentPrecondition;
        protected String sGUID;

        /// <summary>
        /// Used as the tie-breaker in CompareTo when priorities are equal.
        /// </summary>
        protected Guid _guid;
        protected Guid? _guidParentPrecondition;
        protected bool _inOverride;
        protected PolicyVersionVO policyVersion;

        /// <summary>
        /// Property Id
        /// </summary>
        public int Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Property Guid
        /// </summary>
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Property PolicyItemId
        /// </summary>
        public int PolicyItemId
        {
            get
            {
                return this.policyItemId;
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
            set
            {
                this.name = value;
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
            set
            {
                this.displayName = value;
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
            set
            {
                this.description = value;
            }
        }

        /// <summary>
        /// Property XmlCode
        /// </summary>
        public virtual string XmlCode
        {
            get
            {
                return this.xmlCode;
            }
            set
            {
                this.xmlCode = value;
            }
        }

        /// <summary>
        /// Property Priority
        /// </summary>
        public int Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
            }
        }

        /// <summary>
        /// Property Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        /// <summary>
        /// Property EnabledFromDate
        /// </summary>
        public DateTime EnabledFromDate
        {
            get
            {
                return this.enabledFromDate;
            }
            set
            {
                this.enabledFromDate = value;
            }
        }

        /// <summary>
        /// Property EnabledToDate
        /// </summary>
        public DateTime EnabledToDate
        {
            get
            {
                return this.enabledToDate;
            }
            set
            {
                this.enabledToDate = value;
            }
        }
        /// <summary>
        /// Properties of Vocabulary
        /// </summary>
        public IReadOnlyDictionary<string, IVocabularyData> UsedVocabulary
        {
            get
            {
                // Returns the same dictionary object, not a copy, so later builds that add entries
                // show up here. It is null for any subclass that has not assigned the field yet.
                return this.usedVocabulary;
            }
        }

        /// <summary>
        /// Property Editable
        /// </summary>
        public bool Editable
        {
            get
            {
                return this.editable;
            }
            set
            {
                this.editable = value;
            }
        }

        /// <summary>
        /// Variables of Vocabulary Contexts
        /// </summary>
        public List<VocabularyContext> VocabularyContexts
        {
            get
            {
                return this.alVocabularyContexts;
            }
            set
            {
                this.alVocabularyContexts = value;
            }
        }

        /// <summary>
        /// Property IdPoliciDocumentation
        /// </summary>
        public int IdPolicyDocumentation
        {
            get
            {
                return this.idPolicyDocumentation;
            }
            set
            {
                this.idPolicyDocumentation = value;
            }
        }
        /// <summary>
        /// Property IdParentPrecondition
        /// </summary>
        public int IdParentPrecondition
        {
            get
            {
                return this.idParentPrecondition;
            }
        }

        /// <summary>
        /// Get or Set Policy Version
        /// </summary>
        public PolicyVersionVO PolicyVersion
        {
            get
            {
                return this.policyVersion;
            }
            set
            {
                this.policyVersion = value;
            }
        }

        /// <summary>
        /// Property GUID
        /// </summary>
        public String GUID
        {
            get
            {
                return this.sGUID;
            }
            set
            {
                this.sGUID = value;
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
        /// Property GuidParentPrecondition
        /// </summary>
        public Guid? GuidParentPrecondition
        {
            get { return _guidParentPrecondition; }
            set { _guidParentPrecondition = value; }
        }


        public int CompareTo(object obj)
        {
            // obj must be a PolicyItemVO; any other type throws InvalidCastException here.
            PolicyItemVO pi = (PolicyItemVO)obj;

            //PreconditionVO objects always sort before the rest of the PolicyItemVO objects,
            //items of the same kind are ordered by priority and then by guid
            if ((this is PreconditionVO) && (obj is PreconditionVO))
            {
                // For example, preconditions with priorities 2 and 5 give a negative result, so
                // priority 2 sorts first; equal priorities fall back to comparing Guids.
                if (this.priority != pi.priority)
                    return this.priority.CompareTo(pi.priority);
                else
                    return this._guid.CompareTo(pi._guid);
            }
            else if (this is PreconditionVO)
            {
                // A precondition sorts before a non-precondition, even when its priority number is
                // higher.
                return -1;
            }
            else if (obj is PreconditionVO)
            {
                // The mirror case: a non-precondition sorts after a precondition.
                return 1;
            }
            else
            {
                // Two non-preconditions use the same rule as two preconditions, ascending priority
                // and then Guid, so a rule and a rule table are ordered together.
                if (this.priority != pi.priority)
                    return this.priority.CompareTo(pi.priority);
                else
                    return this._guid.CompareTo(pi._guid);
            }
        }
    }
}
