namespace ReplayManagerAPI.CredentialAuthorizationService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CredAuthClient : System.ServiceModel.ClientBase<ReplayManagerAPI.CredentialAuthorizationService.CredAuth>, ReplayManagerAPI.CredentialAuthorizationService.CredAuth {
        
        public CredAuthClient() {
        }
        
        public CredAuthClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CredAuthClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CredAuthClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CredAuthClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetAuthKey(string userName, string password) {
            return base.Channel.GetAuthKey(userName, password);
        }
    }
}
