using System;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
namespace Prirenor.MD.Services.Policies
{
    /// <summary>
    /// Provides a interface for Override help services
    /// </summary>
    /// <typeparam name="MDObject">The class type for meta dada</typeparam>
    /// <typeparam name="MDServices">The meta dada service type</typeparam>
    public interface IOverrideHelper<MDObject, MDServices>
        where MDObject : IMetadataObject
        where MDServices : ICrudServices<MDObject>, IOverrideServices<MDObject>
    {
        /// <summary>
        /// verify if the given parent has children with override enabled
        /// </summary>
        /// <param name="manager">the metada services for the given parent parameter</param>
        /// <param name="idParent">the parent object</param>
        /// <returns>true when the given parent has at least children with override enbled, false otherwise</returns>
        bool HaveChildrenOverrideMode(MDServices manager, Guid idParent);

        /// <summary>
        /// Disables overriden to children given a parent object
        /// </summary>
        /// <param name="manager">the meta data manager of the parameter object</param>
        /// <param name="idParentObject">the idparen object</param>
        /// <returns>true when the method finish, false otherwise</returns>
        bool ResetOverrideChildrenByParentId(MDServices manager, Guid idParentObject);
        /// <summary>
        /// Disables override on the single object with this id, using the given manager.
        /// </summary>
        bool ResetOverrideObject(MDServices manager, Guid idObject);
    }
}
