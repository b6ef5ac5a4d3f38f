/*
 * Decides which of three metadata stores handles each catalog object kind. The constructor fetches
 * the catalog, internal and relational stores from the injected factory. Initialize then records
 * one store reference per Objects value in a sorted list. GetDataStore later returns that
 * reference or throws for a kind that was never recorded. The table is filled once per instance
 * and only read afterwards, and because registrations copy the store fields, those fields must be
 * set before Initialize runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Prirenor.Catalog;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Persistence
{
    public class MetadataStoreServices : IMetadataStoreServices
    {
        #region Properties
        /// <summary>
        /// Backing field for the routing table; null until the property below is first read.
        /// </summary>
        SortedList<Objects, IMetadataStore> _storeContainer;
        /// <summary>
        /// Creates the table on first access, so the Register methods can run without a separate
        /// setup step.
        /// </summary>
        private SortedList<Objects, IMetadataStore> MetadataStoreContainer
        {
            get
            {
                if (null == _storeContainer)
                {
                    _storeContainer = new SortedList<Objects, IMetadataStore>();
                }
                return _storeContainer;
            }
        }

        /// <summary>
        /// Store instances shared by every kind routed to them; each registration stores the same
        /// reference.
        /// </summary>
        private IMetadataStore _catalogStore;
        private IMetadataStore _internalStore;
        private IMetadataStore _relationalStore;
        #endregion
        
        #region Constructor
        /// <summary>
        /// The three GetInstance calls must come before Initialize: the Register methods read these
        /// fields at call time, so running Initialize first would route every kind to null.
        /// </summary>
        public MetadataStoreServices(IMetadataStoreFactory metadataStoreFactory)
        {
            _catalogStore = metadataStoreFactory.GetInstance(MetadataStoreType.Catalog);
            _internalStore = metadataStoreFactory.GetInstance(MetadataStoreType.Internal);
            _relationalStore = metadataStoreFactory.GetInstance(MetadataStoreType.Relational);

            Initialize();
        }


        /// <summary>
        /// Initialize the store services
        /// </summary>
        private void Initialize()
        {
            #region Store type assignation
            //Registrations as relational
            RegisterInRelational(Objects.ConfigFile);
            // CrudField is routed to the internal store even though it sits among the relational
            // registrations.
            RegisterInInternal(Objects.CrudField);

            RegisterInRelational(Objects.DefinitionPath);
            RegisterInRelational(Objects.DefinitionValue);

            RegisterInRelational(Objects.DocGeneration);
            RegisterInRelational(Objects.DocTemplate);

            RegisterInRelational(Objects.ExcelLayout);

            RegisterInRelational(Objects.Translation);
            RegisterInRelational(Objects.ValidationRule);
            RegisterInRelational(Objects.Version);

            RegisterInRelational(Objects.Workflow);
            RegisterInRelational(Objects.Workflow_application);
            RegisterInRelational(Objects.Workflow_task);

            RegisterInRelational(Objects.Definition);
            // Security_role goes to the internal store, while Role further down goes to the
            // relational one; they are separate keys.
            RegisterInInternal(Objects.Security_role);

            // Registrations as catalog
            RegisterInCatalog(Objects.AbstractRuntimeNode);
            RegisterInCatalog(Objects.ActivityElement);
            // DecisionTable is routed to the relational store even though it sits among the
            // catalog registrations.
            RegisterInRelational(Objects.DecisionTable);
            RegisterInCatalog(Objects.ActivityEnum);
            RegisterInCatalog(Objects.ArtifactElement);

            RegisterInCatalog(Objects.Attribute);
            RegisterInCatalog(Objects.AttributeEnum);

            RegisterInCatalog(Objects.Control);
            RegisterInCatalog(Objects.Criteria);

            RegisterInCatalog(Objects.Display);
            RegisterInCatalog(Objects.Domain);

            RegisterInCatalog(Objects.Email);
            RegisterInCatalog(Objects.Entity);
            RegisterInCatalog(Objects.Execute);

            RegisterInCatalog(Objects.Exit);
            RegisterInCatalog(Objects.FormLink);
            // GlobalProperties goes to the internal store, and so do Network through
            // PropertySetProcess and Process_template below.
            RegisterInInternal(Objects.GlobalProperties);

            RegisterInCatalog(Objects.IdleWorkitems);

            RegisterInCatalog(Objects.Image);

            RegisterInInternal(Objects.Network);
            RegisterInInternal(Objects.ExtraPropertiesDefinition);
            RegisterInInternal(Objects.PropertySetProcess);
            RegisterInCatalog(Objects.Menu);
            RegisterInCatalog(Objects.Object);
            RegisterInCatalog(Objects.ObjectParameter);
            RegisterInCatalog(Objects.Process);
            RegisterInInternal(Objects.Process_template);


            RegisterInCatalog(Objects.ProcessCard);
            RegisterInCatalog(Objects.ProcessCardParameter);
            RegisterInCatalog(Objects.PropertySet);
            RegisterInCatalog(Objects.PropertySetEntity);

            RegisterInCatalog(Objects.PropertySetWorkitems);
            RegisterInCatalog(Objects.Start);

            RegisterInCatalog(Objects.Task);
            RegisterInCatalog(Objects.Gateway);

            // Role and TaskType are relational, unlike the neighbouring process elements that are
            // routed to the catalog.
            RegisterInRelational(Objects.Role);
            RegisterInRelational(Objects.TaskType);
            RegisterInCatalog(Objects.Transition);

            RegisterInCatalog(Objects.Notification);
            RegisterInCatalog(Objects.ActionActivityRule);

            RegisterInCatalog(Objects.Exception);

            RegisterInCatalog(Objects.ExtendedOperation);
            RegisterInCatalog(Objects.GlobalConnector);
            RegisterInCatalog(Objects.GlobalConnectorParameter);
            RegisterInCatalog(Objects.GlobalConnectorParameterDomain);

            RegisterInCatalog(Objects.Subprocess);
            RegisterInCatalog(Objects.CatchEvent);
            RegisterInCatalog(Objects.ThrowEvent);
            RegisterInCatalog(Objects.Boundary);

            RegisterInCatalog(Objects.BpmRule);
            RegisterInCatalog(Objects.ActionGroup);
            RegisterInInternal(Objects.Page);
            RegisterInRelational(Objects.ValidationRuleText);
            RegisterInCatalog(Objects.ActionDefinition);

            RegisterInCatalog(Objects.Form);
            RegisterInCatalog(Objects.Layout);
            RegisterInCatalog(Objects.Horizontal);
            RegisterInCatalog(Objects.Layout);
            RegisterInCatalog(Objects.FormPage);
            RegisterInCatalog(Objects.FormControl);

            RegisterInCatalog(Objects.Parameter);
            RegisterInCatalog(Objects.Constant);
            RegisterInCatalog(Objects.Variable);

            RegisterInCatalog(Objects.Custom);
            RegisterInCatalog(Objects.Function);
            RegisterInCatalog(Objects.FunctionCall);
            RegisterInCatalog(Objects.FunctionParameter);
            RegisterInCatalog(Objects.Decision);
            RegisterInCatalog(Objects.Measurement);
            RegisterInCatalog(Objects.MeasurementDefinition);

            RegisterInCatalog(Objects.Scenario);
            RegisterInCatalog(Objects.Section);

            RegisterInCatalog(Objects.BusinessRuleDefinition);
            RegisterInCatalog(Objects.BusinessRuleActionDefinition);
            RegisterInCatalog(Objects.BusinessRuleConditionDefinition);
            RegisterInCatalog(Objects.FormConnectorDefinition);
            RegisterInCatalog(Objects.Context);
            RegisterInCatalog(Objects.Channel);
            RegisterInCatalog(Objects.DisplayCriteria);

            RegisterInCatalog(Objects.Navigation);
            RegisterInCatalog(Objects.Tooltip);
            // The user fields' widgets (RenderServices saves and loads them by parent).
            RegisterInCatalog(Objects.UserfieldDescriptor);
            RegisterInCatalog(Objects.UserfieldRenderDefinition);
            RegisterInCatalog(Objects.UserfieldFile);
            RegisterInCatalog(Objects.UserfieldImageFile);

            // The kinds whose sources the internal store's map provider holds
            // (InternalMetadataSourceKeyTypeMapping): built-in definitions, no database.
            RegisterInInternal(Objects.WebPage);
            RegisterInInternal(Objects.ApplicationContainer);
            RegisterInInternal(Objects.EntityContainer);
            RegisterInInternal(Objects.InternalFunction);
            RegisterInInternal(Objects.RenderDefinition);
            RegisterInInternal(Objects.PropertiesDefinition);
            RegisterInInternal(Objects.LayoutDefinition);
            RegisterInInternal(Objects.XpathNodeDefinition);
            #endregion
        }
        #endregion

        #region IMetadataStore
        /// <summary>
        /// Looks up the store chosen in Initialize; an unregistered Objects value raises
        /// ArgumentException naming that value instead of the indexer's KeyNotFoundException. For
        /// example, Objects.Workflow yields the relational store and Objects.WebPage the internal
        /// store.
        /// </summary>
        public IMetadataStore GetDataStore(Objects type)
        {
            if (!MetadataStoreContainer.ContainsKey(type))
            {
                throw new ArgumentException(String.Format("Unregistered type: {0}", type));
            }
            return MetadataStoreContainer[type];
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Uses indexer assignment rather than Add, so registering a kind again replaces its
        /// earlier store instead of throwing; the last call for a kind wins.
        /// </summary>
        private void RegisterInCatalog(Objects type)
        {
            MetadataStoreContainer[type] = _catalogStore;
        }

        private void RegisterInInternal(Objects type)
        {
            MetadataStoreContainer[type] = _internalStore;
        }

        private void RegisterInRelational(Objects type)
        {
            MetadataStoreContainer[type] = _relationalStore;
        }
        #endregion
    }
}
