/*
 * Declares the presenter side of the MVP contracts in three layers: a non-generic base with
 * Initialize and Refresh, a public generic presenter exposing its public model and view, and a
 * disposable internal presenter that also exposes the internal model and internal view. The type
 * parameters point back at the interfaces being declared, so each presenter, view and model form
 * one matching set.
 */
using PrireNor.Commons.MVP;
namespace PrireNor.PM.UI.Controls.Common.MVP
{
    /// <summary>
    /// The non-generic base lets code call Initialize and Refresh without knowing the model or view
    /// types.
    /// </summary>
    public interface IPresenter
    {
        void Initialize();
        void Refresh();
    }

    /// <summary>
    /// TPresenterPublicInterface must be this same interface closed over the same model, so View
    /// returns a view typed with that exact presenter interface.
    /// </summary>
    public interface IPresenter<TPresentationModelPublicClass, TPresenterPublicInterface> : IPresenter
        where TPresentationModelPublicClass : class, IPresentationModel
        where TPresenterPublicInterface : class, IPresenter<TPresentationModelPublicClass, TPresenterPublicInterface>
    {
        #region Properties

        /// <summary>
        /// Settable, unlike View, so the public model can be assigned from outside.
        /// </summary>
        TPresentationModelPublicClass PresentationModel { get; set; }

        IView<TPresenterPublicInterface> View { get; }

        #endregion
    }

    /// <summary>
    /// TPresenterInternalClass must be both the public presenter interface and this internal
    /// interface with the same five arguments, and TViewInternalInterface must be the matching
    /// internal view.
    /// </summary>
    public interface IPresenterInternal<TViewInternalInterface, TPresentationModelPublicClass,
                                                   TPresentationModelInternalClass, TPresenterPublicInterface,
                                                   TPresenterInternalClass>
        : IPresenter<TPresentationModelPublicClass, TPresenterPublicInterface>, IPresenter, System.IDisposable
        where TViewInternalInterface
            : class,
                IViewInternal
                    <TPresentationModelPublicClass, TPresentationModelInternalClass, TPresenterPublicInterface,
                    TPresenterInternalClass, TViewInternalInterface>
        where TPresenterInternalClass : class, TPresenterPublicInterface, IPresenterInternal
                                                                              <
                                                                                  TViewInternalInterface,
                                                                                  TPresentationModelPublicClass,
                                                                                  TPresentationModelInternalClass,
                                                                                  TPresenterPublicInterface,
                                                                                  TPresenterInternalClass
                                                                              >
        where TPresentationModelPublicClass : class, IPresentationModel
        where TPresentationModelInternalClass : class, IPresentationModelInternal<TPresentationModelPublicClass>
        where TPresenterPublicInterface : class, IPresenter<TPresentationModelPublicClass, TPresenterPublicInterface>
    {
        #region Properties

        // Read-only here, while the internal view declares the same member with a setter.
        TPresentationModelInternalClass PresentationModelInternal { get; }

        TViewInternalInterface ViewInternal { get; }

        #endregion
    }
}
