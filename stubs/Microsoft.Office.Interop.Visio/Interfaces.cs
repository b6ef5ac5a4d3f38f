// Stand-in for the Microsoft Visio primary interop assembly (Microsoft.Office.Interop.Visio).
// Only the interfaces and members the modeler's Visio import/export calls; there is no Visio here:
// the program reaches Visio through Marshal.GetActiveObject("Visio.Application"), which fails without it.
namespace Microsoft.Office.Interop.Visio
{
    public interface Application { }
    public interface Documents { }
    public interface Document { }
    public interface Pages { }
    public interface Page { }
    public interface Shapes { }
    public interface Shape { }
    public interface Masters { }
    public interface Master { }
    public interface Cell { }
    public interface Selection { }
    public interface Connects { }
    public interface Connect { }
}
