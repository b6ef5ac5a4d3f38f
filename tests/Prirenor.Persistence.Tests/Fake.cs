using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Prirenor.Persistence.Tests
{
    /// <summary>An interface whose calls go to one handler (method name, arguments); calls are recorded.</summary>
    internal class Fake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _handler;
        public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

        private Fake(Func<string, object[], object> handler) : base(typeof(T)) { _handler = handler; }

        public static T Create(Func<string, object[], object> handler, out Fake<T> fake)
        {
            fake = new Fake<T>(handler);
            return (T)fake.GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            Calls.Add(new KeyValuePair<string, object[]>(call.MethodName, call.Args));
            return new ReturnMessage(_handler(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }
}
