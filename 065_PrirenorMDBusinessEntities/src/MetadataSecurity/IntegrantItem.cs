/*
 * Pairs an Integrant with an Include flag, which a new instance sets to true.
 */
namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    public class IntegrantItem
    {
        public IntegrantItem()
        {
            Include = true;
        }

        public Integrant Integrant { get; set; }
        public bool Include { get; set; }
    }
}
