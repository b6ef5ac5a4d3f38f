using System.Collections.Generic;

namespace Prirenor.MD.BusinessLogic.Integration
{
    /// <summary>
    /// Defines all members for output xsl condenser
    /// </summary>
    public interface IOutputXslCondenser
    {
        /// <summary>
        ///  Process a method element description by generating a xsl.
        /// </summary>
        string ProcessXsls(string methodName, List<InterfaceParameter> parameters);
    }
}
