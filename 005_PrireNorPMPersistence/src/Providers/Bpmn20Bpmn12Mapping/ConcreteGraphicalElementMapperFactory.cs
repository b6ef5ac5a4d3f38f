/*
 * Chooses the mapper that converts a graphical element between the BPMN 1.2 and BPMN 2.0 entity
 * models, given the element type from either model. The constructor builds a fixed table of rows.
 * Each row pairs a 1.2 type, a 2.0 type and a mapper type. The constructor checks the 2.0 and
 * mapper types, then indexes the same row objects in two dictionaries, one per model.
 * GetMapperFromBpmn12 and GetMapperFromBpmn20 find a row, resolve its mapper from the injection
 * container on first use and cache it on the row, so a mapper resolved through one model's lookup
 * is reused by the other's. AllMappers runs every 1.2 key through GetMapperFromBpmn12 once to
 * collect the mappers.
 */
#pragma warning disable 1591

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    using System;
    using System.Collections.Generic;

    using PrireNor.Commons;
    using PrireNor.Commons.DependencyInjection;
    using Prirenor.Injection.Attributes;
    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
    using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;

    [DefaultInterfaceImplementation]
    internal class ConcreteGraphicalElementMapperFactory : IConcreteGraphicalElementMapperFactory
    {
        #region Constructors

        /// <summary>
        /// The table is built here, so a bad row fails at construction with InvalidCastException.
        /// Both dictionaries exist before any lookup or any read of AllMappers can use them.
        /// </summary>
        public ConcreteGraphicalElementMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            // Kept for resolving mapper types later; no mapper is resolved during construction.
            this._injectionContainer = injectionContainer;

            this.InitializeTypes();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Built on first read and cached. Every later read returns that same list object, so a
        /// caller that changes it changes what later callers see. Reading it also fills the mapper
        /// cache of each row the lookups reach.
        /// </summary>
        public List<IConcreteGraphicalElementMapper> AllMappers
        {
            get
            {
                if (this._allMappers == null)
                {
                    // Makes nine calls, one per 1.2 key, with the same type checks and caching as
                    // any other lookup. The same mapper type can come back more than once, because
                    // FlowElementMapper is named by three rows and ArtifactMapper by two.
                    this._allMappers = this._concreteBpmn12Types.Keys.ConvertAllEnumerable(bpmnKey => this.GetMapperFromBpmn12(bpmnKey));

                    // The call's return value is not used, so only changes it makes to this list
                    // itself take effect, and they are made before the list is first handed out.
                    MappingUtil.RemoveDuplicatesFromlist(this._allMappers);
                }

                return this._allMappers;
            }
        }
        #endregion

        #region Private Fields

        private readonly DependencyInjectionContainer _injectionContainer;
        /// <summary>
        /// Null until AllMappers is first read.
        /// </summary>
        private List<IConcreteGraphicalElementMapper> _allMappers;
        /// <summary>
        /// Keyed by each row's 1.2 type and built from the same row objects as
        /// _concreteBpmn20Types, so a mapper cached on a row serves lookups from both models.
        /// </summary>
        private Dictionary<Type, ConcreteType> _concreteBpmn12Types;
        /// <summary>
        /// Keyed by each row's 2.0 type.
        /// </summary>
        private Dictionary<Type, ConcreteType> _concreteBpmn20Types;
        #endregion

        #region Private Methods

        /// <summary>
        /// Only the 2.0 and mapper types are checked here; the 1.2 types are checked on each call
        /// to GetMapperFromBpmn12. The dictionaries are assigned only after both checks pass.
        /// </summary>
        private void InitializeTypes()
        {
            // One row per supported element kind. The nine 1.2 types all differ and the nine 2.0
            // types all differ, as the two dictionaries need them as keys, so a new row must keep
            // its types unique on each side. A mapper type may appear in several rows; Association
            // and Artifact both use ArtifactMapper.
            List<ConcreteType> concreteTypes = new List<ConcreteType>
                                               {
                                                   new ConcreteType
                                                   {
                                                       Bpmn12Type =
                                                           typeof(Pool),
                                                       Bpmn20Type =
                                                           typeof(
                                                               Participant),
                                                       ConcreteActivityMapperType =
                                                           typeof(
                                                               ParticipantMapper)
                                                   },
                                                   new ConcreteType
                                                   {
                                                       Bpmn12Type =
                                                           typeof(BusinessEntities.BPMN.Lane),
                                                       Bpmn20Type =
                                                           typeof(
                                                               BusinessEntities.BPMN20.Lane),
                                                       ConcreteActivityMapperType =
                                                           typeof(
                                                               LaneMapper)
                                                   },
                                                   new ConcreteType
                                                   {
                                                       Bpmn12Type =
                                                           typeof(BusinessEntities.BPMN.Milestone),
                                                       Bpmn20Type =
                                                           typeof(
                                                               BusinessEntities.BPMN20.Milestone),
                                                       ConcreteActivityMapperType =
                                                           typeof(
                                                               MilestoneMapper)
                                                   },
                                                   new ConcreteType
                                                   {
                                                       Bpmn12Type =
                                                           typeof(BusinessEntities.BPMN.Association),
                                                       Bpmn20Type =
                                                           typeof(BusinessEntities.BPMN20.Association),
                                                       ConcreteActivityMapperType =
                                                           typeof(
                                                               Bpmn20Bpmn12Mapping.Artifacts.ArtifactMapper)
                                                   },
                                                   new ConcreteType
                                                   {
                                                       Bpmn12Type =
                                                           typeof(BusinessEntities.BPMN.Artifact),
                                                       Bpmn20Type =
                                                           typeof(BusinessEntities.BPMN20.Artifact),
                                                       ConcreteActivityMapperType =
                                                           typeof(
                                                               Bpmn20Bpmn12Mapping.Artifacts.ArtifactMapper)
                                                   },
                                                   new ConcreteType
                                                   {
                                                       Bpmn12Type =
                                                           typeof(BusinessEntities.BPMN.MessageFlow),
                                                       Bpmn20Type =
                                                           typeof(
                                                               BusinessEntities.BPMN20.MessageFlow),
                                                       ConcreteActivityMapperType =
                                                           typeof(
                                                               MessageFlowMapper)
                                                   },
                                                   new ConcreteType
                                                   {
                                                       Bpmn12Type =
                                                           typeof(BusinessEntities.BPMN.DataObject),
                                                       Bpmn20Type =
                                                           typeof(
                                                               BusinessEntities.BPMN20.DataObject),
                                                       ConcreteActivityMapperType =
                                                           typeof(
                                                               Bpmn20Bpmn12Mapping.FlowElements.FlowElementMapper)
                                                   },
                                                   new ConcreteType
                                                   {
                                                       Bpmn12Type =
                                                           typeof(FlowObject),
                                                       Bpmn20Type =
                                                           typeof(
                                                               FlowElement),
                                                       ConcreteActivityMapperType =
                                                           typeof(
                                                               Bpmn20Bpmn12Mapping.FlowElements.FlowElementMapper)
                                                   },
                                                   new ConcreteType
                                                   {
                                                       Bpmn12Type =
                                                           typeof(BusinessEntities.BPMN.SequenceFlow),
                                                       Bpmn20Type =
                                                           typeof(
                                                               BusinessEntities.BPMN20.SequenceFlow),
                                                       ConcreteActivityMapperType =
                                                           typeof(
                                                               Bpmn20Bpmn12Mapping.FlowElements.FlowElementMapper)
                                                   },
                                               };

            // IsSubclassOf is false for GraphicalElementBase itself, so a row cannot use the base
            // class as its 2.0 type.
            if (!concreteTypes.TrueForAll(
               concreteType =>
                   concreteType.Bpmn20Type.IsSubclassOf(
                       typeof(GraphicalElementBase))))
            {
                throw new InvalidCastException(
                    "All key types must implement GraphicalElementBase");
            }

            // IsAssignableFrom accepts any type that implements the interface. Whether the
            // container can actually resolve the type only shows at the first lookup of that row.
            if (
                !concreteTypes.TrueForAll(
                    concreteType =>
                        typeof(IConcreteGraphicalElementMapper).IsAssignableFrom(
                            concreteType.ConcreteActivityMapperType)))
            {
                throw new InvalidCastException("All adapter types must be subclasses of IConcreteGraphicalElementMapper");
            }

            this._concreteBpmn12Types = concreteTypes.EnumerableToDictionary(type => type.Bpmn12Type);
            this._concreteBpmn20Types = concreteTypes.EnumerableToDictionary(type => type.Bpmn20Type);
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// A row of the table. ConcreteGraphicalElementMapper is a cache slot that stays null until
        /// the first lookup through either dictionary resolves the mapper type.
        /// </summary>
        private class ConcreteType
        {
            #region Public Properties

            /// <summary>
            /// Key in _concreteBpmn12Types; it is not validated at construction.
            /// </summary>
            public Type Bpmn12Type { get; set; }

            /// <summary>
            /// Key in _concreteBpmn20Types; it must derive from GraphicalElementBase.
            /// </summary>
            public Type Bpmn20Type { get; set; }

            /// <summary>
            /// Resolved from the container on first lookup; it must implement
            /// IConcreteGraphicalElementMapper.
            /// </summary>
            public Type ConcreteActivityMapperType { get; set; }

            public IConcreteGraphicalElementMapper ConcreteGraphicalElementMapper { get; set; }
            #endregion
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Picks a row by one of two rules below, then returns the row's cached mapper, resolving
        /// it first if it is not yet cached.
        /// </summary>
        public IConcreteGraphicalElementMapper GetMapperFromBpmn12(Type bpmn12Type)
        {
            // GraphicalElement itself fails this check too, since IsSubclassOf excludes the type
            // itself.
            if (!bpmn12Type.IsSubclassOf(typeof(GraphicalElement)))
            {
                throw new ArgumentException("Invalid base type", "bpmn12Type");
            }

            // The branch GetImmediateSubClass reports for this type relative to GraphicalElement.
            // Most types are looked up by this branch, so a subclass with no row of its own still
            // reaches the row for its branch.
            Type usableType = bpmn12Type.GetImmediateSubClass(typeof(GraphicalElement));

            ConcreteType concreteType;
            // For the Swimlane and ConnectingObject branches, and for the 1.2 DataObject, the
            // exact type is looked up instead of the branch, so such a type is only served when it
            // has its own row. DataObject is compared by exact type, so a subclass of DataObject
            // takes the branch path instead.
            if (usableType == typeof(Swimlane) || usableType == typeof(ConnectingObject) || bpmn12Type == typeof(BusinessEntities.BPMN.DataObject))
            {
                this._concreteBpmn12Types.TryGetValue(bpmn12Type, out concreteType);
            }
            else if (!this._concreteBpmn12Types.TryGetValue(usableType, out concreteType))
            {
                // Reached on the branch path when the branch has no row. It is raised as
                // ArgumentNullException, and the message names the requested type, not the branch.
                throw new ArgumentNullException(string.Format("GaphicalElement type {0} not supported.", bpmn12Type));
            }

            // The first lookup through either dictionary resolves the mapper and stores it on the
            // row. Later lookups of any type that leads to this row reuse that instance.
            if (concreteType.ConcreteGraphicalElementMapper == null)
            {
                concreteType.ConcreteGraphicalElementMapper =
                    (IConcreteGraphicalElementMapper)
                    this._injectionContainer.Container.Resolve(concreteType.ConcreteActivityMapperType);
            }

            return concreteType.ConcreteGraphicalElementMapper;
        }

        /// <summary>
        /// Follows the same pattern as GetMapperFromBpmn12, but every 2.0 type is looked up by the
        /// branch GetImmediateSubClass reports below GraphicalElementBase, with no exact-type
        /// cases. A row is therefore reached only through types whose branch equals that row's 2.0
        /// type.
        /// </summary>
        public IConcreteGraphicalElementMapper GetMapperFromBpmn20(Type bpmn20Type)
        {
            // GraphicalElementBase itself also fails this check.
            if (!bpmn20Type.IsSubclassOf(typeof(GraphicalElementBase)))
            {
                throw new ArgumentException("Invalid base type", "bpmn20Type");
            }

            Type usableType = bpmn20Type.GetImmediateSubClass(typeof(GraphicalElementBase));

            ConcreteType concreteType;
            if (!this._concreteBpmn20Types.TryGetValue(usableType, out concreteType))
            {
                // Raised as ArgumentNullException, with a message naming the requested type rather
                // than its branch.
                throw new ArgumentNullException(string.Format("GraphicalElementBase type {0} not supported.", bpmn20Type));
            }

            // Uses the same cache slot as GetMapperFromBpmn12, since both dictionaries hold the
            // same row objects.
            if (concreteType.ConcreteGraphicalElementMapper == null)
            {
                concreteType.ConcreteGraphicalElementMapper = (IConcreteGraphicalElementMapper)this._injectionContainer.Container.Resolve(concreteType.ConcreteActivityMapperType);
            }

            return concreteType.ConcreteGraphicalElementMapper;
        }
        #endregion
    }
}

#pragma warning restore 1591
