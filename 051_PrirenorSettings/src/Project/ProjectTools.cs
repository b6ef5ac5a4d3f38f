namespace Prirenor.Settings.Project {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    public class ProjectTools : EntityBase<ProjectTools> {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string pathField;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private string pathWsdlExecField;
        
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
        public string PathWsdlExec {
            get {
                return this.pathWsdlExecField;
            }
            set {
                if (this.pathWsdlExecField == null) {
                    this.pathWsdlExecField = value;
                    this.OnPropertyChanged("PathWsdlExec");
                    return;
                }

                if (this.pathWsdlExecField.Equals(value)) return;

                this.pathWsdlExecField = value;
                this.OnPropertyChanged("PathWsdlExec");
            }
        }
    }
}
