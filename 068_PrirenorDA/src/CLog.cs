using System;
using System.IO;
using System.Threading;
using System.Globalization;

namespace Prirenor.DA
{
   /// <summary>
   /// Appends diagnostic text to a log file. When a line limit is configured, the log moves to a
   /// new timestamped file once that many lines have been written.
   /// </summary>
   public class CLog
   {
      public CLog()
      {
      }

      // default-complete path to log file
      // you can change it in a config-file
      static bool m_bFileNameUnLoaded = true;
      static string m_sFileName = @"c:\Log\VisionDA.log";

      public static string FileName
      {
         get
         {
            // The name is rebuilt only when the flag is set: on first use, and again whenever
            // IncrementLineCounter reaches the line limit. A timestamp is added only when a
            // configured name exists. Otherwise the default path is reused.
            if( m_bFileNameUnLoaded )
            {
               //Get configuration settings
               string sSettingSet = Prirenor.Settings.CSettingsFactory.Settings[ "VisionDALogFileName" ];
               if( sSettingSet != null && sSettingSet.Length > 0 )
               {
                  m_sFileName = sSettingSet;
                  // generate base log filename according to rotation directives
                  m_sFileName = string.Format( "{0}\\{1}_{2}{3}",
                           Path.GetDirectoryName( m_sFileName ),
                           Path.GetFileNameWithoutExtension( m_sFileName ),
                           DateTime.Now.ToString( "yyyyMMdd_HHmmss", DateTimeFormatInfo.InvariantInfo ),
                           Path.GetExtension( m_sFileName )
                        );
               }
               // The directory is created here, so the first append to a new path does not fail
               // because its folder is missing.
               m_bFileNameUnLoaded = false;
               if( !Directory.Exists( Path.GetDirectoryName( m_sFileName ) ) )
                  Directory.CreateDirectory( Path.GetDirectoryName( m_sFileName ) );
            }
            return m_sFileName;
         }
      }

      // default maximum lines per log-file (-1 if not in use)
      // you can change it in a config-file
      static int m_iLinesPerFile = -1;
      static int m_iLineCounter = 0;

      public static int LinesPerFile
      {
         get
         {
            //Get configuration settings
            if (m_iLinesPerFile < 0)
            {
               if( Prirenor.Settings.CSettingsFactory.Settings[ "VisionDALogLinesPerFile" ] != null )
                  m_iLinesPerFile = Convert.ToInt32( Prirenor.Settings.CSettingsFactory.Settings[ "VisionDALogLinesPerFile" ] );
               else
                  m_iLinesPerFile = 0;
            }
            return m_iLinesPerFile;
         }
      }
      
      public static void Write( string sLog, IDataProvider oProv )
      {
         Write( sLog, oProv, true );
      }

      public static void Write( string sLog, IDataProvider oProv, bool bAddThreadInfo )
      {
         Write( oProv, bAddThreadInfo, sLog );
      }

      public static void Write( IDataProvider oProv, bool bAddThreadInfo, params string[] asLog )
      {
         TextWriter oWriter = null;
         // Keeps retrying the open, pausing briefly each time, while the file is busy. This lets
         // concurrent writers take turns on the file. Errors other than a busy file are passed
         // to the caller.
         do
         {
            try
            {
               oWriter = File.AppendText( FileName );
            }
            catch( DirectoryNotFoundException )
            {
               throw;
            }
            catch( PathTooLongException )
            {
               throw;
            }
            catch( DriveNotFoundException )
            {
               throw;
            }
            catch( IOException )
            {
            }
            Thread.Sleep( 1 );
         }
         while( null == oWriter ); // to avoid multi-thread collisions

         try
         {
         if( bAddThreadInfo )
         {
            // Writes the thread name, the managed thread id and the provider id, or "-" when there
            // is no provider. No line break is added, so the message text follows on the same
            // line.
            oWriter.Write( "{0} {1}: {2}",
                  Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId,
                           (null != oProv? oProv.ProviderID: "-") + ":" );
            IncrementLineCounter();
         }

         foreach( string sLog in asLog )
         {
            oWriter.Write( sLog );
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
         // Counts only when rotation is enabled. Once the limit is reached, the next FileName read
         // starts a new file, and the counter restarts at 1 to include the current line.
         if( LinesPerFile > 0 )
         {
            if( m_iLineCounter >= LinesPerFile )
            {
               m_bFileNameUnLoaded = true;
               m_iLineCounter = 0;
            }
            m_iLineCounter++;
         }
      }
   }
}
