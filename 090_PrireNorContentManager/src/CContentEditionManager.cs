/*
 * Manages local working copies of content files being edited. They are stored under a folder that
 * is also published through a WebDAV URL, and both come from application settings. Every public
 * operation derives the same relative path from entity id, surrogate key and attribute id, so a
 * file saved for edit with an ECMFileContext can later be read back or deleted with the same
 * context. Resolving a path also creates its directory and rejects file names that would resolve
 * outside it. Settings are read lazily on first use and kept in the instance, and I/O failures are
 * rethrown as WebDavException carrying that configuration.
 */
using System;
using System.IO;
using System.Text;
using Prirenor.Settings;
using PrireNor.ContentManager.ExceptionManagement;
using PrireNor.Defs;

namespace PrireNor.ContentManager
{
    internal class CContentEditionManager
    {
        /// <summary>
        /// Filled lazily by getWebDavConfiguration; it stays null until the first path or URL is
        /// built.
        /// </summary>
        CWebDavConfiguration webDavConfiguration;

        const string separator = "\\";
        const string separatorChar = "/";

        /// <summary>
        /// Builds the relative folder entityId\(surrogateKey/1000)\surrogateKey\attribId\ with a
        /// trailing separator. Example: idEntity 12, surrogateKey 123456 and idAttrib 7 give
        /// "12\123\123456\7\", because integer division groups keys by the thousand.
        /// </summary>
        private string getFilePath(String fileName, int idEntity, int idAttrib, Int64 surrogateKey)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(idEntity);
            sb.Append(separator);
            sb.Append(surrogateKey / 1000);
            sb.Append(separator);
            sb.Append(surrogateKey);
            sb.Append(separator);
            sb.Append(idAttrib);
            sb.Append(separator);

            return sb.ToString();
        }

        /// <summary>
        /// Joins the configured folder with the relative path, adding a separator only when the
        /// folder lacks one, and creates the directory tree if it is missing. Callers that only
        /// read or delete therefore also create folders as a side effect. The file name is appended
        /// last and checked with isInsideFolder, so a name such as "..\other.txt" is rejected with
        /// WebDavException.
        /// </summary>
        private String getFileIOPath(String fileName, int idEntity, int idAttrib, Int64 surrogateKey)
        {
            String webdavFolder = getWebDavConfiguration().getPath();
            StringBuilder sb = new StringBuilder();
            sb.Append(webdavFolder);

            if (!webdavFolder.EndsWith(separator))
            {
                sb.Append(separator);
            }

            String filePath = getFilePath(fileName, idEntity, idAttrib, surrogateKey);

            sb.Append(filePath);
            try
            {
                if (!Directory.Exists(sb.ToString()))
                {
                    Directory.CreateDirectory(sb.ToString());

                }
            }
            catch (Exception ex)
            {
                throw new WebDavException(BaseApplicationException.ENumberError.ErrorInClientLibrary, "Unable to Create Directory " + sb.ToString(), ex, webDavConfiguration);

            }

            String directoryPath = sb.ToString();

            sb.Append(separator);
            sb.Append(fileName);

            String fileIOPath = sb.ToString();
            if (!isInsideFolder(directoryPath, fileIOPath))
            {
                throw new WebDavException(BaseApplicationException.ENumberError.ErrorInClientLibrary, "Invalid file name " + fileName, webDavConfiguration);
            }

            return fileIOPath;
        }

