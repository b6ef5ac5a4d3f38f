using System;

namespace PrireNor.Web.Interfaces.Facts.Model
{
    /// <summary>
    /// Class that configures the params loaded in the context of a fact.
    /// </summary>
    public class ContextParamsVO
    {
        /// <summary>
        /// Gets or sets the xpath.
        /// </summary>
        /// <value>The xpath.</value>
        public string Xpath { get; set; }

        /// <summary>
        /// Gets or sets the entity unique id.
        /// </summary>
        /// <value>The entity unique id.</value>
        public Guid? EntityGuid { get; set; }

        /// <summary>
        /// Gets or sets the guid collection.
        /// </summary>
        /// <value>The guid collection.</value>
        public Guid? GuidCollection { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextParamsVO"/> class.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <param name="entityGuid">The entity unique id.</param>
        /// <param name="guidCollection">The guid collection.</param>
        public ContextParamsVO(string xpath, Guid? entityGuid, Guid? guidCollection)
        {
            // The constructor stores the three values as given and does not check them, so a null
            // xpath or null unique ids pass through unchanged.
            Xpath = xpath;
            EntityGuid = entityGuid;
            GuidCollection = guidCollection;
        }
    }
}
