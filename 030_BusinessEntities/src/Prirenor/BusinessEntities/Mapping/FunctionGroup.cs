namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// Defines a function group
    /// </summary>
    public enum FunctionGroup
    {
        /// <summary>
        /// Define String group
        /// </summary>
        String = 0,

        /// <summary>
        /// Define XSLT group
        /// </summary>
        XSLT = 1,

        /// <summary>
        /// Define Utils group (Constant, XPath and Empty instance functions)
        /// </summary>
        Utils = 2
    }
}
