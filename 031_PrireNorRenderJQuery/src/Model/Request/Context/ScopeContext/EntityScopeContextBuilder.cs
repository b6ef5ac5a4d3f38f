using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;

namespace PrireNor.Render.JQuery.Model.Request.Context.ScopeContext
{
    public partial class EntityScopeContextBuilder
    {
        /// <summary>
        /// The user records the context xpath names ("@Context.Users[id == 5]", as the controller writes it):
        /// the record of the entity with that id, or an empty list when the context names none.
        /// </summary>
        private List<BaseEntity> GetWfUserContextBaseEntityList(CEntity entity)
        {
            var baseEntities = new List<BaseEntity>();
            Match match = Regex.Match(Convert.ToString(_contextValues["h_xpathcontext"]), @"\[\s*id\s*==\s*(\d+)\s*\]");
            if (match.Success)
            {
                baseEntities.Add((BaseEntity)((PersistenceManager)PersistenceManagerFactory.getDefaultPersistenceManager())
                    .find("PrireNor.EntityManager.Entities." + entity.Name, Convert.ToInt64(match.Groups[1].Value)));
            }
            return baseEntities;
        }
    }
}
