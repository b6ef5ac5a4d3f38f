using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UserFilters.Model.ValueObject
{
  /// <summary>
  /// Class that represents the value object response for the User Filters
  /// </summary>
  public class UserFiltersInfo
  {
    /// <summary>
    /// Gets or sets the elements of the filters
    /// </summary>
    /// <value>The elements of the filters.</value>
    public List<ElementFilter> GetElements { get; set; }

    /// <summary>
    /// Gets or sets the property which the filters belong
    /// </summary>
    /// <value>The property.</value>
    public string Property { get; set; }
  }
}
