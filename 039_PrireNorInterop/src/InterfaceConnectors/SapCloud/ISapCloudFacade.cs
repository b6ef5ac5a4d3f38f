using System;
using PrireNor.PAL;

namespace PrireNor.Web.Interfaces.SapCloud
{
    /// <summary>
    /// Runs a SAP Cloud Platform action of a workflow step.
    /// </summary>
    public interface ISapCloudFacade
    {
        void ExecuteSapCloud(IScopeable scope, Guid sapCloudInstanceId, Guid? appEntityGuid, long idWorkItem);
    }
}
