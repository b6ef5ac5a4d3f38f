/*
 * Declares a single call returning the properties definition as a string.
 */
namespace Prirenor.MD.Services.Rendering
{
    public interface IPropertiesDefinitionServices
    {
        string GetPropertiesDefinition();
    }
}
