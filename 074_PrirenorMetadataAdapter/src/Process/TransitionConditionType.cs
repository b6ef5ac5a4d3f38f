/*
 * Condition kinds for a transition, coded 0 to 2 with None as 0.
 */
namespace Prirenor.Metadata.Adapter.Process
{
    internal enum TransitionConditionType
    {
        None = 0,
        Expression = 1,
        Default = 2
    }
}
