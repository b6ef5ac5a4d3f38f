/*
 * Builds AdapterAction objects of type Delete. Build turns a ChangeSetAction into a delete action
 * by parsing its Type string into the Objects enum, wrapping its Id in a RelationalObjectForDelete
 * and asking the injected IRelationalTypes which relational type the row belongs to. The other
 * three public methods need no lookup: each wraps a given Guid with the Objects value
 * BaMultiInstanceProperty and sets a fixed relational type, and that fixed type is the only thing
 * that tells their actions apart.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    /// <summary>
    /// Registered as the default implementation with a transient lifetime, so each resolution gets
    /// a new instance; it holds nothing but the injected type lookup.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    class DeleteAdapterActionBuilder : IDeleteAdapterActionBuilder
    {
        private readonly IRelationalTypes _relationalTypes;

        public DeleteAdapterActionBuilder(IRelationalTypes relationalTypes)
        {
            _relationalTypes = relationalTypes;
        }

        public AdapterAction Build(ChangeSetAction changeSetAction)
        {
            // Enum.Parse matches member names case-sensitively and throws for a null Type or a
            // name that Objects lacks, so a bad action fails here before any AdapterAction exists;
            // a numeric string is also accepted.
            var catalogType = (Objects) Enum.Parse(typeof (Objects), changeSetAction.Type);

            // The relational type is looked up from the parsed type and the raw string Id, while
            // the relational object carries the same Id converted to a Guid.
            return new AdapterAction
                       {
                           ScriptActionType = ScriptActionType.Delete,
                           RelationalObject = GetRelationaObjectForDelete(changeSetAction),
                           RelationalType = _relationalTypes.GetType(catalogType, changeSetAction.Id)
                       };
        }

        public AdapterAction BuildConnectorPoint(Guid guidTransitionDiagram)
        {
            return new AdapterAction
                       {
                           ScriptActionType = ScriptActionType.Delete,
                           RelationalObject = new RelationalObjectForDelete
                                                  {
                                                      Id = guidTransitionDiagram,
                                                      Type = Objects.BaMultiInstanceProperty
                                                  },
                           RelationalType = typeof(TransitionDiagramRelational)
                       };
        }

        public AdapterAction BuildGroupByXpathAction(Guid guidGroupByXpath)
        {
            return new AdapterAction
                       {
                           ScriptActionType = ScriptActionType.Delete,
                           RelationalObject = new RelationalObjectForDelete
                                                  {
                                                      Id = guidGroupByXpath,
                                                      Type = Objects.BaMultiInstanceProperty
                                                  },
                           RelationalType = typeof(BaMultiInstanceGroupRelational)
                       };
        }
        public AdapterAction BuildMultiInstanceProperty(Guid multiInstancePropertyId)
        {
            return new AdapterAction
                       {
                           ScriptActionType = ScriptActionType.Delete,
                           RelationalObject = new RelationalObjectForDelete
                                                  {
                                                      Id = multiInstancePropertyId,
                                                      Type = Objects.BaMultiInstanceProperty
                                                  },
                           RelationalType = typeof(BaMultiInstancePropertyRelational)
                       };
        }

        /// <summary>
        /// Type is parsed a second time here with the same rules as in Build; new Guid throws
        /// FormatException when Id is not a valid Guid string.
        /// </summary>
        private IRelationalObject GetRelationaObjectForDelete(ChangeSetAction changeSetAction)
        {
            var catalogType = (Objects)Enum.Parse(typeof(Objects), changeSetAction.Type);

            return new RelationalObjectForDelete
                        {
                            Id = new Guid(changeSetAction.Id),
                            Type = catalogType
                        };
        }
    }
}
