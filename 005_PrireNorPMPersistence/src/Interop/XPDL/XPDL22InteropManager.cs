using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.BackwardCompatibility;
using PrireNor.PM.Persistence.BackwardCompatibility.Documentation;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using BPMN = PrireNor.PM.BusinessEntities.BPMN;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;
using ApplicationType = PrireNor.PM.BusinessEntities.ApplicationType;

namespace PrireNor.PM.Persistence.Interop.XPDL
{
	/// <summary>
	/// This class creates the XML representation of a BusinessProcessDiagram and/or
	/// creates a BusinessProcessDiagram from an existing XML representation, of the first draft, of the XPDL file format..
	/// The develpment of the specification are only about elements defined in the XPDL CORE 2.2 conformance class.
	/// </summary>
	public class XPDL22InteropManager : IInteropManager
	{
		private const string SEPARATOR = "_";
		private CustomArtifactTypeCollection _customArtifactTypeCollection;

		public XPDL22InteropManager()
		{
		}

		/// <summary>
		/// Creates a new directory.
		/// </summary>
		/// <param name="pathDirectory">Path where the directory will be created.</param>
		/// <returns>The path of the created directory</returns>
		private string CreateNewDirectory(string pathDirectory, string projectName)
		{
			try
			{
				DirectoryInfo di = new DirectoryInfo(pathDirectory);
				int i = 1;
				foreach (DirectoryInfo dir in di.GetDirectories())
				{
					// Splitting on the last separator keeps a project name that itself contains "_"
					// whole in subDir[0], so its numbered folders are counted.
					int separatorIndex = dir.Name.LastIndexOf(XPDL22InteropManager.SEPARATOR);
					string[] subDir = separatorIndex < 0 ? null : new string[] { dir.Name.Substring(0, separatorIndex), dir.Name.Substring(separatorIndex + 1) };
					if ((subDir != null) && (subDir.Length >= 2))
					{
						int number;
						if (subDir[0] == projectName && int.TryParse(subDir[1], out number))
						{
							// Keeps the highest free number, so folders "Proj_1" and "Proj_3" give
							// "Proj_4"; gaps are never reused and names whose second part is not a
							// number are ignored.
							i = Math.Max(i, number + 1);
						}
					}
				}

				// The returned path ends with a directory separator, because callers append a bare
				// file name to it.
				pathDirectory += Path.DirectorySeparatorChar + projectName + XPDL22InteropManager.SEPARATOR + i + Path.DirectorySeparatorChar;
				Directory.CreateDirectory(pathDirectory);
				return pathDirectory;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Generates a new file name unique.
		/// </summary>
		/// <param name="packageName">Package Name.</param>
		/// <returns>A new file name unique.</returns>
		private string GenerateUniqueFileName(string packageName)
		{
			packageName = PersistenceUtil.RemoveSpecialCharacters(packageName);
			return string.Format("{0}.xpdl", packageName);
		}
		/// <summary>
		/// Serialize a PackageType object into a XML file.
		/// </summary>
		/// <param name="packageType">PackageType object.</param>
		/// <param name="exportPath">Path of the file to write.</param>
		private void SerializeInXml(PackageType packageType, string exportPath)
		{
			try
			{
				using (StreamWriter streamWriter = new StreamWriter(exportPath, false))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(PackageType));
					serializer.Serialize(streamWriter, packageType);
					streamWriter.Close();
				}

				// The file is read back whole and rewritten unchanged, so the result equals the
				// serializer output; any post-processing of the text has to go between the read
				// and the write.
				StringBuilder contents;
				using (StreamReader sr = new StreamReader(exportPath))
				{
				    contents = new StringBuilder(sr.ReadToEnd());

					//End process ok.
					sr.Close();
				}

				using (StreamWriter sw = new StreamWriter(exportPath, false))
				{
					sw.Write(contents.ToString());
					//End process ok.
					sw.Close();
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void SerializeInXml(PackageType packageType, MemoryStream stream)
		{
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(PackageType));
				using (MemoryStream streamWriter = new MemoryStream())
				{
					serializer.Serialize(streamWriter, packageType);
					streamWriter.Seek(0, SeekOrigin.Begin);

					System.IO.StreamReader sr = new System.IO.StreamReader(streamWriter);
					System.Text.StringBuilder fileContents = new System.Text.StringBuilder(sr.ReadToEnd());

					// Re-encoding as UTF-8 means the bytes written match the declaration the
					// serializer put in the XML; the text is appended at the stream's current
					// position, and the stream is not rewound.
					Byte[] info = System.Text.Encoding.UTF8.GetBytes(fileContents.ToString());
					stream.Write(info, 0, info.Length);
				}

			}
			catch (Exception)
			{
				throw;
			}
		}

		private void AddCustomArtifactTypesToProject(DiagramModel project, Collaboration importedDiagram)
		{
			foreach (BPMN20.Participant participant in importedDiagram.Participants)
			{
				foreach (BPMN20.GraphicalElementBase element in participant.Process.GraphicalElements)
				{
					CustomArtifact customArtifact = element as CustomArtifact;
					if (customArtifact != null)
					{
						// A type is added only when the project has no type with that id, so the
						// project's own definition wins over one carried by an imported artifact.
						CustomArtifactType type = project.CustomArtifactTypes[customArtifact.CustomArtifactTypeId];
						if (type == null)
						{
							project.CustomArtifactTypes.Add(customArtifact.CustomArtifactType);
						}
					}
				}
			}
		}

		private void MergePerformers(DiagramModel model, List<Resource> adapterPerformers)
		{
			foreach (Resource resource in adapterPerformers)
			{
				// Matching is by Id only; a performer already in the model keeps its own data and
				// the imported one is dropped.
				Resource modelPerformer = model.Resources.Find(value => value.Id.CompareTo(resource.Id) == 0);
				if (modelPerformer == null)
					model.Resources.Add(resource);
			}
		}
		/// <summary>
		/// This method transforms a collection of xpdlv2.2 packages perfortmers to
		/// a collectionof performers in bpmn 2.0 format.
		/// </summary>
		/// <param name="performers"></param>
		/// <returns></returns>
		private ElementCollection<Resource> GetBpmn20PerformersFromBpmn12Performers(List<BPMN.Participant> performers)
		{
			ElementCollection<Resource> result = new ElementCollection<Resource>();
			foreach (BPMN.Participant participant in performers)
			{
                ResourceRoleMapper mapper = new ResourceRoleMapper();
				Resource resource = mapper.ToBpmn20(participant);
				result.Add(resource);
			}
			return result;
		}

         public virtual PackageType DeserializeFromXml(StringBuilder xmlContent)
		{
			//
			//1) Get byte array from contents to deserialize.
			//
			byte[] info = System.Text.Encoding.UTF8.GetBytes(xmlContent.ToString());
			//
			//2) Deserialize file.
			//
			using (MemoryStream streamReader = new MemoryStream(info))
			{
				XmlTextReader r = new XmlTextReader(streamReader);
				// With no resolver, external DTDs and entities are not fetched during
				// deserialization.
				r.XmlResolver = null;
				XmlSerializer x = new XmlSerializer(typeof(PackageType));
				return (PackageType)x.Deserialize(r);
			}
		}

		/// <summary>
		/// Deserialize a PackageType object from xml file.
		/// </summary>
		/// <param name="filePath">Path of the file holding the xml representation of a PackageType object.</param>
		/// <returns>PackageType object.</returns>
		public virtual PackageType DeserializeFromXml(string filePath)
		{
			try
			{
				PackageType package = null;
				//
				// 1) Make replace to the xmlns and xmlns:xpdl tags to delete if exists.
				//
				using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath))
				{
					System.Text.StringBuilder fileContents = new System.Text.StringBuilder(sr.ReadToEnd());

					// The namespace declarations and the "xpdl:"/"xpdl2:" prefixes are stripped so
					// that documents from 2.0 alpha, 2.1 and 2.2 all deserialize into the same
					// unqualified PackageType.
					fileContents.Replace("xmlns=\"http://www.wfmc.org/2004/XPDL2.0alpha\"", "");
					fileContents.Replace("xmlns:xpdl2=\"http://www.wfmc.org/2004/XPDL2.0alpha\"", "");
					fileContents.Replace("xmlns:xpdl=\"http://www.wfmc.org/2004/XPDL2.0alpha\"", "");

					fileContents.Replace("xmlns=\"http://www.wfmc.org/2008/XPDL2.1\"", "");
					fileContents.Replace("xmlns:xpdl2=\"http://www.wfmc.org/2008/XPDL2.1\"", "");
					fileContents.Replace("xmlns:xpdl=\"http://www.wfmc.org/2008/XPDL2.1\"", "");

					fileContents.Replace("xmlns:xpdl=\"http://www.wfmc.org/2009/XPDL2.2\"", "");

					fileContents.Replace("<xpdl2:", "<");
					fileContents.Replace("</xpdl2:", "</");

					fileContents.Replace("<xpdl:", "<");
					fileContents.Replace("</xpdl:", "</");
					//
					//Make changes in Gateways types that cannot be pre-compiled correctly
					//
					fileContents = fileContents.Replace("COMPLEX", "Complex");
					fileContents = fileContents.Replace("EXCLUSIVE", "Exclusive");
					fileContents = fileContents.Replace("PARALLEL", "Parallel");
					fileContents = fileContents.Replace("INCLUSIVE", "Inclusive");

					//
                    //Make changes in Datatypes to handle XPDL2.2
					//
					fileContents.Replace("IsArray=\"FALSE\"", "IsArray=\"0\"");
					fileContents.Replace("IsArray=\"TRUE\"", "IsArray=\"1\"");

				    package = DeserializeFromXml(fileContents);

				}
				return package;
			}
			catch (Exception)
			{
				throw;
			}
		}


