// Stand-in for Crainiate.Diagramming (not served by any registry): the modeler names the namespaces
// and aliases Forms.Constants, using none of its members.
namespace Crainiate.Diagramming
{
    internal static class NamespaceHolder { }
}

namespace Crainiate.Diagramming.Forms
{
    public static class Constants { }
}
