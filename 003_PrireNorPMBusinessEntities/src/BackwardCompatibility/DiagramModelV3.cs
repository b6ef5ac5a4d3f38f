using System;
using System.Collections.Generic;
using System.IO;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using System.Drawing;
using PrireNor.PM.BusinessEntities.User;
using Category = PrireNor.PM.BusinessEntities.User.Category;
using PrireNor.PM.BusinessEntities.Util;
using Newtonsoft.Json.Linq;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility
{
    /// <summary>
    /// Class that holds a diagram.
    /// </summary>
    public class DiagramModelV3:IDiagramModel
    {
        #region Constants

        /// <summary>
        /// Shared base folder for every model's temporary files; it ends with a separator, and
        /// GetTempPath adds the model Id below it so two open models never share a folder.
        /// </summary>
        public static string TEMP_PATH = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BPM") + System.IO.Path.DirectorySeparatorChar;
        public const string DEFAULT_DIAGRAM_TEXT = "Default diagram";
        public const string DEFAULT_DIAGRAM_TEXT_ES = "Diagrama por defecto";

        #endregion

        #region Fields

        Guid _id;
        PrintingPreferences _printPreferences;
        DocumentationSettings _documentationSettingsCollection;
        UserInfoCollection _users;
        List<Category> _categories;

        #endregion

        #region Constructors

        /// <summary>
        /// All collection-valued properties are created here and have private setters, so callers
        /// can rely on them never being null.
        /// </summary>
        public DiagramModelV3()
        {
            CustomArtifactTypes = new CustomArtifactTypeCollection();
            Diagrams = new BusinessProcessDiagramCollection();
            ModelInfo = new ModelInfo();            
            Participants = new ElementCollection<Participant>();
            PresentationActions = new ActionsHolder();
            UserPreferences = new ModelUserPreferences();
            ExtendedAttributes = new ExtendedAttributesHolder<ElementType>();
            // Keys are user names compared through StringEqualityComparer, so how two names count
            // as the same user is decided by that comparer rather than by default ordinal
            // equality.
            UserComments = new Dictionary<string, CommentCollection>(new StringEqualityComparer());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Available categories for comments
        /// </summary>
        public List<Category> CommentCategories
        {
            get
            {
                // The list is created lazily, and an emptied list is filled again on the next read
                // with one category per CommentCategory value.
                if (_categories == null)
                {
                    _categories = new List<Category>();
                }

                if (_categories.Count == 0)
                {
                    Category category;

                    // One Category per enum value, in enum order, with the value stored as the
                    // category color.
                    foreach (CommentCategory item in Enum.GetValues(typeof(CommentCategory)))
                    {
                        category = new Category();
                        category.Color = item;
                        _categories.Add(category);
                    }
                }

                return _categories;
            }
        }

        /// <summary>
        /// Gets the list of diagrams.
        /// </summary>
        public BusinessProcessDiagramCollection Diagrams
        {
            get;
            private set;
        }

        public DocumentationSettings DocumentationSettings
        {
            get
            {
                // Never returns null: a null assigned through the setter is replaced by fresh
                // default settings on the next read.
                if (_documentationSettingsCollection == null)
                {
                    _documentationSettingsCollection = new DocumentationSettings();
                }

                return _documentationSettingsCollection;
            }
            set
            {
                _documentationSettingsCollection = value;
            }
        }

        /// <summary>
        /// Gets the list of process extended attribute definitions
        /// </summary>
        public ExtendedAttributesHolder<ElementType> ExtendedAttributes
        {
            get;
            private set;
        }

        /// <summary>
        /// Diagram id
        /// </summary>
        public Guid Id
        {
            get
            {
                // An empty Guid is treated as unassigned, and the first read generates and keeps a
                // new id. Assigning Guid.Empty therefore makes the next read produce a different
                // id.
                if (_id == Guid.Empty)
                {
                    _id = Guid.NewGuid();
                }
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the diagram.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the file path of the diagram.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the name of the company that the diagram model belongs to.
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets the list of participants.
        /// </summary>
        public ElementCollection<Participant> Participants
        {
            get;
            private set;
        }

        /// <summary>
        /// List of custom artifact types
        /// </summary>
        public CustomArtifactTypeCollection CustomArtifactTypes
        {
            get;
            private set;
        }

        /// <summary>
        /// List of actions to be taken during presentation
        /// </summary>
        public ActionsHolder PresentationActions
        {
            get;
            private set;
        }

        /// <summary>
        /// Printing preferences for the model.
        /// </summary>
        public PrintingPreferences PrintPreferences
        {
            // Lazily created, so a null assigned through the setter is replaced by fresh default
            // preferences on the next read.
            get
            {
                if (_printPreferences == null)
                {
                    _printPreferences = new PrintingPreferences();
                }

                return _printPreferences;
            }
            set
            {
                _printPreferences = value;
            }
        }

        /// <summary>
        /// General model information.
        /// </summary>
        public ModelInfo ModelInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the diagram's user preferences.
        /// </summary>
        public ModelUserPreferences UserPreferences
        {
            get;
            private set;
        }

        /// <summary>
        /// Users comments collection. User comes first i.e. UserName1:Comment1|Comment2, UserName2: Comment...;
        /// </summary>
        public Dictionary<string, CommentCollection> UserComments
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the collection of related users to model.
        /// </summary>
        public UserInfoCollection Users
        {
            get
            {
                // Created on first access; there is no setter, so the collection is only changed
                // in place.
                if (_users == null)
                {
                    _users = new UserInfoCollection();
                }

                return _users;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds and gets the diagram's temporary folder.
        /// </summary>
        public string GetTempPath()
        {
            // Reading Id here can assign the model a new id if none was set, which fixes the
            // folder name from then on.
            return System.IO.Path.Combine(DiagramModelV3.TEMP_PATH, Id.ToString());
        }

        /// <summary>
        /// Gets the pool with the specified id.
        /// </summary>
        public Pool GetPool(Guid id)
        {
            // Returns the first match in diagram order, or null when no diagram holds the pool or
            // there are no diagrams.
            Pool result = null;
            foreach (BusinessProcessDiagram diagram in Diagrams)
            {
                result = diagram.GetPool(id);
                if (result != null)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the subprocess with the specified id
        /// </summary>
        public EmbeddedSubProcess GetSubprocess(Guid id)
        {
            foreach (BusinessProcessDiagram diagram in Diagrams)
            {
                // The true argument is passed to GetSubProcesses for every diagram; only embedded
                // subprocesses can match, so other subprocess kinds with the same id are ignored.
                foreach (SubProcess process in diagram.GetSubProcesses(true))
                {
                    if (process is EmbeddedSubProcess && process.Id == id)
                    {
                        return (EmbeddedSubProcess)process;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a copy of the model without all the diagrams content.
        /// </summary>
        public DiagramModelV3 QuickClone()
        {
            // Only Name, Path, ModelInfo and the custom artifact types are carried over. Id,
            // participants, diagrams, comments, preferences and attributes start fresh, and the
            // clone gets its own Id on first read.
            DiagramModelV3 model = new DiagramModelV3();
            model.Name = this.Name;
            model.Path = this.Path;
            model.ModelInfo.CopyFrom(this.ModelInfo);
            //Copy the custom artifact types
            model.CustomArtifactTypes.AddRange(this.CustomArtifactTypes);

            return model;
        }

        #endregion
    }
}
