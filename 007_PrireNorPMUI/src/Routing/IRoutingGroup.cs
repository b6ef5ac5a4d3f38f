namespace PrireNor.PM.UI.Routing
{
    /// <summary>
    /// Marks a shape that lines may be routed across (groups, texts, data objects): the router
    /// does not treat it as an obstacle.
    /// </summary>
    public interface IRoutingGroup
    {
    }

    /// <summary>
    /// Marks a pool: lines are routed inside it, so the router does not treat it as an obstacle.
    /// </summary>
    public interface IRoutingPool
    {
    }
}
