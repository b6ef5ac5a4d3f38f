/*
 * Gathers what the REST layer returns about a case's current work: the flat list of current work
 * items, the open subprocesses, global form details, the forms render version, RadNumber, a task
 * message, workflow ids and assignment flags. Three constructors fill different subsets of these,
 * and members a constructor skips keep their defaults (0, false or null). Credential, and any
 * member a caller needs that its constructor did not fill, must be set through the properties.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PrireNor.Authentication;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.WFES;

namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class WorkItems
    {
        private int _idCase;
        /// <summary>
        /// Stores the list reference passed in, so later changes by the caller show through
        /// CurrentWorkItems; it may be null.
        /// </summary>
        private List<CWorkItemFlat> _workItems;
        private CaseSubprocesses _openSubProc;
        private bool _hasGlobalForm;
        private string _radNumber;
        private int _idCaseForGlobalForm;
        private string _msgTask;

        /// <summary>
        /// Indicates true if task assignation method is for everyone
        /// </summary>
        public bool IsAssignationMethodEveryone { get; set; }

        /// <summary>
        /// Indicates true if the option to enable readonly is for everyone
        /// </summary>
        public bool EnabledReadOnlyForAsigneeToEveryone { get; set; }

        /// <summary>
        /// Indicates true if current user is the current asignee
        /// </summary>
        public bool CurrentUserIsCurrentAsignee { get; set; }

        /// <summary>
        /// Indicates true if current user can work on this task
        /// </summary>
        public bool CanWorkOnThisTask { get; set; }

        /// <summary>
        /// Indicates total of users that currently assignee the task
        /// </summary>
        public int TotalAssigneesCount { get; set; }

        /// <summary>
        /// No constructor sets this, so it stays null unless assigned.
        /// </summary>
        public CCredential Credential { get; set; }

        public int IdCase
        {
            get
            {
                return _idCase;
            }
            set
            {
                _idCase = value;
            }
        }

        public int IdCaseForGlobalForm
        {
            get
            {
                return _idCaseForGlobalForm;
            }
            set
            {
                _idCaseForGlobalForm = value;
            }
        }

        public List<CWorkItemFlat> CurrentWorkItems
        {
            get
            {
                return _workItems;
            }
            set
            {
                _workItems = value;
            }
        }

        public CaseSubprocesses OpenSubProc
        {
            get
            {
                return _openSubProc;
            }
            set
            {
                _openSubProc = value;
            }
        }

        public bool HasGlobalForm
        {
            get
            {
                return _hasGlobalForm;
            }
            set
            {
                _hasGlobalForm = value;
            }
        }

        /// <summary>
        /// Inside this class, this name refers to this int property and not to the
        /// FormsRenderVersion class of the same namespace.
        /// </summary>
        public int FormsRenderVersion { get; set; }

        public string RadNumber
        {
            get
            {
                return _radNumber;
            }
            set
            {
                _radNumber = value;
            }
        }

        public string MsgTask
        {
            get
            {
                return _msgTask;
            }
            set
            {
                _msgTask = value;
            }
        }

        public int IdWorkFlow { get; set; }

        public int IdWFClass { get; set; }

        public WorkItems()
        {

        }

        /// <summary>
        /// The only constructor that sets the assignment flags and TotalAssigneesCount. Credential
        /// is still left null.
        /// </summary>
        public WorkItems(int idCase, List<CWorkItemFlat> workItems, CaseSubprocesses openSubProc, bool hasGlobalForm, int formsRenderVersion, string radNumber, int IdCaseForGlobalForm, string msgTask, int idWorkFlow, bool isAssignationMethodEveryone, bool EnabledReadOnlyForAsigneeToEveryone, bool currentUserIsCurrentAsignee, bool canWorkOnThisTask, int totalAssigneesCount, int idWFClass)
        {
            IdCase = idCase;
            CurrentWorkItems = workItems;
            OpenSubProc = openSubProc;
            HasGlobalForm = hasGlobalForm;
            FormsRenderVersion = formsRenderVersion;
            RadNumber = radNumber;
            // The parameter shares the property's name, so this. is needed to reach the property.
            // Without it the parameter would be assigned to itself and the property would stay 0.
            this.IdCaseForGlobalForm = IdCaseForGlobalForm;
            IsAssignationMethodEveryone = isAssignationMethodEveryone;
            // Same name clash as above. this. sends the parameter into the property rather than
            // back into itself.
            this.EnabledReadOnlyForAsigneeToEveryone = EnabledReadOnlyForAsigneeToEveryone;
            CurrentUserIsCurrentAsignee = currentUserIsCurrentAsignee;
            CanWorkOnThisTask = canWorkOnThisTask;
            TotalAssigneesCount = totalAssigneesCount;
            this.MsgTask = msgTask;
            this.IdWorkFlow = idWorkFlow;
            this.IdWFClass = idWFClass;
        }

        /// <summary>
        /// Leaves the four assignment flags false and TotalAssigneesCount 0.
        /// </summary>
        public WorkItems(int idCase, List<CWorkItemFlat> workItems, CaseSubprocesses openSubProc, bool hasGlobalForm, int formsRenderVersion, string radNumber, int IdCaseForGlobalForm, string msgTask, int idWorkFlow, int idWFClass)
        {
            IdCase = idCase;
            CurrentWorkItems = workItems;
            OpenSubProc = openSubProc;
            HasGlobalForm = hasGlobalForm;
            FormsRenderVersion = formsRenderVersion;
            RadNumber = radNumber;
            this.IdCaseForGlobalForm = IdCaseForGlobalForm;
            this.MsgTask = msgTask;
            this.IdWorkFlow = idWorkFlow;
            this.IdWFClass = idWFClass;
        }

        /// <summary>
        /// Private, with no accessor; only the constructor that takes a Guid assigns it.
        /// </summary>
        private Guid caseGuid;

        /// <summary>
        /// Stores the Guid in caseGuid. IdWFClass stays 0 and the assignment flags stay false.
        /// </summary>
        public WorkItems(int idCase, List<CWorkItemFlat> workItems, CaseSubprocesses openSubProc, bool hasGlobalForm, int formsRenderVersion, string radNumber, int IdCaseForGlobalForm, string msgTask, int idWorkFlow, Guid guid)
        {
            IdCase = idCase;
            CurrentWorkItems = workItems;
            OpenSubProc = openSubProc;
            HasGlobalForm = hasGlobalForm;
            FormsRenderVersion = formsRenderVersion;
            RadNumber = radNumber;
            this.IdCaseForGlobalForm = IdCaseForGlobalForm;
            this.MsgTask = msgTask;
            this.IdWorkFlow = idWorkFlow;
            this.caseGuid = guid;
        }
    }
}
