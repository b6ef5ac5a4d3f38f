/*
 * Exposes a read-write string Value for an expression used in assignee rules.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs
{
    public interface IExpressionType
    {
        string Value { get; set; }
    }
}
