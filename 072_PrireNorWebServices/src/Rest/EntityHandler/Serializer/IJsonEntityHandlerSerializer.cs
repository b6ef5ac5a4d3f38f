using System;
using System.Collections.Generic;
using Prirenor.UtilCommon.JSON;
using PrireNor.Web.Services.Rest.EntityHandler.Model.Response;
using PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.EntityHandler.Serializer
{
    /// <summary>
    /// Turns entity handler results into JSONObject. There is one overload per result type, so the
    /// compile-time type of the argument picks the output shape.
    /// </summary>
    public interface IJsonEntityHandlerSerializer
    {
        /// <summary>
        /// Serializes the specified response information.
        /// </summary>
        /// <param name="responseInfo">The response information.</param>
        /// <returns></returns>
        JSONObject Serialize(EntityHandlerResponseInfo responseInfo);
        /// <summary>
        /// Serializes the specified entities.
        /// </summary>
        /// <param name="Entities">The entities.</param>
        /// <returns></returns>
        JSONObject Serialize(List<EntityAdminVO> Entities);
        /// <summary>
        /// Serializes the specified result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        JSONObject Serialize(Dictionary<EntityBusinessKey, object> result);
        /// <summary>
        /// Serializes the specified result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        JSONObject Serialize(Tuple<string, List<EntityAdministrable>> result);
        /// <summary>
        /// Serializes the specified result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        JSONObject Serialize(EntityMetadata result);
    }
}
