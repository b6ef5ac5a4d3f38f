using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using PrireNor.Commons;
using PrireNor.PM.UI.Controls.Simulation;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.PM.UI.Pie
{
    /// <summary>
    /// Control the behaviour of the pie menu showed for the simulation designer
    /// </summary>
    class SimulationDesignPieMenuIconController : IPieMenuIconController, IDisposable
    {
        #region Fields

        private PieMenuIcon _controlIcon;

        private PieMenuIcon _timeIcon;

        private PieMenuIcon _resourcesIcon;

        private PieMenuIcon _costsIcon;

        private PieMenuIcon _allPropertiesIcon;

        private SimulationLevel _simulationLevel;

        private DiagramContext _diagramContext;

        #endregion

        #region .ctor

        /// <summary>
        /// Inits the instance of SimulationDesignPieMenuIconController
        /// </summary>
        public SimulationDesignPieMenuIconController()
        {
            // Process is the level in force until the SimulationLevel setter changes it.
            _simulationLevel = SimulationLevel.Process;
            // The icons are built once and the same instances are handed out on every GetIcons
            // call, so list membership checks compare by reference.
            InitIcons();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the level of the simulation
        /// </summary>
        public SimulationLevel SimulationLevel
        {
            get { return _simulationLevel; }
            set { _simulationLevel = value; }
        }

        /// <summary>
        /// Gets or sets the diagram context used to know the definition id of the process
        /// </summary>
        public DiagramContext DiagramContext
        {
            get { return _diagramContext; }
            set { _diagramContext = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Init the icons that can appear in the pie menu of this element.
        /// </summary>
        void InitIcons()
        {
            // Control icon
            _controlIcon = new PieMenuIcon(Resources.UI.Images.ControlParameters32);
            // The Tag holds the parameter group that the icon stands for.
            _controlIcon.Tag = UIElementParameterType.Control;

            // Time icon
            _timeIcon = new PieMenuIcon(Resources.UI.Images.TimeParameters32);
            _timeIcon.Tag = UIElementParameterType.Time;

            // Resource icon
            _resourcesIcon = new PieMenuIcon(Resources.UI.Images.ResourceParameters32);
            _resourcesIcon.Tag = UIElementParameterType.Resource;

            // Cost icon
            _costsIcon = new PieMenuIcon(Resources.UI.Images.CostParameters32);
            _costsIcon.Tag = UIElementParameterType.Cost;

            // All icon
            _allPropertiesIcon = new PieMenuIcon(Resources.UI.Images.AllParameters32);
            _allPropertiesIcon.Tag = UIElementParameterType.All;
        }

        #endregion

        #region IPieMenuIconController members

        /// <summary>
        /// Returns color assigned to the Shape property in the diagram.
        /// </summary>
        /// <param name="shape">The element shape</param>
        /// <returns>the color</returns>
        public Color GetBorderColor(Shape shape)
        {
            // A null shape gives blue; otherwise the menu border takes the shape's own border
            // color.
            return ((Element) shape == null ? Color.Blue : shape.BorderColor);
        }

        /// <summary>
        /// Obtains the icons to be shown in the pie menu for this element
        /// </summary>
        /// <param name="shape">The shape which was clicked</param>
        /// <returns>The list of icons to be shown</returns>
        public List<PieMenuIcon> GetIcons(Shape shape)
        {
            List<PieMenuIcon> icons = new List<PieMenuIcon>();
            // Shapes that are not BaseShape get an empty list, so no menu icons.
            BaseShape baseShape = shape as BaseShape;
            if (baseShape != null)
            {
                GetIcons(baseShape, icons);
            }

            return icons;
        }

        /// <summary>
        /// Gets the icons.
        /// </summary>
        /// <param name="baseShape">The base shape.</param>
        /// <param name="icons">The icons.</param>
        void GetIcons(BaseShape baseShape, List<PieMenuIcon> icons)
        {
            // DiagramContext must be set before any menu is requested; without a diagram no icons
            // are offered.
            if (DiagramContext.Diagram == null)
            {
                return;
            }

            // Control icon
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationUtilFacade>.Service.IsValidGroupForElement(baseShape.BpmnElement, DiagramContext, SimulationLevel, ElementParameterType.ControlParameters))
            {
                icons.Add(_controlIcon);
            }

            // Control icon for elements enabled for probability
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationUtilFacade>.Service.IsElementEnabledForProbability(baseShape.BpmnElement) && !icons.Contains(_controlIcon))
            {
                // Elements enabled for probability get the control icon even when the group check
                // fails; the Contains check keeps it from being added twice.
                icons.Add(_controlIcon);
            }

            // Time icon
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationUtilFacade>.Service.IsValidGroupForElement(baseShape.BpmnElement, DiagramContext, SimulationLevel, ElementParameterType.TimeParameters))
            {
                icons.Add(_timeIcon);
            }

            // Resource icon
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationUtilFacade>.Service.IsValidGroupForElement(baseShape.BpmnElement, DiagramContext, SimulationLevel, ElementParameterType.ResourceParameters))
            {
                icons.Add(_resourcesIcon);
            }

            // Cost icon
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationUtilFacade>.Service.IsValidGroupForElement(baseShape.BpmnElement, DiagramContext, SimulationLevel, ElementParameterType.CostParameters))
            {
                icons.Add(_costsIcon);
            }

            // All icon
            if (icons.Count > 1)
            {
                // The all-parameters entry appears only when at least two groups are offered; with
                // one group it would open the same thing.
                icons.Add(_allPropertiesIcon);
            }
        }

        #endregion
		
		#region IDisposable Members

        /// <summary>
        /// Frees the resources used by an instance of this class
        /// </summary>
        public void Dispose()
        {
            // Control icon
            _controlIcon.Dispose();
            // Each icon is disposed and then nulled, so this instance must not build a menu
            // afterwards.
            _controlIcon = null;

            // Time icon
            _timeIcon.Dispose();
            _timeIcon = null;

            // Resources icon
            _resourcesIcon.Dispose();
            _resourcesIcon = null;

            // Costs icon
            _costsIcon.Dispose();
            _costsIcon = null;

            //All icon
            _allPropertiesIcon.Dispose();
            _allPropertiesIcon = null;
        }

        #endregion
	}
}
