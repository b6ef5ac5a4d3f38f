/*
 * Lists the categories a render tracer distinguishes.
 */
namespace PrireNor.Render.JQuery.Trace
{
    public enum RenderTracerCategory
    {
        GLOBAL,
        MDBAS,
        MDBAS_TO_RUNTIME,
        RUNTIME_XML,
        JQUERY,
        ERROR_STACKS
    }
}
