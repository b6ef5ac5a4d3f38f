/*
 * Pairs one page of request observations with the PaginationInfo that describes it, so a response
 * can return both together. The parameterless constructor leaves both null. The other constructor
 * stores the given references, so later changes to that list or pagination object show through.
 */
using System.Collections.Generic;
using PrireNor.Web.Services.Rest.Base.ValueObject;

namespace PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject
{
    /// <summary>
    ///     Request information
    /// </summary>
    public class RequestInformation
    {
        private List<RequestObservation> _observation;
        private PaginationInfo _pagInfo;

        /// <summary>
        ///     Observation requests
        /// </summary>
        public List<RequestObservation> Observation
        {
            get => _observation;
            set => _observation = value;
        }

        /// <summary>
        ///     Pagination information
        /// </summary>
        public PaginationInfo PagInfo
        {
            get => _pagInfo;
            set => _pagInfo = value;
        }

        public RequestInformation()
        {
        }

        public RequestInformation(List<RequestObservation> observation, PaginationInfo pagInfo)
        {
            Observation = observation;
            PagInfo = pagInfo;
        }
    }
}
