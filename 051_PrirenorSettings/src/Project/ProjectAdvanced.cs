namespace Prirenor.Settings.Project {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    public class ProjectAdvanced : EntityBase<ProjectAdvanced> {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string emailAccountField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string sMTPAccountField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string sMTPServerField;
        
        /// <remarks/>
        public string EmailAccount {
            get {
                return this.emailAccountField;
            }
            set {
                if (this.emailAccountField == null) {
                    this.emailAccountField = value;
                    this.OnPropertyChanged("EmailAccount");
                    return;
                }

                if (this.emailAccountField.Equals(value)) return;

                this.emailAccountField = value;
                this.OnPropertyChanged("EmailAccount");
            }
        }
        
        /// <remarks/>
        public string SMTPAccount {
            get {
                return this.sMTPAccountField;
            }
            set {
                if (this.sMTPAccountField == null) {
                    this.sMTPAccountField = value;
                    this.OnPropertyChanged("SMTPAccount");
                    return;
                }

                if (this.sMTPAccountField.Equals(value)) return;

                this.sMTPAccountField = value;
                this.OnPropertyChanged("SMTPAccount");
            }
        }
        
        /// <remarks/>
        public string SMTPServer {
            get {
                return this.sMTPServerField;
            }
            set {
                if (this.sMTPServerField == null) {
                    this.sMTPServerField = value;
                    this.OnPropertyChanged("SMTPServer");
                    return;
                }

                if (this.sMTPServerField.Equals(value)) return;

                this.sMTPServerField = value;
                this.OnPropertyChanged("SMTPServer");
            }
        }
    }
}
