using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using DocumentationSettings = PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties.DocumentationSettings;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities.Documentation;
using System.IO;
using Object = System.Object;

namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// Entity to represent Project in the framework
    /// </summary>
    [Serializable()]
    public class Project
    {
        public const string DEFAULT_DIAGRAM_TEXT = "Default diagram";
        public const string DEFAULT_DIAGRAM_TEXT_ES = "Diagrama por defecto";

        /// <summary>
        /// Temp directory to put inside .ibpmcompressed files.
        /// </summary>
        public static string TEMP_PATH = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PrireNorProcessModeler") + System.IO.Path.DirectorySeparatorChar;
        
        /// <summary>
        /// Current project id
        /// </summary>
        private Guid id;

        /// <summary>
        /// Current project name
        /// </summary>
        private string name;

        /// <summary>
        /// Current project path
        /// </summary>
        private string path;

        /// <summary>
        /// Current project Company Name
        /// </summary>
        private string companyName;

        /// <summary>
        /// Business Process Diagram Collection
        /// </summary>
        private BusinessProcessDiagramCollection diagrams;

        private CustomPropertyManager customProperties;

        /// <summary>
        /// Preferences for current project
        /// </summary>
        private ProjectPreferences projectPreferences;

        /// <summary>
        /// List with the documentation settings
        /// </summary>
        private List<DocumentationSettings> documentationSettings;

        /// <summary>
        /// List with all the diagram's participants
        /// </summary>
        private List<Participant> participants;

        /// <summary>
        /// Selected diagrams to print in documentation
        /// </summary>
        private List<String> selectedDiagramsInDocumentation;

        private ActionManager actions;

        /// <summary>
        /// indica si se ha cambiado los documentacion settings
        /// </summary>
        private bool changeDocumentationSettings;


        /// <summary>
        /// Create new Project instance
        /// </summary>
        public Project()
        {
            // Only the diagram collection is built eagerly; every other collection and manager is
            // created on first access through its property getter.
            diagrams = new BusinessProcessDiagramCollection();
        }

        #region Properties

        /// <summary>
        /// Get or set project id
        /// </summary>
        public Guid Id
        {
            get
            {
                // A project that never had an id set gets a fresh one on first read, and keeps
                // that id from then on. Assigning Guid.Empty clears it, so the next read generates
                // a new one.
                if (id == Guid.Empty)
                {
                    id = Guid.NewGuid();
                }
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Get or set project name
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Get or set project path
        /// </summary
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        /// <summary>
        /// Get o set project Company Name
        /// </summary
        public string CompanyName
        {
            get
            {
                return companyName;
            }
            set
            {
                companyName = value;
            }
        }

        /// <summary>
        /// Diagrams of project
        /// </summary>
        public BusinessProcessDiagramCollection Diagrams
        {
            get
            {
                // The setter accepts null, so the collection is rebuilt here instead of returning
                // null.
                if (diagrams == null)
                {
                    diagrams = new BusinessProcessDiagramCollection();
                }

                return diagrams;
            }
            set
            {
                diagrams = value;
            }
        }

        /// <summary>
        /// preferences of project
        /// </summary>
        public ProjectPreferences ProjectPreferences
        {
            get
            {
                if (projectPreferences == null)
                {
                    projectPreferences = new ProjectPreferences();
                }

                return projectPreferences;
            }
            set
            {
                projectPreferences = value;
            }
        }

        /// <summary>
        /// Custom Properties 
        /// </summary>
        public CustomPropertyManager CustomProperties
        {
            get
            {
                if (customProperties == null)
                {
                    customProperties = new CustomPropertyManager();
                }

                return customProperties;
            }
            set
            {
                customProperties = value;
            }
        }


        /// <summary>
        /// Gets or sets the documentationSettings
        /// </summary>
        public List<DocumentationSettings> DocumentationSettings
        {
            get
            {
                if (documentationSettings == null)
                {
                    documentationSettings = new List<DocumentationSettings>();
                }

                return documentationSettings;
            }
            set
            {
                documentationSettings = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the participants
        /// </summary>
        public List<Participant> Participants
        {
            get
            {
                if (participants == null)
                {
                    participants = new List<Participant>();
                }
                return participants;
            }
            set
            {
                participants = value;
            }
        }
        
        /// <summary>
        /// get the business process diagrams
        /// </summary>
        public List<BusinessProcessDiagram> ProcessDiagrams
        {
            // This is rebuilt on every read, so adding to the returned list does not change the
            // project.
            get
            {
                List<BusinessProcessDiagram> result = new List<BusinessProcessDiagram>();

                foreach (BusinessProcessDiagram diag in Diagrams)
                {
                    //Validate if diagram has one process
                    if (diag.OnlyOneProcess)
                    {
                        result.Add(diag);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the selectedDiagrams to print in documentation
        /// </summary>
        public List<String> SelectedDiagramsInDocumentation
        {
            get
            {
                if (selectedDiagramsInDocumentation == null)
                {
                    selectedDiagramsInDocumentation = new List<string>();
                }
                return selectedDiagramsInDocumentation;
            }
            set
            {
                selectedDiagramsInDocumentation = value;
            }
        }
        
        /// <summary>
        /// Gets o sets the action Manager of this project
        /// </summary>
        public ActionManager ActionManager
        {
            get
            {
                if (actions == null)
                {
                    actions = new ActionManager();
                }
                return actions;
            }
            set
            {
                actions = value;
            }
        }

        /// <summary>
        /// Gets o sets the attribute to know if the documentation settings changed
        /// </summary>
        public bool ChangeDocumentationSettings
        {
            get 
            {
                return changeDocumentationSettings;
            }
            set 
            {
                changeDocumentationSettings = value;
            }
        }
        #endregion

        /// <summary>
        /// Add or replace the settings for the element selected (Diagram or Pool)
        /// </summary>
        /// <param name="docSettings">Element with the new settings</param>
        public void AddOrReplaceDocumentationSettings(DocumentationSettings docSettings)
        {
            // Matching is by reference equality on Element, so an equal but separate diagram or
            // pool object counts as a new entry.
            int pos = -1;
            for (int i = 0; i < DocumentationSettings.Count; i++)
            {
                if (DocumentationSettings[i].Element == docSettings.Element)
                {
                    pos = i;
                    break;
                }
            }

            if (pos == -1)
            {
                //Add the new settings
                
                //Verify if exist some selection
                if(docSettings.Settings.Count > 0)
                {
                    DocumentationSettings.Add(docSettings);

                    //Change state of documentation Settings
                    this.changeDocumentationSettings = true;
                }
            }
            else
            {
                //Replace the settings to the selected element
                int i = 0;

                // The change flag is set only when the element count of some process differs by
                // position. The same counts with different elements do not set it. A new list with
                // fewer entries than the old one also sets it.
                foreach (ProcessDocSettings docset in DocumentationSettings[pos].Settings)
                {
                    if (i >= docSettings.Settings.Count || docset.Elements.Count != docSettings.Settings[i].Elements.Count)
                    {
                        //Change state of documentation Settings
                        this.changeDocumentationSettings = true;

                        break;
                    }
                    i++;
                }

                // The entry is always replaced, even when the flag is left unchanged.
                DocumentationSettings[pos] = docSettings;
            }
        }
        /// <summary>
        /// Gets the documentation settings for the element selected
        /// </summary>
        /// <param name="objectId">Id of the element selected (Diagram or Pool)</param>
        /// <returns>Documentation settings</returns>
        public DocumentationSettings GetDocumentationSettings(string objectId)
        {
            // When nothing matches, an empty settings object is returned rather than null.
            DocumentationSettings docSetting = new DocumentationSettings();
            List<Object> deleteProcessSetting = new List<Object>();

            if (documentationSettings != null)
            {
                foreach (DocumentationSettings docset in documentationSettings)
                {
                    // Elements that are neither a diagram nor a graphical element get no id, so
                    // they can never match objectId.
                    string id = null;
                    //Getting element id
                    if (docset.Element is BusinessProcessDiagram)
                    {
                        id = ((BusinessProcessDiagram)docset.Element).Id.ToString();
                    }
                    else if (docset.Element is GraphicalElement)
                    {
                        id = ((GraphicalElement)docset.Element).Id.ToString();
                    }

                    if (id != null && id != "" && id == objectId)
                    {
                        bool find = false;

                        if (docset.Element is BusinessProcessDiagram)
                        {
                            find = existDiagram(((BusinessProcessDiagram)docset.Element).Id);

                            // Pool ids are collected inside the loop and deleted after it ends,
                            // because removing from documentationSettings while enumerating it
                            // would throw.
                            foreach (ProcessDocSettings pdS in docset.Settings)
                            {
                                if(pdS.Process is Pool)
                                {
                                    deleteProcessSetting.Add(((Pool)pdS.Process).Id);
                                }
                            }
                        }
                        else if (docset.Element is Pool)
                        {
                            find = existPool(((Pool)docset.Element).Id);
                        }
                        else if (docset.Element is EmbeddedSubProcess)
                        {
                            find = existSubprocess(((EmbeddedSubProcess)docset.Element).Id);
                        }

                        // Settings whose element no longer exists in any diagram are skipped and
                        // left in the list. Found settings are pruned in place, which changes the
                        // stored object.
                        if (find)
                        {
                            docset.Settings = validateElements(docset.Settings);
                            docSetting = docset;
                        }
                    }
                }

                foreach (Object obj in deleteProcessSetting)
                {
                    this.deleteSetting(obj);
                }
            }

            return docSetting;
        }
        
        /// <summary>
        /// Verifies if the project has documentation settings for the element selected
        /// </summary>
        /// <param name="settings">settings of the element selected (Diagram or Pool)</param>
        /// <returns>true if exist documentation settings</returns>
        public bool HaveDocumentationSettings(DocumentationSettings settings)
        {
            // This reads the property, so documentationSettings is created if it does not exist
            // yet.
            foreach (DocumentationSettings docset in DocumentationSettings)
            {
                if (docset.Element is BusinessProcessDiagram && settings.Element is BusinessProcessDiagram)
                {
                    if (((BusinessProcessDiagram)docset.Element).Id == ((BusinessProcessDiagram)settings.Element).Id)
                    {
                        if (docset.HaveElements())
                        {
                            return true;
                        }
                    }
                }
                else if (docset.Element is GraphicalElement && settings.Element is GraphicalElement)
                {
                    if (((GraphicalElement)docset.Element).Id == ((GraphicalElement)settings.Element).Id)
                    {
                        if (docset.HaveElements())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Gets a participant by an id
        /// </summary>
        /// <param name="id">Participant id</param>
        /// <returns>Participant with the id found</returns>
        public Participant GetParticipant(string id)
        {
            Participant participant = null;

            foreach (Participant part in Participants)
            {
                // The lookup compares id strings, so the format produced by ToString() has to
                // match the stored id text.
                if (part.Id.Id.ToString() == id)
                {
                    participant = part;
                    break;
                }
            }

            return participant;
        }

        /// <summary>
        /// Gets all the documents associated to all elements of the diagrams of the project
        /// </summary>
        /// <returns>Dictionary containing all the documents of the diagrams of the project</returns>
        public Dictionary<BPMNElement, List<AttachmentPropertyValue>> GetAttachments()
        {
            // The result maps each diagram element to its non-empty file, image or expression
            // values. Keys that no longer resolve to an element in any diagram are dropped.
            Dictionary<BPMNElement, List<AttachmentPropertyValue>> attachements = new Dictionary<BPMNElement, List<AttachmentPropertyValue>>();

            if (customProperties != null)
            {
                foreach (PrireNor.PM.CustomProperties.Element element in customProperties.Elements)
                {
                    foreach (CustomProperty cp in element.CustomProperties)
                    {
						if (cp.CustomPropertyType == CustomPropertyType.PROPERTY_FILE || cp.CustomPropertyType == CustomPropertyType.PROPERTY_IMAGE || cp.CustomPropertyType == CustomPropertyType.PROPERTY_EXPRESSION)
                        {
                            // Every stored value list is scanned once per matching custom property
                            // definition. Cast failures occur if a value tied to one of these
                            // property types is not an AttachmentPropertyValue.
                            foreach (System.Collections.DictionaryEntry prop in customProperties.ElementCustomProperties)
                            {
                                List<CustomPropertyValue> lista = ((List<CustomPropertyValue>)prop.Value);
                                List<AttachmentPropertyValue> ap = new List<AttachmentPropertyValue>();

                                foreach (CustomPropertyValue cpv in lista)
                                {
                                    if (cpv.CustomPropertyId.CompareTo(cp.Id) == 0 && !string.IsNullOrEmpty(((AttachmentPropertyValue)cpv).Content))
                                    {
                                        ap.Add(((AttachmentPropertyValue)cpv));
                                    }
                                }

                                if (ap.Count > 0)
                                {
                                    // The dictionary key is turned back into an Object id by its
                                    // string form, so it can be looked up across all diagrams.
                                    Object obj = new Object(prop.Key.ToString());

                                    BPMNElement elem1 = GetElement(obj);

                                    if (elem1 != null)
                                    {
                                        if (!attachements.ContainsKey(elem1))
                                        {
                                            //se insertan todos
                                            attachements.Add(elem1, ap);
                                        }
                                        else
                                        {
                                            //se revisa que agregan todos

                                            //se recorren los documentos que quiero agregar.
                                            foreach (AttachmentPropertyValue apv in ap)
                                            {
                                                //Verifico que no mentan los documentos
                                                if (attachements[elem1] != null && !attachements[elem1].Contains(apv))
                                                {
                                                    attachements[elem1].Add(apv);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return attachements;
        }

        public BusinessProcessDiagram getDiagram(string id)
        {
            // Reads the field directly. It returns the first diagram whose id string matches
            // exactly, using ordinal-culture CompareTo.
            foreach (BusinessProcessDiagram bpd in diagrams)
            {
                if (bpd.Id.ToString().CompareTo(id) == 0)
                {
                    return bpd;
                }
            }
            return null;
        }

        #region Private Methods
        /// <summary>
        /// Method to delete a setting
        /// </summary>
        /// <param name="id">Id of the pool whose settings are deleted</param>
        private void deleteSetting(Object id)
        {
            int index = 0;
            bool find = false;

            // Only the first pool entry with this id is removed. The id is compared with ==, so
            // the result depends on how Object defines that operator.
            foreach (DocumentationSettings setts in this.documentationSettings)
            {
                if (setts.Element is Pool && ((Pool)setts.Element).Id == id)
                {
                    find = true;
                    break;
                }

                index++;
            }

            if (find)
            {
                this.documentationSettings.RemoveAt(index);
            }
        }
        /// <summary>
        /// Method to validate the settings about the elements deleted
        /// </summary>
        /// <param name="list">List of settings</param>
        /// <returns>The list validated</returns>
        private List<ProcessDocSettings> validateElements(List<ProcessDocSettings> list)
        {
            List<ProcessDocSettings> newList = new List<ProcessDocSettings>();

            // Each process setting keeps only the elements that still exist in the live pool or
            // subprocess.
            foreach (ProcessDocSettings pds in list)
            {
                List<GraphicalElement> all = new List<GraphicalElement>();


                if (pds.Process is Pool)
                {
                    foreach (GraphicalElement ge in pds.Elements)
                    {
                        // The pool is looked up again for every element. If the pool is gone,
                        // every element is dropped.
                        Pool temp = this.getPool(((Pool)pds.Process).Id);

                        if (temp != null)
                        {
                            if (temp.ExistGraphicalElement(ge.Id))
                            {
                                all.Add(ge);
                            }
                        }
                    }
                }
                else if (pds.Process is EmbeddedSubProcess)
                {
                    foreach (GraphicalElement ge in pds.Elements)
                    {
                        if (ge != null)
                        {
                            EmbeddedSubProcess temp = this.getSubprocess(((EmbeddedSubProcess)pds.Process).Id);

                            if (temp != null)
                            {
                                GraphicalElement ge1 = temp.GetGraphicalElement(ge.Id);

                                if (ge1 != null)
                                {
                                    // Stores the live instance from the subprocess, not the saved
                                    // copy. Pool elements, by contrast, keep the saved instance.
                                    all.Add(ge1);
                                }
                            }
                        }
                    }
                }

                // A setting that already had no elements is dropped. A setting whose elements were
                // all pruned away is kept with an empty list.
                if (pds.Elements.Count > 0)
                {
                    pds.Elements = all;
                    newList.Add(pds);
                }
            }

            return newList;
        }
        /// <summary>
        /// Verifies if their exist a diagram with an id
        /// </summary>
        /// <param name="id">Diagram id</param>
        /// <returns>True if their exist</returns>
        private bool existDiagram(Object id)
        {
            foreach (BusinessProcessDiagram diag in diagrams)
            {
                if (diag.Id == id)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Verifies if their exist a pool with an id
        /// </summary>
        /// <param name="id">Pool id</param>
        /// <returns>True if their exist</returns>
        private bool existPool(Object id)
        {
            foreach (BusinessProcessDiagram diag in diagrams)
            {
                Pool temp = diag.GetPool(id);

                if (temp != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a pool by an id
        /// </summary>
        /// <param name="id">Pool id</param>
        /// <returns>Pool found if it exist</returns>
        private Pool getPool(Object id)
        {
            foreach (BusinessProcessDiagram diag in diagrams)
            {
                Pool temp = diag.GetPool(id);

                if (temp != null)
                {
                    return temp;
                }
            }

            return null;
        }

        /// <summary>
        /// Verifies if their exist a subprocess with an id
        /// </summary>
        /// <param name="id">Subprocess id</param>
        /// <returns>True if their exist</returns>
        private bool existSubprocess(Object id)
        {
            foreach (BusinessProcessDiagram diag in diagrams)
            {
                // Passing true asks for nested subprocesses as well. Only embedded subprocesses
                // can match.
                foreach (SubProcess subproc in diag.GetSubProcesses(true))
                {
                    if (subproc is EmbeddedSubProcess && subproc.Id == id)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a subprocess by an id
        /// </summary>
        /// <param name="id">Subprocess id</param>
        /// <returns>Subprocess found if it exist</returns>
        private EmbeddedSubProcess getSubprocess(Object id)
        {
            foreach (BusinessProcessDiagram diag in diagrams)
            {
                foreach (SubProcess subproc in diag.GetSubProcesses(true))
                {
                    if (subproc is EmbeddedSubProcess && subproc.Id == id)
                    {
                        return (EmbeddedSubProcess)subproc;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the element to an object
        /// </summary>
        /// <param name="obj">Object to process</param>
        /// <returns>Element that have that object id in some diagram</returns>
        private BPMNElement GetElement(Object obj)
        {
            foreach (BusinessProcessDiagram diag in diagrams)
            {
                // Diagrams are searched in collection order, and the first match wins.
                BPMNElement element = diag.GetElementRecursive(obj);

                if (element != null)
                {
                    return element;
                }
            }

            return null;
        }       
        #endregion

    }
}
