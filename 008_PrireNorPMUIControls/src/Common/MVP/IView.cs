/*
 * Declares the view side of the MVP contracts: a public view that exposes only its presenter, and
 * an internal view that also holds the internal presentation model and the concrete presenter.
 * IViewInternal repeats the five type parameters of IPresenterInternal in a different order, and
 * the constraints make each side name the other, so a view and its presenter are fixed as a typed
 * pair.
 */
using System;
using PrireNor.Commons.MVP;


namespace PrireNor.PM.UI.Controls.Common.MVP
{
    /// <summary>
    /// Views extend IDisposable, so a using block or an explicit Dispose call ends their lifetime.
    /// </summary>
    public interface IView<TPresenterPublicInterface> : IDisposable where TPresenterPublicInterface : class, IPresenter
    {
        TPresenterPublicInterface Presenter { get; }
    }

    public interface IViewInternal<TPresentationModelPublicClass, TPresentationModelInternalClass,
                                                  TPresenterPublicInterface, TPresenterInternalClass,
                                                  TViewInternalInterface> :
        IView<TPresenterPublicInterface>, IDisposable
        where TPresentationModelPublicClass : class, IPresentationModel
        where TPresentationModelInternalClass : class, IPresentationModelInternal<TPresentationModelPublicClass>
        where TPresenterPublicInterface : class, IPresenter<TPresentationModelPublicClass, TPresenterPublicInterface>
        where TPresenterInternalClass : class, TPresenterPublicInterface, IPresenterInternal
                                                                              <
                                                                                  TViewInternalInterface,
                                                                                  TPresentationModelPublicClass,
                                                                                  TPresentationModelInternalClass,
                                                                                  TPresenterPublicInterface,
                                                                                  TPresenterInternalClass
                                                                              >
        where TViewInternalInterface : class,
            IViewInternal
                <TPresentationModelPublicClass, TPresentationModelInternalClass, TPresenterPublicInterface,
                TPresenterInternalClass, TViewInternalInterface>

    {
        #region Properties

        // Unlike the presenter side, which only has a getter, this has a setter, so the internal
        // model can be handed to the view from outside.
        TPresentationModelInternalClass PresentationModelInternal { get; set; }

        // Typed as the concrete presenter class rather than the public interface, so the view
        // reaches members beyond TPresenterPublicInterface.
        TPresenterInternalClass PresenterInternal { get; }

        #endregion

        #region Methods

        void RefreshView();

        #endregion
    }
}
