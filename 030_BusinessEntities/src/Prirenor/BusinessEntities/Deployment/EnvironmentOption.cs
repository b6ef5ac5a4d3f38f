/*
 * Maps a named option row in BADPLENVOPTION that carries an int, a string and a date value side by
 * side. Id is the primary key but is not marked IsDbGenerated, so the caller must choose and
 * assign it before inserting.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment {
    [Table(Name = "BADPLENVOPTION")]
    public class EnvironmentOption
    {
        private int _id;

        private string _name;

        private int _intValue;

        private string _stringValue;

        /// <summary>
        /// Initialized here because DateTime.MinValue, the default a DateTime field would otherwise
        /// take, lies below the range SQL Server's datetime accepts.
        /// </summary>
        private System.DateTime _dateValue = System.Data.SqlTypes.SqlDateTime.MinValue.Value;

        public EnvironmentOption()
        {
        }

        [Column(Name = "idEnvOption", IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        [Column(Name = "eoName", CanBeNull = false)]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        [Column(Name = "eoIntValue")]
        public int IntValue
        {
            get
            {
                return this._intValue;
            }
            set
            {
                this._intValue = value;
            }
        }

        /// <summary>
        /// CanBeNull = false and the field has no initializer, so a string, even an empty one, has
        /// to be assigned before the option is saved.
        /// </summary>
        [Column(Name = "eoStrValue", CanBeNull = false)]
        public string StringValue
        {
            get
            {
                return this._stringValue;
            }
            set
            {
                this._stringValue = value;
            }
        }

        /// <summary>
        /// Non-nullable; an option with no date still writes SqlDateTime.MinValue, the earliest value
        /// SQL Server's datetime type accepts.
        /// </summary>
        [Column(Name = "eoDateValue")]
        public System.DateTime DateValue
        {
            get
            {
                return this._dateValue;
            }
            set
            {
                this._dateValue = value;
            }
        }
    }
}
