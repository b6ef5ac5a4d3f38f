/*
 * Shared service contract for the entity adapters: building relational objects from a catalog
 * objects set, running a script on a data provider, and selecting relational objects of one type.
 * The two BuildAndAddRelationalObjectList overloads both take the target relationalObjects list as
 * a parameter. They differ in their other inputs: one takes an IRelationGuidId with explicit
 * entity, attribute and provider lists, the other an IRelationalObjectUtil.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Provider;
using System.Collections.Generic;
using Prirenor.DA;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities
{
    /// <summary>
    /// Entity common service contract declartion
    /// </summary>
    interface IEntityCommonService
    {
        /// <summary>
        /// Works from entity values; its first parameter is the existing relational object list,
        /// and it returns a list of relational objects.
        /// </summary>
        List<IRelationalObject> GetRelationalObjectsFormEntityValue(List<IRelationalObject> _relationalObjects,
                                                                                CatalogObjectsSet catalogObjectsSet,
                                                                                IRelationGuidId relationGuidId,
                                                                                CConfiguration cConfiguration);

        /// <summary>
        /// Overload that receives catalog entities, attributes and providers explicitly alongside
        /// the id relation.
        /// </summary>
        void BuildAndAddRelationalObjectList(CatalogObjectsSet catalogObjectsSet,
                                                       IRelationGuidId relationGuidId,
                                                       List<Entity> catalogEntities,
                                                       List<Attrib> catalogAttribs,
                                                       List<IRelationalObject> relationalObjects,
                                                       List<Provider.Provider> providers,
                                                       CConfiguration configuration);
        /// <summary>
        /// Overload that uses a relational object util in place of the id relation and the explicit
        /// entity, attribute and provider lists.
        /// </summary>
        void BuildAndAddRelationalObjectList(CatalogObjectsSet catalogObjectsSet,
                                                       IRelationalObjectUtil relationalObjectUtil,
                                                       List<IRelationalObject> relationalObjects,
                                                       CConfiguration configuration);

        /// <summary>
        /// execute the script
        /// </summary>
        void RunScript(IDataProvider dataProvider, string uniqueExecScript);

        /// <summary>
        /// return a list of an specific type that implements IRelationalObject
        /// </summary>
        IEnumerable<RelationalType> GetEnumerableRelationalTypeFromRelationalObjects<RelationalType>(List<IRelationalObject> relationalObjects);
    }
}
