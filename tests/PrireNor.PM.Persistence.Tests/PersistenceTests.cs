/*
 * Checks that models survive the round trips the program offers: saving and reopening a .bpm file
 * through the modeler's persistence manager, and exporting a diagram to XPDL 2.2 and importing it
 * back. It also feeds edge inputs to the XPDL import and to XML string deserialization. The
 * helpers build a collaboration whose main participant owns a process with a start event and a
 * task, and put it in a model named after its file. Every file gets a fresh GUID name in the temp
 * folder. Tests compare the flow elements' display names in order, so both content and order must
 * come back, and they delete their files in finally.
 */
using System;
using System.IO;
using System.Xml;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using Task = PrireNor.PM.BusinessEntities.BPMN20.Task;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Interop.XPDL;
using Xunit;

namespace PrireNor.PM.Persistence.Tests
{
    public class PersistenceTests
    {
        private static string TempFile(string extension)
        {
            // The "N" format gives 32 hex digits without hyphens, so file names never clash
            // between tests, even when tests run in parallel.
            return Path.Combine(Path.GetTempPath(), "PrireNorPMTests_" + Guid.NewGuid().ToString("N") + extension);
        }

        private static DiagramModel NewModel(string path)
        {
            DiagramModel model = new DiagramModel();
            // The model name is the file name without its extension, so PrireNorPMTests_ab12.bpm
            // gives PrireNorPMTests_ab12.
            model.Name = Path.GetFileNameWithoutExtension(path);
            model.Path = path;
            Collaboration diagram = new Collaboration();
            diagram.Name = "Order handling";
            model.Diagrams.Add(diagram);
            return model;
        }

        // A new diagram as the modeler builds it (RefactorElementsCommand / CommandHelper.CreateMainParticipant in 004):
        // a main participant with its own process, here holding a start event and a task.
        private static Collaboration NewDiagram()
        {
            Participant mainParticipant = new Participant();
            mainParticipant.Id = Guid.NewGuid();
            mainParticipant.IsMainParticipant = true;
            mainParticipant.DisplayName = "Main pool";
            // The process is owned by the main participant, which MainParticipant finds again
            // after a load or import.
            mainParticipant.Process = new Process();
            mainParticipant.Process.Id = Guid.NewGuid();
            mainParticipant.Process.DisplayName = "Main pool";
            mainParticipant.Process.FlowElements.Add(new StartEvent { Id = Guid.NewGuid(), DisplayName = "Order received" });
            mainParticipant.Process.FlowElements.Add(new Task { Id = Guid.NewGuid(), DisplayName = "Check order" });

            Collaboration diagram = new Collaboration();
            diagram.DisplayName = "Order handling";
            diagram.Participants.Add(mainParticipant);
            return diagram;
        }

        // A model holding only the diagram given.
        private static DiagramModel NewModel(string path, Collaboration diagram)
        {
            DiagramModel model = NewModel(path);
            // Clear drops the default diagram that NewModel(path) added, leaving only the diagram
            // given.
            model.Diagrams.Clear();
            model.Diagrams.Add(diagram);
            return model;
        }

        private static Participant MainParticipant(Collaboration diagram)
        {
            // Find returns null when no participant is marked as main, so a lost flag shows as a
            // NullReferenceException in the caller.
            return diagram.Participants.Find(p => p.IsMainParticipant);
        }

        // Save a model and open it again with the manager the modeler uses (ModelerRuntime.CreatePersistenceManager).
        [Fact]
        public void SavedModelLoadsBack()
        {
            string file = TempFile(".bpm");
            Collaboration diagram = NewDiagram();
            DiagramModel model = NewModel(file, diagram);

            // The manager comes from the same factory call with ApplicationType.Modeler, and it is
            // given a user manager before any persist or load.
            IPersistenceManager<DiagramModel, ElementType> manager = new DefaultPersistenceFactory().CreatePersistenceManager(ApplicationType.Modeler);
            manager.UserManager = new TestUserManager();
            DiagramModel loaded = null;
            try
            {
                manager.Persist(model);
                Assert.True(File.Exists(file));

                // The model to open carries only its path and name, as when a file is opened, and
                // Load fills in the rest from the file.
                DiagramModel opened = new DiagramModel();
                opened.Path = file;
                opened.Name = Path.GetFileNameWithoutExtension(file);
                loaded = manager.Load(opened);

                // Diagrams are indexed by Id, so this lookup fails if the saved diagram's Id did
                // not survive the save.
                Collaboration loadedDiagram = loaded.Diagrams[diagram.Id];
                Assert.Equal("Order handling", loadedDiagram.DisplayName);
                Assert.Equal(new[] { "Order received", "Check order" },
                    MainParticipant(loadedDiagram).Process.FlowElements.ConvertAll(e => e.DisplayName));
            }
            finally
            {
                // Temp files may belong to either model, so both are cleaned; the loaded model is
                // cleaned only if Load got that far.
                manager.DeleteTempFiles(model);
                if (loaded != null) manager.DeleteTempFiles(loaded);
                File.Delete(file);
            }
        }

