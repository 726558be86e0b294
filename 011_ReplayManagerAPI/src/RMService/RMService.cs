namespace ReplayManagerAPI.RMService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://replaymanager.galnoren.com/", ConfigurationName="RMService.RMService")]
    public interface RMService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://replaymanager.galnoren.com/RMService/Ping", ReplyAction="http://replaymanager.galnoren.com/RMService/PingResponse")]
        bool Ping();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://replaymanager.galnoren.com/RMService/GetVersionSummaryString", ReplyAction="http://replaymanager.galnoren.com/RMService/GetVersionSummaryStringResponse")]
        string GetVersionSummaryString();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://replaymanager.galnoren.com/RMService/Logout", ReplyAction="http://replaymanager.galnoren.com/RMService/LogoutResponse")]
        void Logout();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://replaymanager.galnoren.com/RMService/XmlCmd", ReplyAction="http://replaymanager.galnoren.com/RMService/XmlCmdResponse")]
        string XmlCmd(string cmd);
    }
}
