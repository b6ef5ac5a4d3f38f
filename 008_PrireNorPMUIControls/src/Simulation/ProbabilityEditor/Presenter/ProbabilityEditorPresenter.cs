/*
 * Links a probability editor view to a mapper that converts between a graphical element, its
 * diagram context and the active scenario. Initialize creates the internal presentation model with
 * an empty ProbabilityEditorModel and a public model, and it must run before SetModel, which
 * writes into that object. SetModel stores the element and scenario, asks the mapper for a view
 * model, adds caption texts, then pushes everything to the view through Refresh. UpdateModel goes
 * the other way: it first pulls the view's edits, then hands the scenario and the sequence flows
 * to the mapper. OnResizingView only relays a size to subscribers.
 */
using System;
using System.Drawing;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter.Mappers;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.View;
using ControlsCaptionStrings = PrireNor.PM.Resources.UI.Controls.CaptionStrings;
using PrireNor.PM.Resources.Simulation;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter
{
    public class ProbabilityEditorPresenter : AbstractPresenter<IProbabilityViewInternal, ProbabilityEditorPresentationModel, ProbabilityEditorPresentationModelInternal, IProbabilityEditorPresenter, ProbabilityEditorPresenter>, IProbabilityEditorPresenter
    {
        #region Events

        /// <summary>
        /// Raised only by OnResizingView, with the requested size wrapped in ItemEventArgs.
        /// </summary>
        public event EventHandler<ItemEventArgs<Size>> ResizingView;
        
        #endregion

        #region Attributes

        private GraphicalElementBase _element;
        /// <summary>
        /// Stays null until SetModel runs, and UpdateModel passes this field to the mapper, so
        /// SetModel must come before UpdateModel.
        /// </summary>
        private Scenario _activeScenario;

        private IProbabilityMapper _probabilityMapper;

        #endregion

        #region Constructors

        public ProbabilityEditorPresenter([Prirenor.Injection.Attributes.Assisted] IProbabilityViewInternal view, IProbabilityMapper probabilityMapper)
            : base(view)
        {
            _probabilityMapper = probabilityMapper;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Calls the view control's 'Resize' event handler. Allows the presenter's response to this event.
        /// Subscribers will respond to this event by changing the size of the view control.
        /// </summary>
        /// <param name="size">The size.</param>
        public void OnResizingView(Size size)
        {
            // Raising an event with no handlers attached would throw a NullReferenceException, so
            // the call is skipped when nobody listens.
            if (ResizingView != null)
            {
                ResizingView(this, new ItemEventArgs<Size>(size));
            }
        }

        /// <summary>
        /// Gets the latest view values and maps the probabilities to the active scenario
        /// </summary>
        public void UpdateModel()
        {
            // Called first so the presentation model holds the user's latest edits before the
            // mapper reads SequenceFlows; with the order reversed, the mapper would see stale
            // values.
            _view.GetUpdatedModel();

            _probabilityMapper.GetProbabilitiesFromView(_activeScenario
                , _presentationModel.ProbabilityModel.SequenceFlows);
        }

        #endregion

        #region AbstractPresenter<T> Overrides
        /// <summary>
        /// Creates the PresentationModel and initializes its properties with defaults.
        /// </summary>
        public override void Initialize()
        {
            _presentationModel = new ProbabilityEditorPresentationModelInternal();
            
            // Gives ProbabilityModel a non-null default, so a Refresh before SetModel still has a
            // model to show.
            _presentationModel.ProbabilityModel = new ProbabilityEditorModel();
            
            _presentationModel.PublicModel = new ProbabilityEditorPresentationModel();
        }

        public override void Refresh()
        {
            // The view receives the internal model object itself, including the TemplateTexts,
            // before RefreshView redraws from it.
            _view.PresentationModelInternal = _presentationModel;
            _view.RefreshView();
        }

        #endregion

        #region IProbabilityEditorPresenter

        /// <summary>
        /// Sets the model.
        /// </summary>
        /// <param name="element">The base element.</param>
        /// <param name="activeScenario">The active scenario.</param>
        /// <param name="context">The context.</param>
        public void SetModel(GraphicalElementBase element
            , Scenario activeScenario
            , DiagramContext context
            )
        {
            _activeScenario = activeScenario;
            _element = element;

            // Replaces the empty default created in Initialize with the mapper's view of this
            // element in this scenario.
            _presentationModel.ProbabilityModel = _probabilityMapper.GetViewModel(_element, context, _activeScenario);
            _presentationModel.TemplateTexts = GetTemplateTexts();
            
            // Runs last so the view is redrawn only once the model and the texts are both in
            // place.
            this.Refresh();
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Gets the template texts.
        /// </summary>
        /// <returns></returns>
        private ProbabilityEditorTemplateTexts GetTemplateTexts()
        {
            // Filled on every SetModel call, using the simulation captions and help text for the
            // editor and the shared message box captions for the buttons.
            var texts = new ProbabilityEditorTemplateTexts();

            // Title
            texts.Title = CaptionStrings.ProbabilityControl_Title;
            texts.ProbabilityText = CaptionStrings.ProbabilityControl_ProbabilityText;
            texts.HelpText = HelpTexts.ProbabilityControl_HelpText;
            texts.OkButton = ControlsCaptionStrings.FrmMessageBox_Ok;
            texts.CancelButton = ControlsCaptionStrings.FrmMessageBox_Cancel;

            return texts;
        }

        #endregion

    }
}
