namespace AllaRio.PhoneControls.AdService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0"), 
     System.ServiceModel.ServiceContractAttribute(Namespace="http://service-host.example/ads/", ConfigurationName="AdService.AdServiceSoap")]
    public interface AdServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://service-host.example/ads/GetAd", ReplyAction="*")]
        System.IAsyncResult BeginGetAd(AllaRio.PhoneControls.AdService.GetAdRequest request, System.AsyncCallback callback, object asyncState);
        
        AllaRio.PhoneControls.AdService.GetAdResponse EndGetAd(System.IAsyncResult result);
    }
}
