/*
 * Public contract that saves an application or a category supplied as a deployment catalog.
 */
using Prirenor.MD.Deployment;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories
{
    public interface IApplicationAndCategoryAdapterForStudio
    {
        void SaveApplication(MD.Deployment.Catalog catalog);
        void SaveCategory(MD.Deployment.Catalog catalog);
    }
}
