namespace PrireNor.ContentManager.CMIS.CMIS10.ObjectService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using Microsoft.Web.Services3;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ObjectServiceSoapBinding", Namespace="http://docs.oasis-open.org/ns/cmis/ws/200908/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cmisProperty))]
    public class ObjectService : Microsoft.Web.Services3.WebServicesClientProtocol {
        
        private System.Threading.SendOrPostCallback getObjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback getPropertiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback getContentStreamOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAllowableActionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteObjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteContentStreamOperationCompleted;
        
        private System.Threading.SendOrPostCallback createRelationshipOperationCompleted;
        
        private System.Threading.SendOrPostCallback createDocumentFromSourceOperationCompleted;
        
        private System.Threading.SendOrPostCallback updatePropertiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback moveObjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback createDocumentOperationCompleted;
        
        private System.Threading.SendOrPostCallback getRenditionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteTreeOperationCompleted;
        
        private System.Threading.SendOrPostCallback getObjectByPathOperationCompleted;
        
        private System.Threading.SendOrPostCallback createFolderOperationCompleted;
        
        private System.Threading.SendOrPostCallback createPolicyOperationCompleted;
        
        private System.Threading.SendOrPostCallback setContentStreamOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public ObjectService() {
            this.Url = global::PrireNor.ContentManager.Properties.Settings.Default.CMIS_ObjectService_ObjectService;
            base.RequireMtom = true;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event getObjectCompletedEventHandler getObjectCompleted;
        
        public event getPropertiesCompletedEventHandler getPropertiesCompleted;
        
        public event getContentStreamCompletedEventHandler getContentStreamCompleted;
        
        public event getAllowableActionsCompletedEventHandler getAllowableActionsCompleted;
        
        public event deleteObjectCompletedEventHandler deleteObjectCompleted;
        
        public event deleteContentStreamCompletedEventHandler deleteContentStreamCompleted;
        
        public event createRelationshipCompletedEventHandler createRelationshipCompleted;
        
        public event createDocumentFromSourceCompletedEventHandler createDocumentFromSourceCompleted;
        
        public event updatePropertiesCompletedEventHandler updatePropertiesCompleted;
        
        public event moveObjectCompletedEventHandler moveObjectCompleted;
        
        public event createDocumentCompletedEventHandler createDocumentCompleted;
        
        public event getRenditionsCompletedEventHandler getRenditionsCompleted;
        
        public event deleteTreeCompletedEventHandler deleteTreeCompleted;
        
        public event getObjectByPathCompletedEventHandler getObjectByPathCompleted;
        
        public event createFolderCompletedEventHandler createFolderCompleted;
        
        public event createPolicyCompletedEventHandler createPolicyCompleted;
        
        public event setContentStreamCompletedEventHandler setContentStreamCompleted;
        
        [return: System.Xml.Serialization.XmlElementAttribute("object")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisObjectType getObject(string repositoryId, string objectId, string filter, bool includeAllowableActions, enumIncludeRelationships includeRelationships, string renditionFilter, bool includePolicyIds, bool includeACL, cmisExtensionType extension) {
            object[] results = this.Invoke("getObject", new object[] {
                        repositoryId,
                        objectId,
                        filter,
                        includeAllowableActions,
                        includeRelationships,
                        renditionFilter,
                        includePolicyIds,
                        includeACL,
                        extension});
            return ((cmisObjectType)(results[0]));
        }
        
        public void getObjectAsync(string repositoryId, string objectId, string filter, bool includeAllowableActions, enumIncludeRelationships includeRelationships, string renditionFilter, bool includePolicyIds, bool includeACL, cmisExtensionType extension) {
            this.getObjectAsync(repositoryId, objectId, filter, includeAllowableActions, includeRelationships, renditionFilter, includePolicyIds, includeACL, extension, null);
        }
        
        public void getObjectAsync(string repositoryId, string objectId, string filter, bool includeAllowableActions, enumIncludeRelationships includeRelationships, string renditionFilter, bool includePolicyIds, bool includeACL, cmisExtensionType extension, object userState) {
            if ((this.getObjectOperationCompleted == null)) {
                this.getObjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetObjectOperationCompleted);
            }
            this.InvokeAsync("getObject", new object[] {
                        repositoryId,
                        objectId,
                        filter,
                        includeAllowableActions,
                        includeRelationships,
                        renditionFilter,
                        includePolicyIds,
                        includeACL,
                        extension}, this.getObjectOperationCompleted, userState);
        }
        
        private void OngetObjectOperationCompleted(object arg) {
            if ((this.getObjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getObjectCompleted(this, new getObjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("properties")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisPropertiesType getProperties(string repositoryId, string objectId, string filter, cmisExtensionType extension) {
            object[] results = this.Invoke("getProperties", new object[] {
                        repositoryId,
                        objectId,
                        filter,
                        extension});
            return ((cmisPropertiesType)(results[0]));
        }
        
        public void getPropertiesAsync(string repositoryId, string objectId, string filter, cmisExtensionType extension) {
            this.getPropertiesAsync(repositoryId, objectId, filter, extension, null);
        }
        
        public void getPropertiesAsync(string repositoryId, string objectId, string filter, cmisExtensionType extension, object userState) {
            if ((this.getPropertiesOperationCompleted == null)) {
                this.getPropertiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetPropertiesOperationCompleted);
            }
            this.InvokeAsync("getProperties", new object[] {
                        repositoryId,
                        objectId,
                        filter,
                        extension}, this.getPropertiesOperationCompleted, userState);
        }
        
        private void OngetPropertiesOperationCompleted(object arg) {
            if ((this.getPropertiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getPropertiesCompleted(this, new getPropertiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("contentStream")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisContentStreamType getContentStream(string repositoryId, string objectId, string streamId, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string offset, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string length, cmisExtensionType extension) {
            object[] results = this.Invoke("getContentStream", new object[] {
                        repositoryId,
                        objectId,
                        streamId,
                        offset,
                        length,
                        extension});
            return ((cmisContentStreamType)(results[0]));
        }
        
        public void getContentStreamAsync(string repositoryId, string objectId, string streamId, string offset, string length, cmisExtensionType extension) {
            this.getContentStreamAsync(repositoryId, objectId, streamId, offset, length, extension, null);
        }
        
        public void getContentStreamAsync(string repositoryId, string objectId, string streamId, string offset, string length, cmisExtensionType extension, object userState) {
            if ((this.getContentStreamOperationCompleted == null)) {
                this.getContentStreamOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetContentStreamOperationCompleted);
            }
            this.InvokeAsync("getContentStream", new object[] {
                        repositoryId,
                        objectId,
                        streamId,
                        offset,
                        length,
                        extension}, this.getContentStreamOperationCompleted, userState);
        }
        
        private void OngetContentStreamOperationCompleted(object arg) {
            if ((this.getContentStreamCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getContentStreamCompleted(this, new getContentStreamCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("allowableActions")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisAllowableActionsType getAllowableActions(string repositoryId, string objectId, cmisExtensionType extension) {
            object[] results = this.Invoke("getAllowableActions", new object[] {
                        repositoryId,
                        objectId,
                        extension});
            return ((cmisAllowableActionsType)(results[0]));
        }
        
        public void getAllowableActionsAsync(string repositoryId, string objectId, cmisExtensionType extension) {
            this.getAllowableActionsAsync(repositoryId, objectId, extension, null);
        }
        
        public void getAllowableActionsAsync(string repositoryId, string objectId, cmisExtensionType extension, object userState) {
            if ((this.getAllowableActionsOperationCompleted == null)) {
                this.getAllowableActionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAllowableActionsOperationCompleted);
            }
            this.InvokeAsync("getAllowableActions", new object[] {
                        repositoryId,
                        objectId,
                        extension}, this.getAllowableActionsOperationCompleted, userState);
        }
        
        private void OngetAllowableActionsOperationCompleted(object arg) {
            if ((this.getAllowableActionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAllowableActionsCompleted(this, new getAllowableActionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void deleteObject(string repositoryId, string objectId, bool allVersions, ref cmisExtensionType extension) {
            object[] results = this.Invoke("deleteObject", new object[] {
                        repositoryId,
                        objectId,
                        allVersions,
                        extension});
            extension = ((cmisExtensionType)(results[0]));
        }
        
        public void deleteObjectAsync(string repositoryId, string objectId, bool allVersions, cmisExtensionType extension) {
            this.deleteObjectAsync(repositoryId, objectId, allVersions, extension, null);
        }
        
        public void deleteObjectAsync(string repositoryId, string objectId, bool allVersions, cmisExtensionType extension, object userState) {
            if ((this.deleteObjectOperationCompleted == null)) {
                this.deleteObjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteObjectOperationCompleted);
            }
            this.InvokeAsync("deleteObject", new object[] {
                        repositoryId,
                        objectId,
                        allVersions,
                        extension}, this.deleteObjectOperationCompleted, userState);
        }
        
        private void OndeleteObjectOperationCompleted(object arg) {
            if ((this.deleteObjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteObjectCompleted(this, new deleteObjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void deleteContentStream(string repositoryId, ref string objectId, ref string changeToken, ref cmisExtensionType extension) {
            object[] results = this.Invoke("deleteContentStream", new object[] {
                        repositoryId,
                        objectId,
                        changeToken,
                        extension});
            objectId = ((string)(results[0]));
            changeToken = ((string)(results[1]));
            extension = ((cmisExtensionType)(results[2]));
        }
        
        public void deleteContentStreamAsync(string repositoryId, string objectId, string changeToken, cmisExtensionType extension) {
            this.deleteContentStreamAsync(repositoryId, objectId, changeToken, extension, null);
        }
        
        public void deleteContentStreamAsync(string repositoryId, string objectId, string changeToken, cmisExtensionType extension, object userState) {
            if ((this.deleteContentStreamOperationCompleted == null)) {
                this.deleteContentStreamOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteContentStreamOperationCompleted);
            }
            this.InvokeAsync("deleteContentStream", new object[] {
                        repositoryId,
                        objectId,
                        changeToken,
                        extension}, this.deleteContentStreamOperationCompleted, userState);
        }
        
        private void OndeleteContentStreamOperationCompleted(object arg) {
            if ((this.deleteContentStreamCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteContentStreamCompleted(this, new deleteContentStreamCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("objectId")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string createRelationship(string repositoryId, cmisPropertiesType properties, [System.Xml.Serialization.XmlElementAttribute("policies", IsNullable=true)] string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, ref cmisExtensionType extension) {
            object[] results = this.Invoke("createRelationship", new object[] {
                        repositoryId,
                        properties,
                        policies,
                        addACEs,
                        removeACEs,
                        extension});
            extension = ((cmisExtensionType)(results[1]));
            return ((string)(results[0]));
        }
        
        public void createRelationshipAsync(string repositoryId, cmisPropertiesType properties, string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, cmisExtensionType extension) {
            this.createRelationshipAsync(repositoryId, properties, policies, addACEs, removeACEs, extension, null);
        }
        
        public void createRelationshipAsync(string repositoryId, cmisPropertiesType properties, string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, cmisExtensionType extension, object userState) {
            if ((this.createRelationshipOperationCompleted == null)) {
                this.createRelationshipOperationCompleted = new System.Threading.SendOrPostCallback(this.OncreateRelationshipOperationCompleted);
            }
            this.InvokeAsync("createRelationship", new object[] {
                        repositoryId,
                        properties,
                        policies,
                        addACEs,
                        removeACEs,
                        extension}, this.createRelationshipOperationCompleted, userState);
        }
        
        private void OncreateRelationshipOperationCompleted(object arg) {
            if ((this.createRelationshipCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createRelationshipCompleted(this, new createRelationshipCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("objectId")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string createDocumentFromSource(string repositoryId, string sourceId, cmisPropertiesType properties, string folderId, enumVersioningState versioningState, [System.Xml.Serialization.XmlElementAttribute("policies", IsNullable=true)] string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, ref cmisExtensionType extension) {
            object[] results = this.Invoke("createDocumentFromSource", new object[] {
                        repositoryId,
                        sourceId,
                        properties,
                        folderId,
                        versioningState,
                        policies,
                        addACEs,
                        removeACEs,
                        extension});
            extension = ((cmisExtensionType)(results[1]));
            return ((string)(results[0]));
        }
        
        public void createDocumentFromSourceAsync(string repositoryId, string sourceId, cmisPropertiesType properties, string folderId, enumVersioningState versioningState, string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, cmisExtensionType extension) {
            this.createDocumentFromSourceAsync(repositoryId, sourceId, properties, folderId, versioningState, policies, addACEs, removeACEs, extension, null);
        }
        
        public void createDocumentFromSourceAsync(string repositoryId, string sourceId, cmisPropertiesType properties, string folderId, enumVersioningState versioningState, string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, cmisExtensionType extension, object userState) {
            if ((this.createDocumentFromSourceOperationCompleted == null)) {
                this.createDocumentFromSourceOperationCompleted = new System.Threading.SendOrPostCallback(this.OncreateDocumentFromSourceOperationCompleted);
            }
            this.InvokeAsync("createDocumentFromSource", new object[] {
                        repositoryId,
                        sourceId,
                        properties,
                        folderId,
                        versioningState,
                        policies,
                        addACEs,
                        removeACEs,
                        extension}, this.createDocumentFromSourceOperationCompleted, userState);
        }
        
        private void OncreateDocumentFromSourceOperationCompleted(object arg) {
            if ((this.createDocumentFromSourceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createDocumentFromSourceCompleted(this, new createDocumentFromSourceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void updateProperties(string repositoryId, ref string objectId, ref string changeToken, cmisPropertiesType properties, ref cmisExtensionType extension) {
            object[] results = this.Invoke("updateProperties", new object[] {
                        repositoryId,
                        objectId,
                        changeToken,
                        properties,
                        extension});
            objectId = ((string)(results[0]));
            changeToken = ((string)(results[1]));
            extension = ((cmisExtensionType)(results[2]));
        }
        
        public void updatePropertiesAsync(string repositoryId, string objectId, string changeToken, cmisPropertiesType properties, cmisExtensionType extension) {
            this.updatePropertiesAsync(repositoryId, objectId, changeToken, properties, extension, null);
        }
        
        public void updatePropertiesAsync(string repositoryId, string objectId, string changeToken, cmisPropertiesType properties, cmisExtensionType extension, object userState) {
            if ((this.updatePropertiesOperationCompleted == null)) {
                this.updatePropertiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdatePropertiesOperationCompleted);
            }
            this.InvokeAsync("updateProperties", new object[] {
                        repositoryId,
                        objectId,
                        changeToken,
                        properties,
                        extension}, this.updatePropertiesOperationCompleted, userState);
        }
        
        private void OnupdatePropertiesOperationCompleted(object arg) {
            if ((this.updatePropertiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updatePropertiesCompleted(this, new updatePropertiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void moveObject(string repositoryId, ref string objectId, string targetFolderId, string sourceFolderId, ref cmisExtensionType extension) {
            object[] results = this.Invoke("moveObject", new object[] {
                        repositoryId,
                        objectId,
                        targetFolderId,
                        sourceFolderId,
                        extension});
            objectId = ((string)(results[0]));
            extension = ((cmisExtensionType)(results[1]));
        }
        
        public void moveObjectAsync(string repositoryId, string objectId, string targetFolderId, string sourceFolderId, cmisExtensionType extension) {
            this.moveObjectAsync(repositoryId, objectId, targetFolderId, sourceFolderId, extension, null);
        }
        
        public void moveObjectAsync(string repositoryId, string objectId, string targetFolderId, string sourceFolderId, cmisExtensionType extension, object userState) {
            if ((this.moveObjectOperationCompleted == null)) {
                this.moveObjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnmoveObjectOperationCompleted);
            }
            this.InvokeAsync("moveObject", new object[] {
                        repositoryId,
                        objectId,
                        targetFolderId,
                        sourceFolderId,
                        extension}, this.moveObjectOperationCompleted, userState);
        }
        
        private void OnmoveObjectOperationCompleted(object arg) {
            if ((this.moveObjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.moveObjectCompleted(this, new moveObjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("objectId")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string createDocument(string repositoryId, cmisPropertiesType properties, string folderId, cmisContentStreamType contentStream, enumVersioningState versioningState, [System.Xml.Serialization.XmlElementAttribute("policies", IsNullable=true)] string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, ref cmisExtensionType extension) {
            object[] results = this.Invoke("createDocument", new object[] {
                        repositoryId,
                        properties,
                        folderId,
                        contentStream,
                        versioningState,
                        policies,
                        addACEs,
                        removeACEs,
                        extension});
            extension = ((cmisExtensionType)(results[1]));
            return ((string)(results[0]));
        }
        
        public void createDocumentAsync(string repositoryId, cmisPropertiesType properties, string folderId, cmisContentStreamType contentStream, enumVersioningState versioningState, string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, cmisExtensionType extension) {
            this.createDocumentAsync(repositoryId, properties, folderId, contentStream, versioningState, policies, addACEs, removeACEs, extension, null);
        }
        
        public void createDocumentAsync(string repositoryId, cmisPropertiesType properties, string folderId, cmisContentStreamType contentStream, enumVersioningState versioningState, string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, cmisExtensionType extension, object userState) {
            if ((this.createDocumentOperationCompleted == null)) {
                this.createDocumentOperationCompleted = new System.Threading.SendOrPostCallback(this.OncreateDocumentOperationCompleted);
            }
            this.InvokeAsync("createDocument", new object[] {
                        repositoryId,
                        properties,
                        folderId,
                        contentStream,
                        versioningState,
                        policies,
                        addACEs,
                        removeACEs,
                        extension}, this.createDocumentOperationCompleted, userState);
        }
        
        private void OncreateDocumentOperationCompleted(object arg) {
            if ((this.createDocumentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createDocumentCompleted(this, new createDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("renditions", IsNullable=true)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisRenditionType[] getRenditions(string repositoryId, string objectId, string renditionFilter, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string maxItems, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string skipCount, cmisExtensionType extension) {
            object[] results = this.Invoke("getRenditions", new object[] {
                        repositoryId,
                        objectId,
                        renditionFilter,
                        maxItems,
                        skipCount,
                        extension});
            return ((cmisRenditionType[])(results[0]));
        }
        
        public void getRenditionsAsync(string repositoryId, string objectId, string renditionFilter, string maxItems, string skipCount, cmisExtensionType extension) {
            this.getRenditionsAsync(repositoryId, objectId, renditionFilter, maxItems, skipCount, extension, null);
        }
        
        public void getRenditionsAsync(string repositoryId, string objectId, string renditionFilter, string maxItems, string skipCount, cmisExtensionType extension, object userState) {
            if ((this.getRenditionsOperationCompleted == null)) {
                this.getRenditionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetRenditionsOperationCompleted);
            }
            this.InvokeAsync("getRenditions", new object[] {
                        repositoryId,
                        objectId,
                        renditionFilter,
                        maxItems,
                        skipCount,
                        extension}, this.getRenditionsOperationCompleted, userState);
        }
        
        private void OngetRenditionsOperationCompleted(object arg) {
            if ((this.getRenditionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getRenditionsCompleted(this, new getRenditionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("failedToDelete")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public deleteTreeResponseFailedToDelete deleteTree(string repositoryId, string folderId, bool allVersions, enumUnfileObject unfileObjects, bool continueOnFailure, cmisExtensionType extension) {
            object[] results = this.Invoke("deleteTree", new object[] {
                        repositoryId,
                        folderId,
                        allVersions,
                        unfileObjects,
                        continueOnFailure,
                        extension});
            return ((deleteTreeResponseFailedToDelete)(results[0]));
        }
        
        public void deleteTreeAsync(string repositoryId, string folderId, bool allVersions, enumUnfileObject unfileObjects, bool continueOnFailure, cmisExtensionType extension) {
            this.deleteTreeAsync(repositoryId, folderId, allVersions, unfileObjects, continueOnFailure, extension, null);
        }
        
        public void deleteTreeAsync(string repositoryId, string folderId, bool allVersions, enumUnfileObject unfileObjects, bool continueOnFailure, cmisExtensionType extension, object userState) {
            if ((this.deleteTreeOperationCompleted == null)) {
                this.deleteTreeOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteTreeOperationCompleted);
            }
            this.InvokeAsync("deleteTree", new object[] {
                        repositoryId,
                        folderId,
                        allVersions,
                        unfileObjects,
                        continueOnFailure,
                        extension}, this.deleteTreeOperationCompleted, userState);
        }
        
        private void OndeleteTreeOperationCompleted(object arg) {
            if ((this.deleteTreeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteTreeCompleted(this, new deleteTreeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("object")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public cmisObjectType getObjectByPath(string repositoryId, string path, string filter, bool includeAllowableActions, enumIncludeRelationships includeRelationships, string renditionFilter, bool includePolicyIds, bool includeACL, cmisExtensionType extension) {
            object[] results = this.Invoke("getObjectByPath", new object[] {
                        repositoryId,
                        path,
                        filter,
                        includeAllowableActions,
                        includeRelationships,
                        renditionFilter,
                        includePolicyIds,
                        includeACL,
                        extension});
            return ((cmisObjectType)(results[0]));
        }
        
        public void getObjectByPathAsync(string repositoryId, string path, string filter, bool includeAllowableActions, enumIncludeRelationships includeRelationships, string renditionFilter, bool includePolicyIds, bool includeACL, cmisExtensionType extension) {
            this.getObjectByPathAsync(repositoryId, path, filter, includeAllowableActions, includeRelationships, renditionFilter, includePolicyIds, includeACL, extension, null);
        }
        
        public void getObjectByPathAsync(string repositoryId, string path, string filter, bool includeAllowableActions, enumIncludeRelationships includeRelationships, string renditionFilter, bool includePolicyIds, bool includeACL, cmisExtensionType extension, object userState) {
            if ((this.getObjectByPathOperationCompleted == null)) {
                this.getObjectByPathOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetObjectByPathOperationCompleted);
            }
            this.InvokeAsync("getObjectByPath", new object[] {
                        repositoryId,
                        path,
                        filter,
                        includeAllowableActions,
                        includeRelationships,
                        renditionFilter,
                        includePolicyIds,
                        includeACL,
                        extension}, this.getObjectByPathOperationCompleted, userState);
        }
        
        private void OngetObjectByPathOperationCompleted(object arg) {
            if ((this.getObjectByPathCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getObjectByPathCompleted(this, new getObjectByPathCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("objectId")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string createFolder(string repositoryId, cmisPropertiesType properties, string folderId, [System.Xml.Serialization.XmlElementAttribute("policies", IsNullable=true)] string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, ref cmisExtensionType extension) {
            object[] results = this.Invoke("createFolder", new object[] {
                        repositoryId,
                        properties,
                        folderId,
                        policies,
                        addACEs,
                        removeACEs,
                        extension});
            extension = ((cmisExtensionType)(results[1]));
            return ((string)(results[0]));
        }
        
        public void createFolderAsync(string repositoryId, cmisPropertiesType properties, string folderId, string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, cmisExtensionType extension) {
            this.createFolderAsync(repositoryId, properties, folderId, policies, addACEs, removeACEs, extension, null);
        }
        
        public void createFolderAsync(string repositoryId, cmisPropertiesType properties, string folderId, string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, cmisExtensionType extension, object userState) {
            if ((this.createFolderOperationCompleted == null)) {
                this.createFolderOperationCompleted = new System.Threading.SendOrPostCallback(this.OncreateFolderOperationCompleted);
            }
            this.InvokeAsync("createFolder", new object[] {
                        repositoryId,
                        properties,
                        folderId,
                        policies,
                        addACEs,
                        removeACEs,
                        extension}, this.createFolderOperationCompleted, userState);
        }
        
        private void OncreateFolderOperationCompleted(object arg) {
            if ((this.createFolderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createFolderCompleted(this, new createFolderCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [return: System.Xml.Serialization.XmlElementAttribute("objectId")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string createPolicy(string repositoryId, cmisPropertiesType properties, string folderId, [System.Xml.Serialization.XmlElementAttribute("policies", IsNullable=true)] string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, ref cmisExtensionType extension) {
            object[] results = this.Invoke("createPolicy", new object[] {
                        repositoryId,
                        properties,
                        folderId,
                        policies,
                        addACEs,
                        removeACEs,
                        extension});
            extension = ((cmisExtensionType)(results[1]));
            return ((string)(results[0]));
        }
        
        public void createPolicyAsync(string repositoryId, cmisPropertiesType properties, string folderId, string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, cmisExtensionType extension) {
            this.createPolicyAsync(repositoryId, properties, folderId, policies, addACEs, removeACEs, extension, null);
        }
        
        public void createPolicyAsync(string repositoryId, cmisPropertiesType properties, string folderId, string[] policies, cmisAccessControlListType addACEs, cmisAccessControlListType removeACEs, cmisExtensionType extension, object userState) {
            if ((this.createPolicyOperationCompleted == null)) {
                this.createPolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OncreatePolicyOperationCompleted);
            }
            this.InvokeAsync("createPolicy", new object[] {
                        repositoryId,
                        properties,
                        folderId,
                        policies,
                        addACEs,
                        removeACEs,
                        extension}, this.createPolicyOperationCompleted, userState);
        }
        
        private void OncreatePolicyOperationCompleted(object arg) {
            if ((this.createPolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createPolicyCompleted(this, new createPolicyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", ResponseNamespace="http://docs.oasis-open.org/ns/cmis/messaging/200908/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void setContentStream(string repositoryId, ref string objectId, bool overwriteFlag, ref string changeToken, cmisContentStreamType contentStream, ref cmisExtensionType extension) {
            object[] results = this.Invoke("setContentStream", new object[] {
                        repositoryId,
                        objectId,
                        overwriteFlag,
                        changeToken,
                        contentStream,
                        extension});
            objectId = ((string)(results[0]));
            changeToken = ((string)(results[1]));
            extension = ((cmisExtensionType)(results[2]));
        }
        
        public void setContentStreamAsync(string repositoryId, string objectId, bool overwriteFlag, string changeToken, cmisContentStreamType contentStream, cmisExtensionType extension) {
            this.setContentStreamAsync(repositoryId, objectId, overwriteFlag, changeToken, contentStream, extension, null);
        }
        
        public void setContentStreamAsync(string repositoryId, string objectId, bool overwriteFlag, string changeToken, cmisContentStreamType contentStream, cmisExtensionType extension, object userState) {
            if ((this.setContentStreamOperationCompleted == null)) {
                this.setContentStreamOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsetContentStreamOperationCompleted);
            }
            this.InvokeAsync("setContentStream", new object[] {
                        repositoryId,
                        objectId,
                        overwriteFlag,
                        changeToken,
                        contentStream,
                        extension}, this.setContentStreamOperationCompleted, userState);
        }
        
        private void OnsetContentStreamOperationCompleted(object arg) {
            if ((this.setContentStreamCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.setContentStreamCompleted(this, new setContentStreamCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
        
        protected override System.Net.WebResponse GetWebResponse(System.Net.WebRequest request) {
            System.Net.WebResponse response = base.GetWebResponse(request);
            if (response.Headers[System.Net.HttpResponseHeader.ContentType].ToLower().StartsWith("text/xml")) {
                base.RequireMtom = false;
            }
            return response;
        }
    }
}
