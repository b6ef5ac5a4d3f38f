/*
 * Contract that saves an entity, or an entity value, supplied as a deployment catalog.
 */
using Prirenor.MD.Deployment;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities
{
    interface IEntityAdapterForStudio
    {
        void SaveEntityValue(MD.Deployment.Catalog catalog);
        void Save(MD.Deployment.Catalog catalog);
    }
}
