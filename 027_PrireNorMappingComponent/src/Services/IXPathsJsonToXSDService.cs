/*
 * Internal contract that turns an xpaths JSON string into a string.
 */
namespace PrireNor.MappingComponent.Services
{
    interface IXPathsJsonToXSDService
    {
        string Process(string xpathsJson);
    }
}
