/*
 * Rendering formats: XML is the only member and, being zero, the default value.
 */
namespace PrireNor.Render.View
{
    public enum RenderingType 
    {
        XML=0
    }
    
}
