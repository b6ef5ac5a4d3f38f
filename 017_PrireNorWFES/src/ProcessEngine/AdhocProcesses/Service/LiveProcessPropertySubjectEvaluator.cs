/*
 * Adds the "subject" behaviour for properties with predefined values, for basic types, and for
 * Entity or EntityCollection properties whose related entity is of Parameter or System type.
 */
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.PAL;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    public class LiveProcessPropertySubjectEvaluator : LiveProcessPropertyEvaluator
    {
        public LiveProcessPropertySubjectEvaluator(IBACEntityManagerUtilServices entityManagerUtil) : base(entityManagerUtil)
        {
        }

        public override void AddValueTobehaviorList(AdhocDataSchemaProperty property, List<string> behaviorList)
        {
            if (GetSubjectValidations(property) == true)
            {
                behaviorList.Add("subject");
            }
           
        }
    }
}
