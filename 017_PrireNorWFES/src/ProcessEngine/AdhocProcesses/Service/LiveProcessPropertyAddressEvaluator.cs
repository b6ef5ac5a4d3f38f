/*
 * Adds the "addresses" behaviour for text properties, for entity properties that pass
 * IsPropertyRelatedToWfUser, and for properties with predefined values, adding it at most once per
 * call.
 */
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.PAL;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    public class LiveProcessPropertyAddressEvaluator : LiveProcessPropertyEvaluator
    {
        public LiveProcessPropertyAddressEvaluator(IBACEntityManagerUtilServices entityManagerUtil) : base(entityManagerUtil)
        {
        }

        public override void AddValueTobehaviorList(AdhocDataSchemaProperty property, List<string> behaviorList)
        {
            if (property.Type == AdhocPropertyType.Text || this.IsPropertyRelatedToWfUser(property) || this.IsPredefinedProperty(property))
            {
                behaviorList.Add("addresses");
            }
        }
    }
}
