using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.Persistence.Providers;
using Newtonsoft.Json;

namespace PrireNor.PM.Persistence
{
	/// <summary>
	/// Utility methods related to model persistence
	/// </summary>
	public static class PersistenceUtil
	{
		/// <summary>
		/// Public and mutable, so a change here affects every later copy. The total wait is roughly
		/// (value - 1) * 100 ms.
		/// </summary>
		public static int ReadWriteFileRetries = 20;

		#region Collaboration methods
        
        /// <summary>
		/// Returns the collaboration diagram path in file system
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="diagramId">Diagram Id</param>
		/// <returns>Diagram path</returns>
		public static string GetCollaborationDiagramFilePath(DiagramModel model, Guid diagramId)
		{
			// Only collaboration models store diagrams as separate files next to the model.
			if(!model.ModelInfo.IsInCollaboration)
			{
				throw new ApplicationException("Invalid call to GetCollaborationDiagramFilePath()");
			}

			// The model folder sits beside the model file and has the same name without the
			// extension. Example: "C:\M\Proc.bpmc" gives "C:\M\Proc".
			string modelFolder = Path.Combine(Path.GetDirectoryName(model.Path),
				Path.GetFileNameWithoutExtension(model.Path));

			// Example: "C:\M\Proc\" + diagramId + ".diag".
			return Path.Combine(modelFolder, diagramId + ModelFileNames.DiagramFileExtension);
		}

		/// <summary>
		/// Returns the diagram lock file path in file system
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="diagramId">Diagram Id</param>
		/// <returns>Diagram path</returns>
		public static string GetCollaborationDiagramLockFilePath(DiagramModel model, Guid diagramId)
		{
			if(!model.ModelInfo.IsInCollaboration)
			{
				// The message names GetCollaborationDiagramFilePath even though this method builds
				// the lock path.
				throw new ApplicationException("Invalid call to GetCollaborationDiagramFilePath()");
			}

			string modelFolder = Path.Combine(Path.GetDirectoryName(model.Path),
				Path.GetFileNameWithoutExtension(model.Path));

			// The lock file shares the diagram's base name, with ".lock" as its extension.
			return Path.Combine(modelFolder, diagramId + ModelFileNames.DiagramLockFileExtension);
		}

		/// <summary>
		/// Returns the collaboration special folder path
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="specialFolder">Special folder</param>
		/// <returns>Folder path</returns>
		public static string GetCollaborationFolderPath(DiagramModel model, ModelerSpecialFolder specialFolder)
		{
			// Same model-folder rule as the diagram paths. The method does not check
			// IsInCollaboration.
			string modelFolder = Path.Combine(Path.GetDirectoryName(model.Path),
				Path.GetFileNameWithoutExtension(model.Path));

			switch (specialFolder)
			{
				case ModelerSpecialFolder.Artifacts:
					return Path.Combine(modelFolder, ModelFileNames.PrireNorArtifactsFolderName);

				case ModelerSpecialFolder.DefaultUser:
					return Path.Combine(Path.Combine(modelFolder, ModelFileNames.UsersFolderName), ModelFileNames.DefaultUserFolderName);

				case ModelerSpecialFolder.Documentation:
					return Path.Combine(modelFolder, ModelFileNames.DocumentationFolderName);

				case ModelerSpecialFolder.HeaderFooterImages:
					// Nested under the default user folder,
					// "<modelFolder>\Users\Default\ImagesHeaderFooter".
					return Path.Combine(GetCollaborationFolderPath(model, ModelerSpecialFolder.DefaultUser),
						ModelFileNames.HeaderFooterImagesFolderName);

				case ModelerSpecialFolder.Participants:
					// Participants and Categories resolve to file paths rather than folders, even
					// though the method returns folder paths.
					return Path.Combine(modelFolder, ModelFileNames.ParticipantsFileName);

				case ModelerSpecialFolder.Users:
					return Path.Combine(modelFolder, ModelFileNames.UsersFolderName);

				case ModelerSpecialFolder.Categories:
					return Path.Combine(modelFolder, ModelFileNames.CategoriesFileName);                    
			}

			// Notifications and TempModelFiles have no collaboration location and end up here.
			throw new NotImplementedException(string.Format
				("GetCollaborationFolderPath method not implemented for special \"{0}\" folder", specialFolder.ToString()));
		}

