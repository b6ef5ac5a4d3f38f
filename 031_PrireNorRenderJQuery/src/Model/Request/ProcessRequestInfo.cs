using System;
using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Defs;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Request info data object
    /// </summary>
    [Serializable]
    public class ProcessRequestInfo : RequestInfo
    {
        /// <summary>
        /// Nullable so that "no class given" differs from 0; only NEWCASE requests set it.
        /// </summary>
        private int? _idWfClass;
        private EProcessState _previousProcessState;
        /// <summary>
        /// Null unless a NEXT or TRYNEXT request carried "h_transitions"; an empty JSON array gives
        /// an empty list.
        /// </summary>
        private List<int> _transitions;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public ProcessRequestInfo(CCredential credential) :
            base(credential) { }

        /// <summary>
        /// Gets or sets the class identifier.
        /// </summary>
        /// <value>The id work flow class.</value>
        public int? IdWfClass
        {
            get { return _idWfClass; }
            set { _idWfClass = value; }
        }

        /// <summary>
        /// Gets or sets the transitions
        /// </summary>
        /// <value>The tansition wofkitem</value>
        public List<int> Transitions
        {
            get { return _transitions; }
            set { _transitions = value; }
        }
        /// <summary>
        /// Gets or sets the state of the process.
        /// </summary>
        /// <value>The state of the process.</value>
        public EProcessState PreviousProcessState
        {
            get { return _previousProcessState; }
            set { _previousProcessState = value; }
        }
    }
}
