/*
 * Declares an engine that renders from a given render context and returns nothing.
 */
namespace PrireNor.Render.JQuery.View
{
    public interface IRenderEngine
    {
        void Render(RenderContext context);
    }
}
