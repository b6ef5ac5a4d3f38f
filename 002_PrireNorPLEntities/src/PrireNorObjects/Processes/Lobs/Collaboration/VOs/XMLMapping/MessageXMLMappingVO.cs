/*
 * Holds the data for a message XML mapping: two direction flags, the mapping list, layout text, a
 * context entity, a message definition and a function list. The only constructor takes all seven
 * values and assigns each one through its property setter. Every property is a plain read/write
 * accessor with no checks, so nulls are kept as given. ContextEntity and MessageDefinitions carry
 * the persistence engine's by-id referencing attributes; the other properties carry none.
 */
using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping
{
    public class MessageXMLMappingVO : IValueObject
    {
        /// <summary>
        /// The two direction flags are independent, and nothing here stops both being true or both
        /// false.
        /// </summary>
        bool _isFromPrireNor;
        bool _isToPrireNor;
        /// <summary>
        /// The lists are stored by reference, so later changes the caller makes to a passed list
        /// show through Mappings and Functions.
        /// </summary>
        List<Mapping> _mappings;
        string _layout;
        Entity _contextEntity;
        MessageDefinition _definition;
        List<Functions> _functions;       

        #region Properties

        public bool IsFromPrireNor
        {
            get
            {
                return _isFromPrireNor;
            }
            set
            {
                _isFromPrireNor = value;
            }
        }
        public bool IsToPrireNor
        {
            get
            {
                return _isToPrireNor;
            }
            set
            {
                _isToPrireNor = value;
            }
        }
        public List<Mapping> Mappings
        {
            get
            {
                return _mappings;
            }
            set
            {
                _mappings = value;
            }
        }
        public string Layout
        {
            get
            {
                return _layout;
            }
            set
            {
                _layout = value;
            }
        }

        /// <summary>
        /// Represents the context entity based in the app entity def
        /// It's used only to create the xsl
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Entities.Entity ContextEntity
        {
            get { return _contextEntity; }
            set { _contextEntity = value; }
        }

        /// <summary>
        /// This holds a single MessageDefinition and carries the same persistence attributes as
        /// ContextEntity.
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public MessageDefinition MessageDefinitions
        {
            get { return _definition; }
            set { _definition = value; }
        }
        public List<Functions> Functions
        {
            get
            {
                return _functions;
            }
            set
            {
                _functions = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// There is no parameterless constructor, so every instance receives all seven values when
        /// it is created.
        /// </summary>
        public MessageXMLMappingVO(bool isFromPrireNor,
            bool isToPrireNor,
            List<Mapping> mappings,
            string layout,
            Entity contextEntity,
            MessageDefinition messageDefinitions,
            List<Functions> functions)
        {
            // Assigning through the properties rather than the fields means any logic later added
            // to a setter also runs at construction.
            this.IsFromPrireNor = isFromPrireNor;
            this.IsToPrireNor = isToPrireNor;
            this.Mappings = mappings;
            this.Layout = layout;
            this.ContextEntity = contextEntity;
            this.MessageDefinitions = messageDefinitions;
            this.Functions = functions;
        }

        #endregion
    }
}
