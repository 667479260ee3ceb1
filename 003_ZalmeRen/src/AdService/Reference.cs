namespace ZalmeRen.AdService
{            
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAdRequest
    {
        [global::System.ServiceModel.MessageBodyMemberAttribute(Name="GetAd", Namespace="http://ads.example/ads/", Order=0)]
        public GetAdRequestBody Body;
        
        public GetAdRequest() {
        }
        
        public GetAdRequest(GetAdRequestBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://ads.example/ads/")]
    public partial class GetAdRequestBody
    {
        
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public int id;
        
        public GetAdRequestBody() {
        }
        
        public GetAdRequestBody(int id) {
            this.id = id;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAdResponse
    {
        [global::System.ServiceModel.MessageBodyMemberAttribute(Name="GetAdResponse", Namespace="http://ads.example/ads/", Order=0)]
        public GetAdResponseBody Body;
        
        public GetAdResponse() {
        }
        
        public GetAdResponse(GetAdResponseBody Body)
        {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://ads.example/ads/")]
    public partial class GetAdResponseBody
    {
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public string GetAdResult;
        
        public GetAdResponseBody() {
        }
        
        public GetAdResponseBody(string GetAdResult) {
            this.GetAdResult = GetAdResult;
        }
    }
}
