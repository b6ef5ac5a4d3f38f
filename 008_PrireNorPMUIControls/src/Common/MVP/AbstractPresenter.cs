/*
 * Generic base of the presenters in the MVP pattern. The type parameters bind one internal view, a
 * public and an internal presentation model, and a public and an internal presenter, and the
 * constraints make each side refer to the others by the same types. The constructor stores only
 * the view. The internal model stays null until a subclass assigns it, typically in Initialize,
 * and PresentationModel reads and writes through that model's PublicModel. Dispose runs
 * DisposePresenter at most once, and afterwards every accessor returns null.
 */
using System;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Controls.Common.MVP
{
    /// <summary>
    /// Base of the presenters: holds the internal view and the internal model the subclass fills in
    /// Initialize and hands to the view in Refresh; exposes the public model and view.
    /// </summary>
    public abstract class AbstractPresenter<TViewInternalInterface, TPresentationModelPublicClass,
                                            TPresentationModelInternalClass, TPresenterPublicInterface,
                                            TPresenterInternalClass>
        : IPresenterInternal<TViewInternalInterface, TPresentationModelPublicClass, TPresentationModelInternalClass,
                             TPresenterPublicInterface, TPresenterInternalClass>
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
        #region Fields

        /// <summary>
        /// The view this presenter drives.
        /// </summary>
        protected TViewInternalInterface _view;

        /// <summary>
        /// The internal model; its PublicModel is the public one.
        /// </summary>
        protected TPresentationModelInternalClass _presentationModel;

        // Set before DisposePresenter runs, so a second Dispose call, even one made from inside
        // DisposePresenter, returns at once.
        private bool _disposed;

        #endregion

        #region Constructors

        // Nothing else is set here. Until a subclass assigns _presentationModel, PresentationModel
        // returns null and its setter has no effect.
        protected AbstractPresenter(TViewInternalInterface view)
        {
            _view = view;
        }

        #endregion

        #region Properties

        // The getter returns null while there is no internal model. The setter silently drops the
        // value in that case, so assign the internal model before writing here.
        public TPresentationModelPublicClass PresentationModel
        {
            get { return _presentationModel == null ? null : _presentationModel.PublicModel; }
            set { if (_presentationModel != null) _presentationModel.PublicModel = value; }
        }

        // The same object as ViewInternal. The view constraint makes it usable through the public
        // IView interface.
        public IView<TPresenterPublicInterface> View
        {
            get { return _view; }
        }

        public TPresentationModelInternalClass PresentationModelInternal
        {
            get { return _presentationModel; }
        }

        public TViewInternalInterface ViewInternal
        {
            get { return _view; }
        }

        #endregion

        #region Methods

        public abstract void Initialize();

        public abstract void Refresh();

        /// <summary>
        /// Releases what the presenter holds; subclasses detach their view handlers here.
        /// </summary>
        protected virtual void DisposePresenter()
        {
            // After this runs, View, ViewInternal, PresentationModelInternal and PresentationModel
            // all return null. Subclasses that override DisposePresenter should call this base
            // method, or these references stay held.
            _view = null;
            _presentationModel = null;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            this.DisposePresenter();
            // Tells the runtime not to run a finalizer for this object after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
