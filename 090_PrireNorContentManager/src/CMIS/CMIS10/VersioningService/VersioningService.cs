// Client of the CMIS 1.0 VersioningService (OASIS CMIS 1.0 WSDL), written in the form wsdl.exe gives it;
// the generated file of this proxy is not in the tree. Only the operations the content manager calls.
namespace PrireNor.ContentManager.CMIS.CMIS10.VersioningService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP client for the versioning part of CMIS, built on the same Invoke mechanism as the
    /// repository client. Reply parts come back in an object array whose positions depend on each
    /// operation's outputs. A usual sequence is checkOut to get a working copy id, then either
    /// checkIn or cancelCheckOut with that id.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="VersioningServiceSoapBinding", Namespace="http://docs.oasis-open.org/ns/cmis/ws/200908/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisExtensionType))]
    public class VersioningService : Microsoft.Web.Services3.WebServicesClientProtocol {

        /// <summary>
        /// This endpoint has its own setting, separate from the repository service, so the two
        /// clients can point at different addresses.
        /// </summary>
        public VersioningService() {
            this.Url = global::PrireNor.ContentManager.Properties.Settings.Default.CMIS_VersioningService_VersioningService;
        }

        /// <summary>
        /// objectId is both sent and replaced. Pass the document id, and on return the variable
        /// holds the id the server gave back, which in CMIS is the private working copy that later
        /// checkIn or cancelCheckOut calls take.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("contentCopied")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool checkOut(string repositoryId, ref string objectId, ref cmisExtensionType extension) {
            object[] results = this.Invoke("checkOut", new object[] {
                        repositoryId,
                        objectId,
                        extension});
            // Positions follow the response: [0] is the contentCopied return value, [1] the new
            // objectId and [2] the extension, so reordering these reads would assign the wrong
            // values.
            objectId = ((string)(results[1]));
            extension = ((cmisExtensionType)(results[2]));
            return ((bool)(results[0]));
        }

        /// <summary>
        /// Expects the working copy id from checkOut. Only the extension comes back, so results[0]
        /// is that extension and not a return value.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void cancelCheckOut(string repositoryId, string objectId, ref cmisExtensionType extension) {
            object[] results = this.Invoke("cancelCheckOut", new object[] {
                        repositoryId,
                        objectId,
                        extension});
            extension = ((cmisExtensionType)(results[0]));
        }

        /// <summary>
        /// objectId goes in as the working copy id and comes back as the id of the new version;
        /// major asks for a major rather than a minor version. policies is nullable per element, so
        /// null entries are sent as nil elements.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void checkIn(string repositoryId, ref string objectId, bool major, cmisPropertiesType properties, cmisContentStreamType contentStream, string checkinComment, [System.Xml.Serialization.XmlElementAttribute("policies", IsNullable=true)] string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, ref cmisExtensionType extension) {
            object[] results = this.Invoke("checkIn", new object[] {
                        repositoryId,
                        objectId,
                        major,
                        properties,
                        contentStream,
                        checkinComment,
                        policies,
                        addACEs,
                        removeACEs,
                        extension});
            // With no return value, results[0] is the new objectId and results[1] the extension,
            // unlike checkOut, where [0] is the boolean result.
            objectId = ((string)(results[0]));
            extension = ((cmisExtensionType)(results[1]));
        }

        /// <summary>
        /// majorSpecified is never sent itself. When false the major element is left out of the
        /// request and the server's default applies, and when true the value of major is sent.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("properties")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisPropertiesType getPropertiesOfLatestVersion(string repositoryId, string objectId, bool major, [System.Xml.Serialization.XmlIgnoreAttribute()] bool majorSpecified, string filter, cmisExtensionType extension) {
            // The flag must still sit in the array right after major, because Invoke maps entries
            // to parameters by position, ignored ones included.
            object[] results = this.Invoke("getPropertiesOfLatestVersion", new object[] {
                        repositoryId,
                        objectId,
                        major,
                        majorSpecified,
                        filter,
                        extension});
            return ((cmisPropertiesType)(results[0]));
        }

        /// <summary>
        /// Returns one cmisObjectType per version of the object's series. filter limits which
        /// properties come back (for example "*" for all), and includeAllowableActions decides
        /// whether each object's allowableActions is filled.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("objects")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisObjectType[] getAllVersions(string repositoryId, string objectId, string filter, bool includeAllowableActions, cmisExtensionType extension) {
            object[] results = this.Invoke("getAllVersions", new object[] {
                        repositoryId,
                        objectId,
                        filter,
                        includeAllowableActions,
                        extension});
            return ((cmisObjectType[])(results[0]));
        }

    }
}
