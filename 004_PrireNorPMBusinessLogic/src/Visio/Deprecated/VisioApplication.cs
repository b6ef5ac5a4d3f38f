using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Permissions;

using Microsoft.Win32;
using Microsoft.Office.Interop.Visio;

using PrireNor.PM.BusinessLogic.Visio;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Resources.Visio;
using PrireNor.PM.BusinessLogic.Util;

namespace PrireNor.PM.BusinessLogic.Visio.Deprecated
{
    /// <summary>
    /// Class that encapsulates the Visio Application
    /// </summary>
    public class VisioApplication : IDisposable 
    {
        #region Private Members
        private Microsoft.Office.Interop.Visio.Application visioApp;
        private Process visioProcess;
        private VisioDocument workingDocument;
        private VisioStencilManager stencilManager;
        private string visioPath;
        private VisioVersion _visioVersion;
        #endregion

        #region Constructor

        /// <summary>
        /// Crear una nueva instancia de la clase <see cref="VisioApplication"/> .
        /// </summary>
        public VisioApplication()
        { }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Dispose this instance
        /// </summary>
        public void Dispose()
        {
            //Close Active Document
            CloseActualDocument();
            
            //Then, close visio application
            try
            {    
                // Quit may throw if Visio has already exited, and that error is ignored so the
                // reference and process handle are still released below.
                this.VisioApp.Quit();
            }
            catch { }
            finally
            {
                visioApp = null;
                if (visioProcess != null)
                {
                    // Close frees only this process handle and does not end Visio; ShutDown is the
                    // method that kills a Visio that will not close.
                    visioProcess.Close();
                }
            }

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the visio app.
        /// </summary>
        /// <value>The visio app.</value>
        public Microsoft.Office.Interop.Visio.Application VisioApp
        {
            get {return visioApp;}
        }

        /// <summary>
        /// Gets the visio process.
        /// </summary>
        /// <value>The visio process.</value>
        public Process VisioProcess
        {
            get {return visioProcess;}
        }

        /// <summary>
        /// Gets the visio working document.
        /// </summary>
        /// <value>The visio working document.</value>
        public VisioDocument WorkingDocument
        {
            get { return workingDocument; }
        }

        /// <summary>
        /// Gets the visio stencil manager.
        /// </summary>
        /// <value>The visio stencil manager.</value>
        public VisioStencilManager StencilManager
        {
            get { return stencilManager; }
        }

        /// <summary>
        /// Gets the visio path.
        /// </summary>
        /// <value>The visio path.</value>
        public string VisioPath
        {
            get {return visioPath;}
        }

        /// <summary>
        /// Gets the visio folder.
        /// </summary>
        /// <value>The visio folder.</value>
        public string VisioFolder
        {
            get
            {   return Path.GetDirectoryName(visioPath);}
        }

        /// <summary>
        /// Gets or sets the visio version.
        /// </summary>
        /// <value>The visio version.</value>
        public VisioVersion VisioVersion
        {
            get { return _visioVersion; }
            set { _visioVersion = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Start visio application
        /// </summary>
        /// <param name="parentForm">Form to activate by
        /// reason of  timing problems in slow machines</param>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void Start(Form parentForm)
        {
            //Obtiene la ruta de visio en su maquina
            this.visioPath = this.GetVisioPath();

            //Inicia proceso de Visio
            ProcessStartInfo visioStartInfo = new ProcessStartInfo();
            // Visio is started hidden with no splash screen, so the user never sees the instance
            // driven from here.
            visioStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            visioStartInfo.FileName = this.visioPath;
            visioStartInfo.Arguments = "/nologo";
            this.visioProcess = Process.Start(visioStartInfo);
            
            // The COM object is taken from the running object table, so the process started just
            // above has to register itself first; GetVisioObject waits for that.
            visioApp = this.GetVisioObject(parentForm);
            visioApp.Visible = false;
            // A fixed alert response lets dialogs that Visio would show be answered automatically,
            // so a hidden instance does not hang waiting for input.
            visioApp.AlertResponse = 5;

            // Throws when the version is not one of the supported ones, before any stencil is
            // loaded.
            _visioVersion = this.GetVisioVersion();

            // Carga de propiedades de visio
            stencilManager = new VisioStencilManager(this);
            stencilManager.LoadStencils();
        }

        /// <summary>
        /// Shutdown visio application
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void ShutDown(bool skipClose)
        {
            try
            {
                // On import the document is opened read-only, so the caller passes true to skip
                // closing it; on export it is closed before Visio is asked to exit.
                if (!(skipClose))
                {
                    if ((this.workingDocument != null) && (this.workingDocument.Document != null))
                    {
                        this.workingDocument.Document.Close();
                    }
                }                

                // If the main window cannot take the close request, the process is killed; any
                // error here is swallowed so shutdown never throws.
                if ((visioProcess != null) && (!visioProcess.CloseMainWindow()))
                {
                    this.visioProcess.Kill();
                }
            }
            catch { }
        }

        /// <summary>
        /// Import the specified fileName
        /// </summary>
        /// <param name="fileName">Visio file for import</param>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public List<Collaboration> ImportVisioFile(string fileName)
        {
            try
            {
                //Validate visio instance
                if (visioApp == null)
                {
                    throw new VisioException(VisioExceptionType.StarterError);
                }
                else if (!File.Exists(fileName))
                {
                    throw new VisioException(VisioExceptionType.FileNotFound, fileName);
                }

                //Load visio document
                this.LoadVisioDocument(fileName);

                //Inicia proceso de validacion y captura
                this.workingDocument.ProcessVisioFileForImport();

                return this.workingDocument.GetDiagrams();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Visio is shut down whether the import succeeds or fails, so each import needs a
                // fresh Start.
                this.ShutDown(true);
            }
        }

        /// <summary>
        /// Creates a new Visio document
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void ExportVisioFile(DiagramModel model, string fileName)
        {
            if (model == null)
            {
                return;
            }

            try
            {
                if (visioApp == null)
                {
                    throw new VisioException(VisioExceptionType.StarterError);
                }
                else if (string.IsNullOrEmpty(stencilManager.DefaultVisioStencil.StencilPath) &&
                         stencilManager.DefaultVisioStencil.Name != "Visio Basic Flowchart")
                {
                    throw new VisioException(VisioExceptionType.StencilNotFound);
                }

                //Se obtiene la cantidad de subprocesos presentes en el modelo
                int subprocessCount = model.Diagrams.Count;
                // Total pages are one per diagram plus one per collapsed subprocess; for example 2
                // diagrams holding 3 and 1 collapsed subprocesses give 2 + 4 = 6 pages.
                int subDiagram = 0;

                foreach (Collaboration diagram in model.Diagrams)
                {
                    //Se obtienen los sudprocesos a nivel colapsado
                    List<SubProcess> subProcesses = BPMN20ModelUtil.GetSubProcesses(diagram, true);
                    subDiagram = subDiagram + subProcesses.Count;
                }

                //Cantidad de diagramas actualmente en el modelo
                int diagramCount = subprocessCount + subDiagram;

                //Create a new visio document and sets it active
                this.CreateVisioDocument(diagramCount);

                //Then, trasnform model object to visio objects
                this.workingDocument.BuildVisioDocument(model);

                // Saves document in visio sheet. 
                try
                {
                    // Saving through the Visio object keeps the file in Visio's own format; a
                    // failure is reported as the file being in use, whatever its real cause.
                    this.workingDocument.Document.SaveAsEx(fileName, (short)VisOpenSaveArgs.visSaveAsWS);
                }
                catch (Exception)
                {
                    // ShutDown skips closing the document here, and the finally block below calls
                    // ShutDown again with a close.
                    this.ShutDown(true);
                    throw new System.ApplicationException(Messages.VisioFileInUse);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                this.ShutDown(false);
            }
        }

        
        #endregion

        #region Private Methods

        /// <summary>
        /// Loads an existing visio document
        /// </summary>
        private void LoadVisioDocument(string fileName)
        {
            //Closes working document if already exists one
            if (workingDocument != null)
            {
                // Any earlier document is closed first so only one working document is kept per
                // application instance.
                try
                {
                    workingDocument.Document.Close();
                }
                catch { }
                workingDocument = null;
            }

            try
            {
                //Open visio document
                Microsoft.Office.Interop.Visio.Document visioDocument =
                    this.VisioApp.Documents.OpenEx(fileName, (short)VisOpenSaveArgs.visOpenRO);

                // And try to put it as active document into the visio app
                workingDocument = new VisioDocument(visioDocument, this);
            }
            catch
            {
                // Any failure to open, including a damaged file, is reported as file not found.
                throw new VisioException(VisioExceptionType.FileNotFound, fileName);
            }
        }

        /// <summary>
        /// Creates a new Visio document and sets it as the working document
        /// </summary>
        private void CreateVisioDocument(int diagramCount)
        {
            Microsoft.Office.Interop.Visio.Document visioDocument = null;

            // With no template, an empty document is made and the stencil is opened docked beside
            // it; with a template, the new document is opened from a copy of it.
            if (string.IsNullOrEmpty(stencilManager.DefaultVisioStencil.TemplatePath))
            {
                //Creamos una nueva plantilla e inicializamos los stences
                visioDocument = this.VisioApp.Documents.Add("");

                // The stencil is copied to the temporary folder and reused there; an existing copy
                // with the same file name is not overwritten, so a changed source stencil is only
                // picked up once that copy is removed.
                string newStencilPath = DiagramModel.TEMP_PATH + Path.GetFileName(stencilManager.DefaultVisioStencil.StencilPath);
                if (!File.Exists(newStencilPath))
                {
                    //Verificamos la carpta
                    string destFolder = Path.GetDirectoryName(newStencilPath);
                    if (!Directory.Exists(destFolder))
                        Directory.CreateDirectory(destFolder);

                    File.Copy(stencilManager.DefaultVisioStencil.StencilPath, newStencilPath, true);
                }
                this.VisioApp.Documents.OpenEx(newStencilPath, (short)(VisOpenSaveArgs.visOpenDocked | VisOpenSaveArgs.visOpenRO));
            }
            else
            {
                string newTemplatePath = DiagramModel.TEMP_PATH + Path.GetFileName(stencilManager.DefaultVisioStencil.TemplatePath);
                if (!File.Exists(newTemplatePath))
                {
                    //Verificamos la carpta
                    string destFolder = Path.GetDirectoryName(newTemplatePath);
                    if (!Directory.Exists(destFolder))
                        Directory.CreateDirectory(destFolder);

                    File.Copy(stencilManager.DefaultVisioStencil.TemplatePath, newTemplatePath, true);
                }
                // The template copy is opened read-write because it becomes the document that is
                // built and saved.
                visioDocument = this.VisioApp.Documents.OpenEx(newTemplatePath, (short)VisOpenSaveArgs.visOpenRW);
            }

            //Create extra pages
            for (int pageIndex = 0; pageIndex < diagramCount - 1; pageIndex++)
            {
                visioDocument.Pages.Add();
            }
            
            //And try to put it as active document into the visio app
            workingDocument = new VisioDocument(visioDocument, this);
        }

        /// <summary>
        /// Closes the actual document
        /// </summary>
        private void CloseActualDocument()
        {
            try
            {
                if (this.workingDocument != null)
                {
                    this.workingDocument.Document.Close();
                    this.workingDocument = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// Gets the visio path.
        /// </summary>
        private string GetVisioPath()
        {
            string visioAppPath = string.Empty;
            // The current version of the Visio drawing class leads to its CLSID, and its
            // LocalServer32 entry holds the path of the executable.
            RegistryKey visioCurVer = Registry.ClassesRoot.OpenSubKey(@"Visio.Drawing\CurVer");

            // No CurVer key means Visio is not registered on this machine.
            if (visioCurVer == null)
            {
                throw new VisioException(VisioExceptionType.VisioNotFound);
            }

            //Verifica que el PC es de 64 bits o de 32 bits
            if (OS.IsSevenOrGreaterX64())
            {
                // On 64-bit Windows the class is looked up under the Wow6432Node branch, which
                // holds the entries of 32-bit COM servers.
                RegistryKey clsid = Registry.ClassesRoot.OpenSubKey(visioCurVer.GetValue("") + "\\CLSID");
                RegistryKey localServer32 = Registry.ClassesRoot.OpenSubKey(@"Wow6432Node\CLSID\" + clsid.GetValue("") + @"\LocalServer32")
                    ?? Registry.ClassesRoot.OpenSubKey(@"CLSID\" + clsid.GetValue("") + @"\LocalServer32");

                visioAppPath = localServer32.GetValue("").ToString();
            }
            else
            {
                RegistryKey clsid = Registry.ClassesRoot.OpenSubKey(visioCurVer.GetValue("") + "\\CLSID");
                RegistryKey localServer32 = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + clsid.GetValue("") + @"\LocalServer32");

                visioAppPath = localServer32.GetValue("").ToString();
            }

            return visioAppPath;
        }

        /// <summary>
        /// Gets the visio verson.
        /// </summary>
        private VisioVersion GetVisioVersion()
        {
            string version = this.VisioApp.Application.Version;

            // Only the major version prefix is checked: 14, 12, 11 and 10 are supported, and any
            // other version stops startup with an exception.
            if (version.StartsWith("14"))
            {
                return VisioVersion.v2010;
            } 
            else if (version.StartsWith("12"))
                {
                    return VisioVersion.v2007;
                } 
                else if (version.StartsWith("11"))
                    {
                        return VisioVersion.v2003;
                    }
                    else if (version.StartsWith("10"))
                        {
                            return VisioVersion.v2002;
                        } 
                        else
                        {
                            throw new VisioException(VisioExceptionType.WrongVisioVersion, version);
                        }
        }

        /// <summary>
        /// Gets the visio object.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        private Microsoft.Office.Interop.Visio.Application GetVisioObject(Form parentForm)
        {
            Microsoft.Office.Interop.Visio.Application visioApp = null;
            int count = 0, tries = 0;
            int maxTries = 20;
            // Up to 20 tries 500 ms apart, after a first wait of 500 ms, give Visio about ten
            // seconds in all to register.
            int ms = 500;

            // Wait some milliseconds until new instance is created
            System.Threading.Thread.Sleep(ms);
            if (parentForm != null)
            {
                // The form is activated again on every wait, which the Start documentation ties to
                // timing problems on slow machines.
                parentForm.Activate();
            }

            while (true)
            {
                try
                {
                    // If visio app. is registered it should be returned with this property
                    count = 1;
                    // Returns whichever Visio instance is registered as active, which is not bound
                    // to the process started in Start.
                    object o = Marshal.GetActiveObject("Visio.Application");
                    visioApp = (Microsoft.Office.Interop.Visio.Application)o;
                    count = 0;
                    return visioApp;
                }
                catch (Exception ex)
                {
                    // count is 1 only when the lookup or the cast failed, which is the case that
                    // is retried; any other path rethrows at once.
                    if (count == 1)
                    {
                        tries++;
                        if (tries >= maxTries)
                        {
                            throw new VisioException(VisioExceptionType.LocatorError, ex.Message);
                        }

                        // Wait and try again
                        System.Threading.Thread.Sleep(ms);
                        if (parentForm != null)
                        {
                            parentForm.Activate();
                        }
                        continue;
                    }
                    else
                    {
                        throw new VisioException(VisioExceptionType.LocatorError);
                    }
                }
            }
        }
        #endregion
    }
}
