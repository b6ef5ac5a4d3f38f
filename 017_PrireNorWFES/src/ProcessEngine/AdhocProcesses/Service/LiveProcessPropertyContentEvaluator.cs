/*
 * Adds the "content" behaviour when the base class's content check passes; that check accepts
 * every subject-valid property plus image and file properties.
 */
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.PAL;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    public class LiveProcessPropertyContentEvaluator : LiveProcessPropertyEvaluator
    {
        public LiveProcessPropertyContentEvaluator(IBACEntityManagerUtilServices entityManagerUtil) : base(entityManagerUtil)
        {
        }

        public override void AddValueTobehaviorList(AdhocDataSchemaProperty property, List<string> behaviorList)
        {
            if (GetContentValidations(property) == true)
            {
                behaviorList.Add("content");
            }
        }
    }
}
