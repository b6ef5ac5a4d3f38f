/*
 * Gives the Exporter the BASFLO template and stencil from the installed Visio folder for the
 * application's language, trying the _M file first and falling back to the _U one.
 */
using System;
using System.Collections;
using System.IO;
using Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Export
{
	public class Visio20072003 : Exporter
	{
		#region Exporter Inherited methods

		/// <summary>
		/// Returns an empty string, not null, when neither template file exists.
		/// </summary>
		protected internal override string GetVisioTemplatePath(Application application)
		{
			string visioFolderPath = Path.GetDirectoryName(Util.GetVisioPath());
			// The folder name is the application's Language value, so the files are searched for
			// one installed language only.
			visioFolderPath = Path.Combine(visioFolderPath, application.Language.ToString());

			string stencilFilePath = Path.Combine(visioFolderPath, "BASFLO_M.VST");
			if (File.Exists(stencilFilePath))
			{
				return stencilFilePath;
			}
			else
			{
				stencilFilePath = Path.Combine(visioFolderPath, "BASFLO_U.VST");
				if (File.Exists(stencilFilePath))
				{
					return stencilFilePath;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Opens the stencil hidden and returns a list with a single entry, its Masters collection.
		/// Returns null when neither stencil file exists, and turns any error while opening into a
		/// VisioException of type InvalidVisioMaster.
		/// </summary>
		protected internal override ArrayList GetVisioMasters(Application application)
		{
			string visioFolderPath = Path.GetDirectoryName(Util.GetVisioPath());
			visioFolderPath = Path.Combine(visioFolderPath, application.Language.ToString());

			string stencilFilePath = Path.Combine(visioFolderPath, "BASFLO_M.VSS");
			if (!File.Exists(stencilFilePath))
			{
				stencilFilePath = Path.Combine(visioFolderPath, "BASFLO_U.VSS");
				if (!File.Exists(stencilFilePath))
				{
					return null;
				}
			}

			var arrayMapperses = new ArrayList();
			Document visioStencilDocument = null;
			try
			{
				visioStencilDocument = application.Documents.OpenEx(stencilFilePath, (short)VisOpenSaveArgs.visOpenHidden);
			}
			catch (Exception)
			{
				throw new VisioException(VisioExceptionType.InvalidVisioMaster);
			}

			if (visioStencilDocument != null)
			{
				arrayMapperses.Add(visioStencilDocument.Masters);
			}
			return arrayMapperses;
		} 

		#endregion
	}
}
