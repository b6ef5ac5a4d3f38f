/*
 * Internal presenter for the wizard's result summary step. It wraps a public
 * IResultSummaryStepPresenter that must be assigned through PublicPresenter before the page is
 * loaded or navigated. Most calls are passed straight to that public presenter. The internal
 * presentation model is created lazily, either on first read of StepPresentationModel or in
 * OnLoadPage. It is then linked to the public presenter's summary model, and its SummaryText is
 * pushed to the view on load. The Next and Finish checks always succeed.
 */
using System;
using System.Windows.Forms;
using PrireNor.Commons;
using Vision.Forms.Wizard.WizardMVP.Step.PresentationModel;
using Vision.Forms.Wizard.WizardMVP.Step.Presenter;
using Vision.Forms.Wizard.WizardMVP.Step.View;
using Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.PresentationModel.Internal;
using Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.View.Internal.WinForms;

namespace Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.Presenter.Internal
{
    public class ResultSummaryStepInternalPresenter: IResultSummaryStepInternalPresenter
    {
        IResultSummaryStepPresenter _publicPresenter;
		ResultSummaryStepView _view;
		ResultSummaryInternalPresentationModel _presentationModel;

		public IResultSummaryStepPresenter PublicPresenter
		{
			get { return _publicPresenter; }
			set { _publicPresenter = value; }
		}

		public ResultSummaryStepInternalPresenter(ResultSummaryStepView view) 
		{
			_view = view;
		}

        #region IResultSummaryStepPresenter members

		/// <summary>
		/// The setter stores the value converted through UtilCommon.CastTo to the concrete summary
		/// view type.
		/// </summary>
		public IWizardStepView View { get { return _view; } set { _view = UtilCommon.CastTo<ResultSummaryStepView>(value); } }
		public WizardStepPresentationModel StepPresentationModel
		{ 
			get 
			{
				// Lazy creation: the first read builds the model with the summary step's button
				// settings.
				if (_presentationModel == null)
				{
					CreatePresentationModel();
				}

				return _presentationModel; 
			} 
			
			set 
			{
				_presentationModel = UtilCommon.CastTo<ResultSummaryInternalPresentationModel>(value);
			} 
		}

		/// <summary>
		/// Always returns null; the model also sets Next to disabled and hidden.
		/// </summary>
		public IWizardStepPresenter GetNextStep()
		{
			return null;
		}

		public IWizardStepPresenter GetPreviousStep()
		{
			return _publicPresenter.GetPreviousStep();
		}             

		public void OnLoadPage()
		{
			// The public presenter is loaded first, so the summary model it returns below reflects
			// what its OnLoadPage produced.
			_publicPresenter.OnLoadPage();
			//This class's Presentation model has to be set because in the constructor explicit Wizard Presenter is null yet.
			if (_presentationModel == null)
			{
				CreatePresentationModel();
			}
			// Assigning the public model copies its title, flags, images and size into the
			// internal model. The text shown in the view is then read from that public model.
			_presentationModel.PublicResultSummaryPresentationModel = _publicPresenter.ResultSummaryStepPresentationModel;
            _view.SummaryText = _presentationModel.PublicResultSummaryPresentationModel.SummaryText;            
		}

		public void OnCancel()
		{
			_publicPresenter.OnCancel();
		}

		public WizardMVPResult OnFinish()
		{
			return _publicPresenter.OnFinish();
		}

		public void OnClose()
		{
			_publicPresenter.OnClose();
		}

		public void OnSummary()
		{            
        }

		public void SetResponseToModel()
		{
			//DONT IMPLEMENT
		}

		/// <summary>
		/// Always valid with an empty reason, whatever the page holds; ValidateFinish below does
		/// the same.
		/// </summary>
		public bool ValidateNext(out string reason)
		{      
            reason = String.Empty;
			return true;
		}

        public bool ValidateFinish(out string reason)
        {        
            reason = String.Empty;
            return true;
        }

		#endregion

		#region IPresenter<IWizardStepView,WizardStepPresentationModel,IWizardStepPresenter> Members
		/// <summary>
		/// Unlike StepPresentationModel, this does not create the model, so it returns null until
		/// that getter or OnLoadPage has run.
		/// </summary>
		public WizardStepPresentationModel PresentationModel
		{
			get { return _presentationModel; }
		}

		public void InitializeView()
		{
			_publicPresenter.InitializeView();
        }
		#endregion

		#region IDisposable implementation
		public void Dispose()
		{
			// Disposes the view, drops the model, then disposes the public presenter through its
			// IDisposable interface.
			_view.Dispose();
			_presentationModel = null;
			((IDisposable)_publicPresenter).Dispose();
		}
		#endregion
 
		#region IResultSummaryStepInternalPresenter  Members

		public IWizardPresenterController WizardController { get; set; }
		#endregion

		/// <summary>
		/// Constructor of the presentation model when Wizard Step Internal Presenter is 
		/// created using the new() generic method
		/// </summary>
		private void CreatePresentationModel()
		{
			// Starts from the summary model's own defaults, then turns Close and Summary off as
			// well. Next stays disabled and hidden, and Back, Cancel and Finish stay enabled.
			_presentationModel = new ResultSummaryInternalPresentationModel();

			_presentationModel.EnableBack = true;
			_presentationModel.EnableCancel = true;
			_presentationModel.EnableClose = false;
			_presentationModel.EnableFinish = true;
			_presentationModel.VisibleFinish = true;
			_presentationModel.VisibleNext = false;
			_presentationModel.EnableNext = false;
			_presentationModel.EnableSummary = false;	
			_presentationModel.ShowCancelMessage = false;
			_presentationModel.ShowCloseMessage = false;
			_presentationModel.ShowFinalMessage = false;
			_presentationModel.ShowLeftPanel = true;
			_presentationModel.ShowPanelButtons = true;
			_presentationModel.ShowSteps = true;
            _presentationModel.ShowButtons = true;
			// The public presenter may not be assigned yet when this runs. Linking is then
			// skipped, and OnLoadPage links it later.
			if (_publicPresenter != null)
			{
				_presentationModel.PublicResultSummaryPresentationModel = _publicPresenter.ResultSummaryStepPresentationModel;
			}
		}        
	}
}
