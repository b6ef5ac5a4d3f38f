using System;
using Prirenor.UtilCommon.JSON;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Facts.Model;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.Rest;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Entities
{
    /// <summary>
    /// Define the logic of the entity manager that is a subset of the operations that the entity manager performs.
    /// </summary>
    public interface IEntityDataManager
    {
        /// <summary>
        /// Gets the data for the specific entity template.
        /// </summary>
        /// <param name="parameters">
        ///   <c>ParameterDataCollectionsVO</c> with the relevant parameters of the collection.
        /// </param>        
        /// <param name="parameter">The parameter.</param>
        /// <param name="parameterList">The filters.</param>
        /// <param name="context">The context.</param>
        /// <param name="pag">The page.</param>
        /// <param name="pagSize">Size of the page.</param>
        CollectionsDataFiltered GetDataCollection(ParameterDataCollectionsVO parameters, ParameterVo parameter, List<Filter> parameterList, Guid context, int pag, int pagSize);

        /// <summary>
        /// Gets the data for return rte response.
        /// </summary>
        /// <param name="entityMetadata"></param>
        /// <param name="dataCollection"></param>
        /// <param name="headerAttributes"></param>
        /// <param name="pag"></param>
        /// <param name="pagSize"></param>
        /// <param name="totalRecords"></param>
        /// <returns></returns>
        CollectionsDataFiltered GetdataCollection(JSONArray entityMetadata, List<EntityTemplateData> dataCollection, List<HeaderAttribute> headerAttributes, int pag, int pagSize, int totalRecords);

        /// <summary>
        /// Gets the picture attached to an attribute.
        /// </summary>
        /// <param name="entity">The entity unique identifier.</param>
        /// <param name="surrogateKey">The surrogate key.</param>
        /// <param name="xpath">The xpath.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="hashCode">The hash code to generate caching.</param>
        /// <param name="idScope">The id scope.</param>
        /// <param name="contextXPath">The context x path.</param>
        /// <returns>A byte[].</returns>
        byte[] GetPictureBySurrogateKey(Guid entity, int surrogateKey, string xpath, int width, int height, ref string hashCode, long? idScope = null, string contextXPath = "");

        /// <summary>
        /// Gets all stake holder entities info.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        List<EntityInfoVo> GetAllStakeHolderEntitiesInfo(ICredential credential);

        /// <summary>
        /// Gets all parametric entities info.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
         List<EntityInfoVo> GetAllParametricEntitiesInfo(ICredential credential);

        /// <summary>
        /// Gets the administrable entities.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        List<EntityInfoVo> GetAdministrableEntities(ICredential credential);

        /// <summary>
        /// Gets the administrable entities.
        /// </summary>
        /// <param name="credential"></param>
        /// <returns></returns>
        List<Guid> GetAdministrableEntitiesGuids(ICredential credential);
        /// <summary>
        /// Returns the file ids held at the attribute XPath for the instance, as a single string.
        /// </summary>
        string GetFilesId(Guid entity, int surrogateKey, string xpath);
    }
}
