using System.Collections.Generic;

namespace Prirenor.MD.BusinessLogic.Integration
{
    /// <summary>
    /// Defines all members for input xsl condenser
    /// </summary>
    public interface IInputXslCondenser
    {
        /// <summary>
        ///  Process a method element description by generating a xsl.
        /// </summary>
        string ProcessXsls(string methodName, List<InterfaceParameter> parameters);
    }
}
