namespace ReplayManagerAPI.WindowsAuthorizationService {
    using System;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://replaymanager.galnoren.com/", ConfigurationName="WindowsAuthorizationService.WinAuth")]
    public interface WinAuth {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://replaymanager.galnoren.com/WinAuth/GetAuthKey", ReplyAction="http://replaymanager.galnoren.com/WinAuth/GetAuthKeyResponse")]
        string GetAuthKey();
    }
}
