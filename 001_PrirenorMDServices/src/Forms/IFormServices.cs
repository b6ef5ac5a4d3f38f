using System;
using System.Collections.Generic;
using System.Text;
using f = Prirenor.MD.BusinessEntities.Forms.Form;
using sf = Prirenor.MD.BusinessEntities.Forms.SearchForm;
using of = Prirenor.MD.BusinessEntities.Forms.OfflineForm;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Forms
{
    /// <summary>
    /// Authentication modes that the user administration form can be generated for. None is 0, and
    /// the others follow in declaration order from 1.
    /// </summary>
    public enum EAuthenticationType
    {
        None = 0,
        Windows,
        PrireNor,
        Custom,
        Mixed,
        IntegratedWindowsAuthentication,
        IntegratedOraclePortal,
        LDAPAuthentication,
        FederateAuthentication,
        OAuth2,
        // Authentication part (100) names.
        HttpBasic,
        OAuth2Server,
        Multiple
    }

    /// <summary>
    /// Form CRUD plus search, offline, versioning and generated forms, with transaction support.
    /// </summary>
    public interface IFormServices : ICrudServices<f>, ITransactionManager
    {
        /// <summary>
        /// Persists the form.
        /// </summary>
        void Save(f form);

        /// <summary>
        /// Gets a collection of Forms that belongs to a Form Class # Old Compatible Mode.
        /// </summary>
        /// <param name="parentId">The id of form class whose forms are to be loaded# Old Compatible Mode.</param>
        /// <returns>A collection with all the forms that belongs to a Form Class</returns>
        List<f> GetForms(Guid parentId);
        /// <summary>
        /// Returns the search forms of a form class.
        /// </summary>
        List<sf> GetSearchForms(Guid formClassId);
        /// <summary>
        /// Returns the offline forms of a form class.
        /// </summary>
        List<of> GetOfflineForms(Guid formClassId);
        /// <summary>
        /// Creates a new version of the form and returns that version.
        /// </summary>
        f GenerateFormVersion(Guid idForm);
        /// <summary>
        /// Copies the form and returns the copy's id.
        /// </summary>
        Guid DuplicateForm(Guid idForm);

        /// <summary>
        /// Gets a given SearchForm given its id.
        /// </summary>
        /// <param name="idSearchForm">Search form id</param>
        /// <returns>The search form</returns>
        sf GetSearchFormById(Guid idSearchForm);

        /// <summary>
        /// Gets all SearchForms given a parent
        /// </summary>
        List<sf> GetSearchFormByParentId(Guid parentId);

        /// <summary>
        /// Gets a given OfflineForm given its id.
        /// </summary>
        /// <param name="idOfflineForm">Offline form id</param>
        /// <returns>The offline form</returns>
        of GetOfflineFormById(Guid idOfflineForm);

        /// <summary>
        /// Gets all offlineforms given a parent
        /// </summary>
        List<of> GetOfflineFormByParentId(Guid parentId);

        /// <summary>
        /// Gets a form without loading object association, Shallow.
        /// </summary>
        /// <param name="idForm">form id</param>
        /// <returns>the form</returns>
        f ShallowLoadById(Guid idForm);

        /// <summary>
        /// Returns forms whose names match the pattern.
        /// </summary>
        List<f> GetForms(string patternName);
        /// <summary>
        /// Returns the form bound to the given entity.
        /// </summary>
        f GetFormByEntity(Guid idEntity);        
        /// <summary>
        /// The optionForm and authenticationType values decide which user fields the generated form
        /// contains.
        /// </summary>
        f GetUserAdminForm(Guid entityGuid, bool editable, string optionForm, EAuthenticationType authenticationType);

        /// <summary>
        /// Method for User Preferences
        /// </summary>
        BusinessEntities.Forms.Form GetUserPreferencesForm();
        /// <summary>
        /// Builds the form JSON for the given display name, context entity, scope definition, id
        /// and form type.
        /// </summary>
        StringBuilder GetJsonBuilder(string displayName, Guid guidContextEnt, Guid guidScopeDef, Guid id, string TypeForm);
    }
}
