using System.Collections.Generic;
using System.Linq;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Web.Interfaces.ScopeMapping;
using Prirenor.Injection.Attributes;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Copies values from one scope (or entity) into another (094's IScopeMapping): the values a form
    /// opened from a case takes from it (031's MapXPathsProcessor), the record of a data trigger into the
    /// new case's start scope (047), the user's stakeholder records into a start form (031).
    /// An xpath is read from the
    /// source and written to the same xpath of the target; the entity given is the target's.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScopeMapping : IScopeMapping
    {
        /// <summary>
        /// Maps each xpath, taken under the xpath context when there is one (as the form's other xpaths
        /// are, XPathUtil.ConcatXPath); empty entries of the list are skipped.
        /// </summary>
        public void MapXPaths(IScopeable source, IScopeable target, List<string> xpaths, string xpathContext = null)
        {
            foreach (var xpath in xpaths.Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                string path = XPathUtil.ConcatXPath(xpathContext, xpath);
                target.setXPath(path, source.getXPath(path));
            }
        }

        /// <summary>
        /// Maps every attribute of the entity but its surrogate key.
        /// </summary>
        public void MapXPaths(IScopeable source, IScopeable target, int idEntity)
        {
            CEntity entity = CEntityManager.GetEntity(idEntity);
            var names = entity.Attributes.Values.Cast<CAttribute>().Select(a => a.Name)
                .Where(name => !string.Equals(name, entity.SurrogateKey, System.StringComparison.OrdinalIgnoreCase));
            MapXPaths(source, target, names.ToList());
        }

        /// <summary>
        /// Maps the xpaths that start at an attribute or fact of the entity; the others are not the
        /// target's.
        /// </summary>
        public void MapXPaths(IScopeable source, IScopeable target, int idEntity, List<string> xpaths)
        {
            CEntity entity = CEntityManager.GetEntity(idEntity);
            MapXPaths(source, target, xpaths.Where(xpath =>
            {
                string root = xpath.Trim().Split('.', '[')[0];
                return entity.Attributes.ContainsKey(root) || entity.Facts.ContainsKey(root);
            }).ToList());
        }

        /// <summary>
        /// Sets the record into each attribute of the entity that refers to the record's entity.
        /// </summary>
        public void MapXPaths(IBaseEntity baseEntitysource, IScopeable target, int idEntity)
        {
            foreach (CAttribute attribute in CEntityManager.GetEntity(idEntity).Attributes.Values)
            {
                if (attribute.IdRelatedEntity == baseEntitysource.getIdEnt())
                {
                    target.setXPath(attribute.Name, baseEntitysource.getId());
                }
            }
        }
    }
}
