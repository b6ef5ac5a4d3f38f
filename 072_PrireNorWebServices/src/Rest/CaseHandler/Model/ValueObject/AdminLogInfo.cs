namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;

    /// <summary>
    /// Stores the information associated with an administrator log
    /// </summary>
    public class AdminLogInfo
    {
        /// <summary>
        /// Holds the operation performed
        /// </summary>
        private string _operation;

        /// <summary>
        /// Holds the administrator involved
        /// </summary>
        private string _administrator;

        /// <summary>
        /// Holds the task overwhich the action is performed
        /// </summary>
        private string _task;

        /// <summary>
        /// Holds the aditional param
        /// </summary>
        private string _aditional;

        /// <summary>
        /// Holds the date entry for the operation
        /// </summary>
        private DateTime _dateEntry;

        /// <summary>
        /// Holds the header for the operation
        /// </summary>
        private string _header;

        /// <summary>
        /// Holds the id operation
        /// </summary>
        private int _idOperation;

        /// <summary>
        /// Gets or sets the Operation.
        /// </summary>
        /// <value>The operation.</value>
        public string Operation
        {
            // Each property below only wraps its backing field, with no validation.
            get { return this._operation; }
            set { this._operation = value; }
        }

        /// <summary>
        /// Gets or sets the Administrator.
        /// </summary>
        /// <value>The administrator.</value>
        public string Administrator
        {
            get { return this._administrator; }
            set { this._administrator = value; }
        }

        /// <summary>
        /// Gets or sets the task, overwhich the action is performed.
        /// </summary>
        /// <value>The task.</value>
        public string Task
        {
            get { return this._task; }
            set { this._task = value; }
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
        /// Gets or sets the aditional.
        /// </summary>
        /// <value>The aditional.</value>
        public string Aditional
        {
            get { return this._aditional; }
            set { this._aditional = value; }
        }

        /// <summary>
        /// Gets or sets the date entry for the performed operation.
        /// </summary>
        /// <value>The date entry.</value>
        public DateTime DateEntry
        {
            // Returned exactly as stored, with no time zone conversion, unlike the dates in
            // CaseSummary.
            get { return this._dateEntry; }
            set { this._dateEntry = value; }
        }

        /// <summary>
        /// Gets or sets the id operation.
        /// </summary>
        /// <value>The id operation.</value>
        public int IdOperation
        {
            // Numeric operation code, kept next to the Operation text.
            get { return this._idOperation; }
            set { this._idOperation = value; }
        }
    }
}
