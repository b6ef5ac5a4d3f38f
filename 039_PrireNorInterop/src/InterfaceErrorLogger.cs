namespace PrireNor.Interop
{
    using PrireNor.Cache;
    using Prirenor.Settings;
    using Prirenor.Trace;
    using Prirenor.UtilCommon;
    using PrireNor.Defs;
    using PrireNor.Defs.Traces;
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Text;
    using System.Threading;
    using Prirenor.Diagnostics.Collector;
    using static Prirenor.Settings.CPathManager;
    using static Prirenor.Settings.KeysBranchByAbstraction.BranchByAbstraction;

    /// <summary>
    /// One static instance holds the file path, index and per-thread trace entries; the other
    /// instances are per-thread records of case, task, URL, method and timing.
    /// </summary>
    public class InterfaceErrorLogger
    {
        private ConcurrentDictionary<int, InterfaceErrorLogger> dictionary = new ConcurrentDictionary<int, InterfaceErrorLogger>();
        /// <summary>
        /// 1048576 bytes; a file at or above this size makes GetFileName move to the next index.
        /// </summary>
        private const int MAXFILESIZE = 1048576;// 1 mb
        private const string COLUMS = "DateTime;ErrorDescription;idCase;Task_Name;URL;Method_Name;InterfaceTime(MM:ss:mmm)";
        private const string FILENAME = "InterfaceLog";
        private const string FILEEXTENSION = "csv";
        private String DirectoryPath;
        private String FilePath;
        private DateTime _initTime;
        private DateTime _endTime;
        private int _idCase;
        private string _url;
        private string _methodName;
        private string _tskName;
        /// <summary>
        /// Starts at 1, giving InterfaceLog_1.csv; only increases within the process.
        /// </summary>
        private long _fileIndex = 1;
        private string sDisableInterfaceErrorLogger = string.Empty;
        private readonly ITraceStrategy<TracePropertiesBase> _cloudTraceStrategy = new CloudTraceBase<TracePropertiesBase>();

        private static readonly InterfaceErrorLogger logger = new InterfaceErrorLogger();
        private static object traceDictionaryLock = new object();
        private static object lockWriteFile = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        public InterfaceErrorLogger()
        {

        }

        #region Properties

        private int IdCase 
        {
            get { return _idCase; } 
            set { _idCase = value; } 
        }

        private string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        private string MethodName
        {
            get { return _methodName; }
            set { _methodName = value; }
        }

        private DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        private DateTime InitTime
        {
            get { return _initTime; }
            set { _initTime = value; }
        }

        private string TaskName
        {
            get { return _tskName;  }
            set { _tskName = value; }
        }

        private long FileIndex
        {
            get { return _fileIndex; }
            set { _fileIndex = value; }
        }

        /// <summary>
        /// Reads the "DisableInterfaceErrorLogger" setting once and caches it; only "1" disables,
        /// and empty or missing counts as "0".
        /// </summary>
        private bool DisableInterfaceErrorLogger
        {
            get
            {
                if (sDisableInterfaceErrorLogger == string.Empty)
                {
                    sDisableInterfaceErrorLogger = CSettingsFactory.Settings["DisableInterfaceErrorLogger"];
                    if (string.IsNullOrEmpty(sDisableInterfaceErrorLogger))
                    {
                        sDisableInterfaceErrorLogger = "0";
                    }
                }
                if ("1" == sDisableInterfaceErrorLogger)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        #endregion Properties

        #region traces

        /// <summary>
        /// Init the trace for interfaces call
        /// </summary>
        public static void InitTrace(int idCase, string tskName, string url, string method)
        {
            // The first InitTrace on a thread creates its record; later calls on the same thread
            // keep the original record, including its case and URL.
            if (!logger.DisableInterfaceErrorLogger)
            { 
                // get thread 
                var threadId = Thread.CurrentThread.ManagedThreadId;

            // if the dictionary not contains the thread id generate this
            if (!logger.dictionary.ContainsKey(threadId))
            {
                logger.dictionary.GetOrAdd(threadId, key =>
                {
                    // Directory, file path and header are computed on the shared instance under a
                    // lock because the factory can run on several threads.
                    lock (traceDictionaryLock)
                    {
                        logger.DirectoryPath = CombinePath(PrireNorPaths.GetProjectFolder(EProjectFolder.Trace), "Log");
                        logger.FilePath = InterfaceErrorLogger.GetFileName(); ;

                        // create the logger
                        logger.CreateDirectory();
                        logger.WriteDataColumns();

                        //  create the thread to evidences
                        var trace = new InterfaceErrorLogger
                        {
                            IdCase = idCase,
                            Url = url,
                            MethodName = method,
                            TaskName = tskName,
                            InitTime = DateTime.Now,
                        };

                        return trace;
                    }
                });
            }
            }
        }


        /// <summary>
        /// Get or Create File
        /// </summary>
        /// <returns></returns>
        private static string GetFileName()
        {
            lock (InterfaceErrorLogger.lockWriteFile)
            {
                var fileName = BuildFileName(InterfaceErrorLogger.logger.FileIndex);
                // Skips full files; a missing file is used as is, e.g. with _1 at 1 MB and no _2,
                // it returns InterfaceLog_2.csv.
                while (File.Exists(fileName) && ReachedMaxSize(fileName))
                {
                    InterfaceErrorLogger.logger.FileIndex++;
                    fileName = BuildFileName(InterfaceErrorLogger.logger.FileIndex);
                }
                return fileName;
            }
        }

        /// <summary>
        /// check if the file has reached the max size
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static bool ReachedMaxSize(string fileName)
        {
            // Opens with FileMode.Open for reading and shares read/write access, so another
            // writer holding the file does not block the size check.
            FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try
            {
                if (fileStream.Length >= MAXFILESIZE)
                {
                    return true;
                }
                return false;
            }
            finally
            {
                fileStream.Close();
            }
        }

        private static string BuildFileName(long index)
        {
            var fileName = "InterfaceLog_" + index + "." + FILEEXTENSION;
            return CombinePath(InterfaceErrorLogger.logger.DirectoryPath, fileName);
        }

        /// <summary>
        /// Write a error in InterfaceErrorLogger file
        /// </summary>
        /// <param name="ex">Exception</param>
        public static void TraceError(Exception ex)
        {
            // get error description
            string errorDesc = InterfaceErrorLogger.GetErrorDesc(ex);

            string stackTrace = ex.StackTrace;

            string entry = InterfaceErrorLogger.GetTraceString(errorDesc, stackTrace);

            InterfaceErrorLogger.logger.WriteFile(entry, FileMode.Append);
        }

        /// <summary>
        /// Write a error in InterfaceErrorLogger file
        /// </summary>
        /// <param name="fullUrl">complete Endpoint</param>
        /// <param name="ex">Exception</param>
        public static void TraceError(string fullUrl, Exception ex)
        {
            // get error description
            string errorDesc = InterfaceErrorLogger.GetErrorDesc(ex);

            string stackTrace = ex.StackTrace;

            string entry = InterfaceErrorLogger.GetTraceString(errorDesc, stackTrace, fullUrl);

            InterfaceErrorLogger.logger.WriteFile(entry, FileMode.Append);
        }

        /// <summary>
        /// end the trace for that thread
        /// </summary>
        public static void EndTrace()
        {
            //get thread
            var threadId = Thread.CurrentThread.ManagedThreadId;

            if (InterfaceErrorLogger.logger.dictionary.ContainsKey(threadId))
            {
                InterfaceErrorLogger logVO;
                InterfaceErrorLogger.logger.dictionary.TryRemove(threadId, out logVO);
            }
        }

        /// <summary>
        /// Sets the start time.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="methodName">Name of the method.</param>
        public static void SetStartTime(string url, string methodName)
        {
            // Refreshes the start time only for threads that already have a record.
            if (!logger.DisableInterfaceErrorLogger)
            {
                // get thread
                var threadId = Thread.CurrentThread.ManagedThreadId;
                if (InterfaceErrorLogger.logger.dictionary.ContainsKey(threadId))
                {
                    // Cannot be true here because the thread's key was just found, so InitTrace is
                    // never reached from this branch.
                    if (InterfaceErrorLogger.logger.dictionary.Count == 0)
                    {
                        InitTrace(UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CCID", "0"), 0), "", url, methodName);
                    }
                    //Update the new init time
                    InterfaceErrorLogger.logger.dictionary[threadId].InitTime = DateTime.Now;

                }
            }
        }

        /// <summary>
        /// Sets the end time and trace if the call to the url execeded the threshold time
        /// </summary>
        /// <param name="thresholdTime">The threshold time.</param>
        public static void SetEndTime(int thresholdTime)
        {
            // Writes a "beyond threshold" row when the call took at least thresholdTime seconds.
            if (!logger.DisableInterfaceErrorLogger)
            {
                //get thread
                var threadId = Thread.CurrentThread.ManagedThreadId;
                if (logger.dictionary.ContainsKey(threadId))
                {

                    InterfaceErrorLogger logVO = logger.dictionary[threadId];

                    // set the end time
                    logVO.EndTime = DateTime.Now;

                    // get diff
                    DateTime oDateTimeFrom = logVO.InitTime;
                    DateTime oDateTimeTo = logVO.EndTime;
                    var oDiffTime = oDateTimeTo - oDateTimeFrom;

                    //  init and end time difference is greater than threshold?..

                    if (oDiffTime.TotalSeconds >= thresholdTime)
                    {
                        // build entry
                        var entry = GetTraceString(CResources.GetResourceString("CWebService_BeyondThresholdTime", "Beyond threshold time"), "");

                        // write the entry
                        logger.WriteFile(entry, FileMode.Append);
                    }
                }
            }
        }

        #endregion traces

        #region helper methods

        /// <summary>
        /// Gets the error desc.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns></returns>
        private static string GetErrorDesc(Exception ex)
        {
            string result = ex.Message;
            if (ex.InnerException != null)
            {
                result += String.Format(" {0}", ex.InnerException.Message);
            }

            result = result.Replace(";", "");
            result = result.Replace("\n", "");
            result = result.Replace("\r", "");

            return result;
        }

        /// <summary>
        /// get the trace string.
        /// </summary>
        /// <param name="errorDesc">The error desc.</param>
        /// <param name="stackTrace">The stack trace.</param>
        /// <param name="fullUrl">The full URL</param>
        /// <returns></returns>
        private static string GetTraceString(string errorDesc, string stackTrace, string fullUrl = null)
        {
            // get columns
            var builder = new StringBuilder();

            // append thread id
            var threadId = Thread.CurrentThread.ManagedThreadId;

            if (InterfaceErrorLogger.logger.dictionary.ContainsKey(threadId))
            {
                InterfaceErrorLogger logVO = InterfaceErrorLogger.logger.dictionary[threadId];

                // append date time in fomart : day/month/year hours:minutes:seconds
                builder.Append(logVO.InitTime.ToString("MM/dd/yyyy HH:mm:ss"));
                builder.Append(";");

                // append error
                builder.Append(errorDesc);
                builder.Append(";");

                // append Id case
                builder.Append(logVO.IdCase);
                builder.Append(";");

                builder.Append(logVO.TaskName);
                builder.Append(";");

                // append url - if the fullUrl url is not null or empty, we should use it, because it has the full endpoint
                builder.Append(fullUrl ?? logVO.Url);

                builder.Append(";");

                // append method name
                builder.Append(logVO.MethodName);
                builder.Append(";");

                // append thread time
                builder.Append(CalculateDuration(logVO));
            }

            // return the string builder converted to string.
            return builder.ToString();
        }

        /// <summary>
        /// Calculates the duration.
        /// </summary>
        /// <param name="logVO">The log VO.</param>
        /// <returns></returns>
        private static string CalculateDuration(InterfaceErrorLogger logVO)
        {
            // get init time 
            DateTime oDateTimeFrom = logVO.InitTime;

            // get end time
            DateTime oDateTimeTo = InterfaceErrorLogger.GetEndTime(logVO);

            // get diff
            var oDiffTime = oDateTimeTo - oDateTimeFrom;
            // Formats mm:ss:fff from the TimeSpan components, e.g. 1 min 2 s 7 ms gives "
            // 01:02:007"; hours are dropped.
            return string.Format(" {0}:{1}:{2}", formatTimeWithZero(oDiffTime.Minutes, false), formatTimeWithZero(oDiffTime.Seconds, false), formatTimeWithZero(oDiffTime.Milliseconds, true));
        }

        /// <summary>
        /// Gets the end time.
        /// </summary>
        /// <param name="logVO">The log VO.</param>
        /// <returns></returns>
        private static DateTime GetEndTime(InterfaceErrorLogger logVO)
        {
            DateTime evalTime = DateTime.Now;
            // Uses the current moment when SetEndTime has not run since the call started;
            // otherwise the stored end time is kept.
            if (logVO.EndTime < logVO.InitTime)
            {
                logVO.EndTime = evalTime;

            }
            return logVO.EndTime;
        }

        /// <summary>
        /// Pads to 2 digits, or 3 for milliseconds, e.g. 5 gives "05" and 7 ms gives "007".
        /// </summary>
        private static string formatTimeWithZero(int time, bool isMiliseconds)
        {
            string retStr = time.ToString();
            if (isMiliseconds == false)
            {
                if (time < 10)
                {
                    retStr = string.Format("0{0}", retStr);
                }
            }
            else
            {
                if (time < 100)
                {
                    retStr = string.Format("0{0}", retStr);
                }

                if (time < 10)
                {
                    retStr = string.Format("0{0}", retStr);
                }
            }
            return retStr;
        }

        /// <summary>
        /// Creates the directory.
        /// </summary>
        /// <returns></returns>
        private bool CreateDirectory()
        {
            if (!Directory.Exists(InterfaceErrorLogger.logger.DirectoryPath))
            {
                Directory.CreateDirectory(InterfaceErrorLogger.logger.DirectoryPath);
                return true;
            }
            return false;
        }

        /// <summary>
        /// writes the data columns.
        /// </summary>
        private void WriteDataColumns()
        {
            // The header is written only when the file is created, so rolling to a new index file
            // gets its header at the next InitTrace.
            if (!File.Exists(InterfaceErrorLogger.logger.FilePath))
            {
                this.WriteFile(COLUMS, FileMode.Create);
            }
        }


        /// <summary>
        /// Writes in a file the result of the operation
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="fileMode">FileMode operation</param>
        private void WriteFile(string entry, FileMode fileMode)
        {
            if (!logger.DisableInterfaceErrorLogger)
            {
                // In cloud mode rows go to the trace service under the InterfaceStatistics
                // category and no local file is touched.
                if (IsCloud())
                {
                    TracePropertiesBase properties = new TracePropertiesBase()
                    {
                        Category = $"{PrirenorTraceCategory.InterfaceStatistics:G}",
                        Extension = FILEEXTENSION,
                        FileName = FILENAME
                    };

                    _cloudTraceStrategy.Trace(properties, entry);
                }
                else
                {
                    // Shares the GetFileName lock so size checks and writes do not interleave.
                    lock (InterfaceErrorLogger.lockWriteFile)
                    {
                        try
                        {
                            // FileShare.ReadWrite lets readers open the log while rows are
                            // appended.
                            using (FileStream fsLog = new FileStream(InterfaceErrorLogger.logger.FilePath, fileMode, FileAccess.Write, FileShare.ReadWrite))
                            using (StreamWriter textWriter = new StreamWriter(fsLog))
                            {
                                textWriter.Write(entry + "\r\n");
                            }
                        }
                        catch (Exception)
                        {
                            // si ocurre un error escribiendo en el archivo
                            return;
                        }
                    }
                }
            }
        }
        #endregion helper methods
    }
}
