namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using System.Collections.Generic;
    using PrireNor.EntityManager.EntityManager.Entities;
    using PrireNor.PAL;
    using PrireNor.Web.Interfaces.Entities.Model;
    using PrireNor.Web.Interfaces.PAL;

    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    public partial class MappingStakeholdersProcessor
    {
        /// <summary>
        /// The stakeholder's entity record (the stakeholder entity by guid, the stakeholder id as surrogate key)
        /// </summary>
        private List<IBaseEntity> GetBaseEntity(StakeholderAssociatedUser stakeholder)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IBACEntityManagerUtilServices>.Service.GetBaseEntity(
                new EntityTemplateData { GuidEntity = stakeholder.GuidEntity.ToString(), SurrogateKey = stakeholder.IdStakeHolder });
        }
    }
}
