/*
 * Produces pictures for users and for image attributes of any entity, as raw bytes plus base64
 * text inside a PictureVO. Both public methods load an instance by entity name and surrogate key
 * from the default persistence manager, then pass an attribute path to BuildPicture, which asks
 * the instance for a thumbnail of that path's data at the requested size. When the instance yields
 * no image and a scope id is given, the same thumbnail is requested from that scope through the
 * injected scope manager, with the optional context path in front. GetUserPicture also copies
 * name, user name, email and domain from the WFUSER record.
 */
using PrireNor.EntityManager.DataQuery;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using Prirenor.Injection.ServiceLocator;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Services;
using System;
using Prirenor.Injection.Attributes;

namespace PrireNor.EntityManager.Services.UserPicture
{
    /// <summary>
    /// Retrieves user and entity pictures
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class UserPictureService : IUserPictureService
    {
        private readonly IScopeManager _scopeManager;

        public UserPictureService(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }

        /// <summary>
        /// Gets the user picture.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        public PictureVO GetUserPicture(int idUser, int width, int height, bool square)
        {
            IBaseEntity userEntity = GetBaseEntity("WFUSER", idUser);

            PictureVO image = BuildPicture(width, height, square, userEntity, "userPicture");
            // Id -1 always gets an empty full name instead of the record's value.
            image.FullName = idUser == -1 ? "" : (string)userEntity.getXPath("fullName");
            image.Id = idUser;
            image.UserName = (string)userEntity.getXPath("username");
            image.ContactEmail = (string)userEntity.getXPath("ContactEmail");
            image.Domain = (string)userEntity.getXPath("domain");

            return image;
        }

        /// <summary>
        /// Gets the picture.
        /// </summary>
        /// <param name="guidEnt">The GUID ent.</param>
        /// <param name="surrogateKeyValue">The surrogate key value.</param>
        /// <param name="xpath">The xpath.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        public PictureVO GetPicture(Guid guidEnt, int surrogateKeyValue, string xpath, int width, int height, long? idScope = null, string contextXPath = null)
        {
            IMetadataEntity entity = CEntityManager.GetEntity(guidEnt);
            IBaseEntity userEntity = GetBaseEntity(entity.Name, surrogateKeyValue);
            // The entity name prefix is stripped so the path is relative to the loaded instance.
            // Example: "Customer.photo" on entity Customer becomes "photo". Replace removes every
            // "Customer." in the path, not only the first one.
            string fullXPath = GetImageXPath(xpath, entity.Name);
            return BuildPicture(width, height, false, userEntity, fullXPath, idScope, contextXPath);
        }

        /// <summary>
        /// Builds the picture.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="square">if set to <c>true</c> [square].</param>
        /// <param name="_baseEntity">The base entity.</param>
        /// <param name="fullXPath">The full XPath.</param>
        /// <returns></returns>
        private PictureVO BuildPicture(int width, int height, bool square, IBaseEntity _baseEntity, string fullXPath, long? idScope = null, string contextXPath = "")
        {
            var image = new PictureVO();
            var _img = GetBytesImage(width, height, square, _baseEntity, fullXPath, idScope, contextXPath);
            image.Picture = GetImageAsString(_img);
            image.BytesData = _img;
            return image;
        }

        private byte[] GetBytesImage(int width, int height, bool square, IBaseEntity _baseEntity, string xPath, long? idScope = null, string contextXPath = "")
        {
            // Example: path "photo", 80 by 60, not square, gives "thumbnail(photo.data, 80, 60,
            // False)", since the boolean is formatted through its ToString.
            byte[] _img = (byte[])_baseEntity.getXPath(string.Format("thumbnail({0}.data, {1}, {2}, {3})", xPath, width, height, square));
            // The scope is asked only when the instance returned no image and a scope id was
            // supplied. A non-empty context path is joined in front with a dot, for example
            // "case.photo".
            if (_img == null && idScope.HasValue)
            {
                var scope = _scopeManager.getScope(idScope.Value);
                xPath = !string.IsNullOrEmpty(contextXPath) ? contextXPath + "." + xPath : xPath;
                _img = (byte[])scope.getXPath(string.Format("thumbnail({0}.data, {1}, {2}, {3})", xPath, width, height, square));
            }
            return _img;
        }

        /// <summary>
        /// Gets the base entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="surrogateKeyValue">The surrogate key value.</param>
        /// <returns></returns>
        private IBaseEntity GetBaseEntity(string entity, int surrogateKeyValue)
        {
            return ((PersistenceManager)PersistenceManagerFactory.getDefaultPersistenceManager()).find("PrireNor.EntityManager.Entities." + entity, Convert.ToInt64(surrogateKeyValue));
        }

        /// <summary>
        /// Gets the image as string.
        /// </summary>
        /// <param name="fileBytes">The file bytes.</param>
        /// <returns></returns>
        private string GetImageAsString(byte[] fileBytes)
        {
            string imageString = null;

            // Without image bytes, Picture stays null rather than empty.
            if (fileBytes != null)
            {
                imageString = Convert.ToBase64String(fileBytes);
            }

            return imageString;
        }

        /// <summary>
        /// Gets the image XPath.
        /// </summary>
        /// <param name="fullXpath">The full xpath.</param>
        /// <param name="entityName">Name of the entity.</param>
        /// <returns></returns>
        private string GetImageXPath(string fullXpath, string entityName)
        {
            string xpath = fullXpath;
            if (!string.IsNullOrEmpty(fullXpath) && !string.IsNullOrEmpty(entityName))
            {
                entityName = $"{entityName}.";
                xpath = fullXpath.Replace(entityName, "");
            }
            return xpath;
        }
    }
}
