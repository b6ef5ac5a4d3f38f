using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.UtilCommon;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    /// <summary>
    /// Load object data from relational data table
    /// </summary>
    internal class TransitionLoader : ISpecificRelationalDataLoader
    {
        #region variable declared

        /// <summary>
        /// Data mapper
        /// </summary>
        private readonly IDataRowRelationalObjectMapper _mapper;

        #endregion variable declared

        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the
        /// <see cref="TransitionLoader"/> class.
        /// </summary>
        /// <param name="mapper">Data mapper instance</param>
        public TransitionLoader(IDataRowRelationalObjectMapper mapper)
        {
            _mapper = mapper;
        }

        #endregion Constructors

        #region implementation

        /// <summary>
        /// Load object data from relational data table
        /// </summary>
        /// <param name="relationalData">Relational data table</param>
        /// <returns>A dictionary with the objects loaded from the relational data table</returns>
        public Dictionary<Guid, IRelationalObject> Load(DataTable relationalData)
        {
            // Keyed by guidTransition; each transition appears once however many diagram and
            // condition rows join to it.
            var transitionRelational = new Dictionary<Guid, IRelationalObject>();

            foreach (DataRow drTransition in relationalData.Rows)
            {
                FillDictionary(transitionRelational, drTransition);
            }

            return transitionRelational;
        }

        /// <summary>
        /// Fill dictionary transitions
        /// </summary>
        /// <param name="transitions">Dictionary to fill</param>
        /// <param name="drTransition">Data row transitions</param>
        private void FillDictionary(Dictionary<Guid, IRelationalObject> transitions, DataRow drTransition)
        {
            // A null guidTransition becomes the same key for every such row, so those rows merge
            // into one transition.
            Guid id = UtilCommons.NullToGuid(drTransition["guidTransition"]);
            TransitionRelational transition = null;

            // Only the first row sets the transition's own columns; later rows add only child
            // diagrams and conditions.
            if (transitions.ContainsKey(id))
            {
                transition = (TransitionRelational)transitions[id];
            }
            else
            {
                transition = FillTransitionRelationalProperties(drTransition);
                transitions.Add(id, transition);
            }

            // Both children are read from the same row, because one row can carry a diagram and a
            // condition together. Rows repeat when the two are joined, and the GUID checks remove
            // those repeats.
            FillTransitionDiagram(transition, drTransition);
            FillTransitionCondition(transition, drTransition);
        }

        /// <summary>
        /// Create a TransitionRelational object, with properties set from datarow
        /// </summary>
        /// <param name="drTransition">a DataRow with one transitionRelational</param>
        /// <returns>  a TransitionRelational object </returns>
        private TransitionRelational FillTransitionRelationalProperties(DataRow drTransition)
        {
            var transition = new TransitionRelational();
            _mapper.Map(drTransition, transition);

            return transition;
        }

        /// <summary>
        /// Fills the transition diagram.
        /// </summary>
        /// <param name="transition">The transition.</param>
        /// <param name="drTransition">The dr transition.</param>
        private void FillTransitionDiagram(TransitionRelational transition, DataRow drTransition)
        {
            // A null diagram GUID means the row has no diagram; Guid.Parse is reached only when
            // the value is present.
            if (!UtilCommons.IsNull(drTransition["guidTransitionDiagram"]))
            {
                var transitionDiagram = Guid.Parse(drTransition["guidTransitionDiagram"].ToString());
                // Deduplicated by GUID: with 2 diagrams and 3 conditions there are 6 rows, but
                // only 2 diagrams are kept.
                var transitionDiagramRelational = transition.TransitionDiagrams.FirstOrDefault(td => td.guidTransitionDiagram == transitionDiagram);
                if (transitionDiagramRelational == null)
                {
                    transitionDiagramRelational = new TransitionDiagramRelational();
                    _mapper.Map(drTransition, transitionDiagramRelational);
                    transition.TransitionDiagrams.Add(transitionDiagramRelational);
                }
            }
        }

        /// <summary>
        /// Fills the transition condition.
        /// </summary>
        /// <param name="transition">The transition.</param>
        /// <param name="drTransition">The dr transition.</param>
        private void FillTransitionCondition(TransitionRelational transition, DataRow drTransition)
        {
            // A null condition GUID means the row has no condition to add.
            if (!UtilCommons.IsNull(drTransition["guidTransitionCondition"]))
            {
                var guidTransitionCondition = Guid.Parse(drTransition["guidTransitionCondition"].ToString());
                // Deduplicated by GUID, the same as diagrams, so a cross-joined row adds each
                // condition only once.
                var transitionCondition = transition.TransitionConditions.FirstOrDefault(tc => tc.guidTransitionCondition == guidTransitionCondition);
                if (transitionCondition == null)
                {
                    transitionCondition = new TransitionConditionRelational();
                    _mapper.Map(drTransition, transitionCondition);
                    transition.TransitionConditions.Add(transitionCondition);
                }
            }
        }

        #endregion implementation
    }
}