        // Export a diagram to XPDL 2.2 and import it again; the process and its activities come back.
        [Fact]
        public void Xpdl22ExportImportKeepsProcess()
        {
            string file = TempFile(".xpdl");
            Collaboration diagram = NewDiagram();
            // The .bpm path only names the model; this test writes and deletes only the .xpdl
            // file.
            DiagramModel model = NewModel(TempFile(".bpm"), diagram);
            XPDL22InteropManager interop = new XPDL22InteropManager() { ApplicationType = ApplicationType.Modeler };
            try
            {
                // Export writes only the diagram passed, taken from the model given.
                interop.Export(model, file, diagram);
                // Import reads the file into a fresh model and returns the diagram it builds.
                Collaboration imported = interop.Import(file, NewModel(TempFile(".bpm")));

                Process process = MainParticipant(imported).Process;
                Assert.Equal(new[] { "Order received", "Check order" }, process.FlowElements.ConvertAll(e => e.DisplayName));
                // The element type is checked as well as the name: the second activity must come
                // back as a Task.
                Assert.IsType<Task>(process.FlowElements[1]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        // An empty file is no XPDL package: the import fails instead of returning a diagram.
        [Fact]
        public void ImportOfEmptyFileFails()
        {
            string file = TempFile(".xpdl");
            // A zero-byte file has no root element at all.
            File.WriteAllText(file, string.Empty);
            try
            {
                // ThrowsAny accepts any exception type, including derived ones, because only the
                // failure matters here and not its kind.
                Assert.ThrowsAny<Exception>(() => new XPDL22InteropManager().Import(file, NewModel(TempFile(".bpm"))));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // An XPDL 2.2 file written without an XML declaration is a valid package and imports.
        [Fact]
        public void Xpdl22FileWithoutXmlDeclarationImports()
        {
            string file = TempFile(".xpdl");
            Collaboration diagram = NewDiagram();
            DiagramModel model = NewModel(TempFile(".bpm"), diagram);
            XPDL22InteropManager interop = new XPDL22InteropManager() { ApplicationType = ApplicationType.Modeler };
            try
            {
                interop.Export(model, file, diagram);
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                // The root element's OuterXml has no declaration, and WriteAllText writes UTF-8
                // without a byte order mark, so the file starts directly with the root element.
                File.WriteAllText(file, doc.DocumentElement.OuterXml);

                Collaboration imported = interop.Import(file, NewModel(TempFile(".bpm")));

                Assert.Equal(new[] { "Order received", "Check order" },
                    MainParticipant(imported).Process.FlowElements.ConvertAll(e => e.DisplayName));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // A participant without a Description (other tools leave it out) is still imported as a performer.
        [Fact]
        public void Xpdl22ParticipantWithoutDescriptionImports()
        {
            string file = TempFile(".xpdl");
            Collaboration diagram = NewDiagram();
            DiagramModel model = NewModel(TempFile(".bpm"), diagram);
            model.Resources.Add(new Resource { Id = Guid.NewGuid(), DisplayName = "Clerk", BpmnId = "Clerk" });
            XPDL22InteropManager interop = new XPDL22InteropManager() { ApplicationType = ApplicationType.Modeler };
            try
            {
                interop.Export(model, file, diagram);
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                // Participant and Description live in the XPDL 2.2 namespace, so the XPath needs
                // this prefix to match them.
                ns.AddNamespace("x", "http://www.wfmc.org/2009/XPDL2.2");
                XmlNodeList descriptions = doc.SelectNodes("//x:Participant/x:Description", ns);
                // This guards that the export wrote descriptions at all, so the removal below
                // really changes the file.
                Assert.NotEqual(0, descriptions.Count);
                foreach (XmlNode description in descriptions)
                {
                    description.ParentNode.RemoveChild(description);
                }
                doc.Save(file);

                DiagramModel target = NewModel(TempFile(".bpm"));
                // Import adds the performers to the model passed in, which is why the check looks
                // at target.
                interop.Import(file, target);

                Assert.Contains(target.Resources, r => r.DisplayName == "Clerk");
            }
            finally
            {
                File.Delete(file);
            }
        }

        // Accented text survives deserialization from an XML string.
        [Fact]
        public void XmlStringDeserializationKeepsAccents()
        {
            // The escapes are ñ and ü; with the utf-8 declaration, the text must come out with
            // both characters unchanged.
            Assert.Equal("Se\u00f1ora M\u00fcller",
                PersistenceUtil.DeserializeFromXmlString<string>("<?xml version=\"1.0\" encoding=\"utf-8\"?><string>Se\u00f1ora M\u00fcller</string>"));
        }
    }
}
