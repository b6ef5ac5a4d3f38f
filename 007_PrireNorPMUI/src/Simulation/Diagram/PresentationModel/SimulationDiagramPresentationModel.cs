/*
 * Holds the data the simulation diagram view binds to. The public model carries the diagram
 * context and the resource collection. The internal wrapper owns that public model plus a map from
 * element ID to per-element visual state, both created empty in its constructor.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Simulation.Diagram.PresentationModel
{
    public class SimulationDiagramPresentationModel : IPresentationModel
    {
        #region Properties

            
        public DiagramContext DiagramContext
        {
            get;set;
        }
        
        public ElementCollection<Resource> Resources
        {
            get;
            set;
        }
        #endregion
    }

    internal class SimulationDiagramPresentationModelInternal : IPresentationModelInternal<SimulationDiagramPresentationModel>
    {
        public SimulationDiagramPresentationModel PublicModel
        {
            get;
            set;
        }

        /// <summary>
        /// Holds state of elements being visualized by the simulation player
        /// Key = Element ID (aka GUI ID)
        /// </summary>
        public Dictionary<Guid, DiagramElementModel> ElementsState
        {
            // Settable only inside this class, so the dictionary created in the constructor is the
            // one callers read and fill.
            get; private set;
        }


        public SimulationDiagramPresentationModelInternal()
        {
            PublicModel = new SimulationDiagramPresentationModel();
            ElementsState = new Dictionary<Guid, DiagramElementModel>();
        }
    }
}
