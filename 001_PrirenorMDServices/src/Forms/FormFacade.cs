using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Forms;
using Prirenor.MD.Services.Forms.AutoGenerate;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using Prirenor.MD.Services.QueryForm.Services;
using Prirenor.MD.Services.QueryForm.Entities;
using Vision.Trace;
namespace Prirenor.MD.Services.Forms
{ 
    /// <summary>
    /// Create the component used for form service.
    /// </summary>
    public class FormFacadeServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IFormFacade>
    {
    }

    /// <summary>
    /// Defines all the methods that a Form service should provide
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public sealed class FormFacade : IFormFacade
    {

        #region Fields

            /// <summary>
            /// All calls in this facade delegate to these four services, which are supplied through
            /// the internal constructor.
            /// </summary>
            private IQueryFormServices _queryForm;
            private IFormServices _form;
            private IFormClassServices _formClassServices;
            private Prirenor.MD.Services.QueryForm.Services.IQueryFormServiceFacade _queryFormServiceFacade;
            
        #endregion

        #region Constructor

            /// <summary>
            /// Default constructor.
            /// </summary>
            /// <param name="form"></param>
            internal FormFacade(IQueryFormServices queryForm, IFormServices form, IFormClassServices formClassServices, IQueryFormServiceFacade queryFormServiceFacade)
            {
                _queryForm = queryForm;
                _form = form;
                _formClassServices = formClassServices;
                _queryFormServiceFacade = queryFormServiceFacade;
            }
 
        #endregion


        #region QueryForm Facade

            /// <summary>
            /// Get a instance of the query form service and get all the elements by primary key ID.
            /// </summary>
            /// <returns>QueryForm object.</returns>
            public Prirenor.MD.Services.QueryForm.Entities.QueryForm GetQueryformById(Guid id)
            {
                // Returns the query form entity from the query form facade, not the
                // business-entity query form returned by GetQueryFormById.
                return _queryFormServiceFacade.GetById(id);
            }

            /// <summary>
            /// Get a instance of the query form service and saves a Query Form
            /// </summary>
            /// <param name="queryForm">Query form to save</param>
            public void SaveQueryForm(Prirenor.MD.Services.QueryForm.Entities.QueryForm queryForm)
            {
                _queryFormServiceFacade.Save(queryForm);
            }

            /// <summary>
            /// Get a instance of the query form service from the catalog.
            /// </summary>
            /// <returns>All Prirenor QueryForm object in catalog.</returns>
            public List<QueryForm.Entities.QueryForm> GetAllQueryFormsFromCatalog()
            {
                // Returns both nested and non-nested query forms. Use the overload to restrict the
                // list to nested ones.
                return _queryFormServiceFacade.GetAll();
            } 

            /// <summary>
            /// Get a instance of the query form service from the catalog, but only nested queryforms are fetched
            /// </summary>
            /// <returns>All Prirenor QueryForm object in catalog.</returns>
            public List<QueryForm.Entities.QueryForm> GetAllQueryFormsFromCatalog(bool onlyNested)
            {
                return _queryFormServiceFacade.GetAll(onlyNested);
            } 

           
        #endregion


        #region [GET FORMS]

            /// <summary>
            /// Get a instance of the query form service and get all business queryforms from the catalog.
            /// </summary>
            /// <returns>All Prirenor queryform object</returns>
            public List<BusinessEntities.Forms.QueryForm> GetAllQueryForms()
            {
                // Reads business-entity query forms through _queryForm, a different service from
                // the one used by GetQueryformById.
                return _queryForm.GetAll();
            }

            /// <summary>
            /// Get a instance of the query form service and get all the elements by primary key ID.
            /// </summary>
            /// <returns>QueryForm object.</returns>
            public BusinessEntities.Forms.QueryForm GetQueryFormById(Guid id)
            {
                return _queryForm.GetById(id);
            }
        #endregion



          #region [GET FORMS]

            /// <summary>
            /// Get a instance of the form service and get all forms from the catalog.
            /// </summary>
            /// <returns>All Prirenor Forms object in catalog.</returns>
            public List<BusinessEntities.Forms.Form> GetAllForms()
            {
                return _form.GetAll();
            }

            /// <summary>
            /// Get Form by Id
            /// </summary>
            /// <param name="idForm"></param>
            /// <returns></returns>
            public Form GetFormById(Guid idForm)
            {
                // Query forms are checked first. An id known to the query form facade returns a
                // query form, which is a Form subtype; otherwise the regular form service loads
                // the id.
                if (!ExistsQueryFormById(idForm))
                    return _form.GetById(idForm);
                else
                    return GetQueryformById(idForm);
            }

            /// <summary>
            /// Shallow load only for form attributes
            /// </summary>
            /// <param name="idForm">id form</param>
            /// <returns>Form</returns>
            public Form ShallowLoadFormById(Guid idForm)
            {
                // Loads only the form's own attributes, unlike GetFormById.
                return _form.ShallowLoadById(idForm);
            }

            /// <summary>
            /// Get a instance of the form service and get an element by a primary key (id).
            /// </summary>
            /// <param name="idForm">Form id.</param>
            public bool ExistsFormById(Guid idForm)
            {
                //Exists regular Form or QueryForm
                return _form.ExistsById(idForm) || ExistsQueryFormById(idForm);                 
            }

            /// <summary>
            /// Get a instance of the form service and get an element by a primary key (id).
            /// </summary>
            /// <param name="idForm">Form id.</param>
            public bool ExistsQueryFormById(Guid idForm)
            {
                // Only the query form facade is consulted here, whereas ExistsFormById also checks
                // regular forms.
                return _queryFormServiceFacade.ExistsById(idForm);
            }

            /// <summary>
            /// Checks Existance for a Form Class    
            /// </summary>
            /// <param name="idFormClass">id Form Class</param>
            /// <returns></returns>
            public bool ExistsFormClassById(Guid idFormClass)
            {
                return _formClassServices.ExistsById(idFormClass);
            }

            /// <summary>
            /// Save Form Class
            /// </summary>
            /// <param name="formclass">Form Class Services</param>
            public void SaveFormClass(FormClass formclass)
            {
                // Saving a form class always calls Add. No existence check is made here.
                _formClassServices.Add(formclass);
            }

            #endregion

          #region [UPDATE]

            /// <summary>
            /// Updates the specified form.
            /// </summary>
            /// <param name="form">Form to be updated</param>
            public void UpdateForm(Form form)
            {
                // Update goes straight to the form service, whatever the form's runtime type.
                _form.Update(form);
            }

            /// <summary>
            /// Saves a form
            /// </summary>
            /// <param name="form">Form to save.</param>
            public void SaveForm(Form form)
            {
                // Query forms go to the query form facade. Every other Form goes to the form
                // service.
                if (form is MD.Services.QueryForm.Entities.QueryForm)
                {
                    SaveQueryForm(form as MD.Services.QueryForm.Entities.QueryForm);
                } //Creates the regular form
                else
                {
                    _form.Save(form);
                }
            }

            /// <summary>
            /// Get a instance of the form service to saves a form elements deleting it by primary key value (ID).
            /// </summary>
            /// <param name="form">Form to be deleted</param>
            public void DeleteForm(Form form)
            {
                // Only the id is passed on to the form service.
                _form.Delete(form.Id);
            }

          #endregion

          #region [CRUD FORM]

            /// <summary>
            /// Get a instance of the form services and get all the elements filtered by parent id.
            /// </summary>
            /// <param name="parentId">The id of the parent item.</param>
            /// <returns>All the service elements.</returns>
            public List<BusinessEntities.Forms.Form> GetForms(Guid parentId)
            {
                
                // Filters by parent id. The overload below filters by name pattern instead.
                return _form.GetForms(parentId);
            }

            /// <summary>
            /// Get forms by pattern name
            /// </summary>
            /// <param name="patternName"></param>
            /// <returns></returns>
            public List<Form> GetForms(string patternName)
            {
                return _form.GetForms(patternName);
            }

            /// <summary>
            /// Gets all queryForm containment by parentId.
            /// </summary>
            /// <param name="parentId">ParentId</param>
            /// <returns>List of Queryforms</returns>
            public List<QueryForm.Entities.QueryForm> GetQueryFormsByParentId(Guid parentId)
            {
                return _queryFormServiceFacade.GetQueryFormsByParentId(parentId);
            }

            /// <summary>
            /// Searches all queryforms that are associated with an entity
            /// </summary>
            /// <param name="entityId">Entity Id</param>
            /// <returns>List of queryforms</returns>
            public List<QueryForm.Entities.QueryForm> GetQueryFormsByEntity(Guid entityId)
            {
                return _queryFormServiceFacade.GetQueryFormsByEntity(entityId);
            }
            /// <summary>
            /// List of offline properties of certain Form
            /// </summary>
            /// <param name="parentId">Id of form where each property is relate it.</param>
            /// <returns>List of offline properties.</returns>
            public List<BusinessEntities.Forms.OfflineForm> GetOfflineForms(Guid parentId)
            {
                return _form.GetOfflineForms(parentId);
            }

            /// <summary>
            /// Get a instance of the form class services and get all the elements by parent id.
            /// </summary>
            /// <param name="parentId">The id of the parent item.</param>
            /// <returns>All the service elements.</returns>
            public List<FormClass> GetFormClassByParentId(Guid parentId)
            {
                return _formClassServices.GetByParentId(parentId);
            }

            /// <summary>
            /// Get the search form searched with id
            /// </summary>
            /// <param name="idSearchForm">IdSearchForm - Guid</param>
            /// <returns>SearchForm</returns>
            public SearchForm GetSearchFormById(Guid idSearchForm)
            {
                return _form.GetSearchFormById(idSearchForm);
            }

            /// <summary>
            /// Get a instance of the form services and get all the elements filtered by parent id.
            /// </summary>
            /// <param name="parentId">The id of the parent item.</param>
            /// <returns>List of search forms</returns>
            public List<SearchForm> GetSearchFormsByParentId(Guid parentId)
            {
                return _form.GetSearchFormByParentId(parentId);
            }

            /// <summary>
            /// List of offline properties of certain Form.
            /// </summary>
            /// <param name="idOfflineForm">Offline Ff</param>
            /// <returns>List of offline properties.</returns>
            public OfflineForm GetOfflineFormById(Guid idOfflineForm)
            {
                return _form.GetOfflineFormById(idOfflineForm);
            }

            /// <summary>
            /// Retrieve the shallow OfflineForms in a Form from Parent Form Service
            /// </summary>
            /// <param name="parentId">Parent Form ID</param>
            /// <returns>List of OfflineForms</returns>
            public List<OfflineForm> GetOfflineFormsByParentId(Guid parentId)
            {
                return _form.GetOfflineFormByParentId(parentId);
            }

            /// <summary>
            /// get Parent Form Class
            /// </summary>
            /// <param name="id">formClassId</param>
            /// <returns>Guid</returns>
            public Guid GetParentFormClass(Guid id)
            {
                // Returns Guid.Empty both when the class does not exist and when it has no parent,
                // so callers cannot tell these two cases apart.
                Guid guidParent = Guid.Empty;
                FormClass form = null;
                // Existence is checked first, so GetById is only called for ids that exist.
                if (_formClassServices.ExistsById(id))
                {
                    form = _formClassServices.GetById(id);
                }
                if (form != null)
                {
                    if (form.ParentId != null)
                    {
                        // The cast is safe because the null check above ensures ParentId has a
                        // value.
                        guidParent = (Guid)form.ParentId;
                    }
                }
                return guidParent;
            }

            /// <summary>
            /// Get a instance of the form service and get the saved search forms by formclass id
            /// </summary>
            /// <param name="formClassId">Form Class id to get the saved search forms</param>
            /// <returns>List of searchform</returns>
            public List<SearchForm> GetSearchForms(Guid formClassId)
            {
                return _form.GetSearchForms(formClassId);
            }

            /// <summary>
            /// Gets the generate form version.
            /// </summary>
            /// <param name="idForm">The id form.</param>
            /// <returns></returns>
            public Form GenerateFormVersion(Guid idForm)
            {
                // Delegates to the form service, which returns the generated version as a Form.
                return _form.GenerateFormVersion(idForm);
            }

            /// <summary>
            /// Duplicates the form.
            /// </summary>
            /// <param name="idForm">The id form.</param>
            /// <returns></returns>
            public Guid DuplicateForm(Guid idForm)
            {
                // Returns the Guid the form service gives for the duplicate.
                return _form.DuplicateForm(idForm);
            }

            /// <summary>
            /// Gets the form by entity.
            /// </summary>
            /// <param name="idEntity">The id entity.</param>
            /// <returns></returns>
            public Form GetFormByEntity(Guid idEntity)
            {
                return _form.GetFormByEntity(idEntity);
            }

            /// <summary>
            /// Gets the userAdminPortal Form.
            /// </summary>
            /// <param name="entityGuid">Entity GUID, empty if request applies to admin</param>
            /// <param name="authenticationType">Auth Type - PrireNor, ActiveDirectory</param>
            /// <returns>Form</returns>
            public Form GetUserAdminForm(Guid entityGuid, bool editable, string optionForm, EAuthenticationType authenticationType)
            {
                // Per the summary, an empty entity GUID means the request applies to the
                // administrator.
                return _form.GetUserAdminForm(entityGuid, editable, optionForm, authenticationType);   
            }

            /// <summary>
            /// Gets the UserPortal Preferences
            /// </summary>
            /// <returns></returns>
            public Form GetUserPreferencesForm()
            {
                return _form.GetUserPreferencesForm();
            }

            /// <summary>
            /// Gets the json formatted form
            /// </summary>
            /// <returns>String Builder</returns>
            public StringBuilder GetJsonBuilder(string displayName, Guid guidContextEnt, Guid guidScopeDef, Guid id, string typeForm)
            {
                // Returns the builder itself, so callers can keep appending before converting it
                // to a string.
                return _form.GetJsonBuilder(displayName, guidContextEnt, guidScopeDef, id, typeForm);
            }

        #endregion

        #region ITransactionManager

        /// <summary>
        /// Transaction manager
        /// </summary>
        public void BeginTransaction()
        {
            // Transaction calls reach the form service only. The query form and form class
            // services are not included in this transaction.
            _form.BeginTransaction();
        }

        /// <summary>
        /// Transaction manager
        /// </summary>
        public void Commit()
        {
            _form.Commit();
        }

        /// <summary>
        /// Transaction manager
        /// </summary>
        public void Rollback()
        {
            _form.Rollback();
        }

        /// <summary>
        /// Flag to verify if the fasade is in transaction
        /// </summary>
        public bool IsInTransaction
        {
            get
            {
                // Reflects only the form service's transaction state.
                return _form.IsInTransaction;
            }
        }

        #endregion
    }
}
