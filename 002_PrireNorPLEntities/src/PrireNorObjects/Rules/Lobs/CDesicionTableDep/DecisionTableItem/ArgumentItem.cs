/*
 * One argument cell of a decision table. It holds a value, its data type, the text shown for it
 * and a display name, and optionally a related entity, a definition or a function. Setting
 * Definition or Function also copies that object's DataType, so the data type follows whichever of
 * the two was assigned last.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class ArgumentItem
    {
        private ICustomValue _value;
        private EDataType dataType;
        private string visibleValue;
        private string displayName;
        private Entity relatedEntity;
        private int _idRelatedEntityValue;
        private DefinitionItem definition;
        private FunctionItem function;

        public ArgumentItem()
        {
            // Defaults are no value, the Text data type, empty display strings and no related
            // entity. IdRelatedEntityValue stays 0.
            _value = null;
            dataType = EDataType.Text;
            visibleValue = "";
            displayName = "";
            relatedEntity = null;
        }

        /// <summary>
        /// This constructor leaves the related entity, definition and function unset. A null
        /// display name or value is kept as null, not turned into empty text.
        /// </summary>
        public ArgumentItem(string displayName, string sValue, EDataType dataType, ICustomValue value)
        {
            this.displayName = displayName;
            this.visibleValue = sValue;
            this.dataType = dataType;
            this._value = value;
        }

        public string DisplayName { get { return displayName; } set { displayName = value; } }

        public ICustomValue Value { get { return _value; } set { _value = value; } }

        public EDataType DataType { get { return dataType; } set { dataType = value; } }

        public string VisibleValue { get { return visibleValue; } set { visibleValue = value; } }

        public int IdRelatedEntityValue { get { return _idRelatedEntityValue; } set { _idRelatedEntityValue = value; } }

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Entity RelatedEntity { get { return relatedEntity; } set { relatedEntity = value; } }

        public DefinitionItem Definition
        { 
            get { return definition; }
            set
            {
                // Example: setting Definition with data type X, then Function with data type Y,
                // leaves DataType as Y. Assigning null clears the reference but keeps the last
                // copied type.
                definition = value;
                if(definition != null)
                {
                    dataType = definition.DataType;
                }
            }
        }

        public FunctionItem Function
        {
            get { return function; }
            set
            {
                function = value;
                if(function != null)
                {
                    dataType = function.DataType;
                }
            }
        }
    }
}
