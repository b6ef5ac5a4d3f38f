using System;

namespace PrireNor.Render.JQuery
{
    /// <summary>
    /// ArgumentNullException naming the class and method that received the null argument
    /// </summary>
    [Serializable]
    public class PrireNorArgumentNullException : ArgumentNullException
    {
        public PrireNorArgumentNullException(string paramName, string className, string methodName)
            : base(paramName, string.Format("{0}.{1}: {2} is null", className, methodName, paramName))
        {
        }
    }
}
