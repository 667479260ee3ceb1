using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;
namespace AllaRio.PhoneControls.PollService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://poll.example/")]
    public partial class SimplePoll {
        
        private int idField;

        private int ownerTypeField;

        private string questionField;

        private System.DateTime createdOnField;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }

        /// <remarks/>
        public int OwnerType {
            get {
                return this.ownerTypeField;
            }
            set {
                this.ownerTypeField = value;
            }
        }

        /// <remarks/>
        public string Question {
            get {
                return this.questionField;
            }
            set {
                this.questionField = value;
            }
        }

        /// <remarks/>
        public System.DateTime CreatedOn {
            get {
                return this.createdOnField;
            }
            set {
                this.createdOnField = value;
            }
        }

        private string iField;

        private string dField;

        private SimplePollItem[] itemsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string i {
            get {
                return this.iField;
            }
            set {
                this.iField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d {
            get {
                return this.dField;
            }
            set {
                this.dField = value;
            }
        }

        /// <remarks/>
        public SimplePollItem[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://poll.example/")]
    public partial class SimplePollItem {
        
        private int iField;

        private string nField;

        private string dField;

        private int cField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int i {
            get {
                return this.iField;
            }
            set {
                this.iField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string n {
            get {
                return this.nField;
            }
            set {
                this.nField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d {
            get {
                return this.dField;
            }
            set {
                this.dField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int c {
            get {
                return this.cField;
            }
            set {
                this.cField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://poll.example/", ConfigurationName="PollService.PollServiceSoap")]
    public interface PollServiceSoap {
        
        /// <remarks/>
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://poll.example/GetPoll", ReplyAction="*")]
        System.IAsyncResult BeginGetPoll(string id, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        SimplePoll EndGetPoll(System.IAsyncResult result);
        
        /// <remarks/>
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://poll.example/AddPollVote", ReplyAction="*")]
        System.IAsyncResult BeginAddPollVote(SimplePoll poll, System.AsyncCallback callback, object asyncState);
        
        /// <remarks/>
        bool EndAddPollVote(System.IAsyncResult result);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class GetPollCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetPollCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public SimplePoll Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((SimplePoll)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public partial class AddPollVoteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal AddPollVoteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PollServiceSoapClient : System.ServiceModel.ClientBase<PollServiceSoap>, PollServiceSoap {
        
        private BeginOperationDelegate onBeginGetPollDelegate;
        
        private EndOperationDelegate onEndGetPollDelegate;
        
        private System.Threading.SendOrPostCallback onGetPollCompletedDelegate;
        
        private BeginOperationDelegate onBeginAddPollVoteDelegate;
        
        private EndOperationDelegate onEndAddPollVoteDelegate;
        
        private System.Threading.SendOrPostCallback onAddPollVoteCompletedDelegate;
        
        private BeginOperationDelegate onBeginOpenDelegate;
        
        private EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private BeginOperationDelegate onBeginCloseDelegate;
        
        private EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        /// <remarks/>
        public PollServiceSoapClient() : 
                base(PollServiceSoapClient.GetDefaultBinding(), PollServiceSoapClient.GetDefaultEndpointAddress()) {
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        /// <remarks/>
        public PollServiceSoapClient(string endpointConfigurationName) : 
                base(PollServiceSoapClient.GetDefaultBinding(), PollServiceSoapClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = endpointConfigurationName;
        }
        
        /// <remarks/>
        public PollServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(PollServiceSoapClient.GetDefaultBinding(), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfigurationName;
        }
        
        /// <remarks/>
        public PollServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(PollServiceSoapClient.GetDefaultBinding(), remoteAddress) {
            this.Endpoint.Name = endpointConfigurationName;
        }
        
        /// <remarks/>
        public PollServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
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
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an HttpCooki" +
                            "eContainerBindingElement.");
                }
            }
        }
        
        /// <remarks/>
        public event System.EventHandler<GetPollCompletedEventArgs> GetPollCompleted;
        
        /// <remarks/>
        public event System.EventHandler<AddPollVoteCompletedEventArgs> AddPollVoteCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PollServiceSoap.BeginGetPoll(string id, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPoll(id, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimplePoll PollServiceSoap.EndGetPoll(System.IAsyncResult result) {
            return base.Channel.EndGetPoll(result);
        }
        
        private System.IAsyncResult OnBeginGetPoll(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string id = ((string)(inValues[0]));
            return ((PollServiceSoap)(this)).BeginGetPoll(id, callback, asyncState);
        }
        
        private object[] OnEndGetPoll(System.IAsyncResult result) {
            SimplePoll retVal = ((PollServiceSoap)(this)).EndGetPoll(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetPollCompleted(object state) {
            if ((this.GetPollCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetPollCompleted(this, new GetPollCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void GetPollAsync(string id) {
            this.GetPollAsync(id, null);
        }
        
        /// <remarks/>
        public void GetPollAsync(string id, object userState) {
            if ((this.onBeginGetPollDelegate == null)) {
                this.onBeginGetPollDelegate = new BeginOperationDelegate(this.OnBeginGetPoll);
            }
            if ((this.onEndGetPollDelegate == null)) {
                this.onEndGetPollDelegate = new EndOperationDelegate(this.OnEndGetPoll);
            }
            if ((this.onGetPollCompletedDelegate == null)) {
                this.onGetPollCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPollCompleted);
            }
            base.InvokeAsync(this.onBeginGetPollDelegate, new object[] {
                        id}, this.onEndGetPollDelegate, this.onGetPollCompletedDelegate, userState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult PollServiceSoap.BeginAddPollVote(SimplePoll poll, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddPollVote(poll, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        bool PollServiceSoap.EndAddPollVote(System.IAsyncResult result) {
            return base.Channel.EndAddPollVote(result);
        }
        
        private System.IAsyncResult OnBeginAddPollVote(object[] inValues, System.AsyncCallback callback, object asyncState) {
            SimplePoll poll = ((SimplePoll)(inValues[0]));
            return ((PollServiceSoap)(this)).BeginAddPollVote(poll, callback, asyncState);
        }
        
        private object[] OnEndAddPollVote(System.IAsyncResult result) {
            bool retVal = ((PollServiceSoap)(this)).EndAddPollVote(result);
            return new object[] {
                    retVal};
        }
        
        private void OnAddPollVoteCompleted(object state) {
            if ((this.AddPollVoteCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.AddPollVoteCompleted(this, new AddPollVoteCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void AddPollVoteAsync(SimplePoll poll) {
            this.AddPollVoteAsync(poll, null);
        }
        
        /// <remarks/>
        public void AddPollVoteAsync(SimplePoll poll, object userState) {
            if ((this.onBeginAddPollVoteDelegate == null)) {
                this.onBeginAddPollVoteDelegate = new BeginOperationDelegate(this.OnBeginAddPollVote);
            }
            if ((this.onEndAddPollVoteDelegate == null)) {
                this.onEndAddPollVoteDelegate = new EndOperationDelegate(this.OnEndAddPollVote);
            }
            if ((this.onAddPollVoteCompletedDelegate == null)) {
                this.onAddPollVoteCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddPollVoteCompleted);
            }
            base.InvokeAsync(this.onBeginAddPollVoteDelegate, new object[] {
                        poll}, this.onEndAddPollVoteDelegate, this.onAddPollVoteCompletedDelegate, userState);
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
        
        /// <remarks/>
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        /// <remarks/>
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
        
        protected override PollServiceSoap CreateChannel() {
            return new PollServiceSoapClientChannel(this);
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
            result.MaxBufferSize = int.MaxValue;
            result.MaxReceivedMessageSize = int.MaxValue;
            return result;
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return new System.ServiceModel.EndpointAddress("http://www.service-host.example/app/pollservice.asmx");
        }
        
        private class PollServiceSoapClientChannel : ChannelBase<PollServiceSoap>, PollServiceSoap {
            
            public PollServiceSoapClientChannel(System.ServiceModel.ClientBase<PollServiceSoap> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginGetPoll(string id, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = id;
                System.IAsyncResult _result = base.BeginInvoke("GetPoll", _args, callback, asyncState);
                return _result;
            }
            
            public SimplePoll EndGetPoll(System.IAsyncResult result) {
                object[] _args = new object[0];
                SimplePoll _result = ((SimplePoll)(base.EndInvoke("GetPoll", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginAddPollVote(SimplePoll poll, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = poll;
                System.IAsyncResult _result = base.BeginInvoke("AddPollVote", _args, callback, asyncState);
                return _result;
            }
            
            public bool EndAddPollVote(System.IAsyncResult result) {
                object[] _args = new object[0];
                bool _result = ((bool)(base.EndInvoke("AddPollVote", _args, result)));
                return _result;
            }
        }
    }
}
