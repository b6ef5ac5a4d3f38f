using System;
using Prirenor.Interfaces.Templates.Model;

namespace Prirenor.Interfaces.Templates
{
    /// <summary>
    /// Default Template Manager API
    /// </summary>
    public interface ITemplates
    {
        /// <summary>
        /// Gets the data information from default templates
        /// </summary>
        /// <param name="guidObject">Business rule guid</param>
        /// <param name="isProcessTemplate"></param>
        /// <returns>Business rule information</returns>
        [Obsolete("There is a new version of this method. Please use PrireNor.BL.EntityTemplates.ITemplates or PrireNor.BL.EntityTemplates.TemplatesServiceLocator")]
        DefaultTemplateInfo GetTemplate(Guid guidObject, bool isProcessTemplate);
    }
}
