/*
 * Holds per-type default sizes for BPMN diagram elements and saves them as DefaultElementsSize.xml
 * in the local user settings folder. It also offers font helpers that read the element font from
 * user preferences. The constructor loads the file at once, and a missing or unreadable file is
 * replaced by sizes read from freshly built elements and written back to disk.
 * GetDefaultElementSize maps an element to a size category and prefers the stored size over the
 * element's own default. GetMilestoneFontSize picks the entry after the current font size in a
 * fixed list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessLogic.Preferences;

namespace PrireNor.PM.BusinessLogic.General
{
	/// <summary>
	/// Keeps element configuration data.
	/// </summary>
	public class ElementConfigurationManager : IElementConfigurationManager
	{
		/// <summary>
		/// Created lazily by the DefaultBpmnElementSizeCollection getter, so reads through the
		/// property never see null. Dispose sets it back to null.
		/// </summary>
		private DefaultBpmnElementSizeCollection _defaultBpmnElementSizeCollection = null;

		/// <summary>
		/// Reference to preferences manager.
		/// </summary>
		private PreferencesManager _preferencesManager;

		/// <summary>
		/// Built on the first read of FontSizes. GetMilestoneFontSize reads this field directly
		/// only after a FontSizes call has filled it.
		/// </summary>
		private List<float> _fontSizes;
		/// <summary>
		/// Both loading and saving use this folder with the fixed file name
		/// DefaultElementsSize.xml.
		/// </summary>
		private string _path = Persistence.Preferences.Providers.UserSettingsProvider.LocalSettingsPath;

		#region Constructor

		/// <summary>
		/// Constructor of the ElementConfigurationManager class.
		/// </summary>
		/// <param name="preferencesManager">PreferencesManager</param>
		public ElementConfigurationManager (PreferencesManager preferencesManager)
		{
			_preferencesManager = preferencesManager;
			// Loading here can write to disk: if the file is missing or unreadable, defaults are
			// rebuilt and saved during construction.
			LoadDefaultBpmnElementSizeDefinition ();
		}

		#endregion Constructor

		#region Private functions

		/// <summary>
		/// Serializes the default BPMN element size definition.
		/// </summary>
		/// <returns>A XmlDocument object</returns>
		private XmlDocument SerializeDefaultBpmnElementSizeDefinitions ()
		{
			XmlDocument doc = new XmlDocument ();
			XmlSerializer serializer = new XmlSerializer (typeof (DefaultBpmnElementSizeCollection));
			using (MemoryStream memStream = new MemoryStream ()) {
				// Serializes through the property, so an empty collection is written rather than
				// nothing when the field is null.
				serializer.Serialize (memStream, this.DefaultBpmnElementSizeCollection);
				// Writing leaves the stream position at the end, so without rewinding ReadToEnd
				// would return an empty string and LoadXml would fail.
				memStream.Seek (0, SeekOrigin.Begin);

				using (StreamReader streamReader = new StreamReader (memStream)) {
					doc.LoadXml (streamReader.ReadToEnd ());
				}
			}

			return doc;
		}

		/// <summary>
		/// Deserializes the default BPMN element size definition.
		/// </summary>
		private void DeserializeDefaultBpmnElementSizeDefinition ()
		{
			string defaultElementSizeFile = Path.Combine (_path, "DefaultElementsSize.xml");
			if (File.Exists (defaultElementSizeFile)) {
				try {
					using (FileStream fileStream = new FileStream (defaultElementSizeFile, FileMode.Open, FileAccess.Read)) {
						XmlSerializer serializer = new XmlSerializer (typeof (DefaultBpmnElementSizeCollection));
						// If the file holds something other than this collection type, the as cast
						// yields null, and the getter later substitutes an empty collection.
						this.DefaultBpmnElementSizeCollection = serializer.Deserialize (fileStream) as DefaultBpmnElementSizeCollection;
					}
				} catch (System.Exception) {
					// Any exception while opening or deserializing, such as corrupt XML, is
					// swallowed, and the bad file is overwritten with rebuilt defaults.
					this.ResetBpmnElementDefaultSizeValues ();
					this.SaveDefaultBpmnElementSizeDefinition ();
				}
			} else {
				this.ResetBpmnElementDefaultSizeValues ();
				this.SaveDefaultBpmnElementSizeDefinition ();
			}
		}

		#endregion Private functions

		#region IElementConfigurationManager Members

		/// <summary>
		/// A collection of default element sizes defined by the user
		/// </summary>
		public DefaultBpmnElementSizeCollection DefaultBpmnElementSizeCollection {
			get {
				if (_defaultBpmnElementSizeCollection == null) {
					_defaultBpmnElementSizeCollection = new DefaultBpmnElementSizeCollection ();
				}

				return _defaultBpmnElementSizeCollection;
			}

			// Accepts null. The next get then creates a new empty collection.
			set { _defaultBpmnElementSizeCollection = value; }
		}

		/// <summary>
		/// Gets or sets the font used in bpmn elements.
		/// </summary>
		public Font ElementFont {
			// The font is not stored here but read from and written to the shared user
			// preferences, so changes are visible through the preferences manager.
			get { return this._preferencesManager.UserPrefs.DefaultElementFont; }
			set { this._preferencesManager.UserPrefs.DefaultElementFont = value; }
		}

		/// <summary>
		/// Gets the milestone font size.
		/// </summary>
		/// <value>
		/// The milestone font size.
		/// </value>
		public float MilestoneFontSize {
			get { return GetMilestoneFontSize (); }
		}

		/// <summary>
		/// Gets the font sizes.
		/// </summary>
		/// <value>
		/// The font sizes.
		/// </value>
		public List<float> FontSizes {
			get {
				if (_fontSizes == null) {
					// Kept ascending, because GetMilestoneFontSize treats the next index as the
					// next larger size.
					_fontSizes = new List<float> () { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28 };
				}
				return _fontSizes;
			}
		}

		/// <summary>
		/// Resets the bpmn element default size values.
		/// </summary>
		public void ResetBpmnElementDefaultSizeValues ()
		{
			// Clearing first keeps repeated resets from adding duplicate entries. Ten entries
			// follow, one per category, each sized from a new instance's
			// DefaultGraphicalProperties.
			this.DefaultBpmnElementSizeCollection.Clear ();

			//For Task
			var newElem = new DefaultBpmnElementSize ();
			newElem.ID = ElementSizeType.Task;
			newElem.ElementDefaultSize = new Task ().DefaultGraphicalProperties.Size;
			this.DefaultBpmnElementSizeCollection.Add (newElem);

			//For SubProcess
			newElem = new DefaultBpmnElementSize ();
			newElem.ID = ElementSizeType.SubProcess;
			newElem.ElementDefaultSize = new SubProcess ().DefaultGraphicalProperties.Size;
			this.DefaultBpmnElementSizeCollection.Add (newElem);

			//For StartEvent
			newElem = new DefaultBpmnElementSize ();
			// The Event category takes its size from a StartEvent, and GetDefaultElementSize
			// applies it to every Event.
			newElem.ID = ElementSizeType.Event;
			newElem.ElementDefaultSize = new StartEvent ().DefaultGraphicalProperties.Size;
			this.DefaultBpmnElementSizeCollection.Add (newElem);

			//For ExclusiveGateway
			newElem = new DefaultBpmnElementSize ();
			// The Gateway category takes its size from an ExclusiveGateway but serves all
			// gateways.
			newElem.ID = ElementSizeType.Gateway;
			newElem.ElementDefaultSize = new ExclusiveGateway ().DefaultGraphicalProperties.Size;
			this.DefaultBpmnElementSizeCollection.Add (newElem);

			//For DataObject
			newElem = new DefaultBpmnElementSize ();
			newElem.ID = ElementSizeType.DataObject;
			newElem.ElementDefaultSize = new DataObject ().DefaultGraphicalProperties.Size;
			this.DefaultBpmnElementSizeCollection.Add (newElem);

			//For DataStoreReference
			newElem = new DefaultBpmnElementSize ();
			newElem.ID = ElementSizeType.DataStore;
			newElem.ElementDefaultSize = new DataStoreReference ().DefaultGraphicalProperties.Size;
			this.DefaultBpmnElementSizeCollection.Add (newElem);

			//For Group
			newElem = new DefaultBpmnElementSize ();
			newElem.ID = ElementSizeType.ArtifactGroup;
			newElem.ElementDefaultSize = new Group ().DefaultGraphicalProperties.Size;
			this.DefaultBpmnElementSizeCollection.Add (newElem);

			//For TextAnnotation
			newElem = new DefaultBpmnElementSize ();
			newElem.ID = ElementSizeType.ArtifactAnnotation;
			newElem.ElementDefaultSize = new TextAnnotation ().DefaultGraphicalProperties.Size;
			this.DefaultBpmnElementSizeCollection.Add (newElem);

			//For Formatted Text
			newElem = new DefaultBpmnElementSize ();
			newElem.ID = ElementSizeType.ArtifactFormattedText;
			newElem.ElementDefaultSize = new FormattedTextArtifact ().DefaultGraphicalProperties.Size;
			this.DefaultBpmnElementSizeCollection.Add (newElem);

			//For Participant
			newElem = new DefaultBpmnElementSize ();
			newElem.ID = ElementSizeType.Participant;
			newElem.ElementDefaultSize = new Participant ().DefaultGraphicalProperties.Size;
			this.DefaultBpmnElementSizeCollection.Add (newElem);
		}

		/// <summary>
		/// Loads the default BPMN element size definition.
		/// </summary>
		public void LoadDefaultBpmnElementSizeDefinition ()
		{
			// Called from the constructor, and can be called again to reload the file and replace
			// the in-memory collection.
			this.DeserializeDefaultBpmnElementSizeDefinition ();
		}

		/// <summary>
		/// Saves the default BPMN element size definition.
		/// </summary>
		public void SaveDefaultBpmnElementSizeDefinition ()
		{
			string defaultElementSizeFile = Path.Combine (_path, "DefaultElementsSize.xml");
			if (!Directory.Exists (_path)) {
				Directory.CreateDirectory (_path);
			}

			if (File.Exists (defaultElementSizeFile)) {
				// Any existing file is removed before the new content is written in its place.
				File.Delete (defaultElementSizeFile);
			}

			using (FileStream fileStream = new FileStream (defaultElementSizeFile, FileMode.Create, FileAccess.Write)) {
				// Serialization happens inside the using block, so if it throws after the old file
				// was deleted, a new, possibly empty file is left behind.
				XmlDocument doc = this.SerializeDefaultBpmnElementSizeDefinitions ();
				doc.Save (fileStream);
			}
		}

		/// <summary>
		/// Gets the default BPMN element size.
		/// </summary>
		/// <param name="bpmnElement">The BPMN element.</param>
		/// <returns>A SizeF object</returns>
		public SizeF GetDefaultElementSize (GraphicalElementBase bpmnElement)
		{
			SizeF defaultSize = bpmnElement.DefaultGraphicalProperties.Size;
			// Stays 0 when no type test matches, and the lookup then uses that value as it is. In
			// the chain below, the first matching test wins, and SubProcess and CallActivity share
			// one category.
			ElementSizeType elemType = 0;

			if (bpmnElement is Event) {
				elemType = ElementSizeType.Event;
			} else if (bpmnElement is Task) {
				elemType = ElementSizeType.Task;
			} else if (bpmnElement is TextAnnotation) {
				elemType = ElementSizeType.ArtifactAnnotation;
			} else if (bpmnElement is FormattedTextArtifact) {
				elemType = ElementSizeType.ArtifactFormattedText;
			} else if (bpmnElement is Group) {
				elemType = ElementSizeType.ArtifactGroup;
			} else if (bpmnElement is DataObject) {
				elemType = ElementSizeType.DataObject;
			} else if (bpmnElement is DataStoreReference) {
				elemType = ElementSizeType.DataStore;
			} else if (bpmnElement is Gateway) {
				elemType = ElementSizeType.Gateway;
			} else if (bpmnElement is SubProcess || bpmnElement is CallActivity) {
				elemType = ElementSizeType.SubProcess;
			} else if (bpmnElement is Participant) {
				elemType = ElementSizeType.Participant;
			}

			// The getter never returns null, so only the Count test matters here. An empty
			// collection skips the lookup and keeps the element's own default size.
			if (this.DefaultBpmnElementSizeCollection != null
				&& this.DefaultBpmnElementSizeCollection.Count > 0) {
				DefaultBpmnElementSize defaultBpmnDefinition = (this.DefaultBpmnElementSizeCollection[elemType]);
				// A null lookup result also leaves the element's own default size in place.
				if (defaultBpmnDefinition != null) {
					defaultSize = defaultBpmnDefinition.ElementDefaultSize;
				}
			}

			return defaultSize;
		}

		/// <summary>
		/// Gets the milestone size on preferences.
		/// </summary>
		private float GetMilestoneFontSize ()
		{
			// IndexOf returns -1 when the font size is not in the list, which makes the position
			// 0. Examples: font size 10 gives index 2 and position 3, which is 11; size 9.5 gives
			// position 0, which is 8.
			int nextFontPos = this.FontSizes.IndexOf (this.ElementFont.Size) + 1;

			// Clamps at the end of the list. Size 28 gives position 13, which equals the count of
			// 13, so 28 is returned again. Reading _fontSizes directly is valid because the
			// FontSizes call above has already created it.
			float enlargedFont = nextFontPos >= _fontSizes.Count ? this.FontSizes [_fontSizes.Count - 1] : this.FontSizes [nextFontPos];
			return enlargedFont;
		}

		public void Dispose ()
		{
			// After disposal a later property read creates a fresh empty collection rather than
			// failing.
			if (this._defaultBpmnElementSizeCollection != null) {
				_defaultBpmnElementSizeCollection.Clear ();
				_defaultBpmnElementSizeCollection = null;
			}
		}

		#endregion IElementConfigurationManager Members
	}
}
