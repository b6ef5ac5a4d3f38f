using System;
using System.Windows.Forms;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Controls.Common.MVP
{
    /// <summary>
    /// Base of the user-control views: holds the presenter the view creates and the internal model the
    /// presenter hands over before RefreshView; disposing the control disposes the view's resources and
    /// then its presenter.
    /// </summary>
    public abstract class AbstractUserControlView<TPresentationModelPublicClass, TPresentationModelInternalClass,
                                                  TPresenterPublicInterface, TPresenterInternalClass,
                                                  TViewInternalInterface>
        : UserControl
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
        #region Fields

        /// <summary>
        /// The presenter of this view, created by the view from its presenter factory.
        /// </summary>
        protected TPresenterInternalClass _presenter;

        /// <summary>
        /// The internal model last handed over by the presenter.
        /// </summary>
        protected TPresentationModelInternalClass _presentationModel;

        #endregion

        #region Properties

        public TPresenterPublicInterface Presenter
        {
            get { return _presenter; }
        }

        public TPresenterInternalClass PresenterInternal
        {
            get { return _presenter; }
        }

        public TPresentationModelInternalClass PresentationModelInternal
        {
            get { return _presentationModel; }
            set { _presentationModel = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Releases the view's own resources; subclasses detach their handlers here.
        /// </summary>
        protected virtual void DisposeView()
        {
            if (_presenter != null)
            {
                _presenter.Dispose();
                _presenter = null;
            }
            _presentationModel = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DisposeView();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
