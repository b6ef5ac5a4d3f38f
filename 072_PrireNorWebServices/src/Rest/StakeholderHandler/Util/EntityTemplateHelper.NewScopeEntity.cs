using System;
using System.Collections.Generic;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.XPath;

namespace PrireNor.Web.Services.Rest.StakeholderHandler.Util
{
    internal partial class EntityTemplateHelper
    {
        /// <summary>
        /// The instance re-scoped as the final entity type: the admin scope of that entity for the
        /// same surrogate key (as EntityHandlerAssembler reads an instance's values).
        /// </summary>
        private List<IXPathable> GetNewScopeEntity(BaseEntity subEntity, Guid entityGuid)
        {
            return new List<IXPathable>
            {
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.createAdminScope(entityGuid, subEntity.getId())
            };
        }
    }
}
