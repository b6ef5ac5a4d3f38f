using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.Util
{
    /// <summary>
    /// Contains functions related to collections.
    /// </summary>
    public class CollectionUtil: Prirenor.UtilCommon.CollectionUtil
    {        
    }

}