		/// <summary>
		/// Return the path
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="specialFolder">special folder</param>
		/// <param name="createFolder">if should create the folder</param>
		/// <returns>collaboration folder</returns>
		public static string GetCollaborationFolderPath(DiagramModel model, ModelerSpecialFolder specialFolder, bool createFolder)
		{
			string path = GetCollaborationFolderPath(model, specialFolder);
			// Creating the folder also creates any missing parents. It is skipped when the path
			// already exists.
			if (createFolder && !Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		#endregion

		#region Folders

		/// <summary>
		/// Returns the special folder path
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="specialFolder">Special folder</param>
		/// <returns>Folder path</returns>
		public static string GetFolderPath(DiagramModel model, ModelerSpecialFolder specialFolder)
		{
			// Local models resolve every special location under the model's temp path, not next to
			// the model file.
			switch (specialFolder)
			{
				case ModelerSpecialFolder.Artifacts:
					return Path.Combine(model.GetTempPath(), ModelFileNames.PrireNorArtifactsFolderName);

				case ModelerSpecialFolder.DefaultUser:
					return Path.Combine(Path.Combine(model.GetTempPath(), ModelFileNames.UsersFolderName), ModelFileNames.DefaultUserFolderName);

				case ModelerSpecialFolder.Documentation:
					return Path.Combine(model.GetTempPath(), ModelFileNames.DocumentationFolderName);

				case ModelerSpecialFolder.HeaderFooterImages:
					return Path.Combine(GetFolderPath(model, ModelerSpecialFolder.DefaultUser), ModelFileNames.HeaderFooterImagesFolderName);

				// Notifications, Participants and Categories give file paths. Passing
				// createFolder=true for them would create a directory with the file's name.
				case ModelerSpecialFolder.Notifications:
					return Path.Combine(model.GetTempPath(), ModelFileNames.NotificationsFileName);

				case ModelerSpecialFolder.Participants:
					return Path.Combine(model.GetTempPath(), ModelFileNames.ParticipantsFileName);

				case ModelerSpecialFolder.TempModelFiles:
					return Path.Combine(model.GetTempPath(), ModelFileNames.TempModelFilesFolder);

				case ModelerSpecialFolder.Users:
					return Path.Combine(model.GetTempPath(), ModelFileNames.UsersFolderName);

				case ModelerSpecialFolder.Categories:
					return Path.Combine(model.GetTempPath(), ModelFileNames.CategoriesFileName);
			}

			throw new NotImplementedException(string.Format("GetFolderPath method not implemented for special \"{0}\" folder", specialFolder.ToString()));
		}

		/// <summary>
		/// Return the path
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="specialFolder">special folder</param>
		/// <param name="createFolder">if should create the folder</param>
		/// <returns>collaboration folder</returns>
		public static string GetFolderPath(DiagramModel model, ModelerSpecialFolder specialFolder, bool createFolder)
		{
			string path = GetFolderPath(model, specialFolder);
			if (createFolder && !Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		/// <summary>
		/// Returns the special folder path
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="diagramId">Diagram Id</param>
		/// <param name="specialFolder">Special folder</param>
		/// <returns>Folder path</returns>
		public static string GetFolderPath(DiagramModel model, Guid diagramId, ModelerSpecialFolder specialFolder)
		{
			switch (specialFolder)
			{
				case ModelerSpecialFolder.Actions:
					// Per-diagram locations live in a subfolder named after the diagram Guid.
					// Example: "<temp>\<diagramId>\Actions".
					return Path.Combine(model.GetTempPath(), Path.Combine(diagramId.ToString(), ModelFileNames.ActionsFolderName));

				case ModelerSpecialFolder.Attachments:
					return Path.Combine(model.GetTempPath(), Path.Combine(diagramId.ToString(), ModelFileNames.AttachedFilesFolderName));

				case ModelerSpecialFolder.Diagram:
					return Path.Combine(model.GetTempPath(), diagramId.ToString());

                case ModelerSpecialFolder.ImageArtifactImages:
                    return Path.Combine(model.GetTempPath(), Path.Combine(diagramId.ToString(), ModelFileNames.ImageArtifactImagesFolderName));
			}

			// Only Actions, Attachments, Diagram and ImageArtifactImages are valid with a diagram
			// Id.
			throw new NotImplementedException(string.Format("GetFolderPath method not implemented for special \"{0}\" folder", specialFolder.ToString()));
		}

		/// <summary>
		/// Return the path
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="diagramId">Diagram Id</param>
		/// <param name="specialFolder">special folder</param>
		/// <param name="createFolder">if should create the folder</param>
		/// <returns>collaboration folder</returns>
		public static string GetFolderPath(DiagramModel model, Guid diagramId, ModelerSpecialFolder specialFolder, bool createFolder)
		{
			string path = GetFolderPath(model, diagramId, specialFolder);
			if (createFolder && !Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		/// <summary>
		/// Returns a new temp folder
		/// </summary>
		/// <returns>Temp new folder</returns>
		public static string GetNewTempFolder()
		{
			// The name comes from a fresh Guid, so an existing folder is unlikely. If one exists
			// it is wiped before being recreated empty.
			string tempFolder = Path.Combine(DiagramModel.TEMP_PATH, Guid.NewGuid().ToString());

			if (Directory.Exists(tempFolder))
			{
				Directory.Delete(tempFolder, true);
			}

			Directory.CreateDirectory(tempFolder);

			return tempFolder;
		}

		/// <summary>
		/// Returns user collaboration folder
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="userName">User name</param>
		/// <param name="createFolders">If we should create the folders</param>
		/// <returns>User folder</returns>
		public static string GetUserCollaborationFolderPath(DiagramModel model, string userName, bool createFolders)
		{
			// When createFolders is false, the returned path may not exist on disk.
			string usersFolderPath = GetCollaborationFolderPath(model, ModelerSpecialFolder.Users);

			if (!Directory.Exists(usersFolderPath))
			{
				if (createFolders)
				{
					Directory.CreateDirectory(usersFolderPath);
				}
			}

			// userName is joined as it is. A rooted userName replaces the users folder path
			// completely.
			string path = Path.Combine(usersFolderPath, userName);

			if (!Directory.Exists(path))
			{
				if (createFolders)
				{
					Directory.CreateDirectory(path);
				}
			}

			return path;
		}
        
        #endregion

        /// <summary>
		/// Returns user folder
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="userName">User name</param>
		/// <param name="createFolders">If we should create the folders</param>
		/// <returns>User folder</returns>
		public static string GetUserFolderPath(DiagramModel model, string userName, bool createFolders)
		{
			// Creates the Users folder first when requested, so the user subfolder can be added
			// under it.
			string path = GetFolderPath(model, ModelerSpecialFolder.Users, createFolders);
			path = Path.Combine(path, userName);

			if (createFolders && !Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		/// <summary>
		/// Change Attributes Values Content
		/// </summary>
		/// <param name="model"> DiagramModel</param>
		/// <param name="diagramFolder"> Diagram Folder </param>
		/// <param name="diagram">The diagram for which the attributes values attachment paths should be reviewed</param>
		public static void ChangeAttributeValuesContent(DiagramModel model, Collaboration diagram, string diagramFolder)
		{
			if (model != null && diagram != null)
			{
				// Diagrams without stored attribute values are left untouched.
				if (!model.ExtendedAttributes.Values.ContainsKey(diagram.Id))
				{
					return;
				}

				// Attachments resolve to "<diagramFolder>\Files".
				string filesFolder = Path.Combine(diagramFolder, ModelFileNames.AttachedFilesFolderName);
				DiagramAttributeValues values = model.ExtendedAttributes.Values[diagram.Id];

				foreach (ElementAttributeValues elementValues in values)
				{
					ChangeAttributeValuesContent(model, elementValues.Values, filesFolder);
				}
			}
		}

		/// <summary>
		/// Change Actions Content
		/// </summary>
		/// <param name="model"> DiagramModel</param>
		/// <param name="diagramId">Diagram Id</param>
		public static void ChangePresentationActionsContent(DiagramModel model, Guid diagramId)
		{
			if (model != null)
			{
				DiagramActions diagramActions = model.PresentationActions.GetDiagramActions(diagramId);
				// The actions folder path is computed but not created here.
				string actionsFolder = GetFolderPath(model, diagramId, ModelerSpecialFolder.Actions);

				foreach (PresentationAction action in diagramActions)
				{
					// Only TextForViewer actions of type Image or File carry a file path. The path
					// is reduced to its file name and re-rooted in this diagram's actions folder.
					if (action.TypeValue == ActionTypeValue.TextForViewer)
					{
						if (action.Type == ActionType.Image || action.Type == ActionType.File)
						{
							if (action.Content != null)
							{
								action.Content = Path.Combine(actionsFolder, Path.GetFileName(action.Content));
							}
							else
							{
								// A null content is normalised to empty so later code does not
								// meet null.
								action.Content = string.Empty;
							}
						}
					}
				}
			}
		}

		#region Private Methods

		/// <summary>
		/// Change Attributes Values Content
		/// </summary>
		/// <param name="model">Diagram model</param>
		/// <param name="values">Extended attribute values</param>
		/// <param name="filesFolder">folde</param>
		private static void ChangeAttributeValuesContent(DiagramModel model, ExtendedAttributeValueCollection values, string filesFolder)
		{
			// Null or empty collections are skipped. Nested table values are also reached through
			// recursion.
			if (model != null && values != null && values.Count > 0)
			{
				//save external attributes
				List<ExtendedAttributeValue> extAttributes = new List<ExtendedAttributeValue>();
				foreach (ExtendedAttributeValue value in values)
				{
					if (value is AttachmentAttributeValue)
					{
						AttachmentAttributeValue attValue = (AttachmentAttributeValue)value;

						if (attValue.Content != null)
						{
							// Attachments of the ExternalFile type keep their path untouched. A
							// definition that comes back null also leaves the value unchanged.
							ExtendedAttribute<ElementType> attribute = model.ExtendedAttributes.Definitions[attValue.ExtendedAttributeId];
							if (attribute != null && attribute.AttributeType != ExtendedAttributeType.ExternalFile)
							{
								string[] paths = attValue.Content.Split('\\');

								if (paths != null && paths.Length >= 2)
								{
									// Rebuilds the path from the last two segments of the stored
									// Content, split on '\', under this diagram's files folder.
									// Example: "C:\old\Files\abc\doc.pdf" becomes filesFolder +
									// "\abc\doc.pdf". Content with no '\' is left as it is.
									attValue.Content = Path.Combine(filesFolder, paths[paths.Length - 2] + '\\' + paths[paths.Length - 1]);
								}

								// Attachments whose repointed file is missing are only collected
								// here. They are removed after the loop, because removing from the
								// collection while enumerating it would throw.
								if (!File.Exists(attValue.Content))
								{
									extAttributes.Add(value);
								}
							}
						}
					}

					if ((value.TableValues != null) && (value.TableValues.Count > 0))
					{
						foreach (TableRowValues rowdata in value.TableValues)
						{
							// Each table row is copied into a temporary collection so that the
							// recursive call can drop missing attachments from it. Row cells that
							// are no longer in the copy are then removed from the real row.
							ExtendedAttributeValueCollection subValues = new ExtendedAttributeValueCollection();
							foreach (ExtendedAttributeValue att in rowdata)
							{
								subValues.Add(att);
							}

							ChangeAttributeValuesContent(model, subValues, filesFolder);

							//some are removed
							foreach (ExtendedAttributeValue att in rowdata.ToArray())
							{
								if (!subValues.Contains(att))
								{
									rowdata.Remove(att);
								}
							}
						}
					}
				}

				//remove all excluded attributes
				foreach (ExtendedAttributeValue value in extAttributes)
				{
					if (values.Contains(value))
					{
						values.Remove(value);
					}
				}
			}
		}

		#endregion

		#region Util Methods

		/// <summary>
		/// Deserializes an object from json
		/// </summary>
		/// <typeparam name="T">Target object type</typeparam>
		/// <param name="jsonFileName">File Name</param>        
		/// <returns>The deserialized object</returns>
		[DebuggerHidden]
		public static T DeserializeFromJSon<T>(string jsonFileName)
		{
			using (StreamReader readFile = new StreamReader(jsonFileName))
			{
				return JsonConvert.DeserializeObject<T>(readFile.ReadToEnd());
			}
		}

		/// <summary>
		/// Deserializes an object from xml
		/// </summary>
		[DebuggerHidden]
		public static T DeserializeFromXml<T>(string xmlFileName)
		{
			// Opens for reading with FileShare.Read, so other readers can run at the same time but
			// writers are blocked.
			using (Stream xmlStream = new FileStream(xmlFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				return (T)serializer.Deserialize(xmlStream);
			}
		}

		/// <summary>
		/// Deserializes an object from xml
		/// </summary>
		[DebuggerHidden]
		public static T DeserializeFromXmlString<T>(string xml)
		{
			// The string is encoded as UTF-8 before parsing, so non-ASCII text in the XML is kept.
			byte[] bytesXml = Encoding.UTF8.GetBytes(xml);
			using (Stream xmlStream = new MemoryStream(bytesXml))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				return (T)serializer.Deserialize(xmlStream);
			}
		}

		/// <summary>
		/// Serializes an object to json
		/// </summary>
		[DebuggerHidden]
		public static void SerializeToJson<T>(T serializeObject, string fileName)
		{
			using (StreamWriter modelFile = new StreamWriter(fileName))
			{
				// Null members are left out of the JSON. On reading back they keep the defaults of
				// the target type.
				var json = JsonConvert.SerializeObject(serializeObject, Newtonsoft.Json.Formatting.Indented, 
                    new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

				modelFile.Write(json);
			}
		}

		/// <summary>
		/// Serializes an object to xml
		/// </summary>
		[DebuggerHidden]
		public static void SerializeToXml<T>(T serializeObject, string fileName)
		{
			// FileMode.Create truncates an existing file. FileShare.None blocks other readers
			// while it is being written.
			using (Stream xmlStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				serializer.Serialize(xmlStream, serializeObject);
			}
		}

		/// <summary>
		/// Serializes an object to an XmlDocument
		/// </summary>
		[DebuggerHidden]
		public static XmlDocument SerializeToXmlDocument<T>(T serializeObject)
		{
			XmlDocument xmlDoc = new XmlDocument();
			using (MemoryStream xmlStream = new MemoryStream())
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				serializer.Serialize(xmlStream, serializeObject);
				// Rewinds the stream to the start so the reader sees the whole serialized output.
				xmlStream.Seek(0, SeekOrigin.Begin);

				StreamReader reader = new StreamReader(xmlStream);
				xmlDoc.LoadXml(reader.ReadToEnd());
			}

			return xmlDoc;
		}

		/// <summary>
		/// Serializes an object to an XmlDocument
		/// </summary>
		[DebuggerHidden]
		public static XmlDocument SerializeToXmlDocument<T>(T serializeObject, XmlSerializerNamespaces ns)
		{
			XmlDocument xmlDoc = new XmlDocument();
			using (MemoryStream xmlStream = new MemoryStream())
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				serializer.Serialize(xmlStream, serializeObject, ns);
				xmlStream.Seek(0, SeekOrigin.Begin);

				StreamReader reader = new StreamReader(xmlStream);
				xmlDoc.LoadXml(reader.ReadToEnd());
			}

			return xmlDoc;
		}

		/// <summary>
		/// Copy a file from a location to another
		/// </summary>
		/// <param name="sourceFileName">Source file name</param>
		/// <param name="destFileName">Destination file name</param>
		public static void CopyFileRetry(string sourceFileName, string destFileName)
		{
			// A missing source is not an error. The call returns without copying anything.
			if (!File.Exists(sourceFileName))
			{
				return;
			}

			// Tries at most ReadWriteFileRetries times, with a 100 ms pause between tries. With
			// the default of 20 this gives up after about 2 seconds and rethrows the last
			// exception. If ReadWriteFileRetries is 0 or less, the copy is silently skipped.
			for (int i = 0; i < ReadWriteFileRetries; i++)
			{
				try
				{
					File.Copy(sourceFileName, destFileName, true);
				}
				catch (Exception)
				{
					if (i == ReadWriteFileRetries - 1)
					{
						throw;
					}

					Thread.Sleep(100);
					continue;
				}
				// Reached only after a copy succeeds. It ends the retry loop.
				break;
			}
		}

		/// <summary>
		/// Copy a folder from a location to another
		/// </summary>
		/// <param name="sourceFolder">Source folder</param>
		/// <param name="destFolder">Destination folder</param>
		public static void CopyFolder(string sourceFolder, string destFolder)
		{
			if (!Directory.Exists(sourceFolder))
			{
				return;
			}

			// Creates the destination if it is missing. Existing files with the same names are
			// overwritten.
			if (!Directory.Exists(destFolder))
			{
				Directory.CreateDirectory(destFolder);
			}

			string[] files = Directory.GetFiles(sourceFolder);
			foreach (string file in files)
			{
				string name = Path.GetFileName(file);
				string dest = Path.Combine(destFolder, name);
				CopyFileRetry(file, dest);
			}

			string[] folders = Directory.GetDirectories(sourceFolder);
			foreach (string folder in folders)
			{
				string name = Path.GetFileName(folder);
				string dest = Path.Combine(destFolder, name);
				// Recurses into every subfolder, so the whole tree is copied.
				CopyFolder(folder, dest);
			}
		}

		/// <summary>
		/// Determines if a file has a modeler extensiojn
		/// </summary>
		/// <param name="fileName">File name</param>
		/// <returns>Has modeler extension</returns>
		public static bool HasModelerExtension(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return false;
			}

			string extension = Path.GetExtension(fileName);

			if (!string.IsNullOrEmpty(extension))
			{
				// The lower-cased extension is compared ordinally against the two constants, so
				// ".BPM" also matches. The constants themselves must stay lowercase.
				if (string.Compare(extension.ToLower(), ModelFileNames.BPMModelExtension) == 0 ||
					string.Compare(extension.ToLower(), ModelFileNames.CollaborationModelExtension) == 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Determines if a file cannot be read
		/// </summary>
		/// <param name="fileName">File name</param>
		/// <returns>true if the file is locked</returns>
		public static bool IsFileLocked(string fileName)
		{
			try
			{
				// Attempts to open the file and causes an IOException 
				// if the file is in use
				FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
				stream.Close();
			}
			catch (IOException ioException)
			{
				// Check if it's a sharing violation or a lock violation HRESULT: 0x80070020 or 0x80070021
				int errorCode = Marshal.GetHRForException(ioException) & ((1 << 16) - 1);
				if (errorCode == 32 || errorCode == 33)
				{
					return true;
				}
			}

			return false;
		}

        /// <summary>
		/// Persist an image using PNG format ( as IE won't still support it :( ) but keeps the
        /// transparency when saved
        /// 
        /// http://support.microsoft.com/kb/319061/
		/// </summary>
        /// <param name="bitmap"> not null image </param>
		/// <param name="fileName">File name</param>
		public static void PersistBitmap(Bitmap bitmap, string fileName)
		{
			PersistBitmap(bitmap, fileName, ImageFormat.Png);
		}

		/// <summary>
		/// Persist an image using the specified format
		/// </summary>
		/// <param name="bitmap"> not null image </param>
		/// <param name="fileName">File name</param>
		/// <param name="imageFormat">Image Format</param>
		/// <remarks>The bitmap object should be previously initialized</remarks>
		public static void PersistBitmap(Bitmap bitmap, string fileName, ImageFormat imageFormat)
		{
			// A null bitmap is silently ignored, and no file is written.
			if (bitmap != null)
			{
				// If fileName has no directory part, this is null or empty and Directory.Exists
				// returns false. CreateDirectory would then throw.
				string path = Path.GetDirectoryName(fileName);
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				
				// Image must have the same size of the diagram
				using (Bitmap image = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppPArgb))
				{
					Graphics graphics = Graphics.FromImage(image);
					graphics.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
						new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
					graphics.Dispose();

					// This is a reference comparison against the shared ImageFormat.Jpeg instance.
					// A separately constructed Jpeg ImageFormat would skip the flattening.
					if (imageFormat == ImageFormat.Jpeg)
					{
						// Some native applications will not show the transparency in images
						// Jpeg format doesn't have transparency, replace transparency with white color
						for (int x = 0; x < image.Width; x++)
						{
							for (int y = 0; y < image.Height; y++)
							{
								Color pix = image.GetPixel(x, y);
								// Fully transparent pixels become opaque white. All other pixels
								// keep their RGB and are forced to alpha 255, so partial
								// transparency is dropped instead of blended.
								if (pix.A == 0)
								{
									image.SetPixel(x, y, Color.FromArgb(255, Color.White));
								}
								else
								{
									image.SetPixel(x, y, Color.FromArgb(255, pix));
								}
							}
						}
					}

					using (MemoryStream stream = new MemoryStream())
					{
						using (FileStream outStream = File.Create(fileName))
						{
							// Encodes into memory first and then copies the bytes to the file.
							// File.Create has already truncated any existing file.
							image.Save(stream, imageFormat);
							stream.WriteTo(outStream);
							outStream.Close();
						}

						stream.Close();
					}
				}
			}
		}

        /// <summary>
        /// Removes the special characters that may cause side effects when serializing or deserializing
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string RemoveSpecialCharacters(string text)
        {
            if(text != null)
            {
                // These characters are removed rather than replaced, so the result can be shorter
                // or empty. Null is passed through unchanged.
                text = text.Replace("/", string.Empty);
                text = text.Replace(":", string.Empty);
                text = text.Replace("*", string.Empty);
                text = text.Replace("?", string.Empty);
                text = text.Replace("\"", string.Empty);
                text = text.Replace("<", string.Empty);
                text = text.Replace(">", string.Empty);
                text = text.Replace("|", string.Empty);
                text = text.Replace("~", string.Empty);
                text = text.Replace("#", string.Empty);
                text = text.Replace("%", string.Empty);
                text = text.Replace("{", string.Empty);
                text = text.Replace("}", string.Empty);
            }

            return text;
        }
		#endregion

		#region Sub Classes

		/// <summary>
		/// Class with file and folder names.
		/// </summary>
		public sealed class ModelFileNames
		{
            #region Folder names

            public const string ActionsFolderName = "Actions";
			public const string AttachedFilesFolderName = "Files";
			/// <summary>
			/// These names form the on-disk layout of models. Renaming one would stop existing
			/// models from resolving.
			/// </summary>
			public const string BackupFolderName = "__Backup";
			public const string PrireNorArtifactsFolderName = "PrireNorArtifacts";
			public const string CADIFolderName = "CADI";
            public const string CustomArtifactTypesImagesFolder = "CustomArtifactDefinitionsImages";
			public const string DefaultUserFolderName = "Default";
			public const string DictionariesFolderName = "Dictionaries";
			public const string DocumentationFolderName = "Documentation";
			public const string HeaderFooterImagesFolderName = "ImagesHeaderFooter";
			public const string ImageArtifactImagesFolderName = "ImageArtifactImages";
			public const string UsersFolderName = "Users";
			public const string TempModelFilesFolder = "Tmp";

			#endregion

			#region File names

			public const string ActionsFileName = "Actions.xml";
			public const string BPMModelInfoFileName = "ModelInfo.xml";
			public const string BpmnDefaultElementsSizeFile = "DefaultElementsSize.xml";
			public const string CategoriesFileName = "Categories.xml";
            public const string CustomArtifactTypesFile = "CustomArtifactDefinitions.xml";
			public const string DiagramFileName = "Diagram.xml";
			public const string DocumentationSettingsFileName = "DocumentationSettings.xml";
			public const string ExtendedAttributeValuesFileName = "ExtendedAttributeValues.xml";
			public const string NotificationsFileName = "Notifications.json";
			public const string ParticipantsFileName = "Participants.xml";
			public const string PreferencesBppFileName = "Preferences.bpp";
			public const string PrintingPreferencesFileName = "PrintingPreferences.xml";
			public const string BPSimDataFileName = "BPSimData.xml";
			public const string BPSimDataResultFileName = "BPSimDataResult.xml";
			public const string ThumbnailFileName = "Thumbnail.png";
			public const string UserCommentsFileName = "Comments.xml";
			public const string UserInfoFileName = "UserInfo.xml";
			public const string UserPreferencesFileName = "UserPreferences.xml";
			public const string WatermarkImageFileName = "Watermark.png";

			#endregion

			#region File Extensions

			public const string AttributeOrderFileExtension = ".order";
			/// <summary>
			/// Keep these lowercase, because HasModelerExtension compares them against lower-cased
			/// input.
			/// </summary>
			public const string BPMModelExtension = ".bpm";
			public const string CollaborationModelExtension = ".bpmc";
			public const string DiagramFileExtension = ".diag";
			public const string DiagramLockFileExtension = ".lock";
			
			#endregion
		}

        #endregion
    }
}
