/*
 * Contract for reading an object's deployment MetadataState by Guid and for marking lists of
 * objects' rows as in development.
 */
using System;
namespace Prirenor.MD.Deployment
{
    public interface IMetadataStateServices
    {
        /// <summary>
        /// The result is a MetadataState flags value, so several bits can combine.
        /// </summary>
        MetadataState GetDeploymentState(Guid id);
        void MarkAllProdRowsInDev(System.Collections.Generic.List<Guid> objectsId);
        void MarkAllDplyPkgRowsInDev(System.Collections.Generic.List<Guid> objectsId);
        void MarkAllDplyRowsInDev(System.Collections.Generic.List<Guid> objectsId);
        void MarkAllCancelDplyPkgRowsInDev(System.Collections.Generic.List<Guid> objectsId);
    }
}
