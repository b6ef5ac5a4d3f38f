/*
 * A value-type holder for one user GUID kept as a string.
 */
namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    public struct ItemAssigneeWorkItem
    {
        public string GuidUser { get; set; }
    }
}
