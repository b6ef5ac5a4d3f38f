using System;

namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    /// <summary>
    /// Stores the id of the <see cref="BusinessRule"/> to use in a <see cref="DocumentTemplateBinding"/>
    /// </summary>
    public class TemplateRule
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public Guid? Id { get; set; }
    }
}
