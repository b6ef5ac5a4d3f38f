using System.Collections.Generic;
using System.Drawing;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Simulation.RTD.Presenter
{
    /// <summary>
    /// Clase encargada de realizar los calculos para generar los rectangulos donde se visualizan los resultados de la simulacion.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class StatisticsRectanglesGenerator: IStatisticsRectanglesGenerator
    {
        /// <summary>
        /// Determina la localizacion del rectangulo donde estan contenidos todos los rectangulos para los
        /// resultados de las estadisticas.
        /// </summary>
        /// <param name="bpmnElementId">Identificador del elemento bpmn.</param>
        /// <param name="graphicalProperties">Propiedades graficas asociadas a la shape.</param>
        /// <param name="buttonsState">Objeto que contiene los estados de los botones que seleccionan cada item. los cuales son los que determinan el tamaño</param>
        /// <param name="distanceBetweenItemsValuesRectangles">Distancia fija entre los rectangulos de los items. </param>
        /// <param name="resultValues">Diccionario con los resuldaos de la simulacion.</param>
        /// <returns>Rectangulo que donde estaran localizados todos los items de las estadisticas.</returns>
        public RectangleF CreateContainerRectangle(System.Guid bpmnElementId, GraphicalProperties graphicalProperties, SimulationButtonsState buttonsState, float distanceBetweenItemsValuesRectangles, Dictionary<System.Guid, ElementResultsValues> resultValues)
        {
            // Width is fixed: 60, or 70 in container view. Height grows by one item spacing for
            // each result that is both selected and present for the element; with none, the height
            // is 0.
            float containerRectangleHeight = 0;
            float containerRectangleWidth = 60;
            if (buttonsState.AnalysisView == AnalysisViewType.Grapical)
            {
                containerRectangleWidth = 70;
            }

            // The items counted here must match those listed in CreateStatisticsItemsRectangle, or
            // the item boxes will not fit the container.
            if (buttonsState.ViewTokensCompleted.Selected && ContainsResultType(bpmnElementId, "NumberOfTokensCompleted", resultValues))
            {
                containerRectangleHeight += distanceBetweenItemsValuesRectangles;
            }

            if (buttonsState.ViewTotalTime.Selected && ContainsResultType(bpmnElementId, "TotalTime", resultValues))
            {
                containerRectangleHeight += distanceBetweenItemsValuesRectangles;
            }

            if (buttonsState.ViewAverageTime.Selected && ContainsResultType(bpmnElementId, "AverageTime", resultValues))
            {
                containerRectangleHeight += distanceBetweenItemsValuesRectangles;
            }

            if (buttonsState.ViewTotalTimeWaiting.Selected && ContainsResultType(bpmnElementId, "TotalTimeWaitingForResource", resultValues))
            {
                containerRectangleHeight += distanceBetweenItemsValuesRectangles;
            }

            if (buttonsState.ViewAvgTimeWaiting.Selected && ContainsResultType(bpmnElementId, "AverageTimeWaitingForResource", resultValues))
            {
                containerRectangleHeight += distanceBetweenItemsValuesRectangles;
            }

            PointF containerLocation = this.CalculateContainerLocation(graphicalProperties, containerRectangleHeight, containerRectangleWidth, buttonsState);
            return new RectangleF(containerLocation.X, containerLocation.Y, containerRectangleWidth, containerRectangleHeight);
        }

        /// <summary>
        /// Determina la localizacion y los datos que van a tner cada uno de los rectangulos de los resultados.
        /// </summary>
        /// <param name="bpmnElementId">Identificador del elemento bpmn.</param>
        /// <param name="containerRectangle">Rectangulo contenedor de cada item.</param>
        /// <param name="distanceBetweenItemsValuesRectangles">Distancia fija entre los rectangulos de los items. </param>
        /// <param name="containerRectangleMargin">Margen definido en el rectangulo contenedor de cada item.</param>
        /// <param name="itemValueRectangleHeight">Alto del item que se va a generar</param>
        /// <param name="buttonsState">Objeto que contiene los estados de los botones que seleccionan cada item. los cuales son los que determinan el tamaño</param>
        /// <param name="resultValues">Diccionario con los resuldaos de la simulacion.</param>
        /// <param name="scenarioTimeUnitText">Texto que contiene la unidad de tiempo del escenario</param>
        /// <returns>Estructura con la informacion de cada rectangulo que se va a renderizar para mostrar cada resultado.</returns>
        public Dictionary<string, StatisticValueRectangle> CreateStatisticsItemsRectangle(System.Guid bpmnElementId, RectangleF containerRectangle, float distanceBetweenItemsValuesRectangles, float containerRectangleMargin, float itemValueRectangleHeight, SimulationButtonsState buttonsState, Dictionary<System.Guid, ElementResultsValues> resultValues, string scenarioTimeUnitText)
        {
            // This order (tokens, average, total, average waiting, total waiting) sets the
            // top-to-bottom stacking; it differs from the order used to count the height, but the
            // count is the same.
            List<string> resultTypeListToRender = new List<string>();
            Dictionary<string, StatisticValueRectangle> resultToRenderDictionary = new Dictionary<string, StatisticValueRectangle>();

            if (buttonsState.ViewTokensCompleted.Selected && ContainsResultType(bpmnElementId, "NumberOfTokensCompleted", resultValues))
            {
                resultTypeListToRender.Add("NumberOfTokensCompleted");
            }

            if (buttonsState.ViewAverageTime.Selected && ContainsResultType(bpmnElementId, "AverageTime", resultValues))
            {
                resultTypeListToRender.Add("AverageTime");
            }
            
            if (buttonsState.ViewTotalTime.Selected && ContainsResultType(bpmnElementId, "TotalTime", resultValues))
            {
                resultTypeListToRender.Add("TotalTime");
            }

            if (buttonsState.ViewAvgTimeWaiting.Selected && ContainsResultType(bpmnElementId, "AverageTimeWaitingForResource", resultValues))
            {
                resultTypeListToRender.Add("AverageTimeWaitingForResource");
            }

            if (buttonsState.ViewTotalTimeWaiting.Selected && ContainsResultType(bpmnElementId, "TotalTimeWaitingForResource", resultValues))
            {
                resultTypeListToRender.Add("TotalTimeWaitingForResource");
            }

            // Positions start at 1, which CalculateStatisticsValuesLocation requires.
            int position = 1;
            foreach (string result in resultTypeListToRender)
            {
                PointF containerLocation = this.CalculateStatisticsValuesLocation(containerRectangle, position, distanceBetweenItemsValuesRectangles, containerRectangleMargin);
                // Item width is the container width minus a margin on each side. Example: width
                // 70, margin 5 gives 60.
                resultToRenderDictionary[result] = new StatisticValueRectangle(containerLocation.X, containerLocation.Y, containerRectangle.Width - (containerRectangleMargin * 2), itemValueRectangleHeight);
                resultToRenderDictionary[result].StatisticName = result;
                resultToRenderDictionary[result].StatisticDisplayName = this.GetStatisticsDisplayName(result);
                resultToRenderDictionary[result].NumericValue = this.GetValueResults(bpmnElementId, result, resultValues, scenarioTimeUnitText);
                resultToRenderDictionary[result].PercentageValue = this.GetPercentageResults(bpmnElementId, result, resultValues);
                position += 1;
            }
            return resultToRenderDictionary;
        }

        /// <summary>
        /// Determina la posición del rectangulo contenedor cuando la altura de este varia, lo que
        /// pasa cuando se seleccionan más o menos personalizaciones.
        /// </summary>
        /// <param name="graphicalProperties">Propiedades gráficas asociadas a la shape.</param>
        /// <param name="height">Alto del rectangulo contenedor.</param>
        /// <param name="width">Ancho del rectángulo contenedor.</param>
        /// <param name="buttonsState">Objeto que contiene los estados de los botones que seleccionan cada item. los cuales son los que determinan el tamaño.</param>
        /// <returns>Rectangulo con la nueva posición en el diagrama.</returns>
        public RectangleF UpdateContainerLocation(GraphicalProperties graphicalProperties, float height, float width, SimulationButtonsState buttonsState)
        {
            PointF containerLocation = this.CalculateContainerLocation(graphicalProperties, height, width, buttonsState);
            return new RectangleF(containerLocation.X, containerLocation.Y, width, height);
        }

        /// <summary>
        /// Actualiza la localizacion del rectangulo de un resultado.
        /// </summary>
        /// <param name="container">Rectangulo contenedor.</param>
        /// <param name="position">Posición del rectangulo en secuencia, empezando en 1.</param>
        /// <param name="height">Alto del rectangulo.</param>
        /// <param name="width">Ancho del rectangulo.</param>
        /// <param name="distanceBetweenItemsValuesRectangles">Distancia fija entre los rectangulos de los items. </param>
        /// <param name="containerRectangleMargin">Margen definido en el rectangulo contenedor de cada item.</param>
        /// <returns>Rectangulo que contiene el resultado del item con la localización actualizada.</returns>
        public RectangleF UpdateStatisticRectangleLocation(RectangleF container, int position, float height, float width, float distanceBetweenItemsValuesRectangles, float containerRectangleMargin)
        {
            PointF containerLocation = this.CalculateStatisticsValuesLocation(container, position, distanceBetweenItemsValuesRectangles, containerRectangleMargin);
            return new RectangleF(containerLocation.X, containerLocation.Y, width, height);
        }

        /// <summary>
        /// Determina si un elemento se tipo BPMN contiene un tipo de resultado de la simulacion.
        /// </summary>
        /// <param name="bpmnElementId">Identificador del elemento bpmn</param>
        /// <param name="resultType">Tipo de resultado que se quiere validar</param>
        /// <param name="resultValues">Diccionario con los resuldaos de la simulacion</param>
        /// <returns>True si el elemento tiene el resultado buscado.</returns>
        private bool ContainsResultType(System.Guid bpmnElementId, string resultType, Dictionary<System.Guid, ElementResultsValues> resultValues)
        {
            // An element with no results has no entry in the dictionary, so it shows no items.
            if (!resultValues.ContainsKey(bpmnElementId))
            {
                return false;
            }

            ElementResultsValues resultValuesToReturn = resultValues[bpmnElementId];
            if (resultValuesToReturn.Values.ContainsKey(resultType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calcula la localización del rectangulo contenedor basado en el tamaño ya preestablecido.
        /// </summary>
        /// <param name="graphicalProperties">Propiedades gráficas asociadas a la shape.</param>
        /// <param name="containerHeight">Alto del rectangulo contenedor.</param>
        /// <param name="containerWidth">Ancho del rectangulo contenedor.</param>
        /// <param name="buttonsState">Objeto que contiene los estados de los botones que seleccionan cada item. los cuales son los que determinan el tamaño.</param>
        /// <returns>Punto con la localizacion del rectangulo contenedor.</returns>
        private PointF CalculateContainerLocation(GraphicalProperties graphicalProperties, float containerHeight, float containerWidth, SimulationButtonsState buttonsState)
        {
            float containerX = 0;
            float containerY = 0;
            // The container overlaps the shape's corner by 24 units across and 14 down, so it
            // stays visually attached to the chosen corner. Unknown orientations fall to TopRight.
            switch (buttonsState.StatisticsOrientation.Orientation)
            {
                case ContentAlignment.BottomRight:
                    containerX = graphicalProperties.Right - 24;
                    containerY = (graphicalProperties.Y + graphicalProperties.Height) - 14;
                    break;
                case ContentAlignment.BottomLeft:
                    containerX = (graphicalProperties.X - containerWidth) + 24;
                    containerY = (graphicalProperties.Y + graphicalProperties.Height) - 14;
                    // Left placements are clamped at x = 0 so the container is not placed left of
                    // the diagram.
                    if (containerX < 0)
                    {
                        containerX = 0;
                    }

                    break;
                case ContentAlignment.TopRight:
                default:
                    containerX = graphicalProperties.Right - 24;
                    containerY = (graphicalProperties.Y - containerHeight) + 14;
                    // If the container would extend above the diagram's top, it moves to the
                    // shape's top edge and overlaps the shape.
                    if (containerY < 0)
                    {
                        containerY = graphicalProperties.Y;
                    }

                    break;
                case ContentAlignment.TopLeft:
                    containerX = (graphicalProperties.X - containerWidth) + 24;
                    containerY = (graphicalProperties.Y - containerHeight) + 14;
                    if (containerX < 0)
                    {
                        containerX = 0;
                    }

                    if (containerY < 0)
                    {
                        containerY = graphicalProperties.Y;
                    }

                    break;
            }

            return new PointF(containerX, containerY);
        }

        /// <summary>
        ///  Calcula la localización de un item que forma parte de las estadisticas
        /// </summary>
        /// <param name="container">Rectangulo contenedor.</param>
        /// <param name="position">Posición del item en secuencia a los demas dentro del container, comenzando en 1.</param>
        /// <param name="distanceBetweenItemsValuesRectangles">Distancia fija entre los rectangulos de los items. </param>
        /// <param name="containerRectangleMargin">Margen definido en el rectangulo contenedor de cada item.</param>
        /// <returns>Punto con la localizacion del item.</returns>
        private PointF CalculateStatisticsValuesLocation(RectangleF container, int position, float distanceBetweenItemsValuesRectangles, float containerRectangleMargin)
        {
            // Items are spaced by the given distance and inset by the margin minus 1. Example:
            // distance 20, margin 5 gives offsets 4, 24, 44. Position 1 gives the same value as
            // the formula; the branch below only makes the first case explicit.
            float relativeLocationOfItem = ((position - 1) * distanceBetweenItemsValuesRectangles) + containerRectangleMargin - 1;
            if (position == 1)
            {
                relativeLocationOfItem = containerRectangleMargin - 1;
            }

            return new PointF(container.X + containerRectangleMargin, container.Y + relativeLocationOfItem);
        }

        /// <summary>
        /// Determina el valor numerico del resultado.
        /// </summary>
        /// <param name="bpmnElementId">Identificador del elemento bpmn.</param>
        /// <param name="resultType">Tipo de resultado de la simulacion.</param>
        /// <param name="resultValues">Diccionario con los resuldaos de la simulacion.</param>
        /// <returns>Valor numerico del resultado.</returns>
        private double GetPercentageResults(System.Guid bpmnElementId, string resultType, Dictionary<System.Guid, ElementResultsValues> resultValues)
        {
            // Callers must first check that the element has results; an unknown id throws
            // KeyNotFoundException here.
            ElementResultsValues resultValuesToReturn = resultValues[bpmnElementId];
            double percentageValue = 0;
            if (resultValuesToReturn.PercentageValues.ContainsKey(resultType))
            {
                percentageValue = resultValuesToReturn.PercentageValues[resultType];
            }

            // Percentages are capped at 100 for display; a missing percentage gives 0.
            if (percentageValue > 100)
            {
                percentageValue = 100;
            }

            return percentageValue;
        }

        /// <summary>
        /// Determina el valor del resultado, con la unidad de tiempo si es requerida.
        /// </summary>
        /// <param name="bpmnElementId">Identificador del elemento bpmn.</param>
        /// <param name="resultType">Tipo de resultado de la simulacion.</param>
        /// <param name="resultValues">Diccionario con los resuldaos de la simulacion.</param>
        /// <param name="scenarioTimeUnitText">Texto que contiene la unidad de tiempo del escenario</param>
        /// <returns>Valor del resultado que se va a mostrar en el rectangulo.</returns>
        private string GetValueResults(System.Guid bpmnElementId, string resultType, Dictionary<System.Guid, ElementResultsValues> resultValues, string scenarioTimeUnitText)
        {
            ElementResultsValues resultValuesToReturn = resultValues[bpmnElementId];
            string resultValue = null;
            if (resultValuesToReturn.Values.ContainsKey(resultType))
            {
                resultValue = resultValuesToReturn.Values[resultType];
            }

            // Every result except the token count is a time, so the scenario's time unit is
            // appended. A missing value stays null and gets no unit.
            if (resultValue != null && !resultType.Equals("NumberOfTokensCompleted"))
            {
                resultValue = string.Format("{0} {1}", resultValue, scenarioTimeUnitText);
            }

            return resultValue;
        }

        /// <summary>
        /// Determina el nombre mostrado en cada item de resultado
        /// </summary>
        /// <param name="statisticName">Nombre de la estadistica</param>
        /// <returns>Texto con el nombre a mostrar</returns>
        private string GetStatisticsDisplayName(string statisticName)
        {
            if (statisticName.CompareTo("NumberOfTokensCompleted") == 0)
            {
                return ResultTexts.NumberOfTokensCompleted;
            }

            if (statisticName.CompareTo("AverageTime") == 0)
            {
                return ResultTexts.AverageTime;
            }

            if (statisticName.CompareTo("TotalTime") == 0)
            {
                return ResultTexts.TotalTime;
            }

            if (statisticName.CompareTo("AverageTimeWaitingForResource") == 0)
            {
                return ResultTexts.AverageTimeWaitingForResource;
            }

            if (statisticName.CompareTo("TotalTimeWaitingForResource") == 0)
            {
                return ResultTexts.TotalTimeWaitingForResource;
            }

            // An unknown statistic name is shown as its raw key.
            return statisticName;
        }
    }
}
