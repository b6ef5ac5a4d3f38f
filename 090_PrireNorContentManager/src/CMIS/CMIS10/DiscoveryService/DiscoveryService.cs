// Client of the CMIS 1.0 DiscoveryService (OASIS CMIS 1.0 WSDL), written in the form wsdl.exe gives it;
// the generated file of this proxy is not in the tree. Only the operations the content manager calls.
namespace PrireNor.ContentManager.CMIS.CMIS10.DiscoveryService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// A SOAP client built on the WSE 3 client protocol; the XmlInclude makes cmisExtensionType
    /// known to the XML serializer that writes the extension argument.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DiscoveryServiceSoapBinding", Namespace="http://docs.oasis-open.org/ns/cmis/ws/200908/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisExtensionType))]
    public class DiscoveryService : Microsoft.Web.Services3.WebServicesClientProtocol {

        public DiscoveryService() {
            // The endpoint is read from application settings each time a client is constructed;
            // assigning Url afterwards redirects every later call on this instance.
            this.Url = global::PrireNor.ContentManager.Properties.Settings.Default.CMIS_DiscoveryService_DiscoveryService;
        }

        /// <summary>
        /// The binding is document/literal wrapped: each parameter becomes a child of a query
        /// request element in the CMIS messaging namespace, and the return value is read from the
        /// response's objects element. maxItems and skipCount are strings written as xsd:integer,
        /// so they must hold decimal digits.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("objects")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisObjectListType query(string repositoryId, string statement, bool searchAllVersions, bool includeAllowableActions, enumIncludeRelationships includeRelationships, string renditionFilter, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string maxItems, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string skipCount, cmisExtensionType extension, [System.Xml.Serialization.XmlElementAttribute("any")] System.Xml.XmlElement[] Any) {
            // The argument array must follow this method's parameter order, because Invoke matches
            // values to request elements by position against the method signature.
            object[] results = this.Invoke("query", new object[] {
                        repositoryId,
                        statement,
                        searchAllVersions,
                        includeAllowableActions,
                        includeRelationships,
                        renditionFilter,
                        maxItems,
                        skipCount,
                        extension,
                        Any});
            // The wrapped response has a single return part, the object list, at index 0.
            return ((cmisObjectListType)(results[0]));
        }

    }
}
