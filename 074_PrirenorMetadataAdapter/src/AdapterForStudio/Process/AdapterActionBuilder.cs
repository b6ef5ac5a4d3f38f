using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.ScopeDefinition.Mappers;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    class AdapterActionBuilder : IAdapterActionBuilder
    {
        private readonly IAdapterMapperFactory _adapterMapperFactory;

        public AdapterActionBuilder(IAdapterMapperFactory adapterMapperFactory)
        {
            _adapterMapperFactory = adapterMapperFactory;
        }

        /// <summary>
        /// Generates an Adapter Action for a CatalogObject retrieved from Catalog DB.
        /// The Adapter Action contains a reference of a Relational Object, which
        /// is loaded with the information that is correspond to the specific
        /// Catalog Object. This method uses the Factory pattern for getting
        /// the Adapter Mappers. For each Catalog object related to a different
        /// Relational Object, the factory will return the correct Adapter Mapper
        /// </summary>
        /// <param name="adapterActions">list of AdapterActions the new action is added to</param>
        /// <param name="catalogObject">Catalog Object</param>
         public void BuildAdpaterAction(List<AdapterAction> adapterActions, MetadataObjectAdapter catalogObject)
         {
             // The mapper is looked up by the object's runtime type; when no mapper is registered
             // nothing is added and no error is raised.
             IAdapterMapper<IRelationalObject> mapperObjectRelational;
             if(_adapterMapperFactory.TryGetInstance(catalogObject.GetType(), out mapperObjectRelational))
             {
                 adapterActions.Add(new AdapterAction
                                        {
                                            ScriptActionType = ScriptActionType.Merge,
                                            RelationalObject = mapperObjectRelational.BuildRelationalObjects(new List<MetadataObjectAdapter> {catalogObject}).FirstOrDefault()
                                        });
             }
         }
    }
}
