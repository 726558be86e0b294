namespace ReplayManagerAPI.WindowsAuthorizationService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WinAuthClient : System.ServiceModel.ClientBase<ReplayManagerAPI.WindowsAuthorizationService.WinAuth>, ReplayManagerAPI.WindowsAuthorizationService.WinAuth {
        
        public WinAuthClient() {
        }
        
        public WinAuthClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WinAuthClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WinAuthClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WinAuthClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetAuthKey() {
            return base.Channel.GetAuthKey();
        }
    }
}
