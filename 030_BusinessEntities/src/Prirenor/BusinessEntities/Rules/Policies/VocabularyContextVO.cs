using System;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value Object that contains a vocabulary context.
    /// </summary>
    [Serializable]
    public class VocabularyContext
    {
        /// <summary>
        /// id.
        /// </summary>
        protected int id;

        /// <summary>
        /// name.
        /// </summary>
        protected string name;

        /// <summary>
        /// display name.
        /// </summary>
        protected string displayName;

        /// <summary>
        /// description.
        /// </summary>
        protected string description;

        /// <summary>
        /// id context entity.
        /// </summary>
        protected int idContextEntity;

        /// <summary>
        /// xpath...
        /// </summary>
        protected string xPath;

        /// <summary>
        /// id vocabulary.
        /// </summary>
        protected int idVocabulary;

        /// <summary>
        /// id parent vocabulary context.
        /// </summary>
        protected int idParentVocabularyContext;

        /// <summary>
        /// xpath context...
        /// </summary>
        protected object xPathContext;

        /// <summary>
        /// parent context...
        /// </summary>
        protected VocabularyContext parentContext;

        private Guid _guid;
        /// <summary>
        /// Guid of the context
        /// </summary>
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }


        private Guid _guidVocabulary;
        /// <summary>
        /// Guid of the vocabulary context
        /// </summary>
        public Guid GuidVocabulary
        {
            get { return _guidVocabulary; }
            set { _guidVocabulary = value; }
        }

        private Nullable<Guid> _guidParent;
        /// <summary>
        /// Guid of the vocabulary context
        /// </summary>
        public Nullable<Guid> GuidParent
        {
            get { return _guidParent; }
            set { _guidParent = value; }
        }


        private Guid _guidEntity;
        /// <summary>
        /// Guid of the vocabulary context
        /// </summary>
        public Guid GuidEntity
        {
            get { return _guidEntity; }
            set { _guidEntity = value; }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        /// <param name="description"></param>
        /// <param name="idContextEntity"></param>
        /// <param name="xPath"></param>
        /// <param name="idVocabulary"></param>
        /// <param name="idParentVContext"></param>
        public VocabularyContext( int id, string name, string displayName, string description, 
            int idContextEntity, string xPath, int idVocabulary, int idParentVContext )
        {
            this.id = id;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.idContextEntity = idContextEntity;
            this.xPath = xPath;
            this.idVocabulary = idVocabulary;
            // Only the integer parent id is stored; ParentContext and the Guid values must be set
            // separately.
            idParentVocabularyContext = idParentVContext;
        }
       
        /// <summary>
        /// Constructor.
        /// </summary>
        public VocabularyContext(int id, string name, int idContextEntity, string xPath, int idParentVContext)
        {
            this.id = id;
            this.name = name;
            // The short constructor reuses name as the display name and the description, and sets
            // idVocabulary to 0.
            this.displayName = name;
            this.description = name;
            this.idContextEntity = idContextEntity;
            this.xPath = xPath;
            this.idVocabulary = 0;
            idParentVocabularyContext = idParentVContext;
        }

        /// <summary>
        /// id.
        /// </summary>
        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// dislayName.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
        }

        /// <summary>
        /// description.
        /// </summary>
        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// idContextEntity X/set.
        /// </summary>
        public int IdContextEntity
        {
            get{ return idContextEntity; }
            set{ idContextEntity = value; }
        }

        /// <summary>
        /// xPath.
        /// </summary>
        public string XPath
        {
            get { return xPath; }
        }

        /// <summary>
        /// id vocabulary.
        /// </summary>
        public int IdVocabulary
        {
            get { return idVocabulary; }
        }

        /// <summary>
        /// id parent vocabulary context.
        /// </summary>
        public int IdParentVocabularyContext
        {
            get { return idParentVocabularyContext; }
        }

        private Guid _guidParentVocabularyContext;
        /// <summary>
        /// Guid of the parent vocabulary context
        /// </summary>
        public Guid GuidParentVocabularyContext
        {
            get { return _guidParentVocabularyContext; }
            set { _guidParentVocabularyContext = value; }
        }

        /// <summary>
        /// xPath context X/set.
        /// </summary>
        public object XPathContext
        {
            get{ return xPathContext; }
            set{ xPathContext = value; }
        }

        /// <summary>
        /// parent context X/set.
        /// </summary>
        public VocabularyContext ParentContext
        {
            get{ return parentContext; }
            set{ parentContext = value; }
        }
    }

    /// <summary>
    /// Value Object that contains a vocabulary context.
    /// </summary>
    public class VirtualVocabularyContext : VocabularyContext
    {
        /// <summary>
        /// IsFact has no setter, so it is fixed at construction.
        /// </summary>
        private bool bIsFact;
        public bool IsFact
        {
            get { return bIsFact; }
        }
        /// <summary>
        /// Constructor
        /// </summary>        
        public VirtualVocabularyContext(string xPath, int idEntity, VocabularyContext parentContext) 
            : base(0, xPath, idEntity, xPath, 0)
        {
            // The name, display name and description all come from xPath; id, vocabulary id and
            // parent id are 0.
            this.parentContext = parentContext;
            // A context built with this overload is always treated as a fact.
            bIsFact = true;
        }

        /// <summary>
        /// Same as the overload above, except the caller chooses IsFact.
        /// </summary>
        public VirtualVocabularyContext(string xPath, int idEntity, VocabularyContext parentContext, bool bIsFact)
            : base(0, xPath, idEntity, xPath, 0)
        {
            this.parentContext = parentContext;
            this.bIsFact = bIsFact;
        }
    }
}
