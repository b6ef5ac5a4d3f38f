using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Mapping;
using Prirenor.UtilCommon;

namespace PrireNor.EntityManager.Mapping
{
    /// <summary>
    /// Static entry points for the mapping tree. The hidden-type list is shared by all callers in
    /// the process and stays in force until it is replaced.
    /// </summary>
    internal static class EntityMapUtil
    {
        private static List<string> hiddenTypes;

        private const string ImageResourcePath = "EntityManager.Nodes";

        /// <summary>
        /// Specifies the types of elements that never will be displayed when the table is initialized.
        /// </summary>
        /// <param name="hiddentypes"></param>
        public static void SpecifyHiddenTypes(List<string> hiddentypes)
        {
            // The list is stored by reference and used by every later InitTable and GetChildren
            // call. Passing null turns off hiding.
            hiddenTypes = hiddentypes;
        }

        public static ClassTree InitTable(int idEntity, EntityDataType type)
        {
            return InitTable(idEntity, type, true);
        }

        public static ClassTree InitTable(int idEntity, EntityDataType type, bool includeRightEntity)
        {
            EntityMapTableLoader loader = new EntityMapTableLoader();
            return InitTableInternal(loader.GetEntityData(idEntity, type, hiddenTypes, includeRightEntity), type, includeRightEntity);
        }

        public static ClassTree InitTable(System.Guid idEntity, EntityDataType type, bool includeRightEntity)
        {
            EntityMapTableLoader loader = new EntityMapTableLoader();
            return InitTableInternal(loader.GetEntityData(idEntity, type, hiddenTypes, includeRightEntity), type, includeRightEntity);
        }

        /// <summary>
        /// Wraps the entity tree under a "Prirenor Data" root. This overload always adds the fileName
        /// and data children under file and image attributes straight away.
        /// </summary>
        private static ClassTree InitTableInternal(ClassTree contextEntityTree, EntityDataType type, bool includeRightEntity)
        {
            ClassTree prirenor = new ClassTree("Prirenor Data");
            prirenor.IsPrirenor = true;
            prirenor.IsComplex = true;

            contextEntityTree.IsComplex = true;
            prirenor.Add(contextEntityTree);
            //All fact names and attributes should not be displayed as a normal tree (they must include this little .. inside a circle)
            //also add the file data and filename as a child of the FileAttribute and ImageAttribute
            foreach (ClassTree child in contextEntityTree.ChildNodes)
            {
                Dictionary<string, string> annotations = UtilCommons.GetAnnotationToDictionary((child.Annotation));
                // Enum.Parse throws if a child's "type" annotation is not an EntityDataType name.
                // Every node built by EntityMapTableLoader stores one.
                EntityDataType innerType = (EntityDataType)Enum.Parse(typeof(EntityDataType), annotations["type"]);
                if (innerType == EntityDataType.FileAttribute || innerType == EntityDataType.ImageAttribute)
                {
                    AddFileAttributeNodes(child);
                    child.IsComplex = true;
                }

                // Types ending in "Entity", plus "Fact", are marked complex so they show an expand
                // marker and are loaded later through GetChildren.
                if (annotations["type"].EndsWith("Entity") || annotations["type"].Equals("Fact"))
                {
                    child.IsComplex = true;
                }
            }

            return prirenor;
        }

        public static ClassTree InitTable(int idEntity, EntityDataType type, bool includeRightEntity, bool bShowFileNameAndDataNodes)
        {
            EntityMapTableLoader loader = new EntityMapTableLoader();
            return InitTableInternal(loader.GetEntityData(idEntity, type, hiddenTypes, includeRightEntity), type, includeRightEntity, bShowFileNameAndDataNodes);
        }

        public static ClassTree InitTable(System.Guid idEntity, EntityDataType type, bool includeRightEntity, bool bShowFileNameAndDataNodes)
        {
            EntityMapTableLoader loader = new EntityMapTableLoader();
            return InitTableInternal(loader.GetEntityData(idEntity, type, hiddenTypes, includeRightEntity), type, includeRightEntity, bShowFileNameAndDataNodes);
        }

        /// <summary>
        /// This overload adds no file child nodes up front. It only marks file and image attributes
        /// as complex when the flag is set, and GetChildren supplies their children on expansion.
        /// </summary>
        public static ClassTree InitTableInternal(ClassTree contextEntityTree, EntityDataType type, bool includeRightEntity, bool bShowFileNameAndDataNodes)
        {
            ClassTree prirenor = new ClassTree("Prirenor Data");
            prirenor.IsPrirenor = true;
            prirenor.IsComplex = true;

            contextEntityTree.IsComplex = true;
            prirenor.Add(contextEntityTree);
            //All fact names and attributes should not be displayed as a normal tree (they must include this little .. inside a circle)
            foreach (ClassTree child in contextEntityTree.ChildNodes)
            {
                Dictionary<string, string> annotations = UtilCommons.GetAnnotationToDictionary((child.Annotation));
                if (annotations["type"].EndsWith("Entity") || annotations["type"].Equals("Fact") ||
                    (bShowFileNameAndDataNodes && (annotations["type"].Equals("ImageAttribute") || annotations["type"].Equals("FileAttribute"))))
                {
                    child.IsComplex = true;
                }
            }

            return prirenor;
        }

