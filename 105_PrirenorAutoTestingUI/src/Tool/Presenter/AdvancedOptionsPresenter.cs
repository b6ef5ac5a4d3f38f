/*
 * Moves the advanced run settings between the options view and the shared model, and announces
 * them to subscribers. SetAdvancedOptions copies the view into the model, scaling the timeout and
 * collapsing a disabled thread option to 1. It then raises AdvancedOptionsChanged with args built
 * from the model. UpdateViewWithModel copies the other way and undoes the timeout scaling. Events
 * raised by the view itself are forwarded unchanged, with the presenter as sender.
 */
using System;
using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.AutoTesting.UI.Tool.View;
using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class AdvancedOptionsPresenter : IAdvancedOptionsPresenter
    {
        private readonly IAdvancedOptionsModel _model;
        private readonly IAdvancedOptionsView _view;

        public event EventHandler<AdvancedOptionsEventArgs> AdvancedOptionsChanged;

        public AdvancedOptionsPresenter(IAdvancedOptionsViewFactory viewFactory, IAdvancedOptionsModel model)
        {
            _model = model;
            _view = viewFactory.GetInstance(Launcher.ApplicationType);
            // Because of this subscription, a settings change raised by the view reaches this
            // presenter's subscribers without any call to SetAdvancedOptions.
            _view.AdvancedOptionsChanged += OnAdvancedOptionsChanged;
        }

        private void OnAdvancedOptionsChanged(object sender, AdvancedOptionsEventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed.
            if (AdvancedOptionsChanged != null)
            {
                AdvancedOptionsChanged(this, e);
            }
        }

        public void SetAdvancedOptions()
        {
            _model.ContinueOnError = _view.ContinueOnError;
            _model.IsSequential = _view.IsSequential;
            _model.IsTimeBased = _view.IsTimeBased;
            _model.Iterations = _view.Iterations;
            // A disabled thread option forces a single thread: ThreadsEnabled false with 8 in the
            // view stores 1.
            _model.Threads = _view.ThreadsEnabled ? _view.Threads : 1;
            _model.Host = _view.Host;
            _model.FolderForExecutionLog = _view.FolderForExecutionLog;
            _model.FolderForRecordingLog = _view.FolderForRecordingLog;
            // The view's value is scaled up by 1000, so 30 becomes 30000; UpdateViewWithModel
            // divides it back.
            _model.Timeout = (_view.Timeout*1000);

            // ConnectionString, Provider and DatabaseInfoChanged are not set here, so subscribers
            // receive null, null and false for them.
            var eventArgs = new AdvancedOptionsEventArgs
            {
                ContinueOnError = _model.ContinueOnError,
                IsSequential = _model.IsSequential,
                IsTimeBased = _model.IsTimeBased,
                Iterations = _model.Iterations,
                Threads = _model.Threads,
                Host = _model.Host,
                Timeout = _model.Timeout,
                FolderForExecutionLog = _model.FolderForExecutionLog,
                FolderForRecordingLog = _model.FolderForRecordingLog
            };

            OnAdvancedOptionsChanged(this, eventArgs);
        }

        public void UpdateViewWithModel()
        {
            _view.ContinueOnError = _model.ContinueOnError;
            _view.IsSequential = _model.IsSequential;
            _view.IsTimeBased = _model.IsTimeBased;
            _view.Iterations = _model.Iterations;
            _view.Threads = _model.Threads;
            _view.Host = _model.Host;
            // Integer division drops any remainder, so a model value of 30500 shows as 30.
            _view.Timeout = (_model.Timeout/1000);
            _view.ConnectionString = _model.ConnectionString;
            _view.Provider = _model.Provider;
            _view.FolderForExecutionLog = _model.FolderForExecutionLog;
            _view.FolderForRecordingLog = _model.FolderForRecordingLog;
        }
    }
}
