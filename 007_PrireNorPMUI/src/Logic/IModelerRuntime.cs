using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessLogic.General;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Property;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;
using PrireNor.PM.BusinessLogic.Preferences;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessLogic.Spelling;
using PrireNor.PM.BusinessLogic.Util;

namespace PrireNor.PM.UI.Logic
{ 
    /// <summary>
    /// Defines all required methods to run the modeler
    /// </summary>
    public interface IModelerRuntime
    {
        /// <summary>
        /// Gets the type of the application.
        /// </summary>
        /// <value>The type of the application.</value>
        ApplicationType ApplicationType { get; }

        /// <summary>
        /// Gets the diagram menu manager.
        /// </summary>
        /// <value>The diagram menu manager.</value>
        DiagramMenuManager DiagramMenuManager { get; }

        /// <summary>
        /// Gets the manager of all artifact types.
        /// </summary>
        /// <value>The custom artifact type manager.</value>
        ICustomArtifactTypeManager CustomArtifactTypes { get; }

        ///<summary>
        ///Gets the Documentation Logo Manager.
        ///</summary>
        ///<value>The Logo that will appears in the Header of the documentation.</value>
        DocumentationLogoManager DocumentationLogo { get; }

        /// <summary>
        /// Gets the element configuration manager.
        /// </summary>
        /// <value>The element configuration manager.</value>
        IElementConfigurationManager ElementConfiguration { get; }

        /// <summary>
        /// Gets the extended attributes manager.
        /// </summary>
        /// <value>The extended attributes manager.</value>
        ExtendedAttributesManager ExtendedAttributes { get; }

        /// <summary>
        /// Gets or sets if the modeler is activated.
        /// </summary>
        /// <value><c>true</c> if the modeler is activated.</value>
        bool IsModelerActivated { get; set; }

        /// <summary>
        /// Gets the log manager.
        /// </summary>
        /// <value>The log manager.</value>
        LogManager Log { get; }

        /// <summary>
        /// Gets the preferences manager.
        /// </summary>
        /// <value>The preferences manager.</value>
        PreferencesManager Preferences { get; }

        /// <summary>
        /// Gets the spelling manager.
        /// </summary>
        /// <value>The spelling manager.</value>
        SpellingManager Speller { get; }

        /// <summary>
        /// Gets the user manager.
        /// </summary>
        /// <value>The user manager.</value>
        IUserManager User { get; }

        /// <summary>
        /// Creates the diagram context.
        /// </summary>
        /// <returns></returns>
        DiagramContext CreateDiagramContext();

        /// <summary>
        /// Creates the documentation manager.
        /// </summary>
        /// <param name="projectManager">The project manager.</param>
        /// <param name="parentForm">The parent form.</param>
        /// <returns></returns>
        DocumentationManager CreateDocumentationManager(IProjectManager projectManager, Form parentForm);

        /// <summary>
        /// Creates the element properties control.
        /// </summary>
        /// <returns></returns>
        ElementProperties CreateElementPropertiesControl();

        /// <summary>
        /// Creates the flow chart with the specified diagram.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns></returns>
        DiagramFlowChart CreateFlowChart(Collaboration diagram);

        /// <summary>
        /// Creates the flow chart.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="embeddedSubProcess">The sub process.</param>
        /// <returns></returns>
        DiagramFlowChart CreateFlowChart(Collaboration diagram, SubProcess embeddedSubProcess);

        /// <summary>
        /// Creates the flow chart render.
        /// </summary>
        /// <param name="diagramFlowChart">The diagram flow chart.</param>
        /// <returns></returns>
        Render CreateFlowChartRender(DiagramFlowChart diagramFlowChart);

        /// <summary>
        /// Creates a flow chart runtime (crainiate)
        /// </summary>
        /// <returns></returns>
        Runtime CreateFlowChartRuntime();

        /// <summary>
        /// Creates the persistence manager.
        /// </summary>
        /// <returns></returns>
        IPersistenceManager<DiagramModel, ElementType> CreatePersistenceManager();

        /// <summary>
        /// Creates the shape factory.
        /// </summary>
        /// <returns></returns>
        IShapeFactory CreateShapeFactory();

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Gets the default size of a particular element type.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <returns></returns>
        SizeF GetElementDefaultSize(BaseShape shape);

        /// <summary>
        /// Gets the the flow chart image.
        /// </summary>
        /// <param name="flowChart">The flow chart.</param>
        /// <param name="usePrireNorLogo">if set to <c>true</c> [use Prirenor logo].</param>
        /// <returns></returns>
        System.Drawing.Image GetFlowChartImage(DiagramFlowChart flowChart, bool usePrireNorLogo);
    }
}
