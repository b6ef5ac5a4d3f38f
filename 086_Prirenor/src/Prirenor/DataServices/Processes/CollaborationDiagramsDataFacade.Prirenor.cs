// Prirenor.DataServices form of the PrireNor.DataServices class of the same name (the tree held only that form,
// which the Prirenor DataContext and 085 call); same logic over Prirenor.Persistence and Prirenor.BusinessEntities.
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Processes;
using Prirenor.UtilCommon;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;
using Vision.Trace;
using System.IO;
using System.Xml;
using CollaborationProcess = PrireNor.BusinessEntities.Processes.CollaborationProcess;


namespace Prirenor.DataServices.Processes
{
    /// <summary>
    /// Represents the CollaborationDiagrams Data Facade
    /// </summary>
    public sealed class CollaborationDiagramsDataFacade : BaseDataFacade
    {
        #region Constructors

        internal CollaborationDiagramsDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Delete a folder
        ///<param name="folder">CollaborationFolder instance to delete</param> 
        /// </summary>
        public void DeleteFolder(CollaborationFolder folder)
        {
            foreach (CollaborationFolder sub_fo in folder.SubFolders.ToArray())
            {
                DeleteFolder(sub_fo);
                folder.SubFolders.Remove(sub_fo);
            }
            foreach (CollaborationDiagram diagram in folder.Diagrams.ToArray())
            {
                DeleteDiagram(diagram);
                folder.Diagrams.Remove(diagram);
            }

            _persistenceManager.Delete<CollaborationFolder>(folder.Id);
        }

        /// <summary>
        /// Gets a folder by identifier.
        /// </summary>
        /// <param name="folderId">The folder Id</param>
        /// <returns>A CollaborationFolder</returns>
        public CollaborationFolder GetFolder(int? folderId)
        {
            return GetFolder(folderId, true);
        }

