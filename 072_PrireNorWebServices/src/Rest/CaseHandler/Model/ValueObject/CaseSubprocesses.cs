namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System.Collections.Generic;

    /// <summary>
    /// Pairs a case with its child subprocesses and its parent process; both stay null unless
    /// assigned.
    /// </summary>
    public class CaseSubprocesses
    {
        /// <summary>
        /// The _id case
        /// </summary>
        private int _idCase;

        /// <summary>
        /// The _sub process
        /// </summary>
        private List<SubprocessInfo> _subProcess;

        /// <summary>
        /// The _parent process
        /// </summary>
        private SubprocessInfo _parentProcess;

        public int IdCase { get => this._idCase; set => this._idCase = value; }

        /// <summary>
        /// No default list is created, so callers should expect null here.
        /// </summary>
        public List<SubprocessInfo> SubProcess { get => this._subProcess; set => this._subProcess = value; }

        public SubprocessInfo ParentProcess { get => this._parentProcess; set => this._parentProcess = value; }
    }
}
