/*
 * Holds a whole process model: its diagrams, comment categories, users and preferences, resources,
 * extended attributes, documentation and printing settings, custom artifact types and per-user
 * comments. The constructor creates each of these collections and settings objects and gives the
 * model a fresh Guid, so a new instance has no null in those properties. Most of them have private
 * setters and keep that instance. The Id also names the model's own folder under a shared
 * temporary directory. QuickClone builds a new model and copies only the name, path, model info
 * and custom artifact types into it.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessEntities.Actions;
using System.IO;

namespace PrireNor.PM.BusinessEntities
{
    public class DiagramModel : IDiagramModel
    {
        /// <summary>
        /// Shared base folder: the system temp path plus a BPM2 subfolder, ending in a directory
        /// separator. Assigning this field changes the base used by every model's GetTempPath.
        /// </summary>
        public static string TEMP_PATH = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BPM2") + System.IO.Path.DirectorySeparatorChar;

        /// <summary>
        /// Backing field for PrintPreferences. The getter replaces a null value with a new
        /// instance.
        /// </summary>
        private PrintingPreferences _printPreferences;

        public DiagramModel()
        {
            CommentCategories = new List<Category>();
            CustomArtifactTypes = new CustomArtifactTypeCollection();
            Diagrams = new CollaborationCollection();
            Id = Guid.NewGuid();
            ModelInfo = new ModelInfo();
            Users = new UserInfoCollection();
            // Keys of the per-user comment dictionary are matched with StringEqualityComparer, not
            // the default string comparer.
            UserComments = new Dictionary<string, CommentCollection>(new StringEqualityComparer());
            UserPreferences = new ModelUserPreferences();
            DocumentationSettings = new DocumentationSettings();
            Resources = new ElementCollection<Resource>();
			ExtendedAttributes = new ExtendedAttributesHolder<ElementType>();
            PrintPreferences = new PrintingPreferences();

            PresentationActions = new ActionsHolder();
            // This call must come after CommentCategories is created, because it adds to that
            // list.
            InitializeCommentCategories();
        }

        #region Cross cutting implementation
        private void InitializeCommentCategories()
        {
            // Adds one Category per CommentCategory enum value, in the order Enum.GetValues
            // returns them, and sets its Color to that value. The list starts empty, so a new
            // model has one category per value.
            foreach (CommentCategory category in Enum.GetValues(typeof(CommentCategory)))
            {
                Category categoriesCol = new Category();
                categoriesCol.Color = category;
                CommentCategories.Add(categoriesCol);
            }
        }

        #endregion
        #region IDiagramModel Members
        /// <summary>
        /// Gets the collection of diagrams.
        /// </summary>
        /// <value>The collection of diagrams.</value>
        public CollaborationCollection Diagrams { get; private set; }

        /// <summary>
        /// Gets the collection of comments categories.
        /// </summary>
        /// <value>The collection of comments categories.</value>
        public List<Category> CommentCategories { get; private set; }
        #region Printing
        /// <summary>
        /// Gets or sets the printing preferences.
        /// </summary>
        public PrintingPreferences PrintPreferences
        {
            get
            {
                // Recreates the preferences after they have been set to null, so readers never get
                // null.
                if (_printPreferences == null)
                {
                    _printPreferences = new PrintingPreferences(); ;
                }

                return _printPreferences;
            }
            set
            {
                _printPreferences = value;
            }
        }
        #endregion
        #region Users
        public ModelUserPreferences UserPreferences { get; private set; }
        public UserInfoCollection Users { get; private set; }
        #endregion

        /// <summary>
        /// Gets the collection of resources
        /// </summary>
        public ElementCollection<BPMN20.Resource> Resources { get; private set; }

        /// <summary>
        /// Gets or sets the extended attributes.
        /// </summary>
        /// <value>The extended attributes.</value>
        public ExtendedAttributesHolder<ElementType> ExtendedAttributes { get; private set; }
        #region Documentation
        public DocumentationSettings DocumentationSettings { get; private set; }
        public ActionsHolder PresentationActions { get; private set; }

        #endregion
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string CompanyName { get; set; }
        public CustomArtifactTypeCollection CustomArtifactTypes { get; private set; }
        public ModelInfo ModelInfo { get; private set; }
        public Dictionary<string, CommentCollection> UserComments { get; private set; }

        #endregion
        #region Public methods
        /// <summary>
        /// Gets the temporary path where resources of this model are located.
        /// </summary>
        /// <returns>Path to the temporary directory</returns>
        public string GetTempPath()
        {
            // Example: with TEMP_PATH set to /tmp/BPM2/ and an Id g, the result is /tmp/BPM2/
            // followed by g in the default hyphenated Guid format.
            return System.IO.Path.Combine(DiagramModel.TEMP_PATH, this.Id.ToString());
        }

        /// <summary>
        /// Returns a quick clone of this model. The clone does not contain most of it's properties.
        /// </summary>
        /// <returns>Clone of this instance</returns>
        public DiagramModel QuickClone()
        {
            // Starts from a new model, so the clone gets its own new Id and fresh empty
            // collections. Comments, users, diagrams and the other settings are not carried over.
            DiagramModel clone = new DiagramModel();
            clone.Name = this.Name;
            clone.Path = this.Path;
            // Fills the clone's own ModelInfo instance, since that property's setter is private.
            clone.ModelInfo.CopyFrom(this.ModelInfo);
            // AddRange copies references to the same CustomArtifactType objects. Changing one
            // through the clone also changes it in the source model.
            clone.CustomArtifactTypes.AddRange(this.CustomArtifactTypes);
            return clone;
        }
        #endregion
    }
}
