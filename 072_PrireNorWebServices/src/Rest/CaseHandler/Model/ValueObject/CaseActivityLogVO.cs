namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;

    /// <summary>
    /// Class that contains the information associated with a work item log
    /// </summary>
    public class CaseActivityLogVO
    {
        /// <summary>
        /// Holds the id case
        /// </summary>
        private int _idCase;

        /// <summary>
        /// Holds the rad number
        /// </summary>
        private string _radNumber;

        /// <summary>
        /// Holds the id workItem from 
        /// </summary>
        private long _idWorkItemFrom;

        /// <summary>
        /// Holds the id task from.
        /// </summary>
        private int _idTaskFrom;

        /// <summary>
        /// Holds the header for the workItem from.
        /// </summary>
        private string _headerLogTaskFrom;

        /// <summary>
        /// Holds the id task to
        /// </summary>
        private int _idTaskTo;

        /// <summary>
        /// Holds the header for the work item log to
        /// </summary>
        private string _headerLogTaskTo;

        /// <summary>
        /// Holds the user that performs step in the workflow
        /// </summary>
        private string _headerLogUser;

        /// <summary>
        /// Holds the date entry for the work item log
        /// </summary>
        private DateTime _headerLogEntryDate;

        /// <summary>
        /// Holds the true if the transition above have details
        /// </summary>
        private bool _hasDetails;

        /// <summary>
        /// Holds the action performed
        /// </summary>
        private string _header;

        /// <summary>
        /// Gets or sets the Case.
        /// </summary>
        /// <value>The Case.</value>
        public int IdCase
        {
            // Each property below only wraps its backing field, with no validation.
            get { return this._idCase; }
            set { this._idCase = value; }
        }

        /// <summary>
        /// Gets or sets the HasDetails.
        /// </summary>
        /// <value>The HasDetails.</value>
        public bool HasDetails
        {
            // When true, the transition has detail rows, which come back as
            // CaseActivityDetailLogVO items.
            get { return this._hasDetails; }
            set { this._hasDetails = value; }
        }

        /// <summary>
        /// Gets or sets the RadNumber.
        /// </summary>
        /// <value>The RadNumber.</value>
        public string RadNumber
        {
            get { return this._radNumber; }
            set { this._radNumber = value; }
        }

        /// <summary>
        /// Gets or sets the action performed for the current work item log
        /// </summary>
        /// <value>The action performed.</value>
        public string Header
        {
            get { return this._header; }
            set { this._header = value; }
        }

        /// <summary>
        /// Gets or sets the id workItem from value.
        /// </summary>
        /// <value>The id workItem from value.</value>
        public long IdWorkitemFrom
        {
            get { return this._idWorkItemFrom; }
            set { this._idWorkItemFrom = value; }
        }

        /// <summary>
        /// Gets or sets the id task from value.
        /// </summary>
        /// <value>The id task from value.</value>
        public int IdTaskFrom
        {
            get { return this._idTaskFrom; }
            set { this._idTaskFrom = value; }
        }

        /// <summary>
        /// Gets or sets the header from.
        /// </summary>
        /// <value>The header from.</value>
        public string HeaderLogTaskFrom
        {
            get { return this._headerLogTaskFrom; }
            set { this._headerLogTaskFrom = value; }
        }

        /// <summary>
        /// Gets or sets the id task to.
        /// </summary>
        /// <value>The id task to.</value>
        public int IdTaskTo
        {
            get { return this._idTaskTo; }
            set { this._idTaskTo = value; }
        }

        /// <summary>
        /// Gets or sets the header from that represent the to value.
        /// </summary>
        /// <value>The header log task to.</value>
        public string HeaderLogTaskTo
        {
            get { return this._headerLogTaskTo; }
            set { this._headerLogTaskTo = value; }
        }

        /// <summary>
        /// Gets or sets the header log for user.
        /// </summary>
        /// <value>The header log user.</value>
        public string HeaderLogUser
        {
            get { return this._headerLogUser; }
            set { this._headerLogUser = value; }
        }

        /// <summary>
        /// Gets or sets the header log for entry date.
        /// </summary>
        /// <value>The header log entry date.</value>
        public DateTime HeaderLogEntryDate
        {
            // Returned as stored, with no time zone conversion.
            get { return this._headerLogEntryDate; }
            set { this._headerLogEntryDate = value; }
        }
    }
}
