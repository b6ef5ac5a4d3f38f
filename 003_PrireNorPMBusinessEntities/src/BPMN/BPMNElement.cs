namespace PrireNor.PM.BusinessEntities.BPMN
{
    using System;
    using PrireNor.PM.BusinessEntities.Common;
    using System.Collections.Specialized;
    using System.Collections.Generic;

    /// <summary>
    /// BPMNElement Class
    /// </summary>
    [Serializable]
    public abstract class BPMNElement : ICopiable, IElement
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNElement"/> class.
        /// </summary>
        protected BPMNElement()
        {
            // Every element receives a fresh id when it is created.
            this._id = Guid.NewGuid();
            Categories = new List<Category>();
            References = new StringDictionary();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public virtual Guid Id
        {
            // An empty id is replaced lazily with a new guid, so this getter never returns
            // Guid.Empty. As a result, reading it can change the object.
            get
            {
                // If the id is empty, assign a new guid
                if ((this._id == Guid.Empty))
                {
                    this._id = Guid.NewGuid();
                }

                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        /// <value>The name.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 40, ApplicationType.PrireNorStudioModeler)]
        public virtual string Name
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

        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 100, ApplicationType.PrireNorStudioModeler)]
        public virtual string Documentation { get; set; }

        /// <summary>
        /// Gets or sets the BA name.
        /// </summary>
        /// <value>The BA name.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 26, ApplicationType.PrireNorStudioModeler)]
        public virtual string BAName
        {
            get
            {
                return this._bAName;
            }
            set
            {
                this._bAName = value;
            }
        }

        /// <summary>
        /// Gets the element type
        /// </summary>
        public abstract ElementType ElementType{get;}

        /// <summary>
        /// Gets the categories.
        /// </summary>
        /// <value>The categories.</value>
        public virtual List<Category> Categories { get; private set; }

        /// <summary>
        /// Gets or sets the references.
        /// </summary>
        /// <value>The references.</value>
        public StringDictionary References { get; private set; }

        #endregion

        #region Private Attributes
        private Guid _id;
        private string name;
        private string _bAName;
        #endregion

        #region ICopiable Members

        /// <summary>
        /// Copies values form the instance specified.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public virtual void CopyFrom(object obj)
        {
            BPMNElement element = obj as BPMNElement;
            if (element != null)
            {
                // The id is copied as well, so a Clone built through CopyFrom has the same id as
                // its source.
                this.Id = element.Id;
                this.Documentation = element.Documentation;
                // BAName and References are not copied here.
                this.name = element.name;
                this.Categories.Clear();
                foreach (Category cat in element.Categories)
                {
                    this.Categories.Add((Category)cat.Clone());
                }
            }
        }

        #endregion

        #region ICloneable Members
        /// <summary>
        /// Creates a cloned copy of this BPMNElement.
        /// </summary>
        /// <returns>The cloned BPMNElement.</returns>
        public abstract object Clone();

        #endregion
    }
}
