namespace ReplayManagerAPI.RMService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class RMServiceClient : System.ServiceModel.ClientBase<ReplayManagerAPI.RMService.RMService>, ReplayManagerAPI.RMService.RMService {
        
        public RMServiceClient() {
        }
        
        public RMServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RMServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RMServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RMServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool Ping() {
            return base.Channel.Ping();
        }
        
        public string GetVersionSummaryString() {
            return base.Channel.GetVersionSummaryString();
        }
        
        public void Logout() {
            base.Channel.Logout();
        }
        
        public string XmlCmd(string cmd) {
            return base.Channel.XmlCmd(cmd);
        }
    }
}
