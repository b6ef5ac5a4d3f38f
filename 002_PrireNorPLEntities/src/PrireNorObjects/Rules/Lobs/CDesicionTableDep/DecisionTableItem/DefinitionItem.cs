/*
 * Describes what a decision table column reads or writes: display name, description, data type,
 * destination use, and an optional related entity and id value. It can be backed by a rule
 * Definition. When a Definition is present, DisplayName and Description come from it and the local
 * strings are ignored. Data type and use always come from the local fields.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;
using Definition = PrireNor.PL.Entities.PrireNorObjects.Rules.Definition;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class DefinitionItem
    {
        private string displayName;
        private string description;
        private Vision.Defs.EDataType dataType;
        private EDestinationUse use;
        private int _idRelatedEntityValue;
        private Entity _idRelatedEntity;
        private Definition _definition;

        public DefinitionItem()
        {
            _definition = null;
            displayName = "";
            description = "";
            dataType = Vision.Defs.EDataType.Text;
            // The parameterless default has no Definition, empty strings, the Text type and
            // EDestinationUse.Get. IdRelatedEntityValue stays 0.
            use = EDestinationUse.Get;
            _idRelatedEntity = null;
        }

        public DefinitionItem(Definition def, string displayName, string description,
                              Vision.Defs.EDataType dataType, EDestinationUse use,Entity idRelatedEntity,int idRelatedEntityValue)
        {
            _definition = def;

            this.displayName = displayName;
            this.description = description;
            this.dataType = dataType;
            this.use = use;
            _idRelatedEntity = idRelatedEntity;
            _idRelatedEntityValue = idRelatedEntityValue;
        }

        public string DisplayName
        {
            // Example: with a Definition whose definitionDisplayName is "Amount", DisplayName
            // returns "Amount" even if the constructor was given another name. Description follows
            // the same rule.
            get { return _definition != null ? _definition.definitionDisplayName : displayName; }
        }

        public string Description
        {
            get { return _definition != null ? _definition.definitionDescription : description; }
        }

        public int IdRelatedEntityValue { get { return _idRelatedEntityValue; } set { _idRelatedEntityValue = value; } }

        public Vision.Defs.EDataType DataType
        {
            get { return dataType; }
        }

        public EDestinationUse Use
        {
            get { return use; }
        }

        /// <summary>
        /// Both reference properties are marked to be stored by id without the reference relation.
        /// Only IdRelatedEntityValue can change after construction.
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Entity IdRelatedEntity { get { return _idRelatedEntity; } }

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Definition Definition
        {
            get { return _definition; }
        }
    }
}
