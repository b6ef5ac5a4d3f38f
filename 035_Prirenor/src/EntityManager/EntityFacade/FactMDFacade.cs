/*
 * Reads and saves fact metadata: facts are listed by entity Guid, and SaveFact loads a fact's
 * CFactMD by its Guid through GetFactMD, copies display order and visibility onto it, and persists
 * it.
 */
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Entities;
using Prirenor.Injection.Attributes;
using Fact = Prirenor.BusinessEntities.Entities.Fact;

namespace PrireNor.EntityManager.EntityFacade
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class FactMDFacade : IFactMDFacade
    {
        public List<Fact> GetFactsByEntity(Guid guidEntity)
        {
            CFactMD factMD = new CFactMD();

            return factMD.GetAllFactsByEntityGUID(guidEntity);
        }

        public void SaveFact(Fact fact)
        {
            var factMD = this.GetFactMD(fact.GuidFact);
            // A null DisplayOrder is saved as 0.
            factMD.DisplayOrder = fact.DisplayOrder.GetValueOrDefault();
            factMD.IsVisible = fact.IsShow;
            factMD.Update();
        }

        /// <summary>
        /// Returns CFactMD 
        /// </summary>
        public CFactMD GetFactMD(Guid guidFact)
        {
            return CEntityManagerMD.GetFactMD(guidFact);
        }
    }
}
