/*
 * Exposes the services injected into the constructor as getter-only properties and adds lookups
 * and updates over entities, workflow classes, languages, organizations and query forms. Almost
 * every data method is a one-line pass-through to a member of DataContext. GetAllLanguages instead
 * goes through the CustomDataContext the constructor builds from the configuration, and
 * GetIdObject hands that same configuration to Util. LoadOrganizationPositions is the one method
 * that assembles its own result, shaping organizations and their positions into a two-level
 * RelationalObject tree. No field is reassigned after construction, and the methods need no
 * particular call order.
 */
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Entities;
using Prirenor.MD.Services.Globalization;
using Prirenor.MD.Services.Processes;
using PrireNor.BusinessEntities.Entities;
using System.Collections.Generic;
using System.Linq;
using PrireNor.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Globalization;
using PrireNor.DataServices;
using Vision.DA;
using System;
using PrireNor.BusinessEntities.Organization;
using PrireNor.BusinessEntities.Forms;
using OrganizationPosition = PrireNor.PL.Entities.PrireNorObjects.Organizations.OrganizationPosition;
using Entity = Prirenor.BusinessEntities.Entities.Entity;

namespace Prirenor.MD.Services.Metadata
{
    using QueryForm = Prirenor.BusinessEntities.Forms.QueryForm;
    /// <summary>
    /// With a transient lifetime scope, each resolution constructs a new instance, so each one gets
    /// its own CustomDataContext.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class MetadataRelationalFacade : IMetadataRelationalFacade
    {
        private readonly IProcessClassServices _processClassServices;
        private readonly IApplicationServices _applicationServices;
        private readonly IGlobalizationServices _globalizationServices;
        private readonly IProcessServices _processServices;
        private readonly ITaskServices _taskServices;
        private readonly IEntityServices _entityServices;
        /// <summary>
        /// Built once per instance from the injected configuration; only GetAllLanguages reads
        /// through it.
        /// </summary>
        private PrireNor.DataServices.CustomDataContext _customDataContext;
        /// <summary>
        /// Kept for GetIdObject, which passes it to Util; the constructor also uses it to build the
        /// data context.
        /// </summary>
        private readonly CConfiguration _cConfiguration;

        public MetadataRelationalFacade(IProcessClassServices processClassServices, IApplicationServices applicationServices, IGlobalizationServices globalizationServices, IProcessServices processServices, CConfiguration cConfiguration, ITaskServices taskServices, IEntityServices entityServices)
        {
            _processClassServices = processClassServices;
            _applicationServices = applicationServices;
            _globalizationServices = globalizationServices;
            _processServices = processServices;
            _taskServices = taskServices;
            _entityServices = entityServices;
            _cConfiguration = cConfiguration;
            _customDataContext = new CustomDataContext(cConfiguration);
        }

        public IApplicationServices Application 
        {
            get { return _applicationServices; }            
        }

        public IGlobalizationServices GlobalizationServices
        {
            get { return _globalizationServices; }            
        }

        public IProcessServices ProcessServices
        {
            get { return _processServices; }
        }

        public ITaskServices TaskServices
        {
            get { return _taskServices; }
        }
        
        public IEntityServices EntityServices
        {
            get { return _entityServices; }
        }

        /// <summary>
        /// Resolved on use: no class implements IAuthenticationServices.
        /// </summary>
        public Authentication.IAuthenticationServices AuthenticationServices
        {
            // The service is fetched from the locator each time the property is read rather than
            // being held in a field.
            get { return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Authentication.IAuthenticationServices>.Service; }
        }

        public List<Entity> GetEntitiesByGuidList(List<Guid> guidsList)
        {
            return DataContext.Entities.GetEntitiesByIds(guidsList);
        }

        public List<WorkflowClass> GetListByGuidList(List<Guid> guidList)
        {
            return DataContext.Processes.GetWorkflowClassesByIds(guidList);
        }

        public List<LocalizationLanguage> GetAllLanguages()
        {
            // Goes through the instance's own CustomDataContext rather than DataContext, unlike
            // the other lookups here.
            return _customDataContext.Globalization.GetAllLanguages();
        }

        public LocalizationLanguage GetLanguageByName(string language)
        {
            return DataContext.Globalization.GetLanguageByName(language);
        }

        /// <summary>
        /// Builds a two-level tree with one node per organization and that organization's positions
        /// as its children. Each organization triggers its own positions query, so 3 organizations
        /// cost 1 + 3 reads. Both levels keep the guid as Id and the int key as IdObject, and Type
        /// tells the levels apart.
        /// </summary>
        public List<RelationalObject> LoadOrganizationPositions()
        {
            List<Organization> OrganizationList = DataContext.Organization.GetAllOrganizations();
            var result = new List<RelationalObject>();
            foreach (var org in OrganizationList)
            {
                var relationalOrg = new RelationalObject
                {
                    Id = org.Guid,
                    DisplayName = org.Name,
                    Type = Objects.Organization,
                    IdObject = org.Id
                };

                // Positions are shaped by OrganizationPositionToPosition; an organization with no
                // positions adds nothing to Children.
                relationalOrg.Children.AddRange(DataContext.Organization.GetPositionsByOrganizationId(org.Id).Select(OrganizationPositionToPosition));
                result.Add(relationalOrg);
            }

            return result;
        }

        public void DeleteAllProcessClassesFromQueryForm(Guid guidQueryForm)
        {
            DataContext.QueryForms.DeleteQueryFormProcesses(guidQueryForm);
        }

        /// <summary>
        /// Writes one relationship per id, in the order given, each as a separate save call; an
        /// empty sequence writes nothing. Existing links are not removed here, so replacing a
        /// form's whole set means calling DeleteAllProcessClassesFromQueryForm first. Repeated ids
        /// are passed to the save call once per occurrence.
        /// </summary>
        public void SaveProcessClassesToQueryForm(Guid guidQueryForm, IEnumerable<int> processClassIds)
        {
            foreach (var idWfClass in processClassIds)
            {
                DataContext.QueryForms.SaveQueryFormProcessRelationship(guidQueryForm, idWfClass);
            }
        }

        /// <summary>
        /// The same single-link save that SaveProcessClassesToQueryForm performs for each id.
        /// </summary>
        public void AssociateProcessToQueryForm(Guid guidQueryForm, int idWfClass)
        {
            DataContext.QueryForms.SaveQueryFormProcessRelationship(guidQueryForm, idWfClass);
        }

        /// <summary>
        /// Removes only this one form-to-class link, whereas DeleteAllProcessClassesFromQueryForm
        /// removes every link of the form.
        /// </summary>
        public void DisassociateProcessToQueryForm(Guid guidQueryForm, int idWfClass)
        {
            DataContext.QueryForms.DeleteQueryFormProcess(guidQueryForm, idWfClass);
        }

        public List<int> GetSelectedProcessClassesByQueryForm(Guid guidQueryForm)
        {
            var selectedProcessesByQueryForm = DataContext.QueryForms.GetSelectedProcessesByQueryForm(guidQueryForm);
            return selectedProcessesByQueryForm;
        }

        public Entity GetApplicationEntityFromWfClass(int idWfClass)
        {
            return DataContext.Entities.GetApplicationEntityFromWfClass(idWfClass);
        }

        public Entity GetEntityById(int idEnt)
        {
            return DataContext.Entities.GetEntityById(idEnt);
        }

        public QueryForm GetQueryForm(Guid idQueryForm)
        {
            return DataContext.QueryForms.GetQueryForm(idQueryForm);
        }

        public List<Entity> GetEntitiesWithLocalizableAttribs()
        {
            return DataContext.Globalization.GetEntitiesWithLocalizableAttribs();
        }

        public List<PrireNor.BusinessEntities.Entities.Attribute> GetLocalizableAttributesByEntity(int idEnt)
        {
            return DataContext.Globalization.GetLocalizableAttributesByEntity(idEnt);
        }

        public System.Data.DataTable GetEntitiesResources(List<int> entities, int idLgLanguage)
        {
            return DataContext.Globalization.GetEntitiesResources(entities, idLgLanguage);
        }

        public System.Data.DataTable GetEntitiesResourcesByDefault(string entSource, string entSurrogateKey, List<PrireNor.BusinessEntities.Entities.Attribute> attributes)
        {
            return DataContext.Globalization.GetEntitiesResourcesByDefault(entSource, entSurrogateKey, attributes);
        }

        public System.Data.DataTable GetSpecialEntitiesResourcesByDefault(string entSource, string entEKSrc, string entSurrogateKey, List<PrireNor.BusinessEntities.Entities.Attribute> attributes)
        {
            return DataContext.Globalization.GetSpecialEntitiesResourcesByDefault(entSource, entEKSrc, entSurrogateKey, attributes);
        }

        public List<QueryForm> GetAvailableQueryFormsByWfClass(int idWfClass)
        {
            return DataContext.QueryForms.GetAvailableQueryFormsByWfClass(idWfClass);
        }

        public List<QueryForm> GetAvailableQueryFormsByEntity(int idEntity)
        {
            return DataContext.QueryForms.GetAvailableQueryFormsByEntity(idEntity);
        }

        /// <summary>
        /// Shapes a position the same way organizations are shaped in LoadOrganizationPositions,
        /// but with the position's DisplayName and Type Position; it adds no children.
        /// </summary>
        private RelationalObject OrganizationPositionToPosition(OrganizationPosition orgPos)
        {
            var positionRelationalObject = new RelationalObject
            {
                Id = orgPos.Guid,
                DisplayName = orgPos.DisplayName,
                Type = Objects.Position,
                IdObject = orgPos.Id
            };

            return positionRelationalObject;            
        }

        /// <summary>
        /// Passes the stored configuration plus the table, int column, guid column and guid value
        /// to Util and returns its int unchanged.
        /// </summary>
        public int GetIdObject(string tableName, string intColumnName, string guidColumnName, Guid value)
        {
            return Util.GetObjectCompatibilityID(_cConfiguration, tableName, intColumnName, guidColumnName, value);
        }
    }
}
