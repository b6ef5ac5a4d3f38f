using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Base class of the BPMN 1.x supporting (non graphical) elements.
    /// </summary>
    [Serializable]
    public abstract class SupportingElement : ICopiable, IElement
    {
        private Guid id;

        protected SupportingElement()
        {
            this.id = Guid.NewGuid();
        }

        public virtual Guid Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public virtual string Name { get; set; }

        public virtual string Documentation { get; set; }

        /// <summary>
        /// Gets or sets the BA name.
        /// </summary>
        public virtual string BAName { get; set; }

        /// <summary>
        /// Gets the references (ids of related elements, by key).
        /// </summary>
        public System.Collections.Specialized.StringDictionary References { get; private set; } = new System.Collections.Specialized.StringDictionary();

        public virtual void CopyFrom(object obj)
        {
            SupportingElement element = obj as SupportingElement;
            if (element != null)
            {
                this.id = element.id;
                this.Name = element.Name;
                this.Documentation = element.Documentation;
            }
        }

        public abstract object Clone();
    }
}
