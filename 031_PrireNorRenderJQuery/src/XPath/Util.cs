using System.Collections.Generic;
using System.Collections;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;

namespace PrireNor.Render.JQuery.XPath
{
    /// <summary>
    /// Class to BPM model
    /// </summary>
    public class Util
    {
        /// <summary>
        /// Produces an XPath predicate, e.g. "items" and 7 give "items[id = 7]".
        /// </summary>
        public const string RELATION_FILTER_FORMAT = "{0}[id = {1}]";

        /// <summary>
        /// Retrieves a collection of entities given a IXPathable item and a XPattern value
        /// </summary>
        /// <param name="xpathable">The XPathable where perform XPath operation</param>
        /// <param name="xpath">The xpath</param>
        /// <returns>A collection of entities</returns>
        public List<BaseEntity> GetXPathCollection(IXPathable xpathable, string xpath)
        {
            List<BaseEntity> entities = null;
            var baseEntity = xpathable.getXPath(xpath);
            // getXPath may return a list, a single entity or null; all three become a list, empty
            // for null.
            var collection = baseEntity as ArrayList;

            if (collection != null)
            {
                entities = GetBaseEntityList(collection);
            }
            else
            {
                entities = new List<BaseEntity>();
                if (baseEntity != null)
                {
                    entities.Add((BaseEntity) baseEntity);
                }
            }

            return entities;
        }

        /// <summary>
        /// Retrieves a collection of entities given a Entity class id and a filter
        /// </summary>
        /// <param name="idEntity">The entity class id</param>
        /// <param name="filter">The filter</param>
        /// <returns>A collection of entities</returns>
        public List<BaseEntity> GetEntities(int idEntity, string filter)
        {
            var baseEntities = ((PersistenceManager)PersistenceManagerFactory.getDefaultPersistenceManager()).getEntities(idEntity, filter);

            return GetBaseEntityList(baseEntities);
        }

        /// <summary>
        /// Retrieves a list of base entities
        /// </summary>
        /// <param name="baseEntities">The collection of baseEntities</param>
        /// <returns>A list of entities</returns>
        private List<BaseEntity> GetBaseEntityList(ArrayList baseEntities)
        {
            List<BaseEntity> retorno = new List<BaseEntity>();
            // The cast is per element and throws if any item is not a BaseEntity.
            foreach (BaseEntity be in baseEntities)
            {
                retorno.Add(be);
            }

            return retorno;
        }

        /// <summary>
        /// Retrieves the entity from a container given its relation attribute name and the entity id
        /// </summary>
        /// <param name="xpathable">The IXPatahable object</param>
        /// <param name="xpath">The xpath</param>
        /// <param name="entityId">The entity id</param>
        /// <returns>The entity if found, other way returns null</returns>
        public BaseEntity GetEntityFromCollection(IXPathable xpathable, string xpath, int entityId)
        {
            string newXpath = string.Format(RELATION_FILTER_FORMAT, xpath, entityId);

            // Throws if the filtered XPath matches more than one entity, since an ArrayList is not
            // a BaseEntity.
            return  (BaseEntity)xpathable.getXPath(newXpath);
        }
    }
}
