using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Constant
{
    /// <summary>
    /// Options that you can set in the Environment
    /// </summary>
    public enum EnvironmentOptionDefinition
    {
        /// <summary>
        /// Each number keys one option stored per environment.
        /// </summary>
        MetadataVersion = 1,
        LockMetadata = 2,
        EnvType = 3,
        LastMtdChangeDate = 4,
        ProjectCreatedBeforeR9 = 5,
        DependenciesCacheVersionGenerator = 6,
        /// <summary>
        /// There is no 7; a new option should not reuse 7 without knowing what it may have meant
        /// before.
        /// </summary>
        IsBaselineRestoredSuccessfully = 8,
        BaselineRestoredSuccessfullyVersion = 9
    }
}
