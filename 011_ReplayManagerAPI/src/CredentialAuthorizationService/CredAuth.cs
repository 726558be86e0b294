namespace ReplayManagerAPI.CredentialAuthorizationService {
    using System;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://replaymanager.galnoren.com/", ConfigurationName="CredentialAuthorizationService.CredAuth")]
    public interface CredAuth {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://replaymanager.galnoren.com/CredAuth/GetAuthKey", ReplyAction="http://replaymanager.galnoren.com/CredAuth/GetAuthKeyResponse")]
        string GetAuthKey(string userName, string password);
    }
}
