using System;
using System.IO;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.Interfaces.DataServices
{
    /// <summary>
    /// A single shared instance; each call opens its own file, so it holds no state between calls.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    internal class InterfaceDataLogger : IInterfaceDataLogger
	{
		#region Interface Implementation

        /// <summary>
        /// Traces the specified dt now.
        /// </summary>
        /// <param name="dtNow">The dt now.</param>
        /// <param name="sFilePrefix">The s file prefix.</param>
        /// <param name="sText">The s text.</param>
        /// <param name="extension">The file extension.</param>
		public void Trace(DateTime dtNow, string sFilePrefix, string sText, string extension)
		{
			try
			{
			    // The date parts are concatenated without padding, so different times can give the
			    // same name. For example, 1 Nov and 11 Jan both give "2024111". Append mode then
			    // merges such traces into one file.
			    string _sFileName = sFilePrefix + dtNow.Year + dtNow.Month + dtNow.Day +
			                        dtNow.Hour + dtNow.Minute + dtNow.Second + dtNow.Millisecond +
			                        "." + extension;

			    string projectFolder =
			        Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(Prirenor.Settings.CPathManager.
			            EProjectFolder.SOA);
			    string fullFileName =  Prirenor.Settings.CPathManager.CombinePath(projectFolder, _sFileName);
			    // FileShare.None means a concurrent write to the same name fails; the catch below
			    // drops that trace.
			    using (FileStream fileStream = new FileStream(fullFileName, FileMode.Append, FileAccess.Write, FileShare.None))
			    {
			        using (StreamWriter _traceStream = new StreamWriter(fileStream))
			        {
			            _traceStream.WriteLine(sText);
			        }
			    }
			}
			catch 
			{
				//Don't do anything. It's a trace method, so we just ignore it
			}
		}
		#endregion
    }
}
