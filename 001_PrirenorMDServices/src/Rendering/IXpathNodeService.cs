/*
 * Declares one call returning root attributes as a string, as IRenderingFacade does.
 */
namespace Prirenor.MD.Services.Rendering
{
    public interface IXpathNodeService
    {
        string GetRootAttributes();
    }
}