		/// <summary>
		/// Persist the first diagram of the model as XPDL into the given stream.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="stream"></param>
		public void Export(DiagramModel model, MemoryStream stream)
		{
			try
			{
				//Export w/o any extended Attribute that is not part of the XPDL spec.
				BPMNXPDL22Adapter bpmnXpdlAdapter = new BPMNXPDL22Adapter(this.ApplicationType, true, model.ExtendedAttributes, model.CustomArtifactTypes, model.Resources);

				// An empty model writes nothing to the stream; only the first diagram is ever
				// exported.
				if (model.Diagrams.Count > 0)
				{
					PackageType packageType = bpmnXpdlAdapter.PersistXPDLPackageFromBPMNDiagram(model.Diagrams[0]);
					SerializeInXml(packageType, stream);
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public ApplicationType ApplicationType { get; set; }

		/// <summary>
		/// Creates a Diagram from a xpdl representation of a process and its artifacts.
		/// </summary>
		/// <param name="filePath">path where the xpdl representation is stored.</param>
		/// <param name="model">Diagram model that will contain the created diagrams.</param>
		/// <returns>The imported diagram.</returns>
		public virtual Collaboration Import(string filePath, DiagramModel model)
		{
		    Collaboration diagram;

			try
			{
	            if (filePath == null)
					throw new ApplicationException("Path is Empty.");

				if (!File.Exists(filePath))
					throw new ApplicationException("File not exist.");

				diagram = null;
	            var doc = new XmlDocument();
	            doc.XmlResolver = null;
	            doc.Load(filePath);

	            // The root element is expected to be the Package element, whatever declaration
	            // or comments come before it.
	            if (doc.DocumentElement == null)
	            {
	                throw new ApplicationException("Xpdl document sintax error. Document is incorrectly formed.");
	            }

	            var packageNode = doc.DocumentElement;
	            var namespaceURI = packageNode.NamespaceURI;
	            var prefix = packageNode.GetPrefixOfNamespace(namespaceURI);
	            if (string.IsNullOrEmpty(prefix))
	            {
	                // A default namespace has no prefix, but XPath needs one to match qualified
	                // names, so a placeholder is registered for it.
	                prefix = "xpdlNS";
	            }
	            var nsmgr = new XmlNamespaceManager(doc.NameTable);
	            nsmgr.AddNamespace(prefix, namespaceURI);

	            var xpdlVersionNode = doc.SelectSingleNode("/" + prefix + ":Package/" + prefix + ":PackageHeader/" + prefix + ":XPDLVersion", nsmgr);
	            
	            var isXpdl2 = false;
	            if (xpdlVersionNode != null)
	            {
	                isXpdl2 = xpdlVersionNode.InnerText.Equals("2.2");
	            }
	            else if(namespaceURI != null && namespaceURI.Length>3)
	            {
	                var version = namespaceURI.Substring(namespaceURI.Length - 3);
	                isXpdl2 = version.Equals("2.2");
	            }

	            if (isXpdl2)
	            {
	                //
	                // 1) Deserialize from xml.
	                //
	                PackageType package = DeserializeFromXml(filePath);

	                //
	                // 3) Create BPMN diagram from Package.
	                //
	                BPMNXPDL22Adapter bpmnXpdlAdapter = new BPMNXPDL22Adapter(this.ApplicationType, model.ExtendedAttributes, _customArtifactTypeCollection, model.Resources);
	                diagram = bpmnXpdlAdapter.CreateBPMNDiagramFromXPDLPackage(package);
	            }
	            else
	            {
	                // Anything not recognised as 2.2 goes through the 2.1 adapter into BPMN 1.2
	                // and is then mapped up to BPMN 2.0.
	                var importPackageV4 = new ExtendedAttributesHolder<BPMN.ElementType>();
	                var bpmnXpdlAdapter = new BPMNXPDL21Adapter(this.ApplicationType);
	                    
	                bpmnXpdlAdapter.CustomArtifactTypesCollection = _customArtifactTypeCollection;
	                bpmnXpdlAdapter.ExtendedAttributes = importPackageV4;

	                var manager = new FileSystemPersistenceManagerV3();
	                var package = manager.DeserializeXpdlPackageFromXml(new StringBuilder(doc.OuterXml));

	                var importBpmn12Diagram = bpmnXpdlAdapter.CreateBPMNDiagramFromXPDLPackage(package, new BPMN.BusinessProcessDiagram());

	                var bpmn12Participants = bpmnXpdlAdapter.CreateBPMNParticipantsList(package.Participants);

	                var bpmn20Performers = GetBpmn20PerformersFromBpmn12Performers(bpmn12Participants);

	                var mapper = new Bpmn20Bpmn12Mapper();
	                diagram = mapper.ToBpmn20(importBpmn12Diagram, bpmn20Performers);

	                MergePerformers(model, bpmn20Performers);

	                ExtendedAttributesHolder<BPMN20.ElementType> importPackage = ExtendedAttributeV4Mapper.Upgrade(importPackageV4);
	                // Extended attribute values are copied only when the imported package has
	                // values keyed by the diagram's id; Add throws if the model already holds that
	                // id.
	                if (importPackageV4.Values.ContainsKey(diagram.Id))
	                {
	                    var ep = new ExtendedAttributePersistenceManagerV4();
	                    model.ExtendedAttributes.Values.Add(diagram.Id, importPackageV4.Values[diagram.Id]);
	                    foreach (var extendedAttribute in importPackage.Definitions)
	                    {
	                        // A definition already in the model by id is kept, and the imported
	                        // one with the same id is skipped.
	                        if (!model.ExtendedAttributes.Definitions.Contains(extendedAttribute.Id))
	                        {
	                            model.ExtendedAttributes.Definitions.Add(extendedAttribute);
	                            ep.UpdateExtendedAttributeElementTypes(extendedAttribute, model.ExtendedAttributes.ElementTypes);
	                        }
	                    }
	                }
	            }

	            if (diagram != null)
	            {
	                diagram.IsOnlyOneProcess = false;
	            }

	            // If the diagram is null this call throws when it reads Participants.
	            AddCustomArtifactTypesToProject(model, diagram);
			}
			catch (Exception ex)
			{
				// Folds the inner exception's message into the new message, so the user sees both;
				// the original stack trace is not kept.
				if (ex.InnerException != null)
				{
					throw new Exception(ex.Message + "\n\n" + ex.InnerException.Message);
				}
				throw;
			}

            return diagram;
		}

		/// <summary>
		/// Persist each diagram to a set of XML files
		/// and save the files on a path.
		/// </summary>
		/// <param name="exportPath">Path of the file where the result will be saved.</param>
		/// <param name="model"></param>
		public virtual void Export(DiagramModel model, string exportPath)
		{
			try
			{
				if (exportPath == null || exportPath == "") { throw new ApplicationException("Path is Empty."); }

				//
				//Create directory where all the diagrams will be exported
				//
				string path = exportPath + Path.DirectorySeparatorChar + model.Name + Path.DirectorySeparatorChar;

				// The first export goes to a folder named after the model; later exports go to
				// numbered sibling folders so earlier files are not overwritten.
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				else
				{
					path = CreateNewDirectory(exportPath, model.Name);
				}

				BPMNXPDL22Adapter bpmnXpdlAdapter = new BPMNXPDL22Adapter(ApplicationType, true, model.ExtendedAttributes, model.CustomArtifactTypes, model.Resources);
				foreach (Collaboration collaboration in model.Diagrams)
				{
					PackageType packageType = bpmnXpdlAdapter.PersistXPDLPackageFromBPMNDiagram(collaboration);

					//
					// 8) Get fileName unique and store this file.
					//
					string baseFileName = GenerateUniqueFileName(packageType.Name);
					string fileName = path + baseFileName;
					int fileNumber = 1;
					while (File.Exists(fileName))
					{
						fileName = path + baseFileName.Insert(baseFileName.Length - ".xpdl".Length, XPDL22InteropManager.SEPARATOR + fileNumber++);
					}
					SerializeInXml(packageType, fileName);
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Persist the specified collaboration diagram to a XML file located
		/// on a path.
		/// </summary>
		/// <param name="exportPath">Path of the file where the result will be saved.</param>
		/// <param name="model"></param>
		/// <param name="diagram">Diagram to be exported.</param>
		public virtual void Export(DiagramModel model, string exportPath, Collaboration diagram)
		{
			try
			{
				// No custom artifact types are passed here, unlike in the other two Export
				// overloads.
				BPMNXPDL22Adapter bpmnXpdlAdapter = new BPMNXPDL22Adapter(ApplicationType, true, model.ExtendedAttributes, model.Resources);
				PackageType packageType = bpmnXpdlAdapter.PersistXPDLPackageFromBPMNDiagram(diagram);
				SerializeInXml(packageType, exportPath);
			}
			catch (Exception)
			{
				throw;
			}
		}

		public void SetCustomArtifactTypes(CustomArtifactTypeCollection customArtifactTypes)
		{
			_customArtifactTypeCollection = customArtifactTypes;
		}
	}
}
