/*
 * Reads and writes action-event records in the catalog for one activity. ReadActionEventsCatalog
 * builds a JSON select text that filters by parent activity and event-type tag, and runs it only
 * when the activity exists. It turns the first match's content back into an EventTask. Save maps
 * an EventTask onto a new CatalogObject, stores the task's whole JSON as its content and writes it
 * inside one change set.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.MD.BusinessEntities.ActionEvents;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Vision.Trace;

namespace Prirenor.MD.Services.ActionEvents
{
    internal class ActionEventMetadataCatalog
    {
        private ICatalogQLClientServices _catalogClientServices;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionEventMetadataCatalog"/> class.
        /// </summary>
        /// <param name="catalogClient">The catalog client.</param>
        internal ActionEventMetadataCatalog(ICatalogQLClientServices catalogClient)
        {
            _catalogClientServices = catalogClient;
        }

        /// <summary>
        /// Reads the action events catalog.
        /// </summary>
        /// <param name="guidActivity">The unique identifier activity.</param>
        /// <param name="eventType">The event type.</param>
        internal EventTask ReadActionEventsCatalog(Guid guidActivity, EventType eventType)
        {
            List<CatalogObject> preconditions = new List<CatalogObject>();
            var actionEvents = new EventTask();
            // The activity id goes inside braces within a string array under parentId. The tag
            // filter is the literal text "eventType = " followed by the enum member name that
            // eventType.ToString() returns.
            string sentence = "{\"select\":[{" + "\"type\":\"" + Objects.ActionEvent.ToString() + "\","
                                           + "\"data\":\"*\","
                                           + "\"where\": {\"parentId\":[\"{" + guidActivity.ToString() + "}\"], \"tags\" : \"eventType = " + eventType.ToString() + "\" }"
                                           + "}] }";
            // If the activity is not found, no query runs, the list stays empty and the freshly
            // built, unpopulated EventTask is returned.
            if (_catalogClientServices.ExistsById(guidActivity, Objects.Activity))
            {
                preconditions = _catalogClientServices.Query(sentence);
            }
            if (preconditions.Count > 0)
            {
                // Only the first returned object is read. Any further matches for the same
                // activity and event type are ignored.
                actionEvents = JsonConvert.DeserializeObject<EventTask>(preconditions.FirstOrDefault().Content);
            }

            return actionEvents;
        }

        /// <summary>
        /// Save the specified event task.
        /// </summary>
        /// <param name="eventTask">The event task.</param>
        internal void Save(EventTask eventTask)
        {
            // The catalog object's identity, name, type and parent come from the task before the
            // change set opens. Its Content is filled afterwards from the same task, so Save and
            // CommitChangeSet write both together.
            CatalogObject objCatalog = SetCatalogObject(eventTask);
            _catalogClientServices.BeginChangeSet();
            objCatalog.Content = JsonConvert.SerializeObject(eventTask);
            _catalogClientServices.Save(objCatalog);
            _catalogClientServices.CommitChangeSet();
        }

        /// <summary>
        /// Sets the catalog object.
        /// </summary>
        /// <param name="eventTask">The event task.</param>
        /// <returns>New Catalog Object</returns>
        private CatalogObject SetCatalogObject(EventTask eventTask)
        {
            CatalogObject objCatalog = new CatalogObject
            {
                Id = eventTask.Id,
                Name = eventTask.DisplayName == null ? "" : eventTask.DisplayName,
                Type = Objects.ActionEvent,
                ParentId = eventTask.Task,
                ModifiedByUser = Environment.UserName
            };
            return objCatalog;
        }
    }
}
