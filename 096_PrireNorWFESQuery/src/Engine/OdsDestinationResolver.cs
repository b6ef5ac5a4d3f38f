/*
 * Specializes the local resolver for the ODS of type RE. Everything except the query runner is
 * inherited. GetQueryRunner builds a runner on the RE configuration derived from the constructor's
 * configuration, and the base class caches that runner.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager;
using Prirenor.Injection.Attributes;
using PrireNor.EntityManager.MD;

namespace PrireNor.WFES.Query.Engine
{
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class OdsDestinationResolver : LocalDestinationResolver
    {
        private readonly CConfiguration _originalConfiguration;
        
        public OdsDestinationResolver(IAttributeTypeManager typeManager,
            CConfiguration configuration,
            IQueryDecryptor decryptorService)
            : base(typeManager, configuration, decryptorService)
        {
            _originalConfiguration = configuration;
        }

        public override IQueryRunner GetQueryRunner()
        {
            return GetOdsQueryRunner(EOdsType.RE, _originalConfiguration);
        }
    }
}
