using System.Collections.Generic;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using Prirenor.Interfaces.UserDelegate;

namespace PrireNor.Web.Services.Rest.UserDelegateHandler.Model.ValueObject
{
  /// <summary>
  /// Pagination object to the user delegates list
  /// </summary>
  public class UserDelegatesPageInfo
  {
    /// <summary>
    /// Gets or sets the pagination information.
    /// </summary>
    /// <value>The pagination information.</value>
    public Prirenor.Interfaces.UserDelegate.PaginationInfo PagInfo { get; set; }

    /// <summary>
    /// Gets or sets the data.
    /// </summary>
    /// <value>The data.</value>
    public List<UserDelegateInfo> Data { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="UserDelegatesPageInfo" /> class.
    /// </summary>
    /// <param name="pagInfo">The pag information.</param>
    /// <param name="objList">The object list.</param>
    public UserDelegatesPageInfo(Prirenor.Interfaces.UserDelegate.PaginationInfo pagInfo, object objList)
    {
      // This uses the PaginationInfo from the UserDelegate interfaces namespace, not the one from
      // the Rest base value objects used in UserFiltersPageInfo.
      this.PagInfo = pagInfo;
      // Anything that is not a List of UserDelegateInfo, including null, gives an empty list, so
      // Data is never null.
      if (objList is List<UserDelegateInfo>)
      {
        this.Data = (List<UserDelegateInfo>)objList;
      }
      else
      {
        this.Data = new List<UserDelegateInfo>();
      }
    }
  }
}
