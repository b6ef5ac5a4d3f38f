/*
 * Stores catalog objects as folders on disk and reads them back. Each object lives in a folder
 * named after its type and id under the catalog root, or nested inside its parent's folder. The
 * folder holds the content in Name.cont, References.xml, Indexes.xml, Localization.xml and an
 * {id}.parent file. The in-memory parent/child index is shared by every operation: lookups by id
 * use it to find the type and the parent chain, and from those the folder path. Saving registers
 * the object in that index, and deleting removes the object's children before the object itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.MD.PersistenceServices.Catalog.FileCatalog;
using Prirenor.Injection.Attributes;
using LifetimeScopeType = Prirenor.Injection.Attributes.LifetimeScopeType;
using Path = System.IO.Path;

namespace Prirenor.MD.PersistenceServices.Catalog
{
	/// <summary>
	/// Registered as a singleton, so a single index instance is shared by all callers of this
	/// persister.
	/// </summary>
	[DefaultInterfaceImplementation( Type = typeof( ITransactionPersister ), LifetimeScope = LifetimeScopeType.Singleton )]
	public class FileCatalogPersister : ITransactionPersister, ICatalogPersister
	{
		#region Public Constants

		public const string ReferenceFileName = "References.xml";
		public const string IndexesFileName = "Indexes.xml";
		public const string LocalizationFileName = "Localization.xml";
		/// <summary>
		/// Format for the parent marker file; the placeholder is filled with the object's own id,
		/// not the parent's.
		/// </summary>
		public const string ParentFileName = "{0}.parent";

		#endregion

		#region Private Fields		
		/// <summary>
		/// Maps each object id to its type and its parent id and type; folder paths, by-id loads
		/// and child lookups all depend on it.
		/// </summary>
		private ParentChildDictionary _parentChildren;
		private FileCatalogConfiguration _configuration;
		#endregion

		#region Home

		public FileCatalogPersister()
		{
			_configuration = new FileCatalogConfiguration();
			_parentChildren = new ParentChildDictionary( _configuration.FileCatalogFolder );
		}

		#endregion

		/// <summary>
		/// Clears the catalog folder and then builds a fresh index over it, so entries for the
		/// removed objects don't stay in memory.
		/// </summary>
		public void Reset()
		{
			CleanDirectory( new DirectoryInfo( _configuration.FileCatalogFolder ) );
			_parentChildren = new ParentChildDictionary(_configuration.FileCatalogFolder);
		}

		/// <summary>
		/// The tree is emptied depth-first: each subfolder is cleaned before it is deleted, so no
		/// folder is deleted while it still has content. The root folder itself is kept.
		/// </summary>
		private static void CleanDirectory(DirectoryInfo di)
		{
			if (di == null || !Directory.Exists(di.FullName))
				return;               

			foreach (var fi in di.GetFileSystemInfos())
			{
				CleanDirectory(fi as DirectoryInfo);
				fi.Delete();
			}

			WaitForDirectoryToBecomeEmpty(di);
		}

		/// <summary>
		/// Polls up to five times, sleeping 0, 50, 100, 150 and 200 ms (at most 500 ms), and writes
		/// the path plus the attempt number to the console. If the folder is still not empty, it
		/// returns without error.
		/// </summary>
		private static void WaitForDirectoryToBecomeEmpty(DirectoryInfo di)
		{
			for (int i = 0; i < 5; i++)
			{
				if (di.GetFileSystemInfos().Length == 0)
					break;
				Console.WriteLine(di.FullName+i);
				Thread.Sleep(50*i);
			}
		}

		#region Save

		public void Save(CatalogObject catalogObject)
		{
			//This is so because the interface CatalogPersister inherits from this one
			SaveObject(catalogObject);
		}

		#endregion

		#region Delete

		/// <summary>
		/// Ids not present in the index are ignored without error.
		/// </summary>
		public void Delete(Guid id)
		{
			CatalogParentChild parentChild = _parentChildren.Get(id);

			if ( parentChild != null )
			{
				Objects type = (Objects) Enum.Parse(typeof (Objects), parentChild.ObjectType);
				Delete(type, id);
			}
		}

		/// <summary>
		/// Children are deleted first, while this object is still indexed, so their nested folder
		/// paths still resolve under it.
		/// </summary>
		public void Delete(Objects type, Guid id)
		{
			DeleteChildren(type, id);
            
			// The folder path must be computed before DeleteParentInformation removes the index
			// entry, because the path depends on the parent recorded there.
			var objectFolder = GetObjectFolderPath(type, id);
			var contentFile = GetContentFilePath(objectFolder);			
            
			if (File.Exists(contentFile))
				File.Delete(contentFile);

			string referenceFile = Path.Combine(objectFolder, ReferenceFileName);
			if (File.Exists(referenceFile))
				File.Delete(referenceFile);

			DeleteParentInformation(type, id);

			if (Directory.Exists(objectFolder))
				Directory.Delete(objectFolder, true);
		}		        

		#endregion

		#region Update

		/// <summary>
		/// SaveObject writes Name.cont, so the old .cont file is removed first. Otherwise a renamed
		/// object would leave two content files, and GetContentFilePath returns only one of them.
		/// </summary>
		public void Update(CatalogObject catalogObject)
		{
			string objectFolder = GetObjectFolderPath(catalogObject.Type, catalogObject.Id, catalogObject.ParentId);
			string contentFile = GetContentFilePath(objectFolder);

			if (File.Exists(contentFile))
				File.Delete(contentFile);

			SaveObject(catalogObject);
		}

		#endregion

		#region Load

		/// <summary>
		/// Returns null when the id is not in the index; otherwise the type stored in the index
		/// decides the folder.
		/// </summary>
		public CatalogObject Load(Guid id, EMetadataItem catalogItem = EMetadataItem.All)
		{			
				CatalogObject catalogInformation = null;
				CatalogParentChild parentChild = _parentChildren.Get(id);

				if (parentChild != null)
				{
					Objects type = (Objects)Enum.Parse(typeof(Objects), parentChild.ObjectType);
					catalogInformation = Load(type, id);
				}

				return catalogInformation;		
		}

		/// <summary>
		/// Full load: returns null when the object folder has no .cont file.
		/// </summary>
		public CatalogObject Load(Objects type, Guid id)
		{
			CatalogObject catalogInformation = null;
			var contentFilePath = GetContentFilePath(type, id);

			if (!string.IsNullOrEmpty(contentFilePath))
				catalogInformation = LoadCatalogInformation(type, contentFilePath);			

			return catalogInformation;
		}

		/// <summary>
		/// One entry per indexed object of the type; an entry whose files are missing is added as
		/// null.
		/// </summary>
		public List<CatalogObject> Load(Objects type, EMetadataItem catalogItem)
		{
			var catalogObjects = new List<CatalogObject>();
			var catalogs = _parentChildren.GetAll(type);
			foreach (var catalogParentChild in catalogs)
			{
				catalogObjects.Add(Load(type, new Guid(catalogParentChild.ObjectId)));
			}

			return catalogObjects;
		}

		/// <summary>
		/// Reads only the index, with no file access.
		/// </summary>
		public List<Guid> LoadAll()
		{
			var catalogObjects = new List<Guid>();
			var catalogs = _parentChildren.GetAll();
			foreach (var catalogParentChild in catalogs)			
				catalogObjects.Add(new Guid(catalogParentChild.ObjectId));
            
			return catalogObjects;		
		}

		public List<CatalogObject> LoadAllCatalogObjects()
		{
			var catalogObjects = new List<CatalogObject>();
			var catalogs = _parentChildren.GetAll();
			foreach (var catalogParentChild in catalogs)		
				catalogObjects.Add(Load(new Guid(catalogParentChild.ObjectId)));
            
			return catalogObjects;
		}

		/// <summary>
		/// GetChildrenIds is called without the type here, so children of every type are returned;
		/// children that fail to load are skipped.
		/// </summary>
		public List<CatalogObject> LoadByParentId(Objects type, Guid? parentId)
		{
			var catalogObjects = new List<CatalogObject>();
			var childrenIds = _parentChildren.GetChildrenIds(parentId);
			foreach (Guid childrenId in childrenIds)
			{
				CatalogObject childrenObject = Load(childrenId);
				if (childrenObject != null)
					catalogObjects.Add(childrenObject);
			}

			return catalogObjects;
		}

		/// <summary>
		/// Finds the object by searching for its file name under the catalog root (see
		/// GetContentFileNameByObjectName) and then loads it fully.
		/// </summary>
		public CatalogObject LoadByName(Objects type, string name)
		{
			if (ExistsByName(type, name))
			{
				var filePath = GetContentFileNameByObjectName(type, name);
				if (!string.IsNullOrEmpty(filePath))
				return LoadCatalogInformation(type, filePath);
			}

			return null;
		}

		/// <summary>
		/// A null parentId matches only objects with no parent file, because ParentId stays null
		/// when no .parent file exists.
		/// </summary>
		public CatalogObject LoadByName(Objects type, string name, Guid? parentId)
		{
			CatalogObject result = LoadByName(type, name);
			if (result != null && result.ParentId == parentId)
				return result;
			return null;
		}

		#endregion

		#region Shallow Load

		public CatalogObject ShallowLoad(Guid id)
		{
			CatalogParentChild parentChild = _parentChildren.Get(id);
			if ( parentChild != null )
			{
				Objects type = (Objects) Enum.Parse(typeof (Objects), parentChild.ObjectType);
				return ShallowLoad(type, id);
			}

			return null;
		}

		/// <summary>
		/// Reads only the content and the parent file; references, indexes and localization are
		/// left empty. The name comes from the .cont file name.
		/// </summary>
		public CatalogObject ShallowLoad(Objects type, Guid id)
		{
			CatalogObject catalogInformation = null;

			var contentFilePath = GetContentFilePath(type, id);
			if (!string.IsNullOrEmpty(contentFilePath))
			{
				catalogInformation = new CatalogObject
				{
					Id = id,
					Name = Path.GetFileNameWithoutExtension(contentFilePath),
					Type = type,
					Content = File.ReadAllText(contentFilePath)
				};

				LoadParentInformation(catalogInformation, GetObjectFolderPath(type, id));
			}

			return catalogInformation;
		}

		/// <summary>
		/// As with the full load, an entry whose files are missing is added as null.
		/// </summary>
		public List<CatalogObject> ShallowLoad(Objects type, EMetadataItem catalogItem)
		{
			var catalogObjects = new List<CatalogObject>();

			var catalogs = _parentChildren.GetAll(type);
			foreach (var catalogParentChild in catalogs)		
				catalogObjects.Add(ShallowLoad(type, new Guid(catalogParentChild.ObjectId)));

			return catalogObjects;
		}

		/// <summary>
		/// Despite the shallow name, the match goes through LoadCatalogInformation, which also
		/// reads references, indexes and localization.
		/// </summary>
		public CatalogObject ShallowLoadByName(Objects type, string name)
		{
			if (ExistsByName(type, name))
			{
				var filePath = GetContentFileNameByObjectName(type, name);
				if (!string.IsNullOrEmpty(filePath))
				return LoadCatalogInformation(type, filePath);
			}

			return null;
		}

		public CatalogObject ShallowLoadByName(Objects type, string name, Guid? parentId)
		{
			CatalogObject result = ShallowLoadByName(type, name);
			if (result != null && result.ParentId == parentId)
				return result;

			return null;
		}

		/// <summary>
		/// Filters children by type, and unlike LoadByParentId it adds null results as well.
		/// </summary>
		public List<CatalogObject> ShallowLoadByParentId(Objects type, Guid? parentId)
		{
			var catalogObjects = new List<CatalogObject>();
			var childrenIds = _parentChildren.GetChildrenIds(parentId, type);
			foreach (Guid childrenId in childrenIds)
				catalogObjects.Add(ShallowLoad(type, childrenId));

			return catalogObjects;
		}

		#endregion

		#region Exists

		public bool ExistsById(Guid id)
		{
			CatalogParentChild parentChild = _parentChildren.Get(id);
			if ( parentChild != null )
			{
				Objects type = (Objects) Enum.Parse(typeof (Objects), parentChild.ObjectType);
				return ExistsById(type, id);
			}
        
			return false;
		}

		/// <summary>
		/// A missing folder or content file yields a null path, and File.Exists(null) returns
		/// false.
		/// </summary>
		public bool ExistsById(Objects type, Guid id)
		{
			var contentFile = GetContentFilePath(type, id); 
            
			return File.Exists(contentFile);	   
		}

		public bool ExistsByName(Objects type, string name)
		{
			var file = GetContentFileNameByObjectName(type, name);
			return !string.IsNullOrEmpty(file);
		}

		public bool ExistsByName(Objects type, string name, Guid? parentId)
		{
            throw new NotImplementedException();
		}

		public bool ExistsTargetReferencesFirstLevel(Guid guid)
		{
			throw new NotImplementedException();
		}

		public List<CatalogObject> ShallowLoadByParentId(Guid? parentId)
		{
            throw new NotImplementedException();
		}
		#endregion

        #region Not Implemented Methods

        public List<CatalogObject> Query(Objects objects, string definitionName, Operator ope, object value)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value, bool withNullParent)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value, Guid? parent, bool withNullParent)
        {
            throw new NotImplementedException();

        }

        public DataSet GetCatalogAsDataset()
        {
            throw new NotImplementedException();
        }
        
        public DataSet GetCatalogData()
        {
            throw new NotImplementedException();
        }

        public string LoadContent(Guid id)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Public Methods
		/// <summary>
		/// Loads every indexed object fully and flattens the references, tags, localizable
		/// properties and indexes into one catalog. A single object that cannot be loaded aborts
		/// the whole call with an exception.
		/// </summary>
		public Deployment.Catalog GetCatalog()
		{
            List<Guid> allObjects = LoadAll();			
			List<CatalogObject> catalogObjects = new List<CatalogObject>();
			var allReferences = new List<Reference>();
			var allTags = new List<IndexValue>();
			var allLocalizationProperties = new List<LocalizableProperty>();
			var indexObjects = new List<IndexObject>();

			foreach (Guid id in allObjects)
			{
				CatalogObject catalogObject = Load(id);
				if (catalogObject == null)
					throw new Exception(string.Format("Object with ID: {0} has no loaded information for save", id));               

				catalogObjects.Add(catalogObject);
				allReferences.AddRange(catalogObject.References);
				allTags.AddRange(catalogObject.Tags);
				allLocalizationProperties.AddRange(catalogObject.LocalizableProperties);				
				indexObjects.AddRange(catalogObject.Indexes);
			}

			var catalog = new Deployment.Catalog( catalogObjects, allReferences, allTags, allLocalizationProperties, indexObjects);

			return catalog;
		}
		#endregion

		#region Private Methods
		public static T DeserializeFromXml<T>(string xmlFileName)
		{
			// FileShare.Read lets other readers open the file at the same time.
			using (Stream stream = new FileStream(xmlFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				return DeserializeFromXml<T>(stream);
		}

		public static T DeserializeFromXml<T>(Stream stream)
		{
			// Rewinds to the start, so the stream must be seekable.
			stream.Seek(0, SeekOrigin.Begin);
			var serializer = new XmlSerializer(typeof(T));
			return (T)serializer.Deserialize(stream);
		}

		/// <summary>
		/// Returns the first *.cont file in the folder, or null if the folder or file is missing.
		/// Only the folder itself is searched, not its subfolders.
		/// </summary>
		public static string GetContentFilePath(string objectFolder)
		{
			if (Directory.Exists(objectFolder))
			{
				string[] filesInFolder = Directory.GetFiles(objectFolder, "*.cont");

				if (filesInFolder.Length > 0)
					return filesInFolder[0];

			}

			//if a subfolder were allow would be necessary analize each folder
			return null;
			

		}

		/// <summary>
		/// Guarda un string en un archivo
		/// </summary>
		/// <param name="fileName">nombre del archivo</param>
		/// <param name="content">contenido del archivo</param>
		public static void SaveTextFile(string fileName, string content)
		{
			// The directory is created first because nested object folders may not exist yet.
			// StreamWriter overwrites any existing file.
			VerifyDirectoryExists(fileName);
			using (var sw = new StreamWriter(fileName))
				sw.Write(content);
		}

		public static void SerializeToXml<T>(T serializeObject, string fileName)
		{
			VerifyDirectoryExists(fileName);
			// FileMode.Create truncates an existing file.
			using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
				SerializeToXml(serializeObject, stream);            
		}

		public static void SerializeToXml<T>(T serializeObject, Stream stream)
		{
			stream.Seek(0, SeekOrigin.Begin);
			// Truncating matters for streams passed in directly: it ensures shorter content
			// doesn't leave old bytes at the end.
			stream.SetLength(0);
			var serializer = new XmlSerializer(typeof(T));
			serializer.Serialize(stream, serializeObject);
		}

		public static void VerifyDirectoryExists(string fileName)
		{
			string directory = Path.GetDirectoryName(fileName);
			// CreateDirectory creates every missing intermediate folder, which nested parent paths
			// need.
			if (!Directory.Exists(directory))
				Directory.CreateDirectory(directory);
		}

		private void DeleteChildren(Objects type, Guid id)
		{
			// The index is queried once per Objects value to find children of every type; each one
			// is deleted through Delete, so the removal recurses to grandchildren.
			foreach (Objects objectType in Enum.GetValues(typeof(Objects)))
			{
				var childrenIds = _parentChildren.GetChildrenIds(id, objectType);
				foreach (Guid childId in childrenIds)
					Delete(objectType, childId);
			}
		}

		private void DeleteParentInformation( Objects type, Guid id)
		{
			_parentChildren.Remove(id, type);
		}

		private string GetContentFilePath(Objects type, Guid id)
		{
			return GetContentFilePath(GetObjectFolderPath(type, id));
		}

		/// <summary>
		/// Searches the whole catalog tree for name.cont and checks only the first hit. The hit is
		/// accepted when its grandparent folder is named after the type: for example,
		/// root/Table/&lt;id&gt;/Customer.cont is accepted for Table. If the first hit sits under
		/// another type's folder, the result is null.
		/// </summary>
		private string GetContentFileNameByObjectName(Objects type, string name)
		{
			string fullPath =null; 

			if (Directory.Exists(_configuration.FileCatalogFolder))
			{
				var files = Directory.GetFiles(_configuration.FileCatalogFolder, name + ".cont", SearchOption.AllDirectories);

				if (files != null && files.Length > 0)
				{
					string folder = Path.GetDirectoryName(Path.GetDirectoryName(files[0]));

					if (string.Compare(type.ToString(), Path.GetFileName(folder)) == 0)
						fullPath = files[0];
				}
			}

			return fullPath;
		}

		private string GetObjectFolderPath(Objects objectType, Guid objectId)
		{
			Guid? parentId = null;
			CatalogParentChild parentChild = _parentChildren.Get(objectId);

			// A parent is used only when the index holds both a parent id and a parent type;
			// otherwise the object is placed at the top level.
			if (parentChild != null && !string.IsNullOrEmpty(parentChild.ParentId) && !string.IsNullOrEmpty(parentChild.ParentType))
				parentId = new Guid(parentChild.ParentId);

			return GetObjectFolderPath(objectType, objectId, parentId);
		}

		/// <summary>
		/// Builds the path recursively by prefixing the parent's own path. For example, a Column c
		/// under a top-level Table t gives root/Table/t/Column/c. A parent missing from the index
		/// puts the object directly under the root.
		/// </summary>
		private string GetObjectFolderPath(Objects objectType, Guid objectId, Guid? parentId)
		{
			string folderName = Path.Combine(objectType.ToString(), objectId.ToString());
			if ( parentId.HasValue )
			{
				CatalogParentChild parentChild = _parentChildren.Get(parentId.Value);
				if ( parentChild != null )
				{
					var parentObject = (Objects)Enum.Parse(typeof(Objects), parentChild.ObjectType);
					// A parent without its own parent passes Guid.Empty down, which still goes
					// through the index lookup in the recursive call.
					Guid grandParent = parentChild.ParentId != null ? new Guid(parentChild.ParentId) : Guid.Empty;
					return Path.Combine(GetObjectFolderPath(parentObject, parentId.Value, grandParent), folderName);
				}                    
			}            

			return Path.Combine(_configuration.FileCatalogFolder, folderName);
		}

		private string GetReferencesFilePath(Objects type, Guid id)
		{
			return Path.Combine(GetObjectFolderPath(type, id), ReferenceFileName);
		}        

		private string GetParentFilePath(Objects type, Guid id )
		{
			return Path.Combine(GetObjectFolderPath(type, id), ReferenceFileName);
		}

		/// <summary>
		/// The id is taken from the folder name and the name from the .cont file name.
		/// References.xml must exist, because it is opened with FileMode.Open; indexes and
		/// localization are optional.
		/// </summary>
		private CatalogObject LoadCatalogInformation(Objects type, string contentFilePath)
		{
			CatalogObject catalogObject = null;

			if (File.Exists(contentFilePath))
			{
				string name = Path.GetFileNameWithoutExtension(contentFilePath);
				string folder = Path.GetDirectoryName(contentFilePath);
				catalogObject = new CatalogObject();
				catalogObject.Id = new Guid(Path.GetFileName(folder));
				catalogObject.Name = name;
				catalogObject.Content = File.ReadAllText(contentFilePath);
				catalogObject.Type = type;
				LoadParentInformation(catalogObject, GetObjectFolderPath(type, catalogObject.Id));
				catalogObject.References.AddRange(LoadReferences(catalogObject.Type, catalogObject.Id));
				LoadIndexes(catalogObject, folder);
				LoadLocalization(catalogObject, folder);
			}

			return catalogObject;
		}

		/// <summary>
		/// Existing localizable properties are replaced only when Localization.xml exists;
		/// otherwise they are left as they were.
		/// </summary>
		private void LoadLocalization(CatalogObject catalogObject, string folder)
		{
			var localizableProperties = new List<LocalizableProperty>();
			var filePath = Path.Combine(folder, LocalizationFileName);

			if (File.Exists(filePath))
			{
				var catalogLocalizationProperties = DeserializeFromXml<CatalogLocalizationProperties>(filePath);

				foreach (var catalogLocalizationProperty in catalogLocalizationProperties.LocalizationProperties)					
					localizableProperties.Add( new LocalizableProperty( catalogObject.Id, catalogLocalizationProperty.Uri, catalogLocalizationProperty.Content ) );

				catalogObject.LocalizableProperties.Clear();
				catalogObject.LocalizableProperties.AddRange(localizableProperties);
			}
		}

		private void LoadIndexes(CatalogObject catalogObject, string objectFolder)
		{
			string indexFile = Path.Combine(objectFolder, IndexesFileName);
			if (File.Exists(indexFile))
			{
				catalogObject.Tags.Clear();
				catalogObject.Tags.AddRange(DeserializeFromXml<List<IndexValue>>(indexFile));
			}
		}

		/// <summary>
		/// The file holds one line of the form "&lt;parent guid&gt;.True". Splitting on '.' works
		/// because a Guid string has no dots, so part 0 is the parent id and part 1 is
		/// DeployOnParent.
		/// </summary>
		private void LoadParentInformation(CatalogObject catalogObject, string objectFolder)
		{
			string filePath = Path.Combine(objectFolder, string.Format(ParentFileName, catalogObject.Id));

			if (File.Exists(filePath))
			{
				using (var sr = new StreamReader(filePath))
				{
					string content = sr.ReadLine();
					string[] contentValues = content.Split('.');
					catalogObject.ParentId = new Guid(contentValues[0]);
					catalogObject.DeployOnParent = Convert.ToBoolean(contentValues[1]);
				}
			}
		}

		/// <summary>
		/// The file stores only the pointer and target of each reference, so Referrer is filled
		/// with the id of the object being loaded.
		/// </summary>
		private List<Reference> LoadReferences(Objects type, Guid id)
		{
			var references = new List<Reference>();

			var catalogReferences = DeserializeFromXml<CatalogReferences>(GetReferencesFilePath(type, id));
			foreach (FileCatalog.CatalogReference catalogReference in catalogReferences.References)
				references.Add( new Reference { Pointer = new Guid(catalogReference.Pointer), Target = new Guid(catalogReference.Target), Referrer = id });

			return references;
		}        

		private void SaveIndexes(CatalogObject catalogObject, string objectFolder)
		{
			string indexFile = Path.Combine(objectFolder, IndexesFileName);
			SerializeToXml( catalogObject.Tags, indexFile);
		}

		private void SaveObject(CatalogObject catalogObject)
		{
			// The folder uses the object's own ParentId, but the parent's path is resolved through
			// the index. A parent must therefore be saved before its children, or the children
			// land at the top level.
			string folder = GetObjectFolderPath(catalogObject.Type, catalogObject.Id, catalogObject.ParentId);            
			SaveTextFile( Path.Combine(folder, catalogObject.Name + ".cont"), catalogObject.Content);
			SaveReferences(catalogObject, folder);
			// The index is updated before the parent file is written, so later lookups by id
			// resolve the same folder.
			UpdateParentInformation(catalogObject);
			SaveParentInformation(catalogObject, folder);
			SaveIndexes(catalogObject, folder);
			SaveLocalization(catalogObject, folder);
		}

		private void SaveLocalization(CatalogObject catalogObject, string objectFolder)
		{
			var catalogLocalizationProperties = new CatalogLocalizationProperties(catalogObject.Id.ToString());
			foreach (var localizableProperty in catalogObject.LocalizableProperties)
				catalogLocalizationProperties.LocalizationProperties.Add(new CatalogLocalizationProperty { Uri = localizableProperty.URI.ToString(), Content = localizableProperty.Content });

			SerializeToXml( catalogLocalizationProperties, Path.Combine(objectFolder, LocalizationFileName));			
		}

		private void SaveParentInformation(CatalogObject catalogObject, string objectFolder)
		{
			// A Guid.Empty parent is still written to the file here, while UpdateParentInformation
			// treats it as having no parent.
			if (catalogObject.ParentId != null)
			{
				string parentFileName = string.Format(ParentFileName, catalogObject.Id);
				string parentFileContent = string.Format("{0}.{1}", catalogObject.ParentId, catalogObject.DeployOnParent );               

				SaveTextFile( Path.Combine(objectFolder, parentFileName), parentFileContent);
			}
		}

		private void SaveReferences(CatalogObject catalogObject, string objectFolder)
		{
			var catalogReferences = new CatalogReferences(catalogObject.Id.ToString());
			foreach (Reference reference in catalogObject.References)
				catalogReferences.References.Add( new FileCatalog.CatalogReference { Pointer = reference.Pointer.ToString(), Target = reference.Target.ToString() } );

			SerializeToXml( catalogReferences, Path.Combine(objectFolder, ReferenceFileName));
		}

		private void UpdateParentInformation(CatalogObject catalogObject)
		{
			Guid? parentId = null;
			Objects? parentType = null;
            
            // A Guid.Empty parent is indexed as having no parent. The parent type stays null when
            // the parent is not yet in the index.
            if (catalogObject.ParentId != null && catalogObject.ParentId != Guid.Empty)
			{
				if (catalogObject.ParentId.HasValue && catalogObject.ParentId.Value != Guid.Empty)
				{
					CatalogParentChild parentChild = _parentChildren.Get(catalogObject.ParentId.Value);
					parentId = catalogObject.ParentId;
					if (parentChild != null)
						parentType = (Objects) Enum.Parse(typeof (Objects), parentChild.ObjectType);
				}                
			}			
            
			_parentChildren.Add(catalogObject.Id, catalogObject.Type, parentId, parentType);
		}

		#endregion

		/// <summary>
		/// Delegates to LoadByParentId, which already loads objects fully.
		/// </summary>
		public List<CatalogObject> LoadByParentIdFull(Objects objects, Guid? parentId)
		{
			return LoadByParentId(objects, parentId);
            
		}

		public List<CatalogObject> LoadFull(Objects type, EMetadataItem catalogItem)
		{
             return  Load(type, catalogItem);
		}
	}
}
