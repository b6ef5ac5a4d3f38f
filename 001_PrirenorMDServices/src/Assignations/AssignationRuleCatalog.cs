/*
 * Stores, deletes and lists assignation rules (AssignationPrecondition objects) as catalog objects
 * whose content is their JSON. Save and Delete each wrap their single write in a
 * BeginChangeSet/CommitChangeSet pair. Delete first queries by id and acts only when something
 * matches. ReadAssignmentsCatalog queries the rules whose parent is an activity, but only after
 * confirming the activity exists. It then converts every returned object through
 * ConvertToAssignationRule, so callers get a list that is empty rather than null when nothing is
 * found.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.MD.BusinessEntities.Assignations;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Vision.Trace;

namespace Prirenor.MD.Services.Assignations
{
    internal class AssignationRuleCatalog
    {
        private ICatalogQLClientServices _catalogClientServices;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignationRuleCatalog"/> class.
        /// </summary>
        /// <param name="catalogClient">The catalog client.</param>
        internal AssignationRuleCatalog(ICatalogQLClientServices catalogClient)
        {
            _catalogClientServices = catalogClient;
        }

        /// <summary>
        /// Save the specified assignation precondition.
        /// </summary>
        /// <param name="assignationPrecondition">The assignation precondition.</param>
        internal void Save(AssignationPrecondition assignationPrecondition)
        {
            // The mapped object takes the precondition's Id, Task as parent, DisplayName or an
            // empty string, and the current environment user. Content is added after the change
            // set opens.
            CatalogObject objCatalog = SetCatalogObject(assignationPrecondition);
            _catalogClientServices.BeginChangeSet();
            objCatalog.Content = JsonConvert.SerializeObject(assignationPrecondition);
            _catalogClientServices.Save(objCatalog);
            _catalogClientServices.CommitChangeSet();
        }

        /// <summary>
        /// Deletes the specified unique identifier assignment.
        /// </summary>
        /// <param name="guidAssignment">The unique identifier assignment.</param>
        internal void Delete(Guid guidAssignment)
        {
            List<CatalogObject> preconditions;
            // The filter matches on Id, written inside braces within a string array, and is
            // restricted to the AssignationRule type.
            string sentence = "{\"select\":[{" + "\"type\":\"" + Objects.AssignationRule.ToString() + "\","
                                           + "\"data\":\"*\","
                                           + "\"where\": {\"Id\":[\"{" + guidAssignment.ToString() + "}\"]}"
                                           + "}] }";
            preconditions = _catalogClientServices.Query(sentence);
            // The change set is opened only when the query found the rule. Deleting an id that is
            // not stored therefore makes no catalog write and raises nothing here.
            if (preconditions.Count > 0)
            {
                 _catalogClientServices.BeginChangeSet();
                _catalogClientServices.Delete(guidAssignment);
                 _catalogClientServices.CommitChangeSet();
            } 
        }
        

        /// <summary>
        /// Sets the catalog object.
        /// </summary>
        /// <param name="assignationPrecondition">The assignation precondition.</param>
        /// <returns>New Catalog Object</returns>
        private CatalogObject SetCatalogObject(AssignationPrecondition assignationPrecondition)
        {
            CatalogObject objCatalog = new CatalogObject
            {
                Id = assignationPrecondition.Id,
                Name = assignationPrecondition.DisplayName == null ? "" : assignationPrecondition.DisplayName,
                Type = Objects.AssignationRule,
                ParentId = assignationPrecondition.Task,
                ModifiedByUser = Environment.UserName
            };
            return objCatalog;
        }

        /// <summary>
        /// Reads the assignments catalog.
        /// </summary>
        /// <param name="guidActivity">The unique identifier activity.</param>
        internal List<AssignationPrecondition> ReadAssignmentsCatalog(Guid guidActivity)
        {
            List<CatalogObject> preconditions = new List<CatalogObject>();
            List<AssignationPrecondition> precondition = new List<AssignationPrecondition>();
            string sentence = "{\"select\":[{" + "\"type\":\"" + Objects.AssignationRule.ToString() + "\","
                                           + "\"data\":\"*\","
                                           + "\"where\": {\"parentId\":[\"{" + guidActivity.ToString() + "}\"]}"
                                           + "}] }";
            // When the activity does not exist, the query is skipped and an empty list is
            // returned.
            if (_catalogClientServices.ExistsById(guidActivity, Objects.Activity))
            {
                preconditions = _catalogClientServices.Query(sentence);
            }
            if (preconditions.Count > 0)
            {
                // Every matching object is converted, in the order the query returned them.
                precondition = ConvertToAssignationRule(preconditions);
            }

            return precondition;
        }

        /// <summary>
        /// Converts to assignation rule.
        /// </summary>
        /// <param name="catalogObjects">The catalog objects.</param>
        /// <returns>List Assignation precondition</returns>
        private List<AssignationPrecondition> ConvertToAssignationRule(List<CatalogObject> catalogObjects)
        {
            // A null input list yields an empty list. Each object's Content is deserialized
            // separately, so one entry's content becomes one AssignationPrecondition.
            List<AssignationPrecondition> assignationRules = new List<AssignationPrecondition>();
            AssignationPrecondition precondition = new AssignationPrecondition();
            if (catalogObjects != null)
            {
                foreach (CatalogObject catalogObject in catalogObjects)
                {
                    precondition = JsonConvert.DeserializeObject<AssignationPrecondition>(catalogObject.Content);
                    assignationRules.Add(precondition);
                }
            }
            return assignationRules;
        }

    }
}
