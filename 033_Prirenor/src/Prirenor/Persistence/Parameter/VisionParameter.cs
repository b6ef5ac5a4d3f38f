/*
 * A mutable holder for one SQL parameter: its name, data type, size, value, nullability and column
 * name, each kept in a private field behind a plain get/set property. ReflectionUtil creates these
 * for entity columns and for literals it lifts out of parsed filters.
 */
using System;
using Prirenor.DA.Defs;

namespace Prirenor.Persistence.Parameter
{
    public class VisionParameter
    {
        #region Fields

        private string parameterName;
        private EDataType dataType;
        /// <summary>
        /// In ReflectionUtil, -1 comes from column metadata for a variable-length type with no
        /// declared size, and is then replaced by the value's length (at least 1).
        /// </summary>
        private int size;
        private object value;
        /// <summary>
        /// When ParseWhereFilter finds a caller-supplied parameter with this set, it swaps the
        /// placeholder for a null literal and drops the parameter.
        /// </summary>
        private bool nullable;
        private string columnName;

        #endregion Fields

        #region Properties

        public string ParameterName
        {
            get
            {
                return this.parameterName;
            }

            set
            {
                this.parameterName = value;
            }
        }

        public EDataType DataType
        {
            get
            {
                return this.dataType;
            }

            set
            {
                this.dataType = value;
            }
        }

        public int Size
        {
            get
            {
                return this.size;
            }

            set
            {
                this.size = value;
            }
        }

        public object Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }

        public bool Nullable
        {
            get
            {
                return this.nullable;
            }

            set
            {
                this.nullable = value;
            }
        }

        public string ColumnName
        {
            get
            {
                return this.columnName;
            }

            set
            {
                this.columnName = value;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Leaves every field at its default, for callers that fill the properties one at a time,
        /// as GetParameters does.
        /// </summary>
        public VisionParameter()
        {
        }

        /// <summary>
        /// Sets Nullable to false and leaves ColumnName null.
        /// </summary>
        public VisionParameter(string parameterName, EDataType dataType, int size, object value)
        {
            this.parameterName = parameterName;
            this.dataType = dataType;
            this.size = size;
            this.value = value;
            this.nullable = false;
        }

        /// <summary>
        /// Same as the four-argument form, but Nullable is passed in; ColumnName stays null.
        /// </summary>
        public VisionParameter(string parameterName, EDataType dataType, int size, bool nullable, object value)
        {
            this.parameterName = parameterName;
            this.dataType = dataType;
            this.size = size;
            this.value = value;
            this.nullable = nullable;
        }

        #endregion Constructors
    }
}
