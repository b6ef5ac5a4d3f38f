// Stand-in for Edge.js (EdgeJs.dll), which hosts Node.js inside the .NET process and which the
// registry does not serve. There is no Node.js runtime in this stand-in: compiling a function
// throws, as Edge.js does when it cannot load its native Node.js module.
using System;
using System.Threading.Tasks;

namespace EdgeJs
{
    public class Edge
    {
        public static Func<object, Task<object>> Func(string code)
        {
            throw new InvalidOperationException("Edge.js (in-process Node.js) is not available in this build.");
        }
    }
}