        /// <summary>
        /// Both paths are normalised with Path.GetFullPath, and the directory gets exactly one
        /// trailing separator so that "C:\dav\12" cannot match a file under "C:\dav\123". The
        /// length test rejects a name that resolves to the directory itself, and the prefix test
        /// ignores case.
        /// </summary>
        private bool isInsideFolder(String directoryPath, String fileIOPath)
        {
            String fullDirectory;
            String fullFile;
            try
            {
                fullDirectory = Path.GetFullPath(directoryPath).TrimEnd('\\', '/') + separator;
                fullFile = Path.GetFullPath(fileIOPath);
            }
            catch (Exception ex)
            {
                throw new WebDavException(BaseApplicationException.ENumberError.ErrorInClientLibrary, "Invalid file path " + fileIOPath, ex, webDavConfiguration);
            }
            return fullFile.Length > fullDirectory.Length && fullFile.StartsWith(fullDirectory, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes the content to the working-copy path, then returns the URL under which the same
        /// file is published. That URL is the configured URL, a slash if the URL ends in neither
        /// slash kind, the relative path from getFilePath, and the file name.
        /// </summary>
        public string saveFileForEdit(String fileName, byte[] fileData, ECMFileContext webdavDirectoryInfo)
        {
            String fileIOPath = getFileIOPath(fileName, webdavDirectoryInfo.IdEntity, webdavDirectoryInfo.IdAttribute, webdavDirectoryInfo.SurrogateKey);
            saveFile(fileIOPath, fileData);

            StringBuilder sb = new StringBuilder();
            String webdavUrl = getWebDavConfiguration().getUrl();
            sb.Append(webdavUrl);

            if (!webdavUrl.EndsWith(separator) && !webdavUrl.EndsWith(separatorChar))
            {
                sb.Append(separatorChar);
            }

            String filePath = getFilePath(fileName, webdavDirectoryInfo.IdEntity, webdavDirectoryInfo.IdAttribute, webdavDirectoryInfo.SurrogateKey);

            sb.Append(filePath);
            sb.Append(fileName);

            // Only a backslash directly followed by a slash is rewritten here; the other
            // backslashes that come from getFilePath stay in the URL.
            return sb.ToString().Replace("\\/", "/");
        }

        public void saveFile(String filePath, byte[] content)
        {
            try
            {
                // FileMode.Create overwrites an existing working copy, so saving for edit again
                // replaces the earlier content.
                FileStream writer = new FileStream(filePath, System.IO.FileMode.Create);
                writer.Write(content, 0, content.Length);
                writer.Flush();
                writer.Close();
            }
            catch (Exception ex)
            {
                throw new WebDavException(BaseApplicationException.ENumberError.ErrorInClientLibrary, "WebDavSaveFile", ex, webDavConfiguration);
            }

        }

        public byte[] loadFile(String filePath)
        {
            byte[] readcontent = null;
            try
            {
                readcontent = File.ReadAllBytes(filePath);
            }
            catch (Exception ex)
            {
                throw new WebDavException(BaseApplicationException.ENumberError.ErrorInClientLibrary, "WebDavLoadFile", ex, webDavConfiguration);

            }
            return readcontent;
        }

        public void deleteFile(String filePath)
        {

            try
            {
                // File.Delete does not throw when the file is absent, so deleting a working copy
                // that was never saved completes silently.
                File.Delete(filePath);
            }
            catch (Exception ex)
            {
                throw new WebDavException(BaseApplicationException.ENumberError.ErrorInClientLibrary, "WebDavDeleteFile", ex, webDavConfiguration);

            }
        }

        /// <summary>
        /// Any failure, including a WebDavException from path resolution or loading, is wrapped
        /// again with the inner message, so callers see a single exception type.
        /// </summary>
        public byte[] getEditedFile(String fileName, ECMFileContext webdavDirectoryInfo)
        {
            byte[] content = null;
            try
            {
                String fileIOPath = getFileIOPath(fileName, webdavDirectoryInfo.IdEntity, webdavDirectoryInfo.IdAttribute, webdavDirectoryInfo.SurrogateKey);
                content = loadFile(fileIOPath);

            }
            catch (Exception ex)
            {
                throw new WebDavException(BaseApplicationException.ENumberError.ErrorInClientLibrary, ex.Message, ex, webDavConfiguration);
            }

            return content;
        }

        public void deleteFile(String fileName, ECMFileContext webdavDirectoryInfo)
        {
            String fileIOPath = getFileIOPath(fileName, webdavDirectoryInfo.IdEntity, webdavDirectoryInfo.IdAttribute, webdavDirectoryInfo.SurrogateKey);
            deleteFile(fileIOPath);
        }


        /// <summary>
        /// Caches the settings in this instance only; the facade creates a new manager for each
        /// call, so each operation reads the settings afresh. Throws WebDavException when either
        /// setting is missing or empty.
        /// </summary>
        public CWebDavConfiguration getWebDavConfiguration()
        {
            if (webDavConfiguration == null)
            {
                webDavConfiguration = GetActualWebDavConfiguration();
            }

            if (webDavConfiguration == null)
            {
                throw new WebDavException(BaseApplicationException.ENumberError.ErrorInClientLibrary, "WebDav Configuration Not Assigned", webDavConfiguration);
            }

            return webDavConfiguration;
        }

        /// <summary>
        /// Reads WebDavUrl and WebDavFolder and returns null when either is null or empty, instead
        /// of throwing. isWebDavEnabled in the facade uses this result as its on/off switch.
        /// </summary>
        public CWebDavConfiguration GetActualWebDavConfiguration()
        {
            CWebDavConfiguration webDavConfiguration = new CWebDavConfiguration();

            String url = null;
            String folder = null;

            url = CSettingsFactory.Settings["WebDavUrl"];
            folder = CSettingsFactory.Settings["WebDavFolder"];

            webDavConfiguration.setPath(folder);
            webDavConfiguration.setUrl(url);
            if (url == null || folder == null)
            {
                return null;
            }

            if (url == "" || folder == "")
            {
                return null;
            }

            return webDavConfiguration;
        }

    }
}
