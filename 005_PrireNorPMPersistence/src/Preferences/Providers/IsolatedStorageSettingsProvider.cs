/*
 * Stores the user settings in an XML file inside the per-user, per-assembly isolated store instead
 * of the local settings folder. It replaces only the loading and saving of the document, so the
 * per-setting reading and writing of UserSettingsProvider stay the same. Each call opens the store
 * and closes it again, so no handle is held between a load and a save.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Linq;

namespace PrireNor.PM.Persistence.Preferences.Providers
{
    /// <summary>
    /// Keeps the settings marked with it in the user's isolated storage instead of the local
    /// settings folder.
    /// </summary>
    public class IsolatedStorageSettingsProvider : UserSettingsProvider
    {
        /// <summary>
        /// A different name from the base provider's user.config, so the two stores never share a
        /// file even if they end up in the same place.
        /// </summary>
        private const string SettingsFileName = "PrireNor.PM.settings.xml";

        protected override XDocument LoadDocument()
        {
            // The store is disposed after each call; the XDocument is fully read before that, so
            // nothing stays bound to the closed stream.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!store.FileExists(SettingsFileName))
                {
                    // A first run gets an empty settings root, so the base class can always look
                    // up elements under Root without checking for null.
                    return new XDocument(new XElement("settings"));
                }
                using (IsolatedStorageFileStream stream = store.OpenFile(SettingsFileName, FileMode.Open, FileAccess.Read))
                {
                    return XDocument.Load(stream);
                }
            }
        }

        protected override void SaveDocument(XDocument document)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (IsolatedStorageFileStream stream = store.OpenFile(SettingsFileName, FileMode.Create, FileAccess.Write))
            {
                document.Save(stream);
            }
        }
    }
}
