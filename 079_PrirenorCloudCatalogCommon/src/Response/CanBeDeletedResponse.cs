/*
 * Catalog response reporting one yes-or-no answer on whether deletion is allowed; the
 * parameterless constructor leaves it false.
 */
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class CanBeDeletedResponse : CatalogResponse
    {
        public CanBeDeletedResponse(){}
        public CanBeDeletedResponse(bool canBeDeleted)
        {
            this.CanBeDeleted = canBeDeleted;
        }

        [DataMember(Name = "CanBeDeleted")]
        public bool CanBeDeleted { get; set; }
    }
}
