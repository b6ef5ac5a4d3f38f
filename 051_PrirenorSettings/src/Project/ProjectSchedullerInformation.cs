namespace Prirenor.Settings.Project {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    public class ProjectSchedullerInformation : EntityBase<ProjectSchedullerInformation> {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string bATInstallField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string bATUninstallField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string name1Field;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string name2Field;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string name3Field;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string pathField;
        
        /// <remarks/>
        public string BATInstall {
            get {
                return this.bATInstallField;
            }
            set {
                if (this.bATInstallField == null) {
                    this.bATInstallField = value;
                    this.OnPropertyChanged("BATInstall");
                    return;
                }

                if (this.bATInstallField.Equals(value)) return;

                this.bATInstallField = value;
                this.OnPropertyChanged("BATInstall");
            }
        }
        
        /// <remarks/>
        public string BATUninstall {
            get {
                return this.bATUninstallField;
            }
            set {
                if (this.bATUninstallField == null) {
                    this.bATUninstallField = value;
                    this.OnPropertyChanged("BATUninstall");
                    return;
                }

                if (this.bATUninstallField.Equals(value)) return;

                this.bATUninstallField = value;
                this.OnPropertyChanged("BATUninstall");
            }
        }
        
        /// <remarks/>
        public string Name1 {
            get {
                return this.name1Field;
            }
            set {
                if (this.name1Field == null) {
                    this.name1Field = value;
                    this.OnPropertyChanged("Name1");
                    return;
                }

                if (this.name1Field.Equals(value)) return;

                this.name1Field = value;
                this.OnPropertyChanged("Name1");
            }
        }
        
        /// <remarks/>
        public string Name2 {
            get {
                return this.name2Field;
            }
            set {
                if (this.name2Field == null) {
                    this.name2Field = value;
                    this.OnPropertyChanged("Name2");
                    return;
                }

                if (this.name2Field.Equals(value)) return;

                this.name2Field = value;
                this.OnPropertyChanged("Name2");
            }
        }
        
        /// <remarks/>
        public string Name3 {
            get {
                return this.name3Field;
            }
            set {
                if (this.name3Field == null) {
                    this.name3Field = value;
                    this.OnPropertyChanged("Name3");
                    return;
                }

                if (this.name3Field.Equals(value)) return;

                this.name3Field = value;
                this.OnPropertyChanged("Name3");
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
    }
}
