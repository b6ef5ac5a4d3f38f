namespace PrireNor.Cache.localhost {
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
    [System.Web.Services.WebServiceBindingAttribute(Name="CacheSoap", Namespace="http://tempuri.org/")]
    public class Cache : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback CleanUpCacheOperationCompleted;
        
        private System.Threading.SendOrPostCallback cleanUpRuleCacheOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public Cache() {
            this.Url = "http://localhost/PrivaTo/WebServices/Cache.asmx";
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
                this.useDefaultCredentialsSetExplicitly = true;
                base.UseDefaultCredentials = value;
            }
        }
        
        /// <remarks/>
        public event CleanUpCacheCompletedEventHandler CleanUpCacheCompleted;
        
        /// <remarks/>
        public event cleanUpRuleCacheCompletedEventHandler cleanUpRuleCacheCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CleanUpCache", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CleanUpCache(string sPrefix, string sKey) {
            this.Invoke("CleanUpCache", new object[] {
                        sPrefix,
                        sKey});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCleanUpCache(string sPrefix, string sKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CleanUpCache", new object[] {
                        sPrefix,
                        sKey}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndCleanUpCache(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void CleanUpCacheAsync(string sPrefix, string sKey) {
            this.CleanUpCacheAsync(sPrefix, sKey, null);
        }
        
        /// <remarks/>
        public void CleanUpCacheAsync(string sPrefix, string sKey, object userState) {
            if ((this.CleanUpCacheOperationCompleted == null)) {
                this.CleanUpCacheOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCleanUpCacheOperationCompleted);
            }
            this.InvokeAsync("CleanUpCache", new object[] {
                        sPrefix,
                        sKey}, this.CleanUpCacheOperationCompleted, userState);
        }
        
        private void OnCleanUpCacheOperationCompleted(object arg) {
            if ((this.CleanUpCacheCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CleanUpCacheCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/cleanUpRuleCache", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool cleanUpRuleCache() {
            object[] results = this.Invoke("cleanUpRuleCache", new object[0]);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegincleanUpRuleCache(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("cleanUpRuleCache", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndcleanUpRuleCache(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void cleanUpRuleCacheAsync() {
            this.cleanUpRuleCacheAsync(null);
        }
        
        /// <remarks/>
        public void cleanUpRuleCacheAsync(object userState) {
            if ((this.cleanUpRuleCacheOperationCompleted == null)) {
                this.cleanUpRuleCacheOperationCompleted = new System.Threading.SendOrPostCallback(this.OncleanUpRuleCacheOperationCompleted);
            }
            this.InvokeAsync("cleanUpRuleCache", new object[0], this.cleanUpRuleCacheOperationCompleted, userState);
        }
        
        private void OncleanUpRuleCacheOperationCompleted(object arg) {
            if ((this.cleanUpRuleCacheCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.cleanUpRuleCacheCompleted(this, new cleanUpRuleCacheCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class cleanUpRuleCacheCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal cleanUpRuleCacheCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
}
