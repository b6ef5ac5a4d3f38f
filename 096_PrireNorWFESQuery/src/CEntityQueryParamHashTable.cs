/*
 * Keeps query parameters keyed by their attribute path, returning them typed and turning misses
 * into application errors. The typed Add takes the key from the parameter itself, and the untyped
 * Add always throws, so entries added through Add are keyed by their AttributePath.
 */
using System.Collections;

using PrireNor.Defs;
using PrireNor.Web.Interfaces.QueryEngine.Model;

using Prirenor.UtilCommon;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Summary description for CEntityQueryParamHashTable.
    /// </summary>
    internal class CEntityQueryParamHashTable : System.Collections.Hashtable
    {
        public new CQueryParam this[object oKey]
        {
            get
            {
                // A missing key and a key stored with a null value both throw here, so callers
                // check Contains first.
                if (base[oKey] != null)
                {
                    return (CQueryParam)base[oKey];
                }
                else
                {
                    throw new BaseApplicationException(BaseApplicationException.ENumberError.NOT_FOUND_QUERYIN_PARAM, string.Format(CResources.GetResourceString("CPVQueryParamHashTable_NotFound", "CEntityQueryParamHashTable - Param object not found: {0}."), oKey.ToString()));
                }
            }
        }

        public void Add(CQueryParam oValue)
        {
            if (oValue.AttributePath.Length > 0)
            {
                // base.Add goes to Hashtable's own Add, bypassing the throwing override below;
                // adding a path already present throws ArgumentException.
                base.Add(oValue.AttributePath, oValue);
            }
            else
            {
                throw new BaseApplicationException(BaseApplicationException.ENumberError.ONLY_CQUERYPARAM_TYPE, CResources.GetResourceString("CPVQueryParamHashTable_Only", "CEntityQueryParamHashTable - Only objects of type CQueryParam with AttributePath set can be added."));
            }
        }

        /// <summary>
        /// Blocks untyped inserts so a key can't differ from its parameter's AttributePath.
        /// </summary>
        public override void Add(object oKey, object oValue)
        {
            throw new BaseApplicationException(BaseApplicationException.ENumberError.NO_ADD_IN_DIRECT_EACH_ELEMENT, CResources.GetResourceString("CPVQueryParamHashTable_NoAddDirect", "CEntityQueryParamHashTable - Adding directly to this collection is forbidden."));
        }

        public override void Remove(object oKey)
        {
            base.Remove(oKey);
        }
    }
}
