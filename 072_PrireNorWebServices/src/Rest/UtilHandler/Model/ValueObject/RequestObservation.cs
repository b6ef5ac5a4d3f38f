/*
 * Holds one pending access request: the requesting CUser, when the request was made and the
 * message the user left. HandlerVOAssembler builds these from DataTable rows after resolving each
 * user id to a CUser.
 */
using System;
using PrireNor.Organization;

namespace PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject
{
    /// <summary>
    ///     Request Observation Object
    /// </summary>
    public class RequestObservation
    {
        private CUser _user;
        private DateTime _requestDate;
        private string _requestObservation;

        /// <summary>
        ///     User request.
        /// </summary>
        public CUser User
        {
            get => _user;
            set => _user = value;
        }

        /// <summary>
        ///     Request date.
        /// </summary>
        public DateTime RequestDate
        {
            get => _requestDate;
            set => _requestDate = value;
        }

        /// <summary>
        ///     Request observation.
        /// </summary>
        public string RequestMessage
        {
            // RequestMessage, the _requestObservation field and the constructor's
            // requestObservation parameter have different names but hold the same text.
            get => _requestObservation;
            set => _requestObservation = value;
        }

        public RequestObservation()
        {
        }

        public RequestObservation(CUser user, DateTime requestDate, string requestObservation)
        {
            User = user;
            RequestDate = requestDate;
            RequestMessage = requestObservation;
        }
    }
}
