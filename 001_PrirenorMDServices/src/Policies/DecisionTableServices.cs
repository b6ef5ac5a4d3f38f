using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;

using Prirenor.MD.Services.Policies.OverrideServices;

namespace Prirenor.MD.Services.Policies
{
    /// <summary>
    /// Service class for load, find data about decision
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class DecisionTableServices : ServiceBase<DecisionTable>, IDecisionTableServices
    {
        // Variables
        private IDecisionTableOverrideHelper _decisionTableOverrideHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="DecisionTableServices" /> class.
        /// </summary>
        /// <param name="catalogService">The catalog services.</param>
        /// <param name="decisionTableOverrideHelper">The decision table override helper.</param>
        public DecisionTableServices(ICatalogServices catalogService, IDecisionTableOverrideHelper decisionTableOverrideHelper)
            : base(catalogService)
        {
            // Override handling is delegated to the helper. This class passes itself so the helper
            // can work through the same service.
            _decisionTableOverrideHelper = decisionTableOverrideHelper;
        }

        /// <summary>
        /// Checks the current object has override
        /// </summary>
        /// <param name="obj">Object to verify</param>
        /// <returns></returns>
        public bool HasOverride(DecisionTable obj)
        {
            // Reads the flag stored on the object and does not query the store.
            return obj.HasOverride;
        }

        /// <summary>
        /// Resets the override.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public bool ResetOverride(System.Guid id)
        {
            // The result comes from the helper. This method adds nothing to it.
            return _decisionTableOverrideHelper.ResetOverrideObject(this, id);
        }
    }
}
