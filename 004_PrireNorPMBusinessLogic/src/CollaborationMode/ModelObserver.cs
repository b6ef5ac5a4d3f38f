/*
 * Turns file-system events in a model's shared folder into typed collaboration events. The
 * constructor derives the folder from the model path. IsEnabled lazily builds one
 * FileSystemWatcher over that folder and its subfolders. Each watcher callback goes through
 * OnFileEvent, which asks GetFileType for the file's kind and raises FileEventRaised only when the
 * kind is known. The watcher is the only shared state, and Dispose clears it, so a later enable
 * builds a fresh one.
 */
using System;
using System.IO;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.Persistence;

namespace PrireNor.PM.BusinessLogic.CollaborationMode
{
    /// <summary>
    /// Watches the shared folder of a collaboration model and raises one event per changed model file,
    /// telling which kind of file it is. Files it does not know are ignored.
    /// </summary>
    public class ModelObserver : IDisposable
    {
        /// <summary>
        /// Null until the first successful enable; after that, toggling IsEnabled only switches
        /// EnableRaisingEvents on the same watcher.
        /// </summary>
        private FileSystemWatcher _watcher;
        private readonly string _modelFolder;

        /// <summary>
        /// Raised from the watcher's callbacks, which FileSystemWatcher runs on thread-pool
        /// threads, so handlers that touch UI state have to marshal themselves.
        /// </summary>
        public event EventHandler<CollaborationFileEventArgs> FileEventRaised;

        public ModelObserver(DiagramModel diagramModel)
        {
            // The model folder sits beside the model file and has its name without the extension.
            if (diagramModel != null && !string.IsNullOrEmpty(diagramModel.Path))
            {
                // For a model whose directory is Models and whose file name is Sales plus any
                // extension, the folder is Models\Sales. A null model or an empty path leaves the
                // folder null, so IsEnabled can never turn on.
                _modelFolder = Path.Combine(Path.GetDirectoryName(diagramModel.Path),
                    Path.GetFileNameWithoutExtension(diagramModel.Path));
            }
        }

        /// <summary>
        /// Starts or stops watching. A model with no folder on disk is never watched.
        /// </summary>
        public bool IsEnabled
        {
            get { return _watcher != null && _watcher.EnableRaisingEvents; }
            set
            {
                // The watcher is built only when enabling, when none exists yet and when the
                // folder is on disk. If the folder appears later, a later enable still builds it.
                if (value && _watcher == null && _modelFolder != null && Directory.Exists(_modelFolder))
                {
                    _watcher = new FileSystemWatcher(_modelFolder);
                    _watcher.IncludeSubdirectories = true;
                    _watcher.Created += (s, e) => OnFileEvent(e.FullPath, FileEventType.Create);
                    _watcher.Changed += (s, e) => OnFileEvent(e.FullPath, FileEventType.Update);
                    _watcher.Deleted += (s, e) => OnFileEvent(e.FullPath, FileEventType.Delete);
                    // A rename is reported as a Create of the new full path; the old name yields
                    // no Delete.
                    _watcher.Renamed += (s, e) => OnFileEvent(e.FullPath, FileEventType.Create);
                }
                if (_watcher != null)
                {
                    _watcher.EnableRaisingEvents = value;
                }
            }
        }

        private void OnFileEvent(string fileName, FileEventType eventType)
        {
            CollaborationFileType? fileType = GetFileType(fileName);
            // Copied to a local so that a handler removed on another thread between the null check
            // and the call cannot cause a null call.
            EventHandler<CollaborationFileEventArgs> handler = FileEventRaised;
            if (fileType.HasValue && handler != null)
            {
                handler(this, new CollaborationFileEventArgs(fileName, fileType.Value, eventType));
            }
        }

        /// <summary>
        /// Tells the kind of a model file from its name, extension and folder.
        /// </summary>
        private static CollaborationFileType? GetFileType(string fileName)
        {
            string name = Path.GetFileName(fileName);
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            string folder = Path.GetFileName(Path.GetDirectoryName(fileName));
            string path = fileName.ToLowerInvariant();

            // The first match wins, so a file with the lock extension inside the users folder is
            // DiagramLock, not AttributeBlob. Names compare case-insensitively, but the extension
            // is lowercased, so the extension constants match only if they are lower case.
            if (string.Compare(name, PersistenceUtil.ModelFileNames.BPMModelInfoFileName, true) == 0)
                return CollaborationFileType.ModelInfo;
            if (extension == PersistenceUtil.ModelFileNames.DiagramLockFileExtension)
                return CollaborationFileType.DiagramLock;
            if (extension == PersistenceUtil.ModelFileNames.DiagramFileExtension)
                return CollaborationFileType.Diagram;
            if (extension == PersistenceUtil.ModelFileNames.AttributeOrderFileExtension)
                return CollaborationFileType.AttributeOrder;
            if (string.Compare(name, PersistenceUtil.ModelFileNames.ParticipantsFileName, true) == 0)
                return CollaborationFileType.Participants;
            if (string.Compare(name, PersistenceUtil.ModelFileNames.CategoriesFileName, true) == 0)
                return CollaborationFileType.Pallettes;
            if (string.Compare(name, PersistenceUtil.ModelFileNames.UserCommentsFileName, true) == 0)
                return CollaborationFileType.Comment;
            if (string.Compare(name, PersistenceUtil.ModelFileNames.UserInfoFileName, true) == 0)
                return CollaborationFileType.UserInfo;
            if (string.Compare(folder, PersistenceUtil.ModelFileNames.HeaderFooterImagesFolderName, true) == 0)
                return CollaborationFileType.HeaderFooterImage;
            if (string.Compare(folder, PersistenceUtil.ModelFileNames.CustomArtifactTypesImagesFolder, true) == 0
                || path.Contains(Path.DirectorySeparatorChar + "customartifact"))
                return CollaborationFileType.CustomArtifactType;
            // Any ancestor folder with the users folder name counts; inside it, a .png is a
            // diagram image and every other file is an attribute blob.
            if (path.Contains(Path.DirectorySeparatorChar + PersistenceUtil.ModelFileNames.UsersFolderName.ToLowerInvariant() + Path.DirectorySeparatorChar))
                return extension == ".png" ? CollaborationFileType.DiagramImage : CollaborationFileType.AttributeBlob;
            // Matches an .xml file whose immediate parent folder name contains attribute anywhere,
            // for example a folder named DiagramAttributes.
            if (extension == ".xml" && folder != null && folder.ToLowerInvariant().Contains("attribute"))
                return CollaborationFileType.Attribute;
            return null;
        }

        public void Dispose()
        {
            if (_watcher != null)
            {
                // Events are switched off before disposal, and the field is cleared so that
                // IsEnabled reports false and a second Dispose does nothing.
                _watcher.EnableRaisingEvents = false;
                _watcher.Dispose();
                _watcher = null;
            }
        }
    }
}
