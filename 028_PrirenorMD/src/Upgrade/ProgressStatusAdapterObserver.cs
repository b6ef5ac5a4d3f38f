/*
 * Observer that forwards trace messages to an IProgressStatus as its current message, only for the
 * ENDING and ERROR message types; every other type is ignored. All instances share one static
 * MessageSettings built with true, and errors go straight to the base handler.
 */
using PrireNor.Commons.ProgressStatus;
using Prirenor.Studio.Trace.Observers;
using Prirenor.Studio.Trace.Objects;
using System;

namespace Prirenor.MD.Upgrade
{
    public class ProgressStatusAdapterObserver : ObserverBase
    {
        static MessageSettings _messageSettings = new MessageSettings(true);
        private readonly IProgressStatus _progressStatus;

        public ProgressStatusAdapterObserver(IProgressStatus progressStatusAdapter)
   : base(_messageSettings)
        {
            _progressStatus = progressStatusAdapter;
        }

        protected override void HandleError(Exception ex, MessageSettings settings)
        {
            base.HandleError(ex, settings);
        }

        protected override void HandleNext(MessageType type, string message)
        {
            // With a null adapter, every message is dropped.
            if (_progressStatus != null)
            {
                if (type == MessageType.ENDING || type == MessageType.ERROR)
                {
                    _progressStatus.CurrentMessage = message;
                }
            }
        }
    }
}
