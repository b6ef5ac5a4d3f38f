using System.Reflection;

namespace PrireNor.Interop.ServiceInvokator
{
    /// <summary>
    /// Interface ILoaderService
    /// </summary>
    public interface ILoaderService
    {
        /// <summary>
        /// Loads the parameters values.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="json">The json.</param>
        /// <param name="primitiveArraysContainsElementType"></param>
        /// <returns></returns>
        object[] LoadParametersValues(MethodInfo method, string json, bool primitiveArraysContainsElementType);
    }
}
