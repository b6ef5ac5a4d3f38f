// Stand-in for Owin.IAppBuilder of the Owin package (not served by NuGet): the OWIN pipeline
// builder interface, as the host (Katana in IIS) hands it to a Startup class.
using System;
using System.Collections.Generic;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }

        IAppBuilder Use(object middleware, params object[] args);

        object Build(Type returnType);

        IAppBuilder New();
    }
}
