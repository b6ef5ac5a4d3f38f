/*
 * Serves as the modeler's shared service hub: each manager (logging, preferences, users, custom
 * artifact types, element configuration, spelling, menus, documentation logo) is created the first
 * time its property is read and then reused. Factory methods build diagrams, renderers,
 * persistence managers and shape factories, passing this runtime or its managers into them so they
 * share that state. GetFlowChartImage temporarily reconfigures a live flow chart to export it as a
 * bitmap, then puts it back. Dispose releases the created managers and clears the fields, so a
 * later property read builds a fresh manager.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessLogic.General;
using PrireNor.PM.BusinessLogic.Preferences;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessLogic.Spelling;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Persistence;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Property;
using PrireNor.PM.UI.Routing;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.Resources;
using Crainiate.ERM4;
using Image = System.Drawing.Image;
using Prirenor.Injection.Attributes;
using Line = Crainiate.ERM4.Line;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// Registered as the singleton implementation of IModelerRuntime, so every consumer resolved
    /// through the container gets one instance and therefore one set of managers.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton, Type = typeof(IModelerRuntime))]
    public class ModelerRuntime : IModelerRuntime, IDisposable
    {
        #region Attributes

        private ICustomArtifactTypeManager _customArtifactTypes;
        private ExtendedAttributesManager _extendedAttributes;
        private LogManager _log;
        private PreferencesManager _preferences;
        private UserManager _user;
        private DocumentationLogoManager _documetationLogo;
        private bool _isModelerActivated;
        private IElementConfigurationManager _elementConfiguration;
        private DiagramMenuManager _diagramMenuManager;
        private SpellingManager _speller;

        #endregion Attributes
        #region Properties

        /// <summary>
        /// Virtual so a subclass can report another application type; CreatePersistenceManager
        /// passes this value to the persistence factory to choose the manager it builds.
        /// </summary>
        public virtual ApplicationType ApplicationType
        {
            get
            {
                return ApplicationType.Modeler;
            }
        }

        /// <summary>
        /// Same lazy pattern as the other manager properties: the field stays null until the first
        /// read, which creates the manager and keeps it until Dispose.
        /// </summary>
        public ICustomArtifactTypeManager CustomArtifactTypes
        {
            get
            {
                if (_customArtifactTypes == null)
                {
                    _customArtifactTypes = new CustomArtifactTypeManager();
                }
                return _customArtifactTypes;
            }
        }

        public ExtendedAttributesManager ExtendedAttributes
        {
            get
            {
                if (_extendedAttributes == null)
                {
                    _extendedAttributes = new ExtendedAttributesManager();
                }
                return _extendedAttributes;
            }
        }

        public LogManager Log
        {
            get
            {
                if (_log == null)
                {
                    _log = new LogManager();
                }
                return _log;
            }
        }

        public PreferencesManager Preferences
        {
            get
            {
                if (_preferences == null)
                {
                    _preferences = new PreferencesManager();
                }
                return _preferences;
            }
        }

        public IUserManager User
        {
            get
            {
                if (_user == null)
                {
                    _user = new UserManager();
                }
                return _user;
            }
        }

        /// <summary>
        /// The default logo and the custom image directory are set only when the manager is first
        /// created.
        /// </summary>
        public DocumentationLogoManager DocumentationLogo
        {
            get
            {
                if (_documetationLogo == null)
                {
                    _documetationLogo = new DocumentationLogoManager();
                    _documetationLogo.DefaultLogo = PrireNor.PM.Resources.UI.Controls.Images.PoweredByPrireNorProcessModeler;
                    // The custom image directory is the user's local settings path with a
                    // Documentation subfolder appended.
                    _documetationLogo.CustomImageDirectory = PrireNor.PM.Persistence.Preferences.Providers.UserSettingsProvider.LocalSettingsPath + "\\Documentation";
                }
                // Activation state and logo type are copied in on every read, not just at
                // creation, so the manager follows later changes to IsModelerActivated and to the
                // user preference.
                _documetationLogo.ModelerProduct_Activated = this.IsModelerActivated;
                _documetationLogo.DocLogoType = (DocumentationLogoType)this.Preferences.UserPrefs.DocumentationLogoType;
                return _documetationLogo;
            }
        }

        /// <summary>
        /// Built with the Preferences manager, so reading this property first also creates
        /// Preferences if it does not exist yet.
        /// </summary>
        public IElementConfigurationManager ElementConfiguration
        {
            get
            {
                if (_elementConfiguration == null)
                {
                    _elementConfiguration = new ElementConfigurationManager(this.Preferences);
                }
                return _elementConfiguration;
            }
        }

        /// <summary>
        /// Plain stored flag with no side effects; DocumentationLogo reads it each time that
        /// property is accessed.
        /// </summary>
        public bool IsModelerActivated
        {
            get
            {
                return this._isModelerActivated;
            }
            set
            {
                this._isModelerActivated = value;
            }
        }

        public DiagramMenuManager DiagramMenuManager
        {
            get
            {
                if (_diagramMenuManager == null)
                {
                    _diagramMenuManager = new DiagramMenuManager();
                }
                return _diagramMenuManager;
            }
        }

        public SpellingManager Speller
        {
            get
            {
                if (_speller == null)
                {
                    // The spelling manager wraps a newly created Speller instance that it receives
                    // at construction.
                    _speller = new SpellingManager(new Speller());
                }

                return _speller;
            }
        }

        #endregion Properties

        #region Factory methods

        public DiagramContext CreateDiagramContext()
        {
            return new BusinessLogic.Runtime.DiagramContext();
        }

        public virtual DocumentationManager CreateDocumentationManager(IProjectManager projectManager, Form parentForm)
        {
            return new DocumentationManager(projectManager, parentForm, this);
        }

        public virtual ElementProperties CreateElementPropertiesControl()
        {
            return new ElementProperties();
        }

        /// <summary>
        /// The flow chart is given this runtime so it can reach the shared managers.
        /// </summary>
        public virtual DiagramFlowChart CreateFlowChart(Collaboration diagram)
        {
            DiagramFlowChart flowChart = new DiagramFlowChart(this, diagram);
            return flowChart;
        }

        /// <summary>
        /// Overload for showing an embedded subprocess of the collaboration rather than the
        /// top-level diagram.
        /// </summary>
        public virtual DiagramFlowChart CreateFlowChart(Collaboration diagram, SubProcess embeddedSubProcess)
        {
            DiagramFlowChart flowChart = new DiagramFlowChart(this, diagram, embeddedSubProcess);
            return flowChart;
        }

        public virtual Render CreateFlowChartRender(DiagramFlowChart diagramFlowChart)
        {
            return new DiagramRender<DiagramFlowChart>(diagramFlowChart);
        }

        public virtual Crainiate.ERM4.Runtime CreateFlowChartRuntime()
        {
            return new DiagramFlowChartRuntime();
        }

        /// <summary>
        /// A new persistence manager is built on each call, chosen by ApplicationType, but it is
        /// wired to the shared custom artifact type and user managers rather than getting its own.
        /// </summary>
        public virtual IPersistenceManager<DiagramModel, ElementType> CreatePersistenceManager()
        {
            IPersistenceFactory<DiagramModel, ElementType> factory = new DefaultPersistenceFactory();
            IPersistenceManager<DiagramModel, ElementType> persistenceManager =
                factory.CreatePersistenceManager(this.ApplicationType);

            persistenceManager.CustomArtifactTypeManager = this.CustomArtifactTypes;
            persistenceManager.UserManager = this.User;

            return persistenceManager;
        }

        /// <summary>
        /// The shape factory takes its default element sizes from the shared ElementConfiguration.
        /// </summary>
        public virtual IShapeFactory CreateShapeFactory()
        {
            return new ShapeFactory()
            {
                BpmnElementDefaultSizeManager = this.ElementConfiguration
            };
        }

        /// <summary>
        /// Returns null when flowChart is null or when the export fails; in the failure case the
        /// error has already been logged and shown to the user.
        /// </summary>
        public virtual Image GetFlowChartImage(DiagramFlowChart flowChart, bool usePrireNorLogo)
        {
            if (flowChart != null)
            {
                // The current render is kept so the finally block can put it back after the export
                // swaps in a plain Render.
                IRender tempRender = flowChart.Render;
                try
                {
                    System.IO.MemoryStream stream = new System.IO.MemoryStream();
                    // Suspend, then capture and clear the selection, so selection markers do not
                    // appear in the exported PNG; the finally block reverses all three steps.
                    flowChart.Suspend();
                    flowChart.CaptureSelection();
                    flowChart.ClearSelection();
                    flowChart.UsePrireNorLogo = usePrireNorLogo;

                    // A plain Render replaces the flow chart's own renderer only for the Save
                    // call.
                    flowChart.SetRender(new Render());
                    flowChart.Save(stream, SaveFormat.Png);

                    // The bitmap is decoded from the PNG bytes written into the memory stream.
                    return new Bitmap(stream);
                }
                catch (OutOfMemoryException exGDI)
                {
                    // Out-of-memory failures get a dedicated message; any other exception shows
                    // its own message text.
                    this.Log.LogException(exGDI);
                    MessageBoxPrireNor.Show(PrireNor.PM.Resources.UI.Messages.OutOfMemoryExceptionMessage,
                        PrireNor.PM.Resources.UI.Controls.CaptionStrings.PrireNorProcessModeler_Title, MessageBoxButtons.OK,
                                  MessageBoxIcon.Error);
                }
                catch (Exception ex)
                {
                    this.Log.LogException(ex);
                    MessageBoxPrireNor.Show(ex.Message, PrireNor.PM.Resources.UI.Controls.CaptionStrings.PrireNorProcessModeler_Title, MessageBoxButtons.OK,
                                  MessageBoxIcon.Error);
                }
                finally
                {
                    // Runs on success and on failure alike, restoring the selection and the
                    // original render and then resuming and refreshing the chart so it returns to
                    // its normal interactive state.
                    flowChart.RestoreSelection();
                    flowChart.SetRender(tempRender);
                    flowChart.Resume();
                    flowChart.Refresh();
                }
            }
            return null;
        }

        public SizeF GetElementDefaultSize(BaseShape shape)
        {
            SizeF size = shape.BpmnElement.DefaultGraphicalProperties.Size;

            // The size definitions are reloaded on every call before the lookup, so the returned
            // size reflects the current configuration for the shape's BPMN element.
            this.ElementConfiguration.LoadDefaultBpmnElementSizeDefinition();
            size = this.ElementConfiguration.GetDefaultElementSize(shape.BpmnElement);

            return size;
        }

        /// <summary>
        /// Static helper that gives each line its own directional router.
        /// </summary>
        public static IRouter CreateRouter(Line line)
        {
            return new DirectionalRouter(line);
        }
        #endregion Factory methods
        #region Memory management / IDisposable related

        /// <summary>
        /// Managers that were created are disposed and then nulled; because every getter tests for
        /// null, reading a property after Dispose creates a new instance.
        /// </summary>
        public virtual void Dispose()
        {
            if (_customArtifactTypes != null)
            {
                _customArtifactTypes.Dispose();
                _customArtifactTypes = null;
            }
            // Extended attributes and preferences are only dropped, not disposed.
            _extendedAttributes = null;
            if (_log != null)
            {
                _log.Dispose();
                _log = null;
            }
            _preferences = null;
            if (_user != null)
            {
                _user.Dispose();
                _user = null;
            }
            if (_documetationLogo != null)
            {
                _documetationLogo.Dispose();
                _documetationLogo = null;
            }
            if (_elementConfiguration != null)
            {
                _elementConfiguration.Dispose();
                _elementConfiguration = null;
            }
            if (_diagramMenuManager != null)
            {
                _diagramMenuManager.Dispose();
                _diagramMenuManager = null;
            }
            if (_speller != null)
            {
                _speller.Dispose();
                _speller = null;
            }
        }
        #endregion
    }
}
