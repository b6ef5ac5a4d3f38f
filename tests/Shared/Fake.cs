using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

/// <summary>
/// A seam of the program (an interface it resolves or takes in its constructor) answered by
/// the test: each method the test names gets a handler over the call's arguments (out and ref
/// arguments are written back from the array); any other call fails, so a test shows which
/// seams its path really uses. Create gives one handler (method name, arguments) all calls.
/// </summary>
internal sealed class Fake<T> : RealProxy where T : class
{
    private readonly Dictionary<string, Func<object[], object>> _handlers = new Dictionary<string, Func<object[], object>>();

    public readonly List<string> Calls = new List<string>();

    /// <summary>The arguments of each call in Calls, at the same index.</summary>
    public readonly List<object[]> Arguments = new List<object[]>();

    private Func<string, object[], object> _all;

    public Fake() : base(typeof(T))
    {
    }

    public T Object => (T)GetTransparentProxy();

    public static T Create(Func<string, object[], object> handler, out Fake<T> fake)
    {
        fake = new Fake<T> { _all = handler };
        return fake.Object;
    }

    public Fake<T> On(string method, Func<object[], object> handler)
    {
        _handlers[method] = handler;
        return this;
    }

    public override IMessage Invoke(IMessage msg)
    {
        var call = (IMethodCallMessage)msg;
        Calls.Add(call.MethodName);
        Arguments.Add(call.Args);
        if (!_handlers.TryGetValue(call.MethodName, out var handler) && _all == null)
        {
            return new ReturnMessage(new NotSupportedException(typeof(T).Name + "." + call.MethodName + " is not on this test's path"), call);
        }

        var args = call.Args;
        try
        {
            var result = handler != null ? handler(args) : _all(call.MethodName, args);
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
        catch (Exception e)
        {
            return new ReturnMessage(e, call);
        }
    }
}
