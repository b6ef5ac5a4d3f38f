/*
 * Stores, retrieves and removes userfield widgets in the metadata catalog through
 * _metadataServices, and serves render definitions as JSON text. UploadUserfield unpacks a zip
 * into a map from lowercase entry names to bytes. It then reads userfielddescriptor.json and the
 * render file that descriptor names, and writes the render definition, the icons and the
 * per-device files. Catalog objects whose names match are reused, and the leftovers are deleted.
 * The getters pair each stored descriptor with its single render child, add those after the base
 * GetAll renders, and either concatenate the definitions or pick out their autotesting data. Icon
 * lookup steps down the density and size enums until the descriptor's toolbar-icon table yields a
 * file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.MD.BusinessEntities;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Catalog;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Vision.Settings;

namespace Prirenor.MD.Services.Rendering
{
    using Injection.Attributes;
    /// <summary>
    /// Services for Renders
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class RenderServices : ServiceBase<RenderDefinition>, IRenderServices
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderServices"/> class.
        /// </summary>
        /// <param name="catalogServices">The catalog services.</param>
        public RenderServices(Catalog.ICatalogServices catalogServices)
            : base(catalogServices)
        {

        }

        #region Userfield Definition

        /// <summary>
        /// Gets the userfield definitions.
        /// </summary>
        /// <returns></returns>
        private List<UserfieldDescriptor> GetUserfieldDefinitions()
        {
            // Loads the list of every userfield descriptor under the BackwardCompatibility item.
            // Callers iterate the result, so a null from the catalog becomes an empty list and
            // they simply produce no userfield renders.
            List<UserfieldDescriptor> renderDefinitions = _metadataServices.Load<UserfieldDescriptor>(EMetadataItem.BackwardCompatibility);
            //null values cannot be processed
            if (renderDefinitions == null)
            {
                renderDefinitions = new List<UserfieldDescriptor>();
            }
            return renderDefinitions;
        }

        /// <summary>
        /// Gets the userfields render definition.
        /// </summary>
        /// <returns></returns>
        private List<RenderDefinition> GetUserfieldsRenderDefinition()
        {
            List<RenderDefinition> renderDefinitions = new List<RenderDefinition>();

            List<UserfieldDescriptor> userfieldsDescriptors = GetUserfieldDefinitions();

            foreach (UserfieldDescriptor userfieldDescriptor in userfieldsDescriptors)
            {
                // Each listed descriptor is loaded again by its own Id, and that Id is then used
                // as the parent key for the render lookup.
                UserfieldDescriptor renderDefinition = _metadataServices.Load<UserfieldDescriptor>(userfieldDescriptor.Id, EMetadataItem.BackwardCompatibility);
                Guid wigetGuid = renderDefinition.Id;

                List<UserfieldRenderDefinition> renders = _metadataServices.LoadByParentId<UserfieldRenderDefinition>(wigetGuid);

                // Each descriptor must have exactly one UserfieldRenderDefinition child. Zero or
                // several children throw ApplicationException, which stops the whole listing, so
                // one such widget makes GetRenders, GetUserfileds and GetAllRenderDefinitions
                // fail.
                if (renders.Count == 0)
                {
                    throw new ApplicationException("Userfield definition not found");
                }
                else if (renders.Count > 1)
                {
                    throw new ApplicationException(string.Format("More than one Userfield definition for guid: {0}", wigetGuid));
                }

                UserfieldRenderDefinition render = renders[0];
                // The child found by parent id is loaded again through the keyed Load before it is
                // added as a RenderDefinition.
                render = _metadataServices.Load<UserfieldRenderDefinition>(render.Id, EMetadataItem.BackwardCompatibility);

                renderDefinitions.Add(render);
            }

            return renderDefinitions;
        }

        #endregion

        #region Userfield images

        /// <summary>
        /// Gets the userfield files.
        /// </summary>
        /// <param name="userfield">The userfield.</param>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public List<MetadataObject> GetUserfieldFiles(Guid userfield, string device)
        {
            // UserfieldFile children come first and UserfieldImageFile children after them, so
            // callers see scripts and styles before images.
            List<UserfieldFile> files = _metadataServices.LoadByParentId<UserfieldFile>(userfield);
            List<MetadataObject> metadataFiles = new List<MetadataObject>();
            metadataFiles.AddRange(files);
            List<UserfieldImageFile> uimgFiles = _metadataServices.LoadByParentId<UserfieldImageFile>(userfield);
            metadataFiles.AddRange(uimgFiles);
            List<MetadataObject> returnFiles = new List<MetadataObject>();
            // A null or empty device returns every file. Otherwise names are kept by
            // case-insensitive prefix, so "desktop" keeps "Desktop/js/a.js" and
            // "desktop/images/b.png", and also any other name that begins with those letters.
            // UploadUserfield passes null to collect everything.
            if (string.IsNullOrEmpty(device))
            {
                returnFiles.AddRange(metadataFiles);
            }
            else
            {
                foreach (MetadataObject metadataFile in metadataFiles)
                {
                    if (metadataFile.Name.StartsWith(device, StringComparison.InvariantCultureIgnoreCase))
                    {
                        returnFiles.Add(metadataFile);
                    }
                }
            }
            return returnFiles;
        }

        /// <summary>
        /// Gets the userfield image.
        /// </summary>
        /// <param name="userfield">The userfield.</param>
        /// <returns></returns>
        public UserfieldImageFile GetUserfieldImage(Guid userfield)
        {
            // Loads a single UserfieldImageFile through the keyed Load, using the given Guid as
            // the key; there is no parent-id lookup here.
            return _metadataServices.Load<UserfieldImageFile>(userfield, EMetadataItem.BackwardCompatibility);
        }

        /// <summary>
        /// Gets the userfield icon.
        /// </summary>
        /// <param name="userfield">The userfield.</param>
        /// <param name="density">The density.</param>
        /// <param name="size">The size.</param>
        /// <returns></returns>
        public UserfieldImageFile GetUserfieldIcon(Guid userfield, string density, string size)
        {
            // All image children are listed first. With none, null is returned before the
            // descriptor is read or the enums are parsed.
            List<UserfieldImageFile> dbfiles = _metadataServices.LoadByParentId<UserfieldImageFile>(userfield);
            if (dbfiles.Count == 0)
            {
                return null;//there is not images for this userfield
            }

            // Keys are lowercased names, so a file name taken from the descriptor JSON matches
            // regardless of case. Two images whose names differ only in case make Add throw
            // ArgumentException.
            Dictionary<string, UserfieldImageFile> imageFiles = new Dictionary<string, UserfieldImageFile>();
            foreach (UserfieldImageFile imageFile in dbfiles)
            {
                imageFiles.Add(imageFile.Name.ToLower(), imageFile);
            }

            UserfieldDescriptor renderDefinition = _metadataServices.Load<UserfieldDescriptor>(userfield, EMetadataItem.BackwardCompatibility);

            // density and size must match the enum member names exactly, e.g. "HDPI" and "LARGE".
            // Enum.Parse without ignoreCase throws ArgumentException for "hdpi" or for an unknown
            // name.
            DENSITY dens = (DENSITY)Enum.Parse(typeof(DENSITY), density);
            SIZES tsize = (SIZES)Enum.Parse(typeof(SIZES), size);

            // design.toolbar-icon is read as an object keyed by lowercase density; each density
            // holds lowercase size keys whose values are file names, e.g.
            // {"mdpi":{"medium":"icons/a.png"}}.
            JObject jobj = JObject.Parse(renderDefinition.Definition);
            if (jobj["design"]["toolbar-icon"] == null)
            {
                return null;//there are not icons defined
            }

            JObject icon = (JObject)jobj["design"]["toolbar-icon"];
            UserfieldImageFile imageFileK = null;

            // Each pass ends in one of three ways: imageFileK is assigned, one of the null returns
            // fires, or the dictionary lookup throws. The loop therefore never repeats with the
            // same state.
            while (imageFileK == null)
            {
                JObject iconWithSize = null;
                SIZES currentSize = tsize;

                // Density fallback starts at the requested density and steps down one enum value
                // at a time until a key exists, stopping at LDPI. Example: requested HDPI with
                // only "mdpi" present checks "hdpi" and then finds "mdpi". "nodpi" is checked only
                // when NODPI itself was requested.
                while (true)
                {
                    if (icon[dens.ToString().ToLower()] != null)
                    {
                        iconWithSize = (JObject)icon[dens.ToString().ToLower()];
                        break;
                    }
                    if (dens <= DENSITY.LDPI)
                    {
                        break;
                    }
                    dens--;
                }

                //not icon
                if (iconWithSize == null)
                {
                    return null;
                }

                // Size fallback works the same way inside the chosen density, but stops at MEDIUM,
                // so "small" is read only when SMALL was requested. Example: LARGE with only a
                // "medium" key checks "large" and then uses "medium".
                string iconNameJSON = null;
                while (true)
                {
                    if (iconWithSize[currentSize.ToString().ToLower()] != null)
                    {
                        iconNameJSON = iconWithSize[currentSize.ToString().ToLower()].ToString();
                        // The JSON value is lowercased to match the dictionary keys. A name with
                        // no uploaded image throws KeyNotFoundException instead of trying a
                        // smaller size.
                        imageFileK = imageFiles[iconNameJSON.ToLower()];
                        break;
                    }
                    if (currentSize <= SIZES.MEDIUM)
                    {
                        break;
                    }
                    currentSize--;
                }

                //there is not found an icon, then there is nothing
                if (iconNameJSON == null)
                {
                    return null;
                }
            }

            if (imageFileK == null)
            {
                return null;
            }

            // The match came from the parent-id listing; it is loaded again by Id before it is
            // returned.
            return _metadataServices.Load<UserfieldImageFile>(imageFileK.Id, EMetadataItem.BackwardCompatibility);
        }

        /// <summary>
        /// Gets the userfield resource.
        /// </summary>
        /// <param name="userfield">The userfield.</param>
        /// <param name="device">The device.</param>
        /// <param name="resource">The resource.</param>
        /// <returns></returns>
        public UserfieldImageFile GetUserfieldResource(Guid userfield, string device, string resource)
        {
            //Search files names form userfield

            List<UserfieldImageFile> imageFiles = _metadataServices.LoadByParentId<UserfieldImageFile>(userfield);

            // Stored names have the form device/folder/file, so resource must include the folder.
            // For example, device "desktop" and resource "images/logo.png" match the stored name
            // "desktop/images/logo.png" in any letter case.
            string fileName = device + "/" + resource;

            UserfieldImageFile imageFile = null;

            foreach (UserfieldImageFile img in imageFiles)
            {
                if (img.Name.Equals(fileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only the first match is loaded. If no name matches, the method returns null.
                    imageFile = _metadataServices.Load<UserfieldImageFile>(img.Id, EMetadataItem.BackwardCompatibility);
                    break;
                }
            }

            return imageFile;
        }

        /// <summary>
        /// Gets the userfield image files.
        /// </summary>
        /// <param name="userfield">The userfield.</param>
        /// <returns></returns>
        public List<UserfieldImageFile> GetUserfieldImageFiles(Guid userfield)
        {
            // Returns the parent-id listing as it is, without the per-item Load that
            // GetUserfieldResource and GetUserfieldIcon apply.
            List<UserfieldImageFile> imageFiles = _metadataServices.LoadByParentId<UserfieldImageFile>(userfield);

            return imageFiles;
        }

        #endregion

        /// <summary>
        /// Gets the user fields render definitionby file.
        /// </summary>
        /// <returns></returns>
        private List<RenderDefinition> GetUserfieldsRenderDefinitionByFile()
        {
            List<RenderDefinition> renderDefinitions = new List<RenderDefinition>();

            // Reads render definitions from .json files under the TestUserfields10 folder of the
            // project home instead of from the catalog. A missing folder yields an empty list.
            string routeTestUserfieldsFiles = CPathManager.PrireNorPaths.GetProjectHome() + "\\TestUserfields10\\";

            if (Directory.Exists(routeTestUserfieldsFiles))
            {
                IEnumerable<string> files = Directory.EnumerateFiles(routeTestUserfieldsFiles, "*.json", System.IO.SearchOption.AllDirectories);

                foreach (string file in files)
                {
                    if (!file.EndsWith("userfielddefinition.json")) //Avoid files with additional information
                    {
                        using (FileStream sr = new FileStream(file, System.IO.FileMode.Open))
                        {
                            using (StreamReader streamReader = new StreamReader(sr))
                            {
                                string render = streamReader.ReadToEnd();
                                // The Guid is cut from the raw text, not parsed as JSON. The code
                                // goes to the first "jquery", past the next colon, and takes the
                                // text between the next pair of double quotes; "jquery": "X"
                                // yields X. Guid.Parse throws if that text is not a Guid.
                                var guid = render.Substring(render.IndexOf("jquery"));
                                guid = guid.Substring(guid.IndexOf(":"));
                                guid = guid.Substring(guid.IndexOf("\"") + 1);
                                guid = guid.Substring(0, guid.IndexOf("\""));

                                // The name is cut the same way from the first occurrence of the
                                // text name anywhere in the file, so the order of keys in the file
                                // decides which value is taken.
                                var name = render.Substring(render.IndexOf("name"));
                                name = name.Substring(name.IndexOf(":"));
                                name = name.Substring(name.IndexOf("\"") + 1);
                                name = name.Substring(0, name.IndexOf("\""));
                                RenderDefinition rd = new RenderDefinition(Guid.Parse(guid), name, render);
                                renderDefinitions.Add(rd);
                            }
                        }
                    }
                }
            }

            return renderDefinitions;
        }

        /// <summary>
        /// Return the a JSON with renders associated to render service
        /// </summary>
        /// <returns>Renders</returns>
        public string GetRenders()
        {
            // Definitions are joined as raw text, not serialized, so the result is valid JSON only
            // if each stored Definition is a valid JSON value.
            StringBuilder sb = new StringBuilder();
            List<RenderDefinition> renderDefinitions = GetAllRenderDefinitions();

            // With no definitions the result is an empty string, not an empty controls array.
            if (renderDefinitions.Count > 0)
            {
                sb.AppendLine("{\"controls\": [");

                // Commas are written only between items. With three definitions the lines are the
                // opening line, def0, a comma, def1, a comma, def2, then the closing brackets.
                for (int i = 0; i < renderDefinitions.Count - 1; i++)
                {
                    sb.AppendLine(renderDefinitions[i].Definition);
                    sb.AppendLine(",");
                }
                sb.AppendLine(renderDefinitions[renderDefinitions.Count - 1].Definition);
                sb.AppendLine("]}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Return the a JSON with renders associated to render service
        /// </summary>
        /// <returns>Renders</returns>
        public string GetRendersTestDefinitions()
        {
            // Builds a JSON array with one single-property object per definition, mapping the
            // render name to its test data, e.g. [{"grid":[...]},{"uf":[...]}].
            List<JToken> renderDefinitions = new List<JToken>();

            List<RenderDefinition> definitions = GetAllRenderDefinitions();

            foreach (RenderDefinition definition in definitions)
            {
                // A null or empty Definition skips parsing and gets the default. A non-empty
                // Definition that is not JSON makes JToken.Parse throw and stops the whole
                // listing.
                JToken testSection = null;
                //Validate json
                if (!string.IsNullOrEmpty(definition.Definition))
                {
                    JToken jsonParsed = JToken.Parse(definition.Definition);
                    testSection = jsonParsed.SelectToken("autotesting.data");
                }

                // A definition that has no autotesting.data path also gets the default.
                if (testSection == null)
                {
                    testSection = UseDefaultImplementation();
                }

                JObject jsonRender = new JObject();
                // Each render gets its own object, so two renders with the same Name appear as two
                // entries and neither overwrites the other.
                jsonRender[definition.Name] = testSection;

                renderDefinitions.Add(jsonRender);
            }

            return JsonConvert.SerializeObject(renderDefinitions);
        }

        /// <summary>
        /// return a Default set of resources for execute automatic tests grids
        /// </summary>
        /// <returns></returns>
        private JToken UseDefaultImplementation()
        {
            //Filling default values for controls
            string defaultData = @"[{""defaultAction"": {""source"": ""xpath"",""values"": ""value"",""type"": ""simple""}}]";
            // The literal is parsed on every call, so each render receives a fresh array holding
            // one defaultAction entry.
            JArray tempJarray = JArray.Parse(defaultData);
            return tempJarray;
        }

        /// <summary>
        /// Uses the same joining scheme as GetRenders, but only over userfield renders and wrapped
        /// in a widgets array. No userfields yields an empty string.
        /// </summary>
        public string GetUserfileds()
        {
            StringBuilder sb = new StringBuilder();

            List<RenderDefinition> renderDefinitions = GetUserfieldsRenderDefinition();

            if (renderDefinitions.Count > 0)
            {
                sb.AppendLine("{\"widgets\": [");

                for (int i = 0; i < renderDefinitions.Count - 1; i++)
                {
                    sb.AppendLine(renderDefinitions[i].Definition);
                    sb.AppendLine(",");
                }
                sb.AppendLine(renderDefinitions[renderDefinitions.Count - 1].Definition);
                sb.AppendLine("]}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns all renders definitions, including the userfield renders.
        /// </summary>
        /// <returns>List of renders</returns>
        public List<RenderDefinition> GetAllRenderDefinitions()
        {
            // Base renders from GetAll come first. AddRange appends the userfield renders to the
            // same list object GetAll returned, so the JSON outputs list userfields last.
            List<RenderDefinition> renders = GetAll();

            List<RenderDefinition> userfields = GetUserfieldsRenderDefinition();

            renders.AddRange(userfields);

            return renders;
        }

        #region Userfield Create / Update / Delete

        /// <summary>
        /// Saves the userfield definition.
        /// </summary>
        /// <param name="def">The definition.</param>
        public void SaveUserfieldDefinition(UserfieldRenderDefinition def)
        {
            _metadataServices.Save(def);
        }

        /// <summary>
        /// Saves the userfield descriptor.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        public void SaveUserfieldDescriptor(UserfieldDescriptor descriptor)
        {
            _metadataServices.Save(descriptor);
        }

        /// <summary>
        /// Saves the userfield file.
        /// </summary>
        /// <param name="ufile">The file userfield.</param>
        public void SaveUserfieldFile<T>(T ufile) where T : Prirenor.Catalog.BackwardCompatibility.Interfaces.IMetadataObject
        {
            // The method is generic so that both UserfieldFile and UserfieldImageFile go through
            // one call, as SaveFiles does.
            _metadataServices.Save(ufile);
        }
        #endregion

        #region Userfield Get

        /// <summary>
        /// Gets the userfield descriptor.
        /// </summary>
        /// <param name="userfield">The userfield.</param>
        /// <returns></returns>
        public UserfieldDescriptor GetUserfieldDescriptor(Guid userfield)
        {
            return _metadataServices.Load<UserfieldDescriptor>(userfield, EMetadataItem.BackwardCompatibility);
        }

        /// <summary>
        /// Gets the userfield render definition.
        /// </summary>
        /// <param name="userfield">The userfield.</param>
        /// <returns></returns>
        public UserfieldRenderDefinition GetUserfieldRenderDefinition(Guid userfield)
        {
            // When several render children exist, the first one is returned. Null covers both a
            // null listing and no children, and UploadUserfield relies on that null to create a
            // new render definition.
            List<UserfieldRenderDefinition> definitionRenders = _metadataServices.LoadByParentId<UserfieldRenderDefinition>(userfield);
            if (definitionRenders != null && definitionRenders.Count > 0)
            {
                return definitionRenders[0];
            }
            return null;
        }

        /// <summary>
        /// Gets the userfield file.
        /// </summary>
        /// <param name="userfieldFile">The userfield file.</param>
        /// <returns></returns>
        public UserfieldFile GetUserfieldFile(Guid userfieldFile)
        {
            return _metadataServices.Load<UserfieldFile>(userfieldFile, EMetadataItem.BackwardCompatibility);
        }
        #endregion

        #region Userfield Delete

        /// <summary>
        /// Deletes the userfield definition.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        public void DeleteUserfieldDefinition(Guid guid)
        {
            //Delete all files
            List<UserfieldFile> files = _metadataServices.LoadByParentId<UserfieldFile>(guid);

            // Children are removed before the descriptor: scripts and styles first, then images,
            // then render definitions, and the descriptor is deleted last.
            foreach (UserfieldFile file in files)
            {
                _metadataServices.Delete<UserfieldFile>(file.Id);
            }

            List<UserfieldImageFile> imageFiles = _metadataServices.LoadByParentId<UserfieldImageFile>(guid);
            foreach (UserfieldImageFile imageFile in imageFiles)
            {
                _metadataServices.Delete<UserfieldImageFile>(imageFile.Id);
            }

            //Delete all renders
            List<UserfieldRenderDefinition> renders = _metadataServices.LoadByParentId<UserfieldRenderDefinition>(guid);
            foreach (UserfieldRenderDefinition ufrd in renders)
            {
                _metadataServices.Delete<UserfieldRenderDefinition>(ufrd.Id);
            }

            _metadataServices.Delete<UserfieldDescriptor>(guid);
        }

        /// <summary>
        /// Deletes the userfield file.
        /// </summary>
        /// <param name="fileToRemove">The file to remove.</param>
        public void DeleteUserfieldFile(MetadataObject fileToRemove)
        {
            // The runtime type chooses which typed Delete runs. An object of any other type is
            // left in place without an error.
            if (fileToRemove is UserfieldFile)
            {
                _metadataServices.Delete<UserfieldFile>(fileToRemove.Id);
            }
            else if (fileToRemove is UserfieldImageFile)
            {
                _metadataServices.Delete<UserfieldImageFile>(fileToRemove.Id);
            }
        }
        #endregion

        #region Upload userfield uploaded

        /// <summary>
        /// Saves the files for a specific node.
        /// </summary>
        /// <param name="node">node</param>
        /// <param name="parentDescriptor">Parent Descriptor</param>
        /// <param name="ufDescriptor">Userfield Descriptor node</param>
        /// <param name="filesMap">File map</param>
        /// <param name="previousFiles"></param>
        private void SaveFiles(string node, UserfieldDescriptor parentDescriptor, JObject ufDescriptor, Dictionary<string, byte[]> filesMap, Dictionary<string, MetadataObject> previousFiles)
        {
            //Save files of the node
            if (ufDescriptor["jquery"][node] == null)
            {
                // A device node missing from the jquery section means the package has no assets
                // for that device. Nothing is saved, and that device's old files stay in
                // previousFiles, so the caller deletes them.
                return;
            }

            // The implementation file is read from the zip map under device/name in lowercase,
            // e.g. "desktop/main.js". It is stored under device/implementation/name, e.g.
            // "desktop/implementation/main.js". A name absent from the zip throws
            // KeyNotFoundException.
            string fileName = ufDescriptor["jquery"][node]["files"]["implementation"].ToString();
            string fileContent = ASCIIEncoding.UTF8.GetString(filesMap[(node + "/" + fileName).ToLower()]);
            UserfieldFile file;
            // previousFiles is keyed by lowercased stored names. A match reuses the existing
            // catalog object and its Id, and removing the key keeps the file from being deleted
            // after all nodes are processed.
            if (previousFiles.ContainsKey(node + "/implementation/" + fileName.ToLower()))
            {
                file = (UserfieldFile)previousFiles[node + "/implementation/" + fileName.ToLower()];
                previousFiles.Remove(node + "/implementation/" + fileName.ToLower());
            }
            else
            {
                file = new UserfieldFile();
                file.Id = Guid.NewGuid();
                file.Name = node + "/implementation/" + fileName.ToLower();
            }

            // Script content is stored as a small JSON envelope with type and content in
            // Definition, not as raw bytes.
            JObject fc = new JObject();
            fc.Add("type", "js");
            fc.Add("content", fileContent);

            file.Definition = fc.ToString();
            file.ParentId = parentDescriptor.Id;
            SaveUserfieldFile(file);

            //Save additional files
            //JS required
            JArray files = (JArray)ufDescriptor["jquery"][node]["files"]["additionalfiles"]["js"];
            if (files != null)
            {
                foreach (JToken jt in files)
                {
                    string jtname = jt.ToString();
                    fileName = jtname;
                    fileContent = ASCIIEncoding.UTF8.GetString(filesMap[(node + "/" + fileName).ToLower()]);
                    UserfieldFile filejs;

                    if (previousFiles.ContainsKey(node + "/js/" + fileName.ToLower()))
                    {
                        filejs = (UserfieldFile)previousFiles[node + "/js/" + fileName.ToLower()];
                        previousFiles.Remove(node + "/js/" + fileName.ToLower());
                    }
                    else
                    {
                        filejs = new UserfieldFile();
                        filejs.Id = Guid.NewGuid();
                    }
                    // Unlike the implementation file, the stored name keeps the file name's
                    // original case. Reuse still works because previousFiles keys are lowercased
                    // when they are loaded.
                    filejs.Name = node + "/js/" + fileName;

                    fc = new JObject();
                    fc.Add("type", "js");
                    fc.Add("content", fileContent);

                    filejs.Definition = fc.ToString();
                    filejs.ParentId = parentDescriptor.Id;
                    SaveUserfieldFile(filejs);
                }
            }
            //CSS required
            files = (JArray)ufDescriptor["jquery"][node]["files"]["additionalfiles"]["css"];
            if (files != null)
            {
                foreach (JToken jt in files)
                {
                    string jtname = jt.ToString();
                    fileName = jtname;
                    fileContent = ASCIIEncoding.UTF8.GetString(filesMap[(node + "/" + fileName).ToLower()]);
                    UserfieldFile filecss;
                    if (previousFiles.ContainsKey(node + "/css/" + fileName.ToLower()))
                    {
                        filecss = (UserfieldFile)previousFiles[node + "/css/" + fileName.ToLower()];
                        previousFiles.Remove(node + "/css/" + fileName.ToLower());
                    }
                    else
                    {
                        filecss = new UserfieldFile();
                        filecss.Id = Guid.NewGuid();
                    }
                    filecss.Name = node + "/css/" + fileName;

                    fc = new JObject();
                    fc.Add("type", "css");

                    //In CSS files, capture images (ex url("sieteentresiete.jpg")) and replace 
                    //by url("Rest/Userfields/{guid}/resource/{type}/{resource}")
                    //Where {guid} is userfield guid, {type} is type of resource (desktop, tablet or sp)
                    //and {resource} is resource file name
                    foreach (Match m in __imageRegex.Matches(fileContent))
                    {

                        // Example: for the match url('img/a.jpg'), Substring(5, Length - 7) drops
                        // the five leading characters url(' and the two trailing ') to give
                        // img/a.jpg. Slashes and backslashes then become double underscores,
                        // giving img__a.jpg.
                        string fname = m.Value;
                        fname = fname.Substring(5, fname.Length - 7); //Userfield/desktop/test__123.jpg
                        fname = fname.Replace("/", "__").Replace("\\", "__"); //Userfield/desktop/test__123.jpg -> test__123.jpg

                        // The widget-guid from the descriptor and the node name form the
                        // replacement, e.g.
                        // url('Rest/Userfields/<widget-guid>/resource/desktop/img__a.jpg').
                        // Replace rewrites every occurrence of the matched text at once.
                        fname = string.Format("url('Rest/Userfields/{0}/resource/{1}/{2}')", ufDescriptor["widget-guid"].ToString(), node, fname);

                        fileContent = fileContent.Replace(m.Value, fname);

                    }

                    fc.Add("content", fileContent);

                    filecss.Definition = fc.ToString();
                    filecss.ParentId = parentDescriptor.Id;
                    SaveUserfieldFile(filecss);
                }
            }

            //Save images in files
            files = (JArray)ufDescriptor["jquery"][node]["files"]["additionalfiles"]["images"];
            if (files != null)
            {
                foreach (JToken jt in files)
                {
                    string jtname = jt.ToString();
                    fileName = jtname;
                    // Images keep their raw bytes in Image instead of a JSON envelope.
                    var fileContentb = filesMap[(node + "/" + fileName).ToLower()];
                    UserfieldImageFile uif;
                    if (previousFiles.ContainsKey(node + "/images/" + fileName.ToLower()))
                    {
                        uif = (UserfieldImageFile)previousFiles[node + "/images/" + fileName.ToLower()];
                        previousFiles.Remove(node + "/images/" + fileName.ToLower());
                    }
                    else
                    {
                        uif = new UserfieldImageFile();
                        uif.Id = Guid.NewGuid();
                    }
                    uif.Name = node + "/images/" + fileName;
                    uif.Image = fileContentb;
                    uif.ParentId = parentDescriptor.Id;
                    this.SaveUserfieldFile(uif);
                }
            }
        }//saveFiles

        /// <summary>
        /// Saves the icons.
        /// </summary>
        /// <param name="parentDescriptor">The parent descriptor.</param>
        /// <param name="iconNode">The icon node.</param>
        /// <param name="filesMap">The files map.</param>
        /// <param name="previousFiles">The previous files.</param>
        private void saveIcons(UserfieldDescriptor parentDescriptor, JObject iconNode, Dictionary<string, byte[]> filesMap, Dictionary<string, MetadataObject> previousFiles)
        {
            // Walks toolbar-icon as density objects of size-to-path entries. Each path is
            // lowercased and used both as the zip map key and as the stored image name, so icon
            // paths are full zip entry paths.
            HashSet<string> savedPaths = new HashSet<string>();
            foreach (JProperty jp in iconNode.Properties())
            {
                // Every density value must be a JSON object; the cast throws otherwise.
                JObject subDensity = (JObject)jp.Value;

                foreach (JProperty jp2 in subDensity.Properties())
                {
                    string path = jp2.Value.ToString().ToLower(); //resource path

                    if (!savedPaths.Add(path))
                    {
                        continue;
                    }

                    // A path that is not in the zip throws KeyNotFoundException. By then the
                    // render definition has already been saved, but no device files have been
                    // saved.
                    byte[] content = filesMap[path];

                    UserfieldImageFile uImg;

                    // An icon path shared by several density or size entries is saved only once.
                    // Later entries with the same path are skipped.
                    if (previousFiles.ContainsKey(path))
                    {
                        uImg = (UserfieldImageFile)previousFiles[path];
                        previousFiles.Remove(path);
                    }
                    else
                    {
                        uImg = new UserfieldImageFile();
                        uImg.Id = Guid.NewGuid();
                    }

                    uImg.Name = path;
                    uImg.ParentId = parentDescriptor.Id;
                    uImg.Image = content;

                    // This call goes straight to _metadataServices.Save, the same call
                    // SaveUserfieldFile makes.
                    _metadataServices.Save<UserfieldImageFile>(uImg);
                }
            }
        }

        /// <summary>
        /// Uploads the userfield.
        /// </summary>
        /// <param name="zipFile">The zip file.</param>
        public void UploadUserfield(byte[] zipFile)
        {
            //Read content of zip

            using (MemoryStream s = new MemoryStream(zipFile))
            {
                // The whole zip is read into memory and keyed by lowercased entry name. Two
                // entries whose names differ only in case make Add throw ArgumentException.
                PrireNor.Commons.Compression.CNameBufferValue[] entries = PrireNor.Commons.Compression.ReadZipStreamToBuffer(s);
                Dictionary<string, byte[]> filesMap = new Dictionary<string, byte[]>();

                foreach (PrireNor.Commons.Compression.CNameBufferValue cnbv in entries)
                {
                    filesMap.Add(cnbv.Name.ToLower(), cnbv.BufferValue);
                }

                // Decoding the UTF-8 preamble bytes gives the byte order mark as a one-character
                // string, which is used to detect a BOM in the JSON texts.
                string optionalDLByteHeader = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetPreamble());
                //Read descriptor
                string ufDescriptorText = ASCIIEncoding.UTF8.GetString(filesMap["userfielddescriptor.json"]);
                // If the text contains that character anywhere, the first characters, as many as
                // the preamble string is long, are removed before parsing.
                if (ufDescriptorText.Contains(optionalDLByteHeader))
                {
                    //Delete the preamble bytes if has (error happens in workflow)
                    ufDescriptorText = ufDescriptorText.Remove(0, optionalDLByteHeader.Length);
                }
                JObject ufDescriptor = JObject.Parse(ufDescriptorText);

                // widget-definition names the zip entry that holds the render definition.
                // widget-guid is the descriptor Id, and every object saved below uses it as its
                // ParentId.
                string wd = ufDescriptor["widget-definition"].ToString();
                UserfieldDescriptor parentDescriptor = null;
                UserfieldRenderDefinition parentRenderDefinition = null;

                Guid widgetp = Guid.Parse(ufDescriptor["widget-guid"].ToString());

                //Load if exists
                if (_metadataServices.ExistsById<UserfieldDescriptor>(widgetp))
                {
                    parentDescriptor = GetUserfieldDescriptor(widgetp);
                }

                Dictionary<string, MetadataObject> previousFiles = new Dictionary<string, MetadataObject>();

                // A new descriptor takes its Id from the package, so uploading the same package
                // again finds and updates it instead of creating a copy.
                if (parentDescriptor == null) //New node in repository
                {
                    parentDescriptor = new UserfieldDescriptor();
                    parentDescriptor.Id = widgetp;
                }
                else //Old node in repository
                {
                    //Load if exists
                    parentRenderDefinition = GetUserfieldRenderDefinition(widgetp);
                }

                // All current files of the widget are collected before anything is saved, and they
                // form the replacement set. Each save below removes its own entry, and whatever
                // remains is deleted at the end.
                List<MetadataObject> previous = GetUserfieldFiles(widgetp, null);

                foreach (MetadataObject o in previous)
                {
                    previousFiles.Add(o.Name.ToLower(), o);
                }

                //Save render definition
                byte[] rContent = filesMap[wd.ToLower()];
                string ufRenderText = ASCIIEncoding.UTF8.GetString(rContent);
                if (ufRenderText.Contains(optionalDLByteHeader))
                {
                    //Delete the preamble bytes if has (error happens in workflow)
                    ufRenderText = ufRenderText.Remove(0, optionalDLByteHeader.Length);
                }

                JObject renderDefinition = JObject.Parse(ufRenderText);
                // An existing render definition keeps its Id; otherwise a new Id is generated.
                if (parentRenderDefinition == null)
                {
                    parentRenderDefinition = new UserfieldRenderDefinition();
                    parentRenderDefinition.Id = Guid.NewGuid();
                }
                // The render file's name becomes the descriptor name, so the widget is listed
                // under the name inside the render file.
                parentRenderDefinition.Name = renderDefinition["name"].ToString();
                parentRenderDefinition.Definition = ufRenderText;
                parentRenderDefinition.ParentId = parentDescriptor.Id;

                parentDescriptor.Name = parentRenderDefinition.Name;

                // This check runs before any Save, so a name longer than 100 characters leaves the
                // catalog unchanged.
                if (parentDescriptor.Name.Length > 100)
                {
                    throw new ApplicationException("Widget name excedes the maximum length");
                }

                SaveUserfieldDefinition(parentRenderDefinition);

                //Save node definition
                parentDescriptor.Definition = ufDescriptor.ToString();

                //Save the Userfield icon (optionally)
                if (ufDescriptor["design"] != null && ufDescriptor["design"]["toolbar-icon"] != null)
                {
                    // Icons are saved before the device files, so an icon path that is also listed
                    // as a device image is matched here first.
                    saveIcons(parentDescriptor, (JObject)ufDescriptor["design"]["toolbar-icon"], filesMap, previousFiles);
                }

                //Save each node configured, optionally exists desktop, tablet, smartphone

                this.SaveFiles("desktop", parentDescriptor, ufDescriptor, filesMap, previousFiles);
                // Devices are processed in a fixed order and share one previousFiles map. Each
                // call saves, and removes from the map, only names under its own node prefix.
                this.SaveFiles("tablet", parentDescriptor, ufDescriptor, filesMap, previousFiles);
                this.SaveFiles("smartphone", parentDescriptor, ufDescriptor, filesMap, previousFiles);

                //Delete no updated assets
                foreach (MetadataObject file in previousFiles.Values)
                {
                    // The leftovers are files from an earlier upload that this package no longer
                    // lists. They are deleted before the descriptor is saved last.
                    DeleteUserfieldFile(file);
                }
                //Save Userfield descriptor
                SaveUserfieldDescriptor(parentDescriptor);
            }
        }

        /// <summary>
        /// Matches url( with an optional single and/or double quote, then a path of letters,
        /// digits, underscores, dots, slashes and parentheses, then an optional quote and a closing
        /// parenthesis. SaveFiles trims five characters from the front and two from the end of each
        /// match.
        /// </summary>
        private static Regex __imageRegex = new Regex("(url\\('?\"?)([A-Za-z0-9_\\./\\(\\)]*'?\"?\\))");
        #endregion
        /// <summary>
        /// Exists the userfield descriptor.
        /// </summary>
        /// <param name="zipFile">The zip file.</param>
        /// <returns></returns>
        public bool ExistsUserfieldDescriptor(byte[] zipFile)
        {
            // Only the package's widget-guid is read to answer this; nothing is written.
            Guid descriptorId = GetUserFieldDescriptorId(zipFile);
            return _metadataServices.ExistsById<UserfieldDescriptor>(descriptorId);
        }

        public bool ExistsUserfieldDescriptor(Guid descriptorId)
        {
            // Same check as the zip overload, for callers that already hold the descriptor Guid.
            return _metadataServices.ExistsById<UserfieldDescriptor>(descriptorId);
        }

        /// <summary>
        /// Gets the user field descriptor identifier.
        /// </summary>
        /// <param name="zipFile">The zip file.</param>
        /// <returns></returns>
        public Guid GetUserFieldDescriptorId(byte[] zipFile)
        {
            // Repeats the unzip and BOM handling of UploadUserfield, so a package is read the same
            // way by both. A missing userfielddescriptor.json throws KeyNotFoundException, and a
            // malformed widget-guid throws FormatException from Guid.Parse.
            Guid descriptorId;
            //Read content of zip
            using (MemoryStream s = new MemoryStream(zipFile))
            {
                PrireNor.Commons.Compression.CNameBufferValue[] entries = PrireNor.Commons.Compression.ReadZipStreamToBuffer(s);
                Dictionary<string, byte[]> filesMap = new Dictionary<string, byte[]>();

                foreach (PrireNor.Commons.Compression.CNameBufferValue cnbv in entries)
                {
                    filesMap.Add(cnbv.Name.ToLower(), cnbv.BufferValue);
                }

                string optionalDLByteHeader = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetPreamble());
                //Read descriptor
                string ufDescriptorText = ASCIIEncoding.UTF8.GetString(filesMap["userfielddescriptor.json"]);
                if (ufDescriptorText.Contains(optionalDLByteHeader))
                {
                    //Delete the preamble bytes if has (error happens in workflow)
                    ufDescriptorText = ufDescriptorText.Remove(0, optionalDLByteHeader.Length);
                }
                JObject ufDescriptor = JObject.Parse(ufDescriptorText);
                descriptorId = Guid.Parse(ufDescriptor["widget-guid"].ToString());
            }
            return descriptorId;
        }

        /// <summary>
        /// The numeric order matters because GetUserfieldIcon falls back to lower densities by
        /// decrementing. The lowercased member names are the JSON keys it looks up.
        /// </summary>
        private enum DENSITY
        {
            NODPI = 0,
            LDPI = 1,
            MDPI = 2,
            HDPI = 3,
            XHDPI = 4,
        }

        /// <summary>
        /// The numeric order drives the size fallback in GetUserfieldIcon, which decrements from
        /// the requested size down to MEDIUM. The lowercased member names are the JSON keys.
        /// </summary>
        private enum SIZES
        {
            SMALL = 0,
            MEDIUM = 1,
            LARGE = 2,
            XLARGE = 3,
            XXLARGE = 4,
        }
    }
}
