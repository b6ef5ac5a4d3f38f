using System;
using System.Collections.Generic;
using Vision.Forms.Wizard.View;

namespace Vision.Forms.Wizard.Controller
{
    /// <summary>
    /// Base controller of a HelpFormWizard. Derived wizards give the first and next steps and the
    /// finish action; the steps shown are kept in a history, so Back returns to the step shown
    /// before.
    /// </summary>
    public abstract class WizardController<TForm> : IWizardController where TForm : HelpFormWizard
    {
        private readonly Stack<IWizardStepView> _history = new Stack<IWizardStepView>();
        private IWizardStepView _currentStepView;

        protected TForm Form { get; private set; }

        /// <summary>
        /// Set by the wizard each time it shows a step: a step other than the previous one pushes
        /// the step being left, and returning to the previous one pops it.
        /// </summary>
        public IWizardStepView CurrentStepView
        {
            get { return _currentStepView; }
            set
            {
                if (_currentStepView != null && value != _currentStepView)
                {
                    if (_history.Count > 0 && _history.Peek() == value)
                        _history.Pop();
                    else
                        _history.Push(_currentStepView);
                }
                _currentStepView = value;
            }
        }

        public bool GoToFirst { get; set; }
        public virtual bool UseFinishViewer { get { return false; } }
        public virtual bool UseSummaryPage { get { return false; } }

        public virtual void Initialize(HelpFormWizard form)
        {
            Form = (TForm)form;
        }

        public abstract IWizardStepView GetFirstStepView();
        public abstract IWizardStepView GetNextStepView();
        public abstract void OnFinish();

        /// <summary>
        /// The step shown before the current one; the current step when there is none.
        /// </summary>
        public virtual IWizardStepView GetPreviousStepView()
        {
            return _history.Count > 0 ? _history.Peek() : _currentStepView;
        }

        public virtual IWizardStepView GetSummaryView()
        {
            return new CtrlResultSummaryPage();
        }

        public virtual bool ValidateNext(out string errorMsg)
        {
            errorMsg = string.Empty;
            return true;
        }

        public virtual bool ValidateFinish(out string errorMsg)
        {
            errorMsg = string.Empty;
            return true;
        }

        public virtual void StartFinishViewer()
        {
        }

        public virtual void OnCancel()
        {
        }

        public virtual void OnClose()
        {
        }

        /// <summary>
        /// Restarts the wizard at its first step.
        /// </summary>
        public virtual void DoFirst()
        {
            ClearHistory();
            _currentStepView = null;
            GoToFirst = false;
            Form.WizardControl.DoFirst();
        }

        /// <summary>
        /// Disposes the steps kept in the history; the form disposes the current one.
        /// </summary>
        public virtual void DisposeSteps()
        {
            foreach (IWizardStepView step in _history)
            {
                IDisposable disposable = step as IDisposable;
                if (disposable != null && step != _currentStepView)
                    disposable.Dispose();
            }
        }

        public void ClearHistory()
        {
            _history.Clear();
        }
    }
}
