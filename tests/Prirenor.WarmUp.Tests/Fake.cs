using System;
using System.Collections.Generic;
using System.Linq;
using Castle.DynamicProxy;

namespace Prirenor.WarmUp.Tests
{
    /// <summary>
    /// A service of the engine answered by the test: each call is logged as "Method(arg, ...)" and
    /// returns what On gives for the method's name (the type's default otherwise).
    /// </summary>
    internal sealed class Fake<T> : IInterceptor where T : class
    {
        public readonly List<string> Calls = new List<string>();
        private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();
        public readonly T Object;

        public Fake()
        {
            Object = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<T>(this);
        }

        public Fake<T> On(string method, Func<object[], object> answer)
        {
            _answers[method] = answer;
            return this;
        }

        public void Intercept(IInvocation invocation)
        {
            var args = invocation.Arguments;
            Calls.Add(invocation.Method.Name + "(" + string.Join(", ", args.Select(a => a is System.Collections.IEnumerable e && !(a is string) ? "[" + string.Join(" ", e.Cast<object>()) + "]" : a ?? "null")) + ")");
            var type = invocation.Method.ReturnType;
            invocation.ReturnValue = _answers.TryGetValue(invocation.Method.Name, out var answer) ? answer(args)
                : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
