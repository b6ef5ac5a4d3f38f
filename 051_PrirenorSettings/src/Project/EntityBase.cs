/*
 * Gives serializable settings classes XML round-trips through XmlSerializer, property change
 * notification and shallow copying. Serialize turns the instance into XML text, and SaveToFile
 * writes that text to disk. LoadFromFile reads a whole file and passes its text to Deserialize,
 * which parses it back into a T. Each bool-returning overload calls the throwing version and turns
 * any exception into a false result.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Prirenor.Settings.Project
{
    /// <summary>
    /// Base class for the serializable project settings classes
    /// </summary>
    public class EntityBase<T> : INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// Raised by OnPropertyChanged, which subclass setters call after storing a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Fields

        /// <summary>
        /// Static fields in a generic class are separate for each closed type, so every T gets its
        /// own cached serializer.
        /// </summary>
        private static XmlSerializer _serializer;

        #endregion

        #region Properties

        private static XmlSerializer Serializer
        {
            get
            {
                // Built on first use, because constructing an XmlSerializer for a type is costly.
                if (_serializer == null)
                    _serializer = new XmlSerializer(typeof(T));

                return _serializer;
            }
        }

        #endregion

        #region Methods

        #region Public Methods
        public virtual void OnPropertyChanged(String info)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }

        public virtual string Serialize()
        {
            StreamReader reader = null;
            MemoryStream stream = null;

            try
            {
                stream = new MemoryStream();
                // Uses the serializer for T, so this instance must actually be a T.
                Serializer.Serialize(stream, this);

                // The serializer leaves the position at the end of the stream; without rewinding,
                // ReadToEnd would return an empty string.
                stream.Seek(0, SeekOrigin.Begin);
                reader = new StreamReader(stream);
                return reader.ReadToEnd();
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();

                if (stream != null)
                    stream.Dispose();
            }
        }

        /// <summary>
        /// Never throws: on failure obj stays default(T), the caught exception is returned and the
        /// result is false.
        /// </summary>
        public static bool Deserialize(string xml, out T obj, out Exception exception)
        {
            exception = null;
            obj = default(T);

            try
            {
                obj = Deserialize(xml);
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
            return Deserialize(xml, out obj, out exception);
        }

        public static T Deserialize(string xml)
        {
            StringReader stringReader = null;
            try
            {
                stringReader = new StringReader(xml);
                // XmlSerializer reports malformed or mismatched XML as an
                // InvalidOperationException, which the bool overloads catch.
                return ((T)(Serializer.Deserialize(XmlReader.Create(stringReader))));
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
                SaveToFile(fileName);
                return true;
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        public virtual void SaveToFile(string fileName)
        {
            StreamWriter streamWriter = null;

            try
            {
                string xmlString = Serialize();
                FileInfo file = new FileInfo(fileName);

                // CreateText creates the file or truncates an existing one, so earlier content is
                // replaced.
                streamWriter = file.CreateText();
                // WriteLine adds a line break after the XML.
                streamWriter.WriteLine(xmlString);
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
                obj = LoadFromFile(fileName);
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
            return LoadFromFile(fileName, out obj, out exception);
        }

        public static T LoadFromFile(string fileName)
        {
            FileStream file = null;
            StreamReader streamReader = null;

            try
            {
                // FileShare.ReadWrite allows the read even while another handle has the file open
                // for writing.
                using (file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    streamReader = new StreamReader(file);
                    string xmlString = streamReader.ReadToEnd();

                    streamReader.Close();
                    file.Close();

                    return Deserialize(xmlString);
                }
            }
            finally
            {
                if (file != null)
                    file.Dispose();

                if (streamReader != null)
                    streamReader.Dispose();
            }
        }

        public virtual T Clone()
        {
            // The copy is shallow: nested objects, lists and PropertyChanged subscribers are
            // shared with the original.
            return (T)this.MemberwiseClone();
        }

        #endregion

        #endregion
    }
}
