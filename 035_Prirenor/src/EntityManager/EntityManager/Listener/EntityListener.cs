using System;

using PrireNor.EntityManager.DA;
using Prirenor.Injection;
using Prirenor.EntityManager.Services.Triggers;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.EntityManager.EntityManager.Listener
{
    internal class EntityListener : IEntityListener
    {
        public EntityListener()
        {
        }

        /// <summary>
        /// Update Entity
        /// </summary>
        /// <param name="arguments">EventTable is Entity>Guid, surrogateKey name, surrogateKey Value</param>
        public void Update(EntityEventArgs arguments)
        {
            // The log is written before triggers are evaluated, so a failure in the log write
            // stops trigger processing.
            UpdateLog(arguments);
            UpdateTrigger(arguments);
        }

        private void UpdateLog(EntityEventArgs arguments)
        {
            // Only save logs if specified in entity definition
            if (arguments.Logged)
            {
                // Creates the log entry
                CEntityDA.LogUpdateEntity(arguments.SurrogateKey, arguments.SurrogateKeyValue, arguments.Columns, arguments.Id,
                                          arguments.IdWorkitem, arguments.IdUser, arguments.DisabledChange, arguments.Disabled);
            }
        }

        private void UpdateTrigger(EntityEventArgs arguments)
        {
            if (arguments.HasTrigger)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ITriggerManager>.Service.UpdateTrigger(arguments);
            }

            // Runs whatever HasTrigger says, so process triggers work on entities with no data
            // triggers.
            ServiceLocator.GlobalLazyComponentForLegacyCode<ITriggerManager>.Service.EvaluateProcessTrigger(arguments.GuidEnt,
                Convert.ToInt64(arguments.SurrogateKeyValue.ToString()));
        }

        /// <summary>
        /// Set an entity for adding
        /// </summary>
        /// <param name="arguments">Event Entity, surrogateKey name, surrogateKey Value</param>
        public void Insert(EntityEventArgs arguments)
        {
            InsertLog(arguments);
            InsertTrigger(arguments);
        }

        private void InsertLog(EntityEventArgs arguments)
        {
            // Add entity log entry only if the entity is logged
            if (arguments.Logged)
                CEntityDA.LogAddEntity(arguments.Columns, arguments.SurrogateKey, arguments.SurrogateKeyValue, arguments.Id, arguments.IdWorkitem, arguments.IdUser, arguments.Disabled);
        }

        /// <summary>
        /// Inserts check only data triggers; process triggers are evaluated on updates alone.
        /// </summary>
        private void InsertTrigger(EntityEventArgs arguments)
        {
            if (arguments.HasTrigger)
                ServiceLocator.GlobalLazyComponentForLegacyCode<ITriggerManager>.Service.CreateTrigger(arguments);
        }
    }
}
