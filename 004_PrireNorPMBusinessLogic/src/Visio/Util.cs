using System;
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using PrireNor.PM.BusinessEntities.Visio;
using Microsoft.Win32;
using System.IO;
using PrireNor.PM.BusinessLogic.Util;
using System.Threading;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using Microsoft.Office.Interop.Visio;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.Resources;

namespace PrireNor.PM.BusinessLogic.Visio
{
	/// <summary>
	/// Static helpers that find, start, attach to and shut down a Visio instance, open documents in
	/// it and normalise imported shape names.
	/// </summary>
	public class Util
	{
		#region Methods

		/// <summary>
		/// Method to get the visio path
		/// </summary>
		/// <returns></returns>
		internal static string GetVisioPath()
		{
			string visioPath = string.Empty;

			//Get the visio key
			RegistryKey visioKey = Registry.ClassesRoot.OpenSubKey(@"Visio.Drawing\CurVer");

			if (visioKey != null)
			{
				// Check if OS is 64 bits 

				if (OS.IsSevenOrGreaterX64())
				{
					// The CurVer default value names the current ProgID; its CLSID subkey holds
					// the class id used to find the LocalServer32 path.
					RegistryKey temporalKey = Registry.ClassesRoot.OpenSubKey(visioKey.GetValue("") + @"\CLSID");
					// On 64-bit Windows the lookup goes through Wow6432Node (32-bit Visio) and then
					// the native CLSID branch (64-bit Visio). A missing key here makes temporalKey
					// or pathKey null and throws NullReferenceException, not VisioException.
					RegistryKey pathKey = Registry.ClassesRoot.OpenSubKey(@"Wow6432Node\CLSID\" + temporalKey.GetValue("") + @"\LocalServer32")
						?? Registry.ClassesRoot.OpenSubKey(@"CLSID\" + temporalKey.GetValue("") + @"\LocalServer32");

					visioPath = pathKey.GetValue("").ToString();
				}
				else
				{
					RegistryKey temporalKey = Registry.ClassesRoot.OpenSubKey(visioKey.GetValue("") + @"\CLSID");
					RegistryKey pathKey = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + temporalKey.GetValue("") + @"\LocalServer32");

					visioPath = pathKey.GetValue("").ToString();
				}
			}

			// Reached with an empty path when the CurVer key is absent, so a machine without Visio
			// gets NotInstalled.
			if (string.IsNullOrEmpty(visioPath))
			{				
				//Throw an exception to tell the user they don't have Visio installed
				throw new VisioException(VisioExceptionType.VisioNotInstalled);
			}

			return visioPath;
		}

		/// <summary>
		/// Method to start a process
		/// </summary>
		/// <param name="visioPath">The visio path</param>
		internal static Process StartProcess(string visioPath)
		{
			ProcessStartInfo processStartInfo = new ProcessStartInfo();
			processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			processStartInfo.FileName = visioPath;
			// Visio starts hidden without its splash screen, so the user does not see the instance
			// driven by the import.
			processStartInfo.Arguments = "/nologo"; //no splash screen

			Process visioProcess = null;

			try
			{
				// Any start failure, such as a bad path or missing rights, is rethrown as
				// ProcessNotStarted and the original exception is dropped.
				visioProcess = Process.Start(processStartInfo);
			}
			catch (Exception)
			{
				throw new VisioException(VisioExceptionType.UnableToGetVisioProcess);
			}

			return visioProcess;
		}

		/// <summary>
		/// Method to dispose instances
		/// </summary>
		internal static void Dispose(Process visioProcess, Microsoft.Office.Interop.Visio.Application visioApplication)
		{
			try
			{

				// Close and Quit errors are swallowed so that the kill in the finally block always
				// runs.
				try
				{
					//Make sure the file is closed if it exists (that happens in case tehre's an error)
					if (visioApplication.ActiveDocument != null)
					{
						// A document can still be open when an import fails partway; closing it
						// first lets Quit go ahead without stopping on the unsaved document.
						visioApplication.ActiveDocument.Close();
					}

					//cleanup
					visioApplication.Quit();
				}
				catch
				{
					// Visio was not initialized
				}
				
			}
			finally
			{
				//GC - Clean - Up

				visioApplication = null;

				// The process is killed even after a successful Quit, so no hidden Visio instance
				// is left behind. visioProcess must not be null here.
				visioProcess.Kill();
			}

		}

		/// <summary>
		/// Method to get the visio application instance
		/// </summary>
		/// <returns></returns>
		[System.Security.Permissions.EnvironmentPermission(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
		internal static Microsoft.Office.Interop.Visio.Application GetVisioInstance()
		{
			// Attaches to the running Visio instance through the running object table.
			// StartProcess must be called before this.
			object visio = null;

			// Letting the application to finish starting
			Thread.Sleep(500);

			try
			{
				// A freshly started Visio may not have registered itself yet, so the first attempt
				// can fail.
				visio = System.Runtime.InteropServices.Marshal.GetActiveObject("Visio.Application");
			}
			catch (Exception)
			{				
				// Polls up to 20 more times at 500 ms each. With the initial wait, the total wait
				// is about 10.5 seconds before the call gives up.
				for (int i = 0; i < 20; i++)
				{					
					// Waiting for visio process to be ready
					Thread.Sleep(500);

					try
					{
						visio = System.Runtime.InteropServices.Marshal.GetActiveObject("Visio.Application");
						break;
					}
					catch (Exception)
					{
						// Visio is not ready yet
					}
				}
			}
			finally
			{
				// Throwing from finally means every caller gets InstanceNotCreated when no
				// instance was found, so the null return below is never reached.
				if (visio == null)
				{
					throw new VisioException(VisioExceptionType.VisioApplicationNotStarted);
				}
			}

			if (visio == null)
			{
				return null;
			}

			// The instance stays hidden and alerts are answered with the fixed response code, so
			// no dialog can block the automation.
			Microsoft.Office.Interop.Visio.Application visioApplication = (Microsoft.Office.Interop.Visio.Application)visio;
			// By default, we hide the application from the user
			visioApplication.Visible = false;
			// By default, alerts of visio are answered automatically
			visioApplication.AlertResponse = (short)5;

			return visioApplication;
		}

		/// <summary>
		/// Method to get the visio version
		/// </summary>
		/// <returns></returns>
		/// <param name="visioApplication" type="Microsoft.Office.Interop.Visio.Application">Visio application</param>
		public static VisioVersion GetVisioVersion(Microsoft.Office.Interop.Visio.Application visioApplication)
		{
			// Only the major version prefix matters. For example, "14.0" maps to v2010. Any major
			// version not listed here is Unsupported.
			string version = visioApplication.Application.Version;

			if (version.StartsWith("14"))
			{
				return VisioVersion.v2010;
			}
			
			if (version.StartsWith("12"))
			{
				return VisioVersion.v2007;
			}

			if (version.StartsWith("11"))
			{
				return VisioVersion.v2003;
			}

			if (version.StartsWith("10"))
			{
				return VisioVersion.v2002;
			}

			return VisioVersion.Unsupported;
		}

		/// <summary>
		/// Method that create a visio document
		/// </summary>
		/// <param name="templatePath">template Path</param>		
		internal static Microsoft.Office.Interop.Visio.Document CreateDocument(string templatePath, Microsoft.Office.Interop.Visio.Application visioApplication)
		{
			// The template is copied into TEMP_PATH only once. A later call with the same file
			// name reuses the existing copy even if the source has changed.
			string newTemplateFile = Path.Combine(DiagramModel.TEMP_PATH, Path.GetFileName(templatePath));

			if (!File.Exists(newTemplateFile))
			{
				File.Copy(templatePath, newTemplateFile);
			}

			// Opens the copy read-write, so the original template file is never changed.
			return visioApplication.Documents.OpenEx(newTemplateFile, (short)Microsoft.Office.Interop.Visio.VisOpenSaveArgs.visOpenRW);
		}

		/// <summary>
		/// Method that creates a visio document from another
		/// </summary>		
		/// <param name="fileName">New document location</param>
		/// <param name="visioApplication">The visio application</param>
		/// <returns></returns>
		internal static Microsoft.Office.Interop.Visio.Document LoadDocumentToImport(string fileName, Microsoft.Office.Interop.Visio.Application visioApplication)
		{
			try
			{
				// Import sources open read-only. Any open failure becomes CantLoadFile carrying
				// the file name.
				return (Microsoft.Office.Interop.Visio.Document)visioApplication.Documents.OpenEx(fileName,
								(short)Microsoft.Office.Interop.Visio.VisOpenSaveArgs.visOpenRO);
			}
			catch
			{
				// Trying to open a previously saved document
				throw new VisioException(VisioExceptionType.UnableToLoadFile, fileName);
			}
		}

		/// <summary>
		/// Method to fix the import shape name issue for BPMN 2.0 shapes
		/// </summary>
		/// <param name="shape">The shape</param>
		/// <param name="stencilTemplate">The stencil template</param>
		/// <returns></returns>
		internal static string ValidateShapeName(Microsoft.Office.Interop.Visio.Shape shape, PrireNor.PM.BusinessEntities.Visio.StencilTemplate stencilTemplate)
		{
			string shapeName = string.Empty;

			// to support BPMN 2.0 visio shapes
			if (stencilTemplate.Name == "ITP Process Modeler" ||
					stencilTemplate.Name == "iServer BPMN" ||
					stencilTemplate.Name == "Frapu BPMN" ||
					stencilTemplate.Name == "Tomislav BPMN")
			{
				// For these stencils the local Name is used as it stands. Other stencils prefer
				// NameU and fall back to Name when NameU is empty.
				shapeName = shape.Master.Name;
			}
			else
			{
				shapeName = String.IsNullOrEmpty(shape.Master.NameU) ? shape.Master.Name : shape.Master.NameU;
			}

			// Prefix matches also catch numbered duplicates of a master name. Both connector kinds
			// are folded into "Sequence Flow".
			if (stencilTemplate.Name == "ITP Process Modeler")
			{
				if (shapeName.StartsWith("Sequence Flow"))
				{
					shapeName = "Sequence Flow";
				}
				else if (shapeName.StartsWith("Dynamic connector"))
				{
					shapeName = "Sequence Flow";
				}
			}
			else if (stencilTemplate.Name == "Visio Basic Flowchart")
			{
				// Maps localised master names from this stencil to the English names used later in
				// the mapping. For example, "Proceso.12" becomes "Process".
				if (shapeName.StartsWith("Conector dinámico"))
				{
					shapeName = "Dynamic connector";
				}
				else if (shapeName.StartsWith("Proceso."))
				{
					shapeName = "Process";
				}
				else if (shapeName.StartsWith("Proceso predefinido."))
				{
					shapeName = "Predefined process";
				}
				else if (shapeName.StartsWith("Master.166"))
				{
					shapeName = "Document";
				}
				else if (shapeName.StartsWith("Documento."))
				{
					shapeName = "Document";
				}
			}

			return shapeName;
		}
	#endregion
	}
}
