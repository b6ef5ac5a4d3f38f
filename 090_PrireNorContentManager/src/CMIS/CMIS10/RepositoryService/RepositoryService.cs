// Client of the CMIS 1.0 RepositoryService (OASIS CMIS 1.0 WSDL), written in the form wsdl.exe gives it;
// the generated file of this proxy is not in the tree. Only the operations the content manager calls.
namespace PrireNor.ContentManager.CMIS.CMIS10.RepositoryService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP client for the repository part of CMIS. Each public method packs its arguments into an
    /// object array and passes it to the inherited Invoke. Invoke serializes them into one wrapped
    /// request element, named after the operation, in the messaging namespace, sends it to Url and
    /// blocks until the reply is read. The binding name and namespace must match the service
    /// description for the server to accept the requests. The XmlInclude lets the serializer handle
    /// cmisExtensionType wherever an extension is sent.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RepositoryServiceSoapBinding", Namespace="http://docs.oasis-open.org/ns/cmis/ws/200908/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisExtensionType))]
    public class RepositoryService : Microsoft.Web.Services3.WebServicesClientProtocol {

        /// <summary>
        /// Url is read from the application settings each time an instance is built, so a changed
        /// setting reaches only later instances. A caller can still overwrite Url on an instance
        /// before its first call.
        /// </summary>
        public RepositoryService() {
            this.Url = global::PrireNor.ContentManager.Properties.Settings.Default.CMIS_RepositoryService_RepositoryService;
        }

        [return: System.Xml.Serialization.XmlElementAttribute("repositories")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisRepositoryEntryType[] getRepositories(cmisExtensionType extension) {
            // Invoke matches this array to the method's parameters by position, so its order must
            // follow the signature exactly.
            object[] results = this.Invoke("getRepositories", new object[] {
                        extension});
            // results[0] holds the deserialized repositories elements, one entry each; their
            // repositoryId values are what the other operations take as repositoryId.
            return ((cmisRepositoryEntryType[])(results[0]));
        }

        [return: System.Xml.Serialization.XmlElementAttribute("repositoryInfo")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisRepositoryInfoType getRepositoryInfo(string repositoryId, cmisExtensionType extension) {
            object[] results = this.Invoke("getRepositoryInfo", new object[] {
                        repositoryId,
                        extension});
            return ((cmisRepositoryInfoType)(results[0]));
        }

        /// <summary>
        /// Lists the types directly under typeId one page at a time. maxItems and skipCount are
        /// decimal text sent as xs:integer: with pages of 50 the first call passes "50" and "0",
        /// and while the returned hasMoreItems is true the next call passes "50" and "50".
        /// includePropertyDefinitions decides whether each returned type carries its Items.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("types")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisTypeDefinitionListType getTypeChildren(string repositoryId, string typeId, bool includePropertyDefinitions, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string maxItems, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string skipCount, cmisExtensionType extension) {
            object[] results = this.Invoke("getTypeChildren", new object[] {
                        repositoryId,
                        typeId,
                        includePropertyDefinitions,
                        maxItems,
                        skipCount,
                        extension});
            // The single response part is the list wrapper, so paging state (hasMoreItems,
            // numItems) comes back together with the types.
            return ((cmisTypeDefinitionListType)(results[0]));
        }

        [return: System.Xml.Serialization.XmlElementAttribute("type")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisTypeDefinitionType getTypeDefinition(string repositoryId, string typeId, cmisExtensionType extension) {
            object[] results = this.Invoke("getTypeDefinition", new object[] {
                        repositoryId,
                        typeId,
                        extension});
            // The returned definition's Items carry the property definitions of that type, each
            // with its updatability and cardinality.
            return ((cmisTypeDefinitionType)(results[0]));
        }

    }
}
