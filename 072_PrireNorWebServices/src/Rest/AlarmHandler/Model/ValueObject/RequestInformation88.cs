/*
 * Holds only a request's pagination settings, through the read-write PagInfo property, which
 * starts out null.
 */
using PrireNor.Web.Services.Rest.AlarmHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.Base.ValueObject;

namespace PrireNor.Web.Services.Rest.AlarmHandler.Model.ValueObject
{
    public class RequestInformation88
    {
        private PaginationInfo _pagInfo


            ;

        public PaginationInfo PagInfo
        {
            get { return _pagInfo; }
            set { _pagInfo = value; }
        }
    }
}
