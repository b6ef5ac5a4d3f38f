using System;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Plans.Model;

namespace PrireNor.Web.Services.Rest.Plans
{
    /// <summary>
    /// Plans of the REST services, read after checking the caller's access to the plan's case.
    /// </summary>
    public interface IPlansHandler
    {
        ParentCaseInfo GetFirstParentCaseInfo(Guid idPlan, ICredential credential);

        Plan GetPlan(Guid idPlan, ICredential credential);
    }
}
