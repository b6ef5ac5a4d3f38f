/*
 * Signals that the control factory returned no renderer, tagging the error with the
 * RenderException number.
 */
using PrireNor.Defs;
using ENumberError = PrireNor.Defs.BaseApplicationException.ENumberError;

namespace PrireNor.Render.View
{
    public class NotRendereableException : BaseException
    {
        public NotRendereableException(string message)
            : base(ENumberError.RenderException,message)
        {
        }
    }
}
