/*
 * Declares a single post-deployment step that takes a deployment Catalog and a CConfiguration.
 */
using Prirenor.DA;
using Prirenor.MD.Deployment;

namespace Prirenor.Metadata.Adapter.Interfaces
{
    public interface IAdapterPostDeploymentService
    {
        void Execute(Prirenor.MD.Deployment.Catalog catalog, CConfiguration cConfiguration);
    }
}
