/*
 * Pairs an int surrogate key with a Fact.
 */
using Prirenor.BusinessEntities.Entities;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class StakeholderFact
    {
        public int SurrogateKey { get; set; }
        public Fact Fact { get; set; }

        public StakeholderFact(int surrogateKey, Fact fact)
        {
            this.SurrogateKey = surrogateKey;
            this.Fact = fact;
        }
    }
}
