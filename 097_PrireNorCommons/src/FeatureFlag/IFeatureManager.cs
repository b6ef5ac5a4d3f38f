namespace PrireNor.Commons.FeatureFlag
{
    /// <summary>
    /// Switches code paths by feature name; callers pass the name as a plain string, so the
    /// spelling must match the configured name exactly.
    /// </summary>
    public interface IFeatureManager
    {
        /// <summary>
        /// Determines whether [is enabled] [the specified feature name].
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <returns>
        /// 	<c>true</c> if [is enabled] [the specified feature name]; otherwise, <c>false</c>.
        /// </returns>
        bool IsEnabled(string featureName);
    }
}
