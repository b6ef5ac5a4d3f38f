/*
 * Drives a parameter type selector view: it builds the internal presentation model, hands it to
 * the view, and copies the user's choice back to the public model. SetModel rebuilds the whole
 * internal model from the caller's name, type list, selected type and template texts, then calls
 * Refresh so the view shows it at once. Refresh assigns the model to the view before asking the
 * view to redraw. UpdateModel first has the view write its edits into the internal model. It then
 * mirrors the selected type, parsed to ParameterValueType, and the parameter name onto the public
 * model reached through the view's presenter.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.View;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.Presenter
{
    /// <summary>
    /// Presenter describes all logic used to manage parameters.
    /// </summary>
    public class ParameterTypeSelectorPresenter : AbstractPresenter<
                                      IParameterTypeSelectorViewInternal
                                    , ParameterTypeSelectorPresentationModel
                                    , ParameterTypeSelectorPresentationModelInternal
                                    , IParameterTypeSelectorPresenter
                                    , ParameterTypeSelectorPresenter>,
                                    IParameterTypeSelectorPresenter
    {
        /// <summary>
        /// The view is passed to the base presenter, which stores it as _view for Refresh and
        /// UpdateModel to use.
        /// </summary>
        public ParameterTypeSelectorPresenter([Assisted] IParameterTypeSelectorViewInternal view) : base(view)
        {
        }

        /// <summary>
        /// Initializes the presenter.
        /// </summary>
        public override void Initialize()
        {
            // Initialize leaves an empty type list rather than null, so the view can bind to it
            // before SetModel supplies real data. No template texts are set here.
            _presentationModel = new ParameterTypeSelectorPresentationModelInternal
                                     {
                                         ParameterTypeSelectorModel = new ParameterTypeSelectorModel
                                                                          {
                                                                              ParameterTypes = new List<ParameterGroupTexts>()
                                                                          },
                                         PublicModel = new ParameterTypeSelectorPresentationModel()
                                     };
        }

        /// <summary>
        /// Refreshes the view's data.
        /// </summary>
        public override void Refresh()
        {
            #region Map Presenter to View

            // The model must be assigned before RefreshView, which redraws from whatever
            // PresentationModelInternal holds at that moment.
            _view.PresentationModelInternal = _presentationModel;

            #endregion

            _view.RefreshView();
        }

        /// <summary>
        /// On user update we update presentation model
        /// before view.GetUpdatedModel
        /// Updated properties are the same on both endpoints (PublicModel and InternalModel)
        /// </summary>
        public void UpdateModel()
        {
            // GetUpdatedModel has to run first so that the internal model holds the user's latest
            // choice before it is copied out.
            _view.GetUpdatedModel();
            // Enum.Parse accepts a ParameterValueType name or number and throws on any other
            // string, so an unknown selected type stops the update before the name is copied.
            _view.Presenter.PresentationModel.SelectedParameterType = (ParameterValueType)
                System.Enum.Parse(typeof(ParameterValueType),
                _view.PresentationModelInternal.ParameterTypeSelectorModel.SelectedParameterType);
            _view.Presenter.PresentationModel.ParameterName = _view.PresentationModelInternal.ParameterTypeSelectorModel.ParameterName;
        }

        /// <summary>
        /// Sets the model.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="parameterTypes">The parameter types.</param>
        /// <param name="selectedParameterType">Type of the selected parameter.</param>
        /// <param name="templateTexts">The template texts.</param>
        public void SetModel(string parameterName, List<ParameterGroupTexts> parameterTypes, string selectedParameterType, TemplateTexts templateTexts)
        {
            // The selected type is stored twice: as a raw string in the internal model the view
            // reads, and as a parsed ParameterValueType in the public model. Parsing runs while
            // the new object is being built, so an unknown type name throws and leaves the
            // previous model in place. The OK and Cancel texts come from the caller's
            // templateTexts, while the filter and title captions come from CaptionStrings.
            _presentationModel = new ParameterTypeSelectorPresentationModelInternal
                                                {
                                                    PublicModel = new ParameterTypeSelectorPresentationModel
                                                                      {
                                                                          ParameterName = parameterName,
                                                                          SelectedParameterType = (ParameterValueType) 
                                                                            System.Enum.Parse(typeof(ParameterValueType),
                                                                                            selectedParameterType)
                                                                      },
                                                    ParameterTypeSelectorModel = new ParameterTypeSelectorModel
                                                                                     {
                                                                                         ParameterName = parameterName,
                                                                                         ParameterTypes = parameterTypes,
                                                                                         SelectedParameterType = selectedParameterType
                                                                                     },
                                                    TemplateTexts = new ParameterTypeSelectorTemplateTexts
                                                                        {
                                                                            OkButtontext = templateTexts.OkButtontext,
                                                                            CancelButtontext = templateTexts.CancelButtontext,
                                                                            AllFilterText = CaptionStrings.AllFilterText,
                                                                            TypeSelectorTitleText = CaptionStrings.TypeSelectorTitleText
                                                                        }
                                                };

            // Refresh pushes the new model to the view straight away, so callers of SetModel need
            // not refresh separately.
            Refresh();
        }
        
    }
}
