/*
 * Contract with one save entry point per kind of catalog object: entity values, entities, facts,
 * attributes, applications and categories. Each takes an adapter action.
 */
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    internal interface ICatalogAdapterFacade
    {
        void SaveEntityValue(AdapterAction adapterAction);
        void SaveEntity(AdapterAction adapterAction);
        void SaveFact(AdapterAction adapterAction);
        void SaveAttrib(AdapterAction adapterAction);
        void SaveApplication(AdapterAction adapterAction);
        void SaveCategory(AdapterAction adapterAction);
    }
}
