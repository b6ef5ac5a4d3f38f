/*
 * Builds an XPDL 2.2 redefinable header from an author string and a version string, wrapping each
 * in its element object, and always sets the country key to the fixed value "CO".
 */
using PrireNor.PM.BusinessEntities.XPDL22;
using Version = PrireNor.PM.BusinessEntities.XPDL.Version;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    internal class RedefinableHeaderAdapter
    {
        public RedefinableHeader Persist(
            string autor,
            string version)
        {
            var header = new RedefinableHeader
                             {
                                 Author = new Author {Value = autor},
                                 Version = new Version {Value = version},
                                 CountryKey = new Countrykey(){Value = "CO"}
                             };
            return header;
        }
    }
}
