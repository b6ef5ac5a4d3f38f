/*
 * Declares a single call that returns the layouts as one string.
 */
namespace Prirenor.MD.Services.Rendering
{
    public interface ILayoutDefinitionServices
    {
        string GetLayouts();
    }
}
