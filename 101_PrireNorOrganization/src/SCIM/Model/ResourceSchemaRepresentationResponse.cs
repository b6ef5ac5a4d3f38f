/*
 * Adds a plain Schema string, serialized under the key "Schema", to the shared response base.
 */
namespace PrireNor.Organization.SCIM.Model
{
    public class ResourceSchemaRepresentationResponse : SCIMResponse
    {
        public string Schema { get; set; }
    }
}
