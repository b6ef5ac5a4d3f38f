using PrireNor.Web.Services.Rest.ProcessesHandler.Model.Response;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model
{
    /// <summary>
    /// Class that represents the data returned after the Sorting or Paging funcitonality excecution methods
    /// </summary>
    public class CustomizedColumnsDataInfo : CustomizedColumnsResponseInfo
    {

    }
}
