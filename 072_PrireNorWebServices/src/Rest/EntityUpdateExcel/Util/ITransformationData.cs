/*
 * Declares two string transforms, one returning business-key values as an array.
 */
namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Util
{
    public interface ITransformationData
    {
        string[] GetBusinessKeyValues(string value);
        string RemoveEntity(string value);
    }
}
