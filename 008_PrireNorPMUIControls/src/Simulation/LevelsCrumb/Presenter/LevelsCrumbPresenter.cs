/*
 * Drives a row of four simulation level buttons from the level stored in ISimulationPreferences.
 * Initialize builds the presentation model that Hide, Show and Refresh all use. Refresh works out
 * each button's checked, enabled and text colour state from the stored level, then hands the model
 * to the view and redraws it. A click on a level button writes that level back to the preferences,
 * refreshes the row and raises LevelChanged. The constructor subscribes to the view's click event,
 * and DisposePresenter removes that subscription.
 */
namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter
{
    using System;
    using System.Drawing;

    using Prirenor.PM.BusinessEntities.Simulation.BPSim;
    using SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel;

    using PrireNor.Commons.DependencyInjection;
    using PrireNor.PM.BusinessEntities;
    using PrireNor.PM.BusinessEntities.EventArgs;
    using PrireNor.PM.BusinessEntities.Interfaces;
    using PrireNor.PM.Resources.Simulation;
    using PrireNor.PM.UI.Controls.Common.MVP;
    using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.PresentationModel;
    using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View;

    /// <summary>
    /// The levels crumb presenter
    /// </summary>
    public class LevelsCrumbPresenter
        : AbstractPresenter<ILevelsCrumbViewInternal, LevelsCrumbPresentationModel, LevelsCrumbPresentationModelInternal, ILevelsCrumbPresenter, LevelsCrumbPresenter>,
        ILevelsCrumbPresenter
    {
        #region Fields

        /// <summary>
        /// This is the source of the current level: UpdateViewModel reads it and a button click
        /// writes it.
        /// </summary>
        private ISimulationPreferences _simulationPreferences;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LevelsCrumbPresenter"/> class.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="simulationPreferences">The simulation preferences.</param>
        public LevelsCrumbPresenter([Prirenor.Injection.Attributes.Assisted] ILevelsCrumbViewInternal view, ISimulationPreferences simulationPreferences)
            : base(view)
        {
            _simulationPreferences = simulationPreferences;

            // This subscription lasts until DisposePresenter removes it, so clicks reach the
            // presenter for its whole life.
            _view.LevelButtonClicked += View_LeveButtonClicked;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Refresh copies this value into the presentation model, so a new name shows only after
        /// the next Refresh, Show or Hide.
        /// </summary>
        public string ActiveScenarioName { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised after a button click has stored the new level and redrawn the view, so handlers
        /// can read the updated preference.
        /// </summary>
        public event EventHandler LevelChanged;

        #endregion

        #region Public methods

        /// <summary>
        /// Hides this instance.
        /// </summary>
        public void Hide()
        {
            _presentationModel.IsVisible = false;
            this.Refresh();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            // Hide, Show and Refresh all use the model created here, so Initialize must run before
            // any of them.
            _presentationModel = new LevelsCrumbPresentationModelInternal();
            _presentationModel.PublicModel = new LevelsCrumbPresentationModel();
            // The row starts hidden until Show is called.
            _presentationModel.IsVisible = false;
            _presentationModel.LevelHelp = HelpTexts.Level;
            _presentationModel.LevelText = CaptionStrings.LevelText;

            _presentationModel.Level1.DisplayName = CaptionStrings.SimulationLevelOne;
            // Each button stores its level as the enum's name, such as "Level1".
            _presentationModel.Level1.SimulationLevel = SimulationLevel.Level1.ToString();

            _presentationModel.Level2.DisplayName = CaptionStrings.SimulationLevelTwo;
            _presentationModel.Level2.SimulationLevel = SimulationLevel.Level2.ToString();

            _presentationModel.Level3.DisplayName = CaptionStrings.SimulationLevelThree;
            _presentationModel.Level3.SimulationLevel = SimulationLevel.Level3.ToString();

            _presentationModel.Level4.DisplayName = CaptionStrings.SimulationLevelFour;
            _presentationModel.Level4.SimulationLevel = SimulationLevel.Level4.ToString();

            // This sets the button states for the stored level without pushing the model to the
            // view; the view gets it on the first Refresh.
            this.UpdateViewModel();
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public override void Refresh()
        {
            // The button states are rebuilt from the preferences on every refresh, so a level
            // changed elsewhere in the preferences also shows here.
            this.UpdateViewModel();

            _presentationModel.ActiveScenario = this.ActiveScenarioName;

            // The view is given the whole internal model and reads the new state from it in
            // RefreshView.
            _view.PresentationModelInternal = _presentationModel;

            _view.RefreshView();
        }

        /// <summary>
        /// Shows this instance.
        /// </summary>
        public void Show()
        {
            _presentationModel.IsVisible = true;

            this.Refresh();
        }

        #endregion

        #region Private methods

        protected override void DisposePresenter()
        {
            _view.LevelButtonClicked -= View_LeveButtonClicked;

            base.DisposePresenter();
        }

        protected void OnLevelChanged()
        {
            EventHandler handler = LevelChanged;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
        }

        private static void SetCheckedState(LevelButtonState buttonState)
        {
            buttonState.IsChecked = true;
            buttonState.IsEnabled = true;

            // Black text marks the checked button, while unchecked buttons get white text.
            buttonState.TextColor = Color.Black;
        }

        private static void SetUncheckedState(LevelButtonState buttonState, bool isEnabled)
        {
            buttonState.IsChecked = false;
            buttonState.IsEnabled = isEnabled;

            buttonState.TextColor = Color.White;
        }

        /// <summary>
        /// Updates the button view model based on the configured simulation level.
        /// </summary>
        private void UpdateViewModel()
        {
            SimulationLevel currentLevel = _simulationPreferences.SimulationLevel;

            // The checked level and every level below it are enabled, and so is the level directly
            // above it; higher levels are disabled. With Level2, for example, buttons 1 and 3 are
            // enabled, 2 is checked and 4 is disabled. A value that matches no case leaves the
            // previous button states unchanged.
            switch (currentLevel)
            {
                case SimulationLevel.Level1:
                    SetCheckedState(_presentationModel.Level1);
                    SetUncheckedState(_presentationModel.Level2, true);
                    SetUncheckedState(_presentationModel.Level3, false);
                    SetUncheckedState(_presentationModel.Level4, false);
                    break;
                case SimulationLevel.Level2:
                    SetUncheckedState(_presentationModel.Level1, true);
                    SetCheckedState(_presentationModel.Level2);
                    SetUncheckedState(_presentationModel.Level3, true);
                    SetUncheckedState(_presentationModel.Level4, false);
                    break;
                case SimulationLevel.Level3:
                    SetUncheckedState(_presentationModel.Level1, true);
                    SetUncheckedState(_presentationModel.Level2, true);
                    SetCheckedState(_presentationModel.Level3);
                    SetUncheckedState(_presentationModel.Level4, true);
                    break;
                case SimulationLevel.Level4:
                    SetUncheckedState(_presentationModel.Level1, true);
                    SetUncheckedState(_presentationModel.Level2, true);
                    SetUncheckedState(_presentationModel.Level3, true);
                    SetCheckedState(_presentationModel.Level4);
                    break;
            }
        }

        /// <summary>
        /// Handles the LeveButtonClicked event of the View control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.ItemEventArgs&lt;SimulationLevel&gt;"/> instance containing the event data.</param>
        private void View_LeveButtonClicked(object sender, ItemEventArgs<SimulationLevel> e)
        {
            // The preference is written first, so the Refresh that follows rebuilds the buttons
            // from the clicked level.
            _simulationPreferences.SimulationLevel = e.Item;

            this.Refresh();

            // LevelChanged is raised only after the view is redrawn.
            OnLevelChanged();
        }

        #endregion
    }
}
