using Prirenor.Trace;

namespace PrireNor.Web.Interfaces.Interop
{
    /// <summary>
    /// The tracers of an interface call: the request and the response as sent/received, after
    /// the transformation and after the mapping. (Declared in 017 because 094, whose
    /// namespace this is, does not reference 038's Tracer.)
    /// </summary>
    public interface IInteropSoapTraceFacade
    {
        Tracer Request { get; }

        Tracer Response { get; }

        Tracer RequestTransformed { get; }

        Tracer ResponseTransformed { get; }

        Tracer RequestMapping { get; }

        Tracer ResponseMapping { get; }
    }
}
