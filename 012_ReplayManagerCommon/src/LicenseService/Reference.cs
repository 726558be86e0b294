namespace ReplayManagerCommon.LicenseService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LicenseServiceSoap", Namespace="http://ws.galnoren.com/")]
    public class LicenseService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SayHelloOperationCompleted;
        
        private System.Threading.SendOrPostCallback RequestConfirmationKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback ActivateRequestOperationCompleted;
        
        private System.Threading.SendOrPostCallback ActivateExtensionOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public LicenseService() {
            this.Url = global::ReplayManagerCommon.Properties.Settings.Default.ReplayManagerCommon_LicenseService_LicenseService;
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
        public event SayHelloCompletedEventHandler SayHelloCompleted;
        
        /// <remarks/>
        public event RequestConfirmationKeyCompletedEventHandler RequestConfirmationKeyCompleted;
        
        /// <remarks/>
        public event ActivateRequestCompletedEventHandler ActivateRequestCompleted;
        
        /// <remarks/>
        public event ActivateExtensionCompletedEventHandler ActivateExtensionCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.galnoren.com/SayHello", RequestNamespace="http://ws.galnoren.com/", ResponseNamespace="http://ws.galnoren.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string SayHello() {
            object[] results = this.Invoke("SayHello", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void SayHelloAsync() {
            this.SayHelloAsync(null);
        }
        
        /// <remarks/>
        public void SayHelloAsync(object userState) {
            if ((this.SayHelloOperationCompleted == null)) {
                this.SayHelloOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSayHelloOperationCompleted);
            }
            this.InvokeAsync("SayHello", new object[0], this.SayHelloOperationCompleted, userState);
        }
        
        private void OnSayHelloOperationCompleted(object arg) {
            if ((this.SayHelloCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SayHelloCompleted(this, new SayHelloCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.galnoren.com/RequestConfirmationKey", RequestNamespace="http://ws.galnoren.com/", ResponseNamespace="http://ws.galnoren.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long RequestConfirmationKey(string snumber, string hostId) {
            object[] results = this.Invoke("RequestConfirmationKey", new object[] {
                        snumber,
                        hostId});
            return ((long)(results[0]));
        }
        
        /// <remarks/>
        public void RequestConfirmationKeyAsync(string snumber, string hostId) {
            this.RequestConfirmationKeyAsync(snumber, hostId, null);
        }
        
        /// <remarks/>
        public void RequestConfirmationKeyAsync(string snumber, string hostId, object userState) {
            if ((this.RequestConfirmationKeyOperationCompleted == null)) {
                this.RequestConfirmationKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRequestConfirmationKeyOperationCompleted);
            }
            this.InvokeAsync("RequestConfirmationKey", new object[] {
                        snumber,
                        hostId}, this.RequestConfirmationKeyOperationCompleted, userState);
        }
        
        private void OnRequestConfirmationKeyOperationCompleted(object arg) {
            if ((this.RequestConfirmationKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RequestConfirmationKeyCompleted(this, new RequestConfirmationKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.galnoren.com/ActivateRequest", RequestNamespace="http://ws.galnoren.com/", ResponseNamespace="http://ws.galnoren.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long ActivateRequest(string snumber, string hostId, string activekey) {
            object[] results = this.Invoke("ActivateRequest", new object[] {
                        snumber,
                        hostId,
                        activekey});
            return ((long)(results[0]));
        }
        
        /// <remarks/>
        public void ActivateRequestAsync(string snumber, string hostId, string activekey) {
            this.ActivateRequestAsync(snumber, hostId, activekey, null);
        }
        
        /// <remarks/>
        public void ActivateRequestAsync(string snumber, string hostId, string activekey, object userState) {
            if ((this.ActivateRequestOperationCompleted == null)) {
                this.ActivateRequestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateRequestOperationCompleted);
            }
            this.InvokeAsync("ActivateRequest", new object[] {
                        snumber,
                        hostId,
                        activekey}, this.ActivateRequestOperationCompleted, userState);
        }
        
        private void OnActivateRequestOperationCompleted(object arg) {
            if ((this.ActivateRequestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActivateRequestCompleted(this, new ActivateRequestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.galnoren.com/ActivateExtension", RequestNamespace="http://ws.galnoren.com/", ResponseNamespace="http://ws.galnoren.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ActivateExtension(string prodNumber, string extCode) {
            this.Invoke("ActivateExtension", new object[] {
                        prodNumber,
                        extCode});
        }
        
        /// <remarks/>
        public void ActivateExtensionAsync(string prodNumber, string extCode) {
            this.ActivateExtensionAsync(prodNumber, extCode, null);
        }
        
        /// <remarks/>
        public void ActivateExtensionAsync(string prodNumber, string extCode, object userState) {
            if ((this.ActivateExtensionOperationCompleted == null)) {
                this.ActivateExtensionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateExtensionOperationCompleted);
            }
            this.InvokeAsync("ActivateExtension", new object[] {
                        prodNumber,
                        extCode}, this.ActivateExtensionOperationCompleted, userState);
        }
        
        private void OnActivateExtensionOperationCompleted(object arg) {
            if ((this.ActivateExtensionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActivateExtensionCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SayHelloCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SayHelloCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RequestConfirmationKeyCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal RequestConfirmationKeyCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public long Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((long)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ActivateRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public long Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((long)(this.results[0]));
            }
        }
    }
}
