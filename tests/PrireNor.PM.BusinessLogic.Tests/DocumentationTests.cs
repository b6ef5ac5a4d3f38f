/*
 * DocumentationGeneratorFactory returns a DocumentationGenerator whose Generator property holds
 * the output writer for the requested type; FTP has no writer and throws. An HTML run over a
 * one-diagram model is written into a unique temp folder and then cleaned up. The last test covers
 * how DocumentationUtil merges a diagram's chosen settings into the model's stored settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessLogic.Documentation;
using PrireNor.PM.BusinessLogic.Documentation.PDF;
using Xunit;

namespace PrireNor.PM.BusinessLogic.Tests
{
    /// <summary>
    /// The documentation generator the factory picks, and an HTML run into a temp folder.
    /// </summary>
    public class DocumentationTests
    {
        [Fact]
        public void HtmlDocumentation_WritesTheStartPageIntoTheExportFolder()
        {
            // The "N" Guid format gives a hyphen-free unique name, which also serves as the prefix
            // the cleanup searches for.
            string folder = Path.Combine(Path.GetTempPath(), "pm-doc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);

            var model = new DiagramModel { Name = "Orders" };
            var diagram = new Collaboration { DisplayName = "Order intake" };
            diagram.Participants.Add(new Participant { IsMainParticipant = true, Process = new Process() });
            model.Diagrams.Add(diagram);

            DocumentationGenerator generator = new DocumentationGeneratorFactory()
                .createDocumentationGenerator(DocumentationGenerationType.HTML, null, false);
            // ExportPath must be set before generate, and it is read back afterwards because the
            // generator changes it.
            generator.ExportPath = folder;
            try
            {
                // Only the model and the empty collections are supplied; the null argument and
                // false are passed as they stand.
                generator.generate(model, null, new Hashtable(), new Dictionary<string, RectangleF>(), false);

                // The HTML generator appends its own (Windows) separator to the export path.
                Assert.True(File.Exists(generator.ExportPath + "default.htm"));
            }
            finally
            {
                // Off Windows the backslashed names land beside the folder, so both are removed.
                string prefix = Path.GetFileName(folder);
                // Matching on the prefix catches the folder and any files whose names begin with
                // it, so a run on any platform leaves nothing behind.
                foreach (string file in Directory.GetFiles(Path.GetTempPath(), prefix + "*")) File.Delete(file);
                foreach (string dir in Directory.GetDirectories(Path.GetTempPath(), prefix + "*")) Directory.Delete(dir, true);
            }
        }

        [Theory]
        [InlineData(DocumentationGenerationType.PDF, typeof(PDFGenerator))]
        [InlineData(DocumentationGenerationType.HTML, typeof(HTMLGenerator))]
        [InlineData(DocumentationGenerationType.XML, typeof(XMLGenerator))]
        [InlineData(DocumentationGenerationType.Sharepoint, typeof(SharepointGenerator))]
        [InlineData(DocumentationGenerationType.Wiki, typeof(WikiGenerator))]
        [InlineData(DocumentationGenerationType.WORD, typeof(WordGenerator))]
        public void Factory_PicksTheOutputGeneratorOfTheType(DocumentationGenerationType type, Type expected)
        {
            // The third argument is true here, and each output generator then reports IgnoreFormat
            // as true.
            DocumentationGenerator generator = new DocumentationGeneratorFactory().createDocumentationGenerator(type, null, true);
            Assert.IsType(expected, generator.Generator);
            Assert.True(generator.Generator.IgnoreFormat);
        }

        [Fact]
        public void Factory_RefusesFtp()
        {
            // The refusal comes from createDocumentationGenerator itself, before any generation
            // starts.
            Assert.Throws<NotImplementedException>(() =>
                new DocumentationGeneratorFactory().createDocumentationGenerator(DocumentationGenerationType.FTP, null, false));
        }

        [Fact]
        public void AddOrReplaceDocumentationSettings_FewerProcessesThanStored_IsAChangeAndReplacesTheEntry()
        {
            var diagram = new Collaboration { DisplayName = "D" };
            var stored = new DiagramDocumentationSettings { Element = diagram };
            stored.Settings.Add(new ProcessDocSettings());
            stored.Settings.Add(new ProcessDocSettings());
            var modelSettings = new DocumentationSettings();
            modelSettings.DiagramDocumentationSettings.Add(stored);

            var chosen = new DiagramDocumentationSettings { Element = diagram };
            chosen.Settings.Add(new ProcessDocSettings());

            // The stored entry has two process settings and the chosen one has one; for the same
            // diagram this counts as a change, and the chosen instance itself replaces the stored
            // entry.
            Assert.True(DocumentationUtil.AddOrReplaceDocumentationSettings(chosen, modelSettings));
            Assert.Same(chosen, modelSettings.DiagramDocumentationSettings[0]);
        }
    }
}
