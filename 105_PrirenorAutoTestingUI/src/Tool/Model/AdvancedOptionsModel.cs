/*
 * Holds the advanced run settings shared by the options presenter and its view, and is marked for
 * a singleton lifetime scope. The constructor seeds the fields once from the application's
 * AutoTestingOptions. After that, AdvancedOptionsPresenter writes the view's values in through
 * SetAdvancedOptions and reads them back out in UpdateViewWithModel. Each setter passes its
 * backing field and its own property name as a literal to ModelBase.SetField, so renaming a
 * property means updating that string too.
 */
using System.ComponentModel;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.Model
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class AdvancedOptionsModel : ModelBase, IAdvancedOptionsModel, INotifyPropertyChanged
    {
        private bool _continueOnError;
        private bool _isSequential;
        private bool _isTimeBased;
        private int _iterations;
        private int _threads;
        private string _host;
        private int _timeout;
        private string _connectionString;
        private string _provider;
        private string _folderForExecutionLog;
        private string _folderForRecordingLog;

        public int Iterations
        {
            get
            {
                return _iterations;
            }

            set
            {
                SetField(ref _iterations, value, "Iterations");
            }
        }

        /// <summary>
        /// The presenter sets this to 1 when the view's thread option is disabled, whatever number
        /// the view shows.
        /// </summary>
        public int Threads
        {
            get
            {
                return _threads;
            }

            set
            {
                SetField(ref _threads, value, "Threads");
            }
        }

        public bool IsSequential
        {
            get
            {
                return _isSequential;
            }

            set
            {
                SetField(ref _isSequential, value, "IsSequential");
            }
        }

        public bool IsTimeBased
        {
            get
            {
                return _isTimeBased;
            }

            set
            {
                SetField(ref _isTimeBased, value, "IsTimeBased");
            }
        }

        public bool ContinueOnError
        {
            get
            {
                return _continueOnError;
            }

            set
            {
                SetField(ref _continueOnError, value, "ContinueOnError");
            }
        }

        public string Host
        {
            get
            {
                return _host;
            }

            set
            {
                SetField(ref _host, value, "Host");
            }
        }

        /// <summary>
        /// Stored as the options' or the view's timeout multiplied by 1000. The presenter divides
        /// by 1000 before showing it, so 30 in the view is held here as 30000.
        /// </summary>
        public int Timeout
        {
            get { return _timeout; }
            set
            {
                SetField(ref _timeout, value, "Timeout");
            }
        }

        /// <summary>
        /// ConnectionString and Provider are only filled from the application options in the
        /// constructor. SetAdvancedOptions never writes them, though UpdateViewWithModel shows
        /// them.
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                SetField(ref _connectionString, value, "ConnectionString");
            }
        }

        public string Provider
        {
            get { return _provider; }
            set
            {
                SetField(ref _provider, value, "Provider");
            }
        }

        public string FolderForExecutionLog
        {
            get { return _folderForExecutionLog; }
            set
            {
                SetField(ref _folderForExecutionLog, value, "FolderForExecutionLog");
            }
        }

        public string FolderForRecordingLog
        {
            get { return _folderForRecordingLog; }
            set
            {
                SetField(ref _folderForRecordingLog, value, "FolderForRecordingLog");
            }
        }

        /// <summary>
        /// Assigns the backing fields directly rather than through the setters, so SetField is not
        /// called while seeding. With no AutoTestingOptions, the early return leaves every field at
        /// its default: zero, false or null.
        /// </summary>
        public AdvancedOptionsModel(AutoTestingApplication application)
        {
            var options = application.AutoTestingOptions;
            if (options == null) return;
            _iterations = options.Iterations;
            _isSequential = options.IsSequential;
            _isTimeBased = options.IsTimeBased;
            _threads = options.ThreadsLimit;
            _continueOnError = options.ContinueOnError;
            _host = options.HostUrl;
            // Scaled by 1000 to match the presenter's conversion of the view value, so an options
            // value of 5 becomes 5000.
            _timeout = (options.Timeout * 1000);
            _connectionString = options.ConnectionString;
            _provider = options.Provider;
            _folderForExecutionLog = options.FolderForExecutionLog;
            _folderForRecordingLog = options.FolderForRecordingLog;
        }
    }
}
