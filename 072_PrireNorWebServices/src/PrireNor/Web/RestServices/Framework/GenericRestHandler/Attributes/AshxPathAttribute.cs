namespace Prirenor.Web.RestServices.Framework.GenericRestHandler.Attributes
{
    using System;

    /// <summary>
    /// Attribute for setting explicitly the Path of the class
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class AshxPathAttribute : Attribute
    {
        /// <summary>
        /// The path is matched exactly, including case, against the URL text after "/Handlers/".
        /// </summary>
        public AshxPathAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; set; }
    }
}
