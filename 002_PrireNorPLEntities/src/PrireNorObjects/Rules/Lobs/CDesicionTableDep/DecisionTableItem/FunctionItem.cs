/*
 * Describes a callable function that a decision-table argument can hold: its id, name, return type
 * and argument list, optionally backed by a persisted Rule. When a Rule is attached, the Id, Name
 * and DisplayName getters read from it instead of the local fields, so the rule stays the source
 * of those values. FunctionManagerItem builds the built-in and library instances, and
 * FunctionParser serializes and copies them.
 */
using System;
using System.Collections.Generic;
using Vision.Defs;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class FunctionItem
    {
        private Rule _rule;
        private int _id;
        private string _name;
        private int numberOfParameters;
        private List<ArgumentItem> arguments;
        private EDataType dataType;
        private string displayName;
        private bool returnsVoid;
        private bool isLibraryRule;

        /// <summary>
        /// Empty function with no arguments and data type None. ReturnsVoid is set to false
        /// directly here rather than derived from the data type, unlike in the other constructors.
        /// </summary>
        public FunctionItem()
        {
            this._rule = null;
            this.dataType = EDataType.None;
            this.returnsVoid = false;
            this.arguments = new List<ArgumentItem>();
            this.numberOfParameters = 0;
            this.displayName = "";
            this.isLibraryRule = false;
            this._id = 0;
            this._name = "";
        }

        /// <summary>
        /// ReturnsVoid is derived from the data type and is true only for EDataType.None.
        /// NumberOfParameters is fixed from the list's count at this point, so arguments must not
        /// be null. Example: two Int arguments give NumberOfParameters 2 and ReturnsVoid false.
        /// </summary>
        public FunctionItem(int id, string name, string displayName, EDataType dataType, List<ArgumentItem> arguments, bool isLibraryRule)
        {
            this._rule = null;
            this.dataType = dataType;
            this.returnsVoid = dataType == EDataType.None;
            this.arguments = arguments;
            this.numberOfParameters = arguments.Count;
            this.displayName = displayName;
            this.isLibraryRule = isLibraryRule;
            this._id = id;
            this._name = name;
        }

        /// <summary>
        /// Id and name are copied from rule, which must be non-null. The Id, Name and DisplayName
        /// getters keep reading from the rule afterwards.
        /// </summary>
        public FunctionItem(int id, string name, string displayName, EDataType dataType, List<ArgumentItem> arguments, bool isLibraryRule, Rule rule)
        {
            this._rule = rule;
            this.dataType = dataType;
            this.returnsVoid = dataType == EDataType.None;
            this.arguments = arguments;
            this.numberOfParameters = arguments.Count;
            this.displayName = displayName;
            this.isLibraryRule = isLibraryRule;
            this._id = rule.Id;
            this._name = rule.Name;
        }

        #region Properties
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Rule Rule
        {
            get
            {
                return this._rule;
            }
            set
            {
                this._rule = value;
            }
        }

        /// <summary>
        /// Reports the count captured by the constructor; replacing Arguments later does not change
        /// it.
        /// </summary>
        public int NumberOfParameters
        {
            get
            {
                return this.numberOfParameters;
            }
        }

        public List<ArgumentItem> Arguments
        {
            get
            {
                return this.arguments;
            }
            set
            {
                this.arguments = value;
            }
        }

        public EDataType DataType
        {
            get
            {
                return this.dataType;
            }
        }

        /// <summary>
        /// Falls back to the local display name only while no Rule is attached. Assigning Rule
        /// switches this getter, Id and Name over to the rule's values.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (this._rule == null)
                {
                    return this.displayName;
                }
                else
                {
                    return this._rule.DisplayName;
                }
            }
        }

        public int Id
        {
            get
            {
                if (this._rule == null)
                {
                    return this._id;
                }
                else
                {
                    return this._rule.Id;
                }
            }
        }

        public string Name
        {
            get
            {
                if (this._rule == null)
                {
                    return this._name;
                }
                else
                {
                    return this._rule.Name;
                }
            }
        }

        /// <summary>
        /// True only when a parameterized constructor received data type None.
        /// </summary>
        public bool ReturnsVoid
        {
            get
            {
                return this.returnsVoid;
            }
        }

        /// <summary>
        /// GetLibraryFunction sets this to true for rule-backed functions, while the built-in
        /// functions are created with false.
        /// </summary>
        public bool IsLibraryRule
        {
            get
            {
                return this.isLibraryRule;
            }
        }
        #endregion
    }
}
