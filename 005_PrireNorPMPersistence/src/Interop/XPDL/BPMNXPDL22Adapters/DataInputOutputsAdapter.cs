/*
 * Converts BPMN data inputs and outputs to XPDL DataInputOutput records and back. The persist
 * methods append one record per element to lists the caller supplies. Each record gets the id as a
 * string, the name, the collection flag, the documentation, the data state's name and a single
 * node graphics entry built by ElementGraphicsInfoAdapter. The load methods build one DataInput or
 * DataOutput from one record, mapping the string id back through ElementIdAdapter and filling the
 * element's graphical properties; inputs and outputs follow identical steps.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    internal class DataInputOutputsAdapter
    {
        private readonly ElementGraphicsInfoAdapter _elementGraphicsInfoAdapter;
        /// <summary>
        /// Used only when loading, to turn the XPDL string ids back into element ids.
        /// </summary>
        private readonly ElementIdAdapter _elementIdAdapter;

        public DataInputOutputsAdapter(ElementGraphicsInfoAdapter elementGraphicsInfoAdapter, ElementIdAdapter elementIdAdapter)
        {
            _elementGraphicsInfoAdapter = elementGraphicsInfoAdapter;
            _elementIdAdapter = elementIdAdapter;
        }

        /// <summary>
        /// Appends to xpdlDataInputs without clearing it, so entries already in the list stay and
        /// new ones follow the enumeration order of dataInputs. An empty collection adds nothing.
        /// </summary>
        public void PersistDataInputs(ElementCollection<DataInput> dataInputs, List<DataInputOutput> xpdlDataInputs)
        {
            foreach (var dataInput in dataInputs)
            {
                var xpdlDataInput = new DataInputOutput
                {
                    Id = dataInput.Id.ToString(),
                    Name = dataInput.DisplayName,
                    IsCollection = dataInput.IsCollection,
                    Documentation = new PrireNor.PM.BusinessEntities.XPDL.Documentation { Value = dataInput.Documentation },
                };

                // Without a DataState, State stays unset on the XPDL record.
                if (dataInput.DataState != null)
                {
                    xpdlDataInput.State = dataInput.DataState.DisplayName;
                }

                // Each record gets its own NodeGraphicsInfos holding exactly one entry, taken from
                // the data input's graphics.
                xpdlDataInput.NodeGraphicsInfos = new NodeGraphicsInfos();
                xpdlDataInput.NodeGraphicsInfos.NodeGraphicsInfo.Add(_elementGraphicsInfoAdapter.Persist(dataInput));

                xpdlDataInputs.Add(xpdlDataInput);
            }
        }

        /// <summary>
        /// Same steps as PersistDataInputs, applied to outputs and appended to xpdlDataOutputs.
        /// </summary>
        public void PersistDataOutputs(ElementCollection<DataOutput> dataOutputs, List<DataInputOutput> xpdlDataOutputs)
        {
            foreach (var dataOutput in dataOutputs)
            {
                var xpdlDataOutput = new DataInputOutput
                {
                    Id = dataOutput.Id.ToString(),
                    Name = dataOutput.DisplayName,
                    IsCollection = dataOutput.IsCollection,
                    Documentation = new PrireNor.PM.BusinessEntities.XPDL.Documentation { Value = dataOutput.Documentation },
                };

                if (dataOutput.DataState != null)
                {
                    xpdlDataOutput.State = dataOutput.DataState.DisplayName;
                }

                xpdlDataOutput.NodeGraphicsInfos = new NodeGraphicsInfos();
                xpdlDataOutput.NodeGraphicsInfos.NodeGraphicsInfo.Add(_elementGraphicsInfoAdapter.Persist(dataOutput));

                xpdlDataOutputs.Add(xpdlDataOutput);
            }
        }

        /// <summary>
        /// ioSpecification must not be null. A null DataInputs or DataOutputs collection is
        /// skipped, and the matching list is left untouched.
        /// </summary>
        public void Persist(InputOutputSpecification ioSpecification, List<DataInputOutput> xpdlDataInputs, List<DataInputOutput> xpdlDataOutputs)
        {
            if (ioSpecification.DataInputs != null)
            {
                PersistDataInputs(ioSpecification.DataInputs, xpdlDataInputs);
            }
            if (ioSpecification.DataOutputs != null)
            {
                PersistDataOutputs(ioSpecification.DataOutputs, xpdlDataOutputs);
            }
        }

        /// <summary>
        /// A DataState is always created, even when the record's State is null. An input saved
        /// without a state therefore loads back with a DataState whose DisplayName is null.
        /// </summary>
        public DataInput LoadDataInput(DataInputOutput xpdlDataInput)
        {
            var dataInput = new DataInput
            {
                Id = _elementIdAdapter.GetId(xpdlDataInput.Id),
                DisplayName = xpdlDataInput.Name,
                IsCollection = xpdlDataInput.IsCollection,
                DataState = new DataState { DisplayName = xpdlDataInput.State }
            };

            // When the record has no Documentation element, the input's Documentation keeps its
            // default value.
            if (xpdlDataInput.Documentation != null)
            {
                dataInput.Documentation = xpdlDataInput.Documentation.Value;
            }

            // Graphics are loaded into the new input's own GraphicalProperties object, using the
            // record's NodeGraphicsInfos and the input's DefaultGraphicalProperties.
            _elementGraphicsInfoAdapter.Load(
                dataInput.GraphicalProperties,
                xpdlDataInput.NodeGraphicsInfos,
                dataInput.DefaultGraphicalProperties,
                false);

            return dataInput;
        }

        /// <summary>
        /// Mirrors LoadDataInput for outputs, including always creating a DataState.
        /// </summary>
        public DataOutput LoadDataOutput(DataInputOutput xpdlDataOutput)
        {
            var dataOutput = new DataOutput
            {
                Id = _elementIdAdapter.GetId(xpdlDataOutput.Id),
                DisplayName = xpdlDataOutput.Name,
                IsCollection = xpdlDataOutput.IsCollection,
                DataState = new DataState { DisplayName = xpdlDataOutput.State }
            };

            if (xpdlDataOutput.Documentation != null)
            {
                dataOutput.Documentation = xpdlDataOutput.Documentation.Value;
            }

            _elementGraphicsInfoAdapter.Load(
                dataOutput.GraphicalProperties,
                xpdlDataOutput.NodeGraphicsInfos,
                dataOutput.DefaultGraphicalProperties,
                false);

            return dataOutput;
        }
    }
}
