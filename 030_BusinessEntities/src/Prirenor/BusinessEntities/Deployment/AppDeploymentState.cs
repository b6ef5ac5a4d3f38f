using System;

namespace Prirenor.BusinessEntities.Deployment
{
    /// <summary>
    /// Deployment flags of an application (its dplyApplication column): a value can carry several.
    /// </summary>
    [Flags]
    public enum AppDeploymentState
    {
        None = 0,
        Applied = 1,
        AppliedWithErrors = 2,
        Downgraded = 4
    }
}
