namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;

    /// <summary>
    /// Value object that contains the information associated with a entity log details
    /// </summary>
    public class EntityDetailLogInfo
    {
        /// <summary>
        /// Holds the case id prop.
        /// </summary>
        private int _idCase;

        /// <summary>
        /// Holds the id entity
        /// </summary>
        private int _idEntity;

        /// <summary>
        /// Holds the attrib display name
        /// </summary>
        private string _attribDisplayName;

        /// <summary>
        /// Holds the new value
        /// </summary>
        private string _alNewValue;

        /// <summary>
        /// Holds the tsk display name
        /// </summary>
        private string _tskDisplayName;

        /// <summary>
        /// Holds the full name
        /// </summary>
        private string _fullName;

        /// <summary>
        /// Holds the pos name
        /// </summary>
        private string _posName;

        /// <summary>
        /// Holds the entry date
        /// </summary>
        private DateTime _blEntryDate;

        /// <summary>
        /// Holds the header
        /// </summary>
        private string _headers;

        /// <summary>
        /// Gets or sets the case id.
        /// </summary>
        /// <value>The case id.</value>
        public int IdCase
        {
            // Each property below only wraps its backing field, with no validation.
            get { return this._idCase; }
            set { this._idCase = value; }
        }

        /// <summary>
        /// Gets or sets the entity id.
        /// </summary>
        /// <value>The entity id.</value>
        public int IdEntity
        {
            get { return this._idEntity; }
            set { this._idEntity = value; }
        }

        /// <summary>
        /// Gets or sets the attrib display name.
        /// </summary>
        /// <value>The attrib display name.</value>
        public string AttribDisplayName
        {
            get { return this._attribDisplayName; }
            set { this._attribDisplayName = value; }
        }

        /// <summary>
        /// Gets or sets the alter value.
        /// </summary>
        /// <value>The alter value.</value>
        public string AlNewValue
        {
            // The new value of the attribute, held as a string.
            get { return this._alNewValue; }
            set { this._alNewValue = value; }
        }

        /// <summary>
        /// Gets or sets the task display name.
        /// </summary>
        /// <value>The task display name.</value>
        public string TskDisplayName
        {
            get { return this._tskDisplayName; }
            set { this._tskDisplayName = value; }
        }

        /// <summary>
        /// Gets or sets the full name.
        /// </summary>
        /// <value>The full name.</value>
        public string FullName
        {
            get { return this._fullName; }
            set { this._fullName = value; }
        }

        /// <summary>
        /// Gets or sets the pos name.
        /// </summary>
        /// <value>The pos name.</value>
        public string PosName
        {
            get { return this._posName; }
            set { this._posName = value; }
        }

        /// <summary>
        /// Gets or sets the entry date.
        /// </summary>
        /// <value>The entry date.</value>
        public DateTime EntryDate
        {
            // The property is named EntryDate while the backing field is _blEntryDate; the value
            // is returned with no time zone conversion.
            get { return this._blEntryDate; }
            set { this._blEntryDate = value; }
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public string Header
        {
            // The backing field is named in the plural but holds a single string.
            get { return this._headers; }
            set { this._headers = value; }
        }
    }
}
