/*
 * Flattens a dictionary of process catalog objects into a SortedList keyed by consecutive
 * integers, so objects come out grouped by kind in a fixed sequence: process classes, processes,
 * process properties, lanes, milestones, flow elements, flow element properties, message flows,
 * artifacts, graphics info, then process-entity relations. Two parallel overloads do the same
 * work, one for MetaDataCatalogObject and one for CatalogObject. Each Process call first buckets
 * the values by Type through FillLists, then sorts two of the buckets, then appends the buckets in
 * order while a counter passed by ref hands out the keys. Objects whose Type matches no case are
 * left out of the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class SortCatalogObjects : ISortCatalogObjects
    {
        /// <summary>
        /// Keys start at 0 and rise by one per object across all buckets, so a key is the object's
        /// overall position; for example two process classes named B and A plus one process give 0
        /// = A, 1 = B, 2 = the process. An empty dictionary yields an empty list.
        /// </summary>
        public SortedList<int, MetaDataCatalogObject> Process(Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects)
        {
            var sortedCatalogObjects = new SortedList<int, MetaDataCatalogObject>();
            // FillListParameters starts with null lists, so each one is created here before
            // FillLists adds to it; leaving one out would make FillLists throw when it meets that
            // Type.
            var parameters = new FillListParameters()
            {
                ProcessClassList = new List<MetaDataCatalogObject>(),
                ProcessList = new List<MetaDataCatalogObject>(),
                ProcessPropertiesList = new List<MetaDataCatalogObject>(),
                LaneList = new List<MetaDataCatalogObject>(),
                MilestoneList = new List<MetaDataCatalogObject>(),
                FlowElementList = new List<MetaDataCatalogObject>(),
                FlowElementPropertiesList = new List<MetaDataCatalogObject>(),
                MessageFlowList = new List<MetaDataCatalogObject>(),
                ArtifactList = new List<MetaDataCatalogObject>(),
                ElementGraphicsInfoList = new List<MetaDataCatalogObject>(),
                ProcessEntityRelationList = new List<MetaDataCatalogObject>()
            };

            // Bucketing happens before sorting so each sort sees the complete set of its kind.
            FillLists(processesCatalogObjects, parameters);

            // Process classes are ordered by CatalogName; every bucket other than this one and
            // flow elements keeps the order in which the dictionary enumerated its values.
            parameters.ProcessClassList = parameters.ProcessClassList.OrderBy(x => x.CatalogName).ToList();
            // Flow elements are ordered by Id, and those sharing an Id by CatalogName; for example
            // ids 5, 3, 3 with names x, z, y come out as 3/y, 3/z, 5/x.
            parameters.FlowElementList = parameters.FlowElementList.OrderBy(x => x.Id).ThenBy(x => x.CatalogName).ToList();

            // Running key shared by every append below; passing it by ref lets each bucket
            // continue numbering where the previous one stopped.
            var index = 0;

            // The order of these calls fixes the order of kinds in the result; moving one shifts
            // the key of every object after it.
            AddListToSortedCatalogObjects(ref index, parameters.ProcessClassList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.ProcessList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.ProcessPropertiesList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.LaneList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.MilestoneList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.FlowElementList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.FlowElementPropertiesList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.MessageFlowList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.ArtifactList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.ElementGraphicsInfoList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.ProcessEntityRelationList, sortedCatalogObjects);

            return sortedCatalogObjects;
        }

        /// <summary>
        /// Same procedure as the MetaDataCatalogObject overload, for CatalogObject values, sorting
        /// on Name where the other sorts on CatalogName.
        /// </summary>
        public SortedList<int, CatalogObject> Process(Dictionary<Guid, CatalogObject> processesCatalogObjects)
        {
            var sortedCatalogObjects = new SortedList<int, CatalogObject>();
            // Unlike FillListParameters, this type creates its own empty lists in its constructor,
            // so none need be set here.
            var parameters = new FillListParametersCatalog();

            FillLists(processesCatalogObjects, parameters);

            // Ordering by Name here plays the part of the CatalogName ordering in the other
            // overload, so both overloads number process classes alphabetically.
            parameters.ProcessClassList = parameters.ProcessClassList.OrderBy(x => x.Name).ToList();
            parameters.FlowElementList = parameters.FlowElementList.OrderBy(x => x.Id).ThenBy(x => x.Name).ToList();

            var index = 0;

            AddListToSortedCatalogObjects(ref index, parameters.ProcessClassList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.ProcessList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.ProcessPropertiesList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.LaneList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.MilestoneList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.FlowElementList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.FlowElementPropertiesList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.MessageFlowList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.ArtifactList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.ElementGraphicsInfoList, sortedCatalogObjects);
            AddListToSortedCatalogObjects(ref index, parameters.ProcessEntityRelationList, sortedCatalogObjects);

            return sortedCatalogObjects;
        }

        /// <summary>
        /// Appends the list in its current order, giving each element the current index as its key
        /// and then advancing it; after the call index equals its old value plus list.Count, e.g. 2
        /// plus three elements leaves 5.
        /// </summary>
        private void AddListToSortedCatalogObjects(ref int index, List<MetaDataCatalogObject> list, SortedList<int, MetaDataCatalogObject> sortedCatalogObjects)
        {
            foreach (var element in list)
            {
                // SortedList.Add throws on a key that already exists, but keys cannot repeat
                // because index only grows within one Process call and every call starts a new
                // SortedList.
                sortedCatalogObjects.Add(index++, element);
            }
        }

        /// <summary>
        /// CatalogObject twin of the method above, with the same key rules.
        /// </summary>
        private void AddListToSortedCatalogObjects(ref int index, List<CatalogObject> list, SortedList<int, CatalogObject> sortedCatalogObjects)
        {
            foreach (var element in list)
            {
                sortedCatalogObjects.Add(index++, element);
            }
        }

        /// <summary>
        /// Routes each value to the list for its Type; the Guid keys are ignored, and a value whose
        /// Type has no case is dropped without error.
        /// </summary>
        private static void FillLists(Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, FillListParameters parameters)
        {
            foreach (var processCatalogObject in processesCatalogObjects)
            {
                switch (processCatalogObject.Value.Type)
                {
                    case Objects.ProcessClass:
                        parameters.ProcessClassList.Add(processCatalogObject.Value);
                        break;
                    case Objects.Process:
                        parameters.ProcessList.Add(processCatalogObject.Value);
                        break;

                    case Objects.ProcessProperties:
                        parameters.ProcessPropertiesList.Add(processCatalogObject.Value);
                        break;

                    case Objects.Lane:
                        parameters.LaneList.Add(processCatalogObject.Value);
                        break;

                    case Objects.Milestone:
                        parameters.MilestoneList.Add(processCatalogObject.Value);
                        break;

                    case Objects.FlowElement:
                        parameters.FlowElementList.Add(processCatalogObject.Value);
                        break;

                    case Objects.FlowElementProperties:
                        parameters.FlowElementPropertiesList.Add(processCatalogObject.Value);
                        break;

                    case Objects.MessageFlow:
                        parameters.MessageFlowList.Add(processCatalogObject.Value);
                        break;

                    case Objects.Artifact:
                        parameters.ArtifactList.Add(processCatalogObject.Value);
                        break;

                    case Objects.ElementGraphicsInfo:
                        parameters.ElementGraphicsInfoList.Add(processCatalogObject.Value);
                        break;

                    case Objects.ProcessEntityRelation:
                        parameters.ProcessEntityRelationList.Add(processCatalogObject.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Same routing as the other FillLists, iterating Values directly since the keys are not
        /// needed.
        /// </summary>
        private static void FillLists(Dictionary<Guid, CatalogObject> processesCatalogObjects, FillListParametersCatalog parameters)
        {
            foreach (var processCatalogObject in processesCatalogObjects.Values)
            {
                switch (processCatalogObject.Type)
                {
                    case Objects.ProcessClass:
                        parameters.ProcessClassList.Add(processCatalogObject);
                        break;
                    case Objects.Process:
                        parameters.ProcessList.Add(processCatalogObject);
                        break;

                    case Objects.ProcessProperties:
                        parameters.ProcessPropertiesList.Add(processCatalogObject);
                        break;

                    case Objects.Lane:
                        parameters.LaneList.Add(processCatalogObject);
                        break;

                    case Objects.Milestone:
                        parameters.MilestoneList.Add(processCatalogObject);
                        break;

                    case Objects.FlowElement:
                        parameters.FlowElementList.Add(processCatalogObject);
                        break;

                    case Objects.FlowElementProperties:
                        parameters.FlowElementPropertiesList.Add(processCatalogObject);
                        break;

                    case Objects.MessageFlow:
                        parameters.MessageFlowList.Add(processCatalogObject);
                        break;

                    case Objects.Artifact:
                        parameters.ArtifactList.Add(processCatalogObject);
                        break;

                    case Objects.ElementGraphicsInfo:
                        parameters.ElementGraphicsInfoList.Add(processCatalogObject);
                        break;

                    case Objects.ProcessEntityRelation:
                        parameters.ProcessEntityRelationList.Add(processCatalogObject);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Holds one list per catalog object kind for the MetaDataCatalogObject path; its properties
    /// start as null, so the caller must assign every list before FillLists runs.
    /// </summary>
    internal class FillListParameters
    {
        public List<MetaDataCatalogObject> ProcessClassList { get; set; }
        public List<MetaDataCatalogObject> ProcessList { get; set; }
        public List<MetaDataCatalogObject> ProcessPropertiesList { get; set; }
        public List<MetaDataCatalogObject> LaneList { get; set; }
        public List<MetaDataCatalogObject> MilestoneList { get; set; }
        public List<MetaDataCatalogObject> FlowElementList { get; set; }
        public List<MetaDataCatalogObject> FlowElementPropertiesList { get; set; }
        public List<MetaDataCatalogObject> MessageFlowList { get; set; }
        public List<MetaDataCatalogObject> ArtifactList { get; set; }
        public List<MetaDataCatalogObject> ElementGraphicsInfoList { get; set; }
        public List<MetaDataCatalogObject> ProcessEntityRelationList { get; set; }
    }

    /// <summary>
    /// CatalogObject counterpart of FillListParameters whose constructor allocates all eleven
    /// lists, so a new instance is ready for FillLists as it stands.
    /// </summary>
    internal class FillListParametersCatalog
    {
        public FillListParametersCatalog()
        {
            ProcessClassList = new List<CatalogObject>();
            ProcessList = new List<CatalogObject>();
            ProcessPropertiesList = new List<CatalogObject>();
            LaneList = new List<CatalogObject>();
            MilestoneList = new List<CatalogObject>();
            FlowElementList = new List<CatalogObject>();
            FlowElementPropertiesList = new List<CatalogObject>();
            MessageFlowList = new List<CatalogObject>();
            ArtifactList = new List<CatalogObject>();
            ElementGraphicsInfoList = new List<CatalogObject>();
            ProcessEntityRelationList = new List<CatalogObject>();
        }

        public List<CatalogObject> ProcessClassList { get; set; }
        public List<CatalogObject> ProcessList { get; set; }
        public List<CatalogObject> ProcessPropertiesList { get; set; }
        public List<CatalogObject> LaneList { get; set; }
        public List<CatalogObject> MilestoneList { get; set; }
        public List<CatalogObject> FlowElementList { get; set; }
        public List<CatalogObject> FlowElementPropertiesList { get; set; }
        public List<CatalogObject> MessageFlowList { get; set; }
        public List<CatalogObject> ArtifactList { get; set; }
        public List<CatalogObject> ElementGraphicsInfoList { get; set; }
        public List<CatalogObject> ProcessEntityRelationList { get; set; }
    }
}
