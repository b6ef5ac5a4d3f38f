/*
 * Holds a literal value of a primitive type, a DateTime or a string for a decision-table argument.
 * It is tagged with an EDataType and always reports CustomType.Simple.
 */
using System;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    internal class SimpleTypeValue : ICustomValue
    {
        private object _value;
        private EDataType _dataType;

        #region ICustomValue Members

        public object Value
        {
            get
            {
                return _value;
            }
            // Assigning any other type, including null, throws ArgumentException. The value is not
            // checked against DataType, so an int can sit under any data type tag.
            set
            {
                if (!ValidateTypeData(value))
                {
                    throw new ArgumentException("Must be SimpleTypeValue");
                }
                _value = value;
            }
        }

        public EDataType DataType
        {
            get
            {
                return this._dataType;
            }
            set
            {
                this._dataType = value;
            }
        }

        public PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.CustomType CustomType
        {
            get
            {
                return PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.CustomType.Simple;
            }
        }

        #endregion

        private bool ValidateTypeData(object value)
        {
            // Examples: 5, "5" and 2.5m are accepted. A byte, an enum value or any other object is
            // rejected, because each is-check matches only its exact boxed type.
            if (value is bool ||
                value is char ||
                value is DateTime ||
                value is decimal ||
                value is double ||
                value is short ||
                value is int ||
                value is long ||
                value is float ||
                value is string ||
                value is ushort ||
                value is uint ||
                value is ulong)
            {
                return true;
            }
            return false;
        }
    }
}
