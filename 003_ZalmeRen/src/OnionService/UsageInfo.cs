namespace ZalmeRen.OnionService {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.example/service/")]
    public partial class UsageInfo : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string uField;
        
        private string sField;
        
        private string iField;
        
        private string vField;
        
        private string aField;
        
        private string dField;
        
        private string cField;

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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string s {
            get {
                return this.sField;
            }
            set {
                this.sField = value;
                this.RaisePropertyChanged("s");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string i {
            get {
                return this.iField;
            }
            set {
                this.iField = value;
                this.RaisePropertyChanged("i");
            }
        }
        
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string a {
            get {
                return this.aField;
            }
            set {
                this.aField = value;
                this.RaisePropertyChanged("a");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d {
            get {
                return this.dField;
            }
            set {
                this.dField = value;
                this.RaisePropertyChanged("d");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string c {
            get {
                return this.cField;
            }
            set {
                this.cField = value;
                this.RaisePropertyChanged("c");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
