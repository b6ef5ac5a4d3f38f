using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.BusinessEntities.Entities;
using PrireNor.BusinessEntities.Globalization;
using PrireNor.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Organization;
using bfo = Prirenor.BusinessEntities.Forms;
using Attribute = PrireNor.BusinessEntities.Entities.Attribute;
using Entity = Prirenor.BusinessEntities.Entities.Entity;

namespace Prirenor.MD.Services.Metadata
{
    /// <summary>
    /// Read and write access to relational metadata by integer ids. It also exposes the
    /// application, globalization, process, task and entity services.
    /// </summary>
    public interface IMetadataRelationalFacade
    {
        /// <summary>
        /// Application Services.
        /// </summary>
        Processes.IApplicationServices Application { get; }

        /// <summary>
        /// Real class for Globalization Services
        /// </summary>
        Globalization.IGlobalizationServices GlobalizationServices { get; }

        /// <summary>
        /// Gets the list of entities that match a guid list.
        /// </summary>
        /// <param name="guidsList">The guids list.</param>
        List<Entity> GetEntitiesByGuidList(List<Guid> guidsList);

        /// <summary>
        /// Gets the list of work flows that match a guid list.
        /// </summary>
        /// <param name="guidList">The guids list.</param>
        List<WorkflowClass> GetListByGuidList(List<Guid> guidList);

        /// <summary>
        /// Loads all positions.
        /// </summary>
        /// <returns>The list of positions with their related information.</returns>
        List<RelationalObject> LoadOrganizationPositions();

        /// <summary>
        /// Removes the process classes that were associated to a query form.
        /// </summary>
        /// <param name="guidQueryForm">Query form's guid.</param>
        void DeleteAllProcessClassesFromQueryForm(Guid guidQueryForm);

        /// <summary>
        /// Saves the given process class ids as associated with the query form.
        /// </summary>
        void SaveProcessClassesToQueryForm(Guid guidQueryForm, IEnumerable<int> processClassIds);
        /// <summary>
        /// Associates one process class, by integer id, with the query form.
        /// </summary>
        void AssociateProcessToQueryForm(Guid guidQueryForm, int idWfClass);
        /// <summary>
        /// Removes one process class, by integer id, from the query form.
        /// </summary>
        void DisassociateProcessToQueryForm(Guid guidQueryForm, int idWfClass);
        /// <summary>
        /// Returns the integer ids of the process classes associated with the query form.
        /// </summary>
        List<int> GetSelectedProcessClassesByQueryForm(Guid guidQueryForm);
        /// <summary>
        /// Returns the query forms available for the entity with this integer id.
        /// </summary>
        List<bfo.QueryForm> GetAvailableQueryFormsByEntity(int idEntity);
        /// <summary>
        /// Returns the query forms available for the process class with this integer id.
        /// </summary>
        List<bfo.QueryForm> GetAvailableQueryFormsByWfClass(int idWfClass);
        /// <summary>
        /// Returns the application entity that owns the process class.
        /// </summary>
        Entity GetApplicationEntityFromWfClass(int idWfClass);
        /// <summary>
        /// Loads an entity by its integer id.
        /// </summary>
        Entity GetEntityById(int idEnt);
        /// <summary>
        /// Loads the query form with this Guid.
        /// </summary>
        bfo.QueryForm GetQueryForm(Guid idQueryForm);
        /// <summary>
        /// Process services exposed by this facade.
        /// </summary>
        Processes.IProcessServices ProcessServices { get; }
        /// <summary>
        /// Task services exposed by this facade.
        /// </summary>
        Processes.ITaskServices TaskServices { get; }
        /// <summary>
        /// Returns every localization language.
        /// </summary>
        List<LocalizationLanguage> GetAllLanguages();
        /// <summary>
        /// Looks up a language by its name.
        /// </summary>
        LocalizationLanguage GetLanguageByName(string language);
        /// <summary>
        /// Returns entities that have at least one localizable attribute.
        /// </summary>
        List<Entity> GetEntitiesWithLocalizableAttribs();
        /// <summary>
        /// Returns the localizable attributes of the entity with this integer id.
        /// </summary>
        List<Attribute> GetLocalizableAttributesByEntity(int idEnt);
        /// <summary>
        /// Returns the resources of the listed entities for the language with this id.
        /// </summary>
        DataTable GetEntitiesResources(List<int> entities, int idLgLanguage);
        /// <summary>
        /// Returns default resources for the entity, keyed by its surrogate key, for the given
        /// attributes.
        /// </summary>
        DataTable GetEntitiesResourcesByDefault(string entName, string entSurrogateKey, List<Attribute> attributes);
        /// <summary>
        /// Like the default overload, but takes a source entity and its key column.
        /// </summary>
        DataTable GetSpecialEntitiesResourcesByDefault(string entSource, string entEKSrc, string entSurrogateKey, List<Attribute> attributes);
        /// <summary>
        /// Entity services exposed by this facade.
        /// </summary>
        Entities.IEntityServices EntityServices { get; }
        /// <summary>
        /// Sign-in data services of the users (authentication info, password history, pending requests).
        /// </summary>
        Authentication.IAuthenticationServices AuthenticationServices { get; }
        /// <summary>
        /// Returns the integer id of the row whose guid column holds the guid; 0 when none does.
        /// </summary>
        int GetIdObject(string tableName, string intColumnName, string guidColumnName, Guid value);
    }
}
