namespace Vision.Settings.Project {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://tempuri.org/ProjectInformationManager.xsd", IsNullable=false)]
    public class Project : EntityBase<Project> {
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string nameField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string editionField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string pathField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string statusField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string typeField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string versionField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string documentsPathField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private ProjectDatabaseInformation databaseInformationField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private ProjectAdvanced advancedField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private ProjectSchedullerInformation schedullerInformationField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private ProjectWebApplicationInformation webApplicationInformationField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private ProjectTools toolsField;

        public string Name {
            get {
                return this.nameField;
            }
            set {
	        	if(nameField != null) {
		       if (!nameField.Equals(value)) {
			  this.nameField = value;
			  this.OnPropertyChanged("Name");
		       }
		} else {
			this.nameField = value;
			 this.OnPropertyChanged("Name");
		}
            }
        }
        
        public string Edition {
            get {
                return this.editionField;
            }
            set {
	        	if(editionField != null) {
		       if (!editionField.Equals(value)) {
			  this.editionField = value;
			  this.OnPropertyChanged("Edition");
		       }
		} else {
			this.editionField = value;
			 this.OnPropertyChanged("Edition");
		}
            }
        }
        
        public string Path {
            get {
                return this.pathField;
            }
            set {
	        	if(pathField != null) {
		       if (!pathField.Equals(value)) {
			  this.pathField = value;
			  this.OnPropertyChanged("Path");
		       }
		} else {
			this.pathField = value;
			 this.OnPropertyChanged("Path");
		}
            }
        }
        
        public string Status {
            get {
                return this.statusField;
            }
            set {
	        	if(statusField != null) {
		       if (!statusField.Equals(value)) {
			  this.statusField = value;
			  this.OnPropertyChanged("Status");
		       }
		} else {
			this.statusField = value;
			 this.OnPropertyChanged("Status");
		}
            }
        }
        
        public string Type {
            get {
                return this.typeField;
            }
            set {
	        	if(typeField != null) {
		       if (!typeField.Equals(value)) {
			  this.typeField = value;
			  this.OnPropertyChanged("Type");
		       }
		} else {
			this.typeField = value;
			 this.OnPropertyChanged("Type");
		}
            }
        }
        
        public string Version {
            get {
                return this.versionField;
            }
            set {
	        	if(versionField != null) {
		       if (!versionField.Equals(value)) {
			  this.versionField = value;
			  this.OnPropertyChanged("Version");
		       }
		} else {
			this.versionField = value;
			 this.OnPropertyChanged("Version");
		}
            }
        }
        
        public string DocumentsPath {
            get {
                return this.documentsPathField;
            }
            set {
	        	if(documentsPathField != null) {
		       if (!documentsPathField.Equals(value)) {
			  this.documentsPathField = value;
			  this.OnPropertyChanged("DocumentsPath");
		       }
		} else {
			this.documentsPathField = value;
			 this.OnPropertyChanged("DocumentsPath");
		}
            }
        }
        
        public ProjectDatabaseInformation DatabaseInformation {
            get {
                if (this.databaseInformationField == null) {
                    this.databaseInformationField = new ProjectDatabaseInformation();
                }
                return this.databaseInformationField;
            }
            set {
	        	if(databaseInformationField != null) {
		       if (!databaseInformationField.Equals((object)value)) {
			  this.databaseInformationField = value;
			  this.OnPropertyChanged("DatabaseInformation");
		       }
		} else {
			this.databaseInformationField = value;
			 this.OnPropertyChanged("DatabaseInformation");
		}
            }
        }
        
        public ProjectAdvanced Advanced {
            get {
                if (this.advancedField == null) {
                    this.advancedField = new ProjectAdvanced();
                }
                return this.advancedField;
            }
            set {
	        	if(advancedField != null) {
		       if (!advancedField.Equals((object)value)) {
			  this.advancedField = value;
			  this.OnPropertyChanged("Advanced");
		       }
		} else {
			this.advancedField = value;
			 this.OnPropertyChanged("Advanced");
		}
            }
        }
        
