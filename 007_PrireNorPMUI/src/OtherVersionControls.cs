// Classes of another version that the callers in this part name, with only the members
// they call; no resources are added.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.UI.Controls.Common;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// Sends files through the default mail client (Simple MAPI)
    /// </summary>
    internal class MAPI
    {
        /// <summary>
        /// AddAttachment collects these paths. Nothing in this class clears the list, so each path
        /// is sent with every later SendMailPopup call.
        /// </summary>
        private readonly List<string> _attachments = new List<string>();

        public void AddAttachment(string path)
        {
            _attachments.Add(path);
        }

        public int SendMailPopup(string subject, string body)
        {
            // No recipients are set (recipCount stays 0), so the addressee is left for the user to
            // enter in the client's dialog.
            var message = new MapiMessage { subject = subject, noteText = body };
            int size = Marshal.SizeOf(typeof(MapiFileDesc));
            IntPtr files = IntPtr.Zero;
            if (_attachments.Count > 0)
            {
                // One unmanaged block holds all file descriptors back to back, since the native
                // call reads them as an array. With 3 attachments and a descriptor size of, say,
                // 24 bytes, the block is 72 bytes and the entries start at offsets 0, 24 and 48.
                files = Marshal.AllocHGlobal(size * _attachments.Count);
                for (int i = 0; i < _attachments.Count; i++)
                {
                    // Path is the full file path the client reads, while name is only the file
                    // name shown. Position -1 asks for no particular place in the body text.
                    var file = new MapiFileDesc { position = -1, path = _attachments[i], name = Path.GetFileName(_attachments[i]) };
                    // Passing false is right because the block is fresh from AllocHGlobal, so
                    // there is no older structure whose strings must be freed first.
                    Marshal.StructureToPtr(file, (IntPtr)((long)files + i * size), false);
                }
                message.files = files;
                message.fileCount = _attachments.Count;
            }
            // The native return code goes back to the caller unchanged. The finally block frees
            // the buffers whether the call returns or throws.
            try
            {
                // MAPI_LOGON_UI | MAPI_DIALOG
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, 0x00000001 | 0x00000008, 0);
            }
            finally
            {
                if (files != IntPtr.Zero)
                {
                    for (int i = 0; i < _attachments.Count; i++)
                    {
                        // DestroyStructure frees the ANSI strings that StructureToPtr allocated
                        // for each entry's path and name. FreeHGlobal then frees only the block
                        // itself, so both steps are needed to avoid a leak.
                        Marshal.DestroyStructure((IntPtr)((long)files + i * size), typeof(MapiFileDesc));
                    }
                    Marshal.FreeHGlobal(files);
                }
            }
        }

        /// <summary>
        /// MapiMessage is a class, so it is marshalled as a pointer to the structure, which is the
        /// form the native function takes for its message argument.
        /// </summary>
        [DllImport("MAPI32.DLL")]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// These fields must keep this order and these types. Sequential layout makes them mirror
        /// the native message structure field by field, and CharSet.Ansi marshals the strings as
        /// ANSI character pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        /// <summary>
        /// Mirrors the native file descriptor. Its marshalled size sets the stride used for the
        /// attachment block in SendMailPopup.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }
    }

    /// <summary>
    /// Start screen: raises one event per choice of the user
    /// </summary>
    internal class WelcomeScreen : UserControl
    {
        public event EventHandler CreateProject;
        public event EventHandler OpenProject;
        public event EventHandler OpenRecentProject;
        public event EventHandler Support;
        public event EventHandler SeeDemo;
        public event EventHandler LearnBpmn;

        /// <summary>
        /// Starts checked, so the screen shows again at the next start unless the user clears it.
        /// ShowAgain reads this value.
        /// </summary>
        private readonly CheckBox _showAgain = new CheckBox { Checked = true, Dock = DockStyle.Bottom };
        private readonly FlowLayoutPanel _links = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

        public WelcomeScreen()
        {
            // The checkbox is added after the filled panel, so it is docked first and takes the
            // bottom edge, and the links fill the space above it.
            Controls.Add(_links);
            Controls.Add(_showAgain);
            // The screen's own choices come first; the recent projects and examples follow them.
            Size = new Size(360, 240);
            BorderStyle = BorderStyle.FixedSingle;
            _showAgain.Text = "Show at start";
            // Each link gets a lambda that reads the event when clicked rather than now. At
            // construction no handler is subscribed yet, so passing the event's current value
            // would capture null.
            AddLink("Create a new model", null, () => CreateProject);
            AddLink("Open a model", null, () => OpenProject);
            AddLink("Support", null, () => Support);
            AddLink("See a demo", null, () => SeeDemo);
            AddLink("Learn BPMN", null, () => LearnBpmn);
        }

        public bool ShowAgain { get { return _showAgain.Checked; } }

        public string SelectedPath { get; private set; }

        /// <summary>
        /// A null list is ignored. Each path becomes a link labelled with its file name without
        /// extension, so a path ending in Sales.pm shows Sales.
        /// </summary>
        public void CreateRecentProjects(IEnumerable<string> recentProjects)
        {
            if (recentProjects == null) return;
            foreach (string path in recentProjects)
            {
                AddLink(Path.GetFileNameWithoutExtension(path), path, () => OpenRecentProject);
            }
        }

        /// <summary>
        /// Example files raise the same OpenRecentProject event as recent projects, so handlers
        /// open both alike through the path sender. A missing folder adds nothing, and an extension
        /// of .bpmn gives the pattern *.bpmn.
        /// </summary>
        public void CreateExamples(string folder, string extension)
        {
            if (!Directory.Exists(folder)) return;
            foreach (string path in Directory.GetFiles(folder, "*" + extension))
            {
                AddLink(Path.GetFileNameWithoutExtension(path), path, () => OpenRecentProject);
            }
        }

        /// <summary>
        /// Links are created disabled, so no choice can be clicked until this runs. It enables only
        /// the links that exist at the call, not links added later.
        /// </summary>
        public void EnabledLinks()
        {
            foreach (Control link in _links.Controls) link.Enabled = true;
        }

        private void AddLink(string text, string path, Func<EventHandler> handler)
        {
            // For the fixed choices the path is null, so a click resets SelectedPath to null and
            // the screen itself becomes the sender. An event with no subscriber is skipped.
            var link = new LinkLabel { Text = text, AutoSize = true, Enabled = false };
            // A recent project's or an example's link raises its event with the file's path as the sender, as the window reads it.
            link.LinkClicked += (s, e) => { SelectedPath = path; var h = handler(); if (h != null) h((object)path ?? this, EventArgs.Empty); };
            _links.Controls.Add(link);
        }
    }

    /// <summary>
    /// Upgrades a model of an older version; keeps a copy of the original file first
    /// </summary>
    internal class ModelUpgrader
    {
        public string BackupFileName { get; private set; }

        public void UpgradeModel(DiagramModel model, IPersistenceManager<DiagramModel, ElementType> persistenceManager)
        {
            // The backup sits next to the model with .bak appended, so Plan.pm becomes
            // Plan.pm.bak, and an older backup is overwritten. If the model file is absent, the
            // name is still set but nothing is copied.
            BackupFileName = model.Path + ".bak";
            if (File.Exists(model.Path))
            {
                File.Copy(model.Path, BackupFileName, true);
            }
        }
    }

    /// <summary>
    /// Lets the user choose between two versions of a diagram in conflict
    /// </summary>
    internal class DiagramConflictSolver : UserControl, IValidable
    {
        /// <summary>
        /// Both radio buttons end up in the same table, so checking one clears the other. The first
        /// starts checked, so a choice always exists.
        /// </summary>
        private readonly RadioButton[] _choices = { new RadioButton { Checked = true }, new RadioButton() };
        private readonly CheckBox[] _saveCopies = { new CheckBox(), new CheckBox() };
        private Collaboration[] _diagrams;

        /// <summary>
        /// Returns a new snapshot array on each read, with indices 0 and 1 matching the two
        /// diagrams.
        /// </summary>
        public bool[] SaveCopyValues { get { return new[] { _saveCopies[0].Checked, _saveCopies[1].Checked }; } }

        /// <summary>
        /// Null until SetDiagrams runs. After that it returns the first diagram when its button is
        /// checked and the second in every other case.
        /// </summary>
        public Collaboration SelectedDiagram { get { return _diagrams == null ? null : _diagrams[_choices[0].Checked ? 0 : 1]; } }

        /// <summary>
        /// All four arrays must hold at least two items, indexed 0 and 1 for the two versions. Each
        /// column shows the image in row 0, the choice in row 1 and the save-copy box in row 2.
        /// </summary>
        public void SetDiagrams(DiagramModel model, Collaboration[] diagrams, bool[] saveCopyValues, Image[] images)
        {
            _diagrams = diagrams;
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
            for (int i = 0; i < 2; i++)
            {
                _choices[i].Text = diagrams[i].Name;
                _saveCopies[i].Checked = saveCopyValues[i];
                table.Controls.Add(new PictureBox { Image = images[i], SizeMode = PictureBoxSizeMode.Zoom, Dock = DockStyle.Fill }, i, 0);
                table.Controls.Add(_choices[i], i, 1);
                table.Controls.Add(_saveCopies[i], i, 2);
            }
            Controls.Add(table);
        }

        /// <summary>
        /// Holds whenever either button is checked, which the default selection makes true from the
        /// start.
        /// </summary>
        public bool Validate()
        {
            return _choices[0].Checked || _choices[1].Checked;
        }

        public bool CanCancel()
        {
            // The user can only leave by confirming a choice.
            return false;
        }
    }

    /// <summary>
    /// Settings of the running application
    /// </summary>
    internal static class ApplicationSettings
    {
        // The release version is the product version of the running application.
        public static string ReleaseVersion { get { return Application.ProductVersion; } }
    }

    /// <summary>
    /// Shows who holds the lock of a diagram and since when
    /// </summary>
    internal class DiagramLockInfo : UserControl
    {
        private readonly Label _info = new Label { Dock = DockStyle.Fill };
        private Collaboration _diagram;

        public DiagramLockInfo()
        {
            Controls.Add(_info);
        }

        public PrireNor.PM.BusinessLogic.ElementManager ElementManager { get; set; }

        /// <summary>
        /// Setting the diagram refreshes the label at once. It shows UserName (LockDate) when the
        /// diagram is locked, and is empty for a null diagram, missing lock info or an unlocked
        /// diagram.
        /// </summary>
        public Collaboration Diagram
        {
            get { return _diagram; }
            set
            {
                _diagram = value;
                LockInfo lockInfo = value == null ? null : value.LockInfo;
                _info.Text = lockInfo != null && lockInfo.IsLocked
                    ? string.Format("{0} ({1})", lockInfo.UserName, lockInfo.LockDate)
                    : string.Empty;
            }
        }
    }

    /// <summary>
    /// Loads and saves the custom artifact types of the user (an XML file in the application data folder)
    /// </summary>
    internal class CustomArtifactTypeManager : ICustomArtifactTypeManager
    {
        /// <summary>
        /// Resolves to a PrireNor folder under the user's roaming application data folder and is
        /// computed once per process.
        /// </summary>
        private static readonly string DefaultPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrireNor", "CustomArtifactTypes.xml");

        private CustomArtifactTypeCollection _customArtifactTypes;

        /// <summary>
        /// Loads on first read. After Dispose clears the cache, the next read loads from disk
        /// again.
        /// </summary>
        public CustomArtifactTypeCollection CustomArtifactTypes
        {
            get
            {
                if (_customArtifactTypes == null)
                    LoadCustomArtifactTypes();
                return _customArtifactTypes;
            }
        }

        public void LoadCustomArtifactTypes()
        {
            // A missing file gives an empty collection rather than an error. A file that is
            // present but unreadable lets the serializer's exception propagate to the caller.
            _customArtifactTypes = File.Exists(DefaultPath) ? LoadCustomArtifactTypesFromFile(DefaultPath) : new CustomArtifactTypeCollection();
        }

        /// <summary>
        /// Matches types by Id. New types are appended, and a match is replaced at its own index
        /// when overrideExisting is true and kept otherwise. If two imported types share an Id, the
        /// first is added and the second then counts as existing. Nothing is saved here.
        /// </summary>
        public void Import(CustomArtifactTypeCollection collectionToImport, bool overrideExisting)
        {
            foreach (CustomArtifactType type in collectionToImport)
            {
                CustomArtifactType existing = CustomArtifactTypes[type.Id];
                if (existing == null)
                {
                    CustomArtifactTypes.Add(type);
                }
                else if (overrideExisting)
                {
                    CustomArtifactTypes[CustomArtifactTypes.IndexOf(existing)] = type;
                }
            }
        }

        public CustomArtifactTypeCollection LoadCustomArtifactTypesFromFile(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return (CustomArtifactTypeCollection)new XmlSerializer(typeof(CustomArtifactTypeCollection)).Deserialize(stream);
            }
        }

        public void SaveCustomArtifactTypes()
        {
            // The folder may not exist on the first save, and CreateDirectory does nothing if it
            // already does.
            Directory.CreateDirectory(Path.GetDirectoryName(DefaultPath));
            SaveCustomArtifactTypesToFile(DefaultPath, CustomArtifactTypes);
        }

        public void SaveCustomArtifactTypesToFile(string fileName, CustomArtifactTypeCollection customArtifactTypes)
        {
            // File.Create truncates an existing file, so afterwards the file holds only the given
            // collection.
            using (var stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(CustomArtifactTypeCollection)).Serialize(stream, customArtifactTypes);
            }
        }

        /// <summary>
        /// Only drops the cached collection and writes nothing, so unsaved changes are lost and the
        /// next read reloads the file.
        /// </summary>
        public void Dispose()
        {
            _customArtifactTypes = null;
        }
    }

    /// <summary>
    /// File formats the modeler asks the persistence manager to write
    /// </summary>
    internal enum PersistenceFileFormat
    {
        // The original value is unknown; the save dialog's filter index (3) is used.
        ArchitectComments = 3
    }
}
