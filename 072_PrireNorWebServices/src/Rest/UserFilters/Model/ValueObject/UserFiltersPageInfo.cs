using PrireNor.Web.Services.Rest.Base.ValueObject;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UserFilters.Model.ValueObject
{
  /// <summary>
  /// Pagination object for the User Filters
  /// </summary>
  public class UserFiltersPageInfo
  {
    /// <summary>
    /// Gets or sets the pag info.
    /// </summary>
    /// <value>The pag info.</value>
    public PaginationInfo PagInfo { get; set; }

    /// <summary>
    /// Gets or sets the data.
    /// </summary>
    /// <value>The data.</value>
    public List<UserFiltersInfo> Data { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="UserFiltersPageInfo" /> class.
    /// </summary>
    /// <param name="pagInfo">The pag info.</param>
    /// <param name="objList">The object list.</param>
    public UserFiltersPageInfo(PaginationInfo pagInfo, object objList)
    {
      // Pagination info is stored as given, with no check for null.
      PagInfo = pagInfo;
      // Any object that is not a List of UserFiltersInfo, including null, leaves Data as an empty
      // list rather than null, so readers can always enumerate it.
      if (objList is List<UserFiltersInfo>)
      {
        Data = (List<UserFiltersInfo>)objList;
      }
      else
      {
        Data = new List<UserFiltersInfo>();
      }
    }
  }
}
