using System;
using System.Collections.Generic;
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using System.IO;
using Microsoft.Office.Interop.Visio;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Resources.Visio;
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.BusinessLogic.Visio.Export;
using PrireNor.PM.BusinessLogic.Visio.Import;
using PrireNor.PM.Persistence;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Visio
{
    /// <summary>
    /// VisioManager contains the export/import al diagrams to Visio repository files.
    /// </summary>
    public class VisioManager
    {
        #region Properties

        ///<summary>
        /// Stores the progress tracker Object. Used to report loading progress.
        /// </summary>
        public IProgressTracker ProgressTracker { get; set; }

        #endregion Properties

        #region Constructors and destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public VisioManager()
        {

        }

        #endregion Constructors and destructors

        #region Public methods

        /// <summary>
        /// Exports a model to the specified file.
        /// </summary>
        /// <param name="model">Diagram Model</param>
        /// <param name="fileName">File Name</param>
        public void ExportModel( DiagramModel model, string fileName )
        {
            // Starts the Visio Process, Gets the Visio instance and grabs the exporter
            Process process = null;

            // Declared outside the try so the finally block can hand the same instance to
            // Util.Dispose whether or not the export got that far.
            Microsoft.Office.Interop.Visio.Application visioApplication = null;

            try
            {
                var visioPath = Util.GetVisioPath();
                process = Util.StartProcess( visioPath );
                visioApplication = Util.GetVisioInstance();
                VisioVersion visioVersion = Util.GetVisioVersion(visioApplication);
                Exporter exporter = VisioFactory.Instance.CreateExporter(visioVersion);

                Microsoft.Office.Interop.Visio.Document visioDocument = Util.CreateDocument(
                            exporter.GetVisioTemplatePath(visioApplication),
                            visioApplication );

                // Gets all the subprocess that has GraphicalElements.
                List<SubProcess> modelSubprocesses = new List<SubProcess>();
                // Each diagram contributes its subprocesses; the true argument is passed through
                // to GetSubProcesses as is.
                model.Diagrams.ForEach( delegate( Collaboration diagram )
                {
                    modelSubprocesses.AddRange( BPMN20ModelUtil.GetSubProcesses( diagram, true ) );
                } );
                // Subprocesses with no graphical elements get no page, so they are dropped before
                // the page count is fixed.
                modelSubprocesses = modelSubprocesses.FindAll( subprocess => subprocess.GraphicalElements.Count > 0 );

                // Prepare the progress tracker
                int itemCount = model.Diagrams.Count + modelSubprocesses.Count;
                // ProgressTracker must be set before export starts; a null tracker throws here,
                // after the external process has already been started.
                ProgressTracker.Minimun = 0;
                ProgressTracker.Maximun = itemCount;
                int pageIdx;

                // Add pages
                for ( pageIdx = 0; pageIdx < itemCount - 1; pageIdx++ )
                {
                    // A new document already holds one page, so only itemCount - 1 pages are
                    // added. Example: 2 diagrams and 3 subprocesses give 5 items, so 4 pages are
                    // added. With zero items the loop does not run and the single page stays
                    // blank.
                    visioDocument.Pages.Add();
                }
                // Pages are indexed from 1, and diagram pages come before subprocess pages, which
                // continue from the same counter.
                pageIdx = 1; // Visio collection begins at 1.

                // Iterates all the collaboration diagrams.
                foreach ( Collaboration diagram in model.Diagrams )
                {
                    Page visioPage = visioDocument.Pages[pageIdx];
                    // Diagram pages always take the diagram's DisplayName, while subprocess pages
                    // keep the default page name when theirs is empty.
                    visioPage.Name = diagram.DisplayName;

                    exporter.ExportDiagram( visioApplication, visioPage, diagram );

                    ProgressTracker.Value += 1;
                    pageIdx++;
                }


                // Iterates all the subprocess
                foreach ( SubProcess subprocess in modelSubprocesses )
                {
                    Page visioPage = visioDocument.Pages[pageIdx];
                    // An empty or null name is skipped so that the page keeps its default name
                    // instead of being renamed to an empty string.
                    if ( !string.IsNullOrEmpty( subprocess.DisplayName ) )
                    {
                        visioPage.Name = subprocess.DisplayName;
                    }

                    // Only the subprocess's graphical elements are exported, using the overload
                    // that takes an element list rather than a whole diagram.
                    exporter.ExportDiagram( visioApplication, visioDocument.Pages[pageIdx],
                                      subprocess.GraphicalElements );

                    ProgressTracker.Value += 1;
                    pageIdx++;
                }

                // Saves the document in the specified file
                try
                {
                    // Any save failure, whatever its cause, is reported to the user as the file
                    // being in use.
                    visioDocument.SaveAsEx( fileName, (short)VisOpenSaveArgs.visSaveAsWS );
                }
                // In case we fail, the file is already in use.
                catch ( Exception )
                {
                    throw new ApplicationException( Messages.VisioFileInUse );
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Finalizes the visio instance
                if ( process != null )
                    Util.Dispose( process
                            , visioApplication );
            }
        }

        /// <summary>
        /// Imports the file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stencilName">Name of the stencil.</param>
        /// <returns>Id of the imported diagram</returns>
        public List<Collaboration> ImportFile( string fileName, string stencilName )
        {
            // The importer is created before the external process starts, so an unknown stencil
            // name fails without launching anything.
            Importer importer = VisioFactory.Instance.CreateImporter( stencilName );
            List<Collaboration> diagrams = new List<Collaboration>();

            Process process = null;
            Microsoft.Office.Interop.Visio.Application visioApplication = null;
            Microsoft.Office.Interop.Visio.Document visioDocument = null;

            try
            {
                var visioPath = Util.GetVisioPath();
                process = Util.StartProcess( visioPath );
                visioApplication = Util.GetVisioInstance();

                // Try to open the visio file
                try
                {
                    // The file is opened read-only, and any open failure is rethrown as a
                    // VisioException carrying the file name.
                    visioDocument = visioApplication.Documents.OpenEx( fileName,
                        (short)VisOpenSaveArgs.visOpenRO );
                }
                catch
                {
                    throw new VisioException( VisioExceptionType.UnableToLoadFile, fileName );
                }

                // Without a document no pages are read and an empty list is returned.
                if ( visioDocument != null )
                {

                    // Prepare the progress tracker
                    ProgressTracker.Minimun = 0;
                    // The progress range is one step per page, and each page yields exactly one
                    // diagram, in page order.
                    ProgressTracker.Maximun = visioDocument.Pages.Count;

                    // Iterates all the visio pages, importing a diagram per each visio page.
                    foreach ( Page visioPage in visioDocument.Pages )
                    {
                        // Every page is imported, including pages that the exporter left blank.
                        diagrams.Add( importer.ImportDiagram( visioPage ) );

                        ProgressTracker.Value += 1;
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Finalizes the visio instance
                if ( process != null
                    && visioApplication != null )
                    Util.Dispose( process
                            , visioApplication
                            );
            }

            return diagrams;
        }

        #endregion Public methods

        #region Static methods

        /// <summary>
        /// Gets the default stencil template.
        /// </summary>
        /// <returns></returns>
        public static StencilTemplate GetDefaultStencilTemplate()
        {
            // Loads the basic template to mapping xml
            var datagramXml = new System.Text.StringBuilder( VisioStencil.visio_stencil_mapping );

            // Convert it to xml
            MappingTemplate mapping = PersistenceUtil.DeserializeFromXmlString<MappingTemplate>( datagramXml.ToString() );

            // The stencil named in the user settings is looked up among those in the embedded
            // mapping resource.
            return mapping.GetStencilTemplate( PrireNor.PM.Persistence.Properties.Settings.Default.DefaultVisioStencil );
        }

        /// <summary>
        /// Gets all stencils.
        /// </summary>
        /// <returns></returns>
        public static MappingTemplate GetAllStencils()
        {
            // Loads the basic template to mapping xml
            var datagramXml = new System.Text.StringBuilder( VisioStencil.visio_stencil_mapping );

            // Convert it to xml
            return PersistenceUtil.DeserializeFromXmlString<MappingTemplate>( datagramXml.ToString() );
        }

        /// <summary>
        /// Saves the default stencil name.
        /// </summary>
        /// <param name="stencilName">Name of the stencil.</param>
        public static void SaveDefaultStencilName( string stencilName )
        {
            // Sets the default stencil name
            PrireNor.PM.Persistence.Properties.Settings.Default.DefaultVisioStencil = stencilName;

            try
            {
                // A settings save failure is ignored, so the new default applies only to the
                // current session's settings object.
                PrireNor.PM.Persistence.Properties.Settings.Default.Save();
            }
            catch
            { }
        }

        #endregion Static methods
    }
}
