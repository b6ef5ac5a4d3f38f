/*
 * Stores and reads entity forms through the catalog query-language client, as the singleton facade
 * implementation. Reads either load one object by Guid or send a JSON select query built by string
 * concatenation. Each returned CatalogObject is copied into an EntityForm, with Content becoming
 * Json and Name doubling as the display name. Saves copy the other way and take the type from the
 * form itself.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.EntityForm.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog;
using Prirenor.MD.Catalog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.MD.Services.EntityForm.Services
{
    using EntityForm = Prirenor.MD.Services.EntityForm.Entities.EntityForm;

    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class EntityFormService : IEntityFormServiceFacade
    {
        #region Fields
        private ICatalogQLClientServices _catalogQlClientServices;
        #endregion

        #region Constructors
        public EntityFormService(ICatalogQLClientServices catalogQlServices)
        {
            this._catalogQlClientServices = catalogQlServices;
        }
        #endregion

        #region Methods
        public EntityForm GetById(Guid id)
        {
            // Load takes the type and the id; a null result stays null through
            // ConvertToEntityForm.
            CatalogObject catalogObject = this._catalogQlClientServices.Load(Objects.EntityForm, id);

            return ConvertToEntityForm(catalogObject);
        }

        public List<EntityForm> GetEntityFormsByParentId(Guid parentId)
        {
            // For a parent Guid P, the query asks for all data of every EntityForm object whose
            // parentId list is [P]; the enum and the Guid are spliced in through their string
            // forms.
            string query = "{\"select\": [{\"type\":\"" + Objects.EntityForm + "\", \"data\" : \"*\", \"where\": {\"parentId\":[\""+ parentId +"\"]}}]}";

            return this.GetList(query);

        }

        public bool ExistsById(Guid id)
        {
            return this._catalogQlClientServices.ExistsById(id, Objects.EntityForm);
        }

        public void Save(EntityForm entityForm)
        {
             // DisplayName and HasOverride are not written, so they do not survive a save and
             // reload.
             this._catalogQlClientServices.Save(this.ConvertToCatalogObject(entityForm));
        }
        #endregion

        /// <summary>
        /// Gets all instances of type entity form
        /// </summary>
        /// <returns></returns>
        public List<EntityForm> GetAll()
        {
            // Same query shape as GetEntityFormsByParentId, without the where clause.
            string query = "{\"select\": [{\"type\":\"" + Objects.EntityForm + "\", \"data\" : \"*\"}]}";
            return this.GetList(query);
        }

        #region Private Methods
        private EntityForm ConvertToEntityForm(CatalogObject catalogObject)
        {
            if (catalogObject == null)
                return null;

            EntityForm entityForm = new EntityForm();
            entityForm.DeployOnParent = catalogObject.DeployOnParent;
            entityForm.Id = catalogObject.Id;
            entityForm.Name = catalogObject.Name;
            entityForm.ParentId = catalogObject.ParentId;
            // DisplayName reuses Name, and HasOverride is set to false on every read.
            entityForm.DisplayName = catalogObject.Name;
            entityForm.HasOverride = false;
            entityForm.Json = catalogObject.Content;

            return entityForm;
        }

        private CatalogObject ConvertToCatalogObject(EntityForm entityForm)
        {
            if (entityForm == null)
                return null;

            return new CatalogObject()
            {
                DeployOnParent = entityForm.DeployOnParent,
                Id = entityForm.Id,
                Name = entityForm.Name,
                ParentId = entityForm.ParentId,
                Type = entityForm.Type,
                Content = entityForm.Json,
            };
        }

        /// <summary>
        /// Repeats the field mapping of ConvertToEntityForm inline, so a change to one must be made
        /// in the other.
        /// </summary>
        private List<Entities.EntityForm> GetList(string query)
        {
             List<CatalogObject> objectResults = this._catalogQlClientServices.Query(query);
            
            return
                 objectResults.Select(
                      catalogObject => new EntityForm
                              {
                                   DeployOnParent = catalogObject.DeployOnParent,
                                   Id = catalogObject.Id,
                                   Name = catalogObject.Name,
                                   ParentId = catalogObject.ParentId,
                                   DisplayName = catalogObject.Name,
                                   HasOverride = false,
                                   Json = catalogObject.Content
                              }).ToList();
        }
        #endregion
    }
}
