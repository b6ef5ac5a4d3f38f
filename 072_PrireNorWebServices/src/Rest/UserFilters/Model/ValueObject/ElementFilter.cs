namespace PrireNor.Web.Services.Rest.UserFilters.Model.ValueObject
{
  /// <summary>
  /// One selectable entry in a filter list: a numeric id paired with the text shown for it.
  /// </summary>
  public class ElementFilter
  {
    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    /// <value>The id.</value>
    public int Id { get; set; }

    /// <summary>
    /// Gets or sets the display name.
    /// </summary>
    /// <value>The display name.</value>
    public string DisplayName { get; set; }
  }
}
