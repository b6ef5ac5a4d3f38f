/*
 * Serializable node describing where vocabulary is read from: an XPath, the entity and vocabulary
 * it belongs to, and its parent. Integer ids and the text fields are fixed by one of three
 * constructors. The GUIDs, the parent object and the resolved XPath context are assigned
 * afterwards through setters. Most fields are protected so subclasses such as
 * VirtualVocabularyContext can set them directly, for example the parent context.
 */
using System;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    [Serializable]
    public class VocabularyContext
    {
        #region Properties
        
        public int Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }       

        public string Description
        {
            get { return description; }
        }

        public int IdContextEntity
        {
            get { return idContextEntity; }
            set { idContextEntity = value; }
        }

        public string XPath
        {
            get { return xPath; }
        }

        public int IdVocabulary
        {
            get { return idVocabulary; }
        }

        /// <summary>
        /// Parent link kept as an int id, separate from the ParentContext object; this class does
        /// not keep the two in step.
        /// </summary>
        public int IdParentVocabularyContext
        {
            get { return idParentVocabularyContext; }
        }

        /// <summary>
        /// Gets or sets the resolved xPathContext.
        /// </summary>
        /// <value>The XPath context.</value>
        public object XPathContext
        {
            // Untyped and set by no constructor, so it stays null until a caller stores a resolved
            // value.
            get { return xPathContext; }
            set { xPathContext = value; }
        }

        public VocabularyContext ParentContext
        {
            // No constructor here assigns the parent object; callers or subclasses must set it,
            // otherwise it is null.
            get { return parentContext; }
            set { parentContext = value; }
        }

        public Guid GuidContextEntity
        {
            get { return _guidContextEntity; }
            set { _guidContextEntity = value; }
        }

        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public Guid GuidVocabulary
        {
            get { return _guidVocabulary; }
            set { _guidVocabulary = value; }
        }

        /// <summary>
        /// Nullable and defaults to null, unlike GuidParentVocabularyContext, which defaults to
        /// Guid.Empty. The two are stored independently.
        /// </summary>
        public Guid? GuidParent
        {
            get { return _guidParent; }
            set { _guidParent = value; }
        }

        public Guid GuidEntity
        {
            get { return _guidEntity; }
            set { _guidEntity = value; }
        }

        public Guid GuidParentVocabularyContext
        {
            get { return _guidParentVocabularyContext; }
            set { _guidParentVocabularyContext = value; }
        }
        #endregion
        
        #region Implementation
        
        /// <summary>
        /// These fields are protected so subclass constructors can write them, while the GUID
        /// fields below are private and change only through their properties.
        /// </summary>
        protected int id;
        protected string name;
        protected string displayName;
        protected string description;
        protected int idContextEntity;
        protected string xPath;
        protected int idVocabulary;
        protected Guid _guidContextEntity;
        private Guid _guid;
        private Guid _guidVocabulary;
        private Guid? _guidParent;
        private Guid _guidEntity;
        private Guid _guidParentVocabularyContext;
        protected int idParentVocabularyContext;
        protected object xPathContext;
        protected VocabularyContext parentContext;

        /// <summary>
        /// Full form, storing every id and text value exactly as passed.
        /// </summary>
        public VocabularyContext(int id, string name, string displayName, string description, int idContextEntity, string xPath, int idVocabulary, int idParentVContext)
        {
            this.id = id;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.idContextEntity = idContextEntity;
            this.xPath = xPath;
            this.idVocabulary = idVocabulary;
            this.idParentVocabularyContext = idParentVContext;
        }

        /// <summary>
        /// Short form: the name is reused as display name and description, and idVocabulary is 0.
        /// VirtualVocabularyContext passes its XPath as the name, so all of these equal that XPath.
        /// </summary>
        public VocabularyContext(int id, string name, int idContextEntity, string xPath,int idParentVContext)
        {
            this.id = id;
            this.name = name;
            this.displayName = name;
            this.description = name;
            this.idContextEntity = idContextEntity;
            this.xPath = xPath;
            this.idVocabulary = 0;
            this.idParentVocabularyContext = idParentVContext;
        }

        /// <summary>
        /// Text-only form: every int id is 0, and the GUIDs and parent keep their defaults.
        /// </summary>
        public VocabularyContext(string name, string displayName, string description, string xPath)
        {
            this.id = 0;
            this.idContextEntity = 0;
            this.idParentVocabularyContext = 0;
            this.idVocabulary = 0;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.xPath = xPath;
        }
        #endregion
    }
}
