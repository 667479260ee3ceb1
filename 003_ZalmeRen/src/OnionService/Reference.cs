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
}

#pragma warning restore 1591
