// Client of the CMIS 1.0 NavigationService (OASIS CMIS 1.0 WSDL), written in the form wsdl.exe gives it;
// the generated file of this proxy is not in the tree. Only the operations the content manager calls.
namespace PrireNor.ContentManager.CMIS.CMIS10.NavigationService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// Client for the folder-listing operation, on the same WSE 3 client protocol as the discovery
    /// client but with its own copy of the CMIS data types in this namespace.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NavigationServiceSoapBinding", Namespace="http://docs.oasis-open.org/ns/cmis/ws/200908/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisExtensionType))]
    public class NavigationService : Microsoft.Web.Services3.WebServicesClientProtocol {

        public NavigationService() {
            // This endpoint comes from its own settings entry, separate from the discovery one, so
            // the two clients can target different URLs.
            this.Url = global::PrireNor.ContentManager.Properties.Settings.Default.CMIS_NavigationService_NavigationService;
        }

        /// <summary>
        /// The binding matches query's: parameters become children of a getChildren element in the
        /// messaging namespace, and the list comes back from the objects element. Unlike query,
        /// there is no trailing Any array, so only extension can carry extra request content.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("objects")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisObjectInFolderListType getChildren(string repositoryId, string folderId, string filter, string orderBy, bool includeAllowableActions, enumIncludeRelationships includeRelationships, string renditionFilter, bool includePathSegment, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string maxItems, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string skipCount, cmisExtensionType extension) {
            // This array is positional and must match the parameter order, with includePathSegment
            // placed before the two paging strings.
            object[] results = this.Invoke("getChildren", new object[] {
                        repositoryId,
                        folderId,
                        filter,
                        orderBy,
                        includeAllowableActions,
                        includeRelationships,
                        renditionFilter,
                        includePathSegment,
                        maxItems,
                        skipCount,
                        extension});
            // The single return part at index 0 is the folder's child list.
            return ((cmisObjectInFolderListType)(results[0]));
        }

    }
}
