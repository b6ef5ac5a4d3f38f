using PrireNor.WFES.ProcessEngine;
using PrireNor.WFES.ProcessEngine.PlanBoard;

namespace PrireNor.Render.JQuery.Model.Request
{
    using System;
    using PrireNor.Authentication;

    /// <summary>
    /// Request Info with the necessary information for create a case
    /// </summary>
    [Serializable]
    public class CreateCaseRequestInfo : RequestInfo
    {
        /// <summary>
        /// Id of the case
        /// </summary>
        private int _idCase;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateCaseRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public CreateCaseRequestInfo(CCredential credential) : base(credential)
        {
        }

        /// <summary>
        /// Gets or sets the id of the case
        /// </summary>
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

        /// <summary>
        /// Gets or sets the case number
        /// </summary>
        public string CaseNumber { get; set; }
    }

    /// <summary>
    /// Builder to CreateCaseRequestInfo
    /// </summary>
    internal class CreateCaseRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateCaseRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public CreateCaseRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">The credetial</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            // Replaces the base CreateRequestInfo, so the object passed to every later build step
            // is a CreateCaseRequestInfo.
            this.RequestInfo = new CreateCaseRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            // Need to store information
            var createCaseRequestInfo = (CreateCaseRequestInfo)this.RequestInfo;
        }
    }
}
