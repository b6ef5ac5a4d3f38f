namespace PrireNor.Web.Interfaces.PAL.Model
{
    /// <summary>
    /// The entity a query path leads to, as IBACEntityManagerUtilServices.GetQueryEntityById returns it:
    /// its type (a parameter entity gets an auxiliary query column).
    /// </summary>
    public class QueryEntityVO
    {
        public Prirenor.Interfaces.Entities.EntityType Type { get; set; }
    }
}
