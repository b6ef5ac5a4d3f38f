/*
 * Declares the layout helper for the per-element statistics boxes shown during simulation: a
 * container rectangle placed from an element's graphical properties, and inside it one rectangle
 * per statistic, returned in a dictionary keyed by string. Both creation methods take the buttons
 * state and the result values keyed by BPMN element Guid, and the item method also takes the
 * scenario time unit text. The two Update methods take only the container or graphical properties,
 * sizes, spacing and margin, so they recompute locations without needing the results.
 */
using System.Collections.Generic;
using System.Drawing;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Simulation.RTD.Presenter
{
    internal interface IStatisticsRectanglesGenerator
    {
    	System.Drawing.RectangleF CreateContainerRectangle(System.Guid bpmnElementId, PrireNor.PM.BusinessEntities.Common.GraphicalProperties graphicalProperties, PrireNor.PM.UI.Simulation.RTD.PresentationModel.SimulationButtonsState buttonsState, float distanceBetweenItemsValuesRectangles, System.Collections.Generic.Dictionary<System.Guid, PrireNor.PM.UI.Simulation.RTD.PresentationModel.ElementResultsValues> resultValues);
    	System.Collections.Generic.Dictionary<string, PrireNor.PM.UI.Simulation.RTD.PresentationModel.StatisticValueRectangle> CreateStatisticsItemsRectangle(System.Guid bpmnElementId, System.Drawing.RectangleF containerRectangle, float distanceBetweenItemsValuesRectangles, float containerRectangleMargin, float itemValueRectangleHeight, PrireNor.PM.UI.Simulation.RTD.PresentationModel.SimulationButtonsState buttonsState, System.Collections.Generic.Dictionary<System.Guid, PrireNor.PM.UI.Simulation.RTD.PresentationModel.ElementResultsValues> resultValues, string scenarioTimeUnitText);
    	System.Drawing.RectangleF UpdateContainerLocation(PrireNor.PM.BusinessEntities.Common.GraphicalProperties graphicalProperties, float height, float width, PrireNor.PM.UI.Simulation.RTD.PresentationModel.SimulationButtonsState buttonsState);
    	System.Drawing.RectangleF UpdateStatisticRectangleLocation(System.Drawing.RectangleF container, int position, float height, float width, float distanceBetweenItemsValuesRectangles, float containerRectangleMargin);
    }
}
