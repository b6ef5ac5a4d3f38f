namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;
    using System.Collections.Generic;

    using PrireNor.Authentication;
    using PrireNor.BL;

    /// <summary>
    /// Case summary whose three date properties are shifted to the time zone of the credential
    /// passed in at construction.
    /// </summary>
    public class CaseSummary
    {
        private DateTime _creationDate;

        private DateTime? _estimatedSolutionDate;

        /// <summary>
        /// Not nullable, so a case without a solution date still holds DateTime.MinValue, and that
        /// value also goes through the conversion.
        /// </summary>
        private DateTime _solutionDate;

        /// <summary>
        /// Holds the actual state of the case.
        /// It's only recovered while setting the ProcessSummary parameter.
        /// </summary>
        private List<WorkItemInfo> _currentState;

        /// <summary>
        /// Fixed at construction; the time zone cannot be changed later because SetGlobalization is
        /// called only from the constructors.
        /// </summary>
        private CCredential _credential;

        /// <summary>
        /// The _globalization
        /// </summary>
        private CBLGlobalization _globalization;

        /// <summary>
        /// Gets or sets the process summary.
        /// </summary>
        /// <value>
        /// The process summary.
        /// </value>
        public ProcessSummary ProcessSummary { get; set; }

        /// <summary>
        /// Gets or sets the case id.
        /// </summary>
        /// <value>
        /// The case id.
        /// </value>
        public int IdCase { get; set; }

        /// <summary>
        /// Gets or sets the case number.
        /// </summary>
        /// <value>
        /// The case number.
        /// </value>
        public string CaseNumber { get; set; }

        /// <summary>
        /// Gets or sets the process.
        /// </summary>
        /// <value>
        /// The process.
        /// </value>
        public string Process { get; set; }

        /// <summary>
        /// Gets or sets the process path.
        /// </summary>
        /// <value>
        /// The process path.
        /// </value>
        public string ProcessPath { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>
        /// The creation date.
        /// </value>
        public DateTime CreationDate
        {
            // Converted on every read while the raw server value is stored, so assigning back a
            // value you read would shift it twice.
            get { return this.GetGlobalizationDate(this._creationDate); }
            set { this._creationDate = value; }
        }

        /// <summary>
        /// Gets or sets the estimated solution date.
        /// </summary>
        /// <value>
        /// The estimated solution date.
        /// </value>
        public DateTime? EstimatedSolutionDate
        {
            // Null stays null; only an actual date is converted.
            get { return this.GetGlobalizationDate(this._estimatedSolutionDate); }
            set { this._estimatedSolutionDate = value; }
        }

        /// <summary>
        /// Gets or sets the solution date.
        /// </summary>
        /// <value>
        /// The solution date.
        /// </value>
        public DateTime SolutionDate
        {
            get { return this.GetGlobalizationDate(this._solutionDate); }
            set { this._solutionDate = value; }
        }

        /// <summary>
        /// Gets or sets the created by.
        /// </summary>
        /// <value>
        /// The created by.
        /// </value>
        public CreatedBy CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the case description.
        /// </summary>
        /// <value>
        /// The case description.
        /// </value>
        public string CaseDescription { get; set; }

        /// <summary>
        /// Gets or sets the current state of the case.
        /// </summary>
        /// <value>
        /// The current state.
        /// </value>
        public List<WorkItemInfo> CurrentState
        {
            // Created lazily, so this getter never returns null, even after null is assigned
            // through the setter.
            get { return this._currentState ?? (this._currentState = new List<WorkItemInfo>()); }
            set { this._currentState = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is open.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is open; otherwise, <c>false</c>.
        /// </value>
        public bool IsOpen { get; set; }

        /// <summary>
        /// Gets or sets the parent (subprocess) case id.
        /// </summary>
        /// <value>
        /// The id parent case.
        /// </value>
        public int IdParentCase { get; set; }

        /// <summary>
        /// Gets or sets the id process associated with the parent case.
        /// </summary>
        /// <value>
        /// The id workflow parent case.
        /// </value>
        public int IdWorkflowParentCase { get; set; }

        /// <summary>
        /// Gets or sets the rad number for the parent case.
        /// </summary>
        /// <value>
        /// The rad number parent case.
        /// </value>
        public string RadNumberParentCase { get; set; }

        /// <summary>
        /// Gets or sets the ParentDisplayName.
        /// </summary>
        /// <value>The ParentDisplayName.</value>
        public string ParentDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the HelpUrl.
        /// </summary>
        /// <value>The HelpUrl.</value>
        public string HelpUrl { get; set; }

        /// <summary>
        /// Gets or sets the Is favorite.
        /// </summary>
        /// <value>The Is favorite.</value>
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Gets or sets the GuidFavorite.
        /// </summary>
        /// <value>The GuidFavorite.</value>
        public string GuidFavorite { get; set; }

        /// <summary>
        /// Gets or sets the CountEvents.
        /// </summary>
        /// <value>The CountEvents.</value>
        public int CountEvents { get; set; }

        /// <summary>
        /// Gets or sets the CountSubProcesses.
        /// </summary>
        /// <value>The CountSubProcesses.</value>
        public int CountSubProcesses { get; set; }

        /// <summary>
        /// Gets or sets the CountAssigness.
        /// </summary>
        /// <value>The CountAssigness.</value>
        public int CountAssigness { get; set; }

        /// <summary>
        /// Gets or sets the HasGlobalForm.
        /// </summary>
        /// <value>The HasGlobalForm.</value>
        public bool HasGlobalForm { get; set; }

        /// <summary>
        /// Gets or sets the CanAccesToParentProcess.
        /// </summary>
        /// <value>The CanAccesToParentProcess.</value>
        public bool CanAccesToParentProcess { get; set; }

        /// <summary>
        /// Gets or sets the IsDelegatedCase.
        /// </summary>
        /// <value>The IsDelegatedCase.</value>
        public bool IsDelegatedCase { get; set; }

        /// <summary>
        /// Indicate reason why the case was aborted
        /// </summary>
        public string AbortReason { get; set; }

        /// <summary>
        /// Indicate the case was aborted
        /// </summary>
        public bool IsAborted { get; set; }

        /// <summary>
        /// Gets or sets the IdPlan.
        /// </summary>
        /// <value>The IdPlan.</value>
        public Guid IdPlan { get; set; }

        /// <summary>
        /// Gets or sets the IsContextualized.
        /// </summary>
        /// <value>The IsContextualized.</value>
        public bool IsContextualized { get; set; }

        /// <summary>
        /// Gets or sets the IsActivityPlan.
        /// </summary>
        /// <value>The IsActivityPlan.</value>
        public bool IsActivityPlan { get; set; }

        /// <summary>
        /// Independent of IsOpen; nothing here keeps the two flags consistent.
        /// </summary>
        public bool IsClosed { get; set; }

        /// <summary>
        /// The _id workflow
        /// </summary>
        private int? _idWorkflow;

        /// <summary>
        /// Gets or sets the id adhoc process.
        /// </summary>
        /// <value>The id adhoc process.</value>
        public Guid? IdAdhocProcess { get; set; }

        /// <summary>
        /// Nullable; this class does not tie it to IdAdhocProcess.
        /// </summary>
        public int? IdWorkFlow { get => this._idWorkflow; set => this._idWorkflow = value; }

        /// <summary>
        /// Gets a value indicating whether this instance is adhoc process.
        /// </summary>
        /// <value><c>true</c> if this instance is adhoc process; otherwise, <c>false</c>.</value>
        public bool IsAdhocProcess => this.IdAdhocProcess.HasValue;

        /// <summary>
        /// Nullable so that an access check that was never made can be told apart from false.
        /// </summary>
        public bool? HasAccessToCase { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance hasDiscussions or comment.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has a discussion or comments; otherwise, <c>false</c>.
        /// </value>
        public bool hasDiscussionsOrComment { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="CaseSummary"/> class.
        /// </summary>
        /// <param name="credential"></param>
        public CaseSummary(CCredential credential)
        {
            // The credential must be set before SetGlobalization runs, because that method reads
            // it.
            this._credential = credential;
            this.SetGlobalization();
        }

        /// <summary>Initializes a new instance of the <see cref="CaseSummary" /> class.</summary>
        public CaseSummary()
        {
            // With no credential, no globalization object is created and the dates are returned
            // unchanged.
            this._credential = null;
            this.SetGlobalization();
        }

        /// <summary>
        /// Sets the globalization.
        /// </summary>
        private void SetGlobalization()
        {
            // Only the time zone name from the credential is used.
            if (this._credential != null)
            {
                // The second argument is passed as an empty string.
                this._globalization = new CBLGlobalization(_credential.TimeZoneName, "");
            }
        }

        /// <summary>
        /// Gets the globalization date.
        /// </summary>
        /// <param name="date">The current date.</param>
        /// <returns>
        /// The new date.
        /// </returns>
        private DateTime? GetGlobalizationDate(DateTime? date)
        {
            // Hands the value to the non-nullable overload; null is returned untouched.
            if (date.HasValue)
                date = this.GetGlobalizationDate(date.Value);

            return date;
        }

        /// <summary>
        /// Gets the globalization date.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns>New globalization date</returns>
        private DateTime GetGlobalizationDate(DateTime date)
        {
            // When the globalization object is null, as with the parameterless constructor, the
            // server date is returned as is.
            if (this._globalization != null)
            {
                // The conversion is left entirely to CBLGlobalization.ServerDateToClientDate.
                date = this._globalization.ServerDateToClientDate(date);
            }

            return date;
        }
    }
}
