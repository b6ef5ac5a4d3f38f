/*
 * Picks a content validator by catalog object type and forwards validation to it. The constructor
 * fills a type-to-validator table. Nearly every type gets one shared JSON parse check, and
 * Attribute and Participant get the accept-all validator. Any type left out of the table falls
 * back to an XSD check against schemas loaded from the injected repository. IsValid gets the
 * validator from GetValidator and passes the content, type and out message straight through. The
 * table is created lazily by the Validators property, which the constructor's first Register call
 * triggers. Register can also be called later to replace an entry.
 */
namespace Prirenor.MD.DescriptorServices
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Prirenor.Catalog;
    using Prirenor.Catalog.Interfaces.ValidatorServices;
    using Prirenor.Catalog.BackwardCompatibility.Interfaces;
    using Prirenor.Injection.Attributes;
    using Prirenor.MD.DescriptorServices.XSD;
    using Prirenor.MD.DescriptorServices.Json;
    using CatalogObjects = Prirenor.Catalog.Objects;

    /// <summary>
    /// Marked for the assembly-wide default-implementation registration that
    /// DescriptorServicesModule.Configure performs, with a lifetime-scoped setting. Each instance
    /// the container creates builds its own validator table in the constructor.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class DescriptorValidatorManager : IValidatorServices
    {
        /// <summary>
        /// Keyed by catalog type and kept in the enum's sort order, so lookups are binary searches.
        /// Values are never null: Register rejects null, and the fallback is the non-null XSD
        /// validator. Access goes through Validators, which creates the list.
        /// </summary>
        private SortedList<CatalogObjects, IValidator> _validators;
        /// <summary>
        /// Fallback for types with no registration. GetValidator stores it under the requested type
        /// the first time that type is missed.
        /// </summary>
        private IValidator _xsdValidator;
        /// <summary>
        /// Injected repository, held as given. The XSD validator receives the same reference.
        /// </summary>
        private IRepository _repository;

        /// <summary>
        /// Builds the whole table up front, so after construction only types absent from the calls
        /// below reach the XSD fallback. The calls run in order, and a later Register for the same
        /// type replaces the earlier one.
        /// </summary>
        public DescriptorValidatorManager(IRepository repository)
        {
           _repository = repository;

           // Created before any registration so the fallback exists before the first lookup. It
           // loads the schema set for a type from the repository each time it validates.
           _xsdValidator = new XSDValidator(repository);

           // A single accept-all instance with no state, shared by the two types below that skip
           // checking.
           DefaultValidator defaultValidator = new DefaultValidator();

           // A single JSON instance shared by every other registration here. It keeps no state
           // between calls, so one instance can serve all of these types.
           JsonValidator jsonValidator = new JsonValidator();
            //Bizagimodel classes

            Register(CatalogObjects.Action, jsonValidator);
            Register(CatalogObjects.Routing, jsonValidator);
            Register(CatalogObjects.TaskBinding, jsonValidator);
            Register(CatalogObjects.BusinessRule, jsonValidator);
            Register(CatalogObjects.Gateway, jsonValidator);
            Register(CatalogObjects.Entity, jsonValidator);
            // Attribute and Participant content is accepted without any check, unlike the
            // neighbouring types, whose content must parse as a JSON object.
            Register(CatalogObjects.Attribute, defaultValidator);
            Register(CatalogObjects.Participant, defaultValidator);
            Register(CatalogObjects.EntityMap, jsonValidator);            
            Register(CatalogObjects.ProcessLink, jsonValidator);
            Register(CatalogObjects.WorkPortal, jsonValidator);
            Register(CatalogObjects.Stencil, jsonValidator);
            Register(CatalogObjects.Event, jsonValidator);
            Register(CatalogObjects.DiagramStyle, jsonValidator);
            Register(CatalogObjects.ProcessSettings, jsonValidator);
            Register(CatalogObjects.Task, jsonValidator);
            Register(CatalogObjects.AuditEntry, jsonValidator);
            Register(CatalogObjects.DocumentData, jsonValidator);
            Register(CatalogObjects.PortalData, jsonValidator); 
            Register(CatalogObjects.ProcessData, jsonValidator);
            Register(CatalogObjects.MacroData, jsonValidator);
            Register(CatalogObjects.PortalsSummaryChartItem, jsonValidator);
            Register(CatalogObjects.PortalsIndicatorItem, jsonValidator);
            Register(CatalogObjects.ProcessSummaryChartItem, jsonValidator);
            Register(CatalogObjects.ProcessProductivityItem, jsonValidator);
            Register(CatalogObjects.ExpressionData, jsonValidator);
            Register(CatalogObjects.QualifierList, jsonValidator);
            Register(CatalogObjects.Image, jsonValidator);
            Register(CatalogObjects.Milestone, jsonValidator);
            Register(CatalogObjects.EntityAttributeExtendedProperties, jsonValidator);
            Register(CatalogObjects.DistributionRule, jsonValidator);
            Register(CatalogObjects.ErrorMessageCatalog, jsonValidator);
            Register(CatalogObjects.BusinessRuleFile, jsonValidator);
            Register(CatalogObjects.Project, jsonValidator);
            Register(CatalogObjects.Dependency, jsonValidator);

            // metadataTools classes
            Register(CatalogObjects.Collection, jsonValidator);
            Register(CatalogObjects.DataSource, jsonValidator);
            Register(CatalogObjects.CatalogDataProvider, jsonValidator);
            Register(CatalogObjects.EntityRef, jsonValidator);
            Register(CatalogObjects.Layout, jsonValidator);
            Register(CatalogObjects.Configuration, jsonValidator);
            Register(CatalogObjects.AttributeRef, jsonValidator);
            Register(CatalogObjects.Section, jsonValidator);
            Register(CatalogObjects.LayoutFile, jsonValidator);
            Register(CatalogObjects.Subentity, jsonValidator);
            Register(CatalogObjects.HeaderAttributeRef, jsonValidator);
            Register(CatalogObjects.Function, jsonValidator);
            Register(CatalogObjects.Parameter, jsonValidator);
            Register(CatalogObjects.Resource, jsonValidator);
            Register(CatalogObjects.ComponentFile, jsonValidator);
            Register(CatalogObjects.Paging, jsonValidator);
            Register(CatalogObjects.DataContext, jsonValidator);
            Register(CatalogObjects.ActionRef, jsonValidator);
            Register(CatalogObjects.AttributeType, jsonValidator);
            Register(CatalogObjects.Validator, jsonValidator);
            Register(CatalogObjects.Formatter, jsonValidator);
            Register(CatalogObjects.Editor, jsonValidator);
            Register(CatalogObjects.ListProp, jsonValidator);
            Register(CatalogObjects.Item, jsonValidator);
            Register(CatalogObjects.ValidatorRef, jsonValidator);
            Register(CatalogObjects.Rule, jsonValidator);
            Register(CatalogObjects.Certification, jsonValidator);
            Register(CatalogObjects.CertificationDataSource, jsonValidator);
            Register(CatalogObjects.DataList, jsonValidator);
            Register(CatalogObjects.Base, jsonValidator);
            Register(CatalogObjects.Record, jsonValidator);
            Register(CatalogObjects.CustomComponentFile, jsonValidator);
            Register(CatalogObjects.ComponentFileReference, jsonValidator);
            Register(CatalogObjects.HistoryTracking, jsonValidator);
            Register(CatalogObjects.Column, jsonValidator);
            Register(CatalogObjects.GateSelectExpressions, jsonValidator);
            Register(CatalogObjects.ExpressionQualifier, jsonValidator);
            Register(CatalogObjects.Channel, jsonValidator);
            Register(CatalogObjects.RowsactionSecurity, jsonValidator);
            Register(CatalogObjects.Authentication, jsonValidator);
            Register(CatalogObjects.Contents, jsonValidator);
            Register(CatalogObjects.Files, jsonValidator);
            Register(CatalogObjects.FilesCertification, jsonValidator);
            Register(CatalogObjects.Filter, jsonValidator);
            Register(CatalogObjects.FilterCertification, jsonValidator);
            Register(CatalogObjects.ErrorMessage, jsonValidator);
            Register(CatalogObjects.RuleEntity, jsonValidator);
            Register(CatalogObjects.RuleAction, jsonValidator);
            Register(CatalogObjects.Localization, jsonValidator);
            // ProcessProductivityItem is also registered earlier. Both registrations use the same
            // validator, so the replace path in Register leaves the entry unchanged.
            Register(CatalogObjects.ProcessProductivityItem, jsonValidator);

            //API classes

            Register(CatalogObjects.APIClientConfiguration, jsonValidator);
            Register(CatalogObjects.APIConsumer, jsonValidator);
            Register(CatalogObjects.APINameSpace, jsonValidator);
            Register(CatalogObjects.APIServiceVersion, jsonValidator);
            Register(CatalogObjects.APIAuthenticationType, jsonValidator);
            Register(CatalogObjects.APIFunction, jsonValidator);
            Register(CatalogObjects.APIPayload, jsonValidator);
            Register(CatalogObjects.APILogin, jsonValidator);
            Register(CatalogObjects.APIErrorType, jsonValidator);
            Register(CatalogObjects.APIHTTPHeader, jsonValidator);
            Register(CatalogObjects.APIResourceType, jsonValidator);
            Register(CatalogObjects.APIResourcePath, jsonValidator);
            Register(CatalogObjects.APIFunctionResource, jsonValidator);
            Register(CatalogObjects.APIFunctionHTTPMethod, jsonValidator);
            Register(CatalogObjects.APIHTTPMethodResource, jsonValidator);
            Register(CatalogObjects.APIResourceParameter, jsonValidator);
            Register(CatalogObjects.APIPOSTAction, jsonValidator);
            Register(CatalogObjects.APICompatibility, jsonValidator);
            Register(CatalogObjects.APIRESTSettings, jsonValidator);
            Register(CatalogObjects.APIServiceVersionFunctionRestSettings, jsonValidator);
            Register(CatalogObjects.APIAuthenticationTypeRestSettings, jsonValidator);
            Register(CatalogObjects.APIPayloadMapping, jsonValidator);
            Register(CatalogObjects.APILoginMapping, jsonValidator);
            Register(CatalogObjects.APIPayloadType, jsonValidator);
            Register(CatalogObjects.APIConsumerRestSettings, jsonValidator);
            Register(CatalogObjects.APIPaymentVariable, jsonValidator);
            Register(CatalogObjects.APIPaymentTransform, jsonValidator);
            Register(CatalogObjects.APIPaymentConfiguration, jsonValidator);
            Register(CatalogObjects.APIsResourceParameter, jsonValidator);
            Register(CatalogObjects.APIsConsumer, jsonValidator);
            Register(CatalogObjects.APIsNameSpace, jsonValidator);
            Register(CatalogObjects.APIsServiceVersio, jsonValidator);
            Register(CatalogObjects.APIsSettings, jsonValidator);
            Register(CatalogObjects.APIOAuth2TokenResponse, jsonValidator);
            Register(CatalogObjects.APIOAuth2TokenResponseMapping, jsonValidator);
            Register(CatalogObjects.APISAPSecurity, jsonValidator);

            // Substitution layer classes

            Register(CatalogObjects.SubstitutionConfiguration, jsonValidator);
            Register(CatalogObjects.Substitution, jsonValidator);
            Register(CatalogObjects.SubstitutionScript, jsonValidator);
            Register(CatalogObjects.SubstitutionFilter, jsonValidator);

            Register(CatalogObjects.Scope, jsonValidator);
            Register(CatalogObjects.Group, jsonValidator);
            Register(CatalogObjects.Workflow, jsonValidator);
            Register(CatalogObjects.UserNotification, jsonValidator);
            Register(CatalogObjects.OneTimeToken, jsonValidator);

            //SecuritySchema
            Register(CatalogObjects.OrganizationalStructure, jsonValidator);
            Register(CatalogObjects.Position, jsonValidator);
            Register(CatalogObjects.Role, jsonValidator);
            Register(CatalogObjects.RolePosition, jsonValidator);
            Register(CatalogObjects.FormStatus, jsonValidator);
            Register(CatalogObjects.RoleProcess, jsonValidator);
            Register(CatalogObjects.RoleTask, jsonValidator);
            Register(CatalogObjects.RolePortal, jsonValidator);
            Register(CatalogObjects.SecurityEntity, jsonValidator);
            Register(CatalogObjects.SecurityGroup, jsonValidator);
            Register(CatalogObjects.SecuritySchema, jsonValidator);
            Register(CatalogObjects.RuleProcess, jsonValidator);
            Register(CatalogObjects.RuleLane, jsonValidator);
            // RuleEntity and RuleAction repeat earlier registrations, as do Dependency,
            // FilesCertification and RuleExecute further down. Each repeat maps to the same JSON
            // validator, so the final table is the same as with one registration each.
            Register(CatalogObjects.RuleEntity, jsonValidator);
            Register(CatalogObjects.RuleAction, jsonValidator);
            Register(CatalogObjects.RuleEO, jsonValidator);
            Register(CatalogObjects.RuleExecute, jsonValidator);
            Register(CatalogObjects.RuleAssignTo, jsonValidator);
            Register(CatalogObjects.RuleActorFilter, jsonValidator);
            Register(CatalogObjects.Dependency, jsonValidator);
            Register(CatalogObjects.PositionUser, jsonValidator);
            Register(CatalogObjects.FilesCertification, jsonValidator);
            Register(CatalogObjects.RuleExecute, jsonValidator);
            Register(CatalogObjects.RuleSpecific, jsonValidator);
            Register(CatalogObjects.RuleCondition, jsonValidator);
            // Undefined also gets the JSON check, so that value never falls back to the XSD
            // validator.
            Register(CatalogObjects.Undefined, jsonValidator);
            Register(CatalogObjects.ProcessVersion, jsonValidator);
            Register(CatalogObjects.Connector, jsonValidator);
            Register(CatalogObjects.ConnectorVersion, jsonValidator);
            Register(CatalogObjects.ConnectorMethod, jsonValidator);
            Register(CatalogObjects.ConnectorInput, jsonValidator);
            Register(CatalogObjects.ConnectorOutput, jsonValidator);
            Register(CatalogObjects.ConnectorMapping, jsonValidator);
            Register(CatalogObjects.ConnectorSetting, jsonValidator);
            Register(CatalogObjects.ConnectorGlobalSetting, jsonValidator);
            Register(CatalogObjects.Plugin, jsonValidator);
            Register(CatalogObjects.Library, jsonValidator);
            Register(CatalogObjects.Expression, jsonValidator);
            Register(CatalogObjects.Template, jsonValidator);
            Register(CatalogObjects.Case, jsonValidator);
            //DataRenderer
            Register(CatalogObjects.Renderer, jsonValidator);
            Register(CatalogObjects.RenderElement, jsonValidator);
            Register(CatalogObjects.RenderAttribute, jsonValidator);
            Register(CatalogObjects.RenderCollection, jsonValidator);
            Register(CatalogObjects.RenderFilter, jsonValidator);
            Register(CatalogObjects.RenderOrder, jsonValidator);
            Register(CatalogObjects.RenderPaging, jsonValidator);
            Register(CatalogObjects.Form, jsonValidator);
            Register(CatalogObjects.FormControl, jsonValidator);
            Register(CatalogObjects.FormContainer, jsonValidator);
            Register(CatalogObjects.FormLayout, jsonValidator);
            Register(CatalogObjects.FormValidation, jsonValidator);
            Register(CatalogObjects.RenderAction, jsonValidator);
            Register(CatalogObjects.RenderDataContext, jsonValidator);
            Register(CatalogObjects.CalculatedElement, jsonValidator);
            Register(CatalogObjects.FetchDataContext, jsonValidator);
            Register(CatalogObjects.FetchRenderer, jsonValidator);
            //ConfigurationProvider
            Register(CatalogObjects.Process, jsonValidator);
            Register(CatalogObjects.Gate, jsonValidator);
            Register(CatalogObjects.Activity, jsonValidator);
            Register(CatalogObjects.Initiator, jsonValidator);
            Register(CatalogObjects.Policies, jsonValidator);
            //test
            Register(CatalogObjects.Property, jsonValidator);
            Register(CatalogObjects.Preset, jsonValidator);
            Register(CatalogObjects.Structure, jsonValidator);
            Register(CatalogObjects.Option, jsonValidator);
            //services
            Register(CatalogObjects.AssociatedSecurityGroup, jsonValidator);
            //GlobalSearch
            Register(CatalogObjects.InitialFilter, jsonValidator);
            Register(CatalogObjects.AdvancedFilter, jsonValidator);
            //ErrorMessage
            Register(CatalogObjects.SetError, jsonValidator);
        }

        /// <summary>
        /// Creates the list on first use, which is the constructor's first Register call. Every
        /// later access returns that same list.
        /// </summary>
        private SortedList<CatalogObjects, IValidator> Validators
        {
            get {
                if (_validators == null) { 
                    _validators = new SortedList<CatalogObjects, IValidator>();
                }
                return _validators;
            }
        }

        /// <summary>
        /// Callers enter here. For example, Entity content "{}" returns true with an empty message,
        /// while "[]" returns false with the JSON parser's error text, because Entity maps to the
        /// JSON validator.
        /// </summary>
        public bool IsValid(string content, CatalogObjects type, out string message)
        {
            // No null check is needed: GetValidator never returns null, because stored values are
            // non-null and the fallback is created in the constructor.
            return GetValidator(type).IsValid(content, type, out message);
        }

        /// <summary>
        /// Maps type to validator and replaces any existing mapping. This includes a type that
        /// GetValidator has already mapped to the XSD fallback.
        /// </summary>
        public void Register(CatalogObjects type, IValidator validator)
        {
            // Rejecting null here keeps every stored value callable, which IsValid relies on since
            // it calls through without checking.
            if (validator == null){ throw new NullReferenceException(); }
            // Both branches leave type mapped to validator. Add alone would throw for a key
            // already present, so existing keys are overwritten through the indexer instead.
            if (Validators.ContainsKey(type))
            {
                Validators[type] = validator;
            }
            else {
                // A new key is inserted at its sorted position, shifting later entries. Building
                // the table costs more per insert than a hash map, but keys stay in enum order.
                Validators.Add(type, validator); 
            } 
        }

        /// <summary>
        /// Returns the registered validator, or the XSD validator for a type never registered.
        /// </summary>
        public IValidator GetValidator(CatalogObjects type) {
            if (!Validators.ContainsKey(type))
            {
                // Caching the fallback adds a key, so this lookup itself changes the table. Later
                // calls for the type skip this branch, and a later Register for the type
                // overwrites the cached value.
                Validators[type] = _xsdValidator;
            }
            // At this point the key is always present, so the indexer read cannot throw.
            return Validators[type];
        }
    }
}
