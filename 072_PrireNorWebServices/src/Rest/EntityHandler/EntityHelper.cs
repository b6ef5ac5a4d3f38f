using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using Prirenor.Injection.Attributes;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.PAL;

namespace PrireNor.Web.Services.Rest.EntityHandler
{
    /// <summary>
    /// Entity look-ups of the portal's entity and template facades, handed on to 035's entity manager
    /// (ids and guids, an instance's attribute, an instance's guid) and scopes (the pictures of cases).
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EntityHelper : IEntityHelper
    {
        private readonly IScopeManager _scopeManager;
        private readonly IBACEntityManagerUtilServices _entityManagerUtil;

        public EntityHelper(IScopeManager scopeManager, IBACEntityManagerUtilServices entityManagerUtil)
        {
            _scopeManager = scopeManager;
            _entityManagerUtil = entityManagerUtil;
        }

        /// <summary>
        /// The images of cases: <paramref name="entityParams"/> is a JSON array of {"idCase", "xpath"};
        /// each picture is the file at the XPath of the case's data (Base64), or none.
        /// </summary>
        public List<CasesImagesVO> GetImageFormXpath(string entityParams)
        {
            var images = new List<CasesImagesVO>();
            foreach (JObject item in JArray.Parse(entityParams))
            {
                var idCase = (int)item["idCase"];
                var data = _scopeManager.getCaseScope(idCase).getXPath((string)item["xpath"] + ".data");
                var bytes = data as byte[] ?? (data is sbyte[] signed ? (byte[])(Array)signed : null);
                images.Add(new CasesImagesVO { Id = idCase, Picture = bytes == null ? null : Convert.ToBase64String(bytes) });
            }

            return images;
        }

        /// <summary>A hash of the picture's bytes (a cache key: equal pictures give equal codes).</summary>
        public int GetPictureHashCode(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToInt32(md5.ComputeHash(bytes), 0);
            }
        }

        public int GetEntityIdFromGuid(Guid guidEntity)
        {
            return CEntityManager.GetEntityIdFromGuid(guidEntity);
        }

        public Guid GetEntityGuidFromId(int idEntity)
        {
            return CEntityManager.GetEntityGuidFromId(idEntity);
        }

        public object GetEntity(int idEntity)
        {
            return CEntityManager.GetEntity(idEntity);
        }

        public object GetEntityInstanceAttibValue(int idEntity, long surrogateKey, string attributeName)
        {
            return CEntityManager.GetEntity(idEntity, surrogateKey).Attributes[attributeName].Value;
        }

        public Guid GetGuidById(Guid entityGuid, long surrogateKeyValue)
        {
            return _entityManagerUtil.GetGuidById(entityGuid, surrogateKeyValue);
        }
    }
}
