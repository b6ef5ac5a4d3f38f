using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.MD.Persistence;
using qfe = Prirenor.MD.Services.QueryForm.Entities.QueryForm;
using qf = Prirenor.MD.BusinessEntities.Forms.QueryForm;
using f = Prirenor.MD.BusinessEntities.Forms.Form;
using sf = Prirenor.MD.BusinessEntities.Forms.SearchForm;
using of = Prirenor.MD.BusinessEntities.Forms.OfflineForm;
using fc = Prirenor.MD.BusinessEntities.Forms.FormClass;

namespace Prirenor.MD.Services.Forms
{
    /// <summary>
    /// Facade over query forms, forms, search forms, offline forms and form classes. It also acts
    /// as a transaction manager, so calls can be grouped in one transaction.
    /// </summary>
    public interface IFormFacade : ITransactionManager
    {
        #region QueryForm

        /// <summary>
        /// This method is used by the new UI for Query Forms, It gets the basic info
        /// (which list of processes are related) for a Query form specified by
        /// </summary>
        /// <param name="id">Identifier for the query form</param>
        /// <returns>A Query Form with basic info</returns>
        qfe GetQueryformById(Guid id);


        /// <summary>
        /// Save a Query Form in metadata
        /// </summary>
        void SaveQueryForm(qfe queryForm);

        /// <summary>
        /// Gets all the query forms in the metadata
        /// </summary>
        /// <returns>A list of query forms</returns>        
        List<qf> GetAllQueryForms();

        /// <summary>
        /// Gets all query forms in the catalog
        /// </summary>
        List<qfe> GetAllQueryFormsFromCatalog();

        /// <summary>
        /// Gets all query forms in the catalog
        /// </summary>
        List<qfe> GetAllQueryFormsFromCatalog(bool onlyNested);

        /// <summary>
        /// Gets the query form specified by an Id.
        /// </summary>
        /// <param name="id">The identifier for query form.</param>
        /// <returns>The query form whit the Id</returns>
        qf GetQueryFormById(Guid id);
        #endregion

        #region Form
        /// <summary>
        /// Gets all forms in metadata
        /// </summary>
        /// <returns>A list with the forms in metadata</returns>
        List<f> GetAllForms();

        /// <summary>
        /// Gets the form specified by an Id.
        /// </summary>
        /// <param name="idForm">The identifier for the form.</param>
        /// <returns>The form specified by an Id</returns>
        f GetFormById(Guid idForm);

        /// <summary>
        /// Gets the form specified by an Id with minimal loading of children.
        /// </summary>
        f ShallowLoadFormById(Guid idForm);

        /// <summary>
        /// Check if a form with a given Id exists in metadata.
        /// </summary>
        /// <param name="idForm">The form identifier.</param>
        /// <returns>
        /// Return true if exists
        /// </returns>
        bool ExistsFormById(Guid idForm);

        /// <summary>
        /// Check if a query form with a given Id exists in metadata.
        /// </summary>
        /// <param name="idForm">The query form identifier.</param>
        /// <returns>
        /// Return true if exists
        /// </returns>
        bool ExistsQueryFormById(Guid idForm);

        /// <summary>
        /// Generates a version of this Form
        /// </summary>
        /// <param name="idForm">The form identifier.</param>
        /// <returns>The generated Form</returns>
        f GenerateFormVersion(Guid idForm);

        /// <summary>
        /// Duplicate a form
        /// </summary>
        /// <param name="idForm">Id to duplicate</param>
        /// <returns>The duplicated Guid</returns>
        Guid DuplicateForm(Guid idForm);
        #endregion

        #region FormClass

        /// <summary>
        /// Determines whether [exists form class by id] [the specified id form class].
        /// </summary>
        /// <param name="idFormClass">The form class identifier.</param>
        bool ExistsFormClassById(Guid idFormClass);

        #endregion

        #region Actions

        /// <summary>
        /// Save a form
        /// </summary>
        /// <param name="form">Form to save</param>
        void SaveForm(f form);

        /// <summary>
        /// Save a FormClass
        /// </summary>
        /// <param name="formclass">FormClass to save</param>
        void SaveFormClass(fc formclass);

        /// <summary>
        /// Update values of a form
        /// </summary>
        /// <param name="form">Form to update</param>
        void UpdateForm(f form);

        /// <summary>
        /// Delete a form
        /// </summary>
        /// <param name="form">Form to delete</param>
        void DeleteForm(f form);

        #endregion
        /// <summary>
        /// Returns the forms under the given parent.
        /// </summary>
        List<f> GetForms(Guid parentId);

        /// <summary>
        /// Returns catalog query forms under the given parent.
        /// </summary>
        List<qfe> GetQueryFormsByParentId(Guid parentId);

        /// <summary>
        /// Returns catalog query forms tied to the given entity.
        /// </summary>
        List<qfe> GetQueryFormsByEntity(Guid entityId);
        /// <summary>
        /// Returns forms whose names match the pattern.
        /// </summary>
        List<f> GetForms(string patternName);
        /// <summary>
        /// Returns the search forms of a form class.
        /// </summary>
        List<sf> GetSearchForms(Guid formClassId);

        /// <summary>
        /// Returns the offline forms under the given parent.
        /// </summary>
        List<of> GetOfflineForms(Guid parentId);
        /// <summary>
        /// Returns the form classes under the given parent.
        /// </summary>
        List<fc> GetFormClassByParentId(Guid parentId);
        /// <summary>
        /// Loads one search form by its id.
        /// </summary>
        sf GetSearchFormById(Guid idSearchForm);
        /// <summary>
        /// Loads one offline form by its id.
        /// </summary>
        of GetOfflineFormById(Guid idOfflineForm);
        /// <summary>
        /// Returns the search forms under the given parent.
        /// </summary>
        List<sf> GetSearchFormsByParentId(Guid parentId);
        /// <summary>
        /// Returns the offline forms under the given parent.
        /// </summary>
        List<of> GetOfflineFormsByParentId(Guid parentId);
        /// <summary>
        /// Returns the id of the form class that holds the given form.
        /// </summary>
        Guid GetParentFormClass(Guid id);
        /// <summary>
        /// Returns the form bound to the given entity.
        /// </summary>
        f GetFormByEntity(Guid idEntity);

        /// <summary>
        /// Method for the Administrative Processes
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
        StringBuilder GetJsonBuilder(string displayName, Guid guidContextEnt, Guid guidScopeDef, Guid id, string typeForm);
    }
}
