namespace PrireNor.Commons.FeatureFlag
{
    /// <summary>
    /// Process-wide holder of the IFeatureManager that answers feature-flag questions; the web
    /// application registers its manager at warm-up.
    /// </summary>
    public sealed class FeatureToggle
    {
        public static FeatureToggle Instance { get; } = new FeatureToggle();

        private IFeatureManager _manager;

        public void RegisterManager(IFeatureManager manager)
        {
            _manager = manager;
        }
    }
}
