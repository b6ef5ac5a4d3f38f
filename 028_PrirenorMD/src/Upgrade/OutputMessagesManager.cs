/*
 * Routes upgrade messages into a LightProgressStatus according to their log level. One lazily
 * created instance is reached through OutputMessagesManagerInstance, and the private constructor
 * prevents any other. A status must be assigned through the write-only LightProgressStatus
 * property before SetMessage is called, as SetMessage dereferences it.
 * BuildLightProgressStatusWithAdapterObserver produces a status already subscribed to an adapter
 * observer, ready for that assignment.
 */
using PrireNor.Commons.ProgressStatus;
using Prirenor.Studio.Trace;

namespace Prirenor.MD.Upgrade
{
    public class OutputMessagesManager : IOutputMessagesManager
    {
        private LightProgressStatus _lightProgressStatus;
        private static OutputMessagesManager _outputMessagesManagerInstance;
        public static OutputMessagesManager OutputMessagesManagerInstance
        {
            get
            {
                if (_outputMessagesManagerInstance == null)
                {
                    _outputMessagesManagerInstance = new OutputMessagesManager();
                }

                return _outputMessagesManagerInstance;
            }
        }

        /// <summary>
        /// With no adapter passed, a new ProgressStatusAdapter is used, so the observer always has
        /// a target.
        /// </summary>
        public static LightProgressStatus BuildLightProgressStatusWithAdapterObserver(IProgressStatus progressStatusAdapter = null)
        {
            progressStatusAdapter = progressStatusAdapter ?? new ProgressStatusAdapter();

            var progressStatus = new LightProgressStatus();
            progressStatus.Subscribe(new ProgressStatusAdapterObserver(progressStatusAdapter));
            return progressStatus;
        }

        private OutputMessagesManager() { }

        public LightProgressStatus LightProgressStatus
        {

            set { _lightProgressStatus = value; }
        }

        /// <summary>
        /// Info sets the status message, Error wraps the text in a new Exception, and Warning sets
        /// the warning text; a level outside these three does nothing.
        /// </summary>
        public void SetMessage(string message, UpgraderLogLevel logLevel = UpgraderLogLevel.Info)
        {

            switch (logLevel)
            {

                case UpgraderLogLevel.Info:
                    _lightProgressStatus.Message = message;
                    break;

                case UpgraderLogLevel.Error:
                    _lightProgressStatus.Error = new System.Exception(message);
                    break;

                case UpgraderLogLevel.Warning:
                    _lightProgressStatus.Warning = message;
                    break;
            }
        }

    }
}
