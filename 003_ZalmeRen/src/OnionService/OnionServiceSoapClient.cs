namespace ZalmeRen.OnionService {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class OnionServiceSoapClient : System.ServiceModel.ClientBase<ZalmeRen.OnionService.OnionServiceSoap>, ZalmeRen.OnionService.OnionServiceSoap {
        
        private BeginOperationDelegate onBeginGetAppSettingsDelegate;
        
        private EndOperationDelegate onEndGetAppSettingsDelegate;
        
        private System.Threading.SendOrPostCallback onGetAppSettingsCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetVersionInfoDelegate;
        
        private EndOperationDelegate onEndGetVersionInfoDelegate;
        
        private System.Threading.SendOrPostCallback onGetVersionInfoCompletedDelegate;
        
        private BeginOperationDelegate onBeginLogOperationExDelegate;
        
        private EndOperationDelegate onEndLogOperationExDelegate;
        
        private System.Threading.SendOrPostCallback onLogOperationExCompletedDelegate;
        
        private BeginOperationDelegate onBeginReportErrorExDelegate;
        
        private EndOperationDelegate onEndReportErrorExDelegate;
        
        private System.Threading.SendOrPostCallback onReportErrorExCompletedDelegate;
        
        private BeginOperationDelegate onBeginAddPopularItemDelegate;
        
        private EndOperationDelegate onEndAddPopularItemDelegate;
        
        private System.Threading.SendOrPostCallback onAddPopularItemCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetPopularItemsDelegate;
        
        private EndOperationDelegate onEndGetPopularItemsDelegate;
        
        private System.Threading.SendOrPostCallback onGetPopularItemsCompletedDelegate;
        
        private BeginOperationDelegate onBeginLogOperationDelegate;
        
        private EndOperationDelegate onEndLogOperationDelegate;
        
        private System.Threading.SendOrPostCallback onLogOperationCompletedDelegate;
        
        private BeginOperationDelegate onBeginReportErrorDelegate;
        
        private EndOperationDelegate onEndReportErrorDelegate;
        
        private System.Threading.SendOrPostCallback onReportErrorCompletedDelegate;
        
        private BeginOperationDelegate onBeginOpenDelegate;
        
        private EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private BeginOperationDelegate onBeginCloseDelegate;
        
        private EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public OnionServiceSoapClient() : 
                base(OnionServiceSoapClient.GetDefaultBinding(), OnionServiceSoapClient.GetDefaultEndpointAddress()) {
        }
        
        public OnionServiceSoapClient(string endpointConfigurationName) : 
                base(OnionServiceSoapClient.GetDefaultBinding(), OnionServiceSoapClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = endpointConfigurationName;
        }
        
        public OnionServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(OnionServiceSoapClient.GetDefaultBinding(), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfigurationName;
        }
        
        public OnionServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(OnionServiceSoapClient.GetDefaultBinding(), remoteAddress) {
            this.Endpoint.Name = endpointConfigurationName;
        }
        
        public OnionServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Net.CookieContainer CookieContainer {
            get {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    return httpCookieContainerManager.CookieContainer;
                }
                else {
                    return null;
                }
            }
            set {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else {
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an HttpCookieContainerBindingElement.");
                }
            }
        }
        
        public event System.EventHandler<GetAppSettingsCompletedEventArgs> GetAppSettingsCompleted;
        
        public event System.EventHandler<GetVersionInfoCompletedEventArgs> GetVersionInfoCompleted;
        
        public event System.EventHandler<LogOperationExCompletedEventArgs> LogOperationExCompleted;
        
        public event System.EventHandler<ReportErrorExCompletedEventArgs> ReportErrorExCompleted;
        
        public event System.EventHandler<AddPopularItemCompletedEventArgs> AddPopularItemCompleted;
        
        public event System.EventHandler<GetPopularItemsCompletedEventArgs> GetPopularItemsCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> LogOperationCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ReportErrorCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ZalmeRen.OnionService.OnionServiceSoap.BeginGetAppSettings(ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAppSettings(info, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string ZalmeRen.OnionService.OnionServiceSoap.EndGetAppSettings(System.IAsyncResult result) {
            return base.Channel.EndGetAppSettings(result);
        }
        
        private System.IAsyncResult OnBeginGetAppSettings(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ZalmeRen.OnionService.UsageInfo info = ((ZalmeRen.OnionService.UsageInfo)(inValues[0]));
            return ((ZalmeRen.OnionService.OnionServiceSoap)(this)).BeginGetAppSettings(info, callback, asyncState);
        }
        
        private object[] OnEndGetAppSettings(System.IAsyncResult result) {
            string retVal = ((ZalmeRen.OnionService.OnionServiceSoap)(this)).EndGetAppSettings(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetAppSettingsCompleted(object state) {
            if ((this.GetAppSettingsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetAppSettingsCompleted(this, new GetAppSettingsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAppSettingsAsync(ZalmeRen.OnionService.UsageInfo info) {
            this.GetAppSettingsAsync(info, null);
        }
        
        public void GetAppSettingsAsync(ZalmeRen.OnionService.UsageInfo info, object userState) {
            if ((this.onBeginGetAppSettingsDelegate == null)) {
                this.onBeginGetAppSettingsDelegate = new BeginOperationDelegate(this.OnBeginGetAppSettings);
            }
            if ((this.onEndGetAppSettingsDelegate == null)) {
                this.onEndGetAppSettingsDelegate = new EndOperationDelegate(this.OnEndGetAppSettings);
            }
            if ((this.onGetAppSettingsCompletedDelegate == null)) {
                this.onGetAppSettingsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAppSettingsCompleted);
            }
            base.InvokeAsync(this.onBeginGetAppSettingsDelegate, new object[] {
                        info}, this.onEndGetAppSettingsDelegate, this.onGetAppSettingsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ZalmeRen.OnionService.OnionServiceSoap.BeginGetVersionInfo(ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetVersionInfo(info, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ZalmeRen.OnionService.SimpleNameValuePair[] ZalmeRen.OnionService.OnionServiceSoap.EndGetVersionInfo(System.IAsyncResult result) {
            return base.Channel.EndGetVersionInfo(result);
        }
        
        private System.IAsyncResult OnBeginGetVersionInfo(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ZalmeRen.OnionService.UsageInfo info = ((ZalmeRen.OnionService.UsageInfo)(inValues[0]));
            return ((ZalmeRen.OnionService.OnionServiceSoap)(this)).BeginGetVersionInfo(info, callback, asyncState);
        }
        
        private object[] OnEndGetVersionInfo(System.IAsyncResult result) {
            ZalmeRen.OnionService.SimpleNameValuePair[] retVal = ((ZalmeRen.OnionService.OnionServiceSoap)(this)).EndGetVersionInfo(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetVersionInfoCompleted(object state) {
            if ((this.GetVersionInfoCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetVersionInfoCompleted(this, new GetVersionInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetVersionInfoAsync(ZalmeRen.OnionService.UsageInfo info) {
            this.GetVersionInfoAsync(info, null);
        }
        
        public void GetVersionInfoAsync(ZalmeRen.OnionService.UsageInfo info, object userState) {
            if ((this.onBeginGetVersionInfoDelegate == null)) {
                this.onBeginGetVersionInfoDelegate = new BeginOperationDelegate(this.OnBeginGetVersionInfo);
            }
            if ((this.onEndGetVersionInfoDelegate == null)) {
                this.onEndGetVersionInfoDelegate = new EndOperationDelegate(this.OnEndGetVersionInfo);
            }
            if ((this.onGetVersionInfoCompletedDelegate == null)) {
                this.onGetVersionInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetVersionInfoCompleted);
            }
            base.InvokeAsync(this.onBeginGetVersionInfoDelegate, new object[] {
                        info}, this.onEndGetVersionInfoDelegate, this.onGetVersionInfoCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ZalmeRen.OnionService.OnionServiceSoap.BeginLogOperationEx(ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLogOperationEx(info, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ZalmeRen.OnionService.OperationResponse ZalmeRen.OnionService.OnionServiceSoap.EndLogOperationEx(System.IAsyncResult result) {
            return base.Channel.EndLogOperationEx(result);
        }
        
        private System.IAsyncResult OnBeginLogOperationEx(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ZalmeRen.OnionService.UsageInfo info = ((ZalmeRen.OnionService.UsageInfo)(inValues[0]));
            return ((ZalmeRen.OnionService.OnionServiceSoap)(this)).BeginLogOperationEx(info, callback, asyncState);
        }
        
        private object[] OnEndLogOperationEx(System.IAsyncResult result) {
            ZalmeRen.OnionService.OperationResponse retVal = ((ZalmeRen.OnionService.OnionServiceSoap)(this)).EndLogOperationEx(result);
            return new object[] {
                    retVal};
        }
        
        private void OnLogOperationExCompleted(object state) {
            if ((this.LogOperationExCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.LogOperationExCompleted(this, new LogOperationExCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void LogOperationExAsync(ZalmeRen.OnionService.UsageInfo info) {
            this.LogOperationExAsync(info, null);
        }
        
        public void LogOperationExAsync(ZalmeRen.OnionService.UsageInfo info, object userState) {
            if ((this.onBeginLogOperationExDelegate == null)) {
                this.onBeginLogOperationExDelegate = new BeginOperationDelegate(this.OnBeginLogOperationEx);
            }
            if ((this.onEndLogOperationExDelegate == null)) {
                this.onEndLogOperationExDelegate = new EndOperationDelegate(this.OnEndLogOperationEx);
            }
            if ((this.onLogOperationExCompletedDelegate == null)) {
                this.onLogOperationExCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLogOperationExCompleted);
            }
            base.InvokeAsync(this.onBeginLogOperationExDelegate, new object[] {
                        info}, this.onEndLogOperationExDelegate, this.onLogOperationExCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ZalmeRen.OnionService.OnionServiceSoap.BeginReportErrorEx(string content, ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginReportErrorEx(content, info, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ZalmeRen.OnionService.OperationResponse ZalmeRen.OnionService.OnionServiceSoap.EndReportErrorEx(System.IAsyncResult result) {
            return base.Channel.EndReportErrorEx(result);
        }
        
        private System.IAsyncResult OnBeginReportErrorEx(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string content = ((string)(inValues[0]));
            ZalmeRen.OnionService.UsageInfo info = ((ZalmeRen.OnionService.UsageInfo)(inValues[1]));
            return ((ZalmeRen.OnionService.OnionServiceSoap)(this)).BeginReportErrorEx(content, info, callback, asyncState);
        }
        
        private object[] OnEndReportErrorEx(System.IAsyncResult result) {
            ZalmeRen.OnionService.OperationResponse retVal = ((ZalmeRen.OnionService.OnionServiceSoap)(this)).EndReportErrorEx(result);
            return new object[] {
                    retVal};
        }
        
        private void OnReportErrorExCompleted(object state) {
            if ((this.ReportErrorExCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ReportErrorExCompleted(this, new ReportErrorExCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ReportErrorExAsync(string content, ZalmeRen.OnionService.UsageInfo info) {
            this.ReportErrorExAsync(content, info, null);
        }
        
        public void ReportErrorExAsync(string content, ZalmeRen.OnionService.UsageInfo info, object userState) {
            if ((this.onBeginReportErrorExDelegate == null)) {
                this.onBeginReportErrorExDelegate = new BeginOperationDelegate(this.OnBeginReportErrorEx);
            }
            if ((this.onEndReportErrorExDelegate == null)) {
                this.onEndReportErrorExDelegate = new EndOperationDelegate(this.OnEndReportErrorEx);
            }
            if ((this.onReportErrorExCompletedDelegate == null)) {
                this.onReportErrorExCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnReportErrorExCompleted);
            }
            base.InvokeAsync(this.onBeginReportErrorExDelegate, new object[] {
                        content,
                        info}, this.onEndReportErrorExDelegate, this.onReportErrorExCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ZalmeRen.OnionService.OnionServiceSoap.BeginAddPopularItem(ZalmeRen.OnionService.UsageInfo info, ZalmeRen.OnionService.SimpleNewsItem item, ZalmeRen.OnionService.PopularType pt, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddPopularItem(info, item, pt, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ZalmeRen.OnionService.OperationResponse ZalmeRen.OnionService.OnionServiceSoap.EndAddPopularItem(System.IAsyncResult result) {
            return base.Channel.EndAddPopularItem(result);
        }
        
        private System.IAsyncResult OnBeginAddPopularItem(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ZalmeRen.OnionService.UsageInfo info = ((ZalmeRen.OnionService.UsageInfo)(inValues[0]));
            ZalmeRen.OnionService.SimpleNewsItem item = ((ZalmeRen.OnionService.SimpleNewsItem)(inValues[1]));
            ZalmeRen.OnionService.PopularType pt = ((ZalmeRen.OnionService.PopularType)(inValues[2]));
            return ((ZalmeRen.OnionService.OnionServiceSoap)(this)).BeginAddPopularItem(info, item, pt, callback, asyncState);
        }
        
        private object[] OnEndAddPopularItem(System.IAsyncResult result) {
            ZalmeRen.OnionService.OperationResponse retVal = ((ZalmeRen.OnionService.OnionServiceSoap)(this)).EndAddPopularItem(result);
            return new object[] {
                    retVal};
        }
        
        private void OnAddPopularItemCompleted(object state) {
            if ((this.AddPopularItemCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.AddPopularItemCompleted(this, new AddPopularItemCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AddPopularItemAsync(ZalmeRen.OnionService.UsageInfo info, ZalmeRen.OnionService.SimpleNewsItem item, ZalmeRen.OnionService.PopularType pt) {
            this.AddPopularItemAsync(info, item, pt, null);
        }
        
        public void AddPopularItemAsync(ZalmeRen.OnionService.UsageInfo info, ZalmeRen.OnionService.SimpleNewsItem item, ZalmeRen.OnionService.PopularType pt, object userState) {
            if ((this.onBeginAddPopularItemDelegate == null)) {
                this.onBeginAddPopularItemDelegate = new BeginOperationDelegate(this.OnBeginAddPopularItem);
            }
            if ((this.onEndAddPopularItemDelegate == null)) {
                this.onEndAddPopularItemDelegate = new EndOperationDelegate(this.OnEndAddPopularItem);
            }
            if ((this.onAddPopularItemCompletedDelegate == null)) {
                this.onAddPopularItemCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddPopularItemCompleted);
            }
            base.InvokeAsync(this.onBeginAddPopularItemDelegate, new object[] {
                        info,
                        item,
                        pt}, this.onEndAddPopularItemDelegate, this.onAddPopularItemCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ZalmeRen.OnionService.OnionServiceSoap.BeginGetPopularItems(ZalmeRen.OnionService.UsageInfo info, int numItems, int previousDays, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPopularItems(info, numItems, previousDays, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ZalmeRen.OnionService.SimpleNewsItem[] ZalmeRen.OnionService.OnionServiceSoap.EndGetPopularItems(System.IAsyncResult result) {
            return base.Channel.EndGetPopularItems(result);
        }
        
        private System.IAsyncResult OnBeginGetPopularItems(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ZalmeRen.OnionService.UsageInfo info = ((ZalmeRen.OnionService.UsageInfo)(inValues[0]));
            int numItems = ((int)(inValues[1]));
            int previousDays = ((int)(inValues[2]));
            return ((ZalmeRen.OnionService.OnionServiceSoap)(this)).BeginGetPopularItems(info, numItems, previousDays, callback, asyncState);
        }
        
        private object[] OnEndGetPopularItems(System.IAsyncResult result) {
            ZalmeRen.OnionService.SimpleNewsItem[] retVal = ((ZalmeRen.OnionService.OnionServiceSoap)(this)).EndGetPopularItems(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetPopularItemsCompleted(object state) {
            if ((this.GetPopularItemsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetPopularItemsCompleted(this, new GetPopularItemsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetPopularItemsAsync(ZalmeRen.OnionService.UsageInfo info, int numItems, int previousDays) {
            this.GetPopularItemsAsync(info, numItems, previousDays, null);
        }
        
        public void GetPopularItemsAsync(ZalmeRen.OnionService.UsageInfo info, int numItems, int previousDays, object userState) {
            if ((this.onBeginGetPopularItemsDelegate == null)) {
                this.onBeginGetPopularItemsDelegate = new BeginOperationDelegate(this.OnBeginGetPopularItems);
            }
            if ((this.onEndGetPopularItemsDelegate == null)) {
                this.onEndGetPopularItemsDelegate = new EndOperationDelegate(this.OnEndGetPopularItems);
            }
            if ((this.onGetPopularItemsCompletedDelegate == null)) {
                this.onGetPopularItemsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPopularItemsCompleted);
            }
            base.InvokeAsync(this.onBeginGetPopularItemsDelegate, new object[] {
                        info,
                        numItems,
                        previousDays}, this.onEndGetPopularItemsDelegate, this.onGetPopularItemsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ZalmeRen.OnionService.OnionServiceSoap.BeginLogOperation(ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLogOperation(info, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void ZalmeRen.OnionService.OnionServiceSoap.EndLogOperation(System.IAsyncResult result) {
            base.Channel.EndLogOperation(result);
        }
        
        private System.IAsyncResult OnBeginLogOperation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ZalmeRen.OnionService.UsageInfo info = ((ZalmeRen.OnionService.UsageInfo)(inValues[0]));
            return ((ZalmeRen.OnionService.OnionServiceSoap)(this)).BeginLogOperation(info, callback, asyncState);
        }
        
        private object[] OnEndLogOperation(System.IAsyncResult result) {
            ((ZalmeRen.OnionService.OnionServiceSoap)(this)).EndLogOperation(result);
            return null;
        }
        
        private void OnLogOperationCompleted(object state) {
            if ((this.LogOperationCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.LogOperationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void LogOperationAsync(ZalmeRen.OnionService.UsageInfo info) {
            this.LogOperationAsync(info, null);
        }
        
        public void LogOperationAsync(ZalmeRen.OnionService.UsageInfo info, object userState) {
            if ((this.onBeginLogOperationDelegate == null)) {
                this.onBeginLogOperationDelegate = new BeginOperationDelegate(this.OnBeginLogOperation);
            }
            if ((this.onEndLogOperationDelegate == null)) {
                this.onEndLogOperationDelegate = new EndOperationDelegate(this.OnEndLogOperation);
            }
            if ((this.onLogOperationCompletedDelegate == null)) {
                this.onLogOperationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLogOperationCompleted);
            }
            base.InvokeAsync(this.onBeginLogOperationDelegate, new object[] {
                        info}, this.onEndLogOperationDelegate, this.onLogOperationCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ZalmeRen.OnionService.OnionServiceSoap.BeginReportError(string content, ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginReportError(content, info, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void ZalmeRen.OnionService.OnionServiceSoap.EndReportError(System.IAsyncResult result) {
            base.Channel.EndReportError(result);
        }
        
        private System.IAsyncResult OnBeginReportError(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string content = ((string)(inValues[0]));
            ZalmeRen.OnionService.UsageInfo info = ((ZalmeRen.OnionService.UsageInfo)(inValues[1]));
            return ((ZalmeRen.OnionService.OnionServiceSoap)(this)).BeginReportError(content, info, callback, asyncState);
        }
        
        private object[] OnEndReportError(System.IAsyncResult result) {
            ((ZalmeRen.OnionService.OnionServiceSoap)(this)).EndReportError(result);
            return null;
        }
        
        private void OnReportErrorCompleted(object state) {
            if ((this.ReportErrorCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ReportErrorCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ReportErrorAsync(string content, ZalmeRen.OnionService.UsageInfo info) {
            this.ReportErrorAsync(content, info, null);
        }
        
        public void ReportErrorAsync(string content, ZalmeRen.OnionService.UsageInfo info, object userState) {
            if ((this.onBeginReportErrorDelegate == null)) {
                this.onBeginReportErrorDelegate = new BeginOperationDelegate(this.OnBeginReportError);
            }
            if ((this.onEndReportErrorDelegate == null)) {
                this.onEndReportErrorDelegate = new EndOperationDelegate(this.OnEndReportError);
            }
            if ((this.onReportErrorCompletedDelegate == null)) {
                this.onReportErrorCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnReportErrorCompleted);
            }
            base.InvokeAsync(this.onBeginReportErrorDelegate, new object[] {
                        content,
                        info}, this.onEndReportErrorDelegate, this.onReportErrorCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override ZalmeRen.OnionService.OnionServiceSoap CreateChannel() {
            return new OnionServiceSoapClientChannel(this);
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
            result.MaxBufferSize = int.MaxValue;
            result.MaxReceivedMessageSize = int.MaxValue;
            return result;
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return new System.ServiceModel.EndpointAddress("http://service.example/onion/OnionService.asmx");
        }
        
        private class OnionServiceSoapClientChannel : ChannelBase<ZalmeRen.OnionService.OnionServiceSoap>, ZalmeRen.OnionService.OnionServiceSoap {
            
            public OnionServiceSoapClientChannel(System.ServiceModel.ClientBase<ZalmeRen.OnionService.OnionServiceSoap> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginGetAppSettings(ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = info;
                System.IAsyncResult _result = base.BeginInvoke("GetAppSettings", _args, callback, asyncState);
                return _result;
            }
            
            public string EndGetAppSettings(System.IAsyncResult result) {
                object[] _args = new object[0];
                string _result = ((string)(base.EndInvoke("GetAppSettings", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetVersionInfo(ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = info;
                System.IAsyncResult _result = base.BeginInvoke("GetVersionInfo", _args, callback, asyncState);
                return _result;
            }
            
            public ZalmeRen.OnionService.SimpleNameValuePair[] EndGetVersionInfo(System.IAsyncResult result) {
                object[] _args = new object[0];
                ZalmeRen.OnionService.SimpleNameValuePair[] _result = ((ZalmeRen.OnionService.SimpleNameValuePair[])(base.EndInvoke("GetVersionInfo", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginLogOperationEx(ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = info;
                System.IAsyncResult _result = base.BeginInvoke("LogOperationEx", _args, callback, asyncState);
                return _result;
            }
            
            public ZalmeRen.OnionService.OperationResponse EndLogOperationEx(System.IAsyncResult result) {
                object[] _args = new object[0];
                ZalmeRen.OnionService.OperationResponse _result = ((ZalmeRen.OnionService.OperationResponse)(base.EndInvoke("LogOperationEx", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginReportErrorEx(string content, ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = content;
                _args[1] = info;
                System.IAsyncResult _result = base.BeginInvoke("ReportErrorEx", _args, callback, asyncState);
                return _result;
            }
            
            public ZalmeRen.OnionService.OperationResponse EndReportErrorEx(System.IAsyncResult result) {
                object[] _args = new object[0];
                ZalmeRen.OnionService.OperationResponse _result = ((ZalmeRen.OnionService.OperationResponse)(base.EndInvoke("ReportErrorEx", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginAddPopularItem(ZalmeRen.OnionService.UsageInfo info, ZalmeRen.OnionService.SimpleNewsItem item, ZalmeRen.OnionService.PopularType pt, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = info;
                _args[1] = item;
                _args[2] = pt;
                System.IAsyncResult _result = base.BeginInvoke("AddPopularItem", _args, callback, asyncState);
                return _result;
            }
            
            public ZalmeRen.OnionService.OperationResponse EndAddPopularItem(System.IAsyncResult result) {
                object[] _args = new object[0];
                ZalmeRen.OnionService.OperationResponse _result = ((ZalmeRen.OnionService.OperationResponse)(base.EndInvoke("AddPopularItem", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetPopularItems(ZalmeRen.OnionService.UsageInfo info, int numItems, int previousDays, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = info;
                _args[1] = numItems;
                _args[2] = previousDays;
                System.IAsyncResult _result = base.BeginInvoke("GetPopularItems", _args, callback, asyncState);
                return _result;
            }
            
            public ZalmeRen.OnionService.SimpleNewsItem[] EndGetPopularItems(System.IAsyncResult result) {
                object[] _args = new object[0];
                ZalmeRen.OnionService.SimpleNewsItem[] _result = ((ZalmeRen.OnionService.SimpleNewsItem[])(base.EndInvoke("GetPopularItems", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginLogOperation(ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = info;
                System.IAsyncResult _result = base.BeginInvoke("LogOperation", _args, callback, asyncState);
                return _result;
            }
            
            public void EndLogOperation(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("LogOperation", _args, result);
            }
            
            public System.IAsyncResult BeginReportError(string content, ZalmeRen.OnionService.UsageInfo info, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = content;
                _args[1] = info;
                System.IAsyncResult _result = base.BeginInvoke("ReportError", _args, callback, asyncState);
                return _result;
            }
            
            public void EndReportError(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("ReportError", _args, result);
            }
        }
    }
}
