using Newtonsoft.Json.Linq;
using PrireNor.EntityManager;
using Prirenor.Metadata.Process.AdHoc;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
    /// <summary>
    /// The part of the solver that AppendProcessData calls for catalog-list and domain properties.
    /// </summary>
    internal partial class ProcessDataSolver
    {
        /// <summary>
        /// The value of a catalog-list or domain property is the key of a record of the related
        /// entity; the column shows that record's display attribute (localized). The text is kept
        /// per property and key, so each record is read once per solver. No value gives null.
        /// </summary>
        private object SolveEntity(AdhocDataSchemaProperty property, JToken json)
        {
            JToken token = json[property.Name];
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }

            object key = token.Type == JTokenType.Integer ? (object)token.Value<long>() : token.ToString();
            string cacheKey = property.Name + ":" + key;
            string text;
            if (!entityValueCache.TryGetValue(cacheKey, out text))
            {
                CEntity record = CEntityManager.GetEntity(GetCEntity(property), key);
                text = record?.DisplayAttribValue ?? string.Empty;
                entityValueCache[cacheKey] = text;
            }

            return text;
        }
    }
}
