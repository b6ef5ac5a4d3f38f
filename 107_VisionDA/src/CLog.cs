using System;
using System.IO;
using System.Globalization;
using System.Threading;

using Vision.Defs;
using Vision.Settings;

namespace Vision.DA
{
	/// <summary>
	/// Writes log lines to a text file.
	/// </summary>
	public class CLog
	{
		
        
        private static bool m_bFileNameUnLoaded = true;
		private static string m_sFileName = @"c:\Log\VisionDA.log";
		private static int m_iLinesPerFile = -1;
		private static int m_iLineCounter = 0;

		/// <summary>
		/// Gets the name of the file where text is to be written.
		/// If the value of the corresponding entry in the configuration file is NULL
		/// then a default location and file name are assumed.
		/// </summary>
		public static string FileName
		{
			get
			{
				if (m_bFileNameUnLoaded)
				{
                    // When the setting is present, a yyyyMMdd_HHmmss timestamp is placed before
                    // the extension, so each reload starts a new file. Example: C:\x\a.log becomes
                    // C:\x\a_20240101_120000.log.
                    String oValue = CSettingsFactory.Settings["VisionDALogFileName"];

					if (oValue != null && oValue.Length > 0)
					{
						m_sFileName = oValue;
                        m_sFileName = String.Format("{0}\\{1}_{2}{3}",
                                                    Path.GetDirectoryName(m_sFileName),
                                                    Path.GetFileNameWithoutExtension(m_sFileName),
                                                    DateTime.Now.ToString("yyyyMMdd_HHmmss", DateTimeFormatInfo.InvariantInfo),
                                                    Path.GetExtension(m_sFileName));
					}

					// The flag is cleared before the directory is created, so if creating it
					// fails, the name is not computed again later.
					m_bFileNameUnLoaded = false;
					//Create the require directory (if it doesn't exists)   
					if (!System.IO.Directory.Exists(Path.GetDirectoryName(CLog.m_sFileName)))
					{
						System.IO.Directory.CreateDirectory(Path.GetDirectoryName(CLog.m_sFileName));
					}
				}
				return m_sFileName;
			}
		}

		/// <summary>
		/// Gets the number of lines allowed in the file
		/// If the value of the corresponding entry in the configuration file is NULL
		/// then zero is assumed and no limitations are to be made
		/// </summary>
		public static int LinesPerFile
		{
			get
			{
				// A value below zero means the setting has not been read yet. A missing setting is
				// stored as 0, so it is read only once.
				if (m_iLinesPerFile < 0) 
				{
                    String oValue = CSettingsFactory.Settings["VisionDALogLinesPerFile"];

					if (oValue != null) 
					{
						m_iLinesPerFile = Convert.ToInt32(oValue);
					} 
					else 
					{
						m_iLinesPerFile = 0;
					}
				}
				return m_iLinesPerFile;
			}
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public CLog()
		{
		}

		public static void Write(string sLog, IDataProvider oProv) 
		{
			Write(sLog, oProv, true);
		}
               

		public static void Write(string sLog, IDataProvider oProv, bool bAddThreadInfo) 
		{
			Write(oProv, bAddThreadInfo, sLog);
		}


		public static void Write(IDataProvider oProv, bool bAddThreadInfo, params string[] asLog) 
		{
			TextWriter oWriter = null;

			// Try to open the file until it is not null 
			do 
			{
				// This retries every millisecond while the file is busy. Errors other than a busy
				// file are passed to the caller.
				try 
				{
					oWriter = File.AppendText(FileName);
				} 
				catch (DirectoryNotFoundException)
				{
					throw;
				}
				catch (PathTooLongException)
				{
					throw;
				}
				catch (DriveNotFoundException)
				{
					throw;
				}
				catch (IOException)
				{
				}
				Thread.Sleep(1);	// force waiting
			} 
			while (oWriter == null);

			try
			{
			// Is it necessary to add the thread information?
			if (bAddThreadInfo) 
			{
				// The thread prefix is counted as one line, although Write adds no newline, so the
				// count can be higher than the number of physical lines.
				oWriter.Write("{0} {1}: {2}", 
					Thread.CurrentThread.Name, 
					Thread.CurrentThread.ManagedThreadId, 
					(oProv != null ? oProv.ProviderID : "-") + ":");
				IncrementLineCounter();
			}
			
			// Write all the message lines
			foreach (string asLin in asLog) 
			{
				oWriter.Write(asLin);
				IncrementLineCounter();
			}
			}
			finally
			{
				oWriter.Close();
			}
		}

		public static void IncrementLineCounter() 
		{
			if (LinesPerFile > 0) 
			{
				// Once the limit is reached, the file name is rebuilt on the next access. With the
				// timestamped name this starts a new file, unless the rebuild happens within the
				// same second.
				if (m_iLineCounter >= LinesPerFile) 
				{
					m_bFileNameUnLoaded = true;
					m_iLineCounter = 0;
				}
				m_iLineCounter++;
			}
		}
	}
}
