using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.BusinessEntities.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.JSON;
using PrireNor.Authorization;
using PrireNor.Authorization.Services;
using PrireNor.Defs;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Facts.Model;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.Rest;
using PrireNor.Web.Interfaces.Services;

namespace PrireNor.Web.Services.Rest.EntityHandler
{
    /// <summary>
    /// The entity data the portal's facades read (072's multilanguage and Excel update facades): the
    /// entities of each kind from 035's entity metadata, the ones the user administers with the
    /// permissions 057 grants on them, an instance's collections through the entity templates, its
    /// pictures through the picture service and its files by XPath.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class EntityDataManager : IEntityDataManager
    {
        private readonly IEntityMDFacade _entities;
        private readonly IScopeManager _scopeManager;
        private readonly IEntityTemplateHelper _templateHelper;
        private readonly IUserPictureService _pictures;
        private readonly IEntityHelper _entityHelper;

        public EntityDataManager(IEntityMDFacade entities, IScopeManager scopeManager, IEntityTemplateHelper templateHelper,
            IUserPictureService pictures, IEntityHelper entityHelper)
        {
            _entities = entities;
            _scopeManager = scopeManager;
            _templateHelper = templateHelper;
            _pictures = pictures;
            _entityHelper = entityHelper;
        }

        /// <summary>
        /// The instances at the collection's XPath of the parameters' entity instance, as template
        /// data of the requested page.
        /// </summary>
        public CollectionsDataFiltered GetDataCollection(ParameterDataCollectionsVO parameters, ParameterVo parameter, List<Filter> parameterList, Guid context, int pag, int pagSize)
        {
            var scope = _scopeManager.createAdminScope(parameters.EntityGuid, parameters.SurrogateKey);
            var pagination = new PaginationInf(pag, pagSize, 1);
            var data = _templateHelper.GetTemplateData(scope.getXPath(parameters.Xpath), pagination, parameters);
            return new CollectionsDataFiltered(data, pagination);
        }

        public CollectionsDataFiltered GetdataCollection(JSONArray entityMetadata, List<EntityTemplateData> dataCollection, List<HeaderAttribute> headerAttributes, int pag, int pagSize, int totalRecords)
        {
            return new CollectionsDataFiltered(dataCollection, new PaginationInf(pag, pagSize, totalRecords)) { HeaderEntity = headerAttributes };
        }

        public byte[] GetPictureBySurrogateKey(Guid entity, int surrogateKey, string xpath, int width, int height, ref string hashCode, long? idScope = null, string contextXPath = "")
        {
            var picture = _pictures.GetPicture(entity, surrogateKey, xpath, width, height, idScope, contextXPath).BytesData;
            hashCode = picture == null ? string.Empty : _entityHelper.GetPictureHashCode(picture).ToString();
            return picture;
        }

        public List<EntityInfoVo> GetAllStakeHolderEntitiesInfo(ICredential credential)
        {
            return _entities.GetAllStakeHolderEntitiesInfo().Select(e => Info(e)).ToList();
        }

        public List<EntityInfoVo> GetAllParametricEntitiesInfo(ICredential credential)
        {
            return _entities.GetAllParametricEntitiesInfo().Select(e => Info(e)).ToList();
        }

        /// <summary>
        /// The administrable parametric entities whose records the user may administer (057's
        /// UserAuthorization), with what the user may do on them; adding and editing need their form.
        /// </summary>
        public List<EntityInfoVo> GetAdministrableEntities(ICredential credential)
        {
            var administered = new UserAuthorization(credential).GetAdministrableEntities().Cast<int>().ToList();
            var result = new List<EntityInfoVo>();
            foreach (var entity in _entities.GetAdministrableEntities().Where(e => administered.Contains(e.Id)))
            {
                var permissions = new CEntityAuthorizationManager(entity.Id).GetEntityPermissions(credential);
                var info = Info(entity);
                info.AllowViewData = permissions.bCanViewData;
                info.AllowEdit = permissions.bCanModifyRecords && entity.IdEditForm.HasValue;
                info.AllowAdd = permissions.bCanCreateRecords && (entity.IdAddForm ?? entity.IdEditForm).HasValue;
                info.AllowDelete = permissions.bCanDeleteRecords && entity.AllowDelete;
                result.Add(info);
            }

            return result;
        }

        public List<Guid> GetAdministrableEntitiesGuids(ICredential credential)
        {
            return GetAdministrableEntities(credential).Select(e => e.Guid).ToList();
        }

        /// <summary>The ids of the files at the attribute XPath of the instance, separated by commas.</summary>
        public string GetFilesId(Guid entity, int surrogateKey, string xpath)
        {
            var value = _scopeManager.createAdminScope(entity, surrogateKey).getXPath(xpath);
            var files = value is ArrayList list ? list.OfType<IBaseEntity>() : new[] { value as IBaseEntity }.Where(f => f != null);
            return string.Join(",", files.Select(f => f.getId()));
        }

        private static EntityInfoVo Info(Entity entity)
        {
            return new EntityInfoVo
            {
                Guid = entity.Guid,
                Name = entity.Name,
                DisplayName = entity.DisplayName,
                IdDisplayForm = entity.IdDisplayForm,
                IdAddForm = entity.IdAddForm ?? entity.IdEditForm,
                IdEditForm = entity.IdEditForm
            };
        }
    }
}