        public ProjectSchedullerInformation SchedullerInformation {
            get {
                if (this.schedullerInformationField == null) {
                    this.schedullerInformationField = new ProjectSchedullerInformation();
                }
                return this.schedullerInformationField;
            }
            set {
	        	if(schedullerInformationField != null) {
		       if (!schedullerInformationField.Equals((object)value)) {
			  this.schedullerInformationField = value;
			  this.OnPropertyChanged("SchedullerInformation");
		       }
		} else {
			this.schedullerInformationField = value;
			 this.OnPropertyChanged("SchedullerInformation");
		}
            }
        }
        
        public ProjectWebApplicationInformation WebApplicationInformation {
            get {
                if (this.webApplicationInformationField == null) {
                    this.webApplicationInformationField = new ProjectWebApplicationInformation();
                }
                return this.webApplicationInformationField;
            }
            set {
	        	if(webApplicationInformationField != null) {
		       if (!webApplicationInformationField.Equals((object)value)) {
			  this.webApplicationInformationField = value;
			  this.OnPropertyChanged("WebApplicationInformation");
		       }
		} else {
			this.webApplicationInformationField = value;
			 this.OnPropertyChanged("WebApplicationInformation");
		}
            }
        }
        
        public ProjectTools Tools {
            get {
                if (this.toolsField == null) {
                    this.toolsField = new ProjectTools();
                }
                return this.toolsField;
            }
            set {
	        	if(toolsField != null) {
		       if (!toolsField.Equals((object)value)) {
			  this.toolsField = value;
			  this.OnPropertyChanged("Tools");
		       }
		} else {
			this.toolsField = value;
			 this.OnPropertyChanged("Tools");
		}
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    public class ProjectDatabaseInformation : EntityBase<ProjectDatabaseInformation> {
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string authenticationField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string admonUserField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string passwordAdmonUserField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string databaseField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string lastBackupNameField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string loginField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string passwordField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string pathField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string serverField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string filePathField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string providerSubTypeField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string providerTypeField;

        public string Authentication {
            get {
                return this.authenticationField;
            }
            set {
	        	if(authenticationField != null) {
		       if (!authenticationField.Equals(value)) {
			  this.authenticationField = value;
			  this.OnPropertyChanged("Authentication");
		       }
		} else {
			this.authenticationField = value;
			 this.OnPropertyChanged("Authentication");
		}
            }
        }
        
        public string AdmonUser {
            get {
                return this.admonUserField;
            }
            set {
	        	if(admonUserField != null) {
		       if (!admonUserField.Equals(value)) {
			  this.admonUserField = value;
			  this.OnPropertyChanged("AdmonUser");
		       }
		} else {
			this.admonUserField = value;
			 this.OnPropertyChanged("AdmonUser");
		}
            }
        }
        
        public string PasswordAdmonUser {
            get {
                return this.passwordAdmonUserField;
            }
            set {
	        	if(passwordAdmonUserField != null) {
		       if (!passwordAdmonUserField.Equals(value)) {
			  this.passwordAdmonUserField = value;
			  this.OnPropertyChanged("PasswordAdmonUser");
		       }
		} else {
			this.passwordAdmonUserField = value;
			 this.OnPropertyChanged("PasswordAdmonUser");
		}
            }
        }
        
        public string Database {
            get {
                return this.databaseField;
            }
            set {
	        	if(databaseField != null) {
		       if (!databaseField.Equals(value)) {
			  this.databaseField = value;
			  this.OnPropertyChanged("Database");
		       }
		} else {
			this.databaseField = value;
			 this.OnPropertyChanged("Database");
		}
            }
        }
        
        public string LastBackupName {
            get {
                return this.lastBackupNameField;
            }
            set {
	        	if(lastBackupNameField != null) {
		       if (!lastBackupNameField.Equals(value)) {
			  this.lastBackupNameField = value;
			  this.OnPropertyChanged("LastBackupName");
		       }
		} else {
			this.lastBackupNameField = value;
			 this.OnPropertyChanged("LastBackupName");
		}
            }
        }
        
        public string Login {
            get {
                return this.loginField;
            }
            set {
	        	if(loginField != null) {
		       if (!loginField.Equals(value)) {
			  this.loginField = value;
			  this.OnPropertyChanged("Login");
		       }
		} else {
			this.loginField = value;
			 this.OnPropertyChanged("Login");
		}
            }
        }
        
        public string Password {
            get {
                return this.passwordField;
            }
            set {
	        	if(passwordField != null) {
		       if (!passwordField.Equals(value)) {
			  this.passwordField = value;
			  this.OnPropertyChanged("Password");
		       }
		} else {
			this.passwordField = value;
			 this.OnPropertyChanged("Password");
		}
            }
        }
        
        public string Path {
            get {
                return this.pathField;
            }
            set {
	        	if(pathField != null) {
		       if (!pathField.Equals(value)) {
			  this.pathField = value;
			  this.OnPropertyChanged("Path");
		       }
		} else {
			this.pathField = value;
			 this.OnPropertyChanged("Path");
		}
            }
        }
        
        public string Server {
            get {
                return this.serverField;
            }
            set {
	        	if(serverField != null) {
		       if (!serverField.Equals(value)) {
			  this.serverField = value;
			  this.OnPropertyChanged("Server");
		       }
		} else {
			this.serverField = value;
			 this.OnPropertyChanged("Server");
		}
            }
        }
        
        public string FilePath {
            get {
                return this.filePathField;
            }
            set {
	        	if(filePathField != null) {
		       if (!filePathField.Equals(value)) {
			  this.filePathField = value;
			  this.OnPropertyChanged("FilePath");
		       }
		} else {
			this.filePathField = value;
			 this.OnPropertyChanged("FilePath");
		}
            }
        }
        
        public string ProviderSubType {
            get {
                return this.providerSubTypeField;
            }
            set {
	        	if(providerSubTypeField != null) {
		       if (!providerSubTypeField.Equals(value)) {
			  this.providerSubTypeField = value;
			  this.OnPropertyChanged("ProviderSubType");
		       }
		} else {
			this.providerSubTypeField = value;
			 this.OnPropertyChanged("ProviderSubType");
		}
            }
        }
        
        public string ProviderType {
            get {
                return this.providerTypeField;
            }
            set {
	        	if(providerTypeField != null) {
		       if (!providerTypeField.Equals(value)) {
			  this.providerTypeField = value;
			  this.OnPropertyChanged("ProviderType");
		       }
		} else {
			this.providerTypeField = value;
			 this.OnPropertyChanged("ProviderType");
		}
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    public class ProjectAdvanced : EntityBase<ProjectAdvanced> {
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string sMTPServerField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string emailAccountField;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private string sMTPAccountField;

        public string EmailAccount {
            get {
                return this.emailAccountField;
            }
            set {
	        	if(emailAccountField != null) {
		       if (!emailAccountField.Equals(value)) {
			  this.emailAccountField = value;
			  this.OnPropertyChanged("EmailAccount");
		       }
		} else {
			this.emailAccountField = value;
			 this.OnPropertyChanged("EmailAccount");
		}
            }
        }
        
        public string SMTPAccount {
            get {
                return this.sMTPAccountField;
            }
            set {
	        	if(sMTPAccountField != null) {
		       if (!sMTPAccountField.Equals(value)) {
			  this.sMTPAccountField = value;
			  this.OnPropertyChanged("SMTPAccount");
		       }
		} else {
			this.sMTPAccountField = value;
			 this.OnPropertyChanged("SMTPAccount");
		}
            }
        }
        
        public string SMTPServer {
            get {
                return this.sMTPServerField;
            }
            set {
	        	if(sMTPServerField != null) {
		       if (!sMTPServerField.Equals(value)) {
			  this.sMTPServerField = value;
			  this.OnPropertyChanged("SMTPServer");
		       }
		} else {
			this.sMTPServerField = value;
			 this.OnPropertyChanged("SMTPServer");
		}
            }
        }
    }
}
