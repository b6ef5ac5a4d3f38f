using System;
using System.IO;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Interop.XPDL;
using Xunit;

namespace PrireNor.PM.Persistence.Tests
{
    public class PersistenceTests
    {
        private static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "PrireNorPMTests_" + Guid.NewGuid().ToString("N") + extension);
        }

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

        // An empty file is no XPDL package: the import fails instead of returning a diagram.
        [Fact]
        public void ImportOfEmptyFileFails()
        {
            string file = TempFile(".xpdl");
            File.WriteAllText(file, string.Empty);
            try
            {
                Assert.ThrowsAny<Exception>(() => new XPDL22InteropManager().Import(file, NewModel(TempFile(".bpm"))));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
