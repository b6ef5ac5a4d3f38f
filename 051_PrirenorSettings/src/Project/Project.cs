namespace Prirenor.Settings.Project {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://tempuri.org/ProjectInformationManager.xsd", IsNullable=false)]
    public class Project : EntityBase<Project> {
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private ProjectAdvanced advancedField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private ProjectDatabaseInformation databaseInformationField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string documentsPathField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string editionField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string nameField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string pathField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private ProjectSchedullerInformation schedullerInformationField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string statusField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private ProjectTools toolsField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string typeField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string versionField;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private ProjectWebApplicationInformation webApplicationInformationField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                if (this.nameField == null) {
                    this.nameField = value;
                    this.OnPropertyChanged("Name");
                    return;
                }

                if (this.nameField.Equals(value)) return;

                this.nameField = value;
                this.OnPropertyChanged("Name");
            }
        }
        
        /// <remarks/>
        public string Edition {
            get {
                return this.editionField;
            }
            set {
                if (this.editionField == null) {
                    this.editionField = value;
                    this.OnPropertyChanged("Edition");
                    return;
                }

                if (this.editionField.Equals(value)) return;

                this.editionField = value;
                this.OnPropertyChanged("Edition");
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
        public string Status {
            get {
                return this.statusField;
            }
            set {
                if (this.statusField == null) {
                    this.statusField = value;
                    this.OnPropertyChanged("Status");
                    return;
                }

                if (this.statusField.Equals(value)) return;

                this.statusField = value;
                this.OnPropertyChanged("Status");
            }
        }
        
        /// <remarks/>
        public string Type {
            get {
                return this.typeField;
            }
            set {
                if (this.typeField == null) {
                    this.typeField = value;
                    this.OnPropertyChanged("Type");
                    return;
                }

                if (this.typeField.Equals(value)) return;

                this.typeField = value;
                this.OnPropertyChanged("Type");
            }
        }
        
        /// <remarks/>
        public string Version {
            get {
                return this.versionField;
            }
            set {
                if (this.versionField == null) {
                    this.versionField = value;
                    this.OnPropertyChanged("Version");
                    return;
                }

                if (this.versionField.Equals(value)) return;

                this.versionField = value;
                this.OnPropertyChanged("Version");
            }
        }
        
        /// <remarks/>
        public string DocumentsPath {
            get {
                return this.documentsPathField;
            }
            set {
                if (this.documentsPathField == null) {
                    this.documentsPathField = value;
                    this.OnPropertyChanged("DocumentsPath");
                    return;
                }

                if (this.documentsPathField.Equals(value)) return;

                this.documentsPathField = value;
                this.OnPropertyChanged("DocumentsPath");
            }
        }
        
        /// <remarks/>
        public ProjectDatabaseInformation DatabaseInformation {
            get {
                if (this.databaseInformationField == null)
                    this.databaseInformationField = new ProjectDatabaseInformation();
                return this.databaseInformationField;
            }
            set {
                if (this.databaseInformationField == null) {
                    this.databaseInformationField = value;
                    this.OnPropertyChanged("DatabaseInformation");
                    return;
                }

                if (this.databaseInformationField.Equals(value)) return;

                this.databaseInformationField = value;
                this.OnPropertyChanged("DatabaseInformation");
            }
        }
        
        /// <remarks/>
        public ProjectAdvanced Advanced {
            get {
                if (this.advancedField == null)
                    this.advancedField = new ProjectAdvanced();
                return this.advancedField;
            }
            set {
                if (this.advancedField == null) {
                    this.advancedField = value;
                    this.OnPropertyChanged("Advanced");
                    return;
                }

                if (this.advancedField.Equals(value)) return;

                this.advancedField = value;
                this.OnPropertyChanged("Advanced");
            }
        }
        
        /// <remarks/>
        public ProjectSchedullerInformation SchedullerInformation {
            get {
                if (this.schedullerInformationField == null)
                    this.schedullerInformationField = new ProjectSchedullerInformation();
                return this.schedullerInformationField;
            }
            set {
                if (this.schedullerInformationField == null) {
                    this.schedullerInformationField = value;
                    this.OnPropertyChanged("SchedullerInformation");
                    return;
                }

                if (this.schedullerInformationField.Equals(value)) return;

                this.schedullerInformationField = value;
                this.OnPropertyChanged("SchedullerInformation");
            }
        }
        
        /// <remarks/>
        public ProjectWebApplicationInformation WebApplicationInformation {
            get {
                if (this.webApplicationInformationField == null)
                    this.webApplicationInformationField = new ProjectWebApplicationInformation();
                return this.webApplicationInformationField;
            }
            set {
                if (this.webApplicationInformationField == null) {
                    this.webApplicationInformationField = value;
                    this.OnPropertyChanged("WebApplicationInformation");
                    return;
                }

                if (this.webApplicationInformationField.Equals(value)) return;

                this.webApplicationInformationField = value;
                this.OnPropertyChanged("WebApplicationInformation");
            }
        }
        
        /// <remarks/>
        public ProjectTools Tools {
            get {
                if (this.toolsField == null)
                    this.toolsField = new ProjectTools();
                return this.toolsField;
            }
            set {
                if (this.toolsField == null) {
                    this.toolsField = value;
                    this.OnPropertyChanged("Tools");
                    return;
                }

                if (this.toolsField.Equals(value)) return;

                this.toolsField = value;
                this.OnPropertyChanged("Tools");
            }
        }
    }
}
