/*
 * Implements a .NET SettingsProvider that keeps each setting as a child element, named after the
 * setting, under a settings root in an XML file. Every read or write loads the whole file again
 * through LoadDocument, and every write saves it through SaveDocument. Subclasses override only
 * those two methods to move the file elsewhere. Elements for settings that a save does not include
 * stay in the file, so settings groups sharing the file do not erase one another.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Xml.Linq;

namespace PrireNor.PM.Persistence.Preferences.Providers
{
    /// <summary>
    /// Keeps the modeler's user settings in an XML file under the user's local settings folder
    /// (LocalSettingsPath), one element per setting.
    /// </summary>
    public class UserSettingsProvider : SettingsProvider
    {
        private const string SettingsFileName = "user.config";

        /// <summary>
        /// Folder of the modeler's per-user files (settings, dictionaries, mappings).
        /// </summary>
        public static string LocalSettingsPath
        {
            // Creates the folder on each read; CreateDirectory does nothing when it already
            // exists, so callers can write to the returned path at once.
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PrireNor", "Modeler");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public override string ApplicationName
        {
            get { return "PrireNor.PM"; }
            // Ignored, so the name reported to the settings system is always PrireNor.PM.
            set { }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            // The base Initialize rejects a null or empty name, so when none is configured the
            // provider uses its type name, for example "UserSettingsProvider".
            base.Initialize(string.IsNullOrEmpty(name) ? GetType().Name : name, config);
        }

        protected virtual XDocument LoadDocument()
        {
            string file = Path.Combine(LocalSettingsPath, SettingsFileName);
            // A missing file gives an empty settings root, so the first read returns defaults and
            // the first save creates the file.
            return File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("settings"));
        }

        protected virtual void SaveDocument(XDocument document)
        {
            document.Save(Path.Combine(LocalSettingsPath, SettingsFileName));
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            // Loads the file fresh instead of using a cached copy, so changes written by another
            // instance since the last read are seen.
            XDocument document = LoadDocument();
            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                SettingsPropertyValue value = new SettingsPropertyValue(property);
                XElement element = document.Root.Element(property.Name);
                // A setting the file does not hold yet starts from its DefaultSettingValue, which is
                // also what a save writes back for it.
                value.SerializedValue = element != null ? element.Value : property.DefaultValue;
                // Values have just been read, so none count as changed until the application
                // assigns one.
                value.IsDirty = false;
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            // The current file is reloaded and changed in place, so settings outside this
            // collection keep their stored elements.
            XDocument document = LoadDocument();
            foreach (SettingsPropertyValue value in collection)
            {
                // Non-string serialized values, and null, go through Convert.ToString; for null
                // this gives an empty string.
                string serialized = value.SerializedValue as string ?? Convert.ToString(value.SerializedValue);
                XElement element = document.Root.Element(value.Name);
                if (element == null)
                {
                    // A new element is appended under the root the first time a setting is saved;
                    // later saves update that same element.
                    document.Root.Add(new XElement(value.Name, serialized));
                }
                else
                {
                    element.Value = serialized ?? string.Empty;
                }
            }
            // The whole document is written once after all values are merged, rather than once per
            // setting.
            SaveDocument(document);
        }
    }
}
