using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Actions
{
    /// <summary>
    /// The presentation actions of a model, by diagram id.
    /// </summary>
    [Serializable]
    public class ActionsHolder : Dictionary<Guid, DiagramActions>
    {
        public ActionsHolder()
        {
        }

        protected ActionsHolder(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the actions of a diagram; a diagram without actions gets an empty list.
        /// </summary>
        public DiagramActions GetDiagramActions(Guid diagramId)
        {
            DiagramActions actions;
            if (!TryGetValue(diagramId, out actions))
            {
                actions = new DiagramActions();
                Add(diagramId, actions);
            }
            return actions;
        }
    }
}
