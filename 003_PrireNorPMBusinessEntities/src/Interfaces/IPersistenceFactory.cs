/*
 * Declares a factory that returns an IPersistenceManager for the same model and element types,
 * chosen by ApplicationType.
 */
using System;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IPersistenceFactory<TDiagramModel, TElementType>
        where TDiagramModel : IDiagramModel
        where TElementType : IComparable
    {
        IPersistenceManager<TDiagramModel, TElementType> CreatePersistenceManager(ApplicationType applicationType);
    }
}
