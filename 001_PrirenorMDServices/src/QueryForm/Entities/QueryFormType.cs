namespace Prirenor.MD.Services.QueryForm.Entities
{
    /// <summary>
    /// Kind of query form to list; All is zero, the enum's default value.
    /// </summary>
    public enum QueryFormType
    {
        All = 0,
        Application = 1,
        Entity = 2,
        // The analytics node of the web services' query tree (072)
        Analytics = 3
    }
}
