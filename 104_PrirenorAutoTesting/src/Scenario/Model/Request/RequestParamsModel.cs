using System.Collections.Generic;

namespace Prirenor.AutoTesting.Scenario.Model.Request
{
    /// <summary>
    /// Container of the dynamic params of the request.
    /// </summary>
    internal class RequestParamsModel : Dictionary<string, string>
    {
    }
}
