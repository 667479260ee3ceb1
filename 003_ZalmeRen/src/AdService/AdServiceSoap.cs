#pragma warning disable 1591

namespace ZalmeRen.AdService {
    using System;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://services.example/ads/", ConfigurationName="AdService.AdServiceSoap")]
    public interface AdServiceSoap {
        
        // CODEGEN: Generating message contract since the operation GetAd is neither RPC nor document wrapped.
        [OperationContractAttribute(AsyncPattern=true, Action="http://services.example/ads/GetAd", ReplyAction="*")]
        System.IAsyncResult BeginGetAd(GetAdRequest request, System.AsyncCallback callback, object asyncState);
        
        GetAdResponse EndGetAd(System.IAsyncResult result);
    }
}

#pragma warning restore 1591
