using System;

namespace PrireNor.Commons.MVP
{
    /// <summary>
    /// Interface for Presenter
    /// </summary>
    /// <typeparam name="TView">View type</typeparam>
    /// <typeparam name="TPresentationModel">Presentation Model</typeparam>
    /// <typeparam name="TPresenter">Presenter</typeparam>
    public interface IPresenter<TView, TPresentationModel, TPresenter> : IPresenter
        where TView : class,  IView<TPresentationModel, TPresenter>
        where TPresentationModel : class, IPresentationModel
        where TPresenter : class, IPresenter<TView, TPresentationModel, TPresenter>
    {
        /// <summary>
        /// Typed access to the model shared with the view, so the view's model type and the
        /// presenter's model type stay the same.
        /// </summary>
        TPresentationModel PresentationModel { get; }
    }

    /// <summary>
    /// Generic presenter interface
    /// </summary>
    public interface IPresenter : IDisposable
    {
        /// <summary>
        /// Called to set up the bound view. Presenters are disposable, so whoever creates one also
        /// owns disposing it.
        /// </summary>
        void InitializeView();
    }
}
