/*
 * Contract for objects holding ControlRender items in an untyped, settable ArrayList.
 */
using System.Collections;

namespace PrireNor.Render.View
{
    public interface ControlRenderContainer
    {
        void AddControl(ControlRender control);
        ArrayList Controls { get; set;}

    }
}
