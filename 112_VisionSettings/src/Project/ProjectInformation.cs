/*
 * Holds project information as three settings entities: a scheduler entry, a web application and a
 * pair of tool paths. Each is built on EntityBase and carries only string properties over private
 * backing fields. The XmlType attributes mark each class as an anonymous type in a shared schema
 * namespace for XmlSerializer, and DebuggerStepThrough makes the debugger step over their members.
 * Every setter follows one rule. It stores the value and calls OnPropertyChanged with the property
 * name whenever the old value is null or differs by String.Equals. It does nothing when an equal
 * non-null string is assigned again, and no setter validates or trims its input.
 */
namespace Vision.Settings.Project
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Class ProjectSchedullerInformation
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.4927")]
    [XmlType(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    public class ProjectSchedullerInformation : EntityBase<ProjectSchedullerInformation>
    {
        #region Fields

        /// <summary>
        /// Backing fields are reached only through the matching properties below; EditorBrowsable
        /// Never keeps them out of IntelliSense listings.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private string bATInstallField;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string bATUninstallField;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string name1Field;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string name2Field;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string name3Field;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string pathField;

        #endregion Fields

        #region Properties (6) 

        public string BATInstall
        {
            get
            {
                return this.bATInstallField;
            }
            set
            {
                // While the field is still null every assignment raises the notification, even
                // assigning null again, because this branch never compares the old and new values.
                if ((this.bATInstallField == null))
                {
                    // The field is written before OnPropertyChanged runs, so a handler reading
                    // BATInstall during the notification already sees the new value.
                    this.bATInstallField = value;

                    this.OnPropertyChanged("BATInstall");
                }
                else if (!this.bATInstallField.Equals(value))
                {
                    // Reached when String.Equals returns false, which is an ordinal,
                    // case-sensitive comparison and is also false for a null value, so clearing a
                    // set property raises the notification too.
                    this.bATInstallField = value;

                    this.OnPropertyChanged("BATInstall");
                }
            }
        }

        public string BATUninstall
        {
            get
            {
                return this.bATUninstallField;
            }
            set
            {
                // Worked case: starting from null, setting x raises, setting x again does nothing,
                // setting null raises, and setting null once more raises again because the field
                // is null.
                if ((this.bATUninstallField == null))
                {
                    this.bATUninstallField = value;

                    this.OnPropertyChanged("BATUninstall");
                }
                else if (!this.bATUninstallField.Equals(value))
                {
                    this.bATUninstallField = value;

                    this.OnPropertyChanged("BATUninstall");
                }
            }
        }

        public string Name1
        {
            get
            {
                return this.name1Field;
            }
            set
            {
                if ((this.name1Field == null))
                {
                    this.name1Field = value;

                    // The property name is passed as a literal in both branches, so renaming the
                    // property means changing both strings as well.
                    this.OnPropertyChanged("Name1");
                }
                else if (!this.name1Field.Equals(value))
                {
                    this.name1Field = value;

                    this.OnPropertyChanged("Name1");
                }
            }
        }

        public string Name2
        {
            get
            {
                return this.name2Field;
            }
            set
            {
                if ((this.name2Field == null))
                {
                    // Empty and null count as different values here: moving from null to an empty
                    // string raises, and so does moving from an empty string back to null.
                    this.name2Field = value;

                    this.OnPropertyChanged("Name2");
                }
                else if (!this.name2Field.Equals(value))
                {
                    this.name2Field = value;

                    this.OnPropertyChanged("Name2");
                }
            }
        }

        public string Name3
        {
            get
            {
                return this.name3Field;
            }
            set
            {
                if ((this.name3Field == null))
                {
                    this.name3Field = value;

                    this.OnPropertyChanged("Name3");
                }
                else if (!this.name3Field.Equals(value))
                {
                    // Case-only edits count as changes, so going from abc to ABC stores the new
                    // text and raises.
                    this.name3Field = value;

                    this.OnPropertyChanged("Name3");
                }
            }
        }

        /// <summary>
        /// Separate from the Path properties of the other two classes; each keeps its own backing
        /// field and raises its own notification.
        /// </summary>
        public string Path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                if ((this.pathField == null))
                {
                    this.pathField = value;

                    this.OnPropertyChanged("Path");
                }
                else if (!this.pathField.Equals(value))
                {
                    this.pathField = value;

                    this.OnPropertyChanged("Path");
                }
            }
        }

        #endregion Property 
    }

    /// <summary>
    /// Class ProjectWebApplicationInformation
    /// </summary>
    [XmlType(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd"), GeneratedCode("System.Xml", "2.0.50727.4927"), DebuggerStepThrough]
    public class ProjectWebApplicationInformation : EntityBase<ProjectWebApplicationInformation>
    {
        #region Fields

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string applicationField;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string loginField;

        /// <summary>
        /// Password is kept as a plain string like the other fields, with no transformation applied
        /// in its setter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private string passwordField;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string pathField;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string serverField;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string uRLField;

        #endregion Fields

        #region Properties (6) 

        public string Application
        {
            get
            {
                return this.applicationField;
            }
            set
            {
                // Same null-first rule as the scheduler entity: a null old value always notifies,
                // otherwise only an unequal value does.
                if ((this.applicationField == null))
                {
                    this.applicationField = value;

                    this.OnPropertyChanged("Application");
                }
                else if (!this.applicationField.Equals(value))
                {
                    this.applicationField = value;

                    this.OnPropertyChanged("Application");
                }
            }
        }

        public string Server
        {
            get
            {
                return this.serverField;
            }
            set
            {
                // Any string, including empty or whitespace-only text, is stored unchanged; no
                // trimming happens here, unlike the protocol names in the security helper.
                if ((this.serverField == null))
                {
                    this.serverField = value;

                    this.OnPropertyChanged("Server");
                }
                else if (!this.serverField.Equals(value))
                {
                    this.serverField = value;

                    this.OnPropertyChanged("Server");
                }
            }
        }

        public string URL
        {
            get
            {
                return this.uRLField;
            }
            set
            {
                // URL is not parsed or checked for format, so any string is stored and reported.
                if ((this.uRLField == null))
                {
                    this.uRLField = value;

                    this.OnPropertyChanged("URL");
                }
                else if (!this.uRLField.Equals(value))
                {
                    this.uRLField = value;

                    this.OnPropertyChanged("URL");
                }
            }
        }

        public string Path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                if ((this.pathField == null))
                {
                    this.pathField = value;

                    this.OnPropertyChanged("Path");
                }
                else if (!this.pathField.Equals(value))
                {
                    this.pathField = value;

                    this.OnPropertyChanged("Path");
                }
            }
        }

        /// <summary>
        /// Login and Password are independent; setting one neither clears nor notifies for the
        /// other.
        /// </summary>
        public string Login
        {
            get
            {
                return this.loginField;
            }
            set
            {
                if ((this.loginField == null))
                {
                    this.loginField = value;

                    this.OnPropertyChanged("Login");
                }
                else if (!this.loginField.Equals(value))
                {
                    this.loginField = value;

                    this.OnPropertyChanged("Login");
                }
            }
        }

        public string Password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                // Assigning the same non-null password twice raises only the first time.
                if ((this.passwordField == null))
                {
                    this.passwordField = value;

                    this.OnPropertyChanged("Password");
                }
                else if (!this.passwordField.Equals(value))
                {
                    this.passwordField = value;

                    this.OnPropertyChanged("Password");
                }
            }
        }

        #endregion Property 


    }

    /// <summary>
    /// Class ProjectTools.
    /// </summary>
    [XmlType(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd"), GeneratedCode("System.Xml", "2.0.50727.4927"), DebuggerStepThrough]
    public class ProjectTools : EntityBase<ProjectTools>
    {
        #region Fields

        /// <summary>
        /// These two fields are the only state of ProjectTools.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private string pathField;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private string pathWsdlExecField;

        #endregion Fields

        #region Properties (2) 

        public string Path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                if ((this.pathField == null))
                {
                    this.pathField = value;

                    this.OnPropertyChanged("Path");
                }
                else if (!this.pathField.Equals(value))
                {
                    this.pathField = value;

                    this.OnPropertyChanged("Path");
                }
            }
        }

        /// <summary>
        /// Stored independently of Path; setting one never changes or notifies the other.
        /// </summary>
        public string PathWsdlExec
        {
            get
            {
                return this.pathWsdlExecField;
            }
            set
            {
                if ((this.pathWsdlExecField == null))
                {
                    this.pathWsdlExecField = value;

                    this.OnPropertyChanged("PathWsdlExec");
                }
                else if (!this.pathWsdlExecField.Equals(value))
                {
                    // The notification carries the name PathWsdlExec, which lets handlers tell it
                    // apart from a Path change.
                    this.pathWsdlExecField = value;

                    this.OnPropertyChanged("PathWsdlExec");
                }
            }
        }

        #endregion Property 
    }
}
