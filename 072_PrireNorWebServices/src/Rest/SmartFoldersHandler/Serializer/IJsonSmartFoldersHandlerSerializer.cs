/*
 * Offers three Serialize overloads that turn an operation outcome, a list of user folder VOs or a
 * list of simple smart folder definitions into a JSONObject.
 */
using Prirenor.UtilCommon.JSON;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Serializer
{
    public interface IJsonSmartFoldersHandlerSerializer
    {
        JSONObject Serialize(bool operationExecuted);
        JSONObject Serialize(List<PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.ValueObject.SmartFolderVO> userSmartFolder);
        JSONObject Serialize(List<Prirenor.BusinessEntities.SmartFolders.SmartFolderDefinition> smartFolderDef);
    }
}