        /// <summary>
        /// Gets a folder by identifier.
        /// </summary>
        /// <param name="folderId">The folder Id</param>
        /// <param name="loadSubFolders">Read subfolders?</param>
        /// <returns>A CollaborationFolder</returns>
        public CollaborationFolder GetFolder(int? folderId, bool loadSubFolders)
        {
            CollaborationFolder result = null;
            if (folderId == null)
            {
                //root folder
                result = new CollaborationFolder();
                result.Diagrams = _persistenceManager.Query<CollaborationDiagram>("IdContainingFolder IS NULL");
            }
            else
            {
                //specific folder
                result = _persistenceManager.Load<CollaborationFolder>(folderId.Value);
                result.Diagrams = _persistenceManager.Query<CollaborationDiagram>("IdContainingFolder = " + folderId);
            }

            foreach (CollaborationDiagram diag in result.Diagrams)
            {
                diag.ContainingFolder = result;
            }

            if (loadSubFolders)
            {
                result.SubFolders = GetSubFolders(folderId, true);
                foreach (CollaborationFolder sub in result.SubFolders)
                {
                    sub.ParentFolder = result;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the sub-folders for a folder
        /// </summary>
        /// <param name="parentFolderId">The folder Id</param>
        /// <returns>A list of CollaborationFolder objects</returns>
        public List<CollaborationFolder> GetSubFolders(int? parentFolderId)
        {
            return GetSubFolders(parentFolderId, true);
        }

        /// <summary>
        /// Gets the sub-folders for a folder
        /// </summary>
        /// <param name="parentFolderId">The folder Id</param>
        /// <param name="recursive">Retrieve folders recursive</param>
        /// <returns>A list of CollaborationFolder objects</returns>
        public List<CollaborationFolder> GetSubFolders(int? parentFolderId, bool recursive)
        {
            List<CollaborationFolder> result = null;
            if (parentFolderId == null)
            {
                //From root folder
                result = _persistenceManager.Query<CollaborationFolder>("IdParentFolder IS NULL");
            }
            else
            {
                //From specific folder
                result = _persistenceManager.Query<CollaborationFolder>("IdParentFolder = " + parentFolderId.ToString());
            }

            foreach (CollaborationFolder folder in result)
            {
                folder.Diagrams = _persistenceManager.Query<CollaborationDiagram>("IdContainingFolder = " + folder.Id);
                foreach (CollaborationDiagram diag in folder.Diagrams)
                {
                    diag.ContainingFolder = folder;
                }
                if (recursive)
                {
                    folder.SubFolders = GetSubFolders(folder.Id, recursive);
                    foreach (CollaborationFolder sub in folder.SubFolders)
                    {
                        sub.ParentFolder = folder;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Saves a folder
        /// </summary>
        /// <param name="folder">A BusinessEntities.Processes.CollaborationFolder entity instance</param>
        /// <returns>The folder ID</returns>
        public int SaveFolder(CollaborationFolder folder)
        {
            folder.IdParentFolder = null;
            if (folder.ParentFolder != null && folder.ParentFolder.Id > 0)
            {
                folder.IdParentFolder = folder.ParentFolder.Id;
            }
            folder.Id = _persistenceManager.CreateOrUpdate(folder);
            return folder.Id;
        }


        /// <summary>
        /// Deletes a diagram and its processes
        /// </summary>
        ///<param name="diagram">Diagram instance to delete</param> 
        public void DeleteDiagram(CollaborationDiagram diagram)
        {
            List<CollaborationProcess> processes = _persistenceManager.Query<CollaborationProcess>("IdDiagram = " + diagram.Id.ToString());
            foreach (CollaborationProcess process in processes)
            {
                DeleteProcess(process);
            }
            diagram.Processes.Clear();
            diagram.Messages.Clear();

            _persistenceManager.Delete<CollaborationDiagram>(diagram.Id);
        }

        /// <summary>
        /// Sets up the diagram with processes and messages.
        /// </summary>
        /// <param name="diagram">The parent diagram</param>
        public void FillDiagram(CollaborationDiagram diagram)
        {
            diagram.Processes = GetProcessesByDiagram(diagram.Id);
            LoadMessages(diagram);
        }

        /// <summary>
        /// Gets a diagram by identifier
        /// </summary>
        /// <param name="diagramId">The diagram Id</param>
        /// <param name="includeContent">Load processes and messages?</param>
        /// <returns>A CollaborationDiagram</returns>
        public CollaborationDiagram GetDiagram(int diagramId, bool includeContent)
        {
            CollaborationDiagram result = _persistenceManager.Load<CollaborationDiagram>(diagramId);
            if (includeContent)
            {
                FillDiagram(result);
            }
            return result;
        }

        /// <summary>
        /// Saves a diagram without its content
        /// </summary>
        /// <param name="diagram">Diagram instance</param>
        /// <remarks>
        /// This function is overloaded
        /// </remarks>        
        public int SaveDiagram(CollaborationDiagram diagram)
        {
            return SaveDiagram(diagram, false);
        }

        /// <summary>
        /// Saves a diagram
        /// </summary>
        /// <param name="diagram">If you have to update all content you can pass a diagram instance loaded using params to true</param>
        /// <param name="saveContent">Save processes and messages?</param>
        /// <returns>The diagram ID</returns>
        public int SaveDiagram(CollaborationDiagram diagram, bool saveContent)
        {
            if (saveContent)
            {
                UpdateMessageAttributes(diagram);
            }
            diagram.IdContainingFolder = null;
            if (diagram.ContainingFolder != null && diagram.ContainingFolder.Id > 0)
            {
                diagram.IdContainingFolder = diagram.ContainingFolder.Id;
            }
            diagram.Id =(int) _persistenceManager.CreateOrUpdate(diagram);

            if (saveContent)
            {
                foreach (CollaborationProcess proc in diagram.Processes)
                {
                    proc.IdDiagram = diagram.Id;
                    proc.Id = _persistenceManager.CreateOrUpdate(proc);
                }
            }
            return diagram.Id;
        }

        /// <summary>
        /// Delete a process
        /// </summary>
        /// <param name="process">Process instance to delete</param>
        public void DeleteProcess(CollaborationProcess process)
        {
            _persistenceManager.Delete<CollaborationProcess>(process.Id);
        }

        /// <summary>
        /// Loads the process belonging to the diagram
        /// </summary>
        /// <param name="diagramId">Diagram instance</param>
        /// <returns>Process list</returns>
        public List<CollaborationProcess> GetProcessesByDiagram(int diagramId)
        {
            return _persistenceManager.Query<CollaborationProcess>("IdDiagram = " + diagramId.ToString());
        }

        /// <summary>
        /// Load all the messages to a diagram
        /// </summary>
        /// <param name="diagram">The diagram to fill</param> 
        private void LoadMessages(CollaborationDiagram diagram)
        {
            diagram.Messages = new List<CollaborationMessage>();
            try
            {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                string str = encoding.GetString(diagram.MessageAttributes);
                if (!string.IsNullOrEmpty(str))
                {
                    byte[] byteArray = System.Text.Encoding.Unicode.GetBytes(str);
                    MemoryStream memStream = new MemoryStream(byteArray);
                    System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(memStream);
                    reader.XmlResolver = null;
                    System.Xml.Serialization.XmlSerializer serializer =
                        new System.Xml.Serialization.XmlSerializer(typeof(List<CollaborationMessage>), 
                                                                     new System.Xml.Serialization.XmlRootAttribute("Messages"));
                    diagram.Messages = (List<CollaborationMessage>)serializer.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                #if (TRACE)
                    System.Diagnostics.Trace.Write(e.Message);
                #endif
            }
        }

        private void UpdateMessageAttributes(CollaborationDiagram diagram)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();

            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(sb))
                {
                    System.Xml.Serialization.XmlSerializer x =
                        new System.Xml.Serialization.XmlSerializer(typeof(List<CollaborationMessage>),
                                                                    new System.Xml.Serialization.XmlRootAttribute("Messages"));
                    x.Serialize(writer, diagram.Messages);
                }
                diagram.MessageAttributes = encoding.GetBytes(sb.ToString());
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.Write(ex);
                diagram.MessageAttributes = new byte[0];
            }
        }
        
        #endregion
    }
}
