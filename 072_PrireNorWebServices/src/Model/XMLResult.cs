using System.Xml.Serialization;

namespace PrireNor.Web.Services.Model
{
    /// <summary>
    /// Represents a result object of a web method call
    /// </summary>
    public class XMLResult
    {
        /// <summary>
        /// Custom error message
        /// </summary>
        [XmlAttribute]
        public string ErrorMsg;
    }
}
