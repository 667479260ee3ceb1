namespace AllaRio.PhoneControls.PollService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0"), 
     System.ServiceModel.ServiceContractAttribute(Namespace="http://service-host.example/polls/", ConfigurationName="PollService.PollServiceSoap")]
    public interface PollServiceSoap {
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://service-host.example/polls/GetPoll", ReplyAction="*")]
        System.IAsyncResult BeginGetPoll(string id, System.AsyncCallback callback, object asyncState);
        
        AllaRio.PhoneControls.PollService.SimplePoll EndGetPoll(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://service-host.example/polls/AddPollVote", ReplyAction="*")]
        System.IAsyncResult BeginAddPollVote(AllaRio.PhoneControls.PollService.SimplePoll poll, System.AsyncCallback callback, object asyncState);
        
        bool EndAddPollVote(System.IAsyncResult result);
    }
}
