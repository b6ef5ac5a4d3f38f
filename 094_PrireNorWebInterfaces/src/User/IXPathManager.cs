/*
 * Declares one operation that works on parameters from an entity's template XPaths.
 */
using System;
using PrireNor.Defs;
using System.Collections.Generic;

using Prirenor.Interfaces.Templates.Model;

using PrireNor.Web.Interfaces.Forms.Model;
using Prirenor.Interfaces.Templates;

namespace PrireNor.Web.Interfaces.User
{
    /// <summary>
    /// Xpaths manager
    /// </summary>
    public interface IXpathManager
    {
        /// <summary>
        /// Returns nothing; results come back through the by-ref parameters list, whose reference
        /// may also be replaced.
        /// </summary>
        void GetXpaths(Guid guidEntity, IEnumerable<TemplateXPath> lstTemplateXPath, ref List<ParameterVo> parameters);
    }
}
