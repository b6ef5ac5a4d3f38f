using System;
using System.Linq;
using Prirenor.Settings;
using PrireNor.Defs;
using Polly;
using System.IO;

namespace PrireNor.EntityManager.Entities.DA
{
    public class FileUploadDAFile : FileUploadDACommon
    {
        //number of retries on file saving in case of lock on filesystem 
        private Policy FileUploadRetryPolicy = Policy.Handle<Exception>().Retry(3);

        public FileUploadDAFile()
        {
        }

        public override void persistUploadRecord(FileUploadRecord fileRecord)
        {
            // The database row is written before the file, so the row exists even if the disk
            // write fails.
            base.persistUploadRecord(fileRecord);

            saveFileUploadRecordToDisk(fileRecord);
        }

        /// <summary>
        /// Saves the file upload record to disk.
        /// </summary>
        /// <param name="fileRecord">The file record.</param>
        public void saveFileUploadRecordToDisk(FileUploadRecord fileRecord)
        {
            string sUploadPath = CSettingsFactory.Settings["UploadPath"];
            sUploadPath = getFullPath(sUploadPath);
            if (fileRecord.isDeleted())
            {
                if (fileRecord.getFileName() == null)
                {
                    return;
                }

                string sFullName = BuildPathName(fileRecord, sUploadPath);
                if (File.Exists(sFullName))
                {
                    File.Delete(sFullName);
                }
            }
            else if (fileRecord.getFileName() != null && fileRecord.getFileName().Length > 0)
            {
                //Save in filesystem only when the data was not loaded from the filesystem
                if (fileRecord.getData() != null && (fileRecord.DataSource != PrireNor.PAL.StorageSource.FileSystem))
                {
                    sbyte[] data= fileRecord.getData();
                    // Empty content writes no file and leaves the loaded and modified flags as
                    // they are.
                    if(fileRecord.getFileName() != null && data != null && data.Length > 0)
                    {
                        string sFullName = BuildPathName(fileRecord, sUploadPath);

                        FileUploadRetryPolicy.Execute(() =>
                        {
                            saveFile(sFullName, data);
                        });

                        fileRecord.setLoaded(true);
                        fileRecord.setModified(false);
                    }
                }
            }
        }

        private static string BuildPathName(FileUploadRecord fileRecord, string sUploadPath)
        {
            return BuildPathName(fileRecord, sUploadPath, fileRecord.getFileName());
        }

        private static string BuildPathName(FileUploadRecord fileRecord, string sUploadPath, string fileName)
        {
            // The path is UploadPath/entity id/record id divided by 1000/record id/attribute id/,
            // for example record 12345 is put under folder 12 and then 12345.
            string folder = sUploadPath
                + fileRecord.getParentEntity().getIdEnt() +
                           Path.DirectorySeparatorChar
                + fileRecord.getParentEntity().getId() / 1000L +
                           Path.DirectorySeparatorChar
                + fileRecord.getParentEntity().getId() + Path.DirectorySeparatorChar
                + fileRecord.getIdAttrib() +
                           Path.DirectorySeparatorChar;
            string fullName = folder + fileName;

            // A rooted name would replace the whole folder when combined, so it is refused.
            if (fileName != null && Path.IsPathRooted(fileName))
            {
                throw new ArgumentException("Invalid file name '" + fileName + "'.");
            }

            string fullFolder = Path.GetFullPath(folder);
            // This refuses names with ".." that would resolve outside the record's folder.
            if (!Path.GetFullPath(fullName).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid file name '" + fileName + "'.");
            }

            return fullName;
        }

        /// <summary>
        /// Gets the contents from repository.
        /// </summary>
        /// <param name="fileRecord">The file's record.</param>
        /// <returns>Contents from repository.</returns>
        protected override sbyte[] GetContentsFromRepository(FileUploadRecord fileRecord)
        {
            sbyte[] data = getContentsFromDisk(fileRecord);
            if (data != null)
            {
                fileRecord.DataSource = PrireNor.PAL.StorageSource.FileSystem;
            }

            return data;
        }

