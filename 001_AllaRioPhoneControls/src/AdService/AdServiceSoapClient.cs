namespace AllaRio.PhoneControls.AdService {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AdServiceSoapClient : System.ServiceModel.ClientBase<AllaRio.PhoneControls.AdService.AdServiceSoap>, AllaRio.PhoneControls.AdService.AdServiceSoap {
        
        private BeginOperationDelegate onBeginGetAdDelegate;
        
        private EndOperationDelegate onEndGetAdDelegate;
        
        private System.Threading.SendOrPostCallback onGetAdCompletedDelegate;
        
        public AdServiceSoapClient() : 
                base(AdServiceSoapClient.GetDefaultBinding(), AdServiceSoapClient.GetDefaultEndpointAddress()) {
        }
        
        public event System.EventHandler<GetAdCompletedEventArgs> GetAdCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult AllaRio.PhoneControls.AdService.AdServiceSoap.BeginGetAd(AllaRio.PhoneControls.AdService.GetAdRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAd(request, callback, asyncState);
        }
        
        private System.IAsyncResult BeginGetAd(int id, System.AsyncCallback callback, object asyncState) {
            AllaRio.PhoneControls.AdService.GetAdRequest inValue = new AllaRio.PhoneControls.AdService.GetAdRequest();
            inValue.Body = new AllaRio.PhoneControls.AdService.GetAdRequestBody();
            inValue.Body.id = id;
            return ((AllaRio.PhoneControls.AdService.AdServiceSoap)(this)).BeginGetAd(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AllaRio.PhoneControls.AdService.GetAdResponse AllaRio.PhoneControls.AdService.AdServiceSoap.EndGetAd(System.IAsyncResult result) {
            return base.Channel.EndGetAd(result);
        }
        
        private string EndGetAd(System.IAsyncResult result) {
            AllaRio.PhoneControls.AdService.GetAdResponse retVal = ((AllaRio.PhoneControls.AdService.AdServiceSoap)(this)).EndGetAd(result);
            return retVal.Body.GetAdResult;
        }
        
        private System.IAsyncResult OnBeginGetAd(object[] inValues, System.AsyncCallback callback, object asyncState) {
            int id = ((int)(inValues[0]));
            return this.BeginGetAd(id, callback, asyncState);
        }
        
        private object[] OnEndGetAd(System.IAsyncResult result) {
            string retVal = this.EndGetAd(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetAdCompleted(object state) {
            if ((this.GetAdCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetAdCompleted(this, new GetAdCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAdAsync(int id) {
            this.GetAdAsync(id, null);
        }
        
        public void GetAdAsync(int id, object userState) {
            if ((this.onBeginGetAdDelegate == null)) {
                this.onBeginGetAdDelegate = new BeginOperationDelegate(this.OnBeginGetAd);
            }
            if ((this.onEndGetAdDelegate == null)) {
                this.onEndGetAdDelegate = new EndOperationDelegate(this.OnEndGetAd);
            }
            if ((this.onGetAdCompletedDelegate == null)) {
                this.onGetAdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAdCompleted);
            }
            base.InvokeAsync(this.onBeginGetAdDelegate, new object[] {
                        id}, this.onEndGetAdDelegate, this.onGetAdCompletedDelegate, userState);
        }
        
        protected override AllaRio.PhoneControls.AdService.AdServiceSoap CreateChannel() {
            return new AdServiceSoapClientChannel(this);
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
            result.MaxBufferSize = int.MaxValue;
            result.MaxReceivedMessageSize = int.MaxValue;
            return result;
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return new System.ServiceModel.EndpointAddress("http://www.service-host.example/app/adservice.asmx");
        }
        
        private class AdServiceSoapClientChannel : ChannelBase<AllaRio.PhoneControls.AdService.AdServiceSoap>, AllaRio.PhoneControls.AdService.AdServiceSoap {
            
            public AdServiceSoapClientChannel(System.ServiceModel.ClientBase<AllaRio.PhoneControls.AdService.AdServiceSoap> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginGetAd(AllaRio.PhoneControls.AdService.GetAdRequest request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = base.BeginInvoke("GetAd", _args, callback, asyncState);
                return _result;
            }
            
            public AllaRio.PhoneControls.AdService.GetAdResponse EndGetAd(System.IAsyncResult result) {
                object[] _args = new object[0];
                AllaRio.PhoneControls.AdService.GetAdResponse _result = ((AllaRio.PhoneControls.AdService.GetAdResponse)(base.EndInvoke("GetAd", _args, result)));
                return _result;
            }
        }
    }
}
