using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.EntityManager.EntityManager.Listener;
using Prirenor.EntityManager.Services.Triggers;
using Prirenor.Interfaces.Scheduler.Triggers;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Scheduler.DataTrigger;
using PrireNor.EntityManager;
using PrireNor.EntityManager.DA;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.BusinessRules;
using Xunit;

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// An entity record's change (035's EntityListener) goes to the trigger manager, which queues a
    /// data-trigger job (BADATATRIGGERJOB) for each enabled trigger of the entity that fires.
    /// </summary>
    public class TriggerManagerTests
    {
        /// <summary>
        /// On an update, a trigger with a condition fires when its rule holds; a trigger without a
        /// condition, listed after it, does not.
        /// </summary>
        [Fact]
        public void AnUpdateQueuesOnlyTheTriggerWhoseConditionHolds()
        {
            Guid conditioned = Guid.NewGuid(), unconditioned = Guid.NewGuid();
            var queued = new List<Trigger>();
            var manager = new TriggerManager(
                new Fake<ITriggerDA>().On("InsertTrigger", a => { queued.Add((Trigger)a[0]); return true; }).Object,
                new Fake<IRuleManager>().On("ProcessRuleForXPathableContext", a => true).Object,
                new Fake<ITriggerService>()
                    .On("GetEnabledDataTriggersByType", a => new List<DataTrigger>
                    {
                        new DataTrigger { Id = conditioned, Condition = Guid.NewGuid() },
                        new DataTrigger { Id = unconditioned }
                    })
                    .On("AreModifiedAttributesInCondition", a => true).Object,
                new Fake<IScopeManager>().On("createAdminScope", a => new Fake<IScopeable>().On("setXPath", x => null).Object).Object,
                null, null, null,
                new Fake<IPrirenorInfoManager>().On("GetValue", a => null).Object);
            var columns = new Dictionary<string, CAttribData> { { "Name", new CAttribData(20, "Chile", Prirenor.DA.Defs.EDataType.NVarChar, 50) } };

            manager.UpdateTrigger(new EntityEventArgs("idCountry", 7L, columns, 2, 0, 1, false, false, false, true, Guid.NewGuid()));

            Assert.Equal(new Guid?[] { conditioned }, queued.Select(t => t.DataTriggerGUID));
        }
    }
}
