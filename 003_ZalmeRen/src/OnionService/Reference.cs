#pragma warning disable 1591

namespace ZalmeRen.OnionService {
    using System;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/onion/")]
    public enum NewsItemType {
        
        /// <remarks/>
        Uninitialized,
        
        /// <remarks/>
        TextOrImage,
        
        /// <remarks/>
        Video,
        
        /// <remarks/>
        Audio,
        
        /// <remarks/>
        None,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://services.example/onion/", ConfigurationName="OnionService.OnionServiceSoap")]
    public interface OnionServiceSoap {
        
        // CODEGEN: Generating message contract since the operation GetAppSettings is neither RPC nor document wrapped.
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        [OperationContractAttribute(AsyncPattern=true, Action="http://services.example/onion/GetAppSettings", ReplyAction="*")]
        System.IAsyncResult BeginGetAppSettings(UsageInfo info, System.AsyncCallback callback, object asyncState);
        
        string EndGetAppSettings(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since the operation GetVersionInfo is neither RPC nor document wrapped.
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        [OperationContractAttribute(AsyncPattern=true, Action="http://services.example/onion/GetVersionInfo", ReplyAction="*")]
        System.IAsyncResult BeginGetVersionInfo(UsageInfo info, System.AsyncCallback callback, object asyncState);
        
        SimpleNameValuePair[] EndGetVersionInfo(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since the operation LogOperationEx is neither RPC nor document wrapped.
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        [OperationContractAttribute(AsyncPattern=true, Action="http://services.example/onion/LogOperationEx", ReplyAction="*")]
        System.IAsyncResult BeginLogOperationEx(UsageInfo info, System.AsyncCallback callback, object asyncState);
        
        OperationResponse EndLogOperationEx(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since the operation ReportErrorEx is neither RPC nor document wrapped.
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        [OperationContractAttribute(AsyncPattern=true, Action="http://services.example/onion/ReportErrorEx", ReplyAction="*")]
        System.IAsyncResult BeginReportErrorEx(string content, UsageInfo info, System.AsyncCallback callback, object asyncState);
        
        OperationResponse EndReportErrorEx(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since the operation AddPopularItem is neither RPC nor document wrapped.
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        [OperationContractAttribute(AsyncPattern=true, Action="http://services.example/onion/AddPopularItem", ReplyAction="*")]
        System.IAsyncResult BeginAddPopularItem(UsageInfo info, SimpleNewsItem item, PopularType pt, System.AsyncCallback callback, object asyncState);
        
        OperationResponse EndAddPopularItem(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since the operation GetPopularItems is neither RPC nor document wrapped.
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        [OperationContractAttribute(AsyncPattern=true, Action="http://services.example/onion/GetPopularItems", ReplyAction="*")]
        System.IAsyncResult BeginGetPopularItems(UsageInfo info, int numItems, int previousDays, System.AsyncCallback callback, object asyncState);
        
        SimpleNewsItem[] EndGetPopularItems(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since the operation LogOperation is neither RPC nor document wrapped.
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        [OperationContractAttribute(AsyncPattern=true, Action="http://services.example/onion/LogOperation", ReplyAction="*")]
        System.IAsyncResult BeginLogOperation(UsageInfo info, System.AsyncCallback callback, object asyncState);
        
        void EndLogOperation(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since the operation ReportError is neither RPC nor document wrapped.
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        [OperationContractAttribute(AsyncPattern=true, Action="http://services.example/onion/ReportError", ReplyAction="*")]
        System.IAsyncResult BeginReportError(string content, UsageInfo info, System.AsyncCallback callback, object asyncState);
        
        void EndReportError(System.IAsyncResult result);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/onion/")]
    public enum PopularType {
        
        /// <remarks/>
        Uninitialized,
        
        /// <remarks/>
        Facebook,
        
        /// <remarks/>
        Email,
        
        /// <remarks/>
        Sms,
        
        /// <remarks/>
        Favorite,
        
        /// <remarks/>
        Twitter,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/onion/")]
    public partial class OperationResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool promptUserField;
        
        private string messageToUserField;
        
        private string operationIdField;
        
        private string userResponseSubjectTemplateField;
        
        private string userResponseBodyTemplateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool PromptUser {
            get {
                return this.promptUserField;
            }
            set {
                this.promptUserField = value;
                this.RaisePropertyChanged("PromptUser");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string MessageToUser {
            get {
                return this.messageToUserField;
            }
            set {
                this.messageToUserField = value;
                this.RaisePropertyChanged("MessageToUser");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string OperationId {
            get {
                return this.operationIdField;
            }
            set {
                this.operationIdField = value;
                this.RaisePropertyChanged("OperationId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string UserResponseSubjectTemplate {
            get {
                return this.userResponseSubjectTemplateField;
            }
            set {
                this.userResponseSubjectTemplateField = value;
                this.RaisePropertyChanged("UserResponseSubjectTemplate");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string UserResponseBodyTemplate {
            get {
                return this.userResponseBodyTemplateField;
            }
            set {
                this.userResponseBodyTemplateField = value;
                this.RaisePropertyChanged("UserResponseBodyTemplate");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/onion/")]
    public partial class SimpleNewsItem : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.DateTime dField;
        
        private string tField;
        
        private NewsItemType iTField;
        
        private string uField;
        
        private string aUField;
        
        private string vUField;
        
        private string tUField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime d {
            get {
                return this.dField;
            }
            set {
                this.dField = value;
                this.RaisePropertyChanged("d");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string t {
            get {
                return this.tField;
            }
            set {
                this.tField = value;
                this.RaisePropertyChanged("t");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public NewsItemType iT {
            get {
                return this.iTField;
            }
            set {
                this.iTField = value;
                this.RaisePropertyChanged("iT");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string u {
            get {
                return this.uField;
            }
            set {
                this.uField = value;
                this.RaisePropertyChanged("u");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string aU {
            get {
                return this.aUField;
            }
            set {
                this.aUField = value;
                this.RaisePropertyChanged("aU");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string vU {
            get {
                return this.vUField;
            }
            set {
                this.vUField = value;
                this.RaisePropertyChanged("vU");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string tU {
            get {
                return this.tUField;
            }
            set {
                this.tUField = value;
                this.RaisePropertyChanged("tU");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/onion/")]
    public partial class SimpleNameValuePair : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string nField;
        
        private string vField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string n {
            get {
                return this.nField;
            }
            set {
                this.nField = value;
                this.RaisePropertyChanged("n");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string v {
            get {
                return this.vField;
            }
            set {
                this.vField = value;
                this.RaisePropertyChanged("v");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetAppSettingsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetAppSettingsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetVersionInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetVersionInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public SimpleNameValuePair[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((SimpleNameValuePair[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class LogOperationExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public LogOperationExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OperationResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((OperationResponse)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ReportErrorExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public ReportErrorExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OperationResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((OperationResponse)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AddPopularItemCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public AddPopularItemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OperationResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((OperationResponse)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetPopularItemsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetPopularItemsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public SimpleNewsItem[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((SimpleNewsItem[])(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
