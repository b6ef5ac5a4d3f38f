using System.IO;

namespace PrireNor.Defs {
    /// <summary>
    /// Wsdl Util
    /// </summary>
    public interface IWsdlUtil{
    /// <summary>
    /// Gets or Creates the WSDL Executable File
    /// </summary>
    string GetOrCreateWsdlExecutablePath();
    }
}
