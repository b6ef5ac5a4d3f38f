namespace Prirenor.Settings.Project {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    public class ProjectWebApplicationInformation : EntityBase<ProjectWebApplicationInformation> {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string applicationField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string loginField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string passwordField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string pathField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string serverField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string uRLField;

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string siteField;
        
        /// <remarks/>
        public string Application {
            get {
                return this.applicationField;
            }
            set {
                if (this.applicationField == null) {
                    this.applicationField = value;
                    this.OnPropertyChanged("Application");
                    return;
                }

                if (this.applicationField.Equals(value)) return;

                this.applicationField = value;
                this.OnPropertyChanged("Application");
            }
        }
        /// <remarks/>
        public string Server {
            get {
                return this.serverField;
            }
            set {
                if (this.serverField == null) {
                    this.serverField = value;
                    this.OnPropertyChanged("Server");
                    return;
                }

                if (this.serverField.Equals(value)) return;

                this.serverField = value;
                this.OnPropertyChanged("Server");
            }
        }

        /// <remarks/>
        public string Site
        {
            get
            {
                return this.siteField;
            }
            set
            {
                if (this.siteField == null)
                {
                    this.siteField = value;
                    this.OnPropertyChanged("Site");
                    return;
                }

                if (this.siteField.Equals(value)) return;

                this.siteField = value;
                this.OnPropertyChanged("Site");
            }
        }

        /// <remarks/>
        public string URL {
            get {
                return this.uRLField;
            }
            set {
                if (this.uRLField == null) {
                    this.uRLField = value;
                    this.OnPropertyChanged("URL");
                    return;
                }

                if (this.uRLField.Equals(value)) return;

                this.uRLField = value;
                this.OnPropertyChanged("URL");
            }
        }
        
        /// <remarks/>
        public string Path {
            get {
                return this.pathField;
            }
            set {
                if (this.pathField == null) {
                    this.pathField = value;
                    this.OnPropertyChanged("Path");
                    return;
                }

                if (this.pathField.Equals(value)) return;

                this.pathField = value;
                this.OnPropertyChanged("Path");
            }
        }
        
        /// <remarks/>
        public string Login {
            get {
                return this.loginField;
            }
            set {
                if (this.loginField == null) {
                    this.loginField = value;
                    this.OnPropertyChanged("Login");
                    return;
                }

                if (this.loginField.Equals(value)) return;

                this.loginField = value;
                this.OnPropertyChanged("Login");
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                if (this.passwordField == null) {
                    this.passwordField = value;
                    this.OnPropertyChanged("Password");
                    return;
                }

                if (this.passwordField.Equals(value)) return;

                this.passwordField = value;
                this.OnPropertyChanged("Password");
            }
        }
    }
}
