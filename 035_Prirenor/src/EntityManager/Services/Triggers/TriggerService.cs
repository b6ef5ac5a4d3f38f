/*
 * Reads data trigger and process trigger metadata for entities, caching lookups in the global
 * cache, and works out which attributes a condition rule refers to. The enabled data triggers for
 * an entity are fetched once and cached. When the entity has none of its own, its ancestors'
 * triggers are used instead. The list is then narrowed by event type on each call. Process trigger
 * registrations are read and written through ProcessTriggerDataFacade without caching.
 */
using Prirenor.BusinessEntities.Triggers;
using static Prirenor.DataServices.DataContext;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using PrireNor.Cache;
using PrireNor.EntityManager.DA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Prirenor.Metadata.Scheduler.DataTrigger;
using Prirenor.Metadata.ProcessTriggers;

namespace Prirenor.EntityManager.Services.Triggers
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class TriggerService : ITriggerService
    {
        private readonly IMetadataManager _metadataService;

        public TriggerService(IMetadataManager metadataManager)
        {
            _metadataService = metadataManager;
        }

        /// <summary>
        /// The list is already limited to enabled triggers, so this is true whenever any enabled
        /// trigger exists for the entity or, failing that, for its ancestors.
        /// </summary>
        public bool ExistEnabledTrigger(Guid guidEnt)
        {
            var result = false;
            var triggers = GetEnabledDataTriggersByType(guidEnt, EventType.All);
            foreach (var trigger in triggers)
            {
                if (trigger.Enabled)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets Enabled Triggers by entity
        /// </summary>
        /// <param name="guidEnt">Entity guid</param>
        /// <returns>Returns List of Data Triggers</returns>
        public List<DataTrigger> GetEnabledDataTriggersByType(Guid guidEnt, EventType eventType)
        {
            // The cached list is not filtered by event type, so one entry serves Create, Update
            // and All requests.
            var triggers = CCacheManager.GlobalCache.GetData(key: guidEnt.ToString(), prefix: "DATA_TRIGG") as List<DataTrigger>;
            if (triggers != null)
            {
                triggers = FilterTrigger(eventType, triggers);
                return triggers;
            }
            triggers = _metadataService.GetByParentId<DataTrigger>(guidEnt).Where((a) => { return a.Enabled; }).ToList();

            if (triggers.Count() == 0)
            {
                // Ancestor triggers are gathered only when the entity has no enabled trigger of
                // its own. Then every ancestor up the Extend chain adds its enabled triggers; e.g.
                // C extends B, which extends A, gives B's triggers followed by A's.
                var entity = PrireNor.EntityManager.CEntityManager.GetEntity(guidEnt);
                while (entity.Extend != 0)
                {
                    entity = PrireNor.EntityManager.CEntityManager.GetEntity(entity.Extend);
                    triggers.AddRange(_metadataService.GetByParentId<DataTrigger>(entity.GuidEnt).Where((a) => { return a.Enabled; }).ToList());
                }
            }
            if (triggers != null)
                CCacheManager.GlobalCache.Add("DATA_TRIGG", guidEnt.ToString(), triggers);
            triggers = FilterTrigger(eventType, triggers);
            return triggers;
        }

        private List<DataTrigger> FilterTrigger(EventType eventType, List<DataTrigger> triggers)
        {
            // EventType.All returns everything; another type keeps triggers whose When equals it
            // or is All, e.g. Update keeps Update and All triggers and drops Create ones.
            if (triggers.Count > 0 && eventType != EventType.All)
            {
                triggers = triggers.Where(a => ((a.When == eventType) || (a.When == EventType.All))).ToList();
            }
            return triggers;
        }

        /// <summary>
        /// Gets status if modified attributes is in trigger condition
        /// </summary>
        /// <param name="modifiedAttributes">List of attributes modified in the entity</param>
        /// <param name="guidRule">Rule guid</param>
        /// <returns>TRUE if there are same attributes, FALSE if not</returns>
        public bool AreModifiedAttributesInCondition(List<string> modifiedAttributes, Guid guidRule)
        {
            // Returns true on the first rule attribute that matches a changed name ignoring case,
            // e.g. a rule on "Order.Status" matches a changed "STATUS"; an empty list on either
            // side gives false.
            var result = false;
            var listChangedAttributes = modifiedAttributes;
            var ruleXml = (_metadataService.GetById<Prirenor.Metadata.Rule>(guidRule)).Content;
            var conditionRuleAttributes = GetAttributesFromXML(ruleXml);

            if ((listChangedAttributes.Count > 0) && (conditionRuleAttributes.Count > 0))
            {
                for (var i = 0; i < conditionRuleAttributes.Count; i++)
                {
                    for (var j = 0; j < listChangedAttributes.Count; j++)
                    {
                        if (conditionRuleAttributes[i].Equals(listChangedAttributes[j], StringComparison.InvariantCultureIgnoreCase))
                            return true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Searches the enabled triggers of every event type and returns null when no Id matches.
        /// </summary>
        public DataTrigger GetDataTrigger(Guid guidEnt, Guid? guidTrigger)
        {
            DataTrigger result = null;
            var triggers = GetEnabledDataTriggersByType(guidEnt, EventType.All);
            if (triggers.Count > 0)
            {
                result = triggers.Find(a => a.Id == guidTrigger);
            }
            return result;
        }

        public ProcessTrigger GetEnabledProcessTrigger(Guid guidProcess)
        {
            // Only found triggers are cached, so a missing one is looked up in metadata on every
            // call.
            var result = CCacheManager.GlobalCache.GetData(prefix: "InternalDataTrigger", key: guidProcess.ToString()) as ProcessTrigger;

            if (result == null)
            {
                result = _metadataService.GetById<ProcessTrigger>(guidProcess);
                if (result != null)
                {
                    CCacheManager.GlobalCache.Add("InternalDataTrigger", guidProcess.ToString(), result);
                }
            }

            return result;
        }

        public List<ProcessTriggerRegisterEnt> GetProcessTriggersRegisterEnt(Guid guidProcess, long surrogateKeyValue)
        {
            return ProcessTriggerDataFacade.GetProcessTriggersEvent(guidProcess, surrogateKeyValue);
        }

        public ProcessTriggerRegister GetProcessTriggerRegister(int idCase, Guid guidTask)
        {
            return ProcessTriggerDataFacade.GetProcessTriggerRegister(idCase, guidTask);

        }

        public void UpdateProcessTriggersEvent(ProcessTriggerRegister processTriggerRegister)
        {
            ProcessTriggerDataFacade.UpdateProcessTriggerRegister(processTriggerRegister);
        }

        /// <summary>
        /// Reads a condition rule definition to obtain the list of referenced attributes
        /// </summary>
        /// <param name="xml">Condition rule definition in XML</param>
        internal List<String> GetAttributesFromXML(string xml)
        {
            var attributes = new List<String>();

            if (String.IsNullOrEmpty(xml)) return attributes;

            var doc = new XmlDocument();
            // Setting XmlResolver to null stops the parser from fetching external DTDs or entities
            // referenced by the rule XML.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            var xpathElement = doc.GetElementsByTagName("xPathElement");

            if (xpathElement == null)
                return attributes;

            foreach (var nodeElement in xpathElement)
            {
                // Every xPathElement must carry a value attribute; reading an element without one
                // throws.
                var value = ((XmlNode)nodeElement).Attributes["value"].Value;
                if (value != String.Empty)
                {
                    var nameParts = value.Split('.');
                    // Only the segment after the last dot is kept, e.g. "Order.Customer.Name"
                    // becomes "Name", so names are compared without their path.
                    attributes.Add(nameParts[nameParts.Length - 1]);
                }
            }
            return attributes;
        }
    }
}
