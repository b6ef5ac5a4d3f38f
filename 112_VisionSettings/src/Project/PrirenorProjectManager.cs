using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace Vision.Settings.Project
{
    /// <summary>
    /// Manager of all Projects.
    /// </summary>
    public class PrirenorProjectManager
    {
        private const string FileName = "PrireNorProjects.xml";
        private static readonly object IndexLock = new object();
        private ProjectCollection _prireNorProjects;
        private string _xmlPath;

        public PrirenorProjectManager(string xmlPath)
        {
            _xmlPath = xmlPath + "\\" + PrirenorProjectManager.FileName;
        }

        public bool LoadFromFile(out string message)
        {
            bool result;

            lock (IndexLock)
            {
                message = string.Empty;

                if (File.Exists(_xmlPath))
                {
                    result = EntityBase<ProjectCollection>.LoadFromFile(_xmlPath, out _prireNorProjects, out Exception err);

                    if (!result)
                    {
                        message = err.Message;
                    }
                }
                else
                {
                    _prireNorProjects = new ProjectCollection();
                    result = true;
                }
            }
            return result;
        }

        public Project Find(string nameToFind)
        {
            if (!LoadFromFile(out string message))
            {
                throw new InvalidOperationException(message);
            }
            Project result = _prireNorProjects.Project.Find(project => 0 == string.Compare(project.Name, nameToFind, StringComparison.OrdinalIgnoreCase));
            return result;
        }

    }

    public class EntityBase<T> : INotifyPropertyChanged
    {
        private static XmlSerializer _serializer;

        private static XmlSerializer Serializer
        {
            get
            {
                if (_serializer == null)
                    _serializer = new XmlSerializer(typeof(T));
                return _serializer;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string info)
        {
            var handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(info));
        }

        public virtual string Serialize()
        {
            StreamReader streamReader = null;
            MemoryStream memoryStream = null;
            try
            {
                memoryStream = new MemoryStream();
                EntityBase<T>.Serializer.Serialize(memoryStream, this);
                memoryStream.Seek(0L, SeekOrigin.Begin);
                streamReader = new StreamReader(memoryStream);
                return streamReader.ReadToEnd();
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Dispose();
                if (memoryStream != null)
                    memoryStream.Dispose();
            }
        }

        public static bool Deserialize(string xml, out T obj, out Exception exception)
        {
            exception = null;
            obj = default(T);
            try
            {
                obj = EntityBase<T>.Deserialize(xml);
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public static bool Deserialize(string xml, out T obj)
        {
            Exception exception = null;
            return EntityBase<T>.Deserialize(xml, out obj, out exception);
        }

        public static T Deserialize(string xml)
        {
            StringReader stringReader = null;
            try
            {
                stringReader = new StringReader(xml);
                return (T)EntityBase<T>.Serializer.Deserialize(XmlReader.Create(stringReader));
            }
            finally
            {
                if (stringReader != null)
                    stringReader.Dispose();
            }
        }

        public virtual bool SaveToFile(string fileName, out Exception exception)
        {
            exception = null;
            try
            {
                this.SaveToFile(fileName);
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public virtual void SaveToFile(string fileName)
        {
            StreamWriter streamWriter = null;
            try
            {
                string xml = this.Serialize();
                FileInfo fileInfo = new FileInfo(fileName);
                streamWriter = fileInfo.CreateText();
                streamWriter.WriteLine(xml);
                streamWriter.Close();
            }
            finally
            {
                if (streamWriter != null)
                    streamWriter.Dispose();
            }
        }

        public static bool LoadFromFile(string fileName, out T obj, out Exception exception)
        {
            exception = null;
            obj = default(T);
            try
            {
                obj = EntityBase<T>.LoadFromFile(fileName);
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public static bool LoadFromFile(string fileName, out T obj)
        {
            Exception exception = null;
            return EntityBase<T>.LoadFromFile(fileName, out obj, out exception);
        }

        public static T LoadFromFile(string fileName)
        {
            FileStream fileStream = null;
            StreamReader streamReader = null;
            try
            {
                fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                streamReader = new StreamReader(fileStream);
                string xml = streamReader.ReadToEnd();
                streamReader.Close();
                fileStream.Close();
                return EntityBase<T>.Deserialize(xml);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Dispose();
                if (streamReader != null)
                    streamReader.Dispose();
            }
        }

        public virtual T Clone()
        {
            return (T)this.MemberwiseClone();
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://tempuri.org/ProjectInformationManager.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://tempuri.org/ProjectInformationManager.xsd", IsNullable=false)]
    public class ProjectCollection : EntityBase<ProjectCollection>
    {

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private System.Collections.Generic.List<Project> projectField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Project")]
        public System.Collections.Generic.List<Project> Project
        {
            get
            {
                if ((this.projectField == null))
                    this.projectField = new System.Collections.Generic.List<Project>();

                return this.projectField;
            }
            set
            {
                if ((this.projectField != null))
                {
                    if ((this.projectField.Equals(value) != true))
                    {
                        this.projectField = value;
                        this.OnPropertyChanged("Project");
                    }
                }
                else
                {
                    this.projectField = value;
                    this.OnPropertyChanged("Project");
                }
            }
        }
    }
}