        /// <summary>
        /// Gets the full path from the route passed as the input.
        /// </summary>
        /// <param name="sUploadPath">The route.</param>
        /// <returns>The full route.</returns>
        public string getFullPath(string sUploadPath)
        {
            // An empty path is returned as it is, so file names then resolve against the working
            // folder.
            if (sUploadPath.Length > 0)
            {
                if (sUploadPath.Substring(sUploadPath.Length - 1) != Path.DirectorySeparatorChar.ToString())
                {
                    sUploadPath = sUploadPath + Path.DirectorySeparatorChar;
                }
            }

            return sUploadPath;
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="data">The data.</param>
        protected void saveFile(string fileName, sbyte[] data)
        {
            FileStream fileStream;
            byte[] dataToWrite;
            try
            {
                //Create parent folder in case that it does not exists
                Directory.CreateDirectory(fileName.Substring(0, fileName.LastIndexOf(Path.DirectorySeparatorChar)));

                //Save file
                fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                dataToWrite = new byte[data.Length];
                Buffer.BlockCopy(data, 0, dataToWrite, 0, data.Length);
                fileStream.Write(dataToWrite, 0, dataToWrite.Length);
                fileStream.Close();
            }
            catch (Exception ex)
            {
                throw new PrireNor.Defs.RuntimeException("File '" + fileName + "' could not be saved. " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Loads the file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>Uploaded file</returns>
        protected sbyte[] loadFile(string fileName)
        {
            byte[] data;
            sbyte[] fileData;
            try
            {
                if (!File.Exists(fileName))
                {
                    return null;
                }

                data = File.ReadAllBytes(fileName);
                fileData = new sbyte[data.Length];
                Buffer.BlockCopy(data, 0, fileData, 0, data.Length);
            }
            catch (IOException)
            {
                return null;
            }

            return fileData;
        }

        /// <summary>
        /// Change file name
        /// </summary>
        /// <param name="fileRecord">The fileRecord</param>
        /// <param name="newFileName">The new file name</param>
        public override void ChangeFileNameOnDisk(FileUploadRecord fileRecord, string newFileName)
        {
            if (fileRecord.getFileName() != null && fileRecord.getFileName().Length > 0 && fileRecord.getFileName() != newFileName)
            {
                string sUploadPath = CSettingsFactory.Settings["UploadPath"];
                sUploadPath = getFullPath(sUploadPath);
                string sFullName = BuildPathName(fileRecord, sUploadPath);

                // Only the disk file is renamed; a missing file is skipped without error.
                if (File.Exists(sFullName))
                {
                    string pathTemp = BuildPathName(fileRecord, sUploadPath, newFileName);
                    File.Move(sFullName, pathTemp);
                }
            }
        }

        /// <summary>
        /// Gets the content of a live process file, kept on disk as Adhoc/&lt;file id&gt; under the
        /// upload path. A missing file gives null.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <returns>Content of the file.</returns>
        public override sbyte[] GetContentById(Guid fileId)
        {
            return loadFile(GetAdhocFileName(fileId));
        }

        /// <summary>
        /// Persists the content of a live process file. A temporal file is written with its
        /// content; a file made permanent is already on disk, so nothing is written.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <param name="content">Content of the file.</param>
        /// <param name="isTemporal">Indicates if the file is temporal.</param>
        public override void PersistContentFile(Guid fileId, sbyte[] content, bool isTemporal)
        {
            if (isTemporal)
            {
                saveFile(GetAdhocFileName(fileId), content);
            }
        }

        /// <summary>
        /// Deletes a live process file from disk; a missing file is skipped.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        public override void DeleteFile(Guid fileId)
        {
            string fileName = GetAdhocFileName(fileId);
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        private string GetAdhocFileName(Guid fileId)
        {
            string sUploadPath = getFullPath(CSettingsFactory.Settings["UploadPath"]);
            return sUploadPath + "Adhoc" + Path.DirectorySeparatorChar + fileId;
        }
    }
}
