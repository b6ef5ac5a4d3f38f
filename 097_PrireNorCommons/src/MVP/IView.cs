/*
 * Defines view contracts where every view is disposable and exposes its presenter, and the generic
 * form adds a settable presentation model and RefreshView.
 */
using System;

namespace PrireNor.Commons.MVP
{
    public interface IView<TPresentationModel, TPresenter> : IView
        where TPresentationModel : class, IPresentationModel
        where TPresenter : class, IPresenter
    {
        IPresentationModel PresentationModel { get; set; }

        void RefreshView();
    }

    public interface IView : IDisposable
    {
        IPresenter Presenter { get; }

    }
}
