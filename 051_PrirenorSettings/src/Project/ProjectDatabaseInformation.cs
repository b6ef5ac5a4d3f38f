namespace Prirenor.Settings.Project {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    public class ProjectDatabaseInformation : EntityBase<ProjectDatabaseInformation> {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string admonUserField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string authenticationField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string databaseField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string filePathField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string lastBackupNameField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string loginField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string passwordAdmonUserField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string passwordField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string pathField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string providerSubTypeField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string providerTypeField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string serverField;
        
        /// <remarks/>
        public string Authentication {
            get {
                return this.authenticationField;
            }
            set {
                if (this.authenticationField == null) {
                    this.authenticationField = value;
                    this.OnPropertyChanged("Authentication");
                    return;
                }

                if (this.authenticationField.Equals(value)) return;

                this.authenticationField = value;
                this.OnPropertyChanged("Authentication");
            }
        }
        
        /// <remarks/>
        public string AdmonUser {
            get {
                return this.admonUserField;
            }
            set {
                if (this.admonUserField == null) {
                    this.admonUserField = value;
                    this.OnPropertyChanged("AdmonUser");
                    return;
                }

                if (this.admonUserField.Equals(value)) return;

                this.admonUserField = value;
                this.OnPropertyChanged("AdmonUser");
            }
        }
        
        /// <remarks/>
        public string PasswordAdmonUser {
            get {
                return this.passwordAdmonUserField;
            }
            set {
                if (this.passwordAdmonUserField == null) {
                    this.passwordAdmonUserField = value;
                    this.OnPropertyChanged("PasswordAdmonUser");
                    return;
                }

                if (this.passwordAdmonUserField.Equals(value)) return;

                this.passwordAdmonUserField = value;
                this.OnPropertyChanged("PasswordAdmonUser");
            }
        }
        
        /// <remarks/>
        public string Database {
            get {
                return this.databaseField;
            }
            set {
                if (this.databaseField == null) {
                    this.databaseField = value;
                    this.OnPropertyChanged("Database");
                    return;
                }

                if (this.databaseField.Equals(value)) return;

                this.databaseField = value;
                this.OnPropertyChanged("Database");
            }
        }
        
        /// <remarks/>
        public string LastBackupName {
            get {
                return this.lastBackupNameField;
            }
            set {
                if (this.lastBackupNameField == null) {
                    this.lastBackupNameField = value;
                    this.OnPropertyChanged("LastBackupName");
                    return;
                }

                if (this.lastBackupNameField.Equals(value)) return;

                this.lastBackupNameField = value;
                this.OnPropertyChanged("LastBackupName");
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
        public string FilePath {
            get {
                return this.filePathField;
            }
            set {
                if (this.filePathField == null) {
                    this.filePathField = value;
                    this.OnPropertyChanged("FilePath");
                    return;
                }

                if (this.filePathField.Equals(value)) return;

                this.filePathField = value;
                this.OnPropertyChanged("FilePath");
            }
        }
        
        /// <remarks/>
        public string ProviderSubType {
            get {
                return this.providerSubTypeField;
            }
            set {
                if (this.providerSubTypeField == null) {
                    this.providerSubTypeField = value;
                    this.OnPropertyChanged("ProviderSubType");
                    return;
                }

                if (this.providerSubTypeField.Equals(value)) return;

                this.providerSubTypeField = value;
                this.OnPropertyChanged("ProviderSubType");
            }
        }
        
        /// <remarks/>
        public string ProviderType {
            get {
                return this.providerTypeField;
            }
            set {
                if (this.providerTypeField == null) {
                    this.providerTypeField = value;
                    this.OnPropertyChanged("ProviderType");
                    return;
                }

                if (this.providerTypeField.Equals(value)) return;

                this.providerTypeField = value;
                this.OnPropertyChanged("ProviderType");
            }
        }
    }
}
