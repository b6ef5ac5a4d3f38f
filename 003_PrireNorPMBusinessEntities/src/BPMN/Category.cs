using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    #region Category

    /// <summary>
    /// Represents a Category instance in a BPMN diagram
    /// </summary>
    [Serializable]
    public class Category : SupportingElement, Common.ICopiable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Category"/> class.
        /// </summary>
        public Category()
            : base()
        {
        }
        #endregion
        #region ICopiable Members
        /// <summary>
        /// Clones this instance of the object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Clone relies on the inherited CopyFrom, so only the state that SupportingElement
            // copies reaches the new Category.
            var clon = new Category();
            clon.CopyFrom(this);
            return clon;
        }

        #endregion
    }

    #endregion
}
