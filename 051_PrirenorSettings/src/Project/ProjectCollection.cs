namespace Prirenor.Settings.Project {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://tempuri.org/ProjectInformationManager.xsd", IsNullable=false)]
    public class ProjectCollection : EntityBase<ProjectCollection> {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private System.Collections.Generic.List<Project> projectField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Project")]
        public System.Collections.Generic.List<Project> Project {
            get {
                if (this.projectField == null)
                    this.projectField = new System.Collections.Generic.List<Project>();
                return this.projectField;
            }
            set {
                if (this.projectField == null) {
                    this.projectField = value;
                    this.OnPropertyChanged("Project");
                    return;
                }

                if (!this.projectField.Equals(value))
                {
                    this.projectField = value;
                    this.OnPropertyChanged("Project");
                }
            }
        }
    }
}
