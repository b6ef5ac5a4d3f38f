namespace Prirenor.MD.BusinessLogic.Integration
{
    /// <summary>
    /// Defines all members for XsdFromXsl Generator
    /// </summary>
    public interface IXsdFromXslGenerator
    {
        /// <summary>
        ///  Generates the Xsd used to map the selected service to be integrated.
        /// </summary>
        /// <param name="contextEntityName">Context entity of the XSL</param>
        string GenerateXSD(string contextEntityName, string xsl);
    }
}
