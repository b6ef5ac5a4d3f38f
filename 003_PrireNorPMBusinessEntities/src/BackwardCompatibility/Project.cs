/*
 * Holds the in-memory project model of the backward-compatibility layer: its diagrams,
 * participants, custom properties, actions, preferences and the older per-element documentation
 * settings. Id, ProjectPreferences, CustomProperties and ActionManager are created on first read,
 * while the collections are built in the constructor. AddOrReplaceDocumentationSettings stores
 * documentation settings in OldDocumentationSettings and raises the change flag.
 * GetDocumentationSettings reads them back after pruning elements that no longer exist, using the
 * private Exist and Get lookups that walk Diagrams. GetAttachments joins custom property
 * definitions with their values and maps each attachment to the diagram element that owns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.Actions;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility
{
    public class Project : IDiagramModel
    {
        #region Constants

        /// <summary>
        /// Constant for default diagram
        /// </summary>
        public const String DEFAULT_DIAGRAM_TEXT = "Default diagram";

        /// <summary>
        /// Constant for default diagram spanish version
        /// </summary>
        public const String DEFAULT_DIAGRAM_TEXT_ES = "Diagrama por defecto";

        /// <summary>
        /// Constant for temporal path
        /// </summary>
        public static string TEMP_PATH =
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PrireNorProcessModeler") + System.IO.Path.DirectorySeparatorChar;

        #endregion

        #region Variables

        /// <summary>
        /// The project identifier
        /// </summary>
        private Guid _id;

        /// <summary>
        /// The project name
        /// </summary>
        private string _name;

        /// <summary>
        /// Project path (file name)
        /// </summary>
        private string _path;

        /// <summary>
        /// Name of the company
        /// </summary>
        private String _companyName;

        /// <summary>
        /// Custom Properties manager
        /// </summary>
        private CustomPropertyManager _customProperties;

        /// <summary>
        /// The project preferences
        /// </summary>
        private ProjectPreferences _projectPreferences;

        /// <summary>
        /// Actions manager
        /// </summary>
        private ActionManager _actions;

        /// <summary>
        /// Conditions to change documentation settings
        /// </summary>
        private Boolean _changeDocumentationSettings = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the collections exposed through private setters, so callers can add to them at
        /// once without null checks; the lazily created members are left to their getters.
        /// </summary>
        public Project()
        {
            this.CustomArtifactTypes = new CustomArtifactTypeCollection();
            this.Diagrams = new PrireNor.PM.BusinessEntities.BusinessProcessDiagramCollection();
            this.OldDocumentationSettings = new List<DocumentationSettings>();
            this.Participants = new List<BPMN.Participant>();
            this.SelectedDiagramsInDocumentation = new List<string>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the project identifier.
        /// </summary>
        /// <value>The project identifier.</value>
        public Guid Id
        {
            // An empty id is replaced by a new Guid on the first read, so a project that was never
            // given an id keeps that one from then on; assigning Guid.Empty makes the next read
            // generate another.
            get
            {
                if (_id == Guid.Empty)
                    _id = Guid.NewGuid();

                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the project.
        /// </summary>
        /// <value>The name of the project.</value>
        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        public String Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the company.
        /// </summary>
        /// <value>The name of the company.</value>
        public String CompanyName
        {
            get
            {
                return _companyName;
            }
            set
            {
                _companyName = value;
            }
        }

        public PrireNor.PM.BusinessEntities.BusinessProcessDiagramCollection Diagrams { get; private set; }

        /// <summary>
        /// Returns project preferences.
        /// </summary>
        /// <value>The project preferences.</value>
        public ProjectPreferences ProjectPreferences
        {
            // Reading never returns null: a missing instance, including one cleared by setting
            // null, is replaced with a new default ProjectPreferences.
            get
            {
                if (_projectPreferences == null)
                    _projectPreferences = new ProjectPreferences();

                return _projectPreferences;
            }
            set
            {
                _projectPreferences = value;
            }
        }

        /// <summary>
        /// Gets or sets the custom properties.
        /// </summary>
        /// <value>The custom properties.</value>
        public CustomPropertyManager CustomProperties
        {
            // Same lazy pattern as ProjectPreferences: a null manager is replaced with an empty
            // CustomPropertyManager on read.
            get
            {
                if (_customProperties == null)
                    _customProperties = new CustomPropertyManager();

                return _customProperties;
            }
            set
            {
                _customProperties = value;
            }
        }

        public List<DocumentationSettings> OldDocumentationSettings { get; private set; }

        public List<BPMN.Participant> Participants { get; private set; }

        /// <summary>
        /// Builds a new list on every read holding only the diagrams whose IsOnlyOneProcess is
        /// true, so adding to or removing from the result leaves Diagrams unchanged.
        /// </summary>
        public List<BPMN.BusinessProcessDiagram> ProcessDiagrams
        {
            get
            {
                List<BPMN.BusinessProcessDiagram> ds = new List<BPMN.BusinessProcessDiagram>();
                foreach (BPMN.BusinessProcessDiagram diagram in this.Diagrams)
                {
                    if (diagram.IsOnlyOneProcess)
                    {
                        ds.Add(diagram);
                    }
                }
                return ds;
            }
        }

        public List<string> SelectedDiagramsInDocumentation { get; private set; }

        /// <summary>
        /// Gets or sets the action manager.
        /// </summary>
        /// <value>The action manager.</value>
        public ActionManager ActionManager
        {
            // Same lazy pattern: a null ActionManager is replaced with a new one on read.
            get
            {
                if (_actions == null)
                    _actions = new ActionManager();

                return _actions;
            }
            set
            {
                _actions = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [change documentation settings].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [change documentation settings]; otherwise, <c>false</c>.
        /// </value>
        public Boolean ChangeDocumentationSettings
        {
            // Raised by AddOrReplaceDocumentationSettings; nothing in this class lowers it, so it
            // stays true until a caller sets it back to false.
            get
            {
                return _changeDocumentationSettings;
            }
            set
            {
                _changeDocumentationSettings = value;
            }
        }

        public CustomArtifactTypeCollection CustomArtifactTypes { get; private set; }

        public ModelInfo ModelInfo { get; private set; }

        public Dictionary<string, CommentCollection> UserComments { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Adds or replaces the documentation settings.
        /// </summary>
        public void AddOrReplaceDocumentationSettings(BackwardCompatibility.CustomProperties.DocumentationSettings docSettings)
        {
			// The existing entry is found by comparing Element with ==, and only the first match
			// is used.
			Int32 foundIndex = -1;

            for (int i = 0; i < this.OldDocumentationSettings.Count; i++)
			{
				if (this.OldDocumentationSettings[i].Element == docSettings.Element)
				{
					foundIndex = i;
					break;
				}
            }

			// A new element is recorded only if it brings at least one process setting; an empty
			// one is dropped and the flag stays as it was.
			if (foundIndex == -1)
			{
				if (docSettings.Settings.Count > 0)
				{
					this.OldDocumentationSettings.Add(docSettings);
					_changeDocumentationSettings = true;
				}
			}
			else
			{
				// contProc indexes the incoming list in step with the stored one. A non-empty
				// incoming list with fewer entries than the stored one counts as a change.
				Int32 contProc = 0;
				// The loop walks the stored list, so extra entries at the end of a longer incoming
				// list are never compared. An empty incoming list skips every check and raises
				// nothing.
				foreach (ProcessDocSettings ds in this.OldDocumentationSettings[foundIndex].Settings)
				{
					if (docSettings.Settings.Count > 0)
					{
                        // Only a missing entry or a different element count marks the settings as
                        // changed. Same-size lists with different elements do not raise the flag.
                        if (contProc >= docSettings.Settings.Count ||
                            ds.Elements.Count != docSettings.Settings[contProc].Elements.Count)
						{
							_changeDocumentationSettings = true;
							break;
						}
					}
					contProc++;
				}

				// The stored entry is replaced whether or not a change was detected, even by an
				// incoming list with no settings.
				this.OldDocumentationSettings[foundIndex] = docSettings;
			}
        }

        /// <summary>
        /// Gets dictionary with the fileroutes of the attachments
        /// </summary>
        /// <returns>Dictionary with the attachments</returns>
        public Dictionary<BPMN.BPMNElement, List<AttachmentPropertyValue>> GetAttachments()
        {
			// Reads the field rather than the CustomProperties property, so no manager is created
			// here and an unset one yields an empty dictionary.
			var result = new Dictionary<BPMN.BPMNElement, List<AttachmentPropertyValue>>();
            if (_customProperties != null)
            {
                foreach (ElementPropertyDefinition elementPropertyDefinition in _customProperties.PropertyDefinitions)
                {
                    foreach (CustomProperty customProperty in elementPropertyDefinition.CustomProperties)
                    {
                        // These four property types are the ones that can carry attachments; Table
                        // is included because its cells may themselves be attachment values.
                        if (customProperty.CustomPropertyType == CustomPropertyType.FileEmbedded ||
                            customProperty.CustomPropertyType == CustomPropertyType.FileLinked ||
                            customProperty.CustomPropertyType == CustomPropertyType.Image ||
                            customProperty.CustomPropertyType == CustomPropertyType.Table)
                        {
                            // Every element's value set is scanned once per matching definition,
                            // so the work grows with definitions times value sets.
                            foreach (ElementPropertyValues elementPropertyValues in _customProperties.PropertyValues)
                            {
								// A fresh list per element and definition; it reaches the result
								// only if something was found.
								var attachments = new List<AttachmentPropertyValue>();
                                foreach (CustomPropertyValue property in elementPropertyValues.Values)
                                {
                                    // A value belongs to the current definition when CompareTo on
                                    // the ids returns 0.
                                    if (property.CustomPropertyId.CompareTo(customProperty.Id) == 0)
                                    {
                                        if (customProperty.CustomPropertyType == CustomPropertyType.Table)
                                        {
											// For a table, each row is enumerated as a sequence of
											// cell values, and only attachment cells with content
											// are kept.
											foreach (TableRowValues rowValues in property.TableValues)
                                            {
												foreach (CustomPropertyValue value in rowValues)
                                                {
													var av = value as AttachmentPropertyValue;
                                                    // Cells that are not AttachmentPropertyValue, or
                                                    // whose Content is null or empty, are skipped.
                                                    if (av != null && !String.IsNullOrEmpty(av.Content))
                                                    {
                                                        attachments.Add(av);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
											var aVal = property as AttachmentPropertyValue;
                                            if (aVal != null && !string.IsNullOrEmpty(aVal.Content))
                                            {
                                                attachments.Add(aVal);
                                            }
                                        }
                                    }
                                }
                                if (attachments.Count > 0)
                                {
									// The element is looked up across all diagrams; values of an
									// element no longer present in any diagram are dropped.
									var element = GetElement(elementPropertyValues.ElementId);
                                    if (element != null)
                                    {
                                        // One element can collect attachments under several
                                        // definitions, so later lists are merged into the first,
                                        // skipping any already present by Contains. Example:
                                        // element X with image [a] and file [b] ends as X: [a, b].
                                        if (!result.ContainsKey(element))
                                        {
                                            result.Add(element, attachments);
                                        }
                                        else
                                        {
                                            foreach (var attachment in attachments)
                                            {
                                                if (result[element] != null)
                                                {
                                                    if (!result[element].Contains(attachment))
                                                    {
                                                        result[element].Add(attachment);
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
            }
            return result;
        }

        /// <summary>
        /// Retrieves a BusinessProcessDiagram
        /// </summary>
        /// <param name="id">Guid of the diagram to retrive</param>
        /// <returns>If found returns the BusinessProcessDiagram, Otherwise it returns NULL.</returns>
        public BPMN.BusinessProcessDiagram GetDiagram(string id)
        {
            // Matches against the Guid's ToString text, the lowercase hyphenated form, so an id
            // given in another format or casing is not found; the first match wins.
            foreach (BPMN.BusinessProcessDiagram diagram in Diagrams)
            {
                if (diagram.Id.ToString().CompareTo(id) == 0)
                    return diagram;
            }
            return null;
        }

        /// <summary>
        /// Retrieves diagram documentation settings.
        /// </summary>
        /// <param name="objectId">The diagram identifier.</param>
        /// <returns></returns>
        public BackwardCompatibility.CustomProperties.DocumentationSettings GetDocumentationSettings(String objectId)
        {
            // Starts from an empty DocumentationSettings, which is what callers get when no stored
            // entry matches or its element has gone.
            BackwardCompatibility.CustomProperties.DocumentationSettings ds = new BackwardCompatibility.CustomProperties.DocumentationSettings();
            // Collects the pool ids named under a matching diagram entry. Their own standalone
            // entries are removed after the loop, because removing from OldDocumentationSettings
            // while enumerating it would throw.
            List<Guid> poolsDeleted = new List<Guid>();
            String guid;
            bool exists;

            foreach (BackwardCompatibility.CustomProperties.DocumentationSettings settings in this.OldDocumentationSettings)
            {
                guid = null;
                exists = false;

                // Only diagrams and graphical elements yield an id; for any other element guid
                // stays null and the entry is skipped.
                if (settings.Element is BPMN.BusinessProcessDiagram)
					guid = ((BPMN.BusinessProcessDiagram)settings.Element).Id.ToString();
				else if (settings.Element is BPMN.GraphicalElement)
					guid = ((BPMN.GraphicalElement)settings.Element).Id.ToString();

                if (!String.IsNullOrEmpty(guid) && String.Compare(guid, objectId) == 0)
                {
                    // The pools listed under a matching diagram entry are queued for deletion even
                    // when the diagram itself no longer exists.
                    if (settings.Element is BPMN.BusinessProcessDiagram)
                    {
                        exists = ExistDiagram(((BPMN.BusinessProcessDiagram)settings.Element).Id);
                        foreach (ProcessDocSettings pdocSetting in settings.Settings)
                        {
                            if (pdocSetting.Process is BPMN.Pool)
                                poolsDeleted.Add(pdocSetting.Process.Id);
                        }
                    }
                    else if (settings.Element is BPMN.Pool)
                        exists = ExistPool(((BPMN.Pool)settings.Element).Id);
                    else if (settings.Element is BPMN.EmbeddedSubProcess)
                        exists = ExistSubprocess(((BPMN.EmbeddedSubProcess)settings.Element).Id);

                    // A graphical element that is neither a Pool nor an EmbeddedSubProcess leaves
                    // exists false, so its entry is never returned.
                    if (exists)
                    {
                        // The stored entry is pruned in place, because its Settings list is
                        // replaced by the validated one and later calls see the result. The loop
                        // keeps going, so when several entries match, the last existing one is
                        // returned.
                        List<ProcessDocSettings> result = ValidateElements(settings.Settings);
                        settings.Settings.Clear();
                        if (result != null)
                        {
                            settings.Settings.AddRange(result);
                            result.Clear();
                        }
                        ds = settings;
                    }
                }
            }

            // Each call removes only the first pool entry carrying that id.
            foreach (Guid id in poolsDeleted)
                DeleteSetting(id);

            return ds;
        }

        /// <summary>
        /// Gets the participant.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public BPMN.Participant GetParticipant(string id)
        {
            // Returns the first participant whose Id text equals id under the ordinal,
            // case-sensitive string ==, or null.
            BPMN.Participant p = null;
            foreach (BPMN.Participant part in Participants)
            {
                if (part.Id.ToString() == id)
                {
                    p = part;
                    break;
                }
            }
            return p;
        }

        /// <summary>
        /// Gets the temp path.
        /// </summary>
        /// <returns></returns>
        public String GetTempPath()
        {
            // Reading Id here may generate it if still empty. The result is the
            // PrireNorProcessModeler folder under the system temp path followed by the id text;
            // nothing is created on disk.
            return System.IO.Path.Combine(TEMP_PATH, Id.ToString());
        }

        /// <summary>
        /// Checks whether documentation settings with elements exist for the element of the given settings
        /// </summary>
        /// <param name="settings"></param>
        /// <returns>true when such settings exist; otherwise, false</returns>
        public bool HaveDocumentationSettings(DocumentationSettings settings)
        {
            // An entry counts only when it is for the same kind of element with the same id and
            // HaveElements reports content; a matching entry without elements gives false.
            foreach (DocumentationSettings docSettings in OldDocumentationSettings)
            {
                if (docSettings.Element is BPMN.BusinessProcessDiagram && settings.Element is BPMN.BusinessProcessDiagram)
                {
                    if (((BPMN.BusinessProcessDiagram)docSettings.Element).Id == ((BPMN.BusinessProcessDiagram)settings.Element).Id
                            && docSettings.HaveElements())
                    {
                        return true;
                    }
                }
                else if (docSettings.Element is BPMN.GraphicalElement && settings.Element is BPMN.GraphicalElement)
                    if (((BPMN.GraphicalElement)docSettings.Element).Id == ((BPMN.GraphicalElement)settings.Element).Id
                       && docSettings.HaveElements())
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Deletes the settings.
        /// </summary>
        /// <param name="id">The id.</param>
        private void DeleteSetting(Guid id)
        {
            // pos is incremented only after the check, so on a break it holds the index of the
            // match; entries for non-pool elements still advance it.
            int pos = 0;
            bool founded = false;
            foreach (DocumentationSettings setting in this.OldDocumentationSettings)
            {
                if (setting.Element is BPMN.Pool)
                {
                    if (((BPMN.Pool)setting.Element).Id == id)
                    {
                        founded = true;
                        break;
                    }
                }
                pos++;
            }
            if (founded)
                this.OldDocumentationSettings.RemoveAt(pos);
        }

        /// <summary>
        /// Validates the elements if they exist in the process.
        /// </summary>
        /// <param name="list">The list.</param>
        private List<ProcessDocSettings> ValidateElements(List<ProcessDocSettings> list)
        {
            // Returns the same ProcessDocSettings objects with their Elements lists rewritten in
            // place, not copies.
            List<ProcessDocSettings> ds = new List<ProcessDocSettings>();
            List<BPMN.GraphicalElement> newList;
            BPMN.Pool pool;
            BPMN.EmbeddedSubProcess subprocess;
            BPMN.GraphicalElement element;
            bool exist;

            foreach (ProcessDocSettings settings in list)
            {
                newList = new List<BPMN.GraphicalElement>();

                // For a pool, the original element objects are kept if the pool still contains
                // their id. For an embedded subprocess, each element is replaced by the
                // subprocess's current instance. Any other process type keeps no elements.
                if (settings.Process is BPMN.Pool)
                {
                    foreach (BPMN.GraphicalElement el in settings.Elements)
                    {
                        exist = false;

                        // The pool is looked up again for every element; if it is gone, every
                        // element of this entry is dropped.
                        pool = GetPool(settings.Process.Id);
                        if (pool != null)
                            exist = pool.ExistGraphicalElement(el.Id);

                        if (exist)
                            newList.Add(el);
                    }
                }
                else if (settings.Process is BPMN.EmbeddedSubProcess)
                {
                    foreach (BPMN.GraphicalElement el in settings.Elements)
                    {
                        if (el != null)
                        {
                            subprocess = GetSubprocess(settings.Process.Id);
                            if (subprocess != null)
                            {
                                element = subprocess.GetGraphicalElement(el.Id);
                                if (element != null)
                                    newList.Add(element);
                            }
                        }
                    }
                }

                // The count is taken before the rewrite, so an entry that had no elements is left
                // out, while one whose elements all vanished is kept with an empty list. Example:
                // pool entry [a, b] with b deleted becomes [a].
                if (settings.Elements.Count > 0)
                {
                    settings.Elements.Clear();
                    settings.Elements.AddRange(newList);

                    ds.Add(settings);
                    // Only the scratch list is cleared; its elements were already copied into
                    // settings.Elements.
                    newList.Clear();
                }
            }

            return ds;
        }

        /// <summary>
        /// Exists diagram.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        private bool ExistDiagram(Guid id)
        {
            foreach (BPMN.BusinessProcessDiagram diagram in this.Diagrams)
            {
                if (diagram.Id == id)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Exists pool.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        private bool ExistPool(Guid id)
        {
            BPMN.Pool pool;
            foreach (BPMN.BusinessProcessDiagram diagram in this.Diagrams)
            {
                pool = diagram.GetPool(id);
                if (pool != null)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the pool.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        private BPMN.Pool GetPool(Guid id)
        {
            // Returns the first pool found in diagram order, or null when no diagram has one with
            // this id.
            BPMN.Pool pool;
            foreach (BPMN.BusinessProcessDiagram diagram in this.Diagrams)
            {
                pool = diagram.GetPool(id);
                if (pool != null)
                    return pool;
            }
            return null;
        }

        /// <summary>
        /// Exists subprocess.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        private bool ExistSubprocess(Guid id)
        {
            foreach (BPMN.BusinessProcessDiagram diagram in this.Diagrams)
            {
                // Only EmbeddedSubProcess instances count; any other subprocess type with the same
                // id is passed over.
                foreach (BPMN.SubProcess subprocess in diagram.GetSubProcesses(true))
                {
                    if (subprocess is BPMN.EmbeddedSubProcess)
                        if (subprocess.Id == id)
                            return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the subprocess.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        private BPMN.EmbeddedSubProcess GetSubprocess(Guid id)
        {
            foreach (BPMN.BusinessProcessDiagram diagram in this.Diagrams)
            {
                // Same search as ExistSubprocess, but returns the matching subprocess cast to
                // EmbeddedSubProcess, or null.
                foreach (BPMN.SubProcess subprocess in diagram.GetSubProcesses(true))
                {
                    if (subprocess is BPMN.EmbeddedSubProcess)
                        if (subprocess.Id == id)
                            return (BPMN.EmbeddedSubProcess)subprocess;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches each diagram with GetElementRecursive and returns the first hit, or null when
        /// no diagram holds the id; GetAttachments relies on that null to drop orphaned values.
        /// </summary>
        private BPMN.BPMNElement GetElement(Guid elementId)
        {
            BPMN.BPMNElement result;
            foreach (BPMN.BusinessProcessDiagram diagram in this.Diagrams)
            {
                result = diagram.GetElementRecursive(elementId);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        #endregion
    }
}