        /// <summary>
        /// Gets the children of a node based in their ID and an identification type that specifies 
        /// which kind of rule must the application use to get this list.
        /// </summary>
        /// <param name="annotation"></param>
        /// <param name="showFileNameAndData">Include the child nodes to represent FileName and FileData in the complex Files in the tree.</param>
        /// <returns></returns>
        public static ClassTree GetChildren(XmlSchemaAnnotation annotation, bool showFileNameAndData)
        {
            return GetChildren(annotation, showFileNameAndData, true);
        }

        /// <summary>
        /// Gets the children of a node based in their ID and an identification type that specifies 
        /// which kind of rule must the application use to get this list.
        /// </summary>
        /// <param name="annotation"></param>
        /// <param name="showFileNameAndData">Include the child nodes to represent FileName and FileData in the complex Files in the tree.</param>
        /// <returns></returns>
        public static ClassTree GetChildren(System.Xml.Schema.XmlSchemaAnnotation annotation, bool showFileNameAndData, bool includeRightEntity)
        {
            EntityMapTableLoader loader = new EntityMapTableLoader();
            Dictionary<string, string> info = UtilCommons.GetAnnotationToDictionary(annotation);
            int id = Convert.ToInt32(info["id"]);
            EntityDataType type = (EntityDataType)Enum.Parse(typeof(EntityDataType), info["type"]);

            ClassTree result = null;
            switch (type)
            {
                case EntityDataType.FileAttribute:
                case EntityDataType.ImageAttribute:
                    // When the flag is false, a file or image node returns null instead of a tree.
                    // Callers must handle a null result.
                    if (showFileNameAndData)
                    {
                        result = new ClassTree(annotation, info["name"]);
                        AddFileAttributeNodes(result);
                    }
                    break;
                default: result = loader.GetEntityData(id, type, hiddenTypes, includeRightEntity);
                    foreach (ClassTree child in result.ChildNodes)
                    {
                        Dictionary<string, string> innerinfo = UtilCommons.GetAnnotationToDictionary(child.Annotation);
                        string innerType = innerinfo["type"];
                        // Any non-attribute type, such as an entity, a fact or a None node, is
                        // expandable. The single & is a non-short-circuit AND, which gives the
                        // same result here because both sides are plain bools.
                        if (!innerType.EndsWith("Attribute") ||
                            innerType.Equals("Fact") ||
                            (innerType.Equals("FileAttribute") & showFileNameAndData) ||
                            (innerType.Equals("ImageAttribute") & showFileNameAndData))
                        {
                            child.IsComplex = true;
                        }
                    }
                    break;
            }

            return result;
        }

        public static string GetIconName(EntityDataType dataType)
        {
            return EntityMapTableLoader.GetImageName(dataType);
        }

        #region SAVE MAPS - XSD GENERATION ******************************************************************

        /// <summary>
        /// Generate the XSD Array.
        /// </summary>
        /// <param name="rootEntityName">Root abstract entity for which the XSD is being made. Example, the BizClassifier entity</param>
        /// <param name="mapData"></param>
        /// <returns></returns>
        public static XmlDocument[] GetXSDFromMap(string rootEntityName, MapData mapData)
        {
            MapXSDGenerator xsdGenerator = new MapXSDGenerator();
            return xsdGenerator.Generate(rootEntityName, mapData);
        }
        #endregion

        #region FileAttribute methods

        private static void AddFileAttributeNodes(ClassTree child)
        {
            ClassTree fileNameNode = new ClassTree(GetFileAnnotation(EntityDataType.FileName), "fileName");
            ClassTree fileDataNode = new ClassTree(GetFileAnnotation(EntityDataType.FileData), "data");
            child.Add(fileNameNode);
            child.Add(fileDataNode);
        }

        /// <summary>
        /// The synthetic file nodes carry only type and image info. They have no "id" or "name", so
        /// they must never be passed back into GetChildren's default branch.
        /// </summary>
        private static XmlSchemaAnnotation GetFileAnnotation(EntityDataType type)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info.Add("type", type.ToString());
            info.Add("ResourceFile", ImageResourcePath);
            if (type == EntityDataType.FileName)
                info.Add("Image", "AttributeString");
            else
                info.Add("Image", "AttributeLetter");

            return UtilCommons.GenerateAnnotation("FileInfo", info);
        }
        #endregion
    }
}
