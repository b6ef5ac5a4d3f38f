namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;

    /// <summary>
    /// Class that contains the information associated with a case log details.
    /// </summary>
    public class CaseActivityDetailLogVO
    {
        /// <summary>
        /// Holds the id workItem from 
        /// </summary>
        private long _idWorkItemFrom;

        /// <summary>
        /// Holds the id entity
        /// </summary>
        private int _idEntity;

        /// <summary>
        /// Holds the entity name
        /// </summary>
        private string _entityName;

        /// <summary>
        /// Holds the id attribute
        /// </summary>
        private int _idAttrib;

        /// <summary>
        /// Holds the attribute name
        /// </summary>
        private string _attribName;

        /// <summary>
        /// Holds the value
        /// </summary>
        private string _value;

        /// <summary>
        /// Holds the date entry.
        /// </summary>
        private DateTime _dateEntry;

        /// <summary>
        /// Holds the header.
        /// </summary>
        private string _header;

        /// <summary>
        /// Gets or sets the id workItem from value.
        /// </summary>
        /// <value>The id workItem from value.</value>
        public long IdWorkitemFrom
        {
            // Long to match the work item identifiers used elsewhere, while entity and attribute
            // identifiers are int.
            get { return this._idWorkItemFrom; }
            set { this._idWorkItemFrom = value; }
        }

        /// <summary>
        /// Gets or sets the id entity.
        /// </summary>
        /// <value>The id entity.</value>
        public int IdEntity
        {
            get { return this._idEntity; }
            set { this._idEntity = value; }
        }

        /// <summary>
        /// Gets or sets the entity name.
        /// </summary>
        /// <value>The entity name.</value>
        public string EntityName
        {
            get { return this._entityName; }
            set { this._entityName = value; }
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>The header.</value>
        public string Header
        {
            get { return this._header; }
            set { this._header = value; }
        }

        /// <summary>
        /// Gets or sets the id attribute.
        /// </summary>
        /// <value>The id attribute.</value>
        public int IdAttrib
        {
            get { return this._idAttrib; }
            set { this._idAttrib = value; }
        }

        /// <summary>
        /// Gets or sets the attribute name.
        /// </summary>
        /// <value>The attribute name.</value>
        public string AttribName
        {
            get { return this._attribName; }
            set { this._attribName = value; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            // The value is held as a string, whatever the attribute's data type.
            get { return this._value; }
            set { this._value = value; }
        }

        /// <summary>
        /// Gets or sets the date entry for the [requested] log.
        /// </summary>
        /// <value>The date entry.</value>
        public DateTime DateEntry
        {
            // Returned as stored, with no conversion to the user's time zone.
            get { return this._dateEntry; }
            set { this._dateEntry = value; }
        }
    }
}
