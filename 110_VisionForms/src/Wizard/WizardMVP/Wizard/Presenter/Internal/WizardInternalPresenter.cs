/*
 * Drives a wizard's step navigation for a public presenter. It keeps the current step presenter
 * and a stack of steps already left, and turns Next, Back, First, Summary, Finish, Close and
 * Cancel commands into step and view changes. Every page switch goes through SetCurrentPage, which
 * takes the old step's view out of the container, initializes and loads the new step, notifies the
 * view, makes the new step's model the current public step model, and adds its view. The current
 * step must be set, normally by DoFirst, before most commands run, because many of them
 * dereference it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel;
using Vision.Forms.Wizard.WizardMVP.Wizard.View;
using Vision.Forms.Wizard.WizardMVP.Step;
using Vision.Forms.Wizard.WizardMVP.Step.Presenter;
using Vision.Forms.Wizard.WizardMVP.Step.PresentationModel;
using Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel.Internal;
using Vision.Forms.Wizard.WizardMVP.Step.View;
using Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.Presenter.Internal
{
    internal class WizardInternalPresenter : IWizardInternalPresenter
    {
        /// <summary>
        /// Outcome returned to the caller. DoInternalFinish replaces it with the step's OnFinish
        /// result, and the commands then stamp it with Finish, Close or Cancel.
        /// </summary>
        private WizardMVPResult _result;
        /// <summary>
        /// One shared summary view. GetSummaryPresenter rewires its presenter to the public summary
        /// presenter each time it is called.
        /// </summary>
        private IWizardStepView _defaultResultSummaryView;
        /// <summary>
        /// Wraps the public wizard model and holds the current step's public model, which most
        /// commands read their flags and messages from.
        /// </summary>
        private WizardInternalPresentationModel _wizardPresentationModel;
        private IWizardInternalView _wizardView;
        private IWizardPresenter _wizardPublicPresenter;

        /// <summary>
        /// Steps left behind by DoNext and DoSummary, with the most recent on top. Automatic back
        /// pops from it, DoFirst and ClearHistory clear it, and DisposeSteps disposes its entries.
        /// </summary>
        private Stack<IWizardStepPresenter> _stepsPresenterHistory;
        /// <summary>
        /// Null until the first SetCurrentPage. CurrentStepView, GetNextStep, OnFinish, OnClose and
        /// OnCancel dereference it without checks.
        /// </summary>
        private IWizardStepPresenter _currentStepPresenter;

        /// <summary>
        /// When true, DoClose restarts at the first step instead of closing the view. DoFirst
        /// resets it.
        /// </summary>
        protected bool _goToFirst = false;
        protected bool _useFinishViewer = false;
        protected bool _useSummaryPage = false;
        
        public WizardInternalPresenter(
            [Prirenor.Injection.Attributes.Assisted] IWizardInternalView view,
            [Prirenor.Injection.Attributes.Assisted] IWizardPresenter publicPresenter,
            [Prirenor.Injection.Attributes.Assisted] IWizardStepView defaultResultSummaryView)
        {
            // The public model is fetched before any step is shown, because GetPreviousStep reads
            // DoAutomaticBack from it.
            this._wizardPresentationModel = new WizardInternalPresentationModel();
            this._wizardPresentationModel.PublicWizardPresentationModel = publicPresenter.GetWizardPresentationModel();

            _defaultResultSummaryView = defaultResultSummaryView;
            _wizardView = view;
            _wizardPublicPresenter = publicPresenter;
            _stepsPresenterHistory = new Stack<IWizardStepPresenter>();

            _result = new WizardMVPResult();
        }

        #region IWizardInternalPresenter Members

        public WizardMVPResult WizardResult
        {
            get { return _result; }
           
        }

        public WizardInternalPresentationModel WizardPresentationModel
        {
            get { return _wizardPresentationModel; }
        }

        /// <summary>
        /// Both accessors go straight to the current step presenter, so they throw
        /// NullReferenceException before a step is set.
        /// </summary>
        public IWizardStepView CurrentStepView
        {
            get
            {
                return _currentStepPresenter.View;
            }
            set
            {
                _currentStepPresenter.View = value;
            }
        }

        /// <summary>
        /// Get the previous step from the history stack
        /// </summary>
        public IWizardStepPresenter GetPreviousStackStep()
        {
            // Empty history with a current step returns the current step itself. Empty history
            // with no current step throws. Otherwise the top entry is popped.
            IWizardStepPresenter stepPresenter;
            // With an empty history and a current step, the current step is returned.
            if (_stepsPresenterHistory.Count == 0 && _currentStepPresenter != null)
            {
                stepPresenter = _currentStepPresenter;
            }
            else
                if (_stepsPresenterHistory.Count == 0)
                    throw new System.InvalidOperationException("No history step to restore");
                else
                    stepPresenter = _stepsPresenterHistory.Pop();

            // A popped entry that is the current step is skipped in favour of the one beneath it.
            // For example, with history A then C and current C, C is popped and then A.
            if (_currentStepPresenter == stepPresenter && _stepsPresenterHistory.Count > 0)
                stepPresenter = _stepsPresenterHistory.Pop();
            // Back is enabled on the returned step only while older entries remain; otherwise its
            // EnableBack flag is left as it was.
            if (_stepsPresenterHistory.Count > 0)
                stepPresenter.StepPresentationModel.EnableBack = true;
  
            return stepPresenter;
        }

        public bool GoToFirst
        {
           get { return _goToFirst; }
           set { _goToFirst = value; }
        }

        internal event EventHandler<PageChangeEventArgs> PageChanged;

        /// <summary>
        /// Called when [page changed].
        /// </summary>
        /// <param name="e">The <see cref="PageChangeEventArgs"/> instance containing the event data.</param>
        private void OnPageChanged(PageChangeEventArgs e)
        {
            // The change is forwarded to the view's OnPageChangedInternal.
            _wizardView.OnPageChangedInternal(e);
        }

        #endregion

        #region IPresenter Members

        /// <summary>
        /// Returns the same object as WizardPresentationModel, typed as the public interface.
        /// </summary>
        public IWizardPresentationModel PresentationModel { get {return _wizardPresentationModel; } }

        /// <summary>
        /// Initialize view,Startup controller;
        /// </summary>
        public void InitializeView()
        {
        }

        /// <summary>
        /// Disposes the view and the public presenter first, then every history entry and the
        /// current step.
        /// </summary>
        public void Dispose()
        {
            this._wizardView.Dispose();
            this._wizardPublicPresenter.Dispose();
            DisposeSteps();
        }

        #endregion

        #region IWizardPresenterController Members

        public IWizardStepPresenter GetFirstStep()
        {                  
            // The public presenter decides which step the wizard starts on.
            return _wizardPublicPresenter.GetWizardFirstStep();
        }

       public IWizardStepPresenter GetPreviousStep()
        {
            IWizardStepPresenter previousPresenter;
            // With DoAutomaticBack the previous step comes from the history stack; otherwise the
            // current step names its own predecessor and the stack is left untouched.
            if (_wizardPresentationModel.PublicWizardPresentationModel.DoAutomaticBack)
            {
                previousPresenter = GetPreviousStackStep();
            }
            else
            {
                previousPresenter = _currentStepPresenter.GetPreviousStep();   
            }
            return previousPresenter;
        }


        public IWizardStepPresenter GetNextStep()
        {
            return _currentStepPresenter.GetNextStep();
        }


        /// <summary>
        /// The shared summary view's presenter is cast to the internal summary interface so that
        /// the caller's summary presenter can be attached. The cast throws InvalidCastException if
        /// the presenter does not implement that interface.
        /// </summary>
        public IWizardStepPresenter GetSummaryPresenter()
        {
            ((UtilSteps.ResultSummary.Presenter.Internal.IResultSummaryStepInternalPresenter)_defaultResultSummaryView.Presenter).
                PublicPresenter = _wizardPublicPresenter.GetResultSummaryPresenter();
            
            return _defaultResultSummaryView.Presenter;
        }

        public WizardMVPResult OnFinish()
        {
            // The current step's OnFinish result becomes the wizard result through
            // DoInternalFinish.
            return _currentStepPresenter.OnFinish();
        }

        public virtual void OnClose()
        {
            _currentStepPresenter.OnClose();
        }

        public virtual void OnCancel()
        {
            _currentStepPresenter.OnCancel();
        }

        public virtual void DisposeSteps()
        {
            // Disposes the history entries and then the current step.
            foreach (IWizardStepPresenter i in _stepsPresenterHistory)
                i.Dispose();
            if(_currentStepPresenter != null)
                _currentStepPresenter.Dispose();
        }

        public void ClearHistory()
        {
            // Only empties the stack; the presenters in it are not disposed.
            this._stepsPresenterHistory.Clear();
        }

        #endregion

        #region Private Methods
        internal void SetCurrentPage(IWizardStepPresenter newStepPresenter)
        {
            if (newStepPresenter != _currentStepPresenter)
            {
                // When the same presenter is passed again, none of the setup below runs and only
                // the final ChangeStep re-shows its view.
                PageChangeEventArgs pageChange = new PageChangeEventArgs();
                pageChange.OldStep = _currentStepPresenter;
                /// Remove current step from the container form
                if (_currentStepPresenter != null)
                    _wizardView.RemoveStepFromContainer(_currentStepPresenter.View);
                /// Start the new step setting up current public level step information, because this information
                /// could be set up in two forms ( SetupPage, for all steps or Direct setting up in the presenter ).
                /// Now , all information is in StepPresentationModel
                newStepPresenter.InitializeView();
                /// Setup first information in the presenter, setting the public model in the internal model
                if (_wizardPresentationModel.PublicWizardStepPresentationModel != null)
                {
                    // At this point the public step model still belongs to the outgoing step. A
                    // size set there overrides whatever the new step's InitializeView chose, so a
                    // size carries forward from step to step.
                    if (_wizardPresentationModel.PublicWizardStepPresentationModel.Size.HasValue)
                        newStepPresenter.StepPresentationModel.Size = _wizardPresentationModel.PublicWizardStepPresentationModel.Size;
                }
                /// OnLoad event for the new presenter step view
                newStepPresenter.OnLoadPage();
                /// Lanzamiento del evento de cambio de paso
                pageChange.CurrentStep = newStepPresenter;
                // Listeners see both steps while _currentStepPresenter and the public step model
                // still refer to the outgoing step.
                OnPageChanged(pageChange);
                // From here on, Key, VisibleBack and the message flags are read from the new
                // step's model.
                _wizardPresentationModel.PublicWizardStepPresentationModel = newStepPresenter.StepPresentationModel;
                _currentStepPresenter = newStepPresenter;
                /// Refresh the whole wizard view
                _wizardView.RefreshView();
                _currentStepPresenter.View.RefreshView();
                _wizardView.AddStepFromContainer(newStepPresenter.View);
            }
            // Runs even when the step did not change, so the view always ends up showing the
            // current step.
            _wizardView.ChangeStep(_currentStepPresenter.View); 
        }

        private WizardStepPresentationModel GetStepPublicPresentationModel(IWizardStepView pageStepView)
        {
            return pageStepView.Presenter.StepPresentationModel;
        }

        #endregion
        #region IWizardPresenter Members

        public void Load()
        {
        }
        
        public void DoBack()
        {
            // DoBack needs a current step because GetPreviousStep may ask that step for its
            // predecessor.
            if (_currentStepPresenter == null)
                throw new InvalidOperationException("No load the current step");
             /// OnBack event
            _wizardView.OnBack();
            IWizardStepPresenter previousStepPresenter = GetPreviousStep();
            if (previousStepPresenter != null)
            {
                // Removes the departing step from the view's list by its key. The key must be read
                // before SetCurrentPage swaps the public model to the previous step.
                _wizardView.RemoveStep(_wizardPresentationModel.PublicWizardStepPresentationModel.Key);
                this.SetCurrentPage(previousStepPresenter);

                // Once the history is exhausted, Back is hidden on the restored step. If there is
                // no previous step, only the view's OnBack has run.
                if (_stepsPresenterHistory.Count == 0)
                    _wizardPresentationModel.PublicWizardStepPresentationModel.VisibleBack = false;
            }           
        }

        /// Activation of the next step of wizard
        public void DoNext()
        {
            bool validate = false;
            string validateMessage = string.Empty;
            // With no current step, validation stays false and the failure message below is shown.
            if (_currentStepPresenter != null)
            {
               // The step writes its input into its model before validation checks it.
               _currentStepPresenter.SetResponseToModel();
               validate = _currentStepPresenter.ValidateNext(out validateMessage);
            }
            if (validate)
            {
                IWizardStepPresenter stepPresenter;
                // Pushed before navigating, so the entry stays in the history even if GetNextStep
                // returns null and the page does not change.
                this._stepsPresenterHistory.Push(_currentStepPresenter);
                // A step flagged ExecuteSummary jumps to the summary page; DoSummary sees the flag
                // and does not push or save the step a second time.
                if (_currentStepPresenter.StepPresentationModel.ExecuteSummary)
                {
                    DoSummary();
                }
                else
                {
                    // The current step decides which step comes next.
                    stepPresenter = GetNextStep();
                    if (stepPresenter != null)
                    {
                        /// Wizard controller interface for cutomized steps ( controller, it's possible that this is unecessary, because
                        /// the step could put enable next, enable finish calling directly to the controller)
                        stepPresenter.WizardController = this;
                        /// Set the front current step, creating a new presenter
                        SetCurrentPage(stepPresenter);
                        ///Add a new step presenter into the steps made presenter
                        this._wizardView.AddStep(_wizardPresentationModel.PublicWizardStepPresentationModel.Key,
                            _wizardPresentationModel.PublicWizardStepPresentationModel.NameInListSteps);
                    }
                    else
                       if (_currentStepPresenter.StepPresentationModel.ExecuteSummary)
                        DoSummary();
                }

            }
            // Failed validation shows the step's message titled Next, even when that message is
            // empty.
            if (!validate)
            {
                _wizardView.ShowMessageBox(validateMessage, "Next");
            }
        }

        public void DoFinish()
        {
            bool validate = false;
            string validateMessage = string.Empty;
            if (_currentStepPresenter != null)
            {
                _currentStepPresenter.SetResponseToModel();
                validate = _currentStepPresenter.ValidateFinish(out validateMessage);
            }
            // With ShowFinalMessage set, the user must confirm. Declining returns at once, leaving
            // the wizard open and the result unchanged.
            if (validate)
                if (_wizardPresentationModel.PublicWizardStepPresentationModel.ShowFinalMessage)
                {
                    if (_wizardView.ShowMessageBoxQuestion(_wizardPresentationModel.PublicWizardStepPresentationModel.FinalMessage, "Final"))
                        this.DoInternalFinish();
                    else
                        return;
                }
                else
                    this.DoInternalFinish();

            // A failure with an empty message is silent. A successful finish closes the view and
            // stamps the result from OnFinish as Finish.
            if (!validate) 
            {
                 if (!string.IsNullOrEmpty(validateMessage) )
                     _wizardView.ShowMessageBox(validateMessage, "Final");
            }
            else
            {
                CloseWizard();
                _result.WizardResult = Vision.Forms.Wizard.WizardMVP.WizardResult.Finish;
            }
        }

        public void DoClose()
        {
            // Both branches run the same close sequence; the only difference is the confirmation,
            // and declining it does nothing.
            if (_wizardPresentationModel.PublicWizardStepPresentationModel.ShowCloseMessage)
            {
                if (_wizardView.ShowMessageBoxQuestion(_wizardPresentationModel.PublicWizardStepPresentationModel.CloseMessage, "Close"))
                {
                    OnClose();
                    // GoToFirst restarts the wizard instead of closing it, and the result is not
                    // set.
                    if (GoToFirst)
                        DoFirst();
                    else
                    {
                        _wizardView.Close();
                        _result.WizardResult = Vision.Forms.Wizard.WizardMVP.WizardResult.Close;
                    }
                }
            }
            else
            {
                OnClose();
                if (GoToFirst)
                    DoFirst();
                else
                {
                    _wizardView.Close();
                    _result.WizardResult = Vision.Forms.Wizard.WizardMVP.WizardResult.Close;
                }
            }
        }

        public void DoFirst()
        {         
            // Clears the history without disposing its entries before the first step replaces the
            // current one.
            _stepsPresenterHistory.Clear();
            IWizardStepPresenter stepPresenter = GetFirstStep();
            /// Wizard controller interface for cutomized steps ( controller, it's possible that this is unecessary, because
            /// the step could put enable next, enable finish calling directly to the controller)
            stepPresenter.WizardController = this;
            /// Set the front current step, creating a new presenter
            SetCurrentPage(stepPresenter);
            ///Add a new step presenter into the steps made presenter
            this._wizardView.AddStep(_wizardPresentationModel.PublicWizardStepPresentationModel.Key,
                _wizardPresentationModel.PublicWizardStepPresentationModel.NameInListSteps);
            // Back is hidden on the first step.
            if (_currentStepPresenter != null)
                _wizardPresentationModel.PublicWizardStepPresentationModel.VisibleBack = false;
            // Reset so that a later close really closes the wizard.
            _goToFirst = false;
        }

        public void DoCancel()
        {
            // A confirmed cancel closes through Close; when no confirmation is configured, the
            // view is closed through CloseByCancel.
            if (_wizardPresentationModel.PublicWizardStepPresentationModel.ShowCancelMessage)
            {
                if (_wizardView.ShowMessageBoxQuestion(_wizardPresentationModel.PublicWizardStepPresentationModel.CancelMessage, "Cancel"))
                {
                    OnCancel();
                    _wizardView.Close();
                }
            }
            else
            {
                OnCancel();
                _wizardView.CloseByCancel();
            }
            // The result is set to Cancel in every branch, including when the user declines the
            // confirmation and the wizard stays open.
            _result.WizardResult = Vision.Forms.Wizard.WizardMVP.WizardResult.Cancel;
        }


        public void DoSummary()
        {
            ///Calls the review event of current step
            if (!_currentStepPresenter.StepPresentationModel.ExecuteSummary)
            {
                _currentStepPresenter.SetResponseToModel();
                this._stepsPresenterHistory.Push(_currentStepPresenter);
            }
            // The outgoing step's OnSummary runs before the summary page is fetched and shown.
            _currentStepPresenter.OnSummary();
            ///Obtain the new presenter
            IWizardStepPresenter stepPresenter = GetSummaryPresenter();
            /// Wizard controller interface for cutomized steps ( controller, it's possible that this is unecessary, because
            /// the step could put enable next, enable finish calling directly to the controller)
            stepPresenter.WizardController = this;
            /// Set the front current step, creating a new presenter
            SetCurrentPage(stepPresenter);
            ///Add a new step presenter into the steps made presenter
            this._wizardView.AddStep(_wizardPresentationModel.PublicWizardStepPresentationModel.Key,
                _wizardPresentationModel.PublicWizardStepPresentationModel.NameInListSteps);
            // After SetCurrentPage, both _currentStepPresenter and stepPresenter are the summary
            // step, and the public step model is that step's own model. The cast throws if that
            // model is not a ResultSummaryInternalPresentationModel.
            if (_currentStepPresenter.StepPresentationModel.SummaryText != null && _currentStepPresenter.StepPresentationModel.SummaryText.Length > 0)
                _wizardPresentationModel.PublicWizardStepPresentationModel.SummaryText =
                    ((UtilSteps.ResultSummary.PresentationModel.Internal.ResultSummaryInternalPresentationModel)(object)stepPresenter.StepPresentationModel).SummaryText;
            // On the summary page, Summary is disabled and Close is enabled.
            _wizardPresentationModel.PublicWizardStepPresentationModel.EnableSummary = false;
            _wizardPresentationModel.PublicWizardStepPresentationModel.EnableClose = true;
        }
        #endregion
        #region Private Methods

        private void CloseWizard()
        {
            _wizardView.Close();
        }

        private void DoInternalFinish()
        {
            // Replaces the whole result object; DoFinish then sets its WizardResult to Finish.
            _result = this.OnFinish();
        }

        #endregion
    }
}
