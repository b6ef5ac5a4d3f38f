using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.XPDL;
using ApplicationType = PrireNor.PM.BusinessEntities.ApplicationType;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    /// <summary>
    /// Persistence manager of the version 2 file format, the oldest of the chain. The file is a zip of
    /// the project's temp folder: one "&lt;diagram id&gt;.xml" XPDL package per diagram, the
    /// "Thumbnails\&lt;diagram id&gt;.png" images and the Actions, Attachments, Documentation,
    /// ImageArtifactImages and ImagesHeaderFooter folders (the layout FileSystemPersistenceManagerV3
    /// reads and writes through <see cref="GetFolderPath"/>). It is also the manager of the older
    /// Project API (<see cref="IPersistenceManager"/>) that PersistenceFactory hands out.
    /// </summary>
    public class FileSystemPersistenceManagerV2 : IModelPersistenceManager<Project, ElementType>, IPersistenceManager
    {
        public ApplicationType ApplicationType { get; set; }

        public ICustomArtifactTypeManager CustomArtifactTypeManager { get; set; }

        public IExtendedAttributePersistenceManager<ElementType> ExtendedAttributePersistenceManager { get; set; }

        public IUserManager UserManager { get; set; }

        public int SupportedPersistenceVersion
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Provides the folder of the version 2 layout, rooted at the project's temp folder: each folder
        /// is named after its kind, the header and footer images excepted. Kinds that version 2 files do
        /// not hold (users, notifications, categories...) name a folder that the extracted file lacks.
        /// </summary>
        public static string GetFolderPath(Project model, ModelerSpecialFolder specialFolder)
        {
            switch (specialFolder)
            {
                case ModelerSpecialFolder.HeaderFooterImages:
                    return Path.Combine(model.GetTempPath(), "ImagesHeaderFooter");
                default:
                    return Path.Combine(model.GetTempPath(), specialFolder.ToString());
            }
        }

        public void DeleteTempFiles(Project model)
        {
            string modelTempPath = model.GetTempPath();

            if (Directory.Exists(modelTempPath))
            {
                try
                {
                    Directory.Delete(modelTempPath, true);
                }
                catch
                {
                    //Suppress error
                }
            }
        }

        /// <summary>
        /// Version 2 files hold no model information of their own: an existing file is taken as version 2.
        /// </summary>
        public ModelInfo LoadModelInfo(Project model)
        {
            if (!File.Exists(model.Path))
            {
                return null;
            }

            ModelInfo result = new ModelInfo();
            result.FilePersistenceVersion = SupportedPersistenceVersion;

            return result;
        }

        /// <summary>
        /// Extracts the file into the project's temp folder and reads each diagram package. The temp
        /// folder is left for the caller, which copies the diagram files and folders from it.
        /// </summary>
        public Project Load(Project model)
        {
            string modelTempPath = model.GetTempPath();

            if (Directory.Exists(modelTempPath))
            {
                Directory.Delete(modelTempPath, true);
            }

            Directory.CreateDirectory(modelTempPath);

            FastZip fastZip = new FastZip();
            fastZip.ExtractZip(model.Path, modelTempPath, "");

            FileSystemPersistenceManagerV3 packageReader = new FileSystemPersistenceManagerV3();
            Guid diagramId;

            foreach (string file in Directory.GetFiles(modelTempPath, "*.xml"))
            {
                if (!Guid.TryParse(Path.GetFileNameWithoutExtension(file), out diagramId))
                {
                    continue;
                }

                PackageType package = packageReader.DeserializeXpdlPackageFromXml(new StringBuilder(File.ReadAllText(file)));

                BPMNXPDL21Adapter converter = new BPMNXPDL21Adapter(ApplicationType);
                converter.CustomArtifactTypesCollection = model.CustomArtifactTypes;
                model.Diagrams.Add(converter.CreateBPMNDiagramFromXPDLPackage(package, null));
            }

            return model;
        }

        /// <summary>
        /// Writes each diagram package into the project's temp folder, which the caller has filled with
        /// the other files of the layout, and zips that folder over the model's path.
        /// </summary>
        public void Persist(Project model)
        {
            string modelTempPath = model.GetTempPath();

            if (!Directory.Exists(modelTempPath))
            {
                Directory.CreateDirectory(modelTempPath);
            }

            foreach (BusinessProcessDiagram diagram in model.Diagrams)
            {
                BPMNXPDL21Adapter converter = new BPMNXPDL21Adapter(ApplicationType);
                PackageType package = converter.CreateXPDLPackageFromBPMNDiagram(diagram, null);
                PersistenceUtil.SerializeToXml(package, Path.Combine(modelTempPath, diagram.Id.ToString() + ".xml"));
            }

            FastZip fastZip = new FastZip();
            fastZip.CreateEmptyDirectories = true;
            fastZip.CreateZip(model.Path, modelTempPath, true, "");
        }

        public void Persist(Project model, int persistenceVersion)
        {
            if (persistenceVersion != SupportedPersistenceVersion)
            {
                throw new ApplicationException("Not supported persistence version: " + persistenceVersion);
            }

            Persist(model);
        }
    }
}
