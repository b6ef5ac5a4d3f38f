using PrireNor.PL.Entities.PrireNorObjects.Entities.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs.FactAttributeRelation
{
    /// <summary>
    /// Fact attribute vo for multiple multiple relation
    /// </summary>
    public class FactAttributeMultipleMultipleVo : IFactAttributeVo
    {
    }
}
