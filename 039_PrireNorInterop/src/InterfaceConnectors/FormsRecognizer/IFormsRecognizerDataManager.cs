using PrireNor.PAL;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using System;
using System.Xml;

namespace PrireNor.Interop.InterfaceConnectors.FormsRecognizer
{
    /// <summary>
    /// Interface IFormsRecognizerDataManager
    /// </summary>
    public interface IFormsRecognizerDataManager
    {
        /// <summary>
        /// Sets the json data to prirenor.
        /// </summary>
        /// <param name="targetScope">The scope.</param>
        /// <param name="contextXpath">The xpath context.</param>
        /// <param name="appEntityGuid">The application entity unify id.</param>
        /// <param name="mappingGuid">The mapping unify id.</param>
        /// <param name="inputJson">The json data.</param>
        /// <param name="mappingTracer">The mapping info</param>
        /// <param name="radNumber">Radication number</param>
        void SetJsonDataToPrirenor(IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "");

        /// <summary>
        /// Gets the json data from prirenor.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="mappingGuid">The mapping unify id.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="appEntityGuid">The application entity unify id.</param>
        /// <param name="mappingTracer">The mapping info</param>
        /// <returns></returns>
        string GetJsonDataFromPrirenor(IScopeable scope, Guid mappingGuid, string xpathContext, Guid? appEntityGuid, IMappingTracer mappingTracer);

        /// <summary>
        /// Generates the XML node.
        /// </summary>
        /// <param name="targetScope"></param>
        /// <param name="contextXpath"></param>
        /// <param name="appEntityGuid"></param>
        /// <param name="mappingGuid"></param>
        /// <param name="inputJson"></param>
        /// <param name="mappingTracer"></param>
        /// <param name="radNumber"></param>
        /// <returns></returns>
        XmlNode GenerateXmlNode(IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "");
    }
}
