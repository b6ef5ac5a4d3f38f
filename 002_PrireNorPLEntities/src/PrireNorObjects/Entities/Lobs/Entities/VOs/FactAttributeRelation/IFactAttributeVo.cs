namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs.FactAttributeRelation
{
    /// <summary>
    /// Fact attribute vo of one relation form (single-single, single-multiple, multiple-multiple).
    /// </summary>
    public interface IFactAttributeVo
    {
    }
}
