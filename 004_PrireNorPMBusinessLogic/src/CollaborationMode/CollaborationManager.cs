/*
 * Keeps an in-memory diagram model in step with a shared collaboration folder. A ModelObserver
 * raises file events, ModelObserver_FileEventRaised routes each one by file type to a handler, and
 * the handlers reload, copy or delete files, merge the result into the live model and announce the
 * change. When local unsaved edits clash with files written elsewhere, the code saves timestamped
 * conflicted copies or asks the UI through the InvokeResolve... callbacks. In the other direction,
 * the element manager's CommandExecuted event pushes diagram removals and custom artifact types to
 * persistence. Calls back into the element manager pass through helpers that move onto the main
 * view's thread when needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;

using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.XPDL22;
using Category = PrireNor.PM.BusinessEntities.User.Category;
using PrireNor.PM.Persistence;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters;

namespace PrireNor.PM.BusinessLogic.CollaborationMode
{
    partial class CollaborationManager : IDisposable
    {
        /// <summary>
        /// Owns nothing but is used everywhere: the live DiagramModel, PersistenceManager,
        /// UserManager, UndoList and the OnCommandExecuted sink are all reached through it.
        /// </summary>
        private ElementManager _elementManager;
        /// <summary>
        /// Null when MainView does not implement ISynchronizeInvoke; InvokeRequired then reports
        /// false and every callback runs on the observer's thread.
        /// </summary>
        private System.ComponentModel.ISynchronizeInvoke _synchonizeMainView;

        /// <summary>
        /// Source of all file events; set to null by Dispose, so IsEnabled must not be touched
        /// after disposal.
        /// </summary>
        private ModelObserver _modelObserver;
        /// <summary>
        /// Wires both directions at construction: local commands flow out through
        /// ElementManager_CommandExecuted, and folder changes flow in through
        /// ModelObserver_FileEventRaised. The observer watches the DiagramModel that exists at this
        /// moment.
        /// </summary>
        public CollaborationManager(ElementManager elementManager)
        {
            _elementManager = elementManager;
            _elementManager.CommandExecuted += ElementManager_CommandExecuted;
            _synchonizeMainView = _elementManager.MainView as System.ComponentModel.ISynchronizeInvoke;

            _modelObserver = new ModelObserver(_elementManager.DiagramModel);
            _modelObserver.FileEventRaised += ModelObserver_FileEventRaised;
        }

        /// <summary>
        /// Turning this off stops the observer from raising file events; the manager keeps no
        /// enabled flag of its own.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _modelObserver.IsEnabled;
            }
            // Under code access security, a LinkDemand means that the immediate caller must hold
            // unrestricted EnvironmentPermission when the setter is linked.
            [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
            set
            {
                _modelObserver.IsEnabled = value;
            }
        }

        /// <summary>
        /// True only when a synchronizing view exists and the current thread is not its thread.
        /// File events can arrive off the UI thread, which is why every notification checks this.
        /// </summary>
        private bool InvokeRequired
        {
            get
            {
                return _synchonizeMainView != null && _synchonizeMainView.InvokeRequired;
            }
        }

        /// <summary>
        /// Saves the in-memory version of oldDiagram, unsaved edits included, under a new
        /// user-and-time name, then reloads oldDiagram from storage so the original shows the
        /// stored version again. The name has only minute resolution, so a second conflict on the
        /// same diagram within the same minute finds the name already taken and returns without
        /// doing anything.
        /// </summary>
        private void CreateDiagramConflictedCopy(Collaboration oldDiagram)
        {
            string newDiagramName = GetNewDiagramCopyName(oldDiagram.DisplayName);
            // This name check is the only guard against creating duplicate conflicted copies.
            if (_elementManager.DiagramModel.Diagrams.FindByName(newDiagramName) != null)
                return;
            Collaboration newDiagram = CommandHelper.CreateDiagramCopy(_elementManager.DiagramModel, oldDiagram);
            newDiagram.DisplayName = newDiagramName;
            _elementManager.DiagramModel.Diagrams.Add(newDiagram);
            // Writing the copy to disk before the reload keeps the local edits from being lost
            // when LoadDiagramAndInformEvent replaces the in-memory diagram.
            _elementManager.PersistenceManager.PersistDiagram(_elementManager.DiagramModel, newDiagram);
            // The undo history refers to the diagram state that is about to be replaced, so it is
            // cleared before the reload.
            InvokeClearUndoList();
            LoadDiagramAndInformEvent(oldDiagram.Id);
            DiagramEventArgs eventArgs = new DiagramEventArgs(CommandType.AddDiagram.ToString(), newDiagram);
            eventArgs.ShowSelected = true;
            InvokeOnCommandExecuted(eventArgs);
            InvokeOnDiagramConflictedCopyCreated(oldDiagram, newDiagram);
        }

        /// <summary>
        /// Pushes local commands to shared storage. Only two command types have an effect:
        /// RemoveDiagram deletes the stored diagram, and AddElement stores the type of a newly
        /// added custom artifact so that other users can load it. Any other command is ignored.
        /// </summary>
        private void ElementManager_CommandExecuted(object sender, BaseCommandEventArgs e)
        {
            if (_elementManager == null ||
                _elementManager.PersistenceManager == null ||
                _elementManager.DiagramModel == null)
                return;
            // Enum.IsDefined with a string is an exact, case-sensitive name match, so unknown or
            // differently cased names are dropped here, and the Enum.Parse that follows cannot
            // fail.
            if (!Enum.IsDefined(typeof(CommandType), e.CommandName))
                return;
            CommandType commandType = (CommandType)Enum.Parse(typeof(CommandType), e.CommandName);
            switch (commandType)
            {
                case CommandType.RemoveDiagram:

                    // The cast assumes that a RemoveDiagram command always carries
                    // DiagramEventArgs; any other args type throws InvalidCastException here.
                    DiagramEventArgs args = (DiagramEventArgs)e;
                    _elementManager.PersistenceManager.RemoveDiagram(_elementManager.DiagramModel, args.Diagram.Id);
                    break;
                case CommandType.AddElement:
                    GraphicalElementEventArgs graphEventArgs = (GraphicalElementEventArgs)e;
                    CustomArtifact customArtifact = graphEventArgs.GraphicalElement as CustomArtifact;
                    // Elements that are not custom artifacts, and custom artifacts without a type,
                    // need nothing persisted.
                    if (customArtifact != null && customArtifact.CustomArtifactType != null)
                    {
                        _elementManager.PersistenceManager.PersistCurtomArtifactType(_elementManager.DiagramModel, customArtifact.CustomArtifactType);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the display name for conflicted copies from the current user's full name and the
        /// local short date and time. For example, a diagram named "Orders" becomes "Orders -
        /// &lt;full name&gt; (&lt;short date&gt; &lt;short time&gt;)". Both date and time follow
        /// the current culture.
        /// </summary>
        private string GetNewDiagramCopyName(string diagramName)
        {
            DateTime datetime = DateTime.Now;
            return String.Format("{0} - {1} ({2} {3})", diagramName, _elementManager.UserManager.CurrentUser.FullName, datetime.ToShortDateString(), datetime.ToShortTimeString());
        }

        /// <summary>
        /// Handles the Pallettes file type. A conflict file is simply deleted. On create or update,
        /// the file's category list replaces the model's CommentCategories entirely and listeners
        /// are told the event type. A file that deserializes to null leaves the model unchanged and
        /// raises nothing.
        /// </summary>
        private void HandleCategoriesEvent(CollaborationFileEventArgs e)
        {
            if (e.EventType == FileEventType.ConflictRemoval)
            {
                File.Delete(e.FileName);
                return;
            }
            if (e.EventType == FileEventType.Create ||
                e.EventType == FileEventType.Update)
            {
                List<Category> categories = PersistenceUtil.DeserializeFromXml<List<Category>>(e.FileName);
                if (categories != null)
                {
                    _elementManager.DiagramModel.CommentCategories.Clear();
                    _elementManager.DiagramModel.CommentCategories.AddRange(categories);
                    categories.Clear();
                    InvokeOnCategoriesEvent(e.EventType);
                }
            }
        }

        /// <summary>
        /// The comments file lives in a folder named after its diagram. For a file at
        /// ...\{folder}\{file}, the folder name, lowercased, is passed to LoadComments as the
        /// diagram id string. Listeners are informed only when loading returns a collection. The
        /// event type is not inspected, so deletes reload in the same way.
        /// </summary>
        private void HandleCommentsEvent(CollaborationFileEventArgs e)
        {
            string diagramPath = Path.GetDirectoryName(e.FileName);
            string diagramIdStr = Path.GetFileName(diagramPath).ToLower();
            CommentCollection loadedComments  = _elementManager.PersistenceManager.LoadComments(_elementManager.DiagramModel, diagramIdStr);
            if (loadedComments == null) return;
            InvokeOnCommentsEvent(diagramIdStr);
        }

        /// <summary>
        /// Keeps the model's CustomArtifactTypes in step with one file per type. On create or
        /// update, an existing entry with the same Id is updated in place with CopyFrom, so objects
        /// already referring to it see the change; otherwise the new type is added. A file that
        /// will not deserialize is deleted. On delete, the type Id is taken from the file name.
        /// </summary>
        private void HandleCustomArtifactTypeEvent(CollaborationFileEventArgs e)
        {
            if (e.EventType == FileEventType.ConflictRemoval)
            {
                File.Delete(e.FileName);
                return;
            }
            CustomArtifactType customArtifactType = null;
            switch (e.EventType)
            {
                case FileEventType.Create:
                case FileEventType.Update:
                    customArtifactType = PersistenceUtil.DeserializeFromXml<CustomArtifactType>(e.FileName);
                    if (customArtifactType != null)
                    {
                        // A null result from this indexer is treated as "not present" rather than
                        // as an error.
                        CustomArtifactType loadedCustomArtifactType = _elementManager.DiagramModel.CustomArtifactTypes[customArtifactType.Id];
                        if (loadedCustomArtifactType != null)
                        {
                            loadedCustomArtifactType.CopyFrom(customArtifactType);
                        }
                        else
                        {
                            _elementManager.DiagramModel.CustomArtifactTypes.Add(customArtifactType);
                        }
                        InvokeOnCustomArtifactTypeEvent(customArtifactType, e.EventType);
                    }
                    else
                    {
                        // The existence check allows for the file having been removed between the
                        // event and this point.
                        if (File.Exists(e.FileName))
                            File.Delete(e.FileName);
                    }
                    break;
                case FileEventType.Delete:
                    {
                        // A file name that is not a Guid makes the constructor throw, and the
                        // empty catch then ends the handling silently without touching the model.
                        try
                        {
                            Guid artifactId = new Guid(Path.GetFileNameWithoutExtension(e.FileName));
                            customArtifactType = _elementManager.DiagramModel.CustomArtifactTypes[artifactId];
                            if (customArtifactType != null)
                            {
                                _elementManager.DiagramModel.CustomArtifactTypes.Remove(customArtifactType);
                                InvokeOnCustomArtifactTypeEvent(customArtifactType, e.EventType);
                            }
                        }
                        catch
                        { 
                        }
                        

                    }
                    break;
            }
        }

        /// <summary>
        /// Decodes the diagram Id from the file name, except for conflict files, whose name is not
        /// used. If parsing fails, diagramId stays Guid.Empty and the lookups that follow work with
        /// that value. Each event type then has its own handler.
        /// </summary>
        private void HandleDiagramEvent(CollaborationFileEventArgs e)
        {
            Guid diagramId = Guid.Empty;
            try
            {
                if (e.EventType != FileEventType.ConflictRemoval)
                {
                    diagramId = new Guid(Path.GetFileNameWithoutExtension(e.FileName));
                }
            }
            catch { }
            switch (e.EventType)
            {
                case FileEventType.Create:
                    // The file can vanish before a queued Create event is handled, so the handler
                    // runs only if the file still exists.
                    if (File.Exists(e.FileName))
                        HandleDiagramFileCreated(diagramId);
                    break;
                case FileEventType.Delete:
                    HandleDiagramFileDeleted(diagramId);
                    break;
                case FileEventType.Update:
                    HandleDiagramFileModified(e);
                    break;
                case FileEventType.ConflictRemoval:
                    HandleDiagramFileConflict(e);
                    

                    break;
            }
        }

        /// <summary>
        /// Handles a diagram removed from the shared folder. Listeners may set cancelDeletion to
        /// keep the content; it is then saved as a new timestamped copy. In either case the
        /// original is removed from the model and a RemoveDiagram command is announced, so the view
        /// closes it.
        /// </summary>
        private void HandleDiagramFileDeleted(Guid diagramId)
        {
            Collaboration collaboration = _elementManager.DiagramModel.Diagrams[diagramId];
            if (collaboration != null)
            {
                bool cancelDeletion = false;
                InvokeOnDiagramFileDeleted(collaboration, ref cancelDeletion);
                if (cancelDeletion)
                {
                    // The copy receives its own identity from CreateDiagramCopy, so persisting it
                    // cannot bring back the deleted file.
                    Collaboration collaboration2 = CommandHelper.CreateDiagramCopy(_elementManager.DiagramModel, collaboration);
                    collaboration2.DisplayName = GetNewDiagramCopyName(collaboration2.DisplayName);
                    _elementManager.PersistenceManager.PersistDiagram(_elementManager.DiagramModel, collaboration2);
                    DiagramEventArgs eventArgs2 = new DiagramEventArgs(CommandType.AddDiagram.ToString(), collaboration);
                    eventArgs2.ShowSelected = true;
                    InvokeOnCommandExecuted(eventArgs2);
                }
                _elementManager.DiagramModel.Diagrams.Remove(collaboration);
                DiagramEventArgs eventArgs = new DiagramEventArgs(CommandType.RemoveDiagram.ToString(), collaboration);
                InvokeOnCommandExecuted(eventArgs);
            }
        }

        /// <summary>
        /// Settles a conflict file for a diagram. Everything is loaded into a QuickClone of the
        /// model, so reading the conflict file cannot change the live model. Only a conflict file
        /// written by the current user, for a diagram still present locally, is processed. The lock
        /// file then decides the path: while the lock is free or ours, the user chooses through
        /// InvokeResolveDiagramConflict; when another user holds it, the other version is kept as a
        /// copy. Any exception ends the handling silently, and the finally block still removes temp
        /// files and the conflict file.
        /// </summary>
        private void HandleDiagramFileConflict(CollaborationFileEventArgs e)
        {
            DiagramModel oldDiagramModel = _elementManager.DiagramModel.QuickClone();
            DiagramModel newDiagramModel = null;
            bool removeFile = false;
            try
            {
                // Extended attribute definitions must be in the clone before LoadDiagram, so the
                // loaded diagram's attribute values can be resolved.
                _elementManager.PersistenceManager.LoadExtendedAttributes(oldDiagramModel);
                Collaboration newDiagram = _elementManager.PersistenceManager.LoadDiagram(oldDiagramModel, e.FileName);
                Guid diagramId = newDiagram.Id;
                Collaboration oldDiagram = _elementManager.DiagramModel.Diagrams[diagramId];
                // Comparing ModifiedBy ignores case; conflict files written by other users fall
                // through untouched and are kept, because removeFile stays false.
                if (newDiagram != null &&
                    oldDiagram != null &&
                    String.Compare(newDiagram.ModifiedBy, UserInfo.CurrentUserName, true) == 0)
                {
                    // From this point the conflict file is consumed whatever the outcome, and the
                    // finally block deletes it.
                    removeFile = true;
                    LockInfo fileLockInfo = new LockInfo();
                    string lockFilePath = PersistenceUtil.GetCollaborationDiagramLockFilePath(_elementManager.DiagramModel, diagramId);
                    using (StreamReader reader = new StreamReader(lockFilePath))
                    {
                        fileLockInfo.LoadFromString(reader.ReadToEnd());
                    }

                    if (!fileLockInfo.IsLocked || fileLockInfo.IsLockedToMe())
                    {
                        #region Resolviendo conflicto
                        //POR LAS REFERENCIAS CRUZADAS ENTRE LAS VENTANAS ES FUNDAMENTAL HACER 
                        //LA VALIDACIÓN ANTERIOR, SI NO NO DISPARAS EL AUTO SAVE Y POSTERIORMENTE
                        //SE CREABA UN NUEVO DIAGRAMA
                        newDiagramModel = _elementManager.DiagramModel.QuickClone();
                        // The two candidates for the user to choose between are the stored version
                        // (targetOldDiagram) and either the local in-memory diagram, if it has
                        // unsaved changes, or the conflict-file version otherwise.
                        Collaboration targetNewDiagram=null, targetOldDiagram=null;
                        _elementManager.PersistenceManager.LoadExtendedAttributes(newDiagramModel);
                        // A second clone is used so that the stored version can be loaded without
                        // replacing oldDiagram in the live model.
                        targetOldDiagram = _elementManager.PersistenceManager.LoadDiagram(newDiagramModel, diagramId);
                        if (oldDiagram.HasChanged)
                        {
                            targetNewDiagram = oldDiagram;
                        }
                        else
                        {
                            targetNewDiagram = newDiagram;
                        }
                        // The resolver fills the two flags by reference. Index 1 is used when the
                        // chosen diagram is targetNewDiagram, and index 0 otherwise; each decides
                        // whether the losing side is still imported as a copy.
                        bool[] importDiagram = new bool[2];
                        Collaboration targetDiagram = InvokeResolveDiagramConflict(targetNewDiagram, targetOldDiagram, ref importDiagram);
                        // The stored diagram file sits beside the conflict file and is named after
                        // the diagram Id plus ".diag", for example "<guid>.diag".
                        string targetFile = Path.Combine(Path.GetDirectoryName(e.FileName), String.Format("{0}{1}", diagramId.ToString(), ".diag"));
                        if (oldDiagram.HasChanged)
                        {
                            ///El modelador actual tiene cambios sobre el diagrama, la otra instancia posiblemente aplicó una combinación de cambios
                            //ó ninguna ó en el peor de los casos combinó cambios efectuados por terceros pero publicó con un lock invalido, o al menos nosotros
                            //asumimos que los cambios fueron combinados ó el publico en un lock invalido, si éste fuera el caso el conflicto 
                            //se dará en la próxima interacción ó el próximo auto salvado después de aplicar la combinación.
                            if (targetDiagram == targetNewDiagram)
                            {
                                if (importDiagram[1])
                                {
                                    // Keeps the stored version as a renamed copy in the live model
                                    // before the local version overwrites it.
                                    ImportConflictedDiagramCopy(newDiagramModel, targetOldDiagram, true);
                                }
                                // Writing the in-memory diagram makes the local edits the stored
                                // version.
                                _elementManager.PersistenceManager.PersistDiagram(_elementManager.DiagramModel, targetNewDiagram);
                            }
                            else //En el peor de los casos: "El modelador que escribió el archivo actual, no combinó cambios"
                            {
                                if (importDiagram[0])
                                {
                                    ///El modelador salvador es el triunfador, pero presenta el archivo antes de que yo haya publicado            
                                    Collaboration copyDiagram = CommandHelper.CreateDiagramCopy(_elementManager.DiagramModel, oldDiagram);
                                    // The copy keeps the local unsaved edits under a timestamped
                                    // name, because the reload below discards them from the
                                    // original.
                                    copyDiagram.DisplayName = GetNewDiagramCopyName(copyDiagram.DisplayName);
                                    _elementManager.PersistenceManager.PersistDiagram(_elementManager.DiagramModel, copyDiagram);
                                    DiagramEventArgs creationEventArgs = new DiagramEventArgs(CommandType.AddDiagram.ToString(), copyDiagram);
                                    // Inside this else branch the comparison is false, so the copy
                                    // is not selected, and the Create file event below is always
                                    // raised for it.
                                    creationEventArgs.ShowSelected = (targetDiagram == targetNewDiagram);
                                    InvokeOnCommandExecuted(creationEventArgs);
                                    if (targetDiagram != targetNewDiagram)
                                        InvokeOnDiagramFileEvent(copyDiagram, FileEventType.Create);
                                }
                                // Reloading from storage makes the stored version win in the live
                                // model.
                                LoadDiagramAndInformEvent(diagramId);                                 
                            }
                        }
                        else
                        {
                            ///El modelador actual NO tiene cambios sobre el diagrama, la otra instancia posiblemente aplicó una combinación de cambios
                            //ó ninguna ó en el peor de los casos combinó cambios efectuados por terceros pero publicó con un lock invalido, o al menos nosotros
                            //asumimos que los cambios fueron combinados ó el publico en un lock invalido, si éste fuera el caso el conflicto 
                            //se dará en la próxima interacción ó el próximo auto salvado después de aplicar la combinación.
                            if (targetDiagram == targetNewDiagram)
                            {
                                if (importDiagram[1])
                                {
                                    ImportConflictedDiagramCopy(newDiagramModel, targetOldDiagram, true);
                                }
                                // The conflict file's content becomes the stored diagram by
                                // overwriting the .diag file, and it is then loaded into the
                                // model.
                                PersistenceUtil.CopyFileRetry(e.FileName, targetFile);
                                LoadDiagramAndInformEvent(diagramId);                                
                            }
                            else
                            {
                                if (importDiagram[0])
                                {
                                    // Keeps the conflict-file version as a renamed copy, built
                                    // from the first clone in which it was loaded.
                                    ImportConflictedDiagramCopy(oldDiagramModel, newDiagram, true);
                                }
                                LoadDiagramAndInformEvent(diagramId);                               
                            }

                        }
                        #endregion
                    }
                    else
                    {
                        // Another user holds the lock, so the stored version stays authoritative,
                        // and local work is kept as a copy instead.
                        if (oldDiagram.HasChanged)
                        {
                            CreateDiagramConflictedCopy(oldDiagram);
                        }
                        else
                        {
                            // With no local edits, the conflict-file version is the only thing
                            // that would be lost, so it is imported as a copy and reported as a
                            // conflicted copy of oldDiagram.
                            Collaboration copyDiagram = ImportConflictedDiagramCopy(oldDiagramModel, newDiagram, true);
                            if (copyDiagram != null)                            
                                InvokeOnDiagramConflictedCopyCreated(oldDiagram, copyDiagram);                            
                        }
                        LoadDiagramAndInformEvent(diagramId);

                    }
                    // Each path above has replaced or reloaded the diagram, so the undo entries no
                    // longer match the model.
                    InvokeClearUndoList();
                }
            }
            catch {
                
            }
            finally
            {
                // QuickClone and LoadDiagram can leave temp files for each clone; both clones are
                // cleaned here on every exit path, including exceptions.
                if (oldDiagramModel != null)
                {
                    _elementManager.PersistenceManager.DeleteTempFiles(oldDiagramModel);
                }
                if (newDiagramModel != null)
                {
                    _elementManager.PersistenceManager.DeleteTempFiles(newDiagramModel);
                }
                if (removeFile && File.Exists(e.FileName))
                {
                    File.Delete(e.FileName);
                }
            }
        }

        /// <summary>
        /// Loads a diagram that appeared in the shared folder and was not already in the model. It
        /// is announced without being selected, so the user's current view does not change. A
        /// diagram already present is ignored, which absorbs the echo of local saves.
        /// </summary>
        private void HandleDiagramFileCreated(Guid diagramId)
        {
            Collaboration collaboration = _elementManager.DiagramModel.Diagrams[diagramId];
            if (collaboration == null)
            {
                collaboration = _elementManager.PersistenceManager.LoadDiagram(_elementManager.DiagramModel, diagramId);
                if (collaboration != null)
                {
                    DiagramEventArgs eventArgs = new DiagramEventArgs(CommandType.AddDiagram.ToString(), collaboration);
                    eventArgs.ShowSelected = false;
                    InvokeOnCommandExecuted(eventArgs);
                    InvokeOnDiagramFileEvent(collaboration, FileEventType.Create);
                }
            }
        }

        /// <summary>
        /// Reacts to a changed diagram file written by another user; changes recorded under the
        /// current user's name are the user's own saves and are ignored. While this user holds the
        /// lock, the other version is not loaded: any unsaved local edits are first kept as a
        /// conflicted copy. Otherwise the UI is asked whether to reload now; if it declines, the
        /// diagram is only flagged with HasNewVersion.
        /// </summary>
        private void HandleDiagramFileModified(CollaborationFileEventArgs e)
        {
            // The file is loaded into a throwaway clone so that its ModifiedBy and Id can be read
            // without replacing the live diagram.
            DiagramModel diagramModel = _elementManager.DiagramModel.QuickClone();
            try
            {
                Collaboration newDiagram = _elementManager.PersistenceManager.LoadDiagram(diagramModel, e.FileName);
                Collaboration oldDiagram = _elementManager.DiagramModel.Diagrams[newDiagram.Id];
                if (oldDiagram != null &&
                    newDiagram != null &&
                    String.Compare(newDiagram.ModifiedBy, UserInfo.CurrentUserName, true) != 0)
                {
                    if (oldDiagram.LockInfo.IsLockedToMe())
                    {
                        if (oldDiagram.HasChanged)
                        {
                            CreateDiagramConflictedCopy(oldDiagram);                            
                        }
                    }
                    else
                    {
                        if (InvokeCanLoadNewDiagramVersion(newDiagram.Id))
                        {
                            LoadDiagramAndInformEvent(newDiagram.Id);
                        }
                        else
                        {
                            oldDiagram.HasNewVersion = true;
                        }                        
                    }
                }
            }
            catch { }
            finally
            {
                if (diagramModel != null)
                {
                    _elementManager.PersistenceManager.DeleteTempFiles(diagramModel);
                }
            }
        }

        /// <summary>
        /// Mirrors lock files into each diagram's LockInfo. On delete the file is not read,
        /// fileLockInfo keeps its defaults, and no case below handles Delete, so nothing changes. A
        /// lock file whose name is not a Guid throws from the Guid constructor, and no catch here
        /// stops it.
        /// </summary>
        private void HandleDiagramLockEvent(CollaborationFileEventArgs e)
        {
            LockInfo fileLockInfo = new LockInfo();
            if (e.EventType != FileEventType.Delete && File.Exists(e.FileName))
            {
                using (StreamReader reader = new StreamReader(e.FileName))
                {
                    fileLockInfo.LoadFromString(reader.ReadToEnd());
                }
            }

            switch (e.EventType)
            {
                case FileEventType.Create:
                case FileEventType.Update:
                    {
                        Guid diagramId = new Guid(Path.GetFileNameWithoutExtension(e.FileName));
                        Collaboration collaboration = _elementManager.DiagramModel.Diagrams[diagramId];
                        if (collaboration != null)
                        {
                            // The lock was ours and the file now shows it held by someone else or
                            // released. Unsaved edits are saved as a copy before the new lock info
                            // is applied.
                            if (collaboration.LockInfo.IsLockedToMe() && !fileLockInfo.IsLockedToMe() && collaboration.HasChanged)
                            {
                                CreateDiagramConflictedCopy(collaboration);
                            }                            
                            collaboration.LockInfo.CopyFrom(fileLockInfo);
                            InvokeOnDiagramLockChanged(collaboration);
                        }
                    }
                    break;
                case FileEventType.ConflictRemoval:
                    // Only conflict lock files written in the current user's name are deleted;
                    // those of other users are kept.
                    if (File.Exists(e.FileName) && String.Compare(fileLockInfo.UserName, UserInfo.CurrentUserName, true) == 0)
                    {
                        File.Delete(e.FileName);
                    }
                    break;
            }
        }

        /// <summary>
        /// Syncs extended attribute definitions, one file per attribute, named by its Guid. Create
        /// and update events are ignored when the file has the same ModificationDate as the loaded
        /// definition, or was written by the current user. A delete removes the definition and also
        /// its Id from every element type's attribute order. A conflict file of the current user's
        /// own is settled through InvokeResolveExtendedAttributeConflict.
        /// </summary>
        private void HandleExtendedAttributeEvent(CollaborationFileEventArgs e)
        {
            Guid id = Guid.Empty;
            ExtendedAttribute<ElementType> newAttribute = null;
            ExtendedAttribute<ElementType> oldAttribute = null;
            try
            {
                if (e.EventType != FileEventType.ConflictRemoval)
                {
                    id = new Guid(Path.GetFileNameWithoutExtension(e.FileName));
                }
            }
            catch { }
            switch (e.EventType)
            {
                case FileEventType.Create:
                case FileEventType.Update:
                    {
                        // This first load only reads the file for the comparison below; the
                        // definition actually used is loaded into the model through the Guid taken
                        // from the file name.
                        newAttribute  = _elementManager.PersistenceManager.ExtendedAttributePersistenceManager.LoadExtendedAttribute(e.FileName);
                        oldAttribute = newAttribute != null ? _elementManager.DiagramModel.ExtendedAttributes.Definitions[newAttribute.Id] : null;
                        if (newAttribute != null   &&
                            oldAttribute != null)
                        {
                            if (newAttribute.ModificationDate == oldAttribute.ModificationDate ||
                                String.Compare(newAttribute.ModifiedBy, UserInfo.CurrentUserName, true) == 0)
                            {
                                // Returning here skips notifications for files the model already
                                // reflects, such as the echo of this user's own save.
                                return;
                            }
                        }
                        // If the file name was not a Guid, id is Guid.Empty at this point.
                        newAttribute = _elementManager.PersistenceManager.LoadExtendedAttribute(_elementManager.DiagramModel, id);
                        if (newAttribute != null)
                        {
                            InvokeOnExtendedAttributeEvent(newAttribute, e.EventType);
                        }
                    }
                    break;
                case FileEventType.Delete:
                    {
                        newAttribute = _elementManager.DiagramModel.ExtendedAttributes.Definitions[id];
                        if (newAttribute != null)
                        {
                            _elementManager.DiagramModel.ExtendedAttributes.Definitions.Remove(newAttribute);
                            // Leaving the removed Id in an order list would keep a reference to a
                            // definition that no longer exists.
                            foreach (AttributeElementTypeItem<ElementType> item in _elementManager.DiagramModel.ExtendedAttributes.ElementTypes)
                            {
                                item.AttributesOrder.ExtendedAttributes.Remove(newAttribute.Id);
                            }
                            InvokeOnExtendedAttributeEvent(newAttribute, e.EventType);
                        }
                    }
                    break;
                case FileEventType.ConflictRemoval:                    
                    newAttribute = _elementManager.PersistenceManager.ExtendedAttributePersistenceManager.LoadExtendedAttribute(e.FileName);
                    if (newAttribute != null &&
                        String.Compare(newAttribute.ModifiedBy, UserInfo.CurrentUserName, true) == 0)
                    {
                        id = newAttribute.Id;
                        // The file compared against the conflict file is the shared copy named
                        // "<id>.xml" in the Documentation collaboration folder.
                        string collaborationExchangePath = PersistenceUtil.GetCollaborationFolderPath(_elementManager.DiagramModel, ModelerSpecialFolder.Documentation);
                        collaborationExchangePath = Path.Combine(collaborationExchangePath, String.Format("{0}.xml", id.ToString()));
                        oldAttribute = _elementManager.PersistenceManager.ExtendedAttributePersistenceManager.LoadExtendedAttribute(collaborationExchangePath); 
                        bool[] importFirstClone = new bool[2];
                        ExtendedAttribute<ElementType> targetAttribute = InvokeResolveExtendedAttributeConflict(oldAttribute, newAttribute, ref importFirstClone);
                        // If the conflict version wins, it replaces the shared copy. Otherwise the
                        // definition is reloaded into the model and announced as an update. The
                        // conflict file is deleted in both cases.
                        if (targetAttribute == newAttribute)
                        {
                            File.Delete(collaborationExchangePath);
                            File.Copy(e.FileName, collaborationExchangePath);
                        }
                        else
                        {
                            newAttribute = _elementManager.PersistenceManager.LoadExtendedAttribute(_elementManager.DiagramModel, id);
                            InvokeOnExtendedAttributeEvent(newAttribute, FileEventType.Update);
                        }
                        File.Delete(e.FileName);
                               
                    }
                    break;
                
            }            
        }

        /// <summary>
        /// Syncs per-element-type attribute order files. The file name selects the element type:
        /// "CustomArtifact_&lt;guid&gt;" selects the custom artifact with that Guid, and any other
        /// name must be an ElementType member name. A name that fits neither makes the handler
        /// delete the file. Only create and update load the order and notify listeners, and only
        /// for orders saved by another user.
        /// </summary>
        private void HandleExtendedAttributeOrderEvent(CollaborationFileEventArgs e)
        {
            if (e.EventType == FileEventType.ConflictRemoval)
            {
                ExtendedAttributeOrder<ElementType> order = PersistenceUtil.DeserializeFromXml<ExtendedAttributeOrder<ElementType>>(e.FileName);
                // A conflict file that deserializes to null makes order.ModifiedBy throw here,
                // since this handler has no catch around it.
                if (String.Compare(order.ModifiedBy, UserInfo.CurrentUserName, true) == 0)
                {
                    File.Delete(e.FileName);
                }
                return;                
            }
            ElementType xpdlElementId = ElementType.CustomArtifact;
            Guid? customArtifactId = null;
            AttributeElementTypeItem<ElementType> item = null;
            string elementName;
            try
            {
                elementName = Path.GetFileNameWithoutExtension(e.FileName);
                if (elementName.StartsWith("CustomArtifact_"))
                {
                    xpdlElementId = ElementType.CustomArtifact;
                    // The prefix "CustomArtifact_" is 15 characters long, so Substring(15, Length
                    // - 15) leaves only the Guid text: "CustomArtifact_<guid>" becomes "<guid>".
                    customArtifactId = new Guid(elementName.Substring(15, elementName.Length - 15));
                    item = _elementManager.DiagramModel.ExtendedAttributes.ElementTypes[customArtifactId.Value];
                    if (item == null)
                    {
                        // A new item is created only so that LoadExtendedAttributeOrder knows
                        // which order to read; it is not added to the model here.
                        item = new AttributeElementTypeItem<ElementType>(customArtifactId.Value);
                    }
                }
                else
                {
                    // Enum.Parse is case-sensitive here, and an unknown name throws into the catch
                    // below.
                    xpdlElementId = (ElementType)Enum.Parse(typeof(ElementType), elementName);
                    
                    item = _elementManager.DiagramModel.ExtendedAttributes.ElementTypes[xpdlElementId];
                    if (item == null)
                    {
                        item = new AttributeElementTypeItem<ElementType>(xpdlElementId);
                    }
                }
            }
            catch
            {
                // The file is deleted because its name can never be mapped to an element type, so
                // it could not be handled later either.
                File.Delete(e.FileName);
                return;
            }
            switch (e.EventType)
            {
                case FileEventType.Create:
                case FileEventType.Update:
                    {
                        ExtendedAttributeOrder<ElementType> anOrder = _elementManager.PersistenceManager.LoadExtendedAttributeOrder(_elementManager.DiagramModel, item);
                        if (anOrder != null &&
                            String.Compare( anOrder.ModifiedBy, UserInfo.CurrentUserName, true) != 0 )
                        {
                            InvokeOnExtendedAttributeOrderEvent(anOrder, e.EventType);
                        }
                    }   
                    break;
            }
        }

        /// <summary>
        /// Listeners receive the new ModelInfo before it is copied into the model, so the model
        /// still holds the old values while they run. A file that fails to deserialize passes null
        /// to both calls.
        /// </summary>
        private void HandleModelInfoEvent(CollaborationFileEventArgs e)
        {
            ModelInfo modelInfo = PersistenceUtil.DeserializeFromXml<ModelInfo>(e.FileName);            
            InvokeOnModelInfoEvent(modelInfo, e.EventType);
            _elementManager.DiagramModel.ModelInfo.CopyFrom(modelInfo);
        }

        /// <summary>
        /// Replaces the model's Resources with the performers converted from a participants file. A
        /// fresh ElementIdAdapter is made for each load. A conflict file is just deleted, and
        /// deletes of the main file are ignored.
        /// </summary>
        private void HandleParticipantsEvent(CollaborationFileEventArgs e)
        {
            if (e.EventType == FileEventType.ConflictRemoval)
            {
                File.Delete(e.FileName);
                return;
            }
            if (e.EventType == FileEventType.Create ||
                e.EventType == FileEventType.Update)
            {
                Participants participants = PersistenceUtil.DeserializeFromXml<Participants>(e.FileName);
                if (participants != null)
                {
                    ElementIdAdapter idAdapter = new ElementIdAdapter();
                    PerformerAdapter performerAdapter = new PerformerAdapter(idAdapter);
                    _elementManager.DiagramModel.Resources.Clear();
                    _elementManager.DiagramModel.Resources.AddRange(performerAdapter.LoadList(participants));
                    InvokeOnParticipantsEvent(e.EventType);
                }
            }
        }

        /// <summary>
        /// The user's id is taken from the name of the folder that holds the file: for
        /// ...\{userId}\{file}, GetFileNameWithoutExtension on the directory returns {userId}.
        /// </summary>
        private void HandleUserInfoEvent(CollaborationFileEventArgs e)
        {
            switch (e.EventType)
            {
                case FileEventType.Create:
                case FileEventType.Update:
                    string userOnlineStatusDir = Path.GetDirectoryName(e.FileName);
                    string userId = Path.GetFileNameWithoutExtension(userOnlineStatusDir);
                    // LoadUserInfo receives only the model and the id; this method does not notify
                    // anyone.
                    _elementManager.PersistenceManager.LoadUserInfo(_elementManager.DiagramModel, userId);
                    break;
                case FileEventType.ConflictRemoval:
                    if (File.Exists(e.FileName))
                    {
                        File.Delete(e.FileName);
                    }
                    break;
            }

        }

        /// <summary>
        /// Mirrors files that belong to other users, such as images, symbols and attribute blobs,
        /// from the shared folder into the local folder for that user; the current user's own files
        /// are skipped. Most files sit directly in the user's folder. Header and footer images sit
        /// one level deeper, so their user id is read from the grandparent folder, and they are
        /// copied into an ImagesHeaderFooter subfolder.
        /// </summary>
        private void HandleUserRelatedFileEvents(CollaborationFileEventArgs e)
        {
            string dirName = Path.GetDirectoryName(e.FileName);
            string userId = Path.GetFileNameWithoutExtension(dirName);
            if (e.FileType == CollaborationFileType.HeaderFooterImage)
            {
                // For example, with ...\{userId}\{sub}\img.png, the first GetDirectoryName gives
                // ...\{userId}\{sub}, and this second one gives ...\{userId}.
                dirName = Path.GetDirectoryName(dirName);
                userId = Path.GetFileNameWithoutExtension(dirName);
                if (String.Compare(userId, UserInfo.CurrentUserName, true) == 0)
                    return;
                // GetUserFolderPath is called with true as its last argument, and the image keeps
                // its file name under ImagesHeaderFooter.
                string targetImageHeaderPath = Path.Combine(PersistenceUtil.GetUserFolderPath(_elementManager.DiagramModel, userId, true), Path.Combine("ImagesHeaderFooter", Path.GetFileName(e.FileName)));
                if (e.EventType == FileEventType.Create ||
                    e.EventType == FileEventType.Update)
                {
                    PersistenceUtil.CopyFileRetry(e.FileName, targetImageHeaderPath);
                }
                else if (e.EventType == FileEventType.Delete &&
                    File.Exists(targetImageHeaderPath))
                {
                    File.Delete(targetImageHeaderPath);
                }
            }
            else if (String.Compare(userId, UserInfo.CurrentUserName, true) != 0)
            {
                string targetDiagramsPath = Path.Combine(PersistenceUtil.GetUserFolderPath(_elementManager.DiagramModel, userId, true), Path.GetFileName(e.FileName));
                if (e.EventType == FileEventType.Create ||
                    e.EventType == FileEventType.Update)
                {
                    PersistenceUtil.CopyFileRetry(e.FileName, targetDiagramsPath);
                }
                else if (e.EventType == FileEventType.Delete &&
                    File.Exists(targetDiagramsPath))
                {
                    File.Delete(targetDiagramsPath);
                }
            }
        }

        /// <summary>
        /// Moves a diagram out of a cloned model into the live model as a new diagram. The extended
        /// attribute values and presentation actions stored under the copy's Id are transferred
        /// when the clone has any. Its attachment folder is moved across, and the references in its
        /// content are rewritten to the new folder. It is then renamed if isConflictCopy is set,
        /// persisted, and announced without being selected. Every caller in this class passes true.
        /// </summary>
        private Collaboration ImportConflictedDiagramCopy(DiagramModel modelCopy, Collaboration conflictedDiagram, bool isConflictCopy)
        {

            Collaboration copyDiagram = CommandHelper.CreateDiagramCopy(modelCopy, conflictedDiagram);
            
            _elementManager.DiagramModel.Diagrams.Add(copyDiagram);
            // The lookups use copyDiagram.Id, the Id given by CreateDiagramCopy, so only data the
            // clone already stores under that Id is carried over.
            if (modelCopy.ExtendedAttributes.Values.ContainsKey(copyDiagram.Id))
            {
                _elementManager.DiagramModel.ExtendedAttributes.Values.Add(copyDiagram.Id, modelCopy.ExtendedAttributes.Values[copyDiagram.Id]);
            }
            if (modelCopy.PresentationActions.ContainsKey(copyDiagram.Id))
            {
                _elementManager.DiagramModel.PresentationActions.Add(copyDiagram.Id, modelCopy.PresentationActions[copyDiagram.Id]);
            }

            string targetFolderPaath = PersistenceUtil.GetFolderPath(modelCopy, copyDiagram.Id, ModelerSpecialFolder.Attachments);
            string thisFolderPath = PersistenceUtil.GetFolderPath(_elementManager.DiagramModel, copyDiagram.Id, ModelerSpecialFolder.Attachments);
            if (Directory.Exists(targetFolderPaath))
            {
                // The folder is moved rather than copied, because the clone's files are temporary
                // and are deleted with the clone.
                Directory.Move(targetFolderPaath, thisFolderPath);
            }
            // After the move, the attribute values and presentation actions still point at the
            // clone's folder; these two calls redirect them to thisFolderPath.
            PersistenceUtil.ChangeAttributeValuesContent(_elementManager.DiagramModel, copyDiagram, thisFolderPath);
            PersistenceUtil.ChangePresentationActionsContent(_elementManager.DiagramModel, copyDiagram.Id);
            if (isConflictCopy)
            {
                copyDiagram.DisplayName = GetNewDiagramCopyName(copyDiagram.DisplayName);
            }
            _elementManager.PersistenceManager.PersistDiagram(_elementManager.DiagramModel, copyDiagram);
            DiagramEventArgs creationEventArgs = new DiagramEventArgs(CommandType.AddDiagram.ToString(), copyDiagram);                                    
            creationEventArgs.ShowSelected = false;
            InvokeOnCommandExecuted(creationEventArgs);
            return copyDiagram;
        }

        /// <summary>
        /// ISynchronizeInvoke.Invoke is synchronous, so the caller waits until the UI thread has
        /// cleared the list. The steps after it therefore see an empty undo list.
        /// </summary>
        private void InvokeClearUndoList()
        {
            if (InvokeRequired)
            {
                EmptyMethodDelegate dlgSync = new EmptyMethodDelegate(_elementManager.UndoList.Clear);
                _synchonizeMainView.Invoke(dlgSync, null);
            }
            else
            {
                _elementManager.UndoList.Clear();
            }
        }

        /// <summary>
        /// All command notifications pass through here, so the element manager's listeners always
        /// run on the main view's thread when one exists. The call blocks until they finish.
        /// </summary>
        private void InvokeOnCommandExecuted(BaseCommandEventArgs eventArgs)
        {
            if (InvokeRequired)
            {
                ArgumentsDelegate<BaseCommandEventArgs> dlgSync = new ArgumentsDelegate<BaseCommandEventArgs>(_elementManager.OnCommandExecuted);
                _synchonizeMainView.Invoke(dlgSync, new object[] { eventArgs });
            }
            else
            {
                _elementManager.OnCommandExecuted(eventArgs);
            }
        }

        /// <summary>
        /// Replaces the diagram in the live model with its stored version. It then raises an Update
        /// file event and a ChangeDiagramProperties command with ShowSelected set, so the view
        /// refreshes and selects it.
        /// </summary>
        private void LoadDiagramAndInformEvent(Guid diagramId)
        {
            Collaboration loadedDiagram = _elementManager.PersistenceManager.LoadDiagram(_elementManager.DiagramModel, diagramId);
            InvokeOnDiagramFileEvent(loadedDiagram, FileEventType.Update);
            DiagramEventArgs eventArgs = new DiagramEventArgs(CommandType.ChangeDiagramProperties.ToString(), loadedDiagram);
            eventArgs.ShowSelected = true;
            InvokeOnCommandExecuted(eventArgs);
        }

        /// <summary>
        /// Dispatches each file event to the handler for its file type. Header and footer images
        /// and symbols, diagram images and attribute blobs share one handler, and Pallettes files
        /// update the comment categories. File types not listed are ignored.
        /// </summary>
        private void ModelObserver_FileEventRaised(object sender, CollaborationFileEventArgs e)
        {
            switch (e.FileType)
            {
                case CollaborationFileType.ModelInfo:
                    HandleModelInfoEvent(e);
                    break;
                case CollaborationFileType.DiagramLock:
                    HandleDiagramLockEvent(e);
                    break;
                case CollaborationFileType.Diagram:
                    HandleDiagramEvent(e);
                    break;
                case CollaborationFileType.Attribute:
                    HandleExtendedAttributeEvent(e);
                    break;
                case CollaborationFileType.AttributeOrder:
                    HandleExtendedAttributeOrderEvent(e);
                    break;
                case CollaborationFileType.CustomArtifactType:
                    HandleCustomArtifactTypeEvent(e);
                    break;                 
                case CollaborationFileType.UserInfo:
                    HandleUserInfoEvent(e);
                    break;
                case CollaborationFileType.HeaderFooterImage:
                case CollaborationFileType.HeaderFooterSymbol:
                case CollaborationFileType.DiagramImage:
                case CollaborationFileType.AttributeBlob:
                    HandleUserRelatedFileEvents(e);
                    break;
                case CollaborationFileType.Comment:
                    HandleCommentsEvent(e);
                    break;
                case CollaborationFileType.Participants:
                    HandleParticipantsEvent(e);
                    break;
                case CollaborationFileType.Pallettes:
                    HandleCategoriesEvent(e);
                    break;
            }
        }
        #region IDisposable Members
        /// <summary>
        /// Disabling the observer before unsubscribing stops any new events from reaching the
        /// handlers during disposal. Only the observer is released; the subscription to the element
        /// manager's CommandExecuted is left as it is.
        /// </summary>
        [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
        public void Dispose()
        {
            _modelObserver.IsEnabled = false;
            _modelObserver.FileEventRaised -= ModelObserver_FileEventRaised;
            _modelObserver.Dispose();
            _modelObserver = null;
        }
        #endregion
    }
}
