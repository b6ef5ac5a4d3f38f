/*
 * Saves and reopens modeler diagram models through the persistence manager, and exports and
 * imports diagrams as XPDL 2.2 files. The helpers build a model with one diagram. Its main
 * participant's process starts with a start event and a task, and tests append events or data
 * store references after them. Each test names its files under the temp folder with a fresh Guid,
 * and a finally block deletes the file it wrote even when an assertion fails. Imported elements
 * are found again by the Guid ids given before export.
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
        /// <summary>
        /// The Guid in N format (32 hex digits, no dashes) makes each path distinct. The file
        /// itself is not created here.
        /// </summary>
        private static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "PrireNorPMTests_" + Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>
        /// The model name is the file name without its extension, so "x.bpm" gives "x". The
        /// placeholder diagram added here is replaced by the two-argument overload.
        /// </summary>
        private static DiagramModel NewModel(string path)
        {
            DiagramModel model = new DiagramModel();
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
            // MainParticipant searches for this flag, so every lookup of the process in these
            // tests depends on it.
            mainParticipant.IsMainParticipant = true;
            mainParticipant.DisplayName = "Main pool";
            mainParticipant.Process = new Process();
            mainParticipant.Process.Id = Guid.NewGuid();
            mainParticipant.Process.DisplayName = "Main pool";
            // The start event comes before the task. Assertions compare names in this order, and
            // one test reads FlowElements[1] as the task.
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
            // Clearing first drops the placeholder diagram, so the diagram passed in is the only
            // one and can be found by its Id after loading.
            model.Diagrams.Clear();
            model.Diagrams.Add(diagram);
            return model;
        }

        private static Participant MainParticipant(Collaboration diagram)
        {
            // List.Find returns null when no participant is marked main, and callers reading
            // .Process would then throw NullReferenceException.
            return diagram.Participants.Find(p => p.IsMainParticipant);
        }

        // Save a model and open it again with the manager the modeler uses (ModelerRuntime.CreatePersistenceManager).
        [Fact]
        public void SavedModelLoadsBack()
        {
            string file = TempFile(".bpm");
            Collaboration diagram = NewDiagram();
            DiagramModel model = NewModel(file, diagram);

            IPersistenceManager<DiagramModel, ElementType> manager = new DefaultPersistenceFactory().CreatePersistenceManager(ApplicationType.Modeler);
            // The user manager is assigned before any Persist or Load call.
            manager.UserManager = new TestUserManager();
            // Declared outside the try so the finally block can clean up the loaded model's temp
            // files only if Load returned one.
            DiagramModel loaded = null;
            try
            {
                manager.Persist(model);
                Assert.True(File.Exists(file));

                // Only Path and Name are set on this fresh model, so everything asserted below
                // must come from the saved file, not from the original object.
                DiagramModel opened = new DiagramModel();
                opened.Path = file;
                opened.Name = Path.GetFileNameWithoutExtension(file);
                loaded = manager.Load(opened);

                // Diagrams is indexed by Id, so the original diagram's Id must survive the save
                // for this lookup to succeed.
                Collaboration loadedDiagram = loaded.Diagrams[diagram.Id];
                Assert.Equal("Order handling", loadedDiagram.DisplayName);
                Assert.Equal(new[] { "Order received", "Check order" },
                    MainParticipant(loadedDiagram).Process.FlowElements.ConvertAll(e => e.DisplayName));
            }
            finally
            {
                // Both the saved and the loaded model are passed to DeleteTempFiles before the
                // saved file itself is removed.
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
            DiagramModel model = NewModel(TempFile(".bpm"), diagram);
            // ApplicationType is set to Modeler, matching the persistence manager the save tests
            // create.
            XPDL22InteropManager interop = new XPDL22InteropManager() { ApplicationType = ApplicationType.Modeler };
            try
            {
                interop.Export(model, file, diagram);
                // Import gets a fresh model, so the returned diagram holds only what was read from
                // the file.
                Collaboration imported = interop.Import(file, NewModel(TempFile(".bpm")));

                Process process = MainParticipant(imported).Process;
                Assert.Equal(new[] { "Order received", "Check order" }, process.FlowElements.ConvertAll(e => e.DisplayName));
                // The second element must come back as a Task exactly, not as another activity
                // type.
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
            // A zero-length file has no root element for any XML reader to find.
            File.WriteAllText(file, string.Empty);
            try
            {
                // ThrowsAny accepts any exception type, since only the failure itself matters
                // here.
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
                // OuterXml of the document element leaves out the XML declaration and anything
                // else before the root, so the rewritten file starts directly with the root
                // element.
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
            // Adding a resource gives the export a participant to write, so there is a Description
            // to remove.
            model.Resources.Add(new Resource { Id = Guid.NewGuid(), DisplayName = "Clerk", BpmnId = "Clerk" });
            XPDL22InteropManager interop = new XPDL22InteropManager() { ApplicationType = ApplicationType.Modeler };
            try
            {
                interop.Export(model, file, diagram);
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                // The prefix is bound to the XPDL 2.2 namespace because an XPath name without a
                // prefix matches only elements in no namespace.
                ns.AddNamespace("x", "http://www.wfmc.org/2009/XPDL2.2");
                XmlNodeList descriptions = doc.SelectNodes("//x:Participant/x:Description", ns);
                // Requiring at least one Description keeps the test from passing without having
                // removed anything.
                Assert.NotEqual(0, descriptions.Count);
                foreach (XmlNode description in descriptions)
                {
                    description.ParentNode.RemoveChild(description);
                }
                // The edited document overwrites the exported file, so Import reads the version
                // without descriptions.
                doc.Save(file);

                DiagramModel target = NewModel(TempFile(".bpm"));
                interop.Import(file, target);

                // The performer is looked up on the target model passed to Import, matched by
                // display name.
                Assert.Contains(target.Resources, r => r.DisplayName == "Clerk");
            }
            finally
            {
                File.Delete(file);
            }
        }

        // A model holding an intermediate timer event is saved and opens with the event as it was.
        [Fact]
        public void SavedModelKeepsIntermediateTimerEvent()
        {
            string file = TempFile(".bpm");
            Collaboration diagram = NewDiagram();
            // AddEvent gives the event a new Guid, which the assertion below uses to find it after
            // loading.
            IntermediateCatchEvent timer = AddEvent(diagram, new IntermediateCatchEvent { DisplayName = "Wait a day" }, CycleTimer("R/P1D"));
            DiagramModel model = NewModel(file, diagram);

            IPersistenceManager<DiagramModel, ElementType> manager = new DefaultPersistenceFactory().CreatePersistenceManager(ApplicationType.Modeler);
            manager.UserManager = new TestUserManager();
            DiagramModel loaded = null;
            try
            {
                manager.Persist(model);

                DiagramModel opened = new DiagramModel();
                opened.Path = file;
                opened.Name = Path.GetFileNameWithoutExtension(file);
                loaded = manager.Load(opened);

                // Find returns null for a missing event, so IsType fails both when the event is
                // lost and when it comes back as another type.
                Assert.IsType<IntermediateCatchEvent>(MainParticipant(loaded.Diagrams[diagram.Id]).Process.FlowElements.Find(e => e.Id == timer.Id));
            }
            finally
            {
                manager.DeleteTempFiles(model);
                if (loaded != null) manager.DeleteTempFiles(loaded);
                File.Delete(file);
            }
        }

        // Export a diagram to XPDL 2.2 and import it again; returns the main participant's process.
        private static Process Xpdl22RoundTrip(Collaboration diagram)
        {
            // Export and import use separate fresh models, so the returned process carries only
            // what passed through the file. The export file is deleted even when Export or Import
            // throws.
            string file = TempFile(".xpdl");
            XPDL22InteropManager interop = new XPDL22InteropManager() { ApplicationType = ApplicationType.Modeler };
            try
            {
                interop.Export(NewModel(TempFile(".bpm"), diagram), file, diagram);
                return MainParticipant(interop.Import(file, NewModel(TempFile(".bpm")))).Process;
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static TimerEventDefinition CycleTimer(string text)
        {
            // The text becomes the only line of the timer expression. The timer is typed as a time
            // cycle even for a plain duration such as "PT1H".
            return new TimerEventDefinition { TimerDefinitionType = TimerDefinitionType.timeCycle, TimerDefinition = new Expression { Text = new[] { text } } };
        }

        private static T AddEvent<T>(Collaboration diagram, T bpmnEvent, params EventDefinition[] definitions) where T : Event
        {
            // Clearing before AddRange leaves the event with exactly the definitions passed,
            // whatever it held before.
            bpmnEvent.Id = Guid.NewGuid();
            bpmnEvent.EventDefinitions.Clear();
            bpmnEvent.EventDefinitions.AddRange(definitions);
            // Events are appended after the start event and task, so indexes 0 and 1 keep pointing
            // at those two.
            MainParticipant(diagram).Process.FlowElements.Add(bpmnEvent);
            return bpmnEvent;
        }

        // Intermediate timer events in the flow (not on an activity's boundary) come back as intermediate catch events
        // with their cycle, whether it is a repeating interval or a plain duration.
        [Fact]
        public void Xpdl22IntermediateTimerEventsStayIntermediate()
        {
            Collaboration diagram = NewDiagram();
            // "R/P1D" is an ISO 8601 interval repeating every day; "PT1H" is a single one-hour
            // duration with no repeat.
            IntermediateCatchEvent daily = AddEvent(diagram, new IntermediateCatchEvent(), CycleTimer("R/P1D"));
            IntermediateCatchEvent hourly = AddEvent(diagram, new IntermediateCatchEvent(), CycleTimer("PT1H"));

            Process process = Xpdl22RoundTrip(diagram);

            foreach (IntermediateCatchEvent timer in new[] { daily, hourly })
            {
                FlowElement loaded = process.FlowElements.Find(e => e.Id == timer.Id);
                Assert.IsType<IntermediateCatchEvent>(loaded);
                // Text is a string array, and xUnit compares arrays element by element, so every
                // line must match.
                Assert.Equal(((TimerEventDefinition)timer.EventDefinitions[0]).TimerDefinition.Text,
                    ((TimerEventDefinition)((IntermediateCatchEvent)loaded).EventDefinitions[0]).TimerDefinition.Text);
            }
        }

        // Multiple and parallel multiple catch events keep their kind and their triggers.
        [Fact]
        public void Xpdl22MultipleCatchEventsKeepParallelFlag()
        {
            Collaboration diagram = NewDiagram();
            // Index 1 is the task NewDiagram adds second; the boundary event below attaches to it.
            Task task = (Task)MainParticipant(diagram).Process.FlowElements[1];
            // Two definitions on one event make it a multiple event. The next two events differ
            // from this one in IsParallelMultiple and in event kind.
            IntermediateCatchEvent multiple = AddEvent(diagram, new IntermediateCatchEvent(), new MessageEventDefinition { Id = Guid.NewGuid() }, new SignalEventDefinition());
            IntermediateCatchEvent parallel = AddEvent(diagram, new IntermediateCatchEvent { IsParallelMultiple = true }, new MessageEventDefinition { Id = Guid.NewGuid() }, new SignalEventDefinition());
            BoundaryEvent boundary = AddEvent(diagram, new BoundaryEvent { IsParallelMultiple = true, AttachedToRefActivity = task }, new MessageEventDefinition { Id = Guid.NewGuid() }, new SignalEventDefinition());

            Process process = Xpdl22RoundTrip(diagram);

            foreach (CatchEvent catchEvent in new CatchEvent[] { multiple, parallel, boundary })
            {
                FlowElement loaded = process.FlowElements.Find(e => e.Id == catchEvent.Id);
                // Comparing against the original's runtime type means a boundary event must not
                // come back as an intermediate catch event, or the reverse.
                Assert.IsType(catchEvent.GetType(), loaded);
                Assert.Equal(catchEvent.IsParallelMultiple, ((CatchEvent)loaded).IsParallelMultiple);
                // A count of two shows that neither trigger was dropped or merged.
                Assert.Equal(2, ((CatchEvent)loaded).EventDefinitions.Count);
            }
        }

        // Compensation end events, alone or among multiple results, are exported and come back with their compensation trigger.
        [Fact]
        public void Xpdl22CompensationEndEventsKeepTrigger()
        {
            Collaboration diagram = NewDiagram();
            EndEvent end = AddEvent(diagram, new EndEvent(), new CompensateEventDefinition());
            EndEvent multiple = AddEvent(diagram, new EndEvent(), new MessageEventDefinition { Id = Guid.NewGuid() }, new CompensateEventDefinition());

            Process process = Xpdl22RoundTrip(diagram);

            // Single fails unless the plain end event has exactly one definition, and IsType
            // requires it to be the compensation one.
            Assert.IsType<CompensateEventDefinition>(Assert.Single(((EndEvent)process.FlowElements.Find(e => e.Id == end.Id)).EventDefinitions));
            Assert.Contains(((EndEvent)process.FlowElements.Find(e => e.Id == multiple.Id)).EventDefinitions, d => d is CompensateEventDefinition);
        }

        // A data store reference that is not linked to a data store keeps its id and place.
        [Fact]
        public void Xpdl22UnlinkedDataStoreReferenceKeepsIdAndPlace()
        {
            Collaboration diagram = NewDiagram();
            DataStoreReference reference = new DataStoreReference { Id = Guid.NewGuid(), DisplayName = "Orders" };
            // These coordinates are compared as float values after import.
            reference.GraphicalProperties.X = 320;
            reference.GraphicalProperties.Y = 140;
            MainParticipant(diagram).Process.FlowElements.Add(reference);

            // The element is found by type rather than by id, since this process holds only one
            // data store reference.
            FlowElement loaded = Xpdl22RoundTrip(diagram).FlowElements.Find(e => e is DataStoreReference);

            Assert.Equal(reference.Id, loaded.Id);
            Assert.Equal(320f, loaded.GraphicalProperties.X);
            Assert.Equal(140f, loaded.GraphicalProperties.Y);
        }

        // A data store reference is linked again to its data store.
        [Fact]
        public void Xpdl22DataStoreReferenceLinksItsDataStore()
        {
            Collaboration diagram = NewDiagram();
            DataStore store = new DataStore { Id = Guid.NewGuid(), DisplayName = "Orders" };
            // The store is registered on the diagram and the reference holds the same instance.
            // The import must link them again through the store's Id.
            diagram.DataStore.Add(store);
            MainParticipant(diagram).Process.FlowElements.Add(new DataStoreReference { Id = Guid.NewGuid(), DisplayName = "Orders", DataStore = store });

            DataStoreReference loaded = (DataStoreReference)Xpdl22RoundTrip(diagram).FlowElements.Find(e => e is DataStoreReference);

            Assert.NotNull(loaded.DataStore);
            // Only the Id is compared, because the loaded DataStore is an object rebuilt from the
            // file.
            Assert.Equal(store.Id, loaded.DataStore.Id);
        }

        // Accented text survives deserialization from an XML string.
        [Fact]
        public void XmlStringDeserializationKeepsAccents()
        {
            // The accented characters are C# escapes in both strings, so the test does not depend
            // on how the source file is encoded.
            Assert.Equal("Se\u00f1ora M\u00fcller",
                PersistenceUtil.DeserializeFromXmlString<string>("<?xml version=\"1.0\" encoding=\"utf-8\"?><string>Se\u00f1ora M\u00fcller</string>"));
        }
    }
}
