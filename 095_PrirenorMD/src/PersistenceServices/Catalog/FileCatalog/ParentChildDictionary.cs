/*
 * Keeps an in-memory index of parent-child links between catalog objects stored as folders under a
 * store path. The constructor first walks the folder tree, where each object is a <Type>/<guid>
 * folder holding a .cont file and nested type folders hold its children. It then reads .parent
 * files that attach further children to parents. Entries are kept per type in
 * CatalogParentChildren containers, while a map from guid to children and a root list answer child
 * queries. Add and Remove update both views, and lookups create empty per-type containers as a
 * side effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prirenor.Catalog;

namespace Prirenor.MD.PersistenceServices.Catalog.FileCatalog
{
    internal class ParentChildDictionary
    {
        private string _storePath;
        /// <summary>
        /// Holds one container per object type. GetCatalogParentChildren creates each container on
        /// first use, so after any lookup a type may map to an empty container.
        /// </summary>
        private Dictionary<Objects, CatalogParentChildren> _parents;
        /// <summary>
        /// Maps a parent guid to its direct children, with no duplicate ids in a list. It is filled
        /// from folder nesting, from .parent files and by Add.
        /// </summary>
        private Dictionary<Guid, List<Guid>> _children;
        /// <summary>
        /// Holds objects that have no parent. GetChildrenList returns this list when the parent id
        /// is null or Guid.Empty.
        /// </summary>
        private List<Guid> _rootElements;

        public ParentChildDictionary(string storePath)
        {
            this._storePath = storePath;
            // The order matters: this pass creates the three collections that the .parent pass
            // then writes into through AddChild.
            this.LoadParentChildInformation();
            this.LoadAdditionalParentChildInformation();
        }

        public void Add(Guid objectId, Objects objectType, Guid? parentId, Objects? parentType)
        {
            // A null parentId puts the object in the root list instead of in a parent's child
            // list. AddChild ignores an id that is already listed.
            this.GetCatalogParentChildren(objectType).AddOrUpdate(objectId, objectType, parentId, parentType);
            this.AddChild(parentId, objectId);
        }

        public CatalogParentChild Get(Guid objectId)
        {
            // Tries each Objects value in enum order and returns the first match, so an id present
            // under two types resolves to the earlier type. Each probe also creates that type's
            // container if it is missing.
            foreach (Objects objType in Enum.GetValues(typeof(Objects)))
            {
                CatalogParentChild parentChild = this.Get(objectId, objType);
                if (parentChild != null)
                {
                    return parentChild;
                }
            }

            return null;
        }

        public CatalogParentChild Get(Guid objectId, Objects objectType)
        {
            return this.GetCatalogParentChildren(objectType).Find(objectId.ToString());
        }

        public CatalogParentChild[] GetAll()
        {
            List<CatalogParentChild> result = new List<CatalogParentChild>();
            foreach (var item in this._parents)
            {
                result.AddRange(item.Value.Items);
            }

            return result.ToArray();
        }

        public CatalogParentChild[] GetAll(Objects objectsType)
        {
            return this.GetCatalogParentChildren(objectsType).Items.ToArray();
        }

        public Guid[] GetChildrenIds(Guid? objectId)
        {
            // Passing null or Guid.Empty returns the root objects. ToArray copies the list, so
            // callers never hold the internal list.
            return this.GetChildrenList(objectId).ToArray();
        }

        public Guid[] GetChildrenIds(Guid? objectId, Objects childType)
        {
            return this.FilterByType(this.GetChildrenList(objectId), childType);
        }

        public void Remove(Guid objectId, Objects objectType)
        {
            var parentChildren = this.GetCatalogParentChildren(objectType);
            // Only an object found in this type's container is detached. Otherwise nothing
            // changes, which includes children recorded only through .parent files.
            var parentType = parentChildren.Find(objectId.ToString());

            if (parentType != null)
            {
                parentChildren.Remove(objectId.ToString());

                // ParentId is held as text, and a null or empty value means the object sits in the
                // root list.
                if (!string.IsNullOrEmpty(parentType.ParentId))
                {
                    this.RemoveChild(new Guid(parentType.ParentId), objectId);
                }
                else
                {
                    this.RemoveChild(null, objectId);
                }
            }
        }

        private void AddChild(Guid? objectId, Guid childId)
        {
            if (objectId != null)
            {
                List<Guid> children = null;
                if (this._children.ContainsKey(objectId.Value))
                {
                    children = this._children[objectId.Value];
                    if (!children.Contains(childId))
                    {
                        children.Add(childId);                        
                    }
                }
                else
                {
                    children = new List<Guid>();
                    children.Add(childId);
                    this._children.Add(objectId.Value, children);
                }
            }
            else
            {
                if (!this._rootElements.Contains(childId))
                {
                    this._rootElements.Add(childId);
                }
            }
        }

        /// <summary>
        /// Each child is looked up across all types; a child with no parent-child entry (for
        /// example one added only through a .parent file) gives null here and is skipped.
        /// </summary>
        private Guid[] FilterByType(List<Guid> objectIds, Objects filterType)
        {
            List<Guid> result = new List<Guid>();
            foreach (var id in objectIds)
            {
                CatalogParentChild child = this.Get(id);
                // Enum.Parse throws an ArgumentException if the ObjectType text names no Objects
                // member.
                if (child != null && (Objects)Enum.Parse(typeof(Objects), child.ObjectType) == filterType)
                {
                    result.Add(id);
                }
            }

            return result.ToArray();
        }

        private CatalogParentChildren GetCatalogParentChildren(Objects objType)
        {
            if (this._parents.ContainsKey(objType))
            {
                return this._parents[objType];
            }
            else
            {
                CatalogParentChildren newOne = new CatalogParentChildren(objType.ToString());
                this._parents.Add(objType, newOne);
                return newOne;
            }
        }

        private List<Guid> GetChildrenList(Guid? objectId)
        {
            // Guid.Empty is treated like null, so both return the root list. A parent with no
            // entry gets a new empty list that is not stored.
            if (objectId != null && objectId.Value != Guid.Empty)
            {
                if (this._children.ContainsKey(objectId.Value))
                {
                    return this._children[objectId.Value];
                }
                else
                {
                    return new List<Guid>();
                }
            }

            return this._rootElements;
        }

        private void LoadParentChildInformation()
        {
            // Rebuilds all three collections from scratch. The walk starts with no parent, so
            // top-level objects become root elements.
            this._parents = new Dictionary<Objects, CatalogParentChildren>();
            this._children = new Dictionary<Guid, List<Guid>>();
            this._rootElements = new List<Guid>();
            Guid? rootParentGuid = null;
            this.LoadParentChildInformation(this._storePath, rootParentGuid, null);
        }

        // Reads the information about parent-child relationship
        private void LoadParentChildInformation(string rootFolder, Guid? parentGuid, Objects? parentType)
        {
            // A missing folder ends this branch quietly, so a store path that does not exist gives
            // an empty index.
            if (!System.IO.Directory.Exists(rootFolder))
            {
                return;
            }

            foreach (Objects objectType in Enum.GetValues(typeof(Objects)))
            {
                // Child folders must be named exactly by the enum text; folders with any other
                // name are ignored.
                string typeFolder = Path.Combine(rootFolder, objectType.ToString());
                if (System.IO.Directory.Exists(typeFolder))
                {
                    this.LoadParentChildInformation(objectType, typeFolder, parentGuid, parentType);
                }
            }
        }

        private void LoadParentChildInformation(Objects objectType, string typeFolder, Guid? parentGuid, Objects? parentType)
        {
            CatalogParentChildren catParentChild = this.GetCatalogParentChildren(objectType); 
            // reads all objects of falt type objects
            foreach (string fileGuidFolder in System.IO.Directory.GetDirectories(typeFolder))
            {
                // every object of this type have a directory with its file and sons 
                Guid fileGuid = Guid.Empty;
                try
                {
                    // A folder name that is not a valid guid leaves Guid.Empty, because the
                    // exception is swallowed, and the folder is then skipped.
                    fileGuid = new Guid(Path.GetFileName(fileGuidFolder));
                }
                catch
                {
                }

                // A guid folder without any .cont file is skipped together with every folder
                // beneath it.
                if (fileGuid != Guid.Empty && System.IO.Directory.GetFiles(fileGuidFolder, "*.cont").Length > 0)
                {
                    // exits .cont file
                    catParentChild.AddOrUpdate(fileGuid, objectType, parentGuid, parentType);
                    // The recursion passes objectType, so nested items record this item's type
                    // as their parent type.
                    this.LoadParentChildInformation(fileGuidFolder, fileGuid, objectType);
                    // add this to its father list of sons
                    this.AddChild(parentGuid, fileGuid);
                }
            }
        }

        // Read the information about orphan objects
        private void LoadAdditionalParentChildInformation()
        {
            if (System.IO.Directory.Exists(this._storePath))
            {
                string[] parentsFiles = System.IO.Directory.GetFiles(this._storePath, "*.parent", System.IO.SearchOption.AllDirectories);

                foreach (var file in parentsFiles)
                {
                    using (StreamReader parentReader = new StreamReader(file))
                    {
                        // The first line holds the parent guid and a value, separated by a dot. An
                        // empty file gives a null line, a missing second part throws when indexed,
                        // and Convert.ToBoolean accepts only true or false.
                        string[] infoGuidParent = parentReader.ReadLine().Split('.');
                        // read the guid of the son and the guid of the parent
                        string[] infoGuidSon = file.Split('.');
                        // The son guid is the file name before its first dot, taken after the last
                        // backslash. For store\T\x\<guid>.parent, part zero is store\T\x\<guid>
                        // and the substring yields <guid>. A dot earlier in the path cuts part
                        // zero short.
                        string sonGuid = infoGuidSon[0].Substring(infoGuidSon[0].LastIndexOf("\\") + 1, infoGuidSon[0].Length - infoGuidSon[0].LastIndexOf("\\") - 1);

                        Guid fileId = new Guid(sonGuid);
                        Guid parentId = new Guid(infoGuidParent[0]);
                        // Children found this way go only into the child map and never into a type
                        // container, so Get does not find them.
                        bool isMaster = Convert.ToBoolean(infoGuidParent[1]);
                        // add this to its father list of sons
                        this.AddChild(parentId, fileId);
                    }
                }
            }
        }

        private void RemoveChild(Guid? objectId, Guid childId)
        {
            // A null parent removes the child from the root list. An unknown parent key or a child
            // that is not listed changes nothing.
            if (objectId != null)
            {
                if (this._children.ContainsKey(objectId.Value))
                {
                    this._children[objectId.Value].Remove(childId);
                }
            }
            else
            {
                this._rootElements.Remove(childId);
            }
        }
    }
}
