using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace PrireNor.Authentication.Tests
{
    /// <summary>
    /// A seam of the program (an interface it resolves or takes in its constructor) answered by
    /// the test: each method the test names gets a handler over the call's arguments; any other
    /// call fails, so a test shows which seams its path really uses.
    /// </summary>
    internal sealed class Fake : RealProxy
    {
        private readonly Dictionary<string, Func<object[], object>> _handlers = new Dictionary<string, Func<object[], object>>();
        private readonly Type _type;

        public Fake(Type type) : base(type)
        {
            _type = type;
        }

        public static Fake Of<T>() => new Fake(typeof(T));

        public object Object => GetTransparentProxy();

        public T As<T>() => (T)GetTransparentProxy();

        public Fake On(string method, Func<object[], object> handler)
        {
            _handlers[method] = handler;
            return this;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            if (!_handlers.TryGetValue(call.MethodName, out var handler))
            {
                return new ReturnMessage(new NotSupportedException(_type.Name + "." + call.MethodName + " is not on this test's path"), call);
            }
            var args = call.Args;
            try
            {
                return new ReturnMessage(handler(args), args, args.Length, call.LogicalCallContext, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }
    }
}
