#pragma warning disable 1591 

namespace PrireNor.WFES.localhost {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WFAsynchSoap", Namespace="http://tempuri.org/")]
    public partial class WFAsynch : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback getCurrentAsynchWorkitemOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public WFAsynch() {
            this.Url = "http://localhost/PrivaTo9/WebServices/WFAsynch.asmx";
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
        
        /// <remarks/>
        public event getCurrentAsynchWorkitemCompletedEventHandler getCurrentAsynchWorkitemCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/getCurrentAsynchWorkitem", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CAsynchWorkItemDTO getCurrentAsynchWorkitem(int idCase) {
            object[] results = this.Invoke("getCurrentAsynchWorkitem", new object[] {
                        idCase});
            return ((CAsynchWorkItemDTO)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetCurrentAsynchWorkitem(int idCase, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getCurrentAsynchWorkitem", new object[] {
                        idCase}, callback, asyncState);
        }
        
        /// <remarks/>
        public CAsynchWorkItemDTO EndgetCurrentAsynchWorkitem(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CAsynchWorkItemDTO)(results[0]));
        }
        
        /// <remarks/>
        public void getCurrentAsynchWorkitemAsync(int idCase) {
            this.getCurrentAsynchWorkitemAsync(idCase, null);
        }
        
        /// <remarks/>
        public void getCurrentAsynchWorkitemAsync(int idCase, object userState) {
            if ((this.getCurrentAsynchWorkitemOperationCompleted == null)) {
                this.getCurrentAsynchWorkitemOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCurrentAsynchWorkitemOperationCompleted);
            }
            this.InvokeAsync("getCurrentAsynchWorkitem", new object[] {
                        idCase}, this.getCurrentAsynchWorkitemOperationCompleted, userState);
        }
        
        private void OngetCurrentAsynchWorkitemOperationCompleted(object arg) {
            if ((this.getCurrentAsynchWorkitemCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCurrentAsynchWorkitemCompleted(this, new getCurrentAsynchWorkitemCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34209")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class CAsynchWorkItemDTO {
        
        private int idCaseField;
        
        private string radicationNumberField;
        
        private long idWorkitemField;
        
        private int idTaskField;
        
        private string taskDisplayNameField;
        
        private string wfClassDisplayNameField;
        
        private int currentRetriesField;
        
        private string lastExceptionField;
        
        /// <remarks/>
        public int IdCase {
            get {
                return this.idCaseField;
            }
            set {
                this.idCaseField = value;
            }
        }
        
        /// <remarks/>
        public string RadicationNumber {
            get {
                return this.radicationNumberField;
            }
            set {
                this.radicationNumberField = value;
            }
        }
        
        /// <remarks/>
        public long idWorkitem {
            get {
                return this.idWorkitemField;
            }
            set {
                this.idWorkitemField = value;
            }
        }
        
        /// <remarks/>
        public int IdTask {
            get {
                return this.idTaskField;
            }
            set {
                this.idTaskField = value;
            }
        }
        
        /// <remarks/>
        public string TaskDisplayName {
            get {
                return this.taskDisplayNameField;
            }
            set {
                this.taskDisplayNameField = value;
            }
        }
        
        /// <remarks/>
        public string WfClassDisplayName {
            get {
                return this.wfClassDisplayNameField;
            }
            set {
                this.wfClassDisplayNameField = value;
            }
        }
        
        /// <remarks/>
        public int CurrentRetries {
            get {
                return this.currentRetriesField;
            }
            set {
                this.currentRetriesField = value;
            }
        }
        
        /// <remarks/>
        public string LastException {
            get {
                return this.lastExceptionField;
            }
            set {
                this.lastExceptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class getCurrentAsynchWorkitemCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;

        internal getCurrentAsynchWorkitemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public CAsynchWorkItemDTO Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((CAsynchWorkItemDTO)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
