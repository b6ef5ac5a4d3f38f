/*
 * Resolves which relational entity type stands for a catalog object of a given kind. Most kinds
 * map directly through a table keyed by the enum name, built once in the constructor. Connect and
 * Artifact are resolved by running a catalog query by id. The transition type is chosen when the
 * query returns elements, and the task type when it returns an empty JSON array.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.Entities;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using CategoryRelational = Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.Entities.CategoryRelational;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class RelationalTypes : IRelationalTypes
    {
        /// <summary>
        /// These two keys are not enum names. They are used only for the two query-resolved cases,
        /// Connect and Artifact.
        /// </summary>
        private const string TaskKey = "TaskElement";
        private const string TransitionKey = "TransitionElement";

        /// <summary>
        /// The table is filled once in the constructor and only read afterwards. Several kinds
        /// share a target type; for example, Activity, MetadataCatalogObject and TaskElement all
        /// map to TaskRelational.
        /// </summary>
        private Dictionary<string, Type> _relationalTypes;

        private readonly ICatalogQLClientServices _catalogQLClientServices;

        public RelationalTypes(ICatalogQLClientServices catalogQLClientServices)
        {
            _catalogQLClientServices = catalogQLClientServices;
            InitializeTypes();
        }

        /// <summary>
        /// A kind missing from the table throws KeyNotFoundException from the indexer at the end.
        /// For example, Objects.Phase resolves through the key "Phase" to PhaseRelational.
        /// </summary>
        public Type GetType(Objects typeObject, string id)
        {
            string type;

            if (typeObject == Objects.Connect)
            {
                // The id is escaped and substituted for the #ID# placeholder before the query
                // runs. A result of exactly "[]" means no sequence flow matched, which selects the
                // task type.
                var sequenceTaskList = _catalogQLClientServices.QueryJson(Queries.GetSequenceFlowById.Replace("#ID#", EscapeQueryValue(id)));
                type = (IsEmpty(sequenceTaskList) ? TaskKey : TransitionKey);
            }
            else if (typeObject == Objects.Artifact)
            {
                // This follows the same pattern with a second placeholder, #ELEMENT_TYPE#, fixed
                // to Association.
                var artifactTaskList =
                    _catalogQLClientServices.QueryJson(Queries.GetArtifacrById.Replace("#ID#", EscapeQueryValue(id))
                        .Replace("#ELEMENT_TYPE#", "Association"));
                type = IsEmpty(artifactTaskList) ? TaskKey : TransitionKey;
            }
            else
            {
                type = typeObject.ToString();
            }

            return _relationalTypes[type];
        }

        private void InitializeTypes()
        {
            _relationalTypes = new Dictionary<string, Type>
            {
                {Objects.Holiday.ToString(), typeof (HolidayRelationalAdapter)},
                {Objects.WorkCalendar.ToString(), typeof (WorkCalendarRelationalAdapter)},
                {Objects.Category.ToString(), typeof (CategoryRelational)},
                {Objects.Application.ToString(), typeof (ApplicationRelacional)},
                {Objects.ScopeDefinition.ToString(), typeof (ScopeDefinitionRelational)},
                {Objects.ScopeDefinitionItem.ToString(), typeof (ScopeDefinitionItemRelational)},
                {Objects.WfClass.ToString(), typeof (WfClassRelational)},
                {Objects.Workflow.ToString(), typeof (WorkflowRelational)},
                {Objects.EmbeddedSubProcessWorkflow.ToString(), typeof (WorkflowRelational)},
                {Objects.OrgStructNode.ToString(), typeof (FunctionalAreaPositionRelational)},
                {Objects.Phase.ToString(), typeof (PhaseRelational)},
                {Objects.Activity.ToString(), typeof (TaskRelational)},
                {Objects.MetadataCatalogObject.ToString(), typeof (TaskRelational)},
                {TaskKey , typeof(TaskRelational)},
                {TransitionKey , typeof(TransitionRelational)},
                {Objects.BAWFClassEntities.ToString(), typeof (BaWfClassEntityRelational)},
                {Objects.HumanActivityCustom.ToString(), typeof (RelationalObjectForDelete)},
                {Objects.EnhancedRepeatingActivity.ToString(), typeof (RelationalObjectForDelete)},
                {Objects.ActivityTransactionEvent.ToString(), typeof (RelationalObjectForDelete)},
                {Objects.HumanActivityEsCustom.ToString(), typeof (RelationalObjectForDelete)}
            };
        }

        /// <summary>
        /// Compares the raw JSON text exactly with "[]". Text such as "[ ]" counts as non-empty and
        /// so selects the transition type.
        /// </summary>
        private bool IsEmpty(string element)
        {
            return element.Equals("[]");
        }

        /// <summary>
        /// Doubles each single quote so the id stays inside a quoted literal; for example, a'b
        /// becomes a''b. A null id passes through as null.
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
